using System;

namespace CalbeVio.Multiplayer.Message
{
	/// <summary>
	/// Exceptions relating to unsuccesful creation of an array since the requested information is not available.
	/// </summary>
	public class MessageException : Exception
	{
		/// <summary>
		/// Thrown for undecodable messages; the game treats it as an unknown message rather than a
		/// general failure.
		/// </summary>
		public MessageException(string message) : base(message)
		{	
		}
	}
}
