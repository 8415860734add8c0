/*
 * A running multiplayer session: leave it, query running or finished state and participants,
 * broadcast an IMessage, plus Update and OnApplicationPause methods for its owner to call.
 */
using System.Collections.Generic;
using CalbeVio.Multiplayer.Message;

namespace CalbeVio.Multiplayer.Game
{
	public interface IMultiplayerGame
	{
		void Leave ();

		bool IsRunning ();

		bool IsFinished ();

		List<Participant> GetParticipants ();

		Participant GetMyselfAsParticipent();

		void SendMessageToAll (IMessage message);

		void Update ();
		void OnApplicationPause (bool pauseStatus);
	}
}
