/*
 * Round-trip tests for StringHelper: delimited extraction and replacement, placeholder escaping,
 * character-wise adding and subtracting, HTML stripping, Base64 compression, and random strings
 * drawn from fixed character sets.
 */
using System.Linq;
using RenneVan;
using Xunit;

public class StringHelperTests
{
    [Fact]
    public void ExtractAndReplaceBetween()
    {
        // Extracted text keeps its delimiters, and a missing opening or closing delimiter gives an
        // empty string. ReplaceBetween replaces every delimited run, including its delimiters.
        Assert.Equal("[b]", StringHelper.ExtractBetween("a[b]c", "[", "]"));
        Assert.Equal("x-y-", StringHelper.ReplaceBetween("x[1]y[1]", "[", "]", "-"));
        Assert.Equal("", StringHelper.ExtractBetween("a[bc", "[", "]"));
        Assert.Equal("", StringHelper.ExtractBetween("abc]", "[", "]"));
        Assert.Equal("a[bc", StringHelper.ReplaceBetween("a[bc", "[", "]", "-"));
    }

    [Fact]
    public void EscapedTextRoundTrips()
    {
        string text = "it's \"C:\\dir/f\";\r\n50% * (a&b)+c";
        string escaped = StringHelper.EscapeSpecialChars(text);
        // Each listed special character becomes a brace placeholder, for example ':' becomes
        // {_dp_}. Null escapes to an empty string.
        Assert.DoesNotContain(escaped, c => "'\":\\/;\r\n%*&+()".IndexOf(c) >= 0);
        Assert.Equal(text, StringHelper.UnescapeSpecialChars(escaped));
        Assert.Equal("a{_dp_}b", StringHelper.EscapeSpecialChars("a:b"));
        Assert.Equal("", StringHelper.EscapeSpecialChars(null));

        string sql = StringHelper.stringForSqLiteV2("O'Neil \"x\" \\ (y)");
        // The SQLite form uses its own placeholders, and UnescapeSpecialChars reverses those as
        // well.
        Assert.Equal("O{_quot_}Neil {_dquot_}x{_dquot_} {_sl1_} {_opbr_}y{_clbr_}", sql);
        Assert.Equal("O'Neil \"x\" \\ (y)", StringHelper.stringFromSqLiteV2(sql));
        Assert.Equal("O'Neil \"x\" \\ (y)", StringHelper.UnescapeSpecialChars(sql));
    }

    [Fact]
    public void AddAndSubtractChars()
    {
        // 'a' (97) plus 'b' (98) gives 195, which is U+00C3, so characters are added by code
        // point. An empty key leaves the text unchanged.
        Assert.Equal("\u00c3", StringHelper.AddChars("a", "b"));
        string added = StringHelper.AddChars("key", "secret text");
        // Subtracting with the same key undoes the addition, even when the key is shorter than the
        // text.
        Assert.Equal("secret text", StringHelper.SubtractChars("key", added));
        Assert.Equal("abc", StringHelper.AddChars("", "abc"));
    }

    [Fact]
    public void RemoveCharsAndStripHtml()
    {
        Assert.Equal("hll wrld", StringHelper.RemoveChars("oe", "hello world"));
        // Tags are removed, &nbsp; becomes a space, and the two newlines collapse into a single
        // space.
        Assert.Equal("Hello world !", StringHelper.StripHtml("<p>Hello&nbsp;<b>world</b></p>\n\n!"));
    }

    [Fact]
    public void CompressedTextRoundTrips()
    {
        string text = "Backup of table [dbo].[Orders] ü 漢字";
        string packed = StringHelper.CompressToBase64(text);
        // Non-ASCII characters check that compression and decompression keep the text's encoding
        // intact.
        Assert.Equal(text, StringHelper.DecompressFromBase64(packed));
    }

    [Fact]
    public void RandomStringsComeFromTheirSet()
    {
        const string extended = "RB_qt&B5kJ2mwJUVygYnLeQdGvWk-f(6yP-*YpChrXHe}U^JYAD,U@eW=,jaj@*9^_8kJ}#A^TqNDP<4)8{RN]_r6er<;E,,=-e)RE4:L@m(7RyU[3M<(~";
        const string mixed = "O;gWQgtmU{BN<[_U=KWyhvdl|FKheNe?T!>iB~k,XXSZQ{qmvx@-[=lAIqvMS:U>FDAPjiUo-g.xR|u)-agZ!?bykN;HPm-=M*VxX:=FU<;LTbsThz{A^Uvs+";
        string a = StringHelper.GenerateRandomString(200);
        string b = StringHelper.GenerateRandomString(200, StringHelper.RandomGeneratorTypes.Mixed);
        Assert.Equal(200, a.Length);
        Assert.Equal(200, b.Length);
        // Each generated character must appear in the set for its generator type, and a length of
        // 0 gives an empty string.
        Assert.True(a.All(c => extended.IndexOf(c) >= 0));
        Assert.True(b.All(c => mixed.IndexOf(c) >= 0));
        Assert.Equal("", StringHelper.GenerateRandomString(0));
    }
}
