/*
 * Tests TokenHelpers round trips. A basic token gives back its key, a unique token gives back its
 * object id and expiry time, and a TokenInfo token gives back every field. A malformed token gives
 * null.
 */
using System;
using GALREVAN.Framework.Common.Token;
using Xunit;

namespace GALREVAN.Framework.Common.Tests;

public class TokenHelpersTests
{
    /// <summary>
    /// The same key is passed when each token is created and when it is read.
    /// </summary>
    private const string Key = "0123456789abcdef0123456789abcdef";

    [Fact]
    public void BasicTokenGivesKeyBack()
    {
        Assert.Equal("my-api-key", TokenHelpers.GetKeyFromBasicToken(TokenHelpers.CreateBasicToken("my-api-key")));
    }

    [Fact]
    public void UniqueTokenGivesObjectIdAndTimeBack()
    {
        var objectId = Guid.NewGuid();
        var expired = new DateTime(2030, 5, 6, 7, 8, 9);
        // Ticks are counted from one second after the Unix epoch, so GetDateTimeExpired must add
        // back that same base to return the exact expiry.
        long ticks = (expired - new DateTime(1970, 1, 1, 0, 0, 1)).Ticks;

        string token = TokenHelpers.CreateUniqueToken(objectId.ToString(), ticks, Key);

        Assert.Equal(objectId, TokenHelpers.GetObjectId(token, Key));
        Assert.Equal(expired, TokenHelpers.GetDateTimeExpired(token, Key));
    }

    [Fact]
    public void TokenInfoComesBackAndGarbledTokenGivesNull()
    {
        var tokenInfo = new TokenInfo { ObjectId = Guid.NewGuid(), Level = 3, DateTimeExpired = new DateTime(2030, 1, 2, 3, 4, 5) };

        TokenInfo? result = TokenHelpers.GetTokenInfo(TokenHelpers.CreateToken(tokenInfo, Key), Key);

        Assert.NotNull(result);
        Assert.Equal(tokenInfo.ObjectId, result.ObjectId);
        Assert.Equal(3, result.Level);
        Assert.Equal(tokenInfo.DateTimeExpired, result.DateTimeExpired);
        // A negative level checks that the sign survives encoding and decoding.
        tokenInfo.Level = -12;
        Assert.Equal(-12, TokenHelpers.GetTokenInfo(TokenHelpers.CreateToken(tokenInfo, Key), Key)?.Level);
        // A string that is not a valid token gives null instead of throwing.
        Assert.Null(TokenHelpers.GetTokenInfo("garbled-token", Key));
    }
}
