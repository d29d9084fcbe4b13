// Sends telemetry through a Worker Service container with the severity filter at Warning.
// Usage: dotnet run --project examples/TelemetryExample [-- ingestion-endpoint]
// The ingestion endpoint setting defaults to the local stand-in (stubs/IngestionStub).
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.Extensions.DependencyInjection;
using Fenleria.Shared.Telemetry;

var ingestionEndpoint = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";

var services = new ServiceCollection();
services.AddApplicationInsightsTelemetryWorkerService(options =>
{
    options.ConnectionString = $"InstrumentationKey=00000000-0000-0000-0000-000000000001;IngestionEndpoint={ingestionEndpoint}";
    // Nothing but the ingestion endpoint may be reached: no live metrics, no Azure metadata, no heartbeats.
    options.EnableQuickPulseMetricStream = false;
    options.EnableAzureInstanceMetadataTelemetryModule = false;
    options.EnableAppServicesHeartbeatTelemetryModule = false;
    options.EnableHeartbeat = false;
    options.EnablePerformanceCounterCollectionModule = false;
    options.EnableEventCounterCollectionModule = false;
    options.EnableDependencyTrackingTelemetryModule = false;
    options.AddAutoCollectedMetricExtractor = false;
});
services.AddSeverityLevelProcessor("Warning");
using var provider = services.BuildServiceProvider();

var telemetry = new ApplicationInsightsTelemetryClient(provider.GetRequiredService<TelemetryConfiguration>());
telemetry.AddCustomProperties(new Dictionary<string, string> { ["application"] = "TelemetryExample" });

telemetry.TrackInformation("Below the Warning level: dropped by the severity processor");
telemetry.TrackWarning("At the Warning level: sent");
telemetry.TrackEvent("DocumentFiled", new Dictionary<string, string> { ["library"] = "Contracts" });
telemetry.TrackException(new InvalidOperationException("Upload failed"), "Upload of contract.msg failed");
telemetry.Flush();
// The server channel sends asynchronously; give it time to post before the process ends.
Thread.Sleep(TimeSpan.FromSeconds(5));
Console.WriteLine($"Sent a warning, an event and an exception to {ingestionEndpoint}; the information trace was dropped.");
