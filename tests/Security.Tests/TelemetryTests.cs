using System.Collections.Concurrent;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Channel;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.ApplicationInsights.WorkerService;
using Microsoft.Extensions.DependencyInjection;
using Fenleria.Shared.Telemetry;
using Fenleria.Shared.Telemetry.Models;
using Xunit;

namespace Security.Tests;

public class TelemetryTests
{
    /// <summary>
    /// The ingestion endpoint is on this machine. Items go to the capturing channel in any case.
    /// </summary>
    private const string ConnectionString = "InstrumentationKey=00000000-0000-0000-0000-000000000001;IngestionEndpoint=http://127.0.0.1:9/";

    /// <summary>Captures what the client sends instead of posting it.</summary>
    private sealed class CapturingChannel : ITelemetryChannel
    {
        /// <summary>
        /// A queue keeps items in the order they were sent, and the tests index them by that order.
        /// </summary>
        public ConcurrentQueue<ITelemetry> Items { get; } = new();
        public bool Flushed { get; private set; }
        public bool? DeveloperMode { get; set; }
        public string EndpointAddress { get; set; }
        public void Send(ITelemetry item) => Items.Enqueue(item);
        /// <summary>
        /// Only records that Flush was called. Every item is already in the queue when Send
        /// returns.
        /// </summary>
        public void Flush() => Flushed = true;
        public void Dispose() { }
    }

    private static (ApplicationInsightsTelemetryClient Client, CapturingChannel Channel) CreateClient()
    {
        var channel = new CapturingChannel();
        var configuration = new TelemetryConfiguration { ConnectionString = ConnectionString, TelemetryChannel = channel };
        return (new ApplicationInsightsTelemetryClient(configuration), channel);
    }

    [Fact]
    public void ClientMergesBasePropertiesAndMetricsIntoEachRecord()
    {
        var (client, channel) = CreateClient();
        // A later call overrides an earlier one key by key. "app" ends as filing2 and "env" stays
        // base.
        client.AddCustomProperties(new Dictionary<string, string> { ["env"] = "base", ["app"] = "filing" });
        client.AddCustomProperties(new Dictionary<string, string> { ["app"] = "filing2" });
        client.AddCustomMetrics(new Dictionary<string, double> { ["size"] = 1 });

        // Values passed with the call win over the base values of the same key: env is call and
        // size is 2.
        client.TrackEvent("saved", new Dictionary<string, string> { ["env"] = "call" }, new Dictionary<string, double> { ["size"] = 2 });
        client.TrackInformation("info");
        client.TrackWarning("warn", new Dictionary<string, string> { ["w"] = "1" });
        client.TrackException(new InvalidOperationException("boom"), "custom message", null, null);
        client.TrackDependency(new DependencyTelemetryProperties { DependencyTypeName = "HTTP", Target = "host", DependencyName = "GET /", Data = "/", StartTime = DateTimeOffset.UtcNow, Duration = TimeSpan.FromSeconds(1), ResultCode = "200", Success = true });
        client.TrackRequest("POST /file", DateTimeOffset.UtcNow, TimeSpan.FromSeconds(2), "201", true);
        client.Flush();

        var items = channel.Items.ToArray();
        var saved = Assert.IsType<EventTelemetry>(items[0]);
        Assert.Equal("call", saved.Properties["env"]);
        Assert.Equal("filing2", saved.Properties["app"]);
        Assert.Equal(2, saved.Metrics["size"]);

        var info = Assert.IsType<TraceTelemetry>(items[1]);
        Assert.Equal(SeverityLevel.Information, info.SeverityLevel);
        Assert.Equal("base", info.Properties["env"]);
        var warning = Assert.IsType<TraceTelemetry>(items[2]);
        Assert.Equal(SeverityLevel.Warning, warning.SeverityLevel);
        Assert.Equal("1", warning.Properties["w"]);

        var exception = Assert.IsType<ExceptionTelemetry>(items[3]);
        Assert.Equal(SeverityLevel.Error, exception.SeverityLevel);
        Assert.Equal("custom message", exception.Message);
        Assert.Equal("base", exception.Properties["env"]);
        // Base metrics reach exceptions as well as events.
        Assert.Equal(1, exception.Metrics["size"]);

        var dependency = Assert.IsType<DependencyTelemetry>(items[4]);
        Assert.Equal("host", dependency.Target);
        // Dependencies do not get the base properties.
        Assert.False(dependency.Properties.ContainsKey("env"));
        Assert.Equal("201", Assert.IsType<RequestTelemetry>(items[5]).ResponseCode);
        Assert.True(channel.Flushed);
    }

