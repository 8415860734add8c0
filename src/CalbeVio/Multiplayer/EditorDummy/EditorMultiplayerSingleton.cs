/*
 * Multiplayer singleton whose login and logout both return false. A game starts only while
 * SignedIn is true, as an EditorMultiplayerGame built from the base class's settings.
 */
using CalbeVio.Logging;
using CalbeVio.Multiplayer.Game;
using System;
using UnityEngine;

namespace CalbeVio.Multiplayer.EditorDummy
{
    public class EditorMultiplayerSingleton : MultiplayerSingletonBase<EditorMultiplayerSingleton>
    {
        public EditorMultiplayerSingleton()
            : base()
        {
        }

        override protected void InitOnStart()
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "InitOnStart");
            }
        }

        public override bool LogIn(Action<bool, string> callback)
        {
            return false;
        }

        public override bool LogOut()
        {
            return false;
        }

        public override IMultiplayerGame StartMultiplayerGame(MultiplayerGameSettings multiplayerGameSettings)
        {
            // Without sign-in, the game settings receive a failed setup result and the caller gets
            // null, so callers must handle a null game.
            if (!SignedIn)
            {
                multiplayerGameSettings.InvokeMultiplayerSetupResult(false);
                return null;
            }

            EditorMultiplayerGame newGame = new EditorMultiplayerGame(base.Settings, multiplayerGameSettings);
            return newGame;
        }
    }
}
