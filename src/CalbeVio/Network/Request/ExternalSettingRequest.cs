using System;
using System.Collections.Generic;
using CalbeVio.Logging;
using UnityEngine;
using CalbeVio.Singleton;
using CalbeVio.Network.Notification.Internal;

namespace CalbeVio.Network.Request
{
    /// <summary>
    /// GET request that reads one named external setting. It answers with the echoed setting name
    /// and its value.
    /// </summary>
    public class ExternalSettingRequest : GetRequest
    {
        private const string ExternalSettingFunctionTemplate = "/REST/externalsetting/app/{0}/setting/{1}";
        private const string SettingFieldInResponse = "setting";
        private const string ValueFieldInResponse = "value";
        
        public class Response : ResponseBase
        {
            /// <summary>
            /// The empty string marks "not known". It is also what an error response carries after
            /// Clear.
            /// </summary>
            private static readonly string UnknownResult = string.Empty;

            /// <summary>
            /// Creates a new empty response.
            /// </summary>
            public Response() : this(UnknownResult, UnknownResult)
            {
                
            }
            /// <summary>
            /// Creates a new response.
            /// </summary>
            public Response(string setting, string value)
            {
                Setting = setting;
                Value = value;
            }

            /// <summary>
            /// Setting.
            /// </summary>
            public string Setting
            {
                get;
                set;
            }

            /// <summary>
            /// Value.
            /// </summary>
            public string Value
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
                Setting = UnknownResult;
                Value = UnknownResult;
            }
        }

        private string Setting;

        /// <summary>
        /// Creates a new request.
        /// </summary>
        /// <param name="networkSettings">The network settings to use.</param>
        /// <param name="setting">The setting to retrieve.</param>
        public ExternalSettingRequest(NetworkSettings networkSettings, string setting) : base(networkSettings, false)
        {
            Setting = setting;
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

                // The stored result must be the string "1". string.Equals(object) returns false
                // for a boxed number, which then takes the server-error branch.
                if(ResultCodeOkayInResponse.Equals(dict[ResultCodeFieldInResponse]))
                {
                    if(HasCorrectHash(serverResponseText,dict))
                    {
                        // Both fields must be JSON strings. A missing key or a non-string value
                        // throws, and the catch replaces the response with an error.
                        response.Setting = (string)dict[SettingFieldInResponse];
                        response.Value = (string)dict[ValueFieldInResponse];
                    }
                    else
                    {
                        // Any value already set is wiped by Clear inside
                        // PopulateWithWrongHashError.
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
                    Logging.Logging.Log(this, "Exception in ExternalSettingRequest.parseResult: " + ex.Message);
                }
                response.Clear();
                response.Error = new ErrorResponse(ex);
            }
        }

        /// <summary>
        /// Sends the setting request to the server.
        /// </summary>
        /// <param name="callback">The callback that will be informed about the result.</param>
        public void Send(Action<Response> callback)
        {
            Send(callback, GetDefaultMonoBehaviour());
        }

        /// <summary>
        /// Sends the setting request to the server.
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
            // The setting name is url-encoded, so reserved characters in it stay inside its own
            // path segment.
            string function = string.Format(ExternalSettingFunctionTemplate, NetworkingHelper.EncodeUrl(NetworkSettings.ApplicationConfiguration.AppName,true), NetworkingHelper.EncodeUrl(Setting,true));
            
            SendInternal(function, behaviour, callbackFromServer);
        }
    }
}