    [Fact]
    public void ClientRejectsNullDictionariesWhereItsMethodsDo()
    {
        var (client, _) = CreateClient();
        // Each null dictionary throws ArgumentNullException, although TrackException above accepts
        // nulls.
        Assert.Throws<ArgumentNullException>(() => client.TrackEvent("e", null, new Dictionary<string, double>()));
        Assert.Throws<ArgumentNullException>(() => client.TrackEvent("e", new Dictionary<string, string>(), null));
        Assert.Throws<ArgumentNullException>(() => client.TrackInformation("i", null));
        Assert.Throws<ArgumentNullException>(() => client.AddCustomProperties(null));
    }

    private static (TelemetryClient Client, CapturingChannel Channel) WorkerServiceClient(string severityLevel)
    {
        var channel = new CapturingChannel();
        var services = new ServiceCollection();
        // Registered before the SDK is added, so its pipeline sends to the capturing channel.
        services.AddSingleton<ITelemetryChannel>(channel);
        services.AddApplicationInsightsTelemetryWorkerService(options =>
        {
            options.ConnectionString = ConnectionString;
            // Every module that would send items of its own is off, so the channel holds only the
            // four items the test sends.
            options.EnableQuickPulseMetricStream = false;
            options.EnableAdaptiveSampling = false;
            options.EnableHeartbeat = false;
            options.EnableAzureInstanceMetadataTelemetryModule = false;
            options.EnableAppServicesHeartbeatTelemetryModule = false;
            options.EnablePerformanceCounterCollectionModule = false;
            options.EnableEventCounterCollectionModule = false;
            options.EnableDependencyTrackingTelemetryModule = false;
            options.AddAutoCollectedMetricExtractor = false;
        });
        services.AddSeverityLevelProcessor(severityLevel);
        var provider = services.BuildServiceProvider();
        // The client is built from the provider's configuration, so the registered severity
        // processor is in its chain.
        return (new TelemetryClient(provider.GetRequiredService<TelemetryConfiguration>()), channel);
    }

    private static string[] Sent(string severityLevel)
    {
        var (client, channel) = WorkerServiceClient(severityLevel);
        client.TrackTrace("information", SeverityLevel.Information);
        client.TrackTrace("error", SeverityLevel.Error);
        client.TrackEvent("event");
        client.TrackException(new ExceptionTelemetry(new Exception("exception")) { Message = "exception" });
        return channel.Items.Select(item => item switch
        {
            TraceTelemetry trace => trace.Message,
            EventTelemetry e => e.Name,
            ExceptionTelemetry ex => ex.Message,
            _ => "other"
        }).ToArray();
    }

    [Fact]
    public void SeverityLevelProcessorFiltersTheWorkerServicePipeline()
    {
        // At Warning only the Information trace is dropped. At Critical the Error trace and the
        // event go too, and only the exception remains.
        Assert.Equal(new[] { "error", "event", "exception" }, Sent("Warning"));
        Assert.Equal(new[] { "exception" }, Sent("Critical"));
        // Null or empty means no filtering.
        Assert.Equal(new[] { "information", "error", "event", "exception" }, Sent(null));
        Assert.Equal(new[] { "information", "error", "event", "exception" }, Sent(""));
        // Assert.Throws matches the exact type. Level names are case-sensitive, so "warning" is
        // refused.
        Assert.Throws<ArgumentException>(() => new ServiceCollection().AddSeverityLevelProcessor("warning"));
    }

    [Fact]
    public void LogLevelInitializersEscalateInformationToTheSeverity()
    {
        // Two initializer types with the same name must behave alike. The unqualified one resolves
        // through the using directives.
        foreach (ITelemetryInitializer initializer in new ITelemetryInitializer[] { new Fenleria.Shared.Telemetry.Initializers.LogLevelTelemetryInitializer(), new LogLevelTelemetryInitializer() })
        {
            var trace = new TraceTelemetry("t", SeverityLevel.Warning);
            trace.Properties["LogLevel"] = "Information";
            var exception = new ExceptionTelemetry(new Exception()) { SeverityLevel = SeverityLevel.Critical };
            exception.Properties["LogLevel"] = "Information";
            var unchanged = new TraceTelemetry("t", SeverityLevel.Information);
            unchanged.Properties["LogLevel"] = "Information";

            initializer.Initialize(trace);
            initializer.Initialize(exception);
            initializer.Initialize(unchanged);

            // A LogLevel of Information is raised to the item's own severity, and the old value is
            // kept in LogLevelPreEscalation.
            Assert.Equal("Warning", trace.Properties["LogLevel"]);
            Assert.Equal("Information", trace.Properties["LogLevelPreEscalation"]);
            Assert.Equal("Critical", exception.Properties["LogLevel"]);
            // When the severity is already Information, nothing changes and no
            // LogLevelPreEscalation entry is added.
            Assert.False(unchanged.Properties.ContainsKey("LogLevelPreEscalation"));
        }
    }
}
