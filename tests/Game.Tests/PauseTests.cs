using System;
using System.IO;
using System.Linq;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PauseTests : BattleTest
{
	[Fact]
	public void PauseShowsTheStageAndSwitchesMusicAndSound()
	{
		Battle(0, 1);
		Assert.True(Host.Tap("PauseButton"));
		Assert.Equal(0, Time.timeScale);
		var texts = Host.Texts();
		Assert.Contains("STAGE 1", texts);
		Assert.Contains("NORMAL", texts);
		Assert.Contains(DataManager.Instance.gameLevels[0].missions[1].Description(), texts);
		Assert.True(Host.Find("MusicToggle").GetComponent<Toggle>().isOn);
		Assert.True(Host.Tap("MusicToggle"));
		Assert.True(PlayerPrefsManager.disableMusic);
		Assert.True(SoundManager.instance.musicSource.mute);
		Assert.True(Host.Tap("SoundToggle"));
		Assert.True(PlayerPrefsManager.disableSound);
		Assert.True(Host.Tap("ResumeButton"));
		Assert.Equal(1, Time.timeScale);
	}

	// The back key pauses too; quitting from the pause loses the stage with no rescue.
	[Fact]
	public void BackKeyPausesAndQuitLosesTheStage()
	{
		Battle(fire: false);
		Input.PressKey(KeyCode.Escape);
		Engine.Run(0.5f);
		Assert.True(Shown("Pause"));
		Assert.True(Host.Tap("QuitButton"));
		Assert.True(Ends("Lose", 10));
		Assert.False(Shown("Rescue"));
		var lost = FirebaseAnalytics.LoggedEvents.Single(e => e.Name == "lose_stage");
		Assert.Equal(1000L, lost.Parameters.Single(p => p.Name == "lose_position").Value);
	}

	[Fact]
	public void WonStageCanNoLongerPause()
	{
		Battle();
		Assert.True(Engine.RunUntil(() => Gc.gameEnded, 20));
		Assert.True(Host.Tap("PauseButton"));
		Assert.False(Shown("Pause"));
		Assert.True(Ends("Win"));
	}

	[Fact]
	public void SettingsSwitchMusicAndShareTheGame()
	{
		StartGame();
		Assert.True(Host.Tap("SettingsButton"));
		Assert.True(Host.Tap("MusicToggle"));
		Assert.True(PlayerPrefsManager.disableMusic);
		Assert.True(SoundManager.instance.musicSource.mute);
		var console = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		try { Assert.True(Host.Tap("ShareButton")); }
		finally { Console.SetOut(console); }
		Assert.Contains("local-user_1", log.ToString());
	}
}
