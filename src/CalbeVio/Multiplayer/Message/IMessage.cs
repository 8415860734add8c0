/*
 * Network message: a reliability flag, byte type and protocol version, a settable uint
 * MessageNumber, ToNetwork bytes, and Handle.
 */
namespace CalbeVio.Multiplayer.Message
{
	public interface IMessage
	{
		bool IsReliable {get;}
		byte MessageType {get;}
		byte ProtocolVersion { get;}
		uint MessageNumber { get; set; }

		byte[] ToNetwork();
		void Handle();
	}
}
