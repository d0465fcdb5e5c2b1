/*
 * Tests of what follows a cleared story stage: best moves, star rating and bonus gold, the moves
 * text in each language, achievements and mode unlocks, the clear dialog, the review pop-up, and
 * moving to the next stage or back to the main menu. Each test starts a stage with
 * Play.Story(chapter, level), optionally passing a setup action that sets PlayerPrefs or the
 * system language. It then plays swipes through Play.Swipes and checks PlayerPrefs, UI text and
 * Play.Scene.gameInfo.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StageClearTests
{
	static int StarsShown(Host host)
	{
		// The wait gives the star images time to appear before they are counted.
		host.Wait(1f);
		return new[] { "StarImage1", "StarImage2", "StarImage3" }.Count(name => Play.Shown(name) != null);
	}

	// Stage 1-1's data gives three stars at 2 moves and two below 5.
	[Theory]
	[InlineData(new[] { "left", "up" }, 3, 150)]
	[InlineData(new[] { "right", "left", "up" }, 2, 100)]
	[InlineData(new[] { "right", "left", "right", "left", "up" }, 1, 50)]
	public void ClearingTheLastQuestStoresBestMovesRatesAndPaysForNewStars(string[] swipes, int stars, int gold)
	{
		// Each swipe in these cases moves the hero, so the best moves equal the swipe count. For
		// example, three swipes give 3 moves, which is below 5, so 2 stars and 100 gold.
		Host host = Play.Story(1, 1);

		Play.Swipes(host, swipes);

		Assert.Equal(swipes.Length, PlayerPrefs.GetInt("BestMovesC01L01"));
		Assert.Equal(swipes.Length.ToString(), Play.Text("BestMovesText"));
		Assert.Equal(stars, StarsShown(host));
		// The stars are stored per stage, and gold is paid at 50 for each star above the stored
		// value, which starts at 0 here.
		Assert.Equal(stars, PlayerPrefs.GetInt("Stage1BonusGot"));
		Assert.Equal(gold, util.GetGold());
		Assert.Equal(gold.ToString(), Play.Text("BonusGoldValue"));
	}

	[Theory]
	[InlineData(SystemLanguage.English, "Moves 2", 30)]
	[InlineData(SystemLanguage.Korean, "2 번 이동", 30)]
	[InlineData(SystemLanguage.Japanese, "手数 2", 24)]
	public void TheStarPanelShowsTheMovesInThePlayersLanguage(SystemLanguage language, string text, int fontSize)
	{
		Host host = Play.Story(1, 1, () => Application.systemLanguage = language);

		Play.Swipes(host, "left", "up");

		Assert.Equal(text, Play.Text("StageTotalMovesValue"));
		// Japanese uses a font size of 24, while English and Korean use 30.
		Assert.Equal(fontSize, Play.Shown("StageTotalMovesValue").GetComponent<UnityEngine.UI.Text>().fontSize);
	}

	[Fact]
	public void AReplayWithNoBetterRatingPaysNothing()
	{
		// Three stars are stored before play, so a new three-star clear earns 3 minus 3, that is 0
		// new stars.
		Host host = Play.Story(1, 1, () => PlayerPrefs.SetInt("Stage1BonusGot", 3));

		Play.Swipes(host, "left", "up");

		Assert.Equal(3, StarsShown(host));
		Assert.Equal(0, util.GetGold());
		// With nothing paid, the bonus panel stays in place but fully transparent.
		Assert.Equal(0f, Play.Shown("BonusPanel").GetComponent<CanvasGroup>().alpha);
	}

	[Fact]
	public void ClearingStageOneTwoUnlocksTheFirstAchievementAndOpensBothModes()
	{
		Host host = Play.Story(1, 2);

		Play.Swipes(host, "down", "left");

		// Only the first of the string's flags is set; the next four are still 0.
		Assert.StartsWith("10000", PlayerPrefs.GetString("AchivementString"));
		Assert.Equal(100.0, Social.achievements["YOUR_ACHIEVEMENT_ID_01"]);
		Assert.Equal(1, PlayerPrefs.GetInt("InfiniteModeOpened"));
		Assert.Equal(1, PlayerPrefs.GetInt("TimeAttackModeOpened"));
	}

	[Fact]
	public void TheStarPanelButtonOpensTheDialogWhichRunsThroughItsLinesToTheNextStage()
	{
		Host host = Play.Story(1, 1);
		Play.Swipes(host, "left", "up");

		// Tapping OK hides the star panel after half a second and opens the dialog on its first
		// line.
		Assert.True(host.Tap("StageClearOKButton"));
		host.Wait(0.5f);
		Assert.Null(Play.Shown("StageClearStarPanel"));
		Assert.Equal("The candles are back in the chapel. Thank you!", Play.Text("DialogText"));
		Assert.Equal("sprNPCPriest0", Play.Shown("Portrait").GetComponent<UnityEngine.UI.Image>().sprite.name);
		// Each tap on the panel moves to the next line, and the portrait changes with the speaker.
		host.Tap("DialogPanel");
		Assert.Equal("Anything else I can do?", Play.Text("DialogText"));
		Assert.Equal("sprHero0", Play.Shown("Portrait").GetComponent<UnityEngine.UI.Image>().sprite.name);
		// The tap on the last line closes the dialog and starts level 2 with its move counter
		// reset to 0.
		host.Tap("DialogPanel");

		Assert.Null(Play.Shown("DialogPanel"));
		Assert.Equal(2, Play.Scene.gameInfo.level);
		Assert.Equal("0", Play.Text("StageMovesText"));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AfterStageOneFiveTheReviewPopUpComesFirstUnlessItWasRated(bool bRatedBefore)
	{
		// The setup runs before the stage starts, so the flag is already set when the review
		// pop-up is decided.
		Host host = Play.Story(1, 5, () => PlayerPrefs.SetInt("DoNotShowReviewPopUp", bRatedBefore ? 1 : 0));
		Play.Swipes(host, "up", "right", "up", "up");
		host.Tap("StageClearOKButton");
		host.Wait(0.5f);
		host.Tap("DialogPanel");
		host.Tap("DialogPanel");
		host.Wait(0.5f);

		// RateButton can only be tapped when the pop-up was shown, which happens only if the game
		// was not rated before.
		Assert.Equal(!bRatedBefore, host.Tap("RateButton"));
		host.Wait(0.5f);
		Assert.Null(Play.Shown("ReviewPopUpPanel"));
		Assert.Equal(1, PlayerPrefs.GetInt("DoNotShowReviewPopUp"));
		Assert.Equal(bRatedBefore ? 0 : 1, Play.Logged("OpenURL market://details?id=" + Application.bundleIdentifier));
		// Level 6 follows stage 1-5 whether or not the pop-up appeared.
		Assert.Equal(6, Play.Scene.gameInfo.level);
	}

	[Fact]
	public void AfterOneTenComesTwoOneAndAfterTheLastStageTheMainMenu()
	{
		Host host = Play.Story(1, 10);
		// Calling OnDialogClosed directly skips the dialog; after stage 1-10 the game moves to
		// chapter 2, level 1.
		Play.Scene.OnDialogClosed();
		Assert.Equal(new[] { 2, 1 }, new[] { Play.Scene.gameInfo.chapter, Play.Scene.gameInfo.level });

		host = Play.Story(3, 7);
		Play.Scene.OnDialogClosed();
		host.Wait(0.1f);
		// After stage 3-7, closing the dialog ends the story scene within 0.1 seconds, and the
		// main menu's story button is shown.
		Assert.Null(Play.Scene);
		Assert.NotNull(Play.Shown("StoryButton"));
	}
}
