namespace CalbeVio.Multiplayer.Game
{
	/// <summary>
	/// A player participating in a Multiplayer game.
	/// </summary>  
	public class Participant
	{
		/// <summary>
		/// Constructor a new participant.
		/// </summary>
		/// <param name="identifier">An identifier for the participant when sending messages.</param>
		/// <param name="displayName">The name of the participant, used for info messages.</param>
		public Participant(string identifier, string displayName)
		{
			// Neither value is checked; an unknown sender gets the identifier it arrived with and
			// a placeholder name.
			Identifier = identifier;
			DisplayName = displayName;
		}

		/// <summary>
		/// An identifier for the participant when sending messages.
		/// </summary>
		/// <value>The identifier.</value>
		public string Identifier { get; protected set; }

		/// <summary>
		/// The name of the participant, used for info messages.
		/// </summary>
		/// <value>The display name.</value>
		public string DisplayName { get; protected set; }
	}
}
