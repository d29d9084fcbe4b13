/*
 * Reports a token with an unexpected segment count and puts the count in the message, e.g.
 * (SharePoint, 2) gives "The "SharePoint" token contains invalid number of segment/segments: 2."
 * It derives from Exception directly, so handlers catching UserFriendlyTokenException do not catch
 * it.
 */
using Fenleria.Shared.Tokens.Tokens;
using System;

namespace Fenleria.Shared.Tokens.Exceptions
{
    public class MissingTokenSegmentException : Exception
    {
        public MissingTokenSegmentException(Tokens.TokenName tokenName, int segmentNumber)
            : base($"The \"{tokenName}\" token contains invalid number of segment/segments: {segmentNumber}.") { }

        public MissingTokenSegmentException(Tokens.TokenName tokenName, int segmentNumber, Exception innerException)
            : base($"The \"{tokenName}\" token contains invalid number of segment/segments: {segmentNumber}.", innerException) { }

        public MissingTokenSegmentException(string message, Tokens.TokenName tokenName, int segmentNumber, Exception innerException = null)
            : base($"{message}. The \"{tokenName}\" token contains invalid number of segment/segments: {segmentNumber}.", innerException) { }
    }
}
