// Stand-in for the ManagedSteam wrapper of Steam: the Steam entry object, with Steam itself kept in memory
// (one local user, leaderboards, cloud files and UGC, achievements and stats, the overlay). Results are queued
// and raised when the owner pumps the object with Update(), i.e. a frame later, as with Steam.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ManagedSteam.SteamTypes;
using ManagedSteam.CallbackStructures;

namespace ManagedSteam {
	public sealed class Steam : IStats, IUser, IFriends, IUtils, ICloud {
		class Entry { public ulong user; public int score; public long order; public int[] details; public ulong ugc; public int told; } // told: the rank last reported to its player
		class Board { public string name; public List<Entry> entries = new List<Entry>(); }
		class Ugc { public ulong id; public string name; public byte[] data; public int got = -1; }

		const ulong Me = 1;
		internal static Steam current;
		internal string overlayUrl;
		readonly List<Board> boards = new List<Board>();                 // handle = index + 1
		readonly List<Ugc> ugcs = new List<Ugc>();                       // handle = index + 1
		readonly List<LeaderboardEntry[]> downloaded = new List<LeaderboardEntry[]>(); // handle = index + 1
		readonly List<Ugc> downloads = new List<Ugc>();
		readonly Dictionary<ulong, string> names = new Dictionary<ulong, string>();
		readonly HashSet<ulong> friendIds = new HashSet<ulong>();
		readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
		readonly HashSet<string> achieved = new HashSet<string>();
		readonly List<string> unstored = new List<string>();
		readonly Dictionary<string, double> stats = new Dictionary<string, double>();
		List<Action> queue = new List<Action>();
		long order;

		// Starts Steam, or returns the running one.
		public static Steam Initialize() {
			if (current == null) current = new Steam();
			return current;
		}

		/// <summary>
		/// Fixed here, whereas Steam reports the ID of the app that is running.
		/// </summary>
		public uint AppID { get { return 480; } }
		public IStats Stats { get { return this; } }
		public IUser User { get { return this; } }
		public IFriends Friends { get { return this; } }
		public IUtils Utils { get { return this; } }
		public ICloud Cloud { get { return this; } }

		public event Action<UserStatsReceived> UserStatsReceived;
		public event Action<UserStatsStored> UserStatsStored;
		public event Action<UserAchievementStored> UserAchievementStored;
		public event Action<LeaderboardFindResult, bool> LeaderboardFindResult;
		public event Action<LeaderboardScoreUploaded, bool> LeaderboardScoreUploaded;
		public event Action<LeaderboardScoresDownloaded, bool> LeaderboardScoresDownloaded;
		public event Action<CloudFileShareResult, bool> CloudFileShareResult;
		public event Action<CloudDownloadUGCResult, bool> CloudDownloadUGCResult;

		// The pump: advances UGC downloads by half their size, then raises what was queued before this call;
		// requests made by the handlers are answered at the next pump.
		public void Update() {
			List<Action> now = queue;
			queue = new List<Action>();
			foreach (Ugc u in downloads.ToArray()) {
				// Every download finishes within two pumps whatever its size, unlike Steam, where
				// the time depends on the transfer.
				u.got = Math.Min(u.data.Length, u.got + (u.data.Length + 1) / 2);
				if (u.got < u.data.Length) continue;
				downloads.Remove(u);
				CloudDownloadUGCResult r = new CloudDownloadUGCResult { Handle = new UGCHandle { AsUInt64 = u.id }, Size = u.data.Length, FileName = u.name };
				now.Add(() => { if (CloudDownloadUGCResult != null) CloudDownloadUGCResult(r, false); });
			}
			// A handler that throws stops this pump; the results after it are raised at the next one.
			try {
				while (now.Count > 0) { Action a = now[0]; now.RemoveAt(0); a(); }
			} finally { queue.InsertRange(0, now); }
		}

		// stats and achievements
		public bool RequestCurrentStats() {
			UserStatsReceived r = new UserStatsReceived { GameID = AppID, Result = Result.OK };
			queue.Add(() => { if (UserStatsReceived != null) UserStatsReceived(r); });
			return true;
		}
		/// <summary>
		/// Any name is accepted and every call returns true, and GetStat and SetStat below do the
		/// same. Steam returns false for achievements and stats the app doesn't define, or when the
		/// user's stats haven't arrived yet.
		/// </summary>
		public bool SetAchievement(string name) {
			if (achieved.Add(name)) unstored.Add(name);
			return true;
		}
		public bool StoreStats() {
			UserStatsStored s = new UserStatsStored { GameID = AppID, Result = Result.OK };
			queue.Add(() => { if (UserStatsStored != null) UserStatsStored(s); });
			foreach (string name in unstored) {
				queue.Add(() => { if (UserAchievementStored != null) UserAchievementStored(new UserAchievementStored()); });
			}
			unstored.Clear();
			return true;
		}
		public bool GetStat(string name, out int value) { double v; stats.TryGetValue(name, out v); value = (int)v; return true; }
		public bool GetStat(string name, out float value) { double v; stats.TryGetValue(name, out v); value = (float)v; return true; }
		public bool SetStat(string name, int value) { stats[name] = value; return true; }
		public bool SetStat(string name, float value) { stats[name] = value; return true; }

