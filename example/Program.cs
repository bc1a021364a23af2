/*
 * Builds a token provider with fixed issuer, audience and key, wraps the command-line text or a
 * default greeting in a token, reads it back and prints a slug of the text.
 */
using System;
using GALREVAN.Framework.Common.Configs;
using GALREVAN.Framework.Common.Extensions;
using GALREVAN.Framework.Common.Token;

// The arguments are joined with single spaces, so quoted and unquoted words give the same text.
string text = args.Length > 0 ? string.Join(" ", args) : "Hello world";

ITokenProvider tokenProvider = new DefaultTokenProvider(new TokenProviderSettings
{
    Issuer = "example-issuer",
    Audience = "example-audience",
    Key = "example-signing-key"
});

string token = tokenProvider.CreateToken(new TokenObject<string> { ObjectId = Guid.NewGuid(), TokenContent = text });
Console.WriteLine($"Token: {token}");
Console.WriteLine($"Content: {tokenProvider.GetTokenContent<string>(token)}");
Console.WriteLine($"Slug: {text.ToUniqueName()}");
