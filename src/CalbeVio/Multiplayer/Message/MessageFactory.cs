using System;
using System.Collections.Generic;

namespace CalbeVio.Multiplayer.Message
{
	/// <summary>
	/// A factory used to manufacture message objects. In order to do this the factory has a mapping of message types and protocol versions to message classes.
	/// </summary>
	public class MessageFactory
	{
		/// <summary>
		/// The mapping of class types.
		/// </summary>
		protected IDictionary<byte, IDictionary<byte, Type>> MappingMessageTypeAndProtocolToClass = new Dictionary<byte, IDictionary<byte, Type>>();

		/// <summary>
		/// Initializes a new instance of the <see cref="Multiplayer.Message.MessageFactory"/> class with no mapping.
		/// </summary>
		public MessageFactory(){
		}


		/// <summary>
		/// Registers a message class to be able to convert messages of this class.
		/// </summary>
		/// <param name="message">Registers a message class.</param>
		public void Register(MessageBase message)
		{
			// Registering the same type and protocol again replaces the earlier class; the last
			// registration wins.
			IDictionary<byte, Type> registeredMessagesDictionary;
			if (!MappingMessageTypeAndProtocolToClass.TryGetValue(message.MessageType, out registeredMessagesDictionary))
			{
				registeredMessagesDictionary = new Dictionary<byte, Type>();
				MappingMessageTypeAndProtocolToClass[message.MessageType] = registeredMessagesDictionary;
			}
			// Only the runtime type is kept, so each registered class needs a public parameterless
			// constructor for Activator.
			registeredMessagesDictionary[message.ProtocolVersion] = message.GetType();
		}

		/// <summary>
		/// Converts a byte array to a message class or throws if the version is not known or the factory cannot handle this message type.
		/// </summary>
		/// <returns>a converted message class</returns>
		/// <param name="data">a byte array containing a complete message</param>
		public MessageBase FromNetwork(byte[] data)
		{
			byte messageType, protocol;
			MessageBase.ReadPartialHeader(data, out messageType, out protocol);
			IDictionary<byte, Type> registeredMessagesDictionary;
			if (MappingMessageTypeAndProtocolToClass.TryGetValue(messageType, out registeredMessagesDictionary))
			{
				Type messageClass;
				if (registeredMessagesDictionary.TryGetValue(protocol, out messageClass))
				{
					// A new instance is created for each message, so decoded messages never share
					// state.
					MessageBase result = (MessageBase) Activator.CreateInstance(messageClass);
					result.FromNetwork(data);
					return result;
				}
				else
				{
					throw new MessageException("Cannot find message type and protocol " + messageType + "/" + protocol);
				}
			}
			else
			{
				throw new MessageException("Cannot find message type " + messageType);
			}
		}
	}
}
