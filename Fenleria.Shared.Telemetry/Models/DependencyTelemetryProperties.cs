/*
 * Carries the values that TrackDependency hands to the DependencyTelemetry constructor: what was
 * called, where, when it started, how long it took, its result code and whether it succeeded.
 */
namespace Fenleria.Shared.Telemetry.Models
{
    using System;

    public class DependencyTelemetryProperties
    {
        public string DependencyTypeName { get; set; }

        public string Target { get; set; }

        public string DependencyName { get; set; }

        public string Data { get; set; }

        public DateTimeOffset StartTime { get; set; }

        public TimeSpan Duration { get; set; }

        public string ResultCode { get; set; }

        public bool Success { get; set; }
    }
}
