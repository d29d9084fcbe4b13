/*
 * Rewrites the "LogLevel" property on trace and exception telemetry when it reads Information but
 * the item's severity level differs, keeping the old value under "LogLevelPreEscalation". Other
 * telemetry, and items without that property, pass through unchanged.
 */
using System;
using Microsoft.ApplicationInsights.Channel;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.Extensions.Logging;

namespace Fenleria.Shared.Telemetry
{
    public class LogLevelTelemetryInitializer : ITelemetryInitializer
    {
        public void Initialize(ITelemetry telemetry)
        {
            TraceTelemetry trace = telemetry as TraceTelemetry;

            if (trace != null && trace.Properties.ContainsKey("LogLevel"))
            {
                // Only Information entries are touched, compared case-insensitively; any other
                // recorded level stays even if severity differs.
                if (string.Equals(trace.Properties["LogLevel"], LogLevel.Information.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    // Equal text means severity is also Information, so nothing changes; e.g.
                    // LogLevel "Information" with severity Error stores "Information" as the
                    // pre-escalation value and sets LogLevel to Error's mapped name.
                    if (!string.Equals(trace.Properties["LogLevel"], trace.SeverityLevel.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        trace.Properties["LogLevelPreEscalation"] = trace.Properties["LogLevel"];
                        trace.Properties["LogLevel"] = trace.SeverityLevel.MapToLogLevel().ToString();
                    }
                }
            }

            ExceptionTelemetry exception = telemetry as ExceptionTelemetry;

            if (exception != null && exception.Properties.ContainsKey("LogLevel"))
            {
                // Same rule as for traces, applied to exception telemetry.
                if (string.Equals(exception.Properties["LogLevel"], LogLevel.Information.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    if (!string.Equals(exception.Properties["LogLevel"], exception.SeverityLevel.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        exception.Properties["LogLevelPreEscalation"] = exception.Properties["LogLevel"];
                        exception.Properties["LogLevel"] = exception.SeverityLevel.MapToLogLevel().ToString();
                    }
                }
            }
        }
    }
}
