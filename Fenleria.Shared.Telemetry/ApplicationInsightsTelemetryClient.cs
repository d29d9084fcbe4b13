/*
 * Wraps an Application Insights TelemetryClient so that every event, trace and exception it sends
 * carries base properties and metrics held by the instance. AddCustomProperties and
 * AddCustomMetrics merge entries into those base dictionaries. The dictionaries last for the life
 * of the object and apply to every later Track call. Each Track overload leads to one worker
 * method, which combines the base values with the per-call dictionaries through CombineProperties
 * before calling the SDK client. When both hold the same key, the per-call value wins. Dependency
 * and request tracking go straight to the SDK without the base values.
 */
namespace Fenleria.Shared.Telemetry
{
    using System;
    using System.Collections.Generic;
    using Microsoft.ApplicationInsights;
    using Microsoft.ApplicationInsights.DataContracts;
    using Microsoft.ApplicationInsights.Extensibility;
    using Models;

    public class ApplicationInsightsTelemetryClient : ITelemetryClient
    {
        /// <summary>
        /// Passed in place of omitted arguments by the shorter overloads. Nothing here writes to
        /// these dictionaries, because CombineProperties copies into a new one, so one instance
        /// serves every call.
        /// </summary>
        private readonly IDictionary<string, string> emptyProperties = new Dictionary<string, string>();

        private readonly IDictionary<string, double> emptyMetrics = new Dictionary<string, double>();

        /// <summary>
        /// Attached to each event, trace and exception. AddCustomProperties fills it, and a later
        /// entry with the same key overwrites the earlier one.
        /// </summary>
        private readonly IDictionary<string, string> baseProperties;

        /// <summary>
        /// Metric counterpart of baseProperties, attached to events and exceptions but never to
        /// traces.
        /// </summary>
        private readonly IDictionary<string, double> baseMetrics;

        /// <summary>
        /// Calls made directly on this client skip the base properties and metrics.
        /// </summary>
        public TelemetryClient ApplicationInsightsClient { get; }

        public ApplicationInsightsTelemetryClient(TelemetryConfiguration telemetryConfiguration)
        {
            this.ApplicationInsightsClient = new TelemetryClient(telemetryConfiguration);
            // Both base dictionaries start empty, so until something is added the Track methods
            // send only the per-call values.
            this.baseProperties = new Dictionary<string, string>();
            this.baseMetrics = new Dictionary<string, double>();
        }

        /// <summary>
        /// Merges into the base set rather than replacing it: with base {A: "x"} and input {A: "y",
        /// B: "z"}, the base becomes {A: "y", B: "z"}.
        /// </summary>
        public void AddCustomProperties(IDictionary<string, string> properties)
        {
            this.AddCustomPropertiesOrMetrics(properties);
        }

        public void AddCustomMetrics(IDictionary<string, double> metrics)
        {
            this.AddCustomPropertiesOrMetrics(metrics);
        }

        public void TrackEvent(string eventName)
        {
            this.TrackEvent(eventName, this.emptyProperties, this.emptyMetrics);
        }

        public void TrackEvent(string eventName, IDictionary<string, string> additionalProperties)
        {
            this.TrackEvent(eventName, additionalProperties, this.emptyMetrics);
        }

        public void TrackEvent(string eventName, IDictionary<string, double> additionalMetrics)
        {
            this.TrackEvent(eventName, this.emptyProperties, additionalMetrics);
        }

        /// <summary>
        /// Null dictionaries are rejected because CombineProperties would quietly treat null as
        /// empty. For example, base {Env: "dev"} plus additional {Env: "qa", Step: "2"} sends {Env:
        /// "qa", Step: "2"}.
        /// </summary>
        public void TrackEvent(
            string eventName,
            IDictionary<string, string> additionalProperties,
            IDictionary<string, double> additionalMetrics)
        {
            if (additionalProperties == null)
            {
                throw new ArgumentNullException(nameof(additionalProperties));
            }

            if (additionalMetrics == null)
            {
                throw new ArgumentNullException(nameof(additionalMetrics));
            }

            var properties = this.baseProperties.CombineProperties(additionalProperties);
            var metrics = this.baseMetrics.CombineProperties(additionalMetrics);
            this.ApplicationInsightsClient.TrackEvent(eventName, properties, metrics);
        }

        public void TrackException(Exception ex)
        {
            this.TrackException(ex, null, this.emptyProperties, this.emptyMetrics);
        }

        public void TrackException(Exception ex, string message)
        {
            this.TrackException(ex, message, this.emptyProperties, this.emptyMetrics);
        }
        public void TrackException(Exception ex, IDictionary<string, double> additionalMetrics)
        {
            this.TrackException(ex, null, this.emptyProperties, additionalMetrics);
        }

        public void TrackException(Exception ex, IDictionary<string, string> additionalProperties)
        {
            this.TrackException(ex, null, additionalProperties, this.emptyMetrics);
        }

        public void TrackException(
            Exception ex, 
            IDictionary<string, string> additionalProperties, 
            IDictionary<string, double> additionalMetrics)
        {
            this.TrackException(ex, null, additionalProperties, additionalMetrics);
        }

