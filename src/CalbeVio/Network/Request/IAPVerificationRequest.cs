/*
 * Asks the server to verify an in-app purchase. Send packs the billing system's raw response, the
 * store name, the transaction id and a sandbox flag into a JSON object. It hashes that JSON text
 * with the request secret, puts the hash into the URL path, and POSTs the same text as UTF-8
 * bytes. parseResult checks the reply's result code and hash, then copies its store, verification
 * result and transaction id into the Response. The caller receives that Response unless the
 * request was cancelled.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CalbeVio.Logging;
using UnityEngine;
using CalbeVio.Singleton;
using CalbeVio.Network.Notification.Internal;
using CalbeVio.Billing;

namespace CalbeVio.Network.Request
{
    public class IAPVerificationRequest : PostRequest
    {
        private const string IAPVerificationFunctionTemplate = "/REST/iapverification/app/{0}/hash/{1}";

        private const string ToServerStore = "store";
        private const string ToServerResponse = "response";
        private const string ToServerTransaction = "transaction";
        private const string ToServerSandbox = "sandbox";
        private const string ToServerSandboxTrue = "true";
        private const string ToServerSandboxFalse = "false";

        private const string FromServerStore = "store";
        private const string FromServerVerificationResult = "verificationresult";
        private const string FromServerTransaction = "transaction";

        /// <summary>
        /// Clear only resets Error. On every error path of parseResult the three properties are
        /// never assigned, so callers should check HasError before reading them.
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
            /// The verification result.
            /// </summary>
            public string VerificationResult
            {
                get;
                set;
            }

            /// <summary>
            /// The transaction id.
            /// </summary>
            public string TransactionId
            {
                get;
                set;
            }

            /// <summary>
            /// The billingsystem.
            /// </summary>
            public BillingSystems BillingSystem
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
        /// Set at construction and read only when Send builds the request body, so each Send on one
        /// instance posts the same data.
        /// </summary>
        private BillingSystems BillingSystem;
        private string TransactionId;
        private string ResponseFromBillingSystem;
        private bool Sandbox;

        /// <summary>
        /// Creates a new request.
        /// </summary>
        /// <param name="networkSettings">The network settings to use.</param>
        /// <param name="billingSystem">The billing system.</param>
        /// <param name="transactionId">The transaction id.</param>
        /// <param name="responseFromBillingSystem">The response from the billing system.</param>
        /// <param name="sandbox">True if this is a sandbox request, false otherwise.</param>
        public IAPVerificationRequest(NetworkSettings networkSettings, BillingSystems billingSystem, string transactionId, string responseFromBillingSystem, bool sandbox = false) : base(networkSettings, false)
        {
            BillingSystem = billingSystem;
            TransactionId = transactionId;
            ResponseFromBillingSystem = responseFromBillingSystem;
            Sandbox = sandbox;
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
                
                // A null dict throws on indexing, and a non-string result field throws on the
                // cast; both end in the catch as an ErrorResponse.
                if(ResultCodeOkayInResponse.Equals((string)dict[ResultCodeFieldInResponse]))
                {
                    if(HasCorrectHash(serverResponseText,dict))
                    {
                        // All three fields are read before any property is assigned, so a missing
                        // key or a non-string value leaves the response with nothing but the error
                        // set in the catch.
                        string store = (string)dict[FromServerStore];
                        string verificationresult = (string)dict[FromServerVerificationResult];
                        string transaction = (string)dict[FromServerTransaction];

                        // Converts the server's store string back to a billing system value
                        // through BillingSystemsExtension; if that throws, the catch turns it into
                        // an error before any property is set.
                        response.BillingSystem = BillingSystemsExtension.FromString(store);
                        response.TransactionId = transaction;
                        response.VerificationResult = verificationresult;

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
                // Unlike the debug-only log below, this writes the exception to the Unity console
                // every time parsing fails.
                Debug.LogException(ex);
                if(Logging.Logging.IsDebugging)
                {
                    Logging.Logging.Log(this, "Exception in IAPVerificationRequest.parseResult: " + ex.Message);
                }
                response.Clear();
                response.Error = new ErrorResponse(ex);
            }
        }

        /// <summary>
        /// Sends the verification request to the server.
        /// </summary>
        /// <param name="callback">The callback that will be informed about the result.</param>
        public void Send(Action<Response> callback)
        {
            Send(callback, GetDefaultMonoBehaviour());
        }

        /// <summary>
        /// Sends the verification request to the server.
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
            
            // The JSON is serialized once, and that exact string is both hashed for the path and
            // sent as the body, so the hash in the URL describes the posted bytes.
            Dictionary<string, object> data = GetDataForRequest();
            string dataAsJSONString = MiniJSON.Json.Serialize(data);
            string hashOfData = HashHelper.GetHashValue(dataAsJSONString, GetSecret());
            // The hash is URL-encoded as a path segment. GetUrl later signs the decoded path, so
            // the URL signature also covers the body hash.
            string function = string.Format(IAPVerificationFunctionTemplate,  NetworkingHelper.EncodeUrl(NetworkSettings.ApplicationConfiguration.AppName,true),NetworkingHelper.EncodeUrl(hashOfData,true));

            SendInternal(function, behaviour,  GetAsBytes(dataAsJSONString), callbackFromServer);
        }

        private Dictionary<string, object> GetDataForRequest()
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            result.Add(ToServerResponse, ResponseFromBillingSystem);
            result.Add(ToServerStore, BillingSystemsExtension.AsString(BillingSystem));
            result.Add(ToServerTransaction, TransactionId);
            // The sandbox flag is sent as the string "true" or "false", not as a JSON boolean.
            result.Add(ToServerSandbox, Sandbox ? ToServerSandboxTrue : ToServerSandboxFalse);
            return result;
        }

        /// <summary>
        /// Returns the UTF-8 bytes of the JSON text. PostRequest uses their count, not the
        /// character count, for Content-Length; the two differ once the text contains non-ASCII
        /// characters.
        /// </summary>
        private byte[] GetAsBytes(string aString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetBytes(aString);
        }
    }
}
