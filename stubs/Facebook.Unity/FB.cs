// Stand-in for the Facebook SDK (Facebook.Unity): sign-in without network. Init and login complete at once, the
// invite dialog returns the friends in FB.PickedFriends, app events are kept in FB.LoggedEvents.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        bool Cancelled { get; }
        string Error { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IAppRequestResult : IResult
    {
        IEnumerable<string> To { get; }
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    class Result : ILoginResult, IAppRequestResult, IShareResult
    {
        public bool Cancelled { get; set; }
        public string Error { get; set; }
        public IEnumerable<string> To { get; set; }
        public string PostId { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public IEnumerable<string> Permissions { get; internal set; }
        public string UserId { get; internal set; }
    }

    public static class AppEventName
    {
        public const string AchievedLevel = "fb_mobile_level_achieved";
        public const string AddedPaymentInfo = "fb_mobile_add_payment_info";
        public const string AddedToCart = "fb_mobile_add_to_cart";
        public const string AddedToWishlist = "fb_mobile_add_to_wishlist";
        public const string InitiatedCheckout = "fb_mobile_initiated_checkout";
    }

    public static class AppEventParameterName
    {
        public const string Level = "fb_level";
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        // Stand-in only: the friends the invite dialog returns as picked; the app events and purchases logged.
        public static readonly List<string> PickedFriends = new List<string>();
        public static readonly List<(string Name, float? Value, string Currency, Dictionary<string, object> Parameters)> LoggedEvents =
            new List<(string, float?, string, Dictionary<string, object>)>();

        static int posts;

        static FB()
        {
            Engine.Resetting += () =>
            {
                IsInitialized = IsLoggedIn = false;
                AccessToken.CurrentAccessToken = null;
                PickedFriends.Clear();
                LoggedEvents.Clear();
                posts = 0;
            };
        }

        /// <summary>
        /// onHideUnity is never called and authResponse is ignored. The Facebook SDK calls
        /// onHideUnity when its views hide or show the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            // Every requested permission is granted, and the result is never cancelled or failed,
            // whereas with the real SDK the user can decline or cancel.
            IsLoggedIn = true;
            AccessToken.CurrentAccessToken = new AccessToken
            {
                Permissions = (permissions ?? Enumerable.Empty<string>()).ToList(),
                UserId = "local-user"
            };
            callback?.Invoke(new Result());
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            // The message, to, filters, data and title arguments are ignored. The result is
            // PickedFriends minus excludeIds, capped at maxRecipients.
            List<string> picked = PickedFriends.Except(excludeIds ?? Enumerable.Empty<string>()).Take(maxRecipients ?? int.MaxValue).ToList();
            // Picking nobody is closing the dialog.
            callback?.Invoke(picked.Count == 0 ? new Result { Cancelled = true } : new Result { To = picked });
        }

        public static void ShareLink(System.Uri contentURL = null, string contentTitle = "", string contentDescription = "",
            System.Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            callback?.Invoke(new Result { PostId = "local-user_" + ++posts });
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            LoggedEvents.Add((logEvent, valueToSum, null, parameters));
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            LoggedEvents.Add(("fb_mobile_purchase", logPurchase, currency, parameters));
        }
    }
}
