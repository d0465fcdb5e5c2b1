using UnityEngine;
using UnityEngine.UI;
using Xunit;
using MONSTERSTATUS = StoryModeGameInfo.MONSTERSTATUS;

public class StoryTests
{
	[Fact]
	public void AStageStartsAndDrawsItsItemsStonesAndMonstersOfTheFirstQuest()
	{
		Play.Story(1, 4);

		// "B2" stones and the "P2" item wait for the second quest.
		Assert.Equal(new[] {
			". . . . .",
			". . # . .",
			". . . . #",
			"H . P . #",
			"# . A # ." }, Host.Map());
		Assert.Equal("0", Play.Text("QuestMovesText"));
	}

	[Fact]
	public void ASwipeSlidesToTheCellBeforeAStoneCollectingOnTheWayAndAStoneAheadCountsNoMove()
	{
		Host host = Play.Story(1, 1);

		Play.Swipes(host, "left");
		Assert.Equal("H . . . #", Host.Map()[2]);
		Play.Swipes(host, "left");
		Assert.Equal("1", Play.Text("QuestMovesText"));

		// Up wraps from the top row to the stone on the bottom row.
		host.Swipe("up");
		host.Wait(0.5f);
		Assert.Equal(new[] { "H . # . #", ". . . . ." }, Host.Map()[0..2]);
		Assert.Equal(1, Play.Scene.gameInfo.questItemCollectedStatus[0]);
	}

	[Fact]
	public void MonstersCFollowTheSwipeAndTwoThatStopOnOneCellMerge()
	{
		Host host = Play.Story(2, 8);

		Play.Swipes(host, "left");

		StoryModeGameInfo info = Play.Scene.gameInfo;
		Assert.Equal(new[] { MONSTERSTATUS.Living, MONSTERSTATUS.Dead, MONSTERSTATUS.Living }, info.monsterCStatus);
		Assert.Equal('C', Host.Map()[0][6]);
		Assert.Equal('C', Host.Map()[6][2]);
		Assert.Equal(1.2f, Play.Shown("MonsterC0").transform.localScale.x, 3);
		Assert.Equal(1, Play.Logged("Effect MonsterCUnited"));
		Assert.Null(Play.Shown("GameOverPopUp"));

		// A monster C that stops on one that is already still merges with it too.
		host = Play.Story(2, 8);
		Play.Swipes(host, "down");
		Assert.Equal(new[] { MONSTERSTATUS.Living, MONSTERSTATUS.Living, MONSTERSTATUS.Dead }, Play.Scene.gameInfo.monsterCStatus);
		Assert.Equal(1.2f, Play.Shown("MonsterC0").transform.localScale.x, 3);
	}

	[Fact]
	public void AMonsterCInALineWithNoStoneDiesAfterItsSecondLoop()
	{
		Host host = Play.Story(2, 2);
		StoryModeGameInfo info = Play.Scene.gameInfo;

		host.Swipe("down");
		host.Wait(0.7f);
		Assert.Equal(MONSTERSTATUS.Living, info.monsterCStatus[0]);
		Assert.Equal("sprInfinite", Play.Shown("MonsterCInfinite0").GetComponent<Image>().sprite.name);
		host.Wait(1f);
		Assert.Equal(MONSTERSTATUS.Dead, info.monsterCStatus[0]);
		Assert.DoesNotContain('C', string.Concat(Host.Map()));
	}

	[Fact]
	public void AMonsterCStoppingOnTheHeroEndsTheGameAndRetryRestartsTheStage()
	{
		Host host = Play.Story(2, 2);
		string[] start = Host.Map();

		Play.Swipes(host, "left");
		Assert.NotNull(Play.Shown("GameOverPopUp"));
		Assert.Equal("Monster C caught you!", Play.Text("CauseText"));
		host.Swipe("up");
		Assert.Equal("1", Play.Text("QuestMovesText"));

		Assert.True(host.Tap("RetryButton"));
		host.Wait(0.5f);
		Assert.Null(Play.Shown("GameOverPopUp"));
		Assert.Equal(start, Host.Map());
		Assert.Equal("0", Play.Text("QuestMovesText"));

		// A monster C moving right turns its own image to face right.
		Play.Swipes(host, "right");
		Assert.Equal(180f, Play.Shown("MonsterC0").transform.localEulerAngles.y);
	}

	[Fact]
	public void RunningIntoAMonsterBKillsTheHero()
	{
		Host host = Play.Story(2, 3);

		Play.Swipes(host, "down");

		Assert.Equal("Monster B caught you!", Play.Text("CauseText"));
		Assert.Equal(". # H . . . .", Host.Map()[2]);
	}

	[Fact]
	public void LaterQuestStonesAndItemsCountOnlyFromTheirQuest()
	{
		Host host = Play.Story(1, 3);

		// First quest: the "B2" stone is passed, the "P2" item is left, and a line with no stone
		// brings the hero round to where it started.
		Play.Swipes(host, "left");
		Assert.Equal(2, Play.Scene.gameInfo.phase);
		Assert.Equal(". . # P H", Host.Map()[4]);

		// Second quest: the "B2" stone stops the hero on the "P2" item.
		host.Swipe("left");
		host.Wait(0.5f);
		Assert.Equal(". . # H .", Host.Map()[4]);
	}

	[Fact]
	public void TheContinueButtonStopsAnInfiniteMoveAtOnce()
	{
		Host host = Play.Story(1, 2);
		Play.Swipes(host, "down");
		Assert.Equal(". H P . .", Host.Map()[0]);

		host.Swipe("left");
		host.Wait(0.15f);
		Assert.True(host.Tap("InfiniteMoveContinueButton"));
		host.Wait(1f);

		Assert.Equal("H . P . .", Host.Map()[0]);
		Assert.False(host.Tap("InfiniteMoveContinueButton"));
		Assert.Equal("2", Play.Text("QuestMovesText"));
	}
}
