// Stand-in for the Application Insights ingestion service, on this machine only. It accepts the
// SDK's track posts (newline-delimited JSON, gzip or plain), prints each item it receives and
// answers with the counts received and accepted, as the real service does.
// Usage: dotnet run --project stubs/IngestionStub [-- port]   (default port 5080)
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.Json;

var port = args.Length > 0 ? args[0] : "5080";
using var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"Ingestion stand-in listening on http://127.0.0.1:{port}/");

while (true)
{
    var context = await listener.GetContextAsync();
    Stream body = context.Request.InputStream;
    if (string.Equals(context.Request.Headers["Content-Encoding"], "gzip", StringComparison.OrdinalIgnoreCase))
    {
        body = new GZipStream(body, CompressionMode.Decompress);
    }
    var lines = new StreamReader(body).ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

    int accepted = 0;
    foreach (var line in lines)
    {
        try
        {
            var item = JsonDocument.Parse(line).RootElement;
            var data = item.GetProperty("data");
            var baseData = data.GetProperty("baseData");
            string text = baseData.TryGetProperty("message", out var message) ? message.ToString()
                : baseData.TryGetProperty("name", out var name) ? name.ToString()
                : baseData.TryGetProperty("exceptions", out var exceptions) ? exceptions[0].GetProperty("message").ToString()
                : "";
            string properties = baseData.TryGetProperty("properties", out var props) ? " " + props.GetRawText() : "";
            Console.WriteLine($"{context.Request.Url!.AbsolutePath} {data.GetProperty("baseType")}: {text}{properties}");
            accepted++;
        }
        catch (Exception ex) when (ex is JsonException or KeyNotFoundException or InvalidOperationException)
        {
            Console.WriteLine($"{context.Request.Url!.AbsolutePath} rejected: {line}");
        }
    }

    var answer = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { itemsReceived = lines.Length, itemsAccepted = accepted, errors = Array.Empty<object>() }));
    context.Response.StatusCode = accepted == lines.Length ? 200 : 206;
    context.Response.ContentType = "application/json";
    await context.Response.OutputStream.WriteAsync(answer);
    context.Response.Close();
}
