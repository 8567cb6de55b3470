/*
 * Checks the WbAESLibrary helpers: how AesTool formats passwords and handles text it cannot
 * decrypt, and how LargeNum parses, adds, multiplies, compares and formats numbers. Parallel test
 * runs are turned off for the whole assembly because tests change process-wide state, such as
 * CultureInfo.CurrentCulture here and static game state elsewhere.
 */
using System.Globalization;
using WbAESLibrary;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HitBall.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void AesToolFmtPasswordPadsAndCutsTo32()
        {
            // Short passwords are padded with 'Y' up to 32 characters, so "abc" gets 29 pads.
            // Longer ones are cut to their first 32. Null gives 32 pads, as if it were empty.
            Assert.Equal("abc" + new string('Y', 29), AesTool.FmtPassword("abc"));
            Assert.Equal(new string('Y', 32), AesTool.FmtPassword(null));
            Assert.Equal(new string('k', 32), AesTool.FmtPassword(new string('k', 40)));
        }

        [Fact]
        public void AesToolDecryptOfUndecryptableTextIsEmpty()
        {
            // Text that is not Base64, and Base64 that does not decrypt, both come back as an
            // empty string rather than an exception.
            Assert.Equal("", AesTool.Decrypt("not base64 !"));
            Assert.Equal("", AesTool.Decrypt("AAAAAAAAAAAAAAAAAAAAAA=="));
        }

        [Fact]
        public void LargeNumParsesAddsMultipliesAndCompares()
        {
            LargeNum n = new LargeNum("20,000");
            Assert.Equal("20,000", n.ToStringN());
            n.Add(new LargeNum(1500));
            Assert.Equal("21,500", n.ToStringN());
            Assert.Equal("43,000", new LargeNum(n).Multiply(2UL).ToStringN());
            // 21,500 × 0.5 = 10,750. The checks below show that n still holds 21,500 after both
            // products, because each product is taken on a new LargeNum built from n.
            Assert.Equal("10,750", new LargeNum(n).Multiply(0.5).ToStringN());
            Assert.True(n.LargerThan(21499UL));
            Assert.False(n.LargerThan(new LargeNum(21500)));
            Assert.True(n.LitterThan(new LargeNum("1,000,000")));
            n.Decrease(21500UL);
            Assert.True(n.isZero);

            // A device whose culture groups digits with dots keeps the whole number.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // A clone of the invariant culture with a dot as the group separator. ToStringN must
            // still group with commas, which Gold() in MainScreenTests depends on when it strips
            // them.
            CultureInfo dots = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            dots.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo.CurrentCulture = dots;
            try { Assert.Equal("1,234,567", new LargeNum(1234567UL).ToStringN()); }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public void LargeNumToShortStringUsesUnits()
        {
            // Values under 1,000 print in full. Larger values use a k or m unit, with the decimals
            // the cases show: 1,500 gives 1.5k, 2,250,000 gives 2.25m, and 1,004 prints as a plain
            // 1k.
            Assert.Equal("0", LargeNum.ToShortString(0UL));
            Assert.Equal("999", LargeNum.ToShortString(999UL));
            Assert.Equal("1.5k", LargeNum.ToShortString(1500UL));
            Assert.Equal("1k", LargeNum.ToShortString(1004UL));
            Assert.Equal("2.25m", LargeNum.ToShortString(2250000UL));
        }
    }
}
