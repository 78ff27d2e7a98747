// Stand-in for the SDK services' dashboards (not available here): each stand-in prints what it is given on one line
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

internal static class SdkLog
{
    public static void Print(string sdk, string what, IEnumerable<KeyValuePair<string, object>> values = null)
    {
        var pairs = values?.Select(p => p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)).ToList();
        var tail = pairs == null || pairs.Count == 0 ? "" : " {" + string.Join(", ", pairs) + "}";
        Console.WriteLine($"[{sdk}] {what}{tail}");
    }
}
