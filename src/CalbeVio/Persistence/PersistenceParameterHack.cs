using System.Collections.Generic;

namespace CalbeVio.Persistence
{
	// Some persistence actions have parameters that might want to get passed, but where
	// it's not working to do that. We can then use this parameter hack, which allows
	// us to store those parameters somewhere for processing later and fetch them by type
	// This is not a very elegant solution, and should only be used as a last resort, when no better
	// solution is available.
	public class PersistenceParameterHack
	{
		// For every operation identifier (we use that for grouping) we want to store a 
		// dictionary of parameters, mapping the parameter identifier to the actual parameter, where
		// we will just use an int
		protected static Dictionary<object, Dictionary<int, object>> Parameters = new Dictionary<object, Dictionary<int, object>>();

		/// <summary>
		/// Overwrites any value already stored under the same number, and creates the inner
		/// dictionary on first use. A null identifier throws, since Dictionary keys cannot be null.
		/// </summary>
		public static void SetParameter(object operationIdentifier, int parameterNumber, object parameterValue)
		{
			Dictionary<int, object> operationIdentifierDic;
			if (!Parameters.TryGetValue(operationIdentifier, out operationIdentifierDic))
			{
				operationIdentifierDic = new Dictionary<int, object>();
				Parameters[operationIdentifier] = operationIdentifierDic;
			}

			operationIdentifierDic[parameterNumber] = parameterValue;
		}

		/// <summary>
		/// Returns null both when nothing was set and when null was stored, so callers cannot tell
		/// the two apart.
		/// </summary>
		public static object GetParameter(object operationIdentifier, int parameterNumber = 0)
		{
			Dictionary<int, object> operationIdentifierDic;
			if (!Parameters.TryGetValue(operationIdentifier, out operationIdentifierDic))
			{
				return null;
			}
			object result;
			operationIdentifierDic.TryGetValue(parameterNumber, out result);
			return result;
		}

		/// <summary>
		/// Returns the live inner dictionary, not a copy, so changes made by the caller show up in
		/// later GetParameter calls.
		/// </summary>
		public static Dictionary<int, object> GetParameters(object operationIdentifier)
		{
			Dictionary<int, object> operationIdentifierDic;
			if (!Parameters.TryGetValue(operationIdentifier, out operationIdentifierDic))
			{
				return null;
			}
			return operationIdentifierDic;
		}

		/// <summary>
		/// Drops every parameter of the operation. Removing an unknown identifier does nothing.
		/// </summary>
		public static void ClearParameters(object operationIdentifier)
		{
			Parameters.Remove(operationIdentifier);
		}
	}
}
