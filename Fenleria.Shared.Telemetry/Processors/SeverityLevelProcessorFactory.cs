/*
 * Parses a configured severity name once and gives that threshold to each SeverityLevelProcessor
 * it creates.
 */
namespace Fenleria.Shared.Telemetry.Processors
{
    using System;
    using Microsoft.ApplicationInsights.DataContracts;
    using Microsoft.ApplicationInsights.Extensibility;
    using Microsoft.ApplicationInsights.WorkerService;

    internal class SeverityLevelProcessorFactory : ITelemetryProcessorFactory
    {
        private readonly SeverityLevel? severityLevel;

        public SeverityLevelProcessorFactory(string severityLevel)
        {
            // A null or empty setting turns filtering off instead of failing.
            if (string.IsNullOrEmpty(severityLevel))
            {
                this.severityLevel = null;
                return;
            }

            // Enum.TryParse without ignoreCase is case-sensitive, so "Warning" parses but
            // "warning" throws when the factory is constructed.
            if (!Enum.TryParse(severityLevel, out SeverityLevel parsedSeverityLevel))
            {
                throw new ArgumentException(
                    "Incorrect SeverityLevel value provided. Valid values are 'Verbose', 'Information', 'Warning', 'Error', 'Critical'.",
                    nameof(severityLevel));
            }

            this.severityLevel = parsedSeverityLevel;
        }

        /// <summary>
        /// Each processor chain built receives a new processor with the same threshold.
        /// </summary>
        public ITelemetryProcessor Create(ITelemetryProcessor nextProcessor)
        {
            return new SeverityLevelProcessor(this.severityLevel, nextProcessor);
        }
    }
}
