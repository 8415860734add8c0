/*
 * Singleton that answers three text requests: whether text has offensive words, which words it
 * has, and the text with those words replaced. Each public method gets its worker function from a
 * GetCode method. It then either calls the function and the callback at once or wraps both in an
 * action for ThreadingHandler.ExecuteAsync. The worker functions shown return false, an empty list
 * and the unchanged text. Settings arrive through RegisterSettings, which TextSettings.Init calls.
 */
using System;
using System.Collections.Generic;
using CalbeVio.Singleton;
using CalbeVio.Text.Crosstales;
using CalbeVio.Threading;
using UnityEngine;

namespace CalbeVio.Text
{
	public class TextHandler : Singleton<TextHandler>
	{
		#region Variables -------------------------------

		protected TextSettings Settings;

		#endregion // Variables

		#region MonoBehaviour -------------------------------

		/// <summary>
		/// Settings is non-null here only if RegisterSettings ran before Start, for example from
		/// TextSettings.Init.
		/// </summary>
		private void Start()
		{
			InitOnStart();
			
			if(Settings != null)
			{
				RegisterSettings(Settings);
			}
		}

		#endregion // MonoBehaviour
		
		#region Init -------------------------------
		
		protected void InitOnStart()
		{
			if(Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "InitOnStart");
			}
		}

		public void RegisterSettings(TextSettings settings)
		{
			if(Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "RegisterSettings");
			}

			Settings = settings;
		}

		#endregion // Init
		
		#region Interface -------------------------------

		public void HasOffensiveWords(string text, Action<bool> callback, bool asynchronous = true)
		{
			Func<string, bool> debugFunc = GetCodeHasOffensiveWords();
			// With asynchronous false, the callback runs on the calling thread before this method
			// returns. Otherwise it runs inside the action handed to ExecuteAsync, so it need not
			// have run when this method returns.
			if(asynchronous)
			{
				ThreadingHandler th = ThreadingHandler.Instance;
				th.ExecuteAsync(() =>
				{
					callback(debugFunc(text));
				});
			}
			else
			{
				callback(debugFunc(text));
			}
		}

		/// <summary>
		/// One shared list is returned by every call of DummyGetOffensiveWords, so a change a
		/// caller makes to it is seen by all later callers.
		/// </summary>
		private static List<string> EMPTY_LIST = new List<string>(0);
		
		public void GetOffensiveWords(string text, Action<List<string>> callback, bool asynchronous = true)
		{
			Func<string, List<string>> debugFunc = GetCodeGetOffensiveWords();
			if(asynchronous)
			{
				ThreadingHandler th = ThreadingHandler.Instance;
				th.ExecuteAsync(() =>
				{
					callback(debugFunc(text));
				});
			}
			else
			{
				callback(debugFunc(text));
			}
		}
		
		public void ReplaceOffensiveWords(string text, Action<string> callback, bool asynchronous = true)
		{
			Func<string, string> debugFunc = GetCodeReplaceOffensiveWords();
			if(asynchronous)
			{
				ThreadingHandler th = ThreadingHandler.Instance;
				th.ExecuteAsync(() =>
				{
					callback(debugFunc(text));
				});
			}
			else
			{
				callback(debugFunc(text));
			}
		}

		#endregion // Interface
		
		#region Code get/set -------------------------------

		private Func<string, bool> GetCodeHasOffensiveWords()
		{
			return DummyHasOffensiveWords;
		}
		
		private Func<string, List<string>> GetCodeGetOffensiveWords()
		{
			return DummyGetOffensiveWords;
		}
		
		private Func<string, string> GetCodeReplaceOffensiveWords()
		{
			return DummyReplaceOffensiveWords;
		}

		private static bool DummyHasOffensiveWords(string text)
		{
			return false;
		}
		
		private static List<string> DummyGetOffensiveWords(string text)
		{
			return EMPTY_LIST;
		}
		
		private static string DummyReplaceOffensiveWords(string text)
		{
			return text;
		}

		#endregion // Code get/set
	}
}
