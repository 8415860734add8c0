/*
 * Base for a multiplayer backend kept as a singleton component. It holds the registered
 * MultiplayerSettings and the set of started games. Start re-registers settings that are already
 * present and then runs the subclass's InitOnStart. Update advances every started game and drops
 * finished ones, and pause and sign-out are forwarded to each started game.
 */
using System;
using System.Collections.Generic;

using CalbeVio.Multiplayer.Game;


namespace CalbeVio.Multiplayer
{
	/// <summary>
	/// Encapslation of a multiplayer app backend. Holds the singleton and manages callbacks to methods.
	/// </summary>
	public abstract class MultiplayerSingletonBase<T>:CalbeVio.Singleton.Singleton<T>, IMultiplayerSingleton
		where T : UnityEngine.MonoBehaviour
	{
		protected MultiplayerSettings Settings;

		protected MultiplayerSingletonBase() : base()
		{
		}

		/// <summary>
		/// Whether sign-in was successful.
		/// </summary>
		protected bool SignedIn { get; set; }

		#region Singleton public calls

		private void Start()
		{
			// Settings may already be set if RegisterSettings ran before Start; registering again
			// lets an override redo its setup.
			if (Settings != null)
			{
				RegisterSettings(Settings);
			}
			InitOnStart();
		}

		protected abstract void InitOnStart();

		public virtual void RegisterSettings( MultiplayerSettings settings)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Info(this, "RegisterSettings");
			}

			Settings = settings;
		}

		public abstract bool LogIn(Action<bool, string> callback);

		public virtual bool LogOut()
		{
			CleanUpBeforeSignOut();
			return true;
		}

		public virtual bool IsLoggedIn()
		{
			return SignedIn;
		}

		public abstract IMultiplayerGame StartMultiplayerGame(MultiplayerGameSettings multiplayerGameSettings);

		private void OnApplicationPause(bool pauseStatus)
		{
			foreach (IMultiplayerGame game in StartedGames)
			{
				game.OnApplicationPause(pauseStatus);
			}
		}
		#endregion

		#region Multiplayer callbacks

		private List<IMultiplayerGame> GamesToRemove = new List<IMultiplayerGame>();

		private void Update()
		{
			// Finished games are collected first and removed after the loop, because removing from
			// a HashSet while enumerating it throws InvalidOperationException.
			GamesToRemove.Clear();
			foreach (IMultiplayerGame game in StartedGames)
			{
				game.Update();
				if (game.IsFinished())
				{
					GamesToRemove.Add(game);
				}
			}
			foreach (IMultiplayerGame game in GamesToRemove)
			{
				RemoveStartedGame(game);
				if (Logging.Logging.IsDebugging)
				{
					Logging.Logging.Log(this, "RemovingGame: " + game);
				}
			}
		}

		/// <summary>
		/// A HashSet, so adding the same game twice keeps a single entry.
		/// </summary>
		protected HashSet<IMultiplayerGame> StartedGames = new HashSet<IMultiplayerGame>();

		protected void AddStartedGame(IMultiplayerGame game)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log(this, "AddStartedGame: " + game);
			}
			StartedGames.Add(game);
		}

		protected void RemoveStartedGame(IMultiplayerGame game)
		{
			if (Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log(this, "RemoveStartedGame: " + game);
			}
			StartedGames.Remove(game);
		}
		#endregion

		private void CleanUpBeforeSignOut()
		{
			// Each game is asked to leave but none is removed here; removal happens in Update once
			// a game reports that it is finished.
			foreach (IMultiplayerGame game in StartedGames)
			{
				game.Leave();
			}
		}
	}
}
