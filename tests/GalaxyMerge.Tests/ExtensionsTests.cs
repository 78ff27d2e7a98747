/*
 * Checks the BigInteger display extensions against powers of ten, and the BigInteger-by-float
 * helpers against exact results.
 */
using System;
using System.Numerics;
using Xunit;

namespace GalaxyMerge.Tests
{
    [Collection("Game")]
    public class ExtensionsTests
    {
        // value = mantissa x 10^zeros
        [Theory]
        [InlineData("999", 0, "999", "999")]
        [InlineData("1", 3, "1K", "1,0K")]
        [InlineData("123456789", 0, "123,4M", "123,4M")]
        [InlineData("45", 8, "4,5B", "4,5B")]
        [InlineData("1", 12, "1T", "1,0T")]
        [InlineData("1", 15, "1aa", "1,0aa")]
        [InlineData("25", 92, "2,5AAA", "2,5AAA")]
        public void NumbersShowTheLeadingGroupOneCutDecimalAndTheGroupLetter(string mantissa, int zeros, string pretty, string fractured)
        {
            // For example, "45" with 8 zeros is 4,500,000,000, shown as "4,5B": the leading group,
            // one decimal cut off after the comma, and the group letter.
            var value = BigInteger.Parse(mantissa) * BigInteger.Pow(10, zeros);
            Assert.Equal("+" + pretty, value.ToPrettyString(true));
            Assert.Equal(pretty, value.ToPrettyString());
            Assert.Equal(pretty, value.ToPrettyFracturedString());
            // The fractured form always keeps one decimal, so 1000 shows as "1,0K" while the other
            // forms show "1K".
            Assert.Equal(fractured, value.ToFracturedPrettyString());
        }

        [Fact]
        public void BigIntegerByFloatKeepsThreeDecimals()
        {
            var big = 3 * BigInteger.Pow(10, 30);
            // 1000 × 1.2345 = 1234.5, and the result is truncated to 1234.
            Assert.Equal(1234, new BigInteger(1000).MultiplyByFloat(1.2345f));
            Assert.Equal(0, new BigInteger(5).MultiplyByFloat(0f));
            // 3·10^30 / 1.5 gives exactly 2·10^30, even though the value is far beyond the float
            // range.
            Assert.Equal(2 * BigInteger.Pow(10, 30), big.DivideByFloat(1.5f));
            Assert.Equal(7000, new BigInteger(7).DivideByFloat(0f));
            // 1/3 is compared to 0.333 at 5 decimal places.
            Assert.Equal(0.333, new BigInteger(1).DivideFloat(3), 5);
            Assert.Throws<DivideByZeroException>(() => BigInteger.One.DivideFloat(0));
        }
    }
}
