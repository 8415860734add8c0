using System.IO;

namespace CalbeVio.Multiplayer.Message
{
	/// <summary>
	/// status message indicates that no new message has been sent in a certain amount of time
	/// </summary>
	public class StatusMessage : MessageBase
	{
		/// <summary>
		/// Type 0 is reserved for status messages; MultiplayerSettings always registers this class
		/// under it.
		/// </summary>
		private const byte TYPE = 0;

		public StatusMessage ()
		{
		}

		/// <summary>
		/// Determines whether this instance is a status message the specified message.
		/// </summary>
		/// <param name="message">Message.</param> a message instance
		/// <returns><c>true</c> if this instance is status message the specified message; otherwise, <c>false</c>.</returns>
		public static bool IsStatusMessage(IMessage message)
		{
			// Checks the type byte only, so any message using type 0 counts as a status message,
			// whatever its class.
			return message.MessageType == TYPE;
		}

		/// <summary>
		///  indicates that the game has not to arrive at the receiver reliably
		/// </summary>
		/// <value><c>true</c> if this instance is reliable; otherwise, <c>false</c>.</value>
		public override bool IsReliable
		{
			get
			{
				// Status messages are keep-alives, so losing one is acceptable.
				return false;
			}
		}

		/// <summary>
		/// indicates that the message type is a status message
		/// </summary>
		/// <value>The type of the message.</value>
		public override byte MessageType
		{
			get
			{
				return TYPE;
			}
		}

		/// <summary>
		/// indicates the implemented protocol of the status message
		/// </summary>
		/// <value>The protocol version.</value>
		public override byte ProtocolVersion
		{
			get
			{
				return 0;
			}
		}

		public override void Handle()
		{
		}

		protected override void WriteData(MemoryStream stream)
		{
		}

		protected override void ReadData(MemoryStream stream)
		{
		}
	}
}