        /// <summary>
        /// Unlike TrackEvent, this method does not reject null dictionaries, and CombineProperties
        /// then attaches only the base values. Severity is always Error, and a null, empty or
        /// whitespace message is not assigned.
        /// </summary>
        public void TrackException(
            Exception ex,
            string message, 
            IDictionary<string, string> additionalProperties, 
            IDictionary<string, double> additionalMetrics)
        {
            var telemetry = new ExceptionTelemetry(ex) { SeverityLevel = SeverityLevel.Error };

            if (!string.IsNullOrWhiteSpace(message))
            {
                telemetry.Message = message;
            }

            foreach (var prop in this.baseProperties.CombineProperties(additionalProperties))
            {
                telemetry.Properties.Add(prop);
            }

            foreach (var metric in this.baseMetrics.CombineProperties(additionalMetrics))
            {
                telemetry.Metrics.Add(metric);
            }

            this.ApplicationInsightsClient.TrackException(telemetry);
        }

        /// <summary>
        /// Information and warning traces share one private path and differ only in the severity
        /// handed to the SDK.
        /// </summary>
        public void TrackInformation(string message)
        {
            this.TrackTrace(message, SeverityLevel.Information);
        }

        public void TrackInformation(string message, IDictionary<string, string> additionalProperties)
        {
            this.TrackTrace(message, SeverityLevel.Information, additionalProperties);
        }

        public void TrackWarning(string message)
        {
            this.TrackTrace(message, SeverityLevel.Warning);
        }

        public void TrackWarning(string message, IDictionary<string, string> additionalProperties)
        {
            this.TrackTrace(message, SeverityLevel.Warning, additionalProperties);
        }

        public void TrackDependency(DependencyTelemetryProperties dependencyProperties)
        {
            // The fields are passed by position, so their order must match the DependencyTelemetry
            // constructor's parameter order.
            var dependency = new DependencyTelemetry(
                dependencyProperties.DependencyTypeName,
                dependencyProperties.Target,
                dependencyProperties.DependencyName,
                dependencyProperties.Data,
                dependencyProperties.StartTime,
                dependencyProperties.Duration,
                dependencyProperties.ResultCode,
                dependencyProperties.Success);

            this.ApplicationInsightsClient.TrackDependency(dependency);
        }

        public void TrackRequest(string name, DateTimeOffset startTime, TimeSpan duration, string resultCode, bool success)
        {
            var telemetry = new RequestTelemetry(name, startTime, duration, resultCode, success);
            this.ApplicationInsightsClient.TrackRequest(telemetry);
        }

        /// <summary>
        /// Pushes buffered telemetry out through the SDK client, so that queued items can be sent
        /// before the process ends.
        /// </summary>
        public void Flush()
        {
            this.ApplicationInsightsClient.Flush();
        }

        private void TrackTrace(string message, SeverityLevel severity)
        {
            // A fresh empty dictionary satisfies the null check in the three-argument overload.
            this.TrackTrace(message, severity, new Dictionary<string, string>());
        }

        /// <summary>
        /// Traces carry only properties; the base metrics are not attached.
        /// </summary>
        private void TrackTrace(string message, SeverityLevel severity, IDictionary<string, string> additionalProperties)
        {
            if (additionalProperties == null)
            {
                throw new ArgumentNullException(nameof(additionalProperties));
            }

            var properties = this.baseProperties.CombineProperties(additionalProperties);
            this.ApplicationInsightsClient.TrackTrace(message, severity, properties);
        }

        /// <summary>
        /// The runtime type test sends string-valued dictionaries to baseProperties and
        /// double-valued ones to baseMetrics.
        /// </summary>
        private void AddCustomPropertiesOrMetrics<T, T1>(IDictionary<T, T1> propertyValues)
        {
            if (propertyValues == null)
            {
                throw new ArgumentNullException(nameof(propertyValues));
            }

            if (propertyValues is IDictionary<string, string> stringProperties)
            {
                this.AddCustomPropertiesToBaseProperties(stringProperties);
            }
            else if (propertyValues is IDictionary<string, double> numberProperties)
            {
                this.AddCustomMetricsToBaseProperties(numberProperties);
            }
            else
            {
                throw new InvalidOperationException("Cannot add custom properties - Mismatching property type");
            }
        }

        /// <summary>
        /// New keys are added and existing keys take the new value, so repeated keys never throw.
        /// </summary>
        private void AddCustomPropertiesToBaseProperties(IDictionary<string, string> basePropertiesExtension)
        {
            foreach (var keyValuePair in basePropertiesExtension)
            {
                if (!this.baseProperties.ContainsKey(keyValuePair.Key))
                {
                    this.baseProperties.Add(keyValuePair);
                }
                else
                {
                    this.baseProperties[keyValuePair.Key] = keyValuePair.Value;
                }
            }
        }

        /// <summary>
        /// Same add-or-overwrite rule as for properties, applied to baseMetrics.
        /// </summary>
        private void AddCustomMetricsToBaseProperties(IDictionary<string, double> baseMetricsExtension)
        {
            foreach (var keyValuePair in baseMetricsExtension)
            {
                if (!this.baseMetrics.ContainsKey(keyValuePair.Key))
                {
                    this.baseMetrics.Add(keyValuePair);
                }
                else
                {
                    this.baseMetrics[keyValuePair.Key] = keyValuePair.Value;
                }
            }
        }
    }
}
