/*
 * Registers a severity filter factory as a singleton for the Application Insights worker setup,
 * which uses it to insert a SeverityLevelProcessor into the telemetry pipeline.
 */
namespace Fenleria.Shared.Telemetry
{
    using Microsoft.ApplicationInsights.Extensibility;
    using Microsoft.ApplicationInsights.WorkerService;
    using Microsoft.Extensions.DependencyInjection;
    using Processors;

    public static class DependencyInjection
    {
        /// <summary>
        /// The level string is parsed when the factory is built, so an unknown name throws
        /// ArgumentException here.
        /// </summary>
        public static IServiceCollection AddSeverityLevelProcessor(this IServiceCollection services, string severityLevel)
        {
            // Set global filters
            services.AddSingleton<ITelemetryProcessorFactory>(new SeverityLevelProcessorFactory(severityLevel));
            return services;
        }
    }
}
