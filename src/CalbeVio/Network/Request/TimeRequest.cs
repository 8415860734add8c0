/*
 * Asks the server for its current time through a GET request on a fixed REST path and hands the
 * result to a callback. Send wraps the callback so each reply gets a fresh Response: a body with
 * no transfer error or empty result goes to parseTime, anything else becomes an error, and the
 * callback is skipped once the request is cancelled. parseTime takes the time only when the result
 * code is "1" and the hash matches. On any exception it clears the response, so ServerTime falls
 * back to -1.
 */
using System;
using MiniJSON;
using CalbeVio.Logging;
using System.Collections.Generic;
using UnityEngine;

namespace CalbeVio.Network.Request {
	public class TimeRequest : GetRequest {
		private const string TimeFunctionTemplate = "/REST/general/time";
		private const long UnknownTime = -1;
		private const string TimeFieldInResponse = "time";

		public TimeRequest(NetworkSettings networkSettings) : base(networkSettings, true) {
		}
		
		protected void parseTime(string serverResponseText, Response response) {
			try {
				Dictionary<string, object> data = Json.Deserialize(serverResponseText) as Dictionary<string, object>;
				if ("1".Equals((string)data[ResultCodeFieldInResponse])) {
					if (HasCorrectHash(serverResponseText, data)) {
						// This unboxing cast throws if the time was not deserialized as a long,
						// and the catch below turns that into an error response.
						response.ServerTime = (long)data[TimeFieldInResponse];
					}
					else {
						PopulateWithWrongHashError(response);
					}
				}
				else {
					PopulateWithErrorFromServer(response, data);
				}
			}
			catch (Exception e) {
				if (Logging.Logging.IsDebugging) {
					Logging.Logging.Log(this, "Exception in TimeRequest.parseResult: " + e.Message);
				}
				response.Clear();
				response.Error = new ErrorResponse(e);
			}
		}
		
		public void Send(Action<Response> callback) {
			Send(callback, GetDefaultMonoBehaviour());
		}

		public void Send(Action<Response> callback, MonoBehaviour behaviour) {
			Action<WWW> onSuccessOrError = delegate(WWW www) {
				Response response = new Response();
				if (!HasErrorOrEmptyResult(www)) {
					parseTime(www.text, response);
				} else {
					PopulateWithErrorOrEmptyResult(response, www);
				}
				if (!Cancelled) {
					callback(response);
				}
			};
			SendInternal(TimeFunctionTemplate, behaviour, onSuccessOrError);
		}
		
		public class Response : ResponseBase {
			public Response() : this(UnknownTime) {
			}
			
			public Response(long time) {
				ServerTime = time;
			}
			
			public long ServerTime { get; set; }
			
			public override void Clear () {
				base.Clear();
				ServerTime = UnknownTime;
			}
		}
	}
}
