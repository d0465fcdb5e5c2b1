/*
 * Wraps Unity's Social API, with Google Play Games activated on Android, as one shared instance
 * that signs the player in, keeps achievements in step between the game service and a locally
 * saved string, posts scores and opens the service's screens. Authenticate sets LoginStatus, and
 * on success OnAuthenticated starts the achievement sync and messages a GameSceneManager that
 * holds a Main component. The sync first loads completed achievements from the service. It then
 * decodes the local string, where a "1" at index i means achievement number i+1 is unlocked, and
 * pushes each side's extra entries to the other.
 */
using System;
using System.Collections;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GSC
{
        public sealed class GameServiceClass
        {
	    // ================================================================================
	    #region VARIABLES

	    public enum GameServiceLoginStatus
	    {
		NotAuthenticated,
		Authenticating,
		Authenticated
	    }

	    private IAchievement[] achievementsOnGameService;

	    /// <summary>
	    /// Ids of achievements the service reports as completed, refilled on each load; the sync
	    /// casts entries back to string.
	    /// </summary>
	    private ArrayList achievementListOnGameServerArr = new ArrayList();
	    /// <summary>
	    /// Ids decoded from the saved achievement string; CheckMismatchedAchievementAndUnlock also
	    /// appends server ids to it during its first pass.
	    /// </summary>
	    private ArrayList achievementListOnDeviceArr = new ArrayList();

	    /// <summary>
	    /// Starts as Authenticated, so before the first Authenticate call, with no signed-in user,
	    /// IsAuthenticated, IsNotAuthenticated and IsAuthenticating all return false.
	    /// </summary>
	    private GameServiceLoginStatus GSLoginStatus = GameServiceLoginStatus.Authenticated;

	    #endregion

	    // ================================================================================
	    #region INITIALIZATION

	    private GameServiceClass()
	    {
	    }

	    /// <summary>
	    /// Created once when the type initializes; the private constructor leaves Instance as the
	    /// only way to reach the class.
	    /// </summary>
	    private static readonly GameServiceClass sInstance = new GameServiceClass();

	    public GameServiceLoginStatus LoginStatus
	    {
		get
		{
		    return GSLoginStatus;
		}
		set
		{
		    GSLoginStatus = value;
		}
	    }

	    public static GameServiceClass Instance
	    {
		get
		{
		    return sInstance;
		}
	    }

	    #endregion

	    // ================================================================================
	    #region GAME_SERVICE_UTILITY

	    public void Authenticate()
	    {
		// On Android, activating Play Games makes the Social calls below go to Google Play Games.
		if (Application.platform == RuntimePlatform.Android)
		{
		    PlayGamesPlatform.Activate();
		}
		if (!Social.localUser.authenticated)
		{
		    LoginStatus = GameServiceLoginStatus.Authenticating;
		    // The result arrives later through the callback; until then LoginStatus stays
		    // Authenticating.
		    Social.localUser.Authenticate((bool success) =>
						  {
							  if (success)
							  {
							      OnAuthenticated();
							  }
							  else
							  {
							      OnAuthenticationFailed();
							  }
						  } );
		}
		else
		{
		    // Already signed in: the prompt is skipped but OnAuthenticated still runs, so the
		    // status, the saved flag and the achievement sync are refreshed.
		    OnAuthenticated();
		}
	    }

	    public bool IsAuthenticated()
	    {
		// True only when the platform user is signed in and this class has recorded the success,
		// so both sources must agree; the two checks below pair a signed-out user with the
		// matching status in the same way.
		return Social.localUser.authenticated && LoginStatus == GameServiceLoginStatus.Authenticated ? true : false;
	    }

	    public bool IsNotAuthenticated()
	    {
		return !Social.localUser.authenticated && LoginStatus == GameServiceLoginStatus.NotAuthenticated ? true : false;
	    }

	    public bool IsAuthenticating()
	    {
		return !Social.localUser.authenticated && LoginStatus == GameServiceLoginStatus.Authenticating ? true : false;
	    }

	    private void OnAuthenticated()
	    {
		LoginStatus = GameServiceLoginStatus.Authenticated;

		// Cleared here and set to 1 on failure, so the saved flag records whether the last sign-in
		// attempt failed.
		SecuredPlayerPrefs.SetInt("GCGPGSLoginCanceled", 0);
		SecuredPlayerPrefs.Save();

		// Runs asynchronously: the comparison itself happens only after the service list has
		// loaded.
		CheckMismatchedAchievementAndUnlock();

		GameObject lRootGameScene = GameObject.Find("GameSceneManager");
		// The message goes only to a GameSceneManager that has a Main component; in other scenes
		// nothing is notified.
		if (lRootGameScene != null && lRootGameScene.GetComponent<Main>() != null)
		{
		    lRootGameScene.SendMessage("ProcessGameServiceLoggedIn");
		}
	    }

	    private void OnAuthenticationFailed()
	    {
		LoginStatus = GameServiceLoginStatus.NotAuthenticated;

		SecuredPlayerPrefs.SetInt("GCGPGSLoginCanceled", 1);
		SecuredPlayerPrefs.Save();

		GameObject lRootGameScene = GameObject.Find("GameSceneManager");
		if (lRootGameScene != null && lRootGameScene.GetComponent<Main>() != null)
		{
		    lRootGameScene.SendMessage("ProcessGameServiceNotLoggedIn");
		}
	    }

	    #endregion

	    // ================================================================================
	    #region ACHIEVEMENT

	    public void LoadUserAchievementsOnGameService()
	    {
	    }

	    private IEnumerator LoadUserAchievementsOnGameServiceCR()
	    {
		yield break;
	    }

	    public void GetUserAchievementsOnGameService(Action onLoaded = null)
	    {
		// The callback parameter shadows the field of the same name, and only the parameter is
		// read. The list is rebuilt from completed entries only; a null result leaves it empty.
		// The service answers later, and onLoaded runs once the list is rebuilt.
		Social.LoadAchievements((IAchievement[] achievementsOnGameService) =>
					{
					    achievementListOnGameServerArr.Clear();
					    if (achievementsOnGameService != null)
					    {
						for (int i = 0; i < achievementsOnGameService.GetLength(0); i++)
						{
						    if (achievementsOnGameService[i].completed)
						    {
							achievementListOnGameServerArr.Add(achievementsOnGameService[i].id);
						    }
						}
					    }
					    if (onLoaded != null)
					    {
						onLoaded();
					    }
					} );
	    }

	    public void GetUserAchievementsOnDevice()
	    {
		achievementListOnDeviceArr.Clear();
		// Default is 25 zeros, one character per achievement. Example: "0100…" has "1" at index 1,
		// so achievement number 2 is added by its id string.
		string lAchievementString = SecuredPlayerPrefs.GetString("AchivementString", "0000000000000000000000000");
		for (int i=0; i<lAchievementString.Length; i++)
		{
		    if (lAchievementString.Substring(i, 1).Equals("1"))
		    {
			achievementListOnDeviceArr.Add(GetAchievementStrByAchievementID(i+1));
		    }
		}
	    }

	    public void CheckMismatchedAchievementAndUnlock(bool bServerListLoaded = false)
	    {
		// The passes below need the server list, so they run again once it has loaded.
		if (!bServerListLoaded)
		{
		    GetUserAchievementsOnGameService(() => CheckMismatchedAchievementAndUnlock(true));
		    return;
		}
		GetUserAchievementsOnDevice();

		// Pass one: a completion known to the service but not the device is written into both the
		// saved string and the device list.
		for(int i=0; i<achievementListOnGameServerArr.Count; i++)
		{
		    if (!achievementListOnDeviceArr.Contains(achievementListOnGameServerArr[i]))
		    {
			achievementListOnDeviceArr.Add(achievementListOnGameServerArr[i]);
			SetAchievementUnlockedOnDevice((string)achievementListOnGameServerArr[i]);
		    }
		}

		// Pass two: since pass one already merged the server ids, this only reaches entries found
		// on the device alone, and forces their report past the local check.
		for (int i = 0; i < achievementListOnDeviceArr.Count; i++)
		{
		    if (!achievementListOnGameServerArr.Contains(achievementListOnDeviceArr[i]))
		    {
			UnlockAchievement((string)achievementListOnDeviceArr[i], true);
		    }
		}
	    }

	    private bool IsAlreadyUnlockedAchievementOnDevice(string achStr)
	    {
		string lAchievementString = SecuredPlayerPrefs.GetString("AchivementString", "0000000000000000000000000");
		int idx = GetAchievementIDByAchievementStr(achStr);
		// Achievement number n sits at index n-1, so id 3 reads the third character.
		return (lAchievementString.Substring(idx - 1, 1).Equals("1")) ? true : false;
	    }

	    private void SetAchievementUnlockedOnDevice(string achStr)
	    {
		string lAchievementString = SecuredPlayerPrefs.GetString("AchivementString", "0000000000000000000000000");
		int idx = GetAchievementIDByAchievementStr(achStr);
		// Rebuilds the string with one character replaced; for id 3 in the 25-character string
		// this joins characters 0–1, "1" and the remaining 22, keeping the length at 25.
		lAchievementString = lAchievementString.Substring(0, idx - 1) + "1" + lAchievementString.Substring(idx, lAchievementString.Length - idx);
		SecuredPlayerPrefs.SetString("AchivementString", lAchievementString);
		SecuredPlayerPrefs.Save();
	    }

	    public void UnlockAchievement(string achStr, bool bForceSendToServer = false)
	    {
		// Forced reports go to the service whatever the saved string says, and they leave the
		// string untouched.
		if (bForceSendToServer)
		{
		    Social.ReportProgress(achStr, 100, (bool success) =>
							{
							    if (success)
							    {

							    }
							    else
							    {

							    }
							} );
		}
		else
		{
		    // Otherwise an id already marked locally is not reported again. The mark is saved
		    // before reporting, so if the report fails, only the next sync's pass two sends it
		    // again.
		    if (IsAlreadyUnlockedAchievementOnDevice(achStr) == false)
		    {
			SetAchievementUnlockedOnDevice(achStr);
			Social.ReportProgress(achStr, 100, (bool success) =>
							    {
								if (success)
								{

								}
								else
								{

								}
							    } );
		    }
		}		
	    }

	    public void ShowAchievementUI()
	    {
		Social.ShowAchievementsUI();
	    }

	    #endregion

	    // ================================================================================
	    #region LEADERBOARD

	    public void PostScoreToLeaderBoard(int score, string leaderboardsID)
	    {
		Social.ReportScore( score
				, leaderboardsID
				, (bool success) =>
				{
				    if (success)
				    {
					// Improvement posted to server
				    }
				    else
				    {
				    }
				} );
	    }

	    public void ShowLeaderboardsUI()
	    {
		// Unlike the other calls, this goes to the Play Games instance directly rather than
		// through Social.
		PlayGamesPlatform.Instance.ShowLeaderboardUI();
	    }

	    public void ShowLeaderboardsUI(string leaderboardsID)
	    {
		// Opens only the leaderboard with the given id.
		PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardsID);
	    }

	    #endregion

	    // ================================================================================
	    #region PRIVATE FUNCTION

	    private int GetAchievementIDByAchievementStr(string achStr)
	    {
		// Maps an id to its 1-based position in the saved string; unknown ids give 0.
		switch (achStr)
		{
		    case "YOUR_ACHIEVEMENT_ID_01":
			return 1;
		    case "YOUR_ACHIEVEMENT_ID_02":
			return 2;
		    case "YOUR_ACHIEVEMENT_ID_03":
			return 3;
		    case "YOUR_ACHIEVEMENT_ID_04":
			return 4;
		    case "YOUR_ACHIEVEMENT_ID_05":
			return 5;
		    case "YOUR_ACHIEVEMENT_ID_06":
			return 6;
		    case "YOUR_ACHIEVEMENT_ID_07":
			return 7;
		    case "YOUR_ACHIEVEMENT_ID_08":
			return 8;
		    case "YOUR_ACHIEVEMENT_ID_09":
			return 9;
		    case "YOUR_ACHIEVEMENT_ID_10":
			return 10;
		    case "YOUR_ACHIEVEMENT_ID_11":
			return 11;
		    case "YOUR_ACHIEVEMENT_ID_12":
			return 12;
		    case "YOUR_ACHIEVEMENT_ID_13":
			return 13;
		    case "YOUR_ACHIEVEMENT_ID_14":
			return 14;
		    case "YOUR_ACHIEVEMENT_ID_15":
			return 15;
		    case "YOUR_ACHIEVEMENT_ID_16":
			return 16;
		    case "YOUR_ACHIEVEMENT_ID_17":
			return 17;
		    case "YOUR_ACHIEVEMENT_ID_18":
			return 18;
		    case "YOUR_ACHIEVEMENT_ID_19":
			return 19;
		    case "YOUR_ACHIEVEMENT_ID_20":
			return 20;
		    case "YOUR_ACHIEVEMENT_ID_21":
			return 21;
		    case "YOUR_ACHIEVEMENT_ID_22":
			return 22;
		    case "YOUR_ACHIEVEMENT_ID_23":
			return 23;
		    case "YOUR_ACHIEVEMENT_ID_24":
			return 24;
		    case "YOUR_ACHIEVEMENT_ID_25":
			return 25;
		    default:
			return 0;
		}
	    }

	    private string GetAchievementStrByAchievementID(int achIdx)
	    {
		// Inverse of the mapping above for positions 1 to 25; any other number gives an empty
		// string.
		switch (achIdx)
		{
		    case 1:
			return "YOUR_ACHIEVEMENT_ID_01";
		    case 2:
			return "YOUR_ACHIEVEMENT_ID_02";
		    case 3:
			return "YOUR_ACHIEVEMENT_ID_03";
		    case 4:
			return "YOUR_ACHIEVEMENT_ID_04";
		    case 5:
			return "YOUR_ACHIEVEMENT_ID_05";
		    case 6:
			return "YOUR_ACHIEVEMENT_ID_06";
		    case 7:
			return "YOUR_ACHIEVEMENT_ID_07";
		    case 8:
			return "YOUR_ACHIEVEMENT_ID_08";
		    case 9:
			return "YOUR_ACHIEVEMENT_ID_09";
		    case 10:
			return "YOUR_ACHIEVEMENT_ID_10";
		    case 11:
			return "YOUR_ACHIEVEMENT_ID_11";
		    case 12:
			return "YOUR_ACHIEVEMENT_ID_12";
		    case 13:
			return "YOUR_ACHIEVEMENT_ID_13";
		    case 14:
			return "YOUR_ACHIEVEMENT_ID_14";
		    case 15:
			return "YOUR_ACHIEVEMENT_ID_15";
		    case 16:
			return "YOUR_ACHIEVEMENT_ID_16";
		    case 17:
			return "YOUR_ACHIEVEMENT_ID_17";
		    case 18:
			return "YOUR_ACHIEVEMENT_ID_18";
		    case 19:
			return "YOUR_ACHIEVEMENT_ID_19";
		    case 20:
			return "YOUR_ACHIEVEMENT_ID_20";
		    case 21:
			return "YOUR_ACHIEVEMENT_ID_21";
		    case 22:
			return "YOUR_ACHIEVEMENT_ID_22";
		    case 23:
			return "YOUR_ACHIEVEMENT_ID_23";
		    case 24:
			return "YOUR_ACHIEVEMENT_ID_24";
		    case 25:
			return "YOUR_ACHIEVEMENT_ID_25";
		    default:
			return "";
		}
	    }

	    #endregion
	}
}
