using System;
using System.IO;

namespace CalbeVio.Multiplayer.Message
{
	/// <summary>
	/// chat message carries a text
	/// </summary>
	public abstract class ChatMessage : MessageBase
	{
		public ChatMessage(string text)
		{
			// Data must not be null: UTF-8 encoding in WriteData would throw.
			Data = text;
		}

		/// <summary>
		///  indicates that the game has to arrive at the receiver reliably
		/// </summary>
		/// <value><c>true</c> if this instance is reliable; otherwise, <c>false</c>.</value>
		public override bool IsReliable
		{
			get
			{
				return true;
			} // chat messages should be sent reliable
		}

		public string Data { get; protected set; }

		/// <summary>
		/// Layout: a 4-byte length in platform byte order, then UTF-8 bytes. "hi" is written as
		/// length 2 followed by 2 bytes.
		/// </summary>
		protected override void WriteData(MemoryStream stream)
		{
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(Data);
			stream.Write(BitConverter.GetBytes(((uint) bytes.Length)), 0, 4);
			stream.Write(bytes, 0, bytes.Length);
		}

		protected override void ReadData(MemoryStream stream)
		{
			byte[] bytes = new byte[4];
			stream.Read(bytes, 0, 4);
			
			UInt32 length = BitConverter.ToUInt32(bytes, 0);
			// The declared length is checked against the bytes left, so a corrupt length raises
			// MessageException instead of allocating a huge buffer.
			if (length > stream.Length - stream.Position)
			{
				throw new MessageException("Chat message length " + length + " exceeds the remaining message size");
			}
			bytes = new byte[length];
			stream.Read(bytes, 0, (int) length);
			
			Data = System.Text.Encoding.UTF8.GetString(bytes);
		}
	}
}
