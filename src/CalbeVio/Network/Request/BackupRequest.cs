using System;
using System.Collections.Generic;
using CalbeVio.Logging;
using UnityEngine;
using CalbeVio.Singleton;
using CalbeVio.Network.Notification.Internal;

namespace CalbeVio.Network.Request
{
    /// <summary>
    /// Uploads the byte payload in Data as the request body, unchanged, under the backup blob path
    /// for the given user.
    /// </summary>
    public class BackupRequest : PostRequest
    {
        private const string BackupFunctionTemplate = "/REST/blob/app/{0}/type/backup/user/{1}";
        
        public class Response : ResponseBase
        {
            /// <summary>
            /// Creates a new empty response.
            /// </summary>
            public Response() : this(false)
            {
                
            }
            /// <summary>
            /// Creates a new response.
            /// </summary>
            /// <param name="success">True if the response was successful, false otherwise.</param>
            public Response(bool success)
            {
                Success = success;
            }

            /// <summary>
            /// True if the response was successful, false otherwise.
            /// </summary>
            public bool Success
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
                Success = false;
            }
        }

        private string UserId;
        private byte[] Data;

        /// <summary>
        /// Creates a new request.
        /// </summary>
        /// <param name="networkSettings">The network settings to use.</param>
        /// <param name="userId">The user id.</param>
        /// <param name="data">The data to back up.</param>
        public BackupRequest(NetworkSettings networkSettings, string userId, byte[] data) : base(networkSettings, false)
        {
            UserId = userId;
            Data = data;
        }

        /// <summary>
        /// Will parse the server response as a Response.
        /// </summary>
        /// <param name="serverResponseText">The server response as text.</param>
        /// <param name="response">The response object to fill.</param>
        protected Response parseResult(string serverResponseText, Response response)
        {
            try
            {
                // If the text is not a JSON object, dict is null and the indexer below throws. A
                // missing key also throws. Both cases end in the catch block.
                Dictionary<string, object> dict = MiniJSON.Json.Deserialize(serverResponseText) as Dictionary<string,object>;
                
                if (ResultCodeOkayInResponse.Equals((string)dict[ResultCodeFieldInResponse]))
                {
                    // The hash is checked only after the result code is okay. A mismatch turns a
                    // successful result into a "Wrong hash" error.
                    if (HasCorrectHash(serverResponseText, dict))
                    {
                        response.Success = true;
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
                    Logging.Logging.Log(this, "Exception in BackupRequest.parseResult: " + ex.Message);
                }
                // Clear runs before Error is set, so Success is reset to false even if it was set
                // before the exception.
                response.Clear();
                response.Error = new ErrorResponse(ex);
            }
            return response;
        }

        /// <summary>
        /// Sends the backup request to the server.
        /// </summary>
        /// <param name="callback">The callback that will be informed about the result.</param>
        public void Send(Action<Response> callback)
        {
            Send(callback, GetDefaultMonoBehaviour());
        }

        /// <summary>
        /// Sends the backup request to the server.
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
                // Cancel only stops the callback. The upload still runs and its result is still
                // parsed.
                if (!Cancelled)
                {
                    callback(response);
                }
            };
            // App name and user id are url-encoded here. GetUrl signs the decoded form of this
            // path.
            string function = string.Format(BackupFunctionTemplate, NetworkingHelper.EncodeUrl(NetworkSettings.ApplicationConfiguration.AppName,true),NetworkingHelper.EncodeUrl(UserId,true));
            
            SendInternal(function, behaviour, Data, callbackFromServer);
        }
    }
}
