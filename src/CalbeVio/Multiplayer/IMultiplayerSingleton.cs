/*
 * Multiplayer entry point: register settings, log in with an Action<bool, string> callback, log
 * out, check login state, and start a game, which returns an IMultiplayerGame.
 */
using System;
using UnityEngine.SocialPlatforms;
using CalbeVio.Multiplayer.Game;

namespace CalbeVio.Multiplayer
{
	public interface IMultiplayerSingleton
	{
		void RegisterSettings(MultiplayerSettings settings);
		bool LogIn(Action<bool, string> callback);
		bool LogOut();
		bool IsLoggedIn();
		IMultiplayerGame StartMultiplayerGame (MultiplayerGameSettings multiplayerGameSettings);
	}
}
