/*
 * Drops telemetry below a configured severity before passing the rest to the next processor in the
 * Application Insights chain. With no level set, every item passes.
 */
namespace Fenleria.Shared.Telemetry.Processors
{
    using Microsoft.ApplicationInsights.Channel;
    using Microsoft.ApplicationInsights.DataContracts;
    using Microsoft.ApplicationInsights.Extensibility;

    internal class SeverityLevelProcessor : ITelemetryProcessor
    {
        private readonly SeverityLevel? severityLevel;

        private readonly ITelemetryProcessor nextProcessor;

        public SeverityLevelProcessor(SeverityLevel? severityLevel, ITelemetryProcessor nextProcessor)
        {
            this.severityLevel = severityLevel;
            this.nextProcessor = nextProcessor;
        }

        public void Process(ITelemetry item)
        {
            if (TelemetryShouldBeSuppressed(item, this.severityLevel))
            {
                return;
            }

            this.nextProcessor.Process(item);
        }

        internal static bool TelemetryShouldBeSuppressed(ITelemetry item, SeverityLevel? severityLevel)
        {
            // Exceptions always pass. With a Warning threshold, an Information trace is dropped
            // and an Error trace is kept. Non-trace items compare against null, which is false, so
            // they pass. A Critical threshold drops everything except exceptions.
            return severityLevel.HasValue 
                   && !(item is ExceptionTelemetry)
                   && ((item as TraceTelemetry)?.SeverityLevel < severityLevel
                       || severityLevel > SeverityLevel.Error);
        }
    }
}