		// leaderboards: lower scores rank first, ties by who got there first
		Board BoardOf(LeaderboardHandle h) { return h.AsUInt64 > 0 && h.AsUInt64 <= (ulong)boards.Count ? boards[(int)h.AsUInt64 - 1] : null; }
		LeaderboardHandle Handle(string name) {
			int i = boards.FindIndex(b => b.name == name);
			if (i < 0) { boards.Add(new Board { name = name }); i = boards.Count - 1; }
			return new LeaderboardHandle { AsUInt64 = (ulong)i + 1 };
		}
		static int Rank(Board b, ulong user) { return b.entries.FindIndex(e => e.user == user) + 1; }
		void Place(Board b, ulong user, int score, int[] details) {
			b.entries.RemoveAll(e => e.user == user);
			b.entries.Add(new Entry { user = user, score = score, order = ++order, details = details == null ? new int[0] : (int[])details.Clone() });
			b.entries.Sort((x, y) => x.score != y.score ? x.score.CompareTo(y.score) : x.order.CompareTo(y.order));
		}

		public void FindLeaderboard(string name) {
			LeaderboardFindResult r = new LeaderboardFindResult { Leaderboard = Handle(name) };
			queue.Add(() => { if (LeaderboardFindResult != null) LeaderboardFindResult(r, false); });
		}
		public string GetLeaderboardName(LeaderboardHandle board) { Board b = BoardOf(board); return b == null ? "" : b.name; }

		/// <summary>
		/// The method argument is ignored and a lower score always wins. Steam keeps the better
		/// score by each board's own sort order.
		/// </summary>
		public void UploadLeaderboardScore(LeaderboardHandle board, LeaderboardUploadScoreMethod method, int score, int[] details) {
			LeaderboardScoreUploaded r = new LeaderboardScoreUploaded { Score = score };
			Board b = BoardOf(board);
			if (b != null) {
				r.Success = true;
				Entry old = b.entries.Find(e => e.user == Me);
				r.RankPrevious = old == null ? 0 : old.told; // others may have passed it since
				if (old == null || score < old.score) Place(b, Me, score, details);
				r.RankNew = b.entries.Find(e => e.user == Me).told = Rank(b, Me);
			}
			queue.Add(() => { if (LeaderboardScoreUploaded != null) LeaderboardScoreUploaded(r, false); });
		}

		// Global: ranks start..end (1-based); Friends: the same among the user and friends;
		// GlobalAroundUser: offsets from the user's rank, nothing when the user has no entry.
		public void DownloadLeaderboardEntries(LeaderboardHandle board, LeaderboardDataRequest request, int rangeStart, int rangeEnd) {
			List<LeaderboardEntry> list = new List<LeaderboardEntry>();
			Board b = BoardOf(board);
			if (b != null) {
				// For Friends the rangeStart..rangeEnd range is applied to the friends' entries.
				// Steam ignores the range for this request and returns all of them.
				List<Entry> pool = request == LeaderboardDataRequest.Friends ? b.entries.FindAll(e => e.user == Me || friendIds.Contains(e.user)) : b.entries;
				int from = request == LeaderboardDataRequest.GlobalAroundUser ? Rank(b, Me) : 0;
				if (request != LeaderboardDataRequest.GlobalAroundUser || from > 0) {
					for (int i = Math.Max(1, from + rangeStart); i <= Math.Min(pool.Count, from + rangeEnd); i++) {
						Entry e = pool[i - 1];
						list.Add(new LeaderboardEntry { User = new SteamID { AsUInt64 = e.user }, Score = e.score, Handle = new UGCHandle { AsUInt64 = e.ugc }, details = e.details });
					}
				}
			}
			downloaded.Add(list.ToArray());
			LeaderboardScoresDownloaded r = new LeaderboardScoresDownloaded { Leaderboard = board, Entries = new LeaderboardEntriesHandle { AsUInt64 = (ulong)downloaded.Count } };
			queue.Add(() => { if (LeaderboardScoresDownloaded != null) LeaderboardScoresDownloaded(r, false); });
		}

