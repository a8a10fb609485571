/*
 * Writes to and reads from temporary files through FileStreamHelper. It covers length-prefixed
 * text records, raw UTF-8 text, stream copying, and byte reads and writes at an offset.
 */
using System.IO;
using RenneVan;
using Xunit;

public class FileStreamHelperTests
{
    [Fact]
    public void PrefixedRecordsReadBack()
    {
        string path = Path.GetTempFileName();
        using (var stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
        {
            FileStreamHelper.WriteText(stream, "héllo");
            FileStreamHelper.WriteText(stream, new string('x', 1234));
            stream.Position = 0;
            // The first record begins with byte 1 and then the character '6', which matches the
            // six UTF-8 bytes of "héllo".
            Assert.Equal(1, stream.ReadByte());
            Assert.Equal('6', (char)stream.ReadByte());
            stream.Position = 0;
            Assert.Equal("héllo", FileStreamHelper.ReadPrefixedText(stream));
            Assert.Equal(new string('x', 1234), FileStreamHelper.ReadPrefixedText(stream));
        }
        File.Delete(path);
    }

    [Fact]
    public void RawTextAndCopy()
    {
        string source = Path.GetTempFileName(), target = Path.GetTempFileName();
        using (var s = new FileStream(source, FileMode.Create, FileAccess.ReadWrite))
        using (var t = new FileStream(target, FileMode.Create, FileAccess.ReadWrite))
        {
            FileStreamHelper.WriteRawText(s, "raw ü text " + new string('z', 2500));
            s.Position = 0;
            // A count of 6 returns "raw ü", which is five characters. So the count is in bytes,
            // since ü takes two bytes in UTF-8.
            Assert.Equal("raw ü", FileStreamHelper.ReadText(s, 6));
            // CopyStream copies from the current position, so the source is rewound first.
            s.Position = 0;
            FileStreamHelper.CopyStream(s, t);
            t.Position = 0;
            Assert.Equal("raw ü text " + new string('z', 2500), FileStreamHelper.ReadText(t));
        }
        File.Delete(source);
        File.Delete(target);
    }

    [Fact]
    public void BytesAtOffset()
    {
        string path = Path.GetTempFileName();
        File.WriteAllBytes(path, new byte[] { 1, 2, 3, 4, 5 });
        // Writing three bytes at offset 3 of a five-byte file overwrites the last two bytes and
        // extends the file to six.
        FileStreamHelper.writeBytesToFile(path, 3, new byte[] { 9, 9, 9 });
        Assert.Equal(new byte[] { 1, 2, 3, 9, 9, 9 }, File.ReadAllBytes(path));
        // Asking for four bytes at offset 3 when only three remain gives a zero-filled fourth
        // byte. The same read on a missing file gives null.
        Assert.Equal(new byte[] { 9, 9, 9, 0 }, FileStreamHelper.readBytesFromFile(path, 3, 4));
        File.Delete(path);
        Assert.Null(FileStreamHelper.readBytesFromFile(path, 0, 4));
    }
}
