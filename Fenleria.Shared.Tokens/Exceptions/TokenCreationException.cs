/*
 * Exception for failures while creating a token. JwtTokenService.GenerateToken wraps every error
 * in it, with the original as inner exception.
 */
using System;

namespace Fenleria.Shared.Tokens.Exceptions
{
    public class TokenCreationException : Exception
    {
        public TokenCreationException() : base() { }

        public TokenCreationException(string message) : base(message) { }

        public TokenCreationException(string message, Exception innerException) : base(message, innerException) { }
    }
}
