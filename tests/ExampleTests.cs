/*
 * Runs the game's own entry point with standard input read from example/play.txt and standard
 * output captured, then checks the printed menu, a three-star clear, a dialog line and the final
 * stage status.
 */
using System;
using System.IO;
using Xunit;

public class ExampleTests
{
	[Fact]
	public void TheStartPlaysFromTheMainMenuThroughStageOneOneAndItsDialogIntoOneTwo()
	{
		Play.Fresh();
		TextReader stdin = Console.In;
		TextWriter stdout = Console.Out;
		StringWriter screen = new StringWriter();
		try
		{
			Console.SetIn(new StreamReader(Path.Combine(AppContext.BaseDirectory, "../../../../example/play.txt")));
			Console.SetOut(screen);
			typeof(Host).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
		}
		finally
		{
			Console.SetIn(stdin);
			Console.SetOut(stdout);
		}

		string output = screen.ToString();
		Assert.Contains("buttons: AchievementsButton, LeaderboardsButton, StoryButton", output);
		Assert.Contains("shown: StageClearStarPanel, StarImage1, StarImage2, StarImage3", output);
		Assert.Contains("DialogText: Anything else I can do?", output);
		// The text before the last board row starting with that pattern must end with the stage
		// 1-2 status line.
		Assert.EndsWith("stage 1-2, quest 1 of 1", output.Substring(0, output.LastIndexOf("  . . P . .")).TrimEnd());
	}
}
