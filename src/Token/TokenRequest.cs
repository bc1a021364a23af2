/*
 * Carries a token string together with a password.
 */
namespace GALREVAN.Framework.Common.Token;

public class TokenRequest
{
	public string Token { get; set; }

	public string Password { get; set; }
}
