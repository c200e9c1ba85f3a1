/*
 * Shows the invite-friends reward ladder and the Facebook login state, and pays out the invite and
 * login rewards. On enable it counts the stored invited friends against each gift's threshold to
 * find how many tiers are unlocked. It then marks tiers already collected, highlights the last
 * unlocked tier, and switches between the login button and the collect/invite buttons depending on
 * login state. Collecting pays the next uncollected tier in order. Inviting merges the returned
 * recipient ids into the stored set and reruns the enable logic to refresh the view.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class InviteFBPanel : MonoBehaviour
{
    public Button collectButton;
    public MyButton loginButton;
    public Button inviteButton;
    public GameItem[] rewardItems;
    public Text[] countText;

    // Highlight on the next reward
    int maxReward;

    #region Private methods

    private void OnEnable()
    {
        Debug.LogError("invited " + PlayerPrefsManager.inviteFriends.Length);

        // Reset first because OnEnable is also rerun from InviteFriendsCallback, and a stale value
        // would survive otherwise.
        maxReward = 0;

        // Get max rewardable gift
        for (int i = 0; i < DataManager.Instance.inviteGifts.Length; i++)
        {
            InviteGift gift = DataManager.Instance.inviteGifts[i];

            // The last qualifying index wins. For example, thresholds 1, 3, 5 with 4 invited
            // friends: indices 0 and 1 qualify, so maxReward ends at 2.
            if (PlayerPrefsManager.inviteFriends.Length >= gift.inviteTotal)
            {
                // this is the max
                this.maxReward = i + 1;
            }
        }

        for (int i = 0; i < rewardItems.Length; i++)
        {
            // Set before the bounds check so reward items beyond the configured gift count still
            // get their collected state; receivedInviteReward of 2 marks items 0 and 1.
            rewardItems[i].isSelected = PlayerPrefsManager.receivedInviteReward > i;

            // if there is no reward gift
            if (i >= DataManager.Instance.inviteGifts.Length)
            {
                break;
            }

            // else update view for each reward icon
            InviteGift gift = DataManager.Instance.inviteGifts[i];
            rewardItems[i].mainText.text = gift.reward.value.ToString();
            // With maxReward 2 only item 1 is highlighted; with maxReward 0 none is.
            rewardItems[i].isHighlight = (i + 1) == maxReward;
            // Picks the plural by threshold: 1 gives "1 friend", 3 gives "3 friends".
            countText[i].text = gift.inviteTotal + (gift.inviteTotal >= 2 ? " friends" : " friend");
        }

        collectButton.interactable = CanCollect(); //check if player have received all the reward
        loginButton.leftImage.sprite = DataManager.Instance.currencySprites[DataManager.Instance.loginFBGift.type];
        loginButton.mainText.text = DataManager.Instance.loginFBGift.value.ToString();

        // Both checks are needed, because IsLoggedIn is only meaningful after the SDK has finished
        // initialising.
        if (FB.IsInitialized && FB.IsLoggedIn)
        {
            loginButton.gameObject.SetActive(false);
            collectButton.gameObject.SetActive(true);
            inviteButton.gameObject.SetActive(true);
        }
        else
        {
            // Init is only started here and not awaited, so the panel stays in login mode until
            // LoginFB succeeds.
            if (!FB.IsInitialized)
                FB.Init();

            loginButton.gameObject.SetActive(true);
            collectButton.gameObject.SetActive(false);
            inviteButton.gameObject.SetActive(false);
        }
    }

    // Call when collect button is clicked
    public void ReceiveInviteReward()
    {
        // receivedInviteReward is both the number of tiers collected and the index of the next
        // one, so tiers are paid strictly in order. The counter is incremented only after paying,
        // and the button is re-evaluated so it disables once the count reaches maxReward.
        rewardItems[PlayerPrefsManager.receivedInviteReward].isSelected = true;
        InviteGift gift = DataManager.Instance.inviteGifts[PlayerPrefsManager.receivedInviteReward];
        PlayerPrefsManager.AddMoney(gift.reward);
        PlayerPrefsManager.receivedInviteReward++;
        collectButton.interactable = CanCollect();
    }

    // If player have collected max invite reward then return false else return true
    public bool CanCollect()
    {
        return PlayerPrefsManager.receivedInviteReward < maxReward;
    }
    #endregion

    public void LoginFB()
    {
        // Login to Facebook
        FB.LogInWithReadPermissions(new List<string>() { "public_profile", "user_friends" }, result =>
        {
            // Mirrors the logged-in branch of OnEnable. The login gift is granted at most once,
            // guarded by the stored receivedLoginFBReward flag; later logins only show the popup.
            if (FB.IsLoggedIn)
            {
                // Hide login button
                this.loginButton.gameObject.SetActive(false);
                collectButton.gameObject.SetActive(true);
                inviteButton.gameObject.SetActive(true);

                if (!PlayerPrefsManager.receivedLoginFBReward)
                {
                    PlayerPrefsManager.receivedLoginFBReward = true;
                    PlayerPrefsManager.AddMoney(DataManager.Instance.loginFBGift);
                }
                else
                {
                    // Instantiate popup
                    InfoPopup popup = Instantiate(DataManager.Instance.infoPopupPrefab);
                    popup.Show(string.Empty, "You've received reward before", null, "GET");
                }
            }
        });
    }

    /// <summary>
    /// Passes the stored invitees in the exclude-ids position of AppRequest so they are not offered
    /// again, and routes the result to InviteFriendsCallback.
    /// </summary>
    public void InviteFBFriends()
    {
        // Invite friend
        FB.AppRequest("Come play this great game!", null, null, PlayerPrefsManager.inviteFriends, null, "custom_data", null, InviteFriendsCallback);
    }

    private void InviteFriendsCallback(IAppRequestResult result)
    {
        // Can't invite friend twice by default
        HashSet<string> friends = new HashSet<string>(PlayerPrefsManager.inviteFriends);
        // To is null when no request was sent, in which case the stored set is rewritten
        // unchanged. The HashSet drops repeats: stored {a, b} plus sent {b, c} gives {a, b, c}, a
        // count of 3.
        if (result.To != null)
        {
            friends.UnionWith(result.To);
        }
        PlayerPrefsManager.inviteFriends = friends.ToArray();
        // Reruns the enable logic so maxReward, highlights and the collect button reflect the new
        // invite count.
        OnEnable();
    }


}
