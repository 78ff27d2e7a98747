// Stand-in for the Facebook SDK (not available here): initialises at once and prints each app event
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            SdkLog.Print("Facebook", "init");
            // This stub runs the callback before Init returns, whereas the Facebook SDK calls it
            // only once its asynchronous initialisation has finished.
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            SdkLog.Print("Facebook", "activate app");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            SdkLog.Print("Facebook", "event " + logEvent + (valueToSum.HasValue ? " value " + valueToSum.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) : ""), parameters);
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            SdkLog.Print("Facebook", "purchase " + logPurchase.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + currency, parameters);
        }
    }
}
