/*
 * Drives the campaign map through the shared Host, Steps and Engine helpers and checks stage
 * labels, locks, the colours of the connecting lines, the star total, where the plane thumb sits
 * and the horizontal scroll offset. Each test either starts a fresh game or seeds saved progress
 * with Steps.Progress and restarts, then opens the map with CampaignButton. The static helpers
 * look objects up by path every time they are read, so they reflect the scene as it is after the
 * latest tap or engine run. Popups raised from the map are closed with Steps.Back or their own
 * buttons before the next check.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests : GameTest
{
	/// <summary>
	/// Marker paths: each stage's clone sits under a parent named after the stage, and the third
	/// stage uses the boss prefab.
	/// </summary>
	const string L1 = "Level1/LevelNormal(Clone)", L2 = "Level2/LevelNormal(Clone)", L3 = "Level3/LevelBoss(Clone)", S1 = "Special1/LevelSpecial(Clone)";

	/// <summary>
	/// The x of the content's anchoredPosition is the map's scroll offset, asserted below as -200
	/// at stage 1 and -220 at stage 2.
	/// </summary>
	static float Scroll => Host.Find("Map/Scroll/Content").GetComponent<RectTransform>().anchoredPosition.x;
	static Vector3 Thumb => Host.Find("PlaneThumb").transform.position;
	/// <summary>
	/// Spots are the marker parents such as Level1, not the clones, and a match allows 0.01 world
	/// units of distance.
	/// </summary>
	static bool ThumbAt(string spot) => Vector3.Distance(Thumb, Host.Find(spot).transform.position) < 0.01f;
	/// <summary>
	/// A marker counts as locked exactly while it has a Lock child.
	/// </summary>
	static bool Locked(string marker) => Host.Find(marker + "/Lock") != null;
	/// <summary>
	/// Colours of every RawImage under Lines, in hierarchy order, one for each link between
	/// markers.
	/// </summary>
	static Color[] Lines => Host.Find("Map/Scroll/Content/Lines").GetComponentsInChildren<RawImage>().Select(l => l.color).ToArray();

	[Fact]
	public void MapShowsStagesAndOpensTheFirst()
	{
		StartGame();
		Assert.True(Host.Tap("CampaignButton"));
		// Each normal marker's levelText carries its stage number.
		Assert.Equal(new[] { "1", "2", "3" }, new[] { L1, L2, L3 }.Select(m => Host.Find(m + "/levelText").GetComponent<Text>().text));
		// On a fresh game only stage 1 is open, and the special marker is locked too.
		Assert.Equal(new[] { false, true, true, true }, new[] { L1, L2, L3, S1 }.Select(Locked));
		// Both lines stay grey while no stage has been passed.
		Assert.Equal(new[] { new Color(0.3f, 0.3f, 0.3f), new Color(0.3f, 0.3f, 0.3f) }, Lines);
		// Earned stars over the total possible.
		Assert.True(Steps.Has("0/9"));
		Assert.True(ThumbAt("Level1"));
		Assert.Equal(-200, Scroll); // the first marker's x, within 0..-(940-720)
		Assert.True(Host.Tap(L1));
		Assert.NotNull(Host.Find("Level/PlayButton"));
		Assert.True(Steps.Has("STAGE 1"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MarkersFollowSavedProgress()
	{
		// The star counts 3 and 1 seeded here are the ones read back from stages 1 and 2 below.
		Steps.Progress(2, 3, 1);
		Steps.Restart();
		Host.Tap("CampaignButton");
		Assert.Equal(new[] { false, false, false, false }, new[] { L1, L2, L3, S1 }.Select(Locked));
		Assert.Equal(3, Host.Find(L1).GetComponent<Level>().stars.Count(s => s.activeSelf));
		Assert.Equal(1, Host.Find(L2).GetComponent<Level>().stars.Count(s => s.activeSelf));
		// Once stages are passed, every line takes the same highlight colour.
		Assert.All(Lines, c => Assert.Equal(new Color(0, 210, 255), c));
		// 3 stars plus 1 star gives the 4 in "4/9".
		Assert.True(Steps.Has("4/9"));
	}

	[Fact]
	public void LockedStagesTellWhy()
	{
		StartGame();
		Host.Tap("CampaignButton");
		// Taps a locked marker, expects its message and no play button, then Back closes the popup
		// so the next check starts from the map again.
		void Check(string marker, string message)
		{
			Assert.True(Host.Tap(marker));
			Assert.True(Steps.Has(message), message);
			Assert.Null(Host.Find("Level/PlayButton"));
			Steps.Back();
		}
		Check(L2, "Complete previous stages first");
		Check(S1, "Pass stage 1 to unlock this stage"); // the stage whose pass opens it
		PlayerPrefsManager.playerMaxLevel = 2; // reached, but stage 2 needs 1 star and stage 3 needs 2
		// The message counts only the stars still missing for each stage.
		Check(L2, "Need 1 star more to unlock this stage");
		Check(L3, "Need 2 stars more to unlock this stage");
		// Tapping locked markers leaves the thumb on stage 1.
		Assert.True(ThumbAt("Level1"));
	}

	[Fact]
	public void SpecialStageKeepsThePlaneOnItsOwnMarker()
	{
		// Progress(1) is enough to open the special marker.
		Steps.Progress(1);
		Host.Tap("CampaignButton");
		Assert.True(Host.Tap(S1));
		Assert.True(ThumbAt("Special1"));
		Assert.True(Steps.Has("SPECIAL STAGE 1"));
		Assert.True(Host.Tap("Level/PlayButton"));
		Assert.True(Engine.RunUntil(() => Host.Scene == "MainPlay", 5));
		Steps.Restart(); // back on the map after the special stage
		Host.Tap("CampaignButton");
		// After a restart the map shows the thumb back on the special marker it last flew from.
		Assert.True(ThumbAt("Special1"));
		// A new unlock still pending then leaves it there too.
		PlayerPrefsManager.unlockNewLevel = true;
		Host.Tap("Map/CloseButton");
		Host.Tap("CampaignButton", 1.5f);
		Assert.True(ThumbAt("Special1"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void NewUnlockIsShownOnce()
	{
		Steps.Progress(1, 1);
		PlayerPrefsManager.unlockNewLevel = true; // as a won stage 1 leaves it
		Steps.Restart();
		Host.Tap("CampaignButton");
		// With an unlock pending, the map opens with the thumb in flight between the two markers,
		// checked with a margin of one unit on each side.
		float x = Thumb.x, from = Host.Find("Level1").transform.position.x, to = Host.Find("Level2").transform.position.x;
		Assert.InRange(x, from + 1, to - 1); // on its way from stage 1 to stage 2
		// One second later it has landed on stage 2 and the map has scrolled to -220.
		Engine.Run(1);
		Assert.True(ThumbAt("Level2"));
		Assert.Equal(-220, Scroll);
		Host.Tap("Map/CloseButton");
		// The pending unlock is shown only once, so reopening the map no longer animates.
		Host.Tap("CampaignButton", 1.5f);
		Assert.True(ThumbAt("Level1")); // the viewed stage again
		Assert.Equal(-200, Scroll);
	}

	[Fact]
	public void WinGiftOffersAnAdReward()
	{
		StartGame();
		// Opening the map resets winCount to 0 and spawns the WinGift.
		PlayerPrefsManager.winCount = 1;
		Host.Tap("CampaignButton");
		Assert.Equal(0, PlayerPrefsManager.winCount);
		Assert.True(Host.Tap("WinGift(Clone)", 2));
		Assert.True(Steps.Has("Watch an ad\nto receive the reward?"));
		int gold = PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Gold);
		Assert.True(Host.Tap("CustomButton"));
		Assert.True(Steps.Has("You got a gift"));
		Assert.True(Host.Tap("GiftPopup(Clone)/Panel/GetButton"));
		Assert.Equal(gold + 200, PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Gold)); // the first gift is from the first group
		Assert.Null(Host.Find("WinGift(Clone)"));
		PlayerPrefsManager.winCount = 1;
		Host.Tap("Map/CloseButton");
		Host.Tap("CampaignButton");
		Host.Tap("WinGift(Clone)", 2);
		// With ADS_NO_FILL set, the ad fails with a message, yet the gift is still removed and
		// receivedWinGift has counted both gifts.
		System.Environment.SetEnvironmentVariable("ADS_NO_FILL", "1");
		Assert.True(Host.Tap("CustomButton"));
		Assert.True(Steps.Has("No ad is available right now. Please try again later."));
		Assert.Null(Host.Find("WinGift(Clone)"));
		Assert.Equal(2, PlayerPrefsManager.receivedWinGift);
		Assert.Empty(Engine.Errors);
	}
}
