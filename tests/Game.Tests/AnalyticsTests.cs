/*
 * Checks what the game reports to the Firebase, Google Analytics and Facebook test doubles as the
 * player moves through the menus, loses in a row and buys a pack. Each test reads the logs the
 * doubles record and compares names and parameters. Param reads the newest event of a name, so a
 * later event with that name replaces the value it returns.
 */
using System.Linq;
using Facebook.Unity;
using Firebase.Analytics;
using UnityEngine;
using Xunit;

public class AnalyticsTests : GameTest
{
	/// <summary>
	/// Event names in the order they were logged, so repeats can be counted.
	/// </summary>
	static string[] Fir() => FirebaseAnalytics.LoggedEvents.Select(e => e.Name).ToArray();
	/// <summary>
	/// Takes the last event named ev and the first of its parameters named name; Last or First
	/// throws if either is missing, which fails the test.
	/// </summary>
	static object Param(string ev, string name) => FirebaseAnalytics.LoggedEvents.Last(e => e.Name == ev).Parameters.First(p => p.Name == name).Value;

	[Fact]
	public void ScreensFollowTheOpenScreensAndSettingsTapsAreLogged()
	{
		StartGame();
		Assert.Equal(new[] { "Splash", "Menu" }, GoogleAnalyticsV4.Screens);
		Host.Tap("SettingsButton");
		Assert.True(Host.Tap("MusicToggle"));
		Assert.Equal("Settings Screen", Param("tap_button", "button_screen"));
		// Facebook events wait for its init, which the menu invite does.
		Assert.Empty(FB.LoggedEvents);
		Host.Tap("InviteFriendsButton");
		Host.Tap("SoundToggle");
		// Four taps were made, but only the two toggles show up as tap_button events.
		Assert.Equal(2, Fir().Count(e => e == "tap_button"));
		// Facebook holds one event, the sound toggle's, because the music toggle was tapped before
		// the invite set Facebook up.
		Assert.Equal("tap_button", Assert.Single(FB.LoggedEvents).Name);
		Host.Tap("Settings/CloseButton");
		// Closing Settings adds Menu again as a new entry.
		Assert.Equal(new[] { "Splash", "Menu", "Settings", "Menu" }, GoogleAnalyticsV4.Screens);
	}

	[Fact]
	public void LosingStreakIsLoggedEveryThirdLoss()
	{
		var ga = GameAnalytics.Instance;
		// A count of 2 logs nothing and 3 logs the event.
		ga.LogLoseContinuous(2);
		Assert.Empty(Fir());
		ga.LogLoseContinuous(3);
		// Firebase parameters are compared as long, so the expected value is 3L; a boxed int 3
		// would not equal it.
		Assert.Equal(3L, Param("lose_contiuous", "lose_count"));
	}

	[Fact]
	public void PurchaseLogsPriceProgressAndPlaneLevels()
	{
		StartGame();
		FB.Init();
		Host.Tap("GoldButton");
		// Set before the tap so the store double pays; otherwise the pack is not paid and nothing
		// is logged.
		UnityEngine.Purchasing.IAPButton.IAPButtonStoreManager.TestPays = true;
		Assert.True(Host.Tap("gold_pack_1"));
		Assert.Equal(0.99, Param("ecommerce_purchase", "value"));
		Assert.Equal("USD", Param("ecommerce_purchase", "currency"));
		Assert.Equal(1L, Param("ecommerce_purchase", "max_level"));
		Assert.Equal(0L, Param("ecommerce_purchase", "plane_3"));
		var fb = FB.LoggedEvents.Single(e => e.Name == "fb_mobile_purchase");
		Assert.Equal("gold_pack_1", fb.Parameters["package_name"]);
		Assert.Empty(Engine.Errors);
	}
}
