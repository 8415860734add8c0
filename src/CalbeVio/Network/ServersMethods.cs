/*
 * Maps each Servers value to its host name through an extension method. Any value other than
 * Google or Test, including unlisted ones, gets OwnServer's host.
 */
namespace CalbeVio.Network {
	public static class ServersMethods {
		private static string Test = "16.game-backend.example";
		private static string OwnServer = "appengine.game-host.example";
		private static string GoogleServer = "game-backend.example";
		
		public static string AsString(this Servers address) {
			switch (address) {
			case Servers.Google:
				return GoogleServer;
			case Servers.Test:
				return Test;
			default:
				return OwnServer;
			}
		}
	}
}
