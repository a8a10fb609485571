/*
 * Tests UpdateInfo's version comparisons and that UpgradeDetails copies an update's fields.
 */
using System;
using RenneVan;
using RenneVan.Data_Classes;
using Xunit;

public class UpdateInfoTests
{
    [Fact]
    public void VersionComparisons()
    {
        var info = new UpdateInfo { version = "1.10" };
        // Versions compare numerically by component, so 1.10 is newer than 1.9.
        Assert.True(info.IsNewerThan(new Version(1, 9)));
        Assert.False(info.IsNewerThan(new Version(1, 10)));
        Assert.True(info.IsSameMajorAndNewer(new Version(1, 9)));
        Assert.False(new UpdateInfo { version = "2.0" }.IsSameMajorAndNewer(new Version(1, 9)));
        // The update must have the same major number and a higher version. 2.0 against 1.9 fails
        // on the major number, and 1.10 against 1.11 fails on the version.
        Assert.False(info.IsSameMajorAndNewer(new Version(1, 11)));
    }

    [Fact]
    public void UpgradeDetailsCopyTheUpdate()
    {
        var details = new UpgradeDetails(new UpdateInfo { version = "2.1", date = "2026-12-01", size = "4 MB", DownloadUrl = "https://example.com/setup.exe" });
        Assert.Equal("2.1", details.upgradeVersion);
        Assert.Equal("2026-12-01", details.upgradeDate);
        Assert.Equal("4 MB", details.upgradeSize);
        Assert.Equal("https://example.com/setup.exe", details.upgradePackageUrl);
        // The update supplies no order URL, so that field is an empty string.
        Assert.Equal("", details.upgradeOrderUrl);
    }
}
