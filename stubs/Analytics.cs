// Stand-in for the Tenjin, GameAnalytics and Facebook SDKs: nothing is sent; each call is logged and kept in a public static list or count.
using System.Collections.Generic;
using System.Globalization;

public static class Tenjin
{
    // Test hooks, not in the SDK.
    public static int connects;          // Connect calls
    public static List<string> events;   // SendEvent calls, "name:value"
    public static List<string> transactions; // "productId:currencyCode:quantity:unitPrice:transactionId:receipt:signature"

    private static Dictionary<string, BaseTenjin> instances;

    // Set here rather than by initializers so that a test reset re-running this constructor sets
    // every field (the compiler drops initializers that only store default values).
    static Tenjin()
    {
        connects = 0;
        events = new List<string>();
        transactions = new List<string>();
        instances = new Dictionary<string, BaseTenjin>();
    }

    // One instance per API key.
    public static BaseTenjin getInstance(string apiKey)
    {
        BaseTenjin tenjin;
        if (!instances.TryGetValue(apiKey, out tenjin)) {
            tenjin = new BaseTenjin();
            instances[apiKey] = tenjin;
        }
        return tenjin;
    }
}

public class BaseTenjin
{
    public void Connect()
    {
        Tenjin.connects++;
        UnityEngine.Debug.Log("[Tenjin] connect");
    }

    public void SendEvent(string eventName, string eventValue)
    {
        string entry = eventName + ":" + eventValue;
        Tenjin.events.Add(entry);
        UnityEngine.Debug.Log("[Tenjin] " + entry);
    }

    public void Transaction(string productId, string currencyCode, int quantity, double unitPrice, string transactionId, string receipt, string signature)
    {
        string entry = productId + ":" + currencyCode + ":" + quantity + ":" + unitPrice.ToString(CultureInfo.InvariantCulture)
            + ":" + transactionId + ":" + receipt + ":" + signature;
        Tenjin.transactions.Add(entry);
        UnityEngine.Debug.Log("[Tenjin] transaction " + entry);
    }
}

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        // Test hooks, not in the SDK.
        public static int initializations;  // Initialize calls
        public static List<string> events;  // NewDesignEvent ids

        // Set here rather than by initializers; see Tenjin.
        static GameAnalytics()
        {
            initializations = 0;
            events = new List<string>();
        }

        public static void Initialize()
        {
            initializations++;
            UnityEngine.Debug.Log("[GameAnalytics] initialize");
        }

        public static void NewDesignEvent(string eventName)
        {
            events.Add(eventName);
            UnityEngine.Debug.Log("[GameAnalytics] " + eventName);
        }
    }
}

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result);

    public interface IAppLinkResult
    {
        string Url { get; }
    }

    public static class FB
    {
        private static bool initialized;

        // Test hook, not in the SDK: ActivateApp calls.
        public static int activations;

        // Set here rather than by initializers; see Tenjin.
        static FB()
        {
            initialized = false;
            activations = 0;
        }

        public static bool IsInitialized
        {
            get { return initialized; }
        }

        // Initializes at once and then calls onInitComplete, if given.
        public static void Init(InitDelegate onInitComplete = null)
        {
            initialized = true;
            UnityEngine.Debug.Log("[Facebook] init");
            if (onInitComplete != null)
                onInitComplete();
        }

        public static void ActivateApp()
        {
            activations++;
            UnityEngine.Debug.Log("[Facebook] activate app");
        }

        public static class Mobile
        {
            // Answers at once: this install came from no deferred app link.
            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback)
            {
                if (callback != null)
                    callback(new AppLinkResult());
            }
        }

        private class AppLinkResult : IAppLinkResult
        {
            public string Url
            {
                get { return string.Empty; }
            }
        }
    }
}
