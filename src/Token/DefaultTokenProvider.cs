/*
 * Issues and reads signed JWTs that carry an object id and a JSON-serialized payload. CreateToken
 * puts both into claims and lets subclasses add more through AddInfoToTokenClaim. It then signs
 * with HMAC-SHA256 under a key derived from the configured key string. GetTokenContent checks
 * issuer, audience, lifetime and signature with the same derived key, then deserializes the
 * payload claim back into T. Issuer, audience and key all come from TokenProviderSettings, so both
 * sides must use the same settings.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using Microsoft.IdentityModel.Tokens;
using GALREVAN.Framework.Common.Configs;
using System.Text;
using System.Text.Json;
using System.Security.Cryptography;

namespace GALREVAN.Framework.Common.Token;

public class DefaultTokenProvider(TokenProviderSettings tokenProviderSettings) : ITokenProvider
{
    private const string ClaimObjectId = "ObjectId";
    private const string ClaimTokenContent = "TokenContent";

    private readonly TokenProviderSettings _tokenProviderSettings = tokenProviderSettings;

    public virtual string CreateToken<T>(TokenObject<T> tokenObject)
    {
        var claims = new[] {
                        new Claim(ClaimObjectId, tokenObject.ObjectId.ToString()),
                        new Claim(ClaimTokenContent, JsonSerializer.Serialize(tokenObject.TokenContent))
                    };
        claims = AddInfoToTokenClaim(claims);

        var securityKey = BuildSecurityKey();
        var jwtTokenHandler = BuildTokenHandler();
        var credentials = new SigningCredentials(securityKey, SecurityAlgorithms.HmacSha256);

        // With neither bound set, the token is valid from now for 15 minutes; a ValidTo without a
        // ValidFrom is used as given.
        DateTime validFrom = tokenObject.ValidFrom.HasValue ? tokenObject.ValidFrom.Value : DateTime.Now;
        var token = new JwtSecurityToken(
            _tokenProviderSettings.Issuer,
            _tokenProviderSettings.Audience,
            claims,
            validFrom,
            tokenObject.ValidTo.HasValue ? tokenObject.ValidTo.Value : validFrom.AddMinutes(15),
            credentials
        );

        return jwtTokenHandler.WriteToken(token);
    }

    public virtual T GetTokenContent<T>(string token)
    {
        var securityKey = BuildSecurityKey();
        var jwtTokenHandler = BuildTokenHandler();

        // ValidateToken throws on any failed check, so the TokenException checks below only run on
        // a token that already passed. They add a lifetime test with no clock skew, whereas the
        // library's lifetime validation allows its default five-minute skew.
        jwtTokenHandler.ValidateToken(token, new TokenValidationParameters
        {
            ValidateIssuer = true,
            ValidateAudience = true,
            ValidateLifetime = true,
            ValidateIssuerSigningKey = true,
            ValidIssuer = _tokenProviderSettings.Issuer,
            ValidAudience = _tokenProviderSettings.Audience,
            IssuerSigningKey = securityKey
        }, out var validatedToken);

        if (validatedToken == null)
        {
            throw new TokenException("TokenInvalid");
        }

        if (validatedToken.Issuer != _tokenProviderSettings.Issuer)
        {
            throw new TokenException("TokenIssuerInvalid");
        }

        if (validatedToken.ValidFrom > DateTime.UtcNow || validatedToken.ValidTo < DateTime.UtcNow)
        {
            throw new TokenException("TokenExpired");
        }

        var jwtToken = jwtTokenHandler.ReadJwtToken(token);

        // The TokenContent claim is required; a token without it throws when Value is read.
        var content = JsonSerializer.Deserialize<T>(jwtToken.Claims.Where(x => x.Type == ClaimTokenContent).FirstOrDefault()!.Value);

        return content!;
    }

    protected virtual Claim[] AddInfoToTokenClaim(Claim[] claims)
    {
        return claims;
    }

    private SymmetricSecurityKey BuildSecurityKey()
    {
        // SHA-256 of the key string gives 32 bytes, and their 44-character Base64 text is used as
        // the key bytes, so any configured key length yields a 352-bit signing key.
        string newKey = Generate256BitKeyFromString(_tokenProviderSettings.Key);
        return new SymmetricSecurityKey(Encoding.UTF8.GetBytes(newKey));
    }

    private JwtSecurityTokenHandler BuildTokenHandler()
    {
        return new JwtSecurityTokenHandler();
    }

    private string Generate256BitKeyFromString(string inputString)
    {
        using (var sha256 = SHA256.Create())
        {
            byte[] inputBytes = Encoding.UTF8.GetBytes(inputString);
            return Convert.ToBase64String(sha256.ComputeHash(inputBytes));
        }
    }
}
