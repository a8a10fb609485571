/*
 * Pins ConversionHelper's conversions. Most of them return a default (zero, an empty Version,
 * Guid.Empty or the current time) on bad input instead of throwing.
 */
using System;
using RenneVan;
using Xunit;

public class ConversionHelperTests
{
    [Fact]
    public void Base64RoundTrips()
    {
        // "héllo" is six UTF-8 bytes, because é takes two, and Base64 turns those six bytes into
        // eight characters.
        Assert.Equal("aMOpbGxv", ConversionHelper.Base64Encode("héllo"));
        Assert.Equal("héllo", ConversionHelper.Base64Decode("aMOpbGxv"));
    }

    [Fact]
    public void ParseHelpersGiveZeroOnBadInput()
    {
        Assert.Equal(42, ConversionHelper.ParseInt("42"));
        Assert.Equal(0, ConversionHelper.ParseInt("4x"));
        Assert.Equal(0, ConversionHelper.ParseInt(null));
        Assert.Equal(9000000000L, ConversionHelper.ParseLong("9000000000"));
        // A number beyond the range of long gives 0 rather than overflowing.
        Assert.Equal(0L, ConversionHelper.ParseLong("99999999999999999999"));
        Assert.Equal(0d, ConversionHelper.ParseDouble("abc"));
        Assert.Equal(0f, ConversionHelper.ParseFloat(""));
    }

    [Fact]
    public void HexCharsMapBothWays()
    {
        for (int i = 0; i < 16; i++)
            Assert.Equal(i, ConversionHelper.HexCharToInt(ConversionHelper.IntToHexChar(i)[0]));
        Assert.Equal(0, ConversionHelper.HexCharToInt('A'));
        Assert.Equal("16", ConversionHelper.IntToHexChar(16));
    }

    [Fact]
    public void DateHelpers()
    {
        var date = new DateTime(2026, 3, 7, 9, 5, 4);
        // A date packs as year*10000 + month*100 + day. The date-time forms append hour, minute
        // and second at two digits each, giving a 14-digit number.
        Assert.Equal(20260307, ConversionHelper.DateToYyyymmdd(date));
        Assert.Equal(date.Date, ConversionHelper.IntToDate(20260307));
        Assert.Equal(20260307090504d, ConversionHelper.DateTimeToDouble(date));
        Assert.Equal(0d, ConversionHelper.DateTimeToDouble((DateTime?)null));
        Assert.Equal(20260307090504L, ConversionHelper.DateToLongTimestamp(date));
        Assert.Equal("03/07/2026", ConversionHelper.FormatDateUs(date));
        Assert.Equal("2026-03-07", ConversionHelper.FormatDateIso(date));
        Assert.Equal(new DateTime(2026, 12, 31), ConversionHelper.ParseDateExact("yyyyMMdd", "20261231"));
        // An unparseable date falls back to the current time, so the test only checks that the
        // result is within a minute of now.
        Assert.True((DateTime.Now - ConversionHelper.ParseDateExact("yyyyMMdd", "not a date")).Duration() < TimeSpan.FromMinutes(1));
    }

    [Fact]
    public void VersionsAndGuidsFallBackToDefaults()
    {
        Assert.Equal(new Version(1, 2, 3), ConversionHelper.ParseVersionSafe("1.2.3"));
        Assert.Equal(new Version(), ConversionHelper.ParseVersionSafe("one.two"));
        Assert.Equal(new Version(), ConversionHelper.ParseVersionSafe(null));
        var guid = Guid.NewGuid();
        Assert.Equal(guid, ConversionHelper.stringToGuid(guid.ToString()));
        Assert.Equal(Guid.Empty, ConversionHelper.stringToGuid("nope"));
    }
}
