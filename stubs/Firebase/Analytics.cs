// Stand-in for Firebase Analytics (Firebase.Analytics): events are kept in FirebaseAnalytics.LoggedEvents, nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        // Stand-in only: what was logged.
        public string Name { get; }
        public object Value { get; }

        public Parameter(string parameterName, long parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, double parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, string parameterValue) { Name = parameterName; Value = parameterValue; }
    }

    public static class FirebaseAnalytics
    {
        public const string EventAddPaymentInfo = "add_payment_info";
        public const string EventAddToCart = "add_to_cart";
        public const string EventAddToWishlist = "add_to_wishlist";
        public const string EventBeginCheckout = "begin_checkout";
        public const string EventEcommercePurchase = "ecommerce_purchase";
        public const string EventLevelUp = "level_up";
        public const string ParameterCurrency = "currency";
        public const string ParameterLevel = "level";
        public const string ParameterValue = "value";

        // Stand-in only.
        public static readonly List<(string Name, Parameter[] Parameters)> LoggedEvents = new List<(string, Parameter[])>();

        static FirebaseAnalytics()
        {
            Engine.Resetting += LoggedEvents.Clear;
        }

        /// <summary>
        /// Only the params-array overload exists here. Firebase also has LogEvent(name) and
        /// overloads taking one parameter name with a string, long, int or double value.
        /// </summary>
        public static void LogEvent(string name, params Parameter[] parameters) => LoggedEvents.Add((name, parameters));
    }
}
