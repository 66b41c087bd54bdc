// Stand-in for the ManagedSteam wrapper of Steam: the interfaces the Steam entry object hands out.
using System;
using ManagedSteam.SteamTypes;
using ManagedSteam.CallbackStructures;

namespace ManagedSteam {
	// Callbacks without a flag are broadcasts; the bool of the others is Steam's I/O-failure flag (always false here).
	public interface IStats {
		event Action<UserStatsReceived> UserStatsReceived;
		event Action<UserStatsStored> UserStatsStored;
		event Action<UserAchievementStored> UserAchievementStored;
		event Action<LeaderboardFindResult, bool> LeaderboardFindResult;
		event Action<LeaderboardScoreUploaded, bool> LeaderboardScoreUploaded;
		event Action<LeaderboardScoresDownloaded, bool> LeaderboardScoresDownloaded;
		bool RequestCurrentStats();
		bool SetAchievement(string name);
		bool StoreStats();
		bool GetStat(string name, out int value);
		bool GetStat(string name, out float value);
		bool SetStat(string name, int value);
		bool SetStat(string name, float value);
		void FindLeaderboard(string name);
		string GetLeaderboardName(LeaderboardHandle board);
		void UploadLeaderboardScore(LeaderboardHandle board, LeaderboardUploadScoreMethod method, int score, int[] details);
		void DownloadLeaderboardEntries(LeaderboardHandle board, LeaderboardDataRequest request, int rangeStart, int rangeEnd);
		bool GetDownloadedLeaderboardEntry(LeaderboardEntriesHandle entries, int index, out LeaderboardEntry entry, int[] details);
		void AttachLeaderboardUGC(LeaderboardHandle board, UGCHandle file);
	}

	public interface IUser { SteamID GetSteamID(); }

	public interface IFriends {
		string GetFriendPersonaName(SteamID friend);
		void ActivateGameOverlayToWebPage(string url);
	}

	public interface IUtils { }

	public interface ICloud {
		event Action<CloudFileShareResult, bool> CloudFileShareResult;
		event Action<CloudDownloadUGCResult, bool> CloudDownloadUGCResult;
		bool Write(string fileName, IntPtr data, int size);
		void Share(string fileName);
		void UGCDownload(UGCHandle file, uint priority);
		int UGCRead(UGCHandle file, byte[] data, uint offset);
		CloudGetUGCDownloadProgressResult GetUGCDownloadProgress(UGCHandle file);
	}
}
