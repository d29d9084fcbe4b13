/*
 * Exception for a token that yields no scopes or roles. The parameterless constructor supplies
 * that default message; the others take the caller's.
 */
using System;

namespace Fenleria.Shared.Tokens.Exceptions
{
    public class ScopesNotFoundException : Exception
    {
        public ScopesNotFoundException() : base("Could not find any scopes or roles for the given token") { }

        public ScopesNotFoundException(string message) : base(message) { }

        public ScopesNotFoundException(string message, Exception innerException) : base(message, innerException) { }
    }
}
