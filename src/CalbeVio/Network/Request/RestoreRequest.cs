/*
 * Fetches the backup entries stored for an app and user with a signed GET on a type/backup/user
 * route shaped like the one BackupRequest posts to. parseResult accepts a reply only when it has
 * the success code and a matching hash, and it expects at most one entry. It Base64-decodes that
 * entry's data and copies its primary and secondary times. The Response exposes the bytes plus a
 * local DateTime derived from those times, and Send gives it to the caller's callback unless the
 * request was cancelled.
 */
using System;
using System.Collections.Generic;
using CalbeVio.Logging;
using UnityEngine;
using CalbeVio.Singleton;
using CalbeVio.Network.Notification.Internal;

namespace CalbeVio.Network.Request
{
    public class RestoreRequest : GetRequest
    {
        private const string RestoreFunctionTemplate = "/REST/blobs/app/{0}/type/backup/user/{1}";
        private const string ResultsFieldInResponse = "results";
        private const string DataFieldInResponse = "data";

        /// <summary>
        /// Sentinel meaning a timestamp was not supplied; a stored time of exactly -1 is read as
        /// unknown as well.
        /// </summary>
        private static long UnknownTime = -1;
        /// <summary>
        /// Shared empty array for responses that carry no data, including error responses and a
        /// reply with zero entries.
        /// </summary>
        private static readonly byte[] UnknownResult = new byte[0];
        
        public class Response : ResponseBase
        {
            /// <summary>
            /// Creates a new empty response.
            /// </summary>
            public Response() : this(UnknownResult)
            {
                
            }
            /// <summary>
            /// Creates a new response.
            /// </summary>
            public Response(byte[] result)
            {
                Result = result;
                CreationTime = UnknownTime;
                AlterationTime = UnknownTime;
            }

            /// <summary>
            /// The restored data.
            /// </summary>
            public byte[] Result
            {
                get;
                set;
            }
            public long CreationTime
            {
                get;
                set;
            }

            public long AlterationTime
            {
                get;
                set;
            }

            /// <summary>
            /// Prefers AlterationTime and falls back to CreationTime; it is null only when both are
            /// still UnknownTime.
            /// </summary>
            public DateTime? DateTimeWhenBackedUp
            {
                get
                {
                    DateTime? result = null;

                    long unixDate = AlterationTime;
                    if(CreationTime == UnknownTime && AlterationTime == UnknownTime)
                    {
                        return result;
                    }
                    if(AlterationTime == UnknownTime)
                    {
                        unixDate = CreationTime;
                    }
                    // The times are treated as Unix seconds, and multiplying by 10,000,000 turns
                    // them into the 100-nanosecond ticks TimeSpan expects. For example, 86,400
                    // becomes 864,000,000,000 ticks, one day after the epoch.
                    long seconds = unixDate * 10000000;
                    DateTime berlinDate = new DateTime(1970, 01, 01);
                    TimeSpan time = new TimeSpan(seconds);
                    // The epoch DateTime has unspecified kind, and ToLocalTime treats that as UTC,
                    // so the result is the backup time in the device's local zone.
                    result = (berlinDate + time).ToLocalTime();

                    return result;
                }
            }

            /// <summary>
            /// Resets the response to the default values.
            /// </summary>
            public override void Clear()
            {
                base.Clear();
                Result = UnknownResult;
                CreationTime = UnknownTime;
                AlterationTime = UnknownTime;
            }
        }

        private string UserId;

        /// <summary>
        /// Creates a new request.
        /// </summary>
        /// <param name="networkSettings">The network settings to use.</param>
        /// <param name="userId">The user id.</param>
        public RestoreRequest(NetworkSettings networkSettings, string userId) : base(networkSettings, false)
        {
            UserId = userId;
        }

        /// <summary>
        /// Will parse the server response as a Response.
        /// </summary>
        /// <param name="serverResponseText">The server response as text.</param>
        /// <param name="response">The response object to fill.</param>
        protected void parseResult(string serverResponseText, Response response)
        {
            try
            {
                Dictionary<string, object> dict = MiniJSON.Json.Deserialize(serverResponseText) as Dictionary<string,object>;
                
                if (ResultCodeOkayInResponse.Equals(dict[ResultCodeFieldInResponse]))
                {
                    if (HasCorrectHash(serverResponseText, dict))
                    {
                        List<object> resultsFromServer = (List<object>)dict[ResultsFieldInResponse];
                        // Only a single entry is decoded. More than one entry sets an error
                        // without clearing the response. Zero entries set nothing, so the call
                        // succeeds with an empty Result and a null DateTimeWhenBackedUp.
                        if(resultsFromServer.Count == 1)
                        {
                            Dictionary<string,object> restoreResult = resultsFromServer[0] as Dictionary<string,object>;
                            string data = (string)restoreResult[DataFieldInResponse];
                            // Unboxing to long needs the parsed number to be a boxed long; any
                            // other type throws InvalidCastException, which the catch turns into
                            // an error. primary_time is required, while secondary_time is
                            // optional.
                            long creationTime = (long)restoreResult[PrimaryTimeFieldInResponse];
                            long alterationTime = UnknownTime;
                            
                            if(restoreResult.ContainsKey(SecondaryTimeFieldInResponse))
                            {
                                alterationTime = (long)restoreResult[SecondaryTimeFieldInResponse];
                            }

                            // Invalid Base64 throws FormatException here, and the catch then
                            // clears the data and times before setting the error.
                            response.Result = System.Convert.FromBase64String(data);
                            response.CreationTime = creationTime;
                            response.AlterationTime = alterationTime;

                        }
                        else if(resultsFromServer.Count > 1)
                        {
                            response.Error = new ErrorResponse("Found " + resultsFromServer.Count + " results.");
                        }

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
                if(Logging.Logging.IsDebugging)
                {
                    Logging.Logging.Log(this, "Exception in RestoreRequest.parseResult: " + ex.Message);
                }
                response.Clear();
                response.Error = new ErrorResponse(ex);
            }
        }

        /// <summary>
        /// Sends the restore request to the server.
        /// </summary>
        /// <param name="callback">The callback that will be informed about the result.</param>
        public void Send(Action<Response> callback)
        {
            Send(callback, GetDefaultMonoBehaviour());
        }

        /// <summary>
        /// Sends the restore request to the server.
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
            
            // The app name and the user id are URL-encoded separately as path segments; GetUrl
            // then signs the decoded path with the request secret.
            string function = string.Format(RestoreFunctionTemplate, NetworkingHelper.EncodeUrl(NetworkSettings.ApplicationConfiguration.AppName,true),NetworkingHelper.EncodeUrl(UserId,true));
            
            SendInternal(function, behaviour, callbackFromServer);
        }
    }
}
