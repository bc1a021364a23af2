/*
 * Exception raised by the token code, with an optional message such as "TokenExpired".
 */
using System;

namespace GALREVAN.Framework.Common.Token;

public class TokenException : Exception
{
    public TokenException() { }
    public TokenException(string message) : base(message) { }

}
