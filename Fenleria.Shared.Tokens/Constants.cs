/*
 * Shared JSON settings: camelCase names, case-insensitive reading and indented output.
 */
using System.Text.Json;

namespace Fenleria.Shared.Tokens;

public static class Constants
{
    public static readonly JsonSerializerOptions DefaultJsonSerializerOptions = new() { WriteIndented = true, PropertyNameCaseInsensitive = true, PropertyNamingPolicy = JsonNamingPolicy.CamelCase };
}
