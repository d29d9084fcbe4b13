/*
 * Signals that a named token was not found, and most constructors format the message through the
 * base class with the suffix "was not found". The three-argument constructor instead passes a
 * finished message: the monitoring text when the flag is true, otherwise
 * MissingTokenDefaultMessage. That method gives the same wording as the base format, e.g. "The
 * "Entra" token was not found." That constructor also keeps the flag and the headers it was given.
 */
using Fenleria.Shared.Tokens.Tokens;
using System;
using System.Collections.Generic;

namespace Fenleria.Shared.Tokens.Exceptions
{
    public class MissingTokenException : UserFriendlyTokenException
    {
        public const string MissingTokenMonitoringMessage =
            "Detected this as a request from a Microsoft monitoring service that is missing the x-user-identity header.";
        private const string Suffix = "was not found";

        /// <summary>
        /// Only the three-argument constructor sets this; the other constructors leave it false and
        /// Headers null.
        /// </summary>
        public bool IsMicrosoftMonitoring { get; set; }
        public IDictionary<string, string> Headers { get; set; }

        public MissingTokenException(Tokens.TokenName tokenName)
            : base(tokenName, Suffix) { }

        public MissingTokenException(Tokens.TokenName tokenName, Exception innerException)
            : base(tokenName, Suffix, innerException) { }

        public MissingTokenException(Tokens.TokenName tokenName, bool isMicrosoftMonitoring, IDictionary<string, string> headers)
            : base(isMicrosoftMonitoring ? MissingTokenMonitoringMessage : MissingTokenDefaultMessage(tokenName))
        {
            IsMicrosoftMonitoring = isMicrosoftMonitoring;
            Headers = headers;
        }

        public MissingTokenException(string message, Tokens.TokenName tokenName, Exception innerException = null)
            : base(message, tokenName, Suffix, innerException) { }

        public static string MissingTokenDefaultMessage(Tokens.TokenName tokenName)
        {
            return $"The \"{tokenName}\" token {Suffix}.";
        }
    }
}
