/*
 * Fetches values for a list of named external settings from the server in one or more signed GET
 * calls, and gives the caller one merged response. Send first asks
 * getFunctionsBySplittingIfRequired for one URL path per chunk of at most MaxSettingsPerCall
 * names, then starts every call at once. Each reply goes through the same closure: it parses the
 * reply with parseResult, keeps its settings or remembers the first failed reply, and counts down
 * a shared pending counter. Only when the last reply arrives is the caller's callback invoked, and
 * only if Cancel was not called in the meantime.
 */
using System;
using System.Collections.Generic;
using CalbeVio.Logging;
using UnityEngine;
using CalbeVio.Singleton;
using CalbeVio.Network.Notification.Internal;

namespace CalbeVio.Network.Request
{
    public class ExternalSettingsRequest : GetRequest
    {
        /// <summary>
        /// Upper bound on setting names joined into one URL path; longer lists are split into
        /// several requests whose results are merged.
        /// </summary>
        private const int MaxSettingsPerCall = 30;

        private const string ExternalSettingFunctionTemplate = "/REST/externalsettings/app/{0}/settings/{1}/geo";
        private const string ResultsFieldInResponse = "results";
        private const string SettingFieldInResponse = "setting";
        private const string ValueFieldInResponse = "value";

        /// <summary>
        /// Names are joined with this comma into a single settings path segment, and the joined
        /// string is then URL-encoded as one value.
        /// </summary>
        private const string SeperatorSettings = ",";

        public class Response : ResponseBase
        {
            /// <summary>
            /// Shared empty array used by the parameterless constructor and by Clear, so a failed
            /// or empty response has a non-null Settings of length zero.
            /// </summary>
            private static readonly Setting[] UnknownSettings = new Setting[0];

            /// <summary>
            /// One name/value pair from the server's results list. Because it is a struct,
            /// parseResult writes its fields in place through settings[index].
            /// </summary>
            public struct Setting
            {
                public string setting;
                public string value;
            }

            /// <summary>
            /// Creates a new empty response.
            /// </summary>
            public Response() : this(UnknownSettings)
            {
                
            }
            /// <summary>
            /// Creates a new response.
            /// </summary>
            public Response(Setting[] settings)
            {
                Settings = settings;
            }

            /// <summary>
            /// Settings.
            /// </summary>
            public Setting[] Settings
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
                Settings = UnknownSettings;
            }
        }

        private string[] Settings;

        /// <summary>
        /// Creates a new request.
        /// </summary>
        /// <param name="networkSettings">The network settings to use.</param>
        /// <param name="settings">The settings to retrieve.</param>
        public ExternalSettingsRequest(NetworkSettings networkSettings, string[] settings) : base(networkSettings, false)
        {
            Settings = settings;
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
                // A body that is not a JSON object yields null here; the next indexer then throws,
                // the catch handles it, and it becomes an ErrorResponse.
                Dictionary<string, object> dict = MiniJSON.Json.Deserialize(serverResponseText) as Dictionary<string,object>;

                // Only a result field equal to the string "1" counts as success. Anything else is
                // turned into an error by PopulateWithErrorFromServer from the result and
                // exception fields.
                if(ResultCodeOkayInResponse.Equals(dict[ResultCodeFieldInResponse]))
                {
                    // A hash of the whole response text, keyed with the request secret, must match
                    // the hash field before any setting is used; a mismatch yields a "Wrong hash"
                    // error.
                    if(HasCorrectHash(serverResponseText,dict))
                    {
                        List<object> resultFromServer = (List<object>)dict[ResultsFieldInResponse];
                        // Entries keep the server's order. A missing setting or value key, or a
                        // non-string value, throws and discards the whole reply through the catch.
                        Response.Setting[] settings = new Response.Setting[resultFromServer.Count];
                        for(int index = 0; index < resultFromServer.Count; ++index)
                        {
                            Dictionary<string,object> setting = resultFromServer[index] as Dictionary<string,object>;
                            settings[index].setting = (string)setting[SettingFieldInResponse];
                            settings[index].value = (string)setting[ValueFieldInResponse];
                        }
                        response.Settings = settings;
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
                    Logging.Logging.Log(this, "Exception in ExternalSettingsRequest.parseResult: " + ex.Message);
                }
                // Clear leaves Settings as the shared empty array, so a reply that threw carries
                // no partial settings.
                response.Clear();
                response.Error = new ErrorResponse(ex);
            }
        }

