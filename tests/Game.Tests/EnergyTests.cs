/*
 * Checks that starting a stage costs energy and that energy comes back over time, using relaunches
 * across simulated time. The top panel shows the count against the maximum and a countdown to the
 * next point, which is blank when energy is full.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EnergyTests : ClockTest
{
	static int Energy => PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Energy);
	static string Top(string text) => Host.Find("TopPanel/" + text).GetComponent<Text>().text;

	static void Play()
	{
		Assert.True(Host.Tap("CampaignButton"));
		Assert.True(Host.Tap("Level1/LevelNormal(Clone)"));
		Assert.True(Host.Tap("Level/PlayButton"));
	}

	[Fact]
	public void AStageCostsEnergyThatComesBackWithTime()
	{
		Launch();
		Assert.Equal(("20/20", ""), (Top("energyText"), Top("energyInfoText")));
		Play();
		Assert.True(Engine.RunUntil(() => Host.Scene == "MainPlay", 10));
		Assert.Equal(19, Energy);
		// A minute into a 3-minute interval, the countdown shows 01 or 02 minutes.
		Launch(60000);
		Assert.Equal("19/20", Top("energyText"));
		Assert.Matches("^0[12]:[0-5][0-9]$", Top("energyInfoText"));
		// With 190 s elapsed, one full interval has passed, so energy is full again and the
		// countdown clears.
		Launch(130000);
		Assert.Equal(("20/20", ""), (Top("energyText"), Top("energyInfoText")));
		Assert.Empty(Engine.Errors);
	}

	// A point per full interval since the countdown began, the rest carried on, never past the max.
	[Fact]
	public void RegenerationCountsWholeIntervalsUpToTheMax()
	{
		Launch();
		PlayerPrefsManager.AddMoney(GameCurrencyType.Energy, 5, -1);
		Assert.Equal(("15/20", "03:00"), (Top("energyText"), Top("energyInfoText")));
		// 400 s is two full 180 s intervals, so 15 becomes 17; the 40 s left over carry on and
		// leave 2:20 on the countdown.
		Launch(400000);
		Assert.Equal(17, Energy);
		Assert.Matches("^02:[12][0-9]$", Top("energyInfoText"));
		string left = Top("energyInfoText");
		// Spending during a countdown does not restart it.
		PlayerPrefsManager.AddMoney(GameCurrencyType.Energy, 1, -1);
		Assert.Equal(left, Top("energyInfoText"));
		// Ten hours would be worth far more points, but energy stops at 20.
		Launch(10 * 3600000);
		Assert.Equal((20, "20/20", ""), (Energy, Top("energyText"), Top("energyInfoText")));
	}
}
