// The print helper that the SDK stand-ins share: one console line per call, the SDK's name, what it was given and its values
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
