/*
 * Wraps the Steam stats, leaderboard and cloud interfaces in a component that survives scene
 * loads. Start caches the interfaces and subscribes the handlers in the internals region, which
 * receive every asynchronous result. The read path is SetLeaderBoard, then LeaderboardFindResult,
 * then a download request, then HighScoresDownloaded. In the main menu that last step either
 * reports the top score or starts a ghost file download, which CloudDownloadUGCResult saves or
 * retries. The upload path is UploadToCloud, then CloudFileShareResult attaching the file to the
 * current board, alongside SetScore whose outcome LeaderboardScoreUploaded reports to the
 * "Element" object.
 */
using ManagedSteam;
using ManagedSteam.SteamTypes;
using ManagedSteam.CallbackStructures;
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class Stats : MonoBehaviour {

    /// <summary>
    /// Assigned only in Start after the Steam interface is confirmed; every public method assumes
    /// Start got that far.
    /// </summary>
    public IStats stats;
    IUser user;
    IFriends friends;
    IUtils utils;
    ICloud cloud;

    /// <summary>
    /// Set by the first find result after SetLeaderBoard; SetScore, the parameterless GetHighScore
    /// and CloudFileShareResult all act on it, so a board must be found before any of them is used.
    /// </summary>
    LeaderboardHandle currentLeaderBoard;
    /// <summary>
    /// Kept so the parameterless GetGhost can repeat the request on the same board with a larger
    /// offset.
    /// </summary>
    LeaderboardHandle ghostLeaderBoard;
    /// <summary>
    /// These three are overwritten on every downloaded entry, whether it was fetched as a high
    /// score or as a ghost.
    /// </summary>
    public int currentLevelHighScore;
    public string currentLevelHighScoreSteamID;
    public string currentLevelHighScoreName;

    public MainMenu myMainMenu;

    /// <summary>
    /// Lets only the first find result after each SetLeaderBoard call set the current board and
    /// start a download.
    /// </summary>
    bool leaderBoardFound;

    /// <summary>
    /// Chooses between the global ranking and the friends-only ranking in both GetHighScore
    /// overloads.
    /// </summary>
    public bool globalLeaderboards = true;
    /// <summary>
    /// Switches the find and download handlers from the high-score path to the ghost path; the
    /// handlers clear it once a ghost is saved or given up.
    /// </summary>
    public bool getGhost = false;

    /// <summary>
    /// Remembered so GetDownloadProgress can poll the ghost download started in
    /// HighScoresDownloaded.
    /// </summary>
    UGCHandle currentDownloadHandle;

    /// <summary>
    /// Also the negative start rank for the parameterless GetGhost, so each retry asks for an entry
    /// one place higher on the board.
    /// </summary>
    public int ghostAttempt = 1; //used to retry getting the correct ghost if a player cant connect. So that you dont get all the ghosts for the highest 1000 players, just the current one

    private void Start() {
        // Keeps the object and its event subscriptions alive across scene changes; the handlers
        // check the loaded scene name to decide whether to talk to the main menu.
        DontDestroyOnLoad(gameObject);

        // Returning here leaves all interface fields null and no handler subscribed.
        if (Steamworks.SteamInterface == null) {
            Debug.LogError("SteamInterface startup failed!");
            return;
        }

        Debug.Log("SteamInterface up");

        stats = Steamworks.SteamInterface.Stats;
        user = Steamworks.SteamInterface.User;
        utils = Steamworks.SteamInterface.Utils;
        friends = Steamworks.SteamInterface.Friends;
        cloud = Steamworks.SteamInterface.Cloud;

        stats.UserStatsReceived += UserStatsReceived;
        stats.UserStatsStored += UserStatsStored;
        stats.LeaderboardFindResult += LeaderboardFindResult;
        stats.LeaderboardScoreUploaded += LeaderboardScoreUploaded;
        stats.LeaderboardScoresDownloaded += HighScoresDownloaded;
        stats.UserAchievementStored += UserAchievementStored;
        cloud.CloudFileShareResult += CloudFileShareResult;
        cloud.CloudDownloadUGCResult += CloudDownloadUGCResult;
    }

    public string GetUserName() {
        // Looks up the display name of the local user's own Steam ID.
        string userName = friends.GetFriendPersonaName(user.GetSteamID());
        Debug.Log("username from steam: " + userName);
        return userName;
    }

    public void UploadToCloud(string fileName, byte[] data) {
        int sizeBuffer = data.Length;


        // The array is pinned so the garbage collector cannot move it while the native Write reads
        // from the raw pointer; the finally block frees the pin even if Write throws.
        GCHandle pinned = GCHandle.Alloc(data, GCHandleType.Pinned);
        try {
            IntPtr buffer = pinned.AddrOfPinnedObject();

            if (cloud.Write(fileName, buffer, sizeBuffer)) {
                Debug.Log("Success writing to cloud!");
                Debug.Log("Uploading filename:"+fileName+" with a size of "+data.Length+" bytes");

                // Sharing is asynchronous; its result arrives in CloudFileShareResult, which
                // attaches the file to currentLeaderBoard.
                cloud.Share(fileName);
            } else {
                Debug.Log("Failure writing to cloud!");
            }
        } finally {
            pinned.Free();
        }
    }

    public void SetAchievement(string achievement) {
        // The achievement change is only sent to the server by StoreStats; the stored handlers
        // below just log the outcome.
        stats.SetAchievement(achievement);
        stats.StoreStats();
    }

    public void SetLeaderBoard(string leaderboardName) {

        Debug.Log("Setting leaderboard:" + leaderboardName);
        // The handle arrives later in LeaderboardFindResult; clearing the flag lets that handler
        // accept the next result.
        stats.FindLeaderboard(leaderboardName);
        leaderBoardFound = false;
    }

    public void ShowLeaderBoardOverlay(string level) {
        friends.ActivateGameOverlayToWebPage("http://steamcommunity.com/stats/Element4l/leaderboards/"+level);
    }

    public void ShowWebpage(string url) {
        friends.ActivateGameOverlayToWebPage(url);
    }

    public void SetScore(int score) {
        int[] additional;
        additional = new int[1];
        // One extra detail integer is stored with the entry alongside the score.
        additional[0] = 2;
        // KeepBest makes Steam keep the better of the old and new score; the ranks it reports come
        // back in LeaderboardScoreUploaded.
        stats.UploadLeaderboardScore(currentLeaderBoard, LeaderboardUploadScoreMethod.KeepBest, score, additional);
    }

    public void GetHighScore() {
        if (globalLeaderboards) {
            // Ranks 1 to 2 are requested, but HighScoresDownloaded reads only index 0, the top
            // entry.
            stats.DownloadLeaderboardEntries(currentLeaderBoard, LeaderboardDataRequest.Global, 1, 2);
        } else {
            stats.DownloadLeaderboardEntries(currentLeaderBoard, LeaderboardDataRequest.Friends, 1, 2);
        }
    }

    public void GetHighScore(LeaderboardHandle myHandle) {
        if (globalLeaderboards) {
            stats.DownloadLeaderboardEntries(myHandle, LeaderboardDataRequest.Global, 1, 2);
        } else {
            stats.DownloadLeaderboardEntries(myHandle, LeaderboardDataRequest.Friends, 1, 2);
        }
    }

    public void GetGhost(LeaderboardHandle myHandle) {
        ghostLeaderBoard = myHandle;
        ghostAttempt = 1;
        // With the range -1 to 1 around the user, index 0 is the entry one rank above the user;
        // for a user ranked 10 that is rank 9. HighScoresDownloaded reads that entry as the ghost.
        stats.DownloadLeaderboardEntries(myHandle, LeaderboardDataRequest.GlobalAroundUser,-1,1);
    }

    private void GetGhost() {
        // Each retry widens the start offset: attempt 2 asks from -2, so index 0 becomes the entry
        // two ranks above the user, for example rank 8 for a user at rank 10.
        stats.DownloadLeaderboardEntries(ghostLeaderBoard, LeaderboardDataRequest.GlobalAroundUser, -ghostAttempt, 1);
    }

    public float GetDownloadProgress() {
        // Returns the fraction downloaded, for example 512 of 2048 bytes gives 0.25; it stays 0
        // while the expected size is still 0, so nothing divides by zero.
        CloudGetUGCDownloadProgressResult bytesDownloads = cloud.GetUGCDownloadProgress(currentDownloadHandle);
        float p = 0;


        if (bytesDownloads.bytesDownloadedSender > 0) {
        }

        if (bytesDownloads.bytesExpectedSender > 0) {
            p = (float)bytesDownloads.bytesDownloadedSender / bytesDownloads.bytesExpectedSender;
        }

        return p;
    }

    private void Update() {
    }

    #region internals
    void LeaderboardFindResult(LeaderboardFindResult value, bool test) {
        // A zero handle means no board came back; only in the main menu is it reported as a
        // connection problem. Outside the main menu a zero handle falls through to the next branch
        // and is stored like any other.
        if (value.Leaderboard.AsUInt64 == 0 && Application.loadedLevelName == "MainMenu") {
            Debug.Log("No connection to the leaderboards");
            if (myMainMenu == null) {
                // The menu is found lazily by the object name "MainMenuScript"; every handler
                // below repeats this lookup before using it.
                myMainMenu = GameObject.Find("MainMenuScript").GetComponent<MainMenu>();
            }
            myMainMenu.ConnectionProblem();
        } else if (!leaderBoardFound) {
            leaderBoardFound = true;
            currentLeaderBoard = value.Leaderboard;
            // Outside the main menu the handle is only stored for later SetScore calls, and
            // nothing is downloaded.
            if (Application.loadedLevelName == "MainMenu") {
                if (!getGhost) {
                    Debug.Log("LeaderBoardFindResult, Getting HighScore");
                    GetHighScore(value.Leaderboard);
                } else {
                    Debug.Log("LeaderBoardFindResult, Getting Ghost");
                    GetGhost(value.Leaderboard);
                }
            }
        }
    }

    void CloudFileShareResult(CloudFileShareResult value, bool test) {
        // The file handle from the share result is attached to the current user's entry on the
        // current board; the result value is not checked before attaching.
        stats.AttachLeaderboardUGC(currentLeaderBoard, value.Handle);
        Debug.Log("Data sharing on cloud succesfull");
        Debug.Log("Attaching Leaderboard Data");
    }

    void HighScoresDownloaded(LeaderboardScoresDownloaded value, bool test) {


        // One-slot buffer that receives the extra detail integer stored with the entry.
        int[] additional;
        additional = new int[1];
        additional[0] = 0;

        LeaderboardEntry lEntry;
        bool found = stats.GetDownloadedLeaderboardEntry(value.Entries, 0, out lEntry, additional); // index 0 since we only request the global highscore - use DataRequest.GlobalAroundUser, 1, 2 to get the score closest to the user
        // No entry came back (an empty board): there is no ghost to fetch.
        if (!found && getGhost && Application.loadedLevelName == "MainMenu") {
            if (myMainMenu == null) {
                myMainMenu = GameObject.Find("MainMenuScript").GetComponent<MainMenu>();
            }
            myMainMenu.EmptyReplay();
            getGhost = false;
            return;
        }
        if (globalLeaderboards) {
            Debug.Log("Current Global highscore: " + lEntry.Score + "by " + friends.GetFriendPersonaName(lEntry.User));
        } else {
            Debug.Log("Current Friends highscore: " + lEntry.Score + "by " + friends.GetFriendPersonaName(lEntry.User));
        }
        // Stored before the scene check, so these fields reflect the last entry received in any
        // scene.
        currentLevelHighScore = lEntry.Score;
        currentLevelHighScoreSteamID = lEntry.User.ToString();
        currentLevelHighScoreName = friends.GetFriendPersonaName(lEntry.User);

        if (getGhost && Application.loadedLevelName == "MainMenu") {

            // The handle is kept for GetDownloadProgress; the file itself arrives later in
            // CloudDownloadUGCResult.
            currentDownloadHandle = lEntry.Handle;
            cloud.UGCDownload(lEntry.Handle, 1);

            if (myMainMenu == null) {
                myMainMenu = GameObject.Find("MainMenuScript").GetComponent<MainMenu>();
            }
            // The menu gets the board name, owner and score before the file has finished
            // downloading.
            myMainMenu.ReceivedGhostData(stats.GetLeaderboardName(value.Leaderboard), friends.GetFriendPersonaName(lEntry.User), lEntry.Score);

        } else if (Application.loadedLevelName == "MainMenu") {
            if (myMainMenu == null) {
                myMainMenu = GameObject.Find("MainMenuScript").GetComponent<MainMenu>();
            }
            myMainMenu.ReceivedHighScore(stats.GetLeaderboardName(value.Leaderboard), friends.GetFriendPersonaName(lEntry.User), lEntry.Score);
        }
    }

    void CloudDownloadUGCResult(CloudDownloadUGCResult value, bool test) {
        Debug.Log("Got download result. Filename:" + value.FileName + " Size:" + value.Size);

        // Only a non-zero size with a file name counts as a real download; anything else goes to
        // the retry branch.
        if (value.Size > 0 && value.FileName != string.Empty) {
            byte[] retVal = new byte[value.Size];
            // Copies the downloaded bytes into the buffer from offset 0.
            cloud.UGCRead(value.Handle, retVal, 0);

            try {
                string ghostFileName = System.IO.Path.GetFileName(value.FileName);
                // Drops the last four characters of the name, lowercases it and adds ".gho"; for
                // example "Level3.rep" becomes "level3.gho" under the replays folder. A name
                // shorter than four characters makes Substring throw, which the catch below
                // handles.
                string ghostPath = Application.dataPath + "/replays/" + ghostFileName.Substring(0, ghostFileName.Length - 4).ToLower() + "." + "gho";
                Debug.Log("saving ghost to: " + ghostPath);

                System.IO.FileStream File;
                // FileMode.Create replaces any earlier replay of the same name; a missing replays
                // folder throws into the catch.
                File = new System.IO.FileStream(ghostPath, System.IO.FileMode.Create, System.IO.FileAccess.Write);

                File.Write(retVal, 0, retVal.Length);
                File.Close();

                if (myMainMenu == null) {
                    myMainMenu = GameObject.Find("MainMenuScript").GetComponent<MainMenu>();
                }
                myMainMenu.ReplayDownloaded(true);
                getGhost = false;

            } catch (Exception e) {
                // The ghost could not be written: the menu shows the last one, if any.
                Debug.Log(e);
                myMainMenu.ReplayDownloaded(false);
                getGhost = false;
            }
        } else {
            Debug.Log("Download error, UGCResult called with empty object");
            // Attempt 1 fails, so 2 is requested; 2 fails, so 3 is requested; when 3 fails the
            // menu is told there is no replay. That makes three requests in all.
            if (ghostAttempt < 3) {//dont spam too much if people have connection issued ( could also be the player is the number 1 right now
                ghostAttempt++;
                GetGhost();
            } else {
                myMainMenu.EmptyReplay();
                getGhost = false;
            }
        }
    }

    void LeaderboardScoreUploaded(LeaderboardScoreUploaded value, bool test) {
        Debug.Log("LeaderboardScoreUploaded:" + test);

        Debug.Log("Score updated: " + value.Score);
        Debug.Log("Previous rank: " + value.RankPrevious + " - New rank: " + value.RankNew);
        Debug.Log("Byte received: " + value.Success);

        // A new rank of 0 is treated as a failed upload and reported with ScoreNotUploaded.
        if (value.RankNew != 0) {
            float uploadedScore = value.Score;

            // The score counts as uploaded when the rank improved, or when there was no previous
            // rank (0).
            if (value.RankNew < value.RankPrevious || value.RankPrevious == 0) {//new high score, beter position on the leaderboard or num one for the first time
                GameObject.Find("Element").SendMessage("ScoreUploaded", true);//send this to the game so it knows the score got uploaded

                //store a local highscore as well for when people are offline
                PlayerPrefs.SetFloat(Application.loadedLevelName, uploadedScore/1000);

            } else if (value.RankNew == value.RankPrevious) { //new highscore, but no beter position on the leaderboards - at least the score differs
                // At an unchanged rank, the upload only counts when the stored local value is
                // larger than the new one, so a smaller value counts as better here; otherwise no
                // message is sent at all.
                if (PlayerPrefs.GetFloat(Application.loadedLevelName) > uploadedScore/1000) {//if local highscore is higher
                    GameObject.Find("Element").SendMessage("ScoreUploaded", true);//send this to the game so it knows the score got uploaded
                    PlayerPrefs.SetFloat(Application.loadedLevelName, uploadedScore/1000); //update local highscore
                }
            } else { //no new highscore
                // The rank got worse; with KeepBest the board still holds the earlier score.
                GameObject.Find("Element").SendMessage("ScoreUploaded", false);
            }

        } else {
            GameObject.Find("Element").SendMessage("ScoreNotUploaded");
        }


    }

    void UserAchievementStored(UserAchievementStored value) {
        Debug.Log("Achievement saved to the server successfully.");
    }

    void UserStatsReceived(UserStatsReceived value) {
        Debug.Log("value.GameID: " + value.GameID + "; Steamworks.SteamInterface.AppID: " + Steamworks.SteamInterface.AppID);
        Debug.Log("value.Result: " + value.Result);
        // Callbacks for any other app ID are ignored.
        if (value.GameID == Steamworks.SteamInterface.AppID) {
            if (value.Result != ManagedSteam.SteamTypes.Result.OK) {
                Debug.LogError("Failed to download stats.");
                return;
            }

            // This local variable hides the field of the same name but reads the same interface.
            IStats stats = Steamworks.SteamInterface.Stats;
            int statInt;
            if (!stats.GetStat("TestStatInt", out statInt)) {
                Debug.LogWarning("Failed to read TestStatInt");
            }

            float statFloat;
            if (!stats.GetStat("TestStatFloat", out statFloat)) {
                Debug.LogWarning("Failed to read TestStatFloat");
            }

            Debug.Log("TestStatInt = " + statInt);
            Debug.Log("TestStatFloat = " + statFloat);

            // Each successful callback adds 1 to the integer stat and 0.5 to the float stat; for
            // example 3 and 1.5 become 4 and 2.0.
            statInt++;
            statFloat = statFloat + 0.5f;

            if (!stats.SetStat("TestStatInt", statInt)) {
                Debug.LogWarning("Failed to write TestStatInt");
            }

            if (!stats.SetStat("TestStatFloat", statFloat)) {
                Debug.LogWarning("Failed to write TestStatFloat");
            }

            // Sends the new values to the server; the result is logged by UserStatsStored.
            stats.StoreStats();
        }
    }

    void UserStatsStored(UserStatsStored value) {
        if (value.GameID == Steamworks.SteamInterface.AppID) {
            if (value.Result == ManagedSteam.SteamTypes.Result.OK) {
                Debug.Log("Stats saved to the server successfully.");
            } else {
                Debug.LogWarning("Failed to save stats to the server.");
            }
        }
    }
    #endregion
}
