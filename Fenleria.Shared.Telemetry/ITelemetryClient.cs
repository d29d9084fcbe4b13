/*
 * Declares the telemetry operations that callers depend on, independent of the Application
 * Insights wrapper that implements them. Each overload family reaches the same result; the shorter
 * forms supply empty dictionaries or no message for the arguments they omit.
 */
namespace Fenleria.Shared.Telemetry
{
    using System;
    using System.Collections.Generic;
    using Microsoft.ApplicationInsights;
    using Models;

    public interface ITelemetryClient
    {
        /// <summary>
        /// Gives callers direct access to the SDK client for anything these methods do not expose.
        /// </summary>
        TelemetryClient ApplicationInsightsClient { get; }

        void Flush();

        /// <summary>
        /// In ApplicationInsightsTelemetryClient, entries added here join every later event, trace
        /// and exception, and they overwrite earlier values with the same key.
        /// </summary>
        void AddCustomProperties(IDictionary<string, string> properties);

        void AddCustomMetrics(IDictionary<string, double> metrics);

        void TrackEvent(string eventName);

        void TrackEvent(string eventName, IDictionary<string, string> additionalProperties);

        void TrackEvent(string eventName, IDictionary<string, double> additionalMetrics);

        void TrackEvent(
            string eventName,
            IDictionary<string, string> additionalProperties,
            IDictionary<string, double> additionalMetrics);

        /// <summary>
        /// Information and warning traces accept extra properties but no metrics.
        /// </summary>
        void TrackInformation(string message);

        void TrackInformation(string message, IDictionary<string, string> additionalProperties);

        void TrackWarning(string message);

        void TrackWarning(string message, IDictionary<string, string> additionalProperties);

        /// <summary>
        /// The exception overloads differ only in which of message, properties and metrics they
        /// supply.
        /// </summary>
        void TrackException(Exception ex);

        void TrackException(Exception ex, string message);

        void TrackException(Exception ex, IDictionary<string, double> additionalMetrics);

        void TrackException(Exception ex, IDictionary<string, string> additionalProperties);

        void TrackException(
            Exception ex, 
            IDictionary<string, string> additionalProperties, 
            IDictionary<string, double> additionalMetrics);

        void TrackException(
            Exception ex,
            string message, 
            IDictionary<string, string> additionalProperties, 
            IDictionary<string, double> additionalMetrics);

        void TrackDependency(DependencyTelemetryProperties dependencyProperties);

        void TrackRequest(string name, DateTimeOffset startTime, TimeSpan duration, string resultCode, bool success);
    }
}
