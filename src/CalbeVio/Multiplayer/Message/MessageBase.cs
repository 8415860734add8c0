using System;
using System.IO;

namespace CalbeVio.Multiplayer.Message
{
	/// <summary>
	/// Basic message class or class template to prepare messages for sending with the MultiplayerGame class.
	/// Message types and protocol versions can be set individually for each message class.
	/// </summary>
	public abstract class MessageBase : IMessage
	{
		/// <summary>
		/// Any message class will have a fixed number of bytes at the beginning of the message:
		/// the message type, the protocol version and the four byte message number.
		/// </summary>
		private const int HEADER_LENGTH = 6;

		/// <summary>
		/// Gets the type of the message that identifies the information where the message was designed for.
		/// </summary>
		/// <value>The message type.</value>
		public abstract byte MessageType { get; }

		/// <summary>
		/// Gets the protocol version of the message that identifies the message version in order to simplify upgrading.
		/// </summary>
		/// <value>The protocol version.</value>
		public abstract byte ProtocolVersion { get; }

		/// <summary>
		/// First of all the message has to be handled before sending.
		/// </summary>
		public abstract void Handle();

		/// <summary>
		/// Given a stream, write (or binary serialize) the necessary data.
		/// </summary>
		/// <param name="stream">a stream to write data to. the stream ensures to have enough space.</param>
		protected abstract void WriteData(MemoryStream stream);

		/// <summary>
		/// Given a stream, read (or binary deserialize) the necessary data. 
		/// </summary>
		/// <param name="stream">a stream to read data from.</param>
		protected abstract void ReadData(MemoryStream stream);

		/// <summary>
		/// Whether this message type needs to arrive reliably.
		/// </summary>
		/// <value><c>true</c> if this instance is reliable; otherwise, <c>false</c>.</value>
		public abstract bool IsReliable { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="Message.MessageBase"/> class.
		/// </summary>
		protected MessageBase()
		{
		}

		/// <summary>
		/// The message number is written with the header and restored on decode; receivers use it
		/// for in-order detection.
		/// </summary>
		public uint MessageNumber { get; set; }

		/// <summary>
		/// Converts the message to a byte array for sending.
		/// </summary>
		/// <returns>a byte-array containing a message</returns>
		public byte[] ToNetwork()
		{
			byte[] result;
			using (MemoryStream stream = new MemoryStream())
			{
				// The header must come before the data; FromNetwork skips the first two bytes and
				// reads the number first.
				WriteHeader(stream);
				WriteData(stream);
				result = stream.ToArray();
			}
			return result;
		}

		/// <summary>
		/// Writes the message header.
		/// </summary>
		/// <param name="stream">the stream to write the header to.</param>
		private void WriteHeader(MemoryStream stream)
		{
			stream.WriteByte(MessageType);
			stream.WriteByte(ProtocolVersion);
			stream.Write(BitConverter.GetBytes(MessageNumber), 0, 4);
		}

		/// <summary>
		/// Reads the message number from the header.
		/// </summary>
		/// <param name="stream">stream to read the header from.</param>
		private void ReadPartialHeader(MemoryStream stream)
		{
			byte[] bytes = new byte[4];
			stream.Read(bytes, 0, 4);
			MessageNumber = BitConverter.ToUInt32(bytes, 0);
		}

		/// <summary>
		/// Reads a message given the network byte order
		/// </summary>
		/// <param name="data">the byte-array holding the message.</param>
		public void FromNetwork(byte[] data)
		{
			// Skips type and protocol, already read by the factory, so the stream starts at the
			// message number.
			using (MemoryStream stream = new MemoryStream(data, 2, data.Length - 2))
			{
				ReadPartialHeader(stream);
				ReadData(stream);
			}
		}

		/// <summary>
		/// Reads a single complete message including header from an array and stores the information
		/// found in the first two bytes in the given variables.
		/// </summary>
		/// <param name="data">an array containing a complete message byte stream</param>
		/// <param name="messageType">a variable to receive the message type</param>
		/// <param name="protocolVersion">a variable to receive the protocol version</param>
		public static void ReadPartialHeader(byte[] data, out byte messageType, out byte protocolVersion)
		{
			// data needs at least two bytes, or the index throws; the factory relies on this to
			// pick a class.
			messageType = data[0];
			protocolVersion = data[1];
		}
	}
}
