/*
 * Rewrites the LogLevel property of trace and exception telemetry when it reads Information but
 * the item's SeverityLevel names a different level, keeping the old value under
 * LogLevelPreEscalation. Items without a LogLevel property, or with any other LogLevel text, pass
 * through unchanged.
 */
namespace Fenleria.Shared.Telemetry.Initializers
{
    using System;
    using Microsoft.ApplicationInsights.Channel;
    using Microsoft.ApplicationInsights.DataContracts;
    using Microsoft.ApplicationInsights.Extensibility;
    using Microsoft.Extensions.Logging;

    public class LogLevelTelemetryInitializer : ITelemetryInitializer
    {
        private const string LogLevelKey = "LogLevel";
        private const string LogLevelPreEscalationKey = "LogLevelPreEscalation";

        public void Initialize(ITelemetry telemetry)
        {
            // Only telemetry that has properties and already carries a LogLevel entry is
            // considered.
            if (telemetry is ISupportProperties telemetrySupportProperties && telemetrySupportProperties.Properties.ContainsKey(LogLevelKey))
            {
                if (telemetry is TraceTelemetry telemetryTrace && string.Equals(telemetryTrace.Properties[LogLevelKey], LogLevel.Information.ToString(),StringComparison.InvariantCultureIgnoreCase))
                {
                    // Compares the property text with the severity name, ignoring case. With
                    // LogLevel "Information" and SeverityLevel Warning, LogLevelPreEscalation
                    // becomes "Information" and LogLevel becomes "Warning". A Verbose severity
                    // maps to "Trace".
                    if (!string.Equals(telemetryTrace.Properties[LogLevelKey], telemetryTrace.SeverityLevel.ToString(),StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The old value has to be saved before LogLevel is overwritten, or it is
                        // lost.
                        telemetryTrace.Properties[LogLevelPreEscalationKey] =
                            telemetryTrace.Properties[LogLevelKey];
                        telemetryTrace.Properties[LogLevelKey] =
                            telemetryTrace.SeverityLevel.MapToLogLevel().ToString();
                    }
                }

                // Same rewrite for exceptions. The two blocks test different types, so at most one
                // applies to any item.
                if (telemetry is ExceptionTelemetry telemetryException &&
                    string.Equals(telemetryException.Properties[LogLevelKey], LogLevel.Information.ToString(),
                        StringComparison.InvariantCultureIgnoreCase))
                {
                    if (!string.Equals(telemetryException.Properties[LogLevelKey],
                        telemetryException.SeverityLevel.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        telemetryException.Properties[LogLevelPreEscalationKey] =
                            telemetryException.Properties[LogLevelKey];
                        telemetryException.Properties[LogLevelKey] =
                            telemetryException.SeverityLevel.MapToLogLevel().ToString();
                    }
                }
            }
        }
    }
}
