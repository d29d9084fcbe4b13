/*
 * Helpers that merge telemetry dictionaries and translate Application Insights severities into
 * Microsoft.Extensions.Logging levels, used by the telemetry client and the log-level initializer.
 */
namespace Fenleria.Shared.Telemetry
{
    using System.Collections.Generic;
    using Microsoft.ApplicationInsights.DataContracts;
    using Microsoft.Extensions.Logging;

    internal static class TelemetryExtensions
    {
        public static IDictionary<T, T1> CombineProperties<T, T1>(
            this IDictionary<T, T1> baseDictionary,
            IDictionary<T, T1> properties = null)
        {
            // Always builds a new dictionary, so neither input changes and callers can pass shared
            // empty dictionaries.
            var combinedDictionary = new Dictionary<T, T1>();

            foreach (var kvp in baseDictionary)
            {
                combinedDictionary.Add(kvp.Key, kvp.Value);
            }

            // A null properties argument returns a plain copy of the base dictionary.
            if (properties != null)
            {
                foreach (var kvp in properties)
                {
                    // Removing before adding lets a key in properties replace the base value,
                    // where Add alone would throw on the duplicate.
                    if (combinedDictionary.ContainsKey(kvp.Key))
                    {
                        combinedDictionary.Remove(kvp.Key);
                    }

                    combinedDictionary.Add(kvp.Key, kvp.Value);
                }
            }

            return combinedDictionary;
        }

        /// <summary>
        /// Verbose becomes Trace, the only renamed level; a null severity or an unlisted value
        /// falls back to Information.
        /// </summary>
        public static LogLevel MapToLogLevel(this SeverityLevel? severityLevel)
        {
            if (severityLevel.HasValue)
            {
                switch (severityLevel.Value)
                {
                    case SeverityLevel.Critical:
                        return LogLevel.Critical;
                    case SeverityLevel.Error:
                        return LogLevel.Error;
                    case SeverityLevel.Information:
                        return LogLevel.Information;
                    case SeverityLevel.Verbose:
                        return LogLevel.Trace;
                    case SeverityLevel.Warning:
                        return LogLevel.Warning;
                }
            }
            
            return LogLevel.Information;
        }
    }
}
