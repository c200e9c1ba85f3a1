/*
 * Fills the Social leaderboard with scores around the player's 500 and checks the rows the rank
 * panel builds. With few players every row is a RankItem; with more than ten above the player the
 * panel shows ten leaders, a border row without a RankItem, then the player's own row with its
 * real rank.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RankTests : GameTest
{
	static Transform[] Rows() => Host.Find("Rank/container").transform.Cast<Transform>().ToArray();

	[Fact]
	public void RankShowsTopTenThenBorderAndOwnRow()
	{
		StartGame();
		for (int i = 1; i <= 3; i++) Social.AddScore("P" + i, 1000 * i);
		LeaderboardManager.Instance.ReportScore(500);
		Assert.True(Host.Tap("RankButton"));
		var rows = Rows();
		Assert.Equal(4, rows.Length);
		Assert.All(rows, r => Assert.NotNull(r.GetComponent<RankItem>()));
		Assert.Equal("P3", rows[0].GetComponent<RankItem>().nameText.text);
		// The first row hides its rank number.
		Assert.False(rows[0].GetComponent<RankItem>().rankIndex.gameObject.activeSelf);
		// 500 ranks 4th behind 3000, 2000 and 1000.
		Assert.Equal("4", rows[3].GetComponent<RankItem>().rankIndex.text);

		Host.Tap("Rank/CloseButton");
		for (int i = 4; i <= 12; i++) Social.AddScore("P" + i, 1000 * i);
		Assert.True(Host.Tap("RankButton"));
		rows = Rows();
		// Ten leaders, the border, then the player at 13th.
		Assert.Equal(12, rows.Length);
		Assert.Null(rows[10].GetComponent<RankItem>());
		var own = rows[11].GetComponent<RankItem>();
		Assert.Equal("Player", own.nameText.text);
		// Twelve scores above 500 put the player 13th.
		Assert.Equal("13", own.rankIndex.text);
		Assert.Equal("500", own.scoreText.text);
		Assert.True(Host.Tap("LeaderboardButton"));
		Assert.True(Social.LeaderboardShown);
		Assert.Empty(Engine.Errors);
	}
}
