/*
 * Validates a license JWT whose signing certificate is fetched from a URL named in the token's own
 * header. When the caller gives no key, ValidateAsync installs an X.509 key generator on the
 * validation details, and that generator downloads the key through GetPublicKeyBytes. Public keys
 * are cached for three hours under their kid. Validation itself is the base JsonWebTokenHandler
 * check.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;

using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

using Fenleria.Shared.Tokens.Entities.HttpResponses;
using Fenleria.Shared.Tokens.Tokens.Validation;

namespace Fenleria.Shared.Tokens.Tokens;

public class LicenseToken : MiscellaneousToken
{
    public const string PublicKeyClaim = "pkurl";
    public const string IssuerClaim = "Example Licensing";

    private readonly string requestOrigin;


    public LicenseToken(string tokenValue, string requestOrigin) : base(tokenValue)
    {
        this.requestOrigin = requestOrigin;
    }


    public override async Task<TokenValidationResult> ValidateAsync(JwtTokenValidationDetails validationDetails, HttpClient httpClient)
    {
        // The origin is sent as a header on the key download, so validation stops here when it is
        // missing.
        if (requestOrigin == null)
            throw new InvalidOperationException("requestOrigin is not provided");

        // The generator is stored on the caller's validationDetails, which will dispose it later.
        // A key that the caller supplied is used as it is, and nothing is downloaded.
        if (validationDetails.SecurityKey == null)
        {
            validationDetails.SecurityKey = new X509SecurityKeyGenerator(async () => await GetPublicKeyBytes(httpClient))
            { KeyStorageFlags = X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet };
        }

        return await base.ValidateAsync(validationDetails, httpClient);
    }

    private async Task<byte[]> GetPublicKeyBytes(HttpClient httpClient)
    {
        // Both the kid and the pkurl header must be present as strings, or GetHeaderValue throws.
        // For kid "k1" the cache key is "PUBK-k1" and the request goes to the pkurl value followed
        // by "/k1".
        var keyId = GetHeaderValue("kid");
        var publicKey = Caching.GetItemFromCache<string>(GetCacheKey(keyId));
        if (publicKey is not null) return Convert.FromBase64String(publicKey);

        var publicKeyUrl = GetHeaderValue(PublicKeyClaim);

        using var message = new HttpRequestMessage(HttpMethod.Get, new Uri($"{publicKeyUrl}/{keyId}"));

        message.Headers.Add("x-origin", requestOrigin);
        var response = await httpClient.SendAsync(message);
        // A non-success status throws here, before anything is cached.
        response.EnsureSuccessStatusCode();

        var resp = await response.Content.ReadFromJsonAsync<PublicKeyResponse>(Constants.DefaultJsonSerializerOptions);

        // The Base64 text is cached rather than the bytes, and each hit decodes it again.
        Caching.AddItemToCache(GetCacheKey(keyId), resp.PublicKeyValue, new TimeSpan(3, 0, 0));

        return Convert.FromBase64String(resp.PublicKeyValue);
    }

    private static string GetCacheKey(string keyId) => $"PUBK-{keyId}";

    #region Helper functions

    /// <summary>
    /// Throws ArgumentNullException, named after the key, when the header is absent or its value is
    /// not a string.
    /// </summary>
    internal string GetHeaderValue(string key)
    {
        if (!TryGetHeaderValue<object>(key, out var obj))
            throw new ArgumentNullException(key);
        if (obj is not string str)
            throw new ArgumentNullException(key);
        return str;
    }

    #endregion
}
