/*
 * Checks the energy refill reminders scheduled through AndroidNotifications. Starting the game
 * cancels reminders already scheduled; spending energy below the max schedules reminder id 1 for
 * when energy will be full, counting 180 000 ms for each missing point from lastEnergyTime, while
 * adding energy schedules nothing. Now reads the synced clock that these delays are measured
 * against.
 */
using Area730.Notifications;
using UnityEngine;
using Xunit;

public class NotificationTests : GameTest
{
	static double Now => NetworkSync.Instance.currentTime;

	[Fact]
	public void StartClearsOldRemindersAndPlayingSchedulesFullEnergy()
	{
		AndroidNotifications.scheduleNotification(new NotificationBuilder(7, "old", "old").build());
		StartGame();
		Assert.Empty(AndroidNotifications.Scheduled);

		Assert.True(Host.Tap("CampaignButton"));
		Assert.True(Host.Tap("Level1/LevelNormal(Clone)"));
		Assert.True(Host.Tap("Level/PlayButton"));
		// Play spends one energy, leaving 19, so one point is missing and the reminder is due in
		// about 180 s.
		Assert.Equal(19, PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Energy));
		var n = Assert.Single(AndroidNotifications.Scheduled);
		Assert.Equal(1, n.id);
		Assert.Equal("Your energy is refilled! Let's play!", n.body);
		Assert.InRange(n.delay.TotalSeconds, 179, 180);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ReminderFollowsEachSpendAndGrantsScheduleNothing()
	{
		StartGame();
		PlayerPrefsManager.AddMoney(GameCurrencyType.Energy, 1, -1);
		double start = PlayerPrefsManager.lastEnergyTime;
		Engine.Run(2);
		// Spent below the max: three points are missing, counted from the running countdown.
		PlayerPrefsManager.AddMoney(GameCurrencyType.Energy, 2, -1);
		var n = Assert.Single(AndroidNotifications.Scheduled);
		// The countdown began at the first spend, 2 s earlier, so the delay is about 540 000 − 2
		// 000 ms.
		Assert.Equal(start + 3 * 180000 - Now, n.delay.TotalMilliseconds, 3);
		AndroidNotifications.cancelAll();
		// Granting energy schedules nothing.
		PlayerPrefsManager.AddMoney(GameCurrencyType.Energy, 1);
		Assert.Empty(AndroidNotifications.Scheduled);
	}

	// Energy left short of the max has its reminder pending again after a restart.
	[Fact]
	public void RestartKeepsTheFullEnergyReminder()
	{
		StartGame();
		PlayerPrefsManager.AddMoney(GameCurrencyType.Energy, 5, -1);
		double full = PlayerPrefsManager.lastEnergyTime + 5 * 180000;
		Steps.Restart();
		var n = Assert.Single(AndroidNotifications.Scheduled);
		Assert.Equal(1, n.id);
		Assert.InRange(n.delay.TotalMilliseconds - (full - Now), 0, 10000); // counted from the restart
	}
}
