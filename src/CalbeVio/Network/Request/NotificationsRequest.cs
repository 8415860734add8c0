/*
 * Fetches notification configurations for this app and platform. Send builds a JSON body holding
 * the comma-joined exclude list and hashes it with the request secret. It places the app name, the
 * platform name and that hash in the URL path, then POSTs the body as UTF-8 bytes. parseResult
 * checks the reply's result code and hash, then turns each configuration string into a
 * notification object through the notification factory. The resulting array goes to the caller's
 * callback unless the request was cancelled.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CalbeVio.Logging;
using UnityEngine;
using CalbeVio.Singleton;
using CalbeVio.Network.Notification.Internal;

namespace CalbeVio.Network.Request
{
    public class NotificationsRequest : PostRequest
    {
        private const string NotificationsFunctionTemplate = "/REST/notifications/app/{0}/os/{1}/hash/{2}";

        private const string ToServerExclude = "exclude";
        private const string FromServerConfigurations = "configurations";
        private const string FromServerConfiguration = "configuration";

        private const string SeperatorExclude = ",";

        /// <summary>
        /// Notifications is assigned only on full success and Clear does not reset it, so it stays
        /// null on every error path.
        /// </summary>
        public class Response : ResponseBase
        {
            /// <summary>
            /// Creates a new response.
            /// </summary>
            public Response() : base()
            {
                
            }

            /// <summary>
            /// The notifications.
            /// </summary>
            public InternalNotificationBase[] Notifications
            {
                get;
                set;
            }

            /// <summary>
            /// Resets the response to the default values.
            /// </summary>
            public override void Clear()
            {
                base.Clear();
            }
        }

        /// <summary>
        /// Never null, because the constructor substitutes the empty array for a null argument;
        /// GetDataForRequest can therefore always join it.
        /// </summary>
        private string[] Excludes;
        private string[] EMPTY_EXCLUDES = new string[0];

        /// <summary>
        /// Creates a new request.
        /// </summary>
        /// <param name="networkSettings">The network settings to use.</param>
        /// <param name="excludes">The excludes.</param>
        public NotificationsRequest(NetworkSettings networkSettings, string[] excludes) : base(networkSettings, false)
        {
            Excludes = excludes ?? EMPTY_EXCLUDES;
        }

        /// <summary>
        /// Returns the platform segment for the URL path. The checks run in order and the first one
        /// that holds wins, so reordering them can change the result when more than one holds. A
        /// build that matches none of them is reported as "IOS". Every returned token is plain
        /// letters, and Send inserts it without EncodeUrl.
        /// </summary>
        private string GetOperationSystem()
        {
            if(Target.BuildTarget.IsIOS(false))
            {
                return "IOS";
            }
            else if(Target.BuildTarget.IsTVOS(false))
            {
                return "TVOS";
            }
            else if(Target.BuildTarget.IsAndroidAmazonUnderground(false))
            {
                return "AndroidAmazonUnderground";
            }
            else if(Target.BuildTarget.IsAndroidAmazonTV(false))
            {
                return "AndroidAmazonTV";
            }
            else if(Target.BuildTarget.IsAndroidAmazonDevice(false))
            {
                return "AndroidAmazon";
            }
            else if(Target.BuildTarget.IsAndroidGooglePlayTV(false))
            {
                return "AndroidGoogleTV";
            }
            else if(Target.BuildTarget.IsAndroidGooglePlayDevice(false))
            {
                return "AndroidGoogle";
            }
            else
            {
                return "IOS";
            }
        }

        /// <summary>
        /// Will parse the server response as a Response.
        /// </summary>
        /// <param name="serverResponseText">The server response as text.</param>
        /// <param name="response">The response object to fill.</param>
        protected void parseResult(string serverResponseText,Response response)
        {
            try
            {
                Dictionary<string, object> dict = MiniJSON.Json.Deserialize(serverResponseText) as Dictionary<string,object>;
                
                if(ResultCodeOkayInResponse.Equals((string)dict[ResultCodeFieldInResponse]))
                {
                    if(HasCorrectHash(serverResponseText,dict))
                    {
                        // An explicit null configurations value becomes an empty list, giving an
                        // empty Notifications array. A missing key throws instead and ends in the
                        // catch.
                        List<object> configurationsAsObjectList = (List<object>)dict[FromServerConfigurations];
                        if(configurationsAsObjectList == null)
                        {
                            configurationsAsObjectList = new List<object>(0);
                        }
                        // Each entry is an object whose configuration field is itself a JSON
                        // string, passed unchanged to NotificationFactory.CreateFromJSON. A
                        // failure on any entry discards every notification from this reply.
                        InternalNotificationBase[] notifications = new InternalNotificationBase[configurationsAsObjectList.Count];

                        for(int index = 0; index < configurationsAsObjectList.Count; ++index)
                        {
                            Dictionary<string, object> notificationConfigurationAsObject = configurationsAsObjectList[index] as Dictionary<string,object>;
                            string notificationConfiguration = (string)notificationConfigurationAsObject[FromServerConfiguration];
                            notifications[index] = Notification.NotificationFactory.CreateFromJSON(notificationConfiguration);
                        }
                        response.Notifications = notifications;

                    }
                    else
                    {
                        PopulateWithWrongHashError(response);
                    }

                }
                else
                {
                    PopulateWithErrorFromServer(response, dict);
                }
            }
            catch(Exception ex)
            {
                // Logs the exception to the Unity console every time, in addition to the
                // debug-only log below.
                Debug.LogException(ex);
                if(Logging.Logging.IsDebugging)
                {
                    Logging.Logging.Log(this, "Exception in NotificationsVerificationRequest.parseResult: " + ex.Message);
                }
                response.Clear();
                response.Error = new ErrorResponse(ex);
            }
        }

        /// <summary>
        /// Sends the notifications request to the server.
        /// </summary>
        /// <param name="callback">The callback that will be informed about the result.</param>
        public void Send(Action<Response> callback)
        {
            Send(callback, GetDefaultMonoBehaviour());
        }

        /// <summary>
        /// Sends the notifications request to the server.
        /// </summary>
        /// <param name="callback">The callback that will be informed about the result.</param>
        /// <param name="behaviour">The MonoBehaviour to use.</param>
        public void Send(Action<Response> callback, MonoBehaviour behaviour)
        {
            Action<WWW> callbackFromServer = (www) =>
            {
                Response response = new Response();
                if (!HasErrorOrEmptyResult(www))
                {
                    parseResult(www.text, response);
                }
                else
                {
                    PopulateWithErrorOrEmptyResult(response, www);
                }
                if (!Cancelled)
                {
                    callback(response);
                }
            };
            
            // The body is serialized once, and that same string is hashed for the path and sent as
            // the body, so the two agree.
            Dictionary<string, object> data = GetDataForRequest();
            string dataAsJSONString = MiniJSON.Json.Serialize(data);
            string hashOfData = HashHelper.GetHashValue(dataAsJSONString, GetSecret());
            string function = string.Format(NotificationsFunctionTemplate, NetworkingHelper.EncodeUrl(NetworkSettings.ApplicationConfiguration.AppName,true), GetOperationSystem(), NetworkingHelper.EncodeUrl(hashOfData,true));

            SendInternal(function, behaviour,  GetAsBytes(dataAsJSONString), callbackFromServer);
        }

        private Dictionary<string, object> GetDataForRequest()
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            // With no excludes this gives an empty string, so the body's exclude value is empty
            // rather than absent.
            string excludeAsString = string.Join(SeperatorExclude, Excludes);
            result.Add(ToServerExclude, excludeAsString);
            return result;
        }

        /// <summary>
        /// UTF-8 bytes of the body; PostRequest uses their count as Content-Length.
        /// </summary>
        private byte[] GetAsBytes(string aString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetBytes(aString);
        }
    }
}
