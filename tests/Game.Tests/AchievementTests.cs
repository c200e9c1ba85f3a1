/*
 * Drives the achievements screen through the host. Each test seeds achievement counters in
 * PlayerPrefsManager, opens the panel with AchievementsButton, and reads the AchievementItem rows.
 * It claims by tapping a GetButton under Items by path, then checks the gold paid and the order
 * the rows take afterwards.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AchievementTests : GameTest
{
	static int Gold => PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Gold);
	static AchievementItem[] Rows => Host.Find("Achievements/Items").GetComponentsInChildren<AchievementItem>();
	static string[] Titles => Rows.Select(r => r.titleText.text).ToArray();
	/// <summary>
	/// The tests read false as no claimable row being left, as after the only claimable step has
	/// been paid.
	/// </summary>
	static bool Claim() => Host.Tap("Achievements/Items/AchievementItem(Clone)/GetButton");

	[Fact]
	public void AClaimPaysAndShowsTheNextOfTheChain()
	{
		StartGame();
		// A count of 12 passes the first KILLEDTOTAL step (10) but not the next (50), so only that
		// row is claimable, and it comes first.
		PlayerPrefsManager.SetIntValue(AchievementCounter.KilledTotal.ToString(), 12);
		Assert.True(Host.Tap("AchievementsButton"));
		Assert.Equal(5, Rows.Length);
		Assert.Equal("KILLEDTOTAL 10", Titles[0]);
		Assert.True(Rows[0].getButton.gameObject.activeSelf);
		Assert.Equal("0 / 3", Rows.First(r => r.titleText.text == "COLLECTEDSTAR 3").sliderText.text);
		Assert.True(Claim());
		// 1850 is the 1750 a fresh game holds (as the sort test counts) plus this step's 100.
		Assert.Equal(1850, Gold);
		var next = Rows.First(r => r.titleText.text.StartsWith("KILLEDTOTAL"));
		// The next step keeps the counter's 12 as its progress toward 50, and its button stays
		// hidden.
		Assert.Equal(("KILLEDTOTAL 50", "Kill 50 enemies", "12 / 50"), (next.titleText.text, next.descriptionText.text, next.sliderText.text));
		Assert.False(next.getButton.gameObject.activeSelf);
		Assert.False(Claim());
		Assert.Empty(Engine.Errors);
	}

	// Claimable rows come first and finished chains last.
	[Fact]
	public void RowsAreSortedClaimableFirstAndDoneLast()
	{
		StartGame();
		PlayerPrefsManager.SetIntValue(AchievementCounter.MaxUpgrade.ToString(), 1);
		PlayerPrefsManager.SetIntValue(AchievementCounter.CollectedGold.ToString(), 5000);
		Host.Tap("AchievementsButton");
		// OrderBy because only the set of the two claimable rows is fixed, not their order.
		Assert.Equal(new[] { "COLLECTEDGOLD 100", "MAXUPGRADE 1" }, Titles.Take(2).OrderBy(t => t));
		Assert.True(Claim() && Claim() && Claim());
		Assert.False(Claim());
		// A counter of 5000 passes both COLLECTEDGOLD steps (100 and 1000), and MAXUPGRADE has one
		// step, so three rewards are added to the 1750.
		Assert.Equal(1750 + 100 + 100 + 200, Gold);
		Assert.Equal(new[] { "COLLECTEDGOLD 1000", "MAXUPGRADE 1" }, Titles.Skip(3).OrderBy(t => t));
		Assert.True(Rows.Skip(3).All(r => r.doneButton.activeSelf && !r.slider.gameObject.activeSelf));
		Assert.False(Rows[0].doneButton.activeSelf);
		// A list as long as a full game's (the chains four times over) sorts the same way.
		var chains = DataManager.Instance.achievements;
		// With 5 chains repeated 4 times there are 20 rows, and Skip(12) leaves the last 8: four
		// copies each of the two chains finished above.
		DataManager.Instance.achievements = Enumerable.Repeat(chains, 4).SelectMany(c => c).ToArray();
		PlayerPrefsManager.SetIntValue(AchievementCounter.KilledTotal.ToString(), 12);
		// Closing and reopening rebuilds the rows from the lengthened list.
		Host.Tap("Achievements/CloseButton");
		Host.Tap("AchievementsButton");
		Assert.Equal(Enumerable.Repeat("KILLEDTOTAL 10", 4), Titles.Take(4));
		Assert.Equal(8, Rows.Skip(12).Count(r => r.doneButton.activeSelf));
		Assert.Empty(Engine.Errors);
	}
}
