using System;
using CalbeVio.Logging;
using CalbeVio.Target;
using CalbeVio.UI;

namespace CalbeVio.Persistence
{
	// If you don't need a callback for non-successful save operations but just a generic, failable boolean value
	public class PersistenceResult
	{
		/// <summary>
		/// The defaults give a success with an empty path and no error.
		/// </summary>
		public PersistenceResult(bool isSuccess = true)
		{
			IsSuccess = isSuccess;
			Path = string.Empty;
			Error = null;
		}


		/// <summary>
		/// This constructor always marks the result as failed, even when error is null.
		/// </summary>
		public PersistenceResult(string path, Exception error)
		{
			IsSuccess = false;
			Path = path;
			Error = error;
		}

		public bool IsSuccess
		{
			get;
			protected set;
		}

		public string Path
		{
			get;
			protected set;
		}

		public Exception Error
		{
			get;
			protected set;
		}

		/// <summary>
		/// Logs only in debug mode, and logs successful results as well as failed ones.
		/// </summary>
		public void LogError()
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log(this, "PersistenceResult: " + IsSuccess + "/" + Path + "/" + (Error != null ? Error.Message : "null"));
			}
		}
	}
}
