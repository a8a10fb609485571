/*
 * Creates tokens with generateToken under a fixed 32-byte Base64 key. isTokenValid must accept
 * them and return their email and user data, and must refuse a token checked with another key or
 * created with a negative lifetime.
 */
using System;
using RenneVan;
using Xunit;

public class TokenHelperTests
{
    private static readonly string Key = Convert.ToBase64String(new byte[32] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31, 32 });

    [Fact]
    public void GeneratedTokenIsValidAndCarriesClaims()
    {
        string token = TokenHelper.generateToken(Key, "me@example.com", "role=admin");
        string email, userData;
        Assert.True(TokenHelper.isTokenValid(token, Key, out email, out userData));
        Assert.Equal("me@example.com", email);
        Assert.Equal("role=admin", userData);
    }

    [Fact]
    public void TokenCheckedWithAnotherKeyIsRefused()
    {
        string token = TokenHelper.generateToken(Key, "me@example.com", "x");
        string otherKey = Convert.ToBase64String(new byte[32]);
        string email, userData;
        Assert.False(TokenHelper.isTokenValid(token, otherKey, out email, out userData));
        // A refused token still sets email, to an empty string rather than null.
        Assert.Equal("", email);
    }

    [Fact]
    public void ExpiredTokenIsRefused()
    {
        // A lifetime of -5 makes the token already expired when it is created.
        string token = TokenHelper.generateToken(Key, "me@example.com", "x", -5);
        string email, userData;
        Assert.False(TokenHelper.isTokenValid(token, Key, out email, out userData));
    }
}
