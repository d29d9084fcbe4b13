/*
 * Base for token exceptions whose messages name the token, formatted as "The "{name}" token
 * {suffix}.". The four-argument form puts the caller's message first, so ("Header check", License,
 * "is invalid") gives "Header check. The "License" token is invalid." The single-string
 * constructor takes a finished message unchanged.
 */
using Fenleria.Shared.Tokens.Tokens;
using System;

namespace Fenleria.Shared.Tokens.Exceptions
{
    public abstract class UserFriendlyTokenException : Exception
    {
        protected UserFriendlyTokenException(string message) : base(message) { }

        protected UserFriendlyTokenException(Tokens.TokenName tokenName, string messageSuffix)
            : base($"The \"{tokenName}\" token {messageSuffix}.") { }

        protected UserFriendlyTokenException(Tokens.TokenName tokenName, string messageSuffix, Exception innerException)
            : base($"The \"{tokenName}\" token {messageSuffix}.", innerException) { }

        protected UserFriendlyTokenException(string message, Tokens.TokenName tokenName, string messageSuffix, Exception innerException = null)
            : base($"{message}. The \"{tokenName}\" token {messageSuffix}.", innerException) { }
    }
}
