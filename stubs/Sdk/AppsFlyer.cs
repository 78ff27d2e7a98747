// Stand-in for the AppsFlyer SDK (not available here): prints the start and each event with its values
using System.Collections.Generic;
using System.Linq;

namespace AppsFlyerSDK
{
    public static class AppsFlyer
    {
        public static void initSDK(string devKey, string appId)
        {
            SdkLog.Print("AppsFlyer", "init app " + appId);
        }

        public static void startSDK()
        {
            SdkLog.Print("AppsFlyer", "start");
        }

        public static void sendEvent(string eventName, Dictionary<string, string> eventValues)
        {
            SdkLog.Print("AppsFlyer", "event " + eventName, eventValues?.Select(p => new KeyValuePair<string, object>(p.Key, p.Value)));
        }
    }
}
