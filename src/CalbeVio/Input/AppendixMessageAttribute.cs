using System;

namespace CalbeVio.Logging.Extensions
{
	/// <summary>
	/// A note appended to an enum value, for the reader.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class AppendixMessageAttribute : Attribute
	{
		public readonly string Message;

		public AppendixMessageAttribute(string message)
		{
			Message = message;
		}
	}
}
