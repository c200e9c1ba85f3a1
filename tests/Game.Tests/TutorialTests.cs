/*
 * Walks the first-launch tutorial by real taps. After each tap it checks the step held by
 * TutController and saved in PlayerPrefs, and the pointer on the next button. Restarts over the
 * saved PlayerPrefs check that a saved step resumes, that the shadow panel comes back only on
 * steps that show something at start, and that buttons still do their own work mid-walk.
 */
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
	/// <summary>
	/// Suffix added to a button path to find the pointer spawned under it.
	/// </summary>
	const string Pointer = "/TutorialPointer(Clone)";
	static bool Shadow => Host.Find("TutController/obj_shadowPanel") != null;

	/// <summary>
	/// Requires the in-memory and saved steps to agree; a null target skips the pointer check for
	/// steps that show none.
	/// </summary>
	static void AtStep(int step, string target)
	{
		Assert.Equal(step, TutController.check_Step_tutorial);
		Assert.Equal(step, PlayerPrefs.GetInt("check_Step_tutorial"));
		if (target != null) Assert.True(Host.Find(target + Pointer) != null, "pointer on " + target + " at step " + step);
	}

	[Fact]
	public void FirstLaunchWalksFromDailyGiftToPlay()
	{
		StartGame();
		Assert.True(Shadow);
		AtStep(1, "DailyGiftButton");
		Host.Tap("CampaignButton"); // out of turn: no step
		AtStep(1, "DailyGiftButton");
		// Closes the map opened out of turn, so the walk starts from the menu.
		Host.Tap("Map/CloseButton");
		// Each pair is a tap and the pointer expected next. Pair i moves the step to i + 2, so the
		// ten taps end at step 11 with the pointer on PlayButton.
		var walk = new (string tap, string next)[] {
			("DailyGiftButton", "DailyGift/CollectButton"), ("DailyGift/CollectButton", "DailyGift/CloseButton"),
			("DailyGift/CloseButton", "CampaignButton"), ("CampaignButton", "Level1/LevelNormal(Clone)"),
			("Level1/LevelNormal(Clone)", "Level/Easy"), ("Level/Easy", "Level/SupportPreItem"),
			("Level/SupportPreItem", "Level/HealthPreItem"), ("Level/HealthPreItem", "Level/DamangePreItem"),
			("Level/DamangePreItem", "Level/SkillPreItem"), ("Level/SkillPreItem", "Level/PlayButton") };
		for (int i = 0; i < walk.Length; i++)
		{
			Assert.True(Host.Tap(walk[i].tap, 1.5f), walk[i].tap);
			AtStep(i + 2, walk[i].next);
		}
		Assert.True(Host.Tap("Level/PlayButton", 0));
		AtStep(12, null);
		// Play moves to step 12 and removes its pointer.
		Assert.Null(Host.Find("Level/PlayButton" + Pointer));
		Steps.Restart();
		AtStep(12, null); // restored, and only step 14 shows anything on a start
		Assert.False(Shadow);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SavedStepResumesWithTheUpgradeWalk()
	{
		StartGame();
		// Writes step 14 straight to PlayerPrefs; only the restart reads it back.
		PlayerPrefs.SetInt("check_Step_tutorial", 14);
		Steps.Restart();
		Assert.True(Shadow);
		// Opens the map so that step 14 can point at its close button.
		Host.Tap("CampaignButton");
		AtStep(14, "Map/CloseButton");
		Host.Tap("Map/CloseButton");
		AtStep(15, "PlaneShopButton");
		Host.Tap("PlaneShopButton");
		AtStep(16, "PlaneShop/UpgradeButton");
		Host.Tap("PlaneShop/UpgradeButton");
		AtStep(17, null);
		Assert.False(Shadow);
		Assert.Null(Host.Find("PlaneShop/UpgradeButton" + Pointer));
		Steps.Restart();
		AtStep(17, null);
		Assert.False(Shadow);
		Assert.Empty(Engine.Errors);
	}

	// Left mid-walk, a restart goes on from the saved step, and each button still does its own work.
	[Fact]
	public void RestartMidWalkGoesOnFromTheSavedStep()
	{
		StartGame();
		Assert.True(Host.Tap("DailyGiftButton"));
		Steps.Restart();
		Assert.True(Shadow);
		Assert.True(Host.Tap("DailyGiftButton"));
		AtStep(2, "DailyGift/CollectButton");
		Assert.True(Host.Tap("DailyGift/CollectButton"));
		Assert.NotNull(Host.Find("GiftPopup(Clone)/Panel"));
		AtStep(3, "DailyGift/CloseButton");
		// Sets the saved step to 5 so the restart resumes at the map tap.
		PlayerPrefs.SetInt("check_Step_tutorial", 5);
		Steps.Restart();
		Assert.True(Host.Tap("CampaignButton"));
		AtStep(5, "Level1/LevelNormal(Clone)");
		Assert.True(Host.Tap("Level1/LevelNormal(Clone)"));
		Assert.NotNull(Host.Find("Level"));
		AtStep(6, "Level/Easy");
		Assert.Empty(Engine.Errors);
	}
}
