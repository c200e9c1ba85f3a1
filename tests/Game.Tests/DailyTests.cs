/*
 * Runs the game against a local HTTP server that answers every clock sync with a JSON timestamp
 * taken from Now. Launch moves Now forward, resets the engine and restarts on the saved progress,
 * so each test can step across hours or days. The daily tests use this to check quests, login
 * gifts and online gifts on the same day and on the next day.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// The game's clock comes from a local time server (NETWORK_TIME_URL): each launch starts at Now.
public abstract class ClockTest : GameTest
{
	/// <summary>
	/// Milliseconds in a day: 24 × 3600 × 1000.
	/// </summary>
	protected const double Day = 86400000;
	protected double Now = 20000 * Day + 3600000;

	/// <summary>
	/// Base constructors run first, so GameTest has already cleared NETWORK_TIME_URL when this sets
	/// it.
	/// </summary>
	protected ClockTest()
	{
		// The handler reads Now on each request, so a Now changed by Launch reaches the next sync.
		Environment.SetEnvironmentVariable("NETWORK_TIME_URL", Serve(c =>
		{
			// The invariant culture keeps a '.' as the decimal separator whatever the machine's
			// locale is.
			var b = Encoding.UTF8.GetBytes("{\"timestamp\":" + Now.ToString("R", CultureInfo.InvariantCulture) + "}");
			c.Response.OutputStream.Write(b, 0, b.Length);
			c.Response.Close();
		}));
	}

	// Starts the game (again, on the saved progress) `later` ms after the last launch, once its clock has synced.
	protected void Launch(double later = 0)
	{
		// The previous session's errors are checked before the restart.
		Assert.Empty(Engine.Errors);
		Now += later;
		Engine.Reset();
		StartGame();
		// The sync must land within 5 s of Now, so a restart that failed to sync fails here rather
		// than in a later assert.
		Assert.True(Math.Abs(NetworkSync.Instance.currentTime - Now) < 5000);
	}

	protected static int Gold => PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Gold);
	/// <summary>
	/// Components of type T under the list's Items child, in hierarchy order, which is the order
	/// the rows are shown.
	/// </summary>
	protected static T[] Rows<T>(string list) where T : Component => Host.Find(list + "/Items").GetComponentsInChildren<T>();
	protected static bool Shown(string path) => Host.Find(path);
}

public class DailyTests : ClockTest
{
	static DailyQuest Quest(string name) => GameData.Quests.First(q => q.name == name);

	/// <summary>
	/// Opens the gift panel, collects, and confirms the popup, for tests that do not check each
	/// step.
	/// </summary>
	static void Collect()
	{
		Host.Tap("DailyGiftButton");
		Host.Tap("DailyGift/CollectButton");
		Host.Tap("GiftPopup(Clone)/Panel/GetButton");
	}

	[Fact]
	public void QuestScreenListsTodaysQuestsAndPaysAClaim()
	{
		Launch();
		var today = DailyQuestManager.Instance.todayQuests;
		// Three different quests are picked for the day.
		Assert.Equal(3, today.Distinct().Count());
		var q = today[1];
		// Raising today[1]'s counter to its activation value completes it.
		PlayerPrefsManager.AddIntValue(q.type.ToString(), q.activationValue);
		Assert.True(Host.Tap("DailyQuestsButton"));
		var rows = Rows<DailyQuestItem>("DailyQuests");
		// The completed quest is listed first, followed by the others in their original order.
		Assert.Equal(new[] { q, today[0], today[2] }.Select(x => x.description), rows.Select(r => r.descriptionText.text));
		// rows[1] is today[0], which has no progress yet.
		Assert.Equal("0 / " + today[0].activationValue, rows[1].sliderText.text);
		Assert.Equal(new[] { true, false, false }, rows.Select(r => r.getButton.gameObject.activeSelf));
		int gold = Gold;
		Assert.True(Host.Tap("DailyQuests/Items/DailyQuestItem(Clone)/GetButton"));
		// Assumes the quest's first gift is a MoneyGift; the cast throws otherwise.
		Assert.Equal(gold + ((MoneyGift)q.giftBox[0]).reward.value, Gold);
		rows = Rows<DailyQuestItem>("DailyQuests");
		// Once claimed, the quest moves to the end and shows its done button.
		Assert.Equal(q.description, rows[2].descriptionText.text);
		Assert.True(rows[2].doneButton.activeSelf);
		// No row has an active Get button now, so the tap returns false.
		Assert.False(Host.Tap("DailyQuests/Items/DailyQuestItem(Clone)/GetButton"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void QuestsAreKeptOverARestartAndRenewedOnANewDay()
	{
		Launch();
		int[] set = PlayerPrefsManager.todayQuests;
		var q = DailyQuestManager.Instance.todayQuests[0];
		string name = q.name, counter = q.type.ToString();
		PlayerPrefsManager.AddIntValue(counter, q.activationValue);
		q.Reward();
		// Half a day later is 13:00 of the same day, so the quest set and the reward flag are
		// kept.
		Launch(Day / 2);
		Assert.Equal(set, PlayerPrefsManager.todayQuests);
		Assert.True(Quest(name).rewarded);
		// A full day on is the next day: rewards and counters are reset and a new set is drawn.
		Launch(Day);
		Assert.False(Quest(name).rewarded);
		// The -1 default tells a missing key apart from a counter that was reset to 0.
		Assert.Equal(0, PlayerPrefsManager.GetIntValue(counter, -1));
		Assert.Equal(3, PlayerPrefsManager.todayQuests.Distinct().Count());
		Assert.Equal(3, DailyQuestManager.Instance.todayQuests.Count);
	}

	[Fact]
	public void LoginGiftIsGrantedByThePopupsButtonAndTheNextDayOpensTheNext()
	{
		Launch();
		Assert.True(Shown("DailyGiftButton/indicatorObject"));
		Assert.True(Host.Tap("DailyGiftButton"));
		Assert.True(Rows<DailyGiftItem>("DailyGift")[0].isHighlight);
		Assert.True(Host.Tap("DailyGift/CollectButton"));
		// The Collect button leaves the starting 1750 unchanged; the popup's Get button pays 100,
		// giving 1850.
		Assert.Equal(1750, Gold);
		Assert.True(Host.Tap("GiftPopup(Clone)/Panel/GetButton"));
		Assert.Equal(1850, Gold);
		Assert.False(Shown("DailyGiftButton/indicatorObject"));
		Assert.True(Rows<DailyGiftItem>("DailyGift")[0].isSelected);
		Assert.False(Host.Tap("DailyGift/CollectButton"));
		Launch(Day);
		Assert.True(Shown("DailyGiftButton/indicatorObject"));
		Collect();
		// The second day's gift adds 200: 1850 + 200 = 2050.
		Assert.Equal(2050, Gold);
		Assert.Empty(Engine.Errors);
	}

	// Uncollected days add up, the day stops at the last gift until all are collected, then day 1 comes again.
	[Fact]
	public void LoginDaysAddUpStopAtTheLastAndStartAgain()
	{
		Launch();
		Collect();
		// Puts the count near the end: two new days would reach 8, but it stops at 7.
		PlayerPrefsManager.loginDay = 6;
		Launch(Day);
		Launch(Day);
		Assert.Equal(7, PlayerPrefsManager.loginDay);
		Host.Tap("DailyGiftButton");
		Host.Tap("DailyGift/CollectButton");
		// One entry for each uncollected day, days 2 to 7.
		Assert.Equal(6, Host.Find("GiftPopup(Clone)/Panel/Gifts").transform.childCount);
		Host.Tap("GiftPopup(Clone)/Panel/GetButton");
		Assert.Equal(1850 + 1000, Gold);
		Assert.Equal(15, PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Diamond));
		Assert.Equal(25, PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Energy));
		Launch(Day);
		// After all seven days are collected, the next day starts again at day 1 with none
		// received.
		Assert.Equal((1, 0), (PlayerPrefsManager.loginDay, PlayerPrefsManager.receivedLoginReward));
		Assert.True(Shown("DailyGiftButton/indicatorObject"));
	}

	[Fact]
	public void OnlineGiftCountsDownThenIsCollected()
	{
		Launch();
		Assert.True(Host.Tap("OnlineGiftButton"));
		var first = Rows<OnlineGiftItem>("OnlineGift")[0];
		// The first online gift unlocks after a minute; a few seconds may pass during the start,
		// hence 5x seconds.
		Assert.Matches("^00:00:5[0-9]$", first.descriptionText.text);
		Assert.False(first.getButton.interactable);
		Assert.False(Shown("OnlineGiftButton/indicatorObject"));
		Engine.Run(60);
		Assert.True(Shown("OnlineGiftButton/indicatorObject"));
		var rows = Rows<OnlineGiftItem>("OnlineGift");
		Assert.Equal((true, false), (rows[0].getButton.interactable, rows[1].getButton.interactable));
		Assert.Matches("^00:0[34]:[0-9]{2}$", rows[1].descriptionText.text);
		Assert.True(Host.Tap("OnlineGift/Items/OnlineGiftItem(Clone)/GetButton"));
		// Get pays this gift straight away, with no popup: 1750 + 100.
		Assert.Equal(1850, Gold);
		Assert.False(Shown("OnlineGiftButton/indicatorObject"));
		Assert.True(Rows<OnlineGiftItem>("OnlineGift")[0].doneButton.activeSelf);
		Assert.False(Host.Tap("OnlineGift/Items/OnlineGiftItem(Clone)/GetButton"));
		Assert.Equal(1850, Gold);
		Assert.Empty(Engine.Errors);
	}

	// The time online is kept over a restart on the same day; a new day starts it and the gifts again.
	[Fact]
	public void OnlineTimeIsKeptOverARestartAndResetOnANewDay()
	{
		Launch();
		Engine.Run(40);
		// One hour on is still the same day, so about 40 s of online time is kept.
		Launch(3600000);
		Assert.InRange(NetworkSync.Instance.onlineTime, 40000, 45000);
		// 20 more seconds make 60 s, which unlocks the first gift.
		Engine.Run(20);
		Assert.Equal(1, PlayerPrefsManager.maxOnlineReward);
		Assert.True(Shown("OnlineGiftButton/indicatorObject"));
		// On a new day the online time and the gift progress start over.
		Launch(Day);
		Assert.Equal(0, PlayerPrefsManager.maxOnlineReward);
		Assert.InRange(NetworkSync.Instance.onlineTime, 0, 5000);
		Assert.False(Shown("OnlineGiftButton/indicatorObject"));
	}
}
