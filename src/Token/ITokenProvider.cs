/*
 * Contract for turning typed token content into a string token and back again.
 */
namespace GALREVAN.Framework.Common.Token;

public interface ITokenProvider
{
    string CreateToken<T>(TokenObject<T> tokenObject);

    T GetTokenContent<T>(string token);
}
