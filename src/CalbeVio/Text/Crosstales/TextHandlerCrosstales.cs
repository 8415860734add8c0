using System.Collections.Generic;
using UnityEngine;

namespace CalbeVio.Text.Crosstales
{
	/// <summary>
	/// Text handler for text components.
	/// </summary>
	public class TextHandlerCrosstales
	{
		#region Members
		/// <summary>
		/// The settings as set on init & register.
		/// </summary>
		protected TextSettings Settings;

		/// <summary>
		/// One shared list is handed to every caller, so a caller that adds to it changes what
		/// later calls get back.
		/// </summary>
		private static List<string> EMPTY_LIST = new List<string>(0);
		#endregion Members

		#region Public
		/// <summary>
		/// Determines if the given text contains any offensive words. No filter is active, so this is always false.
		/// </summary>
		/// <returns><c>true</c> if the text contains offensive words; otherwise, <c>false</c>.</returns>
		/// <param name="text">Text to check for offensive words.</param>
		public bool HasOffensiveWords(string text)
		{
			return false;
		}

		/// <summary>
		/// Gets all words that are offensive. No filter is active, so the list is always empty.
		/// </summary>
		/// <returns>All words that are offensive.</returns>
		/// <param name="text">Text to handle.</param>
		public List<string> GetOffensiveWords(string text)
		{
			return EMPTY_LIST;
		}

		/// <summary>
		/// Replaces all offensive words in the given string. No filter is active, so the text is returned unchanged.
		/// </summary>
		/// <returns>The text.</returns>
		/// <param name="text">Text to replace.</param>
		public string ReplaceOffensiveWords(string text)
		{
			return text;
		}
		#endregion Public

		#region Init / Register
		/// <summary>
		/// Initializes this handler on MonoBehaviours.Start().
		/// </summary>
		/// <param name="master">Master of this.</param>
		/// <param name="settings">Settings to register.</param>
		public void Init(MonoBehaviour master, TextSettings settings)
		{
			// Only the settings are stored; master is not used.
			Settings = settings;
		}
		#endregion
	}

}
