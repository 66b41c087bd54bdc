// Stand-in for the ManagedSteam wrapper of Steam: the host's hand on the in-memory Steam (tests and the example; the scripts never call it).
namespace ManagedSteam {
	public static class SteamHost {
		// Drops the in-memory Steam; the next Steamworks.Awake (or AddEntry) starts a fresh one.
		public static void Reset() { Steam.current = null; }
		// Puts another player's entry on a board (made when missing); a name equal to the local persona is the local user.
		public static void AddEntry(string board, string name, int score, bool friend, byte[] ghostFile, string ghostFileName) {
			Steam.Initialize().AddEntry(board, name, score, friend, ghostFile, ghostFileName);
		}
		// The last URL opened in the overlay (null when none).
		public static string LastOverlayUrl { get { return Steam.current == null ? null : Steam.current.overlayUrl; } }
	}
}
