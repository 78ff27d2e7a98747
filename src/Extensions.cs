/*
 * Static extension helpers. BigInteger values are turned into short strings with a letter suffix
 * per three digits, and results are cached in two static dictionaries. The file also remaps floats
 * between ranges, shuffles arrays and lists in place, edits colour alpha, multiplies and divides
 * BigIntegers by floats at fixed precision, and turns 2D vectors into angles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BigInteger = System.Numerics.BigInteger;
using UnityEngine;
using UnityEngine.UI;

public static class Extensions {
    /// <summary>
    /// Linear mapping of value from [from1, to1] onto [from2, to2], for example 5 in [0, 10] to [0,
    /// 100] gives 50. Values outside the first range land outside the second, and from1 equal to
    /// to1 divides by zero, giving infinity or NaN.
    /// </summary>
    public static float Remap(this float value, float from1, float to1, float from2, float to2) {
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }


    public static float Remap(this int value, float from1, float to1, float from2, float to2) {
        return Remap((float) value, from1, to1, from2, to2);
    }


    /// <summary>
    /// Takes the count of three-digit groups. One group gets no suffix; 2 to 5 get K, M, B and T.
    /// From 6 on it uses a doubled lowercase letter, so 6 gives "aa" and 31 gives "zz". At 32 the
    /// character passes 'z', so it restarts at 'A' tripled and 32 gives "AAA".
    /// </summary>
    private static string GetStringModifier(int numberOfThousands) {
        var modifier = "";
        switch (numberOfThousands) {
            case 1:
                break;

            case 2:
                modifier = "K";
                break;

            case 3:
                modifier = "M";
                break;

            case 4:
                modifier = "B";
                break;

            case 5:
                modifier = "T";
                break;

            default:
                var c = Convert.ToChar('a' + (numberOfThousands - 6));

                if (c > 'z')
                {
                    c = Convert.ToChar('A' + (numberOfThousands - 32));
                    modifier = DuplicateSymbol(c, 3);
                } else {
                    modifier = DuplicateSymbol(c, 2);
                }

                break;
        }

        return modifier;
    }


    /// <summary>
    /// Builds the symbol repeated numberOfTimes; zero or fewer gives an empty string.
    /// </summary>
    private static string DuplicateSymbol(char symbol, int numberOfTimes) {
        var strAdditional = string.Empty;

        for (var i = 0; i < numberOfTimes; i++) {
            strAdditional = string.Format("{0}{1}", strAdditional, symbol);
        }

        return strAdditional;
    }

    private const int MAX_CACHED = 10000;

    /// <summary>
    /// Emptied when it holds MAX_CACHED entries. 100 is only the initial capacity.
    /// </summary>
    private static readonly Dictionary<BigInteger, string> CachedBigIntegers = new Dictionary<BigInteger, string>(100);

    /// <summary>
    /// Separate cache for ToFracturedPrettyString, since its output for the same value can differ
    /// from ToPrettyString.
    /// </summary>
    private static readonly Dictionary<BigInteger, string> CachedFracturedBigIntegers = new Dictionary<BigInteger, string>(100);


    /// <summary>
    /// Same steps as ToPrettyString and the same CachedBigIntegers dictionary, so the two methods
    /// share cached results.
    /// </summary>
    public static string ToPrettyFracturedString(this BigInteger value, bool addPlus = false) {
        if (!addPlus && CachedBigIntegers.ContainsKey(value)) {
            return CachedBigIntegers[value];
        }

        // The cap is checked only when a new value is about to be added, so a cache hit never
        // clears it.
        if (CachedBigIntegers.Count >= MAX_CACHED) {
            CachedBigIntegers.Clear();
        }

        var str = value.ToString();
        var strLen = str.Length;

        // Up to three digits are printed unchanged.
        if (strLen < 4) {
            if (!addPlus) {
                CachedBigIntegers.Add(value, str);
            }

            return addPlus ? "+" + str : str;
        }

        // idx is the length of the leading digit group, from 1 to 3. For 1234567 the length is 7,
        // so idx is 1 and there are ceil(7 / 3) = 3 groups, giving "1,2M".
        var idx = strLen % 3;
        if (idx == 0) {
            idx = 3;
        }

        var thousandsCount = Mathf.CeilToInt(strLen / 3f);
        var first          = str.Substring(0, idx);
        // Only the next digit is kept and the rest are dropped without rounding, so 1999 gives
        // "1,9K". A zero digit is left off, so 1000 gives "1K".
        var second         = str.Substring(idx, 1);
        var firstDecimal   = int.Parse(second);

        string st;
        if (addPlus) {
            st = firstDecimal == 0 ? "+" + first + GetStringModifier(thousandsCount) : "+" + first + "," + second + GetStringModifier(thousandsCount);
        } else {
            st = firstDecimal == 0 ? first + GetStringModifier(thousandsCount) : first + "," + second + GetStringModifier(thousandsCount);
        }

        // Strings with a plus sign are never cached, so cached entries are always unsigned.
        if (!addPlus) {
            CachedBigIntegers.Add(value, st);
        }

        return st;
    }


    /// <summary>
    /// Cache lookups are skipped when addPlus is set, because cached strings carry no plus sign.
    /// </summary>
    public static string ToPrettyString(this BigInteger value, bool addPlus = false) {
        if (!addPlus && CachedBigIntegers.ContainsKey(value)) {
            return CachedBigIntegers[value];
        }

        if (CachedBigIntegers.Count >= MAX_CACHED) {
            CachedBigIntegers.Clear();
        }

        var str = value.ToString();
        var strLen = str.Length;

        if (strLen < 4) {
            if (!addPlus) {
                CachedBigIntegers.Add(value, str);
            }

            return addPlus ? "+" + str : str;
        }

        var idx = strLen % 3;
        if (idx == 0) {
            idx = 3;
        }

        var thousandsCount = Mathf.CeilToInt(strLen / 3f);
        var first          = str.Substring(0, idx);
        var second         = str.Substring(idx, 1);
        var firstDecimal   = int.Parse(second);

        string st;
        if (addPlus) {
            st = firstDecimal == 0 ? "+" + first + GetStringModifier(thousandsCount) : "+" + first + "," + second + GetStringModifier(thousandsCount);
        } else {
            st = firstDecimal == 0 ? first + GetStringModifier(thousandsCount) : first + "," + second + GetStringModifier(thousandsCount);
        }

        if (!addPlus) {
            CachedBigIntegers.Add(value, st);
        }

        return st;
    }


    public static string ToFracturedPrettyString(this BigInteger value) {
        if (CachedFracturedBigIntegers.ContainsKey(value)) {
            return CachedFracturedBigIntegers[value];
        }

        if (CachedFracturedBigIntegers.Count >= MAX_CACHED) {
            CachedFracturedBigIntegers.Clear();
        }

        var str    = value.ToString();
        var strLen = str.Length;

        if (strLen < 4) {
            CachedFracturedBigIntegers.Add(value, str);
            return str;
        }

        var idx = strLen % 3;
        if (idx == 0) {
            idx = 3;
        }

        var thousandsCount = Mathf.CeilToInt(strLen / 3f);
        var first          = str.Substring(0, idx);
        var second         = str.Substring(idx, 1);
        var firstDecimal   = int.Parse(second);

        // Differs from ToPrettyString only here: a zero next digit is kept as ",0", so 1000 gives
        // "1,0K".
        var st = firstDecimal == 0 ? first + ",0" + GetStringModifier(thousandsCount) : first + "," + second + GetStringModifier(thousandsCount);
        CachedFracturedBigIntegers.Add(value, st);
        return st;
    }


    /// <summary>
    /// Fisher-Yates: each item swaps with a random one at or before it, so every order is equally likely.
    /// </summary>
    public static void Shuffle<T>(this T[] array) {
        for (var i = array.Length - 1; i > 0; i--) {
            var j = UnityEngine.Random.Range(0, i + 1);
            (array[i], array[j]) = (array[j], array[i]);
        }
    }


    /// <summary>
    /// The same in-place shuffle as the array overload. UnityEngine.Random.Range with ints excludes
    /// the upper bound, so j runs from 0 to i.
    /// </summary>
    public static void Shuffle<T>(this List<T> list) {
        for (var i = list.Count - 1; i > 0; i--) {
            var j = UnityEngine.Random.Range(0, i + 1);
            (list[i], list[j]) = (list[j], list[i]);
        }
    }


    /// <summary>
    /// Color is a struct, so the caller's value is unchanged and the edited copy is returned.
    /// </summary>
    public static Color SetAlpha(this Color c, float a) {
        c.a = a;
        return c;
    }


    /// <summary>
    /// The result is not clamped, so alpha can leave the 0 to 1 range.
    /// </summary>
    public static Color AddAlpha(this Color c, float delta) {
        c.a += delta;
        return c;
    }


    /// <summary>
    /// An empty list gives default(T) rather than throwing; otherwise any index from 0 to Count - 1
    /// can be picked.
    /// </summary>
    public static T Random<T>(this IList<T> list) {
        if (list.Count == 0) {
            return default(T);
        }

        return list[UnityEngine.Random.Range(0, list.Count)];
    }


    /// <summary>
    /// The float is scaled to an integer first: 1000 times 1.5 becomes 1000 * 1500 / 1000 = 1500.
    /// Digits beyond the precision are truncated, so a value below 0.001 at the default precision
    /// gives 0.
    /// </summary>
    public static BigInteger MultiplyByFloat(this BigInteger bigInt, float value, int precision = 1000) {
        if (value == 0f) {
            return 0;
        }

        bigInt *= (int) (value * precision);
        return bigInt / precision;
    }


    /// <summary>
    /// Example: 1000 divided by 2.5 becomes 1,000,000 / 2500 = 400. A divisor that scales to 0 is
    /// replaced by 1, so the result becomes bigInt * precision.
    /// </summary>
    public static BigInteger DivideByFloat(this BigInteger bigInt, float value, int precision = 1000) {
        var nominator   = bigInt * precision;
        var denominator = new BigInteger(value * precision);
        if (denominator == 0) {
            denominator = 1;
        }

        return nominator / denominator;
    }


    /// <summary>
    /// Degrees measured with straight up as 0: (0, 1) gives 0 and (1, 0) gives -90.
    /// </summary>
    public static float ToAngle2D(this Vector2 v) {
        return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg - 90f;
    }


    /// <summary>
    /// Uses only x and y; z has no effect.
    /// </summary>
    public static float ToAngle2D(this Vector3 v) {
        return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg - 90f;
    }


    /// <summary>
    /// Example: 1 divided by 3 becomes 1000 / 3 = 333, then 0.333. Digits beyond the precision are
    /// truncated, and b equal to zero makes BigInteger.Divide throw DivideByZeroException.
    /// </summary>
    public static float DivideFloat(this BigInteger a, BigInteger b, int precision = 1000) {
        return (float) BigInteger.Divide(a * precision, b) / precision;
    }


    /// <summary>
    /// Image.color returns a copy, so the edited colour has to be assigned back.
    /// </summary>
    public static void SetAlpha(this Image img, float alpha) {
        img.color = img.color.SetAlpha(alpha);
    }
}
