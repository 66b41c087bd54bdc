// Stand-in for the ManagedSteam wrapper of Steam: the handle, entry, result and callback types the scripts read.
using System;

namespace ManagedSteam.SteamTypes {
	public struct LeaderboardHandle { public ulong AsUInt64 { get; internal set; } }
	public struct LeaderboardEntriesHandle { public ulong AsUInt64 { get; internal set; } }
	public struct UGCHandle { public ulong AsUInt64 { get; internal set; } }
	public struct SteamID {
		public ulong AsUInt64 { get; internal set; }
		public override string ToString() { return AsUInt64.ToString(); }
	}
	public enum Result { OK = 1 }
	/// <summary>
	/// Only KeepBest exists here; Steam also offers ForceUpdate, which replaces the stored score.
	/// </summary>
	public enum LeaderboardUploadScoreMethod { KeepBest }
	public enum LeaderboardDataRequest { Global, GlobalAroundUser, Friends }

	public struct LeaderboardEntry {
		public SteamID User;
		public int Score;
		public UGCHandle Handle;
		internal int[] details;
	}

	public struct CloudGetUGCDownloadProgressResult {
		public int bytesDownloadedSender;
		public int bytesExpectedSender;
	}
}

namespace ManagedSteam.CallbackStructures {
	using ManagedSteam.SteamTypes;

	public struct UserStatsReceived { public ulong GameID; public Result Result; }
	public struct UserStatsStored { public ulong GameID; public Result Result; }
	/// <summary>
	/// Empty here, while Steam's callback carries the achievement's name.
	/// </summary>
	public struct UserAchievementStored { }
	public struct LeaderboardFindResult { public LeaderboardHandle Leaderboard; }
	public struct LeaderboardScoreUploaded {
		public bool Success;
		public int Score;
		public int RankNew;     // 0: not placed
		public int RankPrevious; // 0: no earlier entry
	}
	public struct LeaderboardScoresDownloaded {
		public LeaderboardHandle Leaderboard;
		public LeaderboardEntriesHandle Entries;
	}
	public struct CloudFileShareResult { public UGCHandle Handle; }
	public struct CloudDownloadUGCResult {
		public UGCHandle Handle;
		public int Size;
		public string FileName;
	}
}
