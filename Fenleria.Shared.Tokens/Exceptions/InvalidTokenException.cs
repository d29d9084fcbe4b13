/*
 * Signals that a named token is invalid by building its message from the shared base format with
 * the suffix "is invalid". For example, TokenName.License gives "The "License" token is invalid."
 */
using Fenleria.Shared.Tokens.Tokens;
using System;

namespace Fenleria.Shared.Tokens.Exceptions
{
    public class InvalidTokenException : UserFriendlyTokenException
    {
        private const string Suffix = "is invalid";

        public InvalidTokenException(Tokens.TokenName tokenName)
            : base(tokenName, Suffix) { }

        public InvalidTokenException(Tokens.TokenName tokenName, Exception innerException)
            : base(tokenName, Suffix, innerException) { }

        public InvalidTokenException(string message, Tokens.TokenName tokenName, Exception innerException = null)
            : base(message, tokenName, Suffix, innerException) { }
    }
}
