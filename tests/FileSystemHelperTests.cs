/*
 * Exercises FileSystemHelper on temporary paths: creating a directory, moving a file over an
 * existing one, and deleting a directory that still has contents. Size and hash calls return 0 or
 * an empty string once the file is gone.
 */
using System;
using System.IO;
using RenneVan;
using Xunit;

public class FileSystemHelperTests
{
    [Fact]
    public void MoveFileReplacesDestination()
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        string source = Path.Combine(dir, "a.txt"), target = Path.Combine(dir, "sub", "b.txt");
        FileSystemHelper.EnsureDirectory(dir);
        Assert.True(Directory.Exists(dir));
        File.WriteAllText(source, "new");
        Directory.CreateDirectory(Path.GetDirectoryName(target));
        File.WriteAllText(target, "old content");

        Assert.True(FileSystemHelper.MoveFile(source, target));
        Assert.False(File.Exists(source));
        Assert.Equal("new", File.ReadAllText(target));
        // Once the source has been moved away, a second move reports false and leaves the target's
        // content unchanged.
        Assert.False(FileSystemHelper.MoveFile(source, target));
        Assert.Equal("new", File.ReadAllText(target));

        FileSystemHelper.DeleteDirectory(dir);
        Assert.False(Directory.Exists(dir));
    }

    [Fact]
    public void SizeHashAndDelete()
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, "abc");
        Assert.Equal(3, FileSystemHelper.GetFileSize(path));
        // This is the expected lowercase hex MD5 digest of the three bytes written.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", FileSystemHelper.md5OfFile(path));
        FileSystemHelper.DeleteFile(path);
        Assert.False(File.Exists(path));
        Assert.Equal(0, FileSystemHelper.GetFileSize(path));
        Assert.Equal("", FileSystemHelper.md5OfFile(path));
    }
}
