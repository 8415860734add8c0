/*
 * Pairs a string with its filtered form: the constructor sends the text to the TextHandler
 * singleton, and the handler's callback stores the result and then passes this object to the
 * caller's callback.
 */
using System;

namespace CalbeVio.Text
{
	public class OffensiveWordsAwareString
	{
		public string OriginalString { get; protected set; }
		
		public string ResultString { get; protected set; }

		protected Action<OffensiveWordsAwareString> Callback;

		public OffensiveWordsAwareString(string original, Action<OffensiveWordsAwareString> callback, TextSettings settings, bool asynchronous = true)
		{
			// A null input becomes the empty string, so OriginalString is never null and IsChanged
			// cannot throw on it.
			if(original == null)
			{
				OriginalString = string.Empty;
			}
			else
			{
				OriginalString = original;
			}
			
			Callback = callback;

			settings.GetText().ReplaceOffensiveWords(OriginalString, delegate(string obj)
			{
				ResultString = obj;
				
				Callback.Invoke(this);

			}, asynchronous);
		}

		/// <summary>
		/// Until the callback has set ResultString it is null, so this returns true.
		/// </summary>
		public bool IsChanged()
		{
			return !OriginalString.Equals(ResultString);
		}
	}
}
