/*
 * Drives the main menu. Start opens the screen stored as the quick-view target without animation
 * and builds the displayed player ship. From then on the ship is rebuilt whenever the
 * plane-changed event fires; Awake registers that listener and OnDestroy removes it. The Facebook
 * invite flow chains init, login and app request, entering at whichever step the current SDK state
 * requires. The rest of the class handles purchase callbacks, routes unhandled purchases to shop
 * buttons by product id, and handles rating, the leaderboard and the back-button quit prompt.
 */
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class MenuSceneController : SceneController
{
    // Cac panel dieu khien ben trong Screen Menu
    public UIController planeShopCanvas;
    public UIController allItemShopCanvas;
    public AllItemShopController allItemShopController;
    public UIController mapCanvas;
    public UIController rankCanvas;

    // Menu's player plane transform
    public Transform playerPlane;

    // Use to can IAP buttons receive purchase message.
    IAPButton[] buttons;

    /// <summary>
    /// The shop's IAP buttons are collected once here, including inactive ones is not requested, so
    /// OnUnhandledIAP searches only the buttons found at this point.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Subscribe IAPManager
        buttons = allItemShopCanvas.gameObject.GetComponentsInChildren<IAPButton>();
        var storeManager = IAPButton.IAPButtonStoreManager.Instance;

        // Register for event when change airplane
        EventDispatcher.Instance.RegisterListener(EventID.OnPlayerPlaneChanged, DisplayPlayerPlane);
    }

    private void Start()
    {
        // Not animated, so the stored screen appears at once on scene load. The direct
        // DisplayPlayerPlane call builds the first ship because no change event has fired yet.
        QuickGoToScreen(PlayerPrefsManager.quickViewScreen, false);
        DisplayPlayerPlane(null);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unregisters so the dispatcher no longer calls DisplayPlayerPlane on this destroyed
        // controller.
        EventDispatcher.Instance.RemoveListener(EventID.OnPlayerPlaneChanged, DisplayPlayerPlane);
    }

    /// <summary>
    /// The animated path uses Show; the direct path activates the canvas and invokes onShow by hand
    /// so the screen's show handlers still run. The three shop cases share one canvas and differ
    /// only in the tab selected afterwards; unlisted values do nothing.
    /// </summary>
    public override void QuickGoToScreen(QuickViewScreen screen, bool animated)
    {
        switch (screen)
        {
            case QuickViewScreen.PlaneShop:
                if (animated)
                {
                    planeShopCanvas.Show();
                }
                else
                {
                    planeShopCanvas.gameObject.SetActive(true);
                    planeShopCanvas.onShow.Invoke();
                }
                break;
            case QuickViewScreen.GoldShop:
                if (animated)
                {
                    allItemShopCanvas.Show();
                }
                else
                {
                    allItemShopCanvas.gameObject.SetActive(true);
                    allItemShopCanvas.onShow.Invoke();
                }
                // The tab is chosen after the canvas is shown, whichever path was taken.
                allItemShopController.SelectTab((int)AllItemTab.Gold);
                break;
            case QuickViewScreen.DiamondShop:
                if (animated)
                {
                    allItemShopCanvas.Show();
                }
                else
                {
                    allItemShopCanvas.gameObject.SetActive(true);
                    allItemShopCanvas.onShow.Invoke();
                }
                allItemShopController.SelectTab((int)AllItemTab.Diamond);
                break;
            case QuickViewScreen.EnergyShop:
                if (animated)
                {
                    allItemShopCanvas.Show();
                }
                else
                {
                    allItemShopCanvas.gameObject.SetActive(true);
                    allItemShopCanvas.onShow.Invoke();
                }
                allItemShopController.SelectTab((int)AllItemTab.Energy);
                break;
            case QuickViewScreen.Rank:
                if (animated)
                {
                    rankCanvas.Show();
                }
                else
                {
                    rankCanvas.gameObject.SetActive(true);
                    rankCanvas.onShow.Invoke();
                }
                break;
            case QuickViewScreen.Map:
                if (animated)
                {
                    mapCanvas.Show();
                }
                else
                {
                    mapCanvas.gameObject.SetActive(true);
                    mapCanvas.onShow.Invoke();
                }
                break;
            default:
                break;
        }
    }

    #region Actions in menu

    // Invite friend function
    public void InviteFacebookFriends()
    {
        // Already logged in goes straight to the request. Initialised but logged out goes to
        // login. Otherwise the flow starts with Init, and OnInitComplete continues from there.
        if (FB.IsInitialized && FB.IsLoggedIn)
        {
            CallApiInvite();
            return;
        }

        if (FB.IsInitialized)
        {
            CallFBLogin();
        }
        else
        {
            // The callback runs once init finishes, so the login check happens only when the SDK
            // can answer it.
            FB.Init(OnInitComplete);
        }
    }

    private void OnInitComplete()
    {
        //login Facebook
        if (!FB.IsLoggedIn)
        {
            CallFBLogin();
        }
        else
        {
            //invite
            CallApiInvite();
        }
    }

    private void CallFBLogin()
    {
        var perms = new List<string>() { "public_profile", "user_friends" };
        FB.LogInWithReadPermissions(perms, AuthCallback);
    }

    private void AuthCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            Facebook.Unity.AccessToken token = Facebook.Unity.AccessToken.CurrentAccessToken;
            // The granted permissions are only logged; the request is sent whatever they are.
            foreach (string perm in token.Permissions)
            {
                Debug.Log(perm);
            }

            CallApiInvite();
        }
        else
        {
            Debug.Log("Login failed: " + result.Error);
        }
    }

    //invite friends
    private void CallApiInvite()
    {
        // Invite friend
        FB.AppRequest("Come play this great game!", null, null, null, null, null, null, null);
    }

    // Call back when buy the starter pack
    public void BuyStarterPack(Product product)
    {
        // Reward player with gold and energy.
        PlayerPrefsManager.AddMoney(GameCurrencyType.Gold, 10000);
        // Together with the gold grant above, the starter pack gives 10000 gold and 20 energy,
        // without any check of the product passed in.
        PlayerPrefsManager.AddMoney(GameCurrencyType.Energy, 20);
    }

    /// <summary>
    /// Sets the stored no-ad flag, then logs the purchase with the localized price, currency code
    /// and product id from the store metadata.
    /// </summary>
    public void BuyNoAdPack(Product product)
    {
        PlayerPrefsManager.noAd = true;
        GameAnalytics.Instance.LogPurchase(product.metadata.localizedPrice, product.metadata.isoCurrencyCode, product.definition.id);
    }

    public void BuyFail(Product product, PurchaseFailureReason fail)
    {
        // Only a duplicate transaction produces a popup; every other failure reason returns
        // without feedback.
        if (fail == PurchaseFailureReason.DuplicateTransaction)
        {
            // Instantiate popup
            InfoPopup popup = Instantiate(DataManager.Instance.infoPopupPrefab);
            popup.Show(string.Empty, "You have purchased this product or this one is not available.", null, "GET");
        }
    }

    protected override void OnPhysicalBackClicked()
    {
        base.OnPhysicalBackClicked();

        // Instantiate popup
        InfoPopup popup = Instantiate(DataManager.Instance.infoPopupPrefab);
        // The base handler runs first; the process is killed only if the player confirms with YES.
        popup.Show(string.Empty, "Are you sure you want to quit?", delegate
        {
            // Quit the game
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }, "YES");
    }

    /// <summary>
    /// Opens the store page for the game through the platform's URL handler.
    /// </summary>
    public void Rate()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.spaceshooter");
    }

    public void ShowLeaderBoardDefaultUI()
    {
        LeaderboardManager.Instance.ShowUI();
    }
    #endregion

    /// <summary>
    /// Every shop button whose product id matches gets its onPurchaseComplete invoked, so a
    /// purchase with no active handler is still delivered.
    /// </summary>
    public void OnUnhandledIAP(Product p)
    {
        //Check all buttons for values 
        foreach (var button in buttons)
        {
            if (button.productId == p.definition.id)
            {
                button.onPurchaseComplete.Invoke(p);
            }
        }
    }

    // Display for the player ship
    private void DisplayPlayerPlane(object param)
    {
        // Remove current ship
        foreach (Transform child in playerPlane.transform)
        {
            // Destroy is deferred to the end of the frame, so the old ship stays a child briefly
            // while the new one is added.
            Destroy(child.gameObject);
        }

        // Instantiate new ship
        Player ship = Instantiate(DataManager.Instance.playerPlanes[PlayerPrefsManager.selectedAirplane].planePrefab);

        // Set up planeshot order and animation.
        MeshRenderer mr = ship.GetComponentInChildren<MeshRenderer>();
        // Layer "Default" with order 1 draws the ship's mesh above order-0 renderers in that
        // layer.
        if (mr != null)
        {
            mr.sortingLayerName = "Default";
            mr.sortingOrder = 1;
        }

        // Set parent
        ship.transform.SetParent(playerPlane, false);

        // throw event to plane animation listener
        if (ship.animator != null)
        {
            // Sets the "present" animator flag on the new ship.
            ship.animator.SetBool("present", true);
        }
    }
}
