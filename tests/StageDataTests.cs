using UnityEngine;
using Xunit;

public class StageDataTests
{
	// Each stage, played in as few moves as its data allows, clears with three stars.
	[Theory]
	[InlineData(1, 1, "left up")]
	[InlineData(1, 2, "down left")]
	[InlineData(1, 3, "left left")]
	[InlineData(1, 4, "right up left up")]
	[InlineData(1, 5, "up right up up")]
	[InlineData(1, 6, "right down up left down right")]
	[InlineData(1, 7, "right up right left down up")]
	[InlineData(1, 8, "left down up right down left up")]
	[InlineData(1, 9, "up right down left")]
	[InlineData(1, 10, "down right down left")]
	[InlineData(2, 1, "up left right down")]
	[InlineData(2, 2, "down up left right up right up")]
	[InlineData(2, 3, "left down right down right down left right down")]
	[InlineData(2, 4, "right down left up left right down right")]
	[InlineData(2, 5, "right left up down right up right down up left up right")]
	[InlineData(2, 6, "right down left down left down left right up left")]
	[InlineData(2, 7, "up down left down right left up")]
	[InlineData(2, 8, "left down right down left down left down up right down up right left")]
	[InlineData(2, 9, "down up left up right down right down right up")]
	[InlineData(2, 10, "down right left up down left down")]
	[InlineData(3, 1, "up right up right up down right up")]
	[InlineData(3, 2, "right up down right up left down up right down up left")]
	[InlineData(3, 3, "up down up right down right down right")]
	[InlineData(3, 4, "right up left right down up left up right down right")]
	[InlineData(3, 5, "right down left right left down right left up")]
	[InlineData(3, 6, "right up left up left right up")]
	[InlineData(3, 7, "left down right down left left")]
	public void EveryStageClearsWithThreeStarsInItsFewestMoves(int ch, int lv, string swipes)
	{
		Host host = Play.Story(ch, lv);

		Play.Swipes(host, swipes.Split(' '));

		Assert.Equal(swipes.Split(' ').Length, PlayerPrefs.GetInt("BestMovesC" + ch.ToString("D2") + "L" + lv.ToString("D2")));
		Assert.Equal(3, PlayerPrefs.GetInt("Stage" + ((ch - 1) * 10 + lv) + "BonusGot"));
	}
}
