using System;
using System.Collections.Generic;
using CalbeVio.Logging;
using UnityEngine;
using CalbeVio.Singleton;
using CalbeVio.Network.Notification.Internal;

namespace CalbeVio.Network.Request
{
    /// <summary>
    /// Shared base for all requests: builds and signs URLs, checks response hashes, fills in errors
    /// and holds the cancel flag.
    /// </summary>
    public abstract class Request : ICancellableRequest
    {
        public abstract class ResponseBase
        {
            protected ResponseBase()
            {
                
            }

            /// <summary>
            /// The error response.
            /// </summary>
            public ErrorResponse Error
            {
                get;
                set;
            }

            /// <summary>
            /// Returns true if this response represents an error, false otherwise.
            /// </summary>
            /// <returns>True if this response represents an error, false otherwise.</returns>
            public bool HasError()
            {
                return Error != null;
            }

            /// <summary>
            /// Resets the response to the default values.
            /// </summary>
            public virtual void Clear()
            {
                Error = null;
            }
        }

        public class ErrorResponse
        {
            /// <summary>
            /// The error code.
            /// </summary>
            public int Code
            {
                get;
                private set;
            }

            /// <summary>
            /// The error message.
            /// </summary>
            public string Message
            {
                get;
                private set;
            }

            /// <summary>
            /// Creates a new ErrorResponse.
            /// </summary>
            /// <param name="e">The exception that is represented by this ErrorResponse.</param>
            public ErrorResponse(Exception e) : this(e.Message)
            {

            }

            /// <summary>
            /// Creates a new ErrorResponse.
            /// </summary>
            /// <param name="message">The error message.</param>
            public ErrorResponse(string message) : this(-1, message)
            {

            }

            /// <summary>
            /// Creates a new ErrorResponse.
            /// </summary>
            /// <param name="code">The error code.</param>
            /// <param name="message">The error message.</param>
            public ErrorResponse(int code, string message)
            {
                Code = code;
                Message = message;
            }
        }

        public const string ResultCodeFieldInResponse   = "result";
        public const string ExceptionFieldInResponse    = "exception";
        public const string HashFieldInResponse         = "hash";
        /// <summary>
        /// The result code is compared as this exact string.
        /// </summary>
        protected const string ResultCodeOkayInResponse = "1";
        protected const string PrimaryTimeFieldInResponse = "primary_time";
        protected const string SecondaryTimeFieldInResponse = "secondary_time";

        private const string SignatureExtension = "?signature=";
        private const string SeperatorProtocolServer = "://";

        /// <summary>
        /// The Network settings that should be used for this request.
        /// </summary>
        public NetworkSettings NetworkSettings
        {
            get;
            private set;
        }

        /// <summary>
        /// True if the call is a global call, false otherwise.
        /// </summary>
        public bool GlobalCall
        {
            get;
            private set;
        }

        /// <summary>
        /// Read only before handing a response to the caller. Setting it does not stop the web
        /// request.
        /// </summary>
        protected bool Cancelled
        {
            get;
            set;
        }

        /// <summary>
        /// Creates a new Request.
        /// </summary>
        /// <param name="networkSettings">The NetworkSettings that should be used.</param>
        /// <param name="globalCall">True if this is a global call, false otherwise.</param>
        public Request(NetworkSettings networkSettings, bool globalCall)
        {
            GlobalCall = globalCall;
            NetworkSettings = networkSettings;
        }
			
        /// <summary>
        /// Cancels the current request.
        /// </summary>
        public void Cancel()
        {
            Cancelled = true;
        }
			
        /// <summary>
        /// Populates a response object with a proper error from the server result. 
        /// </summary>
        /// <param name="response">The object to use.</param>
        /// <param name="result">The parsed result from the server.</param>
        protected void PopulateWithErrorFromServer(ResponseBase response, Dictionary<string, object> result)
        {
            try
            {
                // Convert.ToInt32 accepts a number or a numeric string. A missing "exception" key
                // throws, and the catch then reports that exception's message instead of the
                // server's.
                int resultCode = Convert.ToInt32(result[ResultCodeFieldInResponse]);
                string exceptionMessage = (string)result[ExceptionFieldInResponse];
                response.Error = new ErrorResponse(resultCode,exceptionMessage);
            }
            catch(Exception ex)
            {
                response.Error = new ErrorResponse(ex);
            }
        }

