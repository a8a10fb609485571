/*
 * Checks week-of-month numbers for two fixed dates, that Shuffle rearranges a list in place
 * without losing or duplicating items, and that NextIntInRange rejects a reversed range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenneVan;
using Xunit;

public class CalendarAndCollectionTests
{
    [Fact]
    public void WeeksOfMonth()
    {
        Assert.Equal(6, CalendarHelper.GetWeekOfMonth(new DateTime(2026, 8, 20)));
        Assert.Equal(4, CalendarHelper.GetWeekOfMonth(new DateTime(2026, 2, 1)));
    }

    [Fact]
    public void ShuffleKeepsEveryItem()
    {
        var list = Enumerable.Range(0, 50).ToList();
        list.Shuffle();
        Assert.Equal(Enumerable.Range(0, 50), list.OrderBy(x => x));
    }

    [Fact]
    public void RandomIntStaysInRange()
    {
        for (int i = 0; i < 200; i++)
        {
            int value = RandomHelper.NextIntInRange(3, 6);
            // Bounds 3 and 6 give only 3, 4 or 5, so the upper bound is exclusive.
            Assert.InRange(value, 3, 5);
        }
        Assert.Throws<ArgumentOutOfRangeException>(() => RandomHelper.NextIntInRange(6, 3));
    }
}
