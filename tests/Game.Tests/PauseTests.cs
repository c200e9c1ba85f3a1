/*
 * Covers the battle pause panel, the back key during battle, pausing after a win, and the menu's
 * settings panel. Pausing sets Time.timeScale to 0 and resuming back to 1; the music and sound
 * toggles write disableMusic and disableSound, and turning music off mutes the music source. A won
 * stage ignores the pause button and keeps the win screen.
 */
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
		// The pause text must include the description of mission 1 of the first stage, the one
		// asked for by Battle(0, 1).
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

	// The back key pauses, and closes the pause again.
	[Fact]
	public void BackKeyPausesAndResumes()
	{
		Battle(fire: false);
		Steps.Back();
		Assert.True(Shown("Pause"));
		Assert.Equal(0, Time.timeScale);
		Steps.Back();
		Assert.False(Shown("Pause"));
		Assert.Equal(1, Time.timeScale);
		// The back key in battle only toggles the pause and raises no quit popup.
		Assert.Null(Host.Find("InfoPopup(Clone)"));
	}

	[Fact]
	public void WonStageCanNoLongerPause()
	{
		Battle();
		// Waits up to 20 seconds for the battle to end before trying to pause.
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
		Assert.True(Host.Tap("ShareButton"));
		Assert.Empty(Engine.Errors);
	}
}
