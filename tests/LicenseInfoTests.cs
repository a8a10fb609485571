/*
 * CheckKeyChecksum returns 159 for a key that is not exactly 160 characters long, and 313 when the
 * key's two check characters disagree.
 */
using LorlaTia.Service_Classes;
using Xunit;

public class LicenseInfoTests
{
    [Fact]
    public void KeyChecksumRefusesWrongLengthAndMismatchedCheckCharacters()
    {
        var license = new LicenseInfo();
        Assert.Equal(159, license.CheckKeyChecksum(new string('0', 159)));
        Assert.Equal(159, license.CheckKeyChecksum(new string('0', 161)));

        // cd[12] = '0' puts the first check character at 90, cd[7] = '1' the second at 94.
        char[] key = new string('0', 160).ToCharArray();
        key[7] = '1';
        key[90] = 'a';
        key[94] = 'b';
        // RegistrationWindow accepts only 160, so a key that gives 313 is refused.
        Assert.Equal(313, license.CheckKeyChecksum(new string(key)));
    }
}
