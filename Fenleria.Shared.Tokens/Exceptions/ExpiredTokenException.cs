/*
 * Signals that a named token has expired by building its message from the shared base format with
 * the suffix "is expired". For example, TokenName.Graph gives "The "Graph" token is expired."
 */
using Fenleria.Shared.Tokens.Tokens;
using System;

namespace Fenleria.Shared.Tokens.Exceptions
{
    public class ExpiredTokenException : UserFriendlyTokenException
    {
        private const string Suffix = "is expired";

        public ExpiredTokenException(Tokens.TokenName tokenName)
            : base(tokenName, Suffix) { }

        public ExpiredTokenException(Tokens.TokenName tokenName, Exception innerException)
            : base(tokenName, Suffix, innerException) { }

        public ExpiredTokenException(string message, Tokens.TokenName tokenName, Exception innerException = null)
            : base(message, tokenName, Suffix, innerException) { }
    }
}
