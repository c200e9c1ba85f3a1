/*
 * Tests the Facebook invite panel against the SDK double. PickedFriends are the friends the next
 * invite dialog returns. The saved list of invited friends decides which reward tiers can be
 * collected, in order. The login reward is paid only once, including across sessions.
 */
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class FacebookTests : GameTest
{
	static int Money(GameCurrencyType t) => PlayerPrefsManager.GetMoneyWithType(t);
	static bool Shown(string path) => Host.Find(path) != null;

	static void OpenInvite()
	{
		StartGame();
		Assert.True(Host.Tap("Menu/InviteButton"));
	}

	[Fact]
	public void LoginRewardIsPaidOnceThenInvitesUnlockTiersInOrder()
	{
		OpenInvite();
		// The invite button stays hidden until the player logs in.
		Assert.False(Shown("Invite/InviteButton"));
		int diamonds = Money(GameCurrencyType.Diamond);
		Assert.True(Host.Tap("Invite/LoginButton"));
		Assert.Equal(diamonds + 10, Money(GameCurrencyType.Diamond));
		Assert.False(Shown("Invite/LoginButton"));
		// Nothing can be collected before anyone is invited.
		Assert.False(Host.Tap("Invite/CollectButton"));

		FB.PickedFriends.Add("a");
		int gold = Money(GameCurrencyType.Gold);
		Assert.True(Host.Tap("Invite/InviteButton"));
		Assert.True(Host.Tap("Invite/CollectButton"));
		// The first tier, reached with one friend, pays 200 gold.
		Assert.Equal(gold + 200, Money(GameCurrencyType.Gold));
		Assert.False(Host.Tap("Invite/CollectButton"));

		// "a" is excluded from the dialog: b and c make three friends, the second tier.
		FB.PickedFriends.AddRange(new[] { "b", "c" });
		Assert.True(Host.Tap("Invite/InviteButton"));
		Assert.Equal(new[] { "a", "b", "c" }, PlayerPrefsManager.inviteFriends.OrderBy(f => f));
		// Only the highest tier reached is highlighted.
		Assert.Equal(new[] { false, true, false }, Host.Find("Invite").GetComponent<InviteFBPanel>().rewardItems.Select(i => i.isHighlight));
		Assert.True(Host.Tap("Invite/CollectButton"));
		Assert.Equal(diamonds + 15, Money(GameCurrencyType.Diamond));
		Assert.False(Host.Tap("Invite/CollectButton"));
		// Counts the collected tiers: two.
		Assert.Equal(2, PlayerPrefsManager.receivedInviteReward);

		// A later session: logging in again shows a popup and pays nothing.
		Engine.Reset();
		OpenInvite();
		Assert.True(Host.Tap("Invite/LoginButton"));
		Assert.Equal(diamonds + 15, Money(GameCurrencyType.Diamond));
		Assert.Contains("You've received reward before", Host.Texts());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ClosedDialogAddsNobodyAndAFriendCountsOnce()
	{
		OpenInvite();
		Host.Tap("Invite/LoginButton");
		Assert.True(Host.Tap("Invite/InviteButton"));
		// A dialog that returns no friends adds nobody.
		Assert.Empty(PlayerPrefsManager.inviteFriends);
		PlayerPrefsManager.inviteFriends = new[] { "a" };
		FB.PickedFriends.AddRange(new[] { "b", "b" });
		Assert.True(Host.Tap("Invite/InviteButton"));
		// "a" plus a single "b": duplicates count once.
		Assert.Equal(2, PlayerPrefsManager.inviteFriends.Length);
		Assert.True(Host.Tap("Invite/CollectButton"));
		// Two friends reach only the first tier, so a second collect is refused.
		Assert.False(Host.Tap("Invite/CollectButton"));
	}

	[Fact]
	public void MenuInviteInitialisesAndLogsInWithFriendsPermission()
	{
		StartGame();
		Host.Tap("SettingsButton");
		Assert.True(Host.Tap("InviteFriendsButton"));
		Assert.True(FB.IsInitialized && FB.IsLoggedIn);
		// Logging in from the menu asks for the friends permission.
		Assert.Contains("user_friends", AccessToken.CurrentAccessToken.Permissions);
		Assert.Empty(Engine.Errors);
	}
}
