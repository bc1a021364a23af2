/*
 * Tests that DefaultTokenProvider returns a record payload unchanged. It also checks that tokens
 * are rejected when they were signed with another key, carry another issuer, are past their
 * validity window or have been altered. Every provider comes from one helper, so only the setting
 * under test differs between the writer and the reader.
 */
using System;
using GALREVAN.Framework.Common.Configs;
using GALREVAN.Framework.Common.Token;
using Microsoft.IdentityModel.Tokens;
using Xunit;

namespace GALREVAN.Framework.Common.Tests;

public class JwtTokenTests
{
    public record Content(string Name, int Count);

    /// <summary>
    /// Only the issuer and key can be varied; the audience is always "audience".
    /// </summary>
    private static ITokenProvider Provider(string issuer = "issuer", string key = "signing-key")
    {
        return new DefaultTokenProvider(new TokenProviderSettings { Issuer = issuer, Audience = "audience", Key = key });
    }

    private static string CreateToken(DateTime? validFrom = null, DateTime? validTo = null)
    {
        return Provider().CreateToken(new TokenObject<Content>
        {
            ObjectId = Guid.NewGuid(),
            TokenContent = new Content("Alice", 3),
            ValidFrom = validFrom,
            ValidTo = validTo
        });
    }

    [Fact]
    public void ContentComesBack()
    {
        Assert.Equal(new Content("Alice", 3), Provider().GetTokenContent<Content>(CreateToken()));
    }

    [Fact]
    public void TokenOfAnotherKeyIssuerOrTimeOrAlteredThrows()
    {
        string token = CreateToken();
        // The last two characters are replaced with whichever of "AA" or "BB" differs from the
        // current ending, so the token always changes.
        string altered = token.Substring(0, token.Length - 2) + (token.EndsWith("AA") ? "BB" : "AA");
        // The window opened two hours ago and closed one hour ago, so only its lifetime makes the
        // token invalid.
        string expired = CreateToken(DateTime.UtcNow.AddHours(-2), DateTime.UtcNow.AddHours(-1));

        // ThrowsAny accepts any SecurityTokenException subtype, because each kind of failure may
        // raise a different one.
        Assert.ThrowsAny<SecurityTokenException>(() => Provider(key: "other-key").GetTokenContent<Content>(token));
        Assert.ThrowsAny<SecurityTokenException>(() => Provider(issuer: "other-issuer").GetTokenContent<Content>(token));
        Assert.ThrowsAny<SecurityTokenException>(() => Provider().GetTokenContent<Content>(expired));
        Assert.ThrowsAny<SecurityTokenException>(() => Provider().GetTokenContent<Content>(altered));
    }
}
