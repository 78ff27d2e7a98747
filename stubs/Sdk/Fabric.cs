// Stand-in for Fabric Answers (not available here): prints each custom event with its attributes
using System.Collections.Generic;

namespace Fabric.Answers
{
    public static class Answers
    {
        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
        {
            SdkLog.Print("Fabric", "event " + eventName, customAttributes);
        }
    }
}