        /// <summary>
        /// Builds one encoded function path per chunk of names. Fewer than MaxSettingsPerCall names
        /// give a single path, and an empty array also gives one path with an empty settings
        /// segment. A null array throws when Length is read.
        /// </summary>
        private string[] getFunctionsBySplittingIfRequired(string[] settings)
        {
            int numSettings = settings.Length;
            if(numSettings < MaxSettingsPerCall)
            {
                return new string[]{ string.Format(ExternalSettingFunctionTemplate, 
                                        NetworkingHelper.EncodeUrl(NetworkSettings.ApplicationConfiguration.AppName,true),
                                        NetworkingHelper.EncodeUrl(string.Join(SeperatorSettings,settings),true)) };
            }
            else
            {
                // Ceiling division. For 65 names, 65 / 30 = 2 with remainder 5, so iterations
                // becomes 3 and the chunks hold 30, 30 and 5 names copied from offsets 0, 30 and
                // 60. Exactly 30 names give one full chunk with remainder 0.
                int iterations = numSettings / MaxSettingsPerCall;
                int remaining = numSettings % MaxSettingsPerCall;
                if(remaining != 0)
                {
                    ++iterations;
                }
                string[] result = new string[iterations];

                for(int index = 0; index < iterations; ++index)
                {
                    int tmpNumSettings = MaxSettingsPerCall;
                    // Only the last chunk can be short, and only when the count is not a multiple
                    // of MaxSettingsPerCall.
                    if(index == iterations - 1 && remaining != 0)
                    {
                        tmpNumSettings = remaining;
                    }
                    string[] tmp = new string[tmpNumSettings];

                    Array.Copy(settings, index * MaxSettingsPerCall, tmp, 0, tmpNumSettings);
                    result[index] = string.Format(ExternalSettingFunctionTemplate, 
                                        NetworkingHelper.EncodeUrl(NetworkSettings.ApplicationConfiguration.AppName,true),
                                        NetworkingHelper.EncodeUrl(string.Join(SeperatorSettings, tmp),true));

                }
                return result;
            }
        }

        /// <summary>
        /// Sends the settings request to the server.
        /// </summary>
        /// <param name="callback">The callback that will be informed about the result.</param>
        public void Send(Action<Response> callback)
        {
            Send(callback, GetDefaultMonoBehaviour());
        }

        /// <summary>
        /// Sends the settings request to the server.
        /// </summary>
        /// <param name="callback">The callback that will be informed about the result.</param>
        /// <param name="behaviour">The MonoBehaviour to use.</param>
        public void Send(Action<Response> callback, MonoBehaviour behaviour)
        {
            // These locals are captured by the closure and shared by every reply of this Send.
            // Another Send creates a fresh set, so separate sends do not mix their counters.
            string[] functions = getFunctionsBySplittingIfRequired(Settings);
            int pending = functions.Length;
            List<Response.Setting> combinedSettings = new List<Response.Setting>();
            Response firstError = null;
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
                // A failed chunk is kept only if it is the first failure to arrive. Later failures
                // are dropped, and once any chunk fails the settings from successful chunks are
                // not delivered.
                if (response.Error != null)
                {
                    if (firstError == null)
                    {
                        firstError = response;
                    }
                }
                else
                {
                    // Settings are appended in the order replies arrive, which need not match the
                    // order in which the chunks were sent.
                    combinedSettings.AddRange(response.Settings);
                }
                // Every reply decrements the counter, and the callback runs once: on the reply
                // that brings it to zero.
                if (--pending > 0)
                {
                    return;
                }
                // The merged response is built only when no chunk failed; otherwise the caller
                // gets the response of the first failing chunk, with its error.
                Response result = firstError ?? new Response(combinedSettings.ToArray());
                if (!Cancelled)
                {
                    callback(result);
                }
            };

            // All chunk requests are started at once on the same MonoBehaviour rather than one
            // after another.
            for(int index = 0; index < functions.Length; ++index)
            {
                SendInternal(functions[index], behaviour, callbackFromServer);
            }
        }
    }
}
