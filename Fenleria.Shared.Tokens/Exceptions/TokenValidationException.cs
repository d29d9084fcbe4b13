/*
 * Exception for failed token validation that carries a ValidationFailed reason and optional extra
 * text, which JwtTokenService sets after construction. When no reason is set it stays Unknown, the
 * enum's first and zero value, and AdditionalMessage stays null.
 */
using System;

namespace Fenleria.Shared.Tokens.Exceptions
{
    public class TokenValidationException : Exception
    {
        public ValidationFailed ValidationFailedReason { get; set; }
        public string AdditionalMessage { get; set; }

        public TokenValidationException() : base() { }

        public TokenValidationException(string message) : base(message) { }

        public TokenValidationException(string message, Exception innerException) : base(message, innerException) { }
    }

    public enum ValidationFailed
    {
        Unknown,
        InvalidArguments,
        Audience,
        Issuer,
        Lifetime,
        Expired,
        Signature
    }
}
