/*
 * Multiplayer game with no transport: leaving, sending and pause handling do nothing. No other
 * participants are reported, and the local player is a fixed participant.
 */
using CalbeVio.Logging;
using CalbeVio.Multiplayer.Game;
using System.Collections.Generic;
using UnityEngine;

namespace CalbeVio.Multiplayer.EditorDummy
{
    public class EditorMultiplayerGame : MultiplayerGameBase
    {
        public EditorMultiplayerGame(MultiplayerSettings multiplayerSettings, MultiplayerGameSettings multiplayerGameSettings)
            : base(multiplayerSettings, multiplayerGameSettings)
        {
        }

        public override void Leave()
        {
        }

        public override List<Participant> GetParticipants()
        {
            return new List<Participant>();
        }

        public override Participant GetMyselfAsParticipent()
        {
            // Returns a new object on each call, but with a constant identifier, so the base
            // class's comparisons by Identifier still match across calls.
            return new Participant("DUMMYID", "DummyName");
        }

        protected override void SendMessageToAll(bool reliable, byte[] data)
        {
        }

        public override void OnApplicationPause(bool pauseStatus)
        {
        }
    }
}
