using GSC;
using UnityEngine;
using Xunit;

public class MainSceneTests
{
	[Fact]
	public void StartingSignsInReconcilesTheDeviceAndTheServiceAndShowsTheSignedInState()
	{
		Play.Fresh(() =>
		{
			// The device has only position 1 set and the service only ID_03. After the start the
			// string has positions 1 and 2 and the service has ID_02, so each side gained what the
			// other had.
			PlayerPrefs.SetString("AchivementString", "0100000000000000000000000");
			Social.achievements["YOUR_ACHIEVEMENT_ID_03"] = 100.0;
		});

		Assert.Equal("0110000000000000000000000", PlayerPrefs.GetString("AchivementString"));
		Assert.Equal(100.0, Social.achievements["YOUR_ACHIEVEMENT_ID_02"]);
		Assert.Equal(0, PlayerPrefs.GetInt("GCGPGSLoginCanceled", -1));
		Assert.True(GameServiceClass.Instance.IsAuthenticated());
		Assert.Null(Play.Shown("SignInButton"));
		Assert.NotNull(Play.Shown("AchievementsButton"));
		Assert.NotNull(Play.Shown("LeaderboardsButton"));

		// The next start finds both in step and sends nothing again.
		new Host();
		// A second start on the same device and service must not report ID_02 again.
		Assert.Equal(1, Play.Logged("Social achievement YOUR_ACHIEVEMENT_ID_02 100"));
	}

	[Fact]
	public void ARefusedSignInShowsTheSignInButtonAndTheNextStartDoesNotSignIn()
	{
		Host host = Play.Fresh(() => Social.refuseSignIn = true);
		Assert.Equal(1, PlayerPrefs.GetInt("GCGPGSLoginCanceled"));
		Assert.True(GameServiceClass.Instance.IsNotAuthenticated());
		Assert.Null(Play.Shown("AchievementsButton"));

		Social.refuseSignIn = false;
		host = new Host();
		// The refusal is remembered: the next start does not try to sign in, and sign-in comes
		// only from tapping SignInButton.
		Assert.Equal(0, Play.Logged("Social sign-in accepted"));
		Assert.True(host.Tap("SignInButton"));

		Assert.Equal(1, Play.Logged("Social sign-in accepted"));
		Assert.NotNull(Play.Shown("AchievementsButton"));
	}

	[Fact]
	public void UnlockAchievementWritesTheDeviceRecordOnceAndReportsOnce()
	{
		Host host = Play.Fresh();

		GameServiceClass.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_05");
		// A second unlock changes neither the record, whose position 4 is set, nor the single
		// report.
		GameServiceClass.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_05");

		Assert.Equal("0000100000000000000000000", PlayerPrefs.GetString("AchivementString"));
		Assert.Equal(1, Play.Logged("Social achievement YOUR_ACHIEVEMENT_ID_05 100"));
		host.Tap("AchievementsButton");
		Assert.Equal(1, Play.Logged("Social shows achievements: YOUR_ACHIEVEMENT_ID_05"));
	}

	[Fact]
	public void APostedScoreIsWhatTheLeaderboardShows()
	{
		Host host = Play.Fresh();

		GameServiceClass.Instance.PostScoreToLeaderBoard(1234, "YOUR_LEADERBOARD_ID");
		host.Tap("LeaderboardsButton");

		Assert.Equal(1, Play.Logged("Social shows leaderboards: YOUR_LEADERBOARD_ID 1234"));
	}
}