        /// <summary>
        /// Populates a ResponseBase object with a proper error from the www object. 
        /// </summary>
        /// <param name="response">The object to use.</param>
        /// <param name="www">The WWW object that contains the result.</param>
        protected void PopulateWithErrorOrEmptyResult(ResponseBase response, WWW www)
        {
            // Clear first, so no partly parsed values sit next to the error.
            response.Clear();
            if(HasError(www))
            {
                response.Error = new ErrorResponse(www.error);
            }
            else if(IsEmptyResult(www))
            {
                response.Error = new ErrorResponse("Empty result from server");
            }
            else
            {
                // Reached only if called when the WWW has neither an error nor empty text.
                response.Error = new ErrorResponse("Unknown error");
            }
        }

        /// <summary>
        /// Populates a ResponseBase object with a proper error based on the wrong checksum. 
        /// </summary>
        /// <param name="response">The object to use.</param>
        protected void PopulateWithWrongHashError(ResponseBase response)
        {
            response.Clear();
            response.Error = new ErrorResponse("Wrong hash");
        }

        /// <summary>
        /// Returns the base url (i.e. protocol and server information) for any request that is send to the backend.
        /// </summary>
        /// <returns>The base url for any request.</returns>
        protected string GetBaseUrl()
        {
            // Example: protocol string + "://" + server, to which the encoded function path is
            // appended.
            return ProtocolsMethods.AsString(NetworkSettings.Protocol) + SeperatorProtocolServer + ServersMethods.AsString(NetworkSettings.Server);
        }

        /// <summary>
        /// The signature that should be used for a certain function on the server.
        /// </summary>
        /// <param name="decodedFunction">The function in decoded form.</param>
        /// <returns>The signature.</returns>
        protected string GetSignature(string decodedFunction)
        {
            // The signature covers the decoded path and the secret, not the host or protocol.
            string hashedFunction = HashHelper.ComputeMd5Sum(decodedFunction + GetSecret());
            return SignatureExtension + hashedFunction;
        }

        protected string GetSecret()
        {
            // Every request shown passes globalCall false, so they all use AppSecret.
            return GlobalCall ? NetworkSettings.ApplicationConfiguration.GlobalSecret : NetworkSettings.ApplicationConfiguration.AppSecret;
        }

        /// <summary>
        /// The url that should be used for a certain function on the server.
        /// </summary>
        /// <param name="encodedFunction">The function in url encoded form.</param>
        /// <returns>The url.</returns>
        protected string GetUrl(string encodedFunction)
        {
            // The URL carries the encoded path, but the signature is computed over its decoded
            // form. Both must come from the same string.
            string decodedFunction = NetworkingHelper.DecodeUrl(encodedFunction,false);
            string result = GetBaseUrl();
            result += encodedFunction;
            result += GetSignature(decodedFunction);
            return result;
        }

        protected bool HasCorrectHash(string jsonFromServer, Dictionary<string, object> jsonObjectFromServer)
        {
            string wwwHash = HashHelper.GetHashValue(jsonFromServer, GetSecret());
            // A missing "hash" key throws, which each caller's catch handles. A non-string value
            // becomes null and the check fails.
            string serverHash = jsonObjectFromServer[HashFieldInResponse] as string;

            // A null local hash never matches.
            return wwwHash != null && wwwHash.Equals(serverHash);
        }

        /// <summary>
        /// Returns true if there is an error or if the result in the www object is empty. 
        /// </summary>
        /// <param name="www"></param>
        /// <returns>True if there is an error or an empty result.</returns>
        protected bool HasErrorOrEmptyResult(WWW www)
        {
            return HasError(www) || IsEmptyResult(www);
        }

        private bool HasError(WWW www)
        {
            return !string.IsNullOrEmpty(www.error);
        }

        private bool IsEmptyResult(WWW www)
        {
            return string.IsNullOrEmpty(www.text);
        }

        protected MonoBehaviour GetDefaultMonoBehaviour()
        {
            // The default host for request coroutines.
            return NetworkHandler.Instance;
        }
    }
}