		public bool GetDownloadedLeaderboardEntry(LeaderboardEntriesHandle entries, int index, out LeaderboardEntry entry, int[] details) {
			entry = default(LeaderboardEntry);
			ulong h = entries.AsUInt64;
			if (h == 0 || h > (ulong)downloaded.Count || index < 0 || index >= downloaded[(int)h - 1].Length) return false;
			entry = downloaded[(int)h - 1][index];
			if (details != null) Array.Copy(entry.details, details, Math.Min(details.Length, entry.details.Length));
			return true;
		}

		public void AttachLeaderboardUGC(LeaderboardHandle board, UGCHandle file) {
			Board b = BoardOf(board);
			Entry e = b == null ? null : b.entries.Find(x => x.user == Me);
			if (e != null) e.ugc = file.AsUInt64;
		}

		// user and friends
		public SteamID GetSteamID() { return new SteamID { AsUInt64 = Me }; }
		public string GetFriendPersonaName(SteamID friend) {
			string name;
			// The local user's name is the operating system's account name here, not a Steam
			// persona name.
			if (friend.AsUInt64 == Me) return Environment.UserName;
			return names.TryGetValue(friend.AsUInt64, out name) ? name : "";
		}
		/// <summary>
		/// Only records and logs the URL; Steam opens the page in its overlay.
		/// </summary>
		public void ActivateGameOverlayToWebPage(string url) { overlayUrl = url; UnityEngine.Debug.Log("Steam overlay opens " + url); }

		// cloud and UGC
		Ugc UgcOf(UGCHandle h) { return h.AsUInt64 > 0 && h.AsUInt64 <= (ulong)ugcs.Count ? ugcs[(int)h.AsUInt64 - 1] : null; }
		ulong Publish(string name, byte[] data) {
			ugcs.Add(new Ugc { id = (ulong)ugcs.Count + 1, name = name, data = data });
			return (ulong)ugcs.Count;
		}

		/// <summary>
		/// Keeps the bytes in memory for this object's lifetime only, while Steam writes the file
		/// to local storage synced with the cloud.
		/// </summary>
		public bool Write(string fileName, IntPtr data, int size) {
			byte[] bytes = new byte[size];
			Marshal.Copy(data, bytes, 0, size);
			files[fileName] = bytes;
			return true;
		}
		public void Share(string fileName) {
			byte[] data;
			CloudFileShareResult r = new CloudFileShareResult(); // handle 0: no such file
			if (files.TryGetValue(fileName, out data)) r.Handle = new UGCHandle { AsUInt64 = Publish(fileName, data) };
			queue.Add(() => { if (CloudFileShareResult != null) CloudFileShareResult(r, false); });
		}
		public void UGCDownload(UGCHandle file, uint priority) {
			Ugc u = UgcOf(file);
			if (u != null) {
				u.got = 0;
				if (!downloads.Contains(u)) downloads.Add(u);
				return;
			}
			CloudDownloadUGCResult r = new CloudDownloadUGCResult { Handle = file, FileName = "" }; // size 0: nothing to download
			queue.Add(() => { if (CloudDownloadUGCResult != null) CloudDownloadUGCResult(r, false); });
		}
		public int UGCRead(UGCHandle file, byte[] data, uint offset) {
			Ugc u = UgcOf(file);
			int n = u == null ? 0 : Math.Max(0, Math.Min(data.Length, u.data.Length - (int)offset));
			if (n > 0) Array.Copy(u.data, (int)offset, data, 0, n);
			return n;
		}
		public CloudGetUGCDownloadProgressResult GetUGCDownloadProgress(UGCHandle file) {
			Ugc u = UgcOf(file);
			if (u == null || u.got < 0) return new CloudGetUGCDownloadProgressResult();
			return new CloudGetUGCDownloadProgressResult { bytesDownloadedSender = u.got, bytesExpectedSender = u.data.Length };
		}

		// host side (SteamHost): another player's entry, replacing theirs, with an optional ghost file attached
		internal void AddEntry(string board, string name, int score, bool friend, byte[] ghostFile, string ghostFileName) {
			ulong user = Me;
			if (name != Environment.UserName) {
				user = 0;
				foreach (KeyValuePair<ulong, string> p in names) if (p.Value == name) user = p.Key;
				if (user == 0) { user = Me + 1 + (ulong)names.Count; names[user] = name; }
			}
			if (friend) friendIds.Add(user);
			Board b = BoardOf(Handle(board));
			Place(b, user, score, null);
			Entry entry = b.entries.Find(e => e.user == user);
			entry.told = Rank(b, user);
			if (ghostFile != null) entry.ugc = Publish(ghostFileName, (byte[])ghostFile.Clone());
		}
	}
}
