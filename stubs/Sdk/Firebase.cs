// Stand-in for Firebase Analytics (not available here): prints each event with its parameters
using System.Collections.Generic;
using System.Linq;

namespace Firebase.Analytics
{
    public class Parameter
    {
        /// <summary>
        /// This stub takes only string and long values, while the Firebase Parameter class also has
        /// a constructor for double values.
        /// </summary>
        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public Parameter(string parameterName, long parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        internal string Name { get; }
        internal object Value { get; }
    }

    public static class FirebaseAnalytics
    {
        public static string ParameterLevel => "level";

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            SdkLog.Print("Firebase", "event " + name, parameters.Select(p => new KeyValuePair<string, object>(p.Name, p.Value)));
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }
    }
}
