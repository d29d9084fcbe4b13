/*
 * Tests a JWT service that signs tokens from claim dictionaries, validates them back to claims,
 * and turns each kind of failure into a typed exception with a reason. One RSA key pair is created
 * once per run and shared: Generate signs with it, and Details builds validation settings that
 * trust it. A token from Generate therefore validates unless a test changes the key, issuer,
 * audience or lifetime on one side only. The Entra and Azure AD tests first put OpenID Connect
 * metadata into the shared cache. The license tests hand-build headers, and the last test pins the
 * exception message formats.
 */
using System.Security.Claims;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using Microsoft.IdentityModel.Tokens;
using Fenleria.Shared.Tokens;
using Fenleria.Shared.Tokens.Exceptions;
using Fenleria.Shared.Tokens.Services;
using Fenleria.Shared.Tokens.Tokens;
using Fenleria.Shared.Tokens.Tokens.Generation;
using Fenleria.Shared.Tokens.Tokens.Validation;
using Xunit;
using TokenName = Fenleria.Shared.Tokens.Tokens.TokenName;

namespace Security.Tests;

public class TokensTests
{
    /// <summary>
    /// Used both when signing and when validating; a test gets an Audience failure by changing only
    /// the validating side.
    /// </summary>
    private const string Audience = "api://filing";
    private const string Issuer = "https://issuer.test";

    /// <summary>A token whose validation is the library's own JsonWebTokenHandler path.</summary>
    private sealed class SignedToken(string value) : MiscellaneousToken(value);

    /// <summary>
    /// Static, so every test and every Rsa() call without arguments share this pair, and only one
    /// 2048-bit key is generated.
    /// </summary>
    private static readonly RSAParameters Key = CreateKey();
    /// <summary>
    /// xUnit creates a new class instance for each test, so each test gets its own service.
    /// </summary>
    private readonly AuthJwtTokenService service = new(new HttpClient());

    private static RSAParameters CreateKey()
    {
        using var rsa = new RSACryptoServiceProvider(2048);
        // Passing true exports the private parts as well, so the same parameters can both sign (in
        // Generate) and verify (in Details).
        return rsa.ExportParameters(true);
    }

    private static RSACryptoServiceProvider Rsa(RSAParameters? parameters = null)
    {
        var rsa = new RSACryptoServiceProvider();
        // With no argument the shared Key is imported; a CreateKey() result gives a key that
        // Details does not trust.
        rsa.ImportParameters(parameters ?? Key);
        return rsa;
    }

    /// <summary>
    /// By default nbf and iat are five minutes in the past and exp is one hour ahead, so the token
    /// is valid now. Expiry -1h with notBefore -2h gives an expired token, and notBefore +1h with
    /// expiry +2h gives one not yet valid.
    /// </summary>
    private Task<string> Generate(Dictionary<string, object> claims, DateTime? expiry = null, string issuer = Issuer, RSAParameters? key = null, DateTime? notBefore = null)
    {
        return service.GenerateToken(new JwtTokenGenerationDetails
        {
            SigningCredentials = new RsaSigningCredentialsGenerator(Rsa(key)),
            Audience = Audience,
            Issuer = issuer,
            NotBefore = notBefore ?? DateTime.UtcNow.AddMinutes(-5),
            Issued = DateTime.UtcNow.AddMinutes(-5),
            Expiry = expiry ?? DateTime.UtcNow.AddHours(1),
            Claims = claims
        });
    }

    /// <summary>
    /// Always trusts the shared Key, whatever the other arguments say.
    /// </summary>
    private static JwtTokenValidationDetails Details(string audience = Audience, string issuer = Issuer, bool propertyBag = false) => new()
    {
        SecurityKey = new RsaSecurityKeyGenerator(Rsa()),
        Audiences = [audience],
        Issuers = [issuer],
        ValidateLifetime = true,
        ValidateIssuerSigningKey = true,
        ReturnPropertyBag = propertyBag
    };

    [Fact]
    public async Task GeneratedRsaTokenValidatesToClaimsOrPropertyBag()
    {
        var token = await Generate(new() { ["scp"] = "User.Read", ["tid"] = "tenant" });

        var claims = await service.ValidateToken(new SignedToken(token), Details());
        Assert.Equal("User.Read", claims["scp"]);
        // The issuer comes back as the iss claim even though the claim dictionary never set it;
        // Generate adds it from the Issuer value.
        Assert.Equal(Issuer, claims["iss"]);

        var bag = await service.ValidateToken(new SignedToken(token), Details(propertyBag: true));
        // Asking for the property bag gives a different result object from the plain claims call.
        Assert.NotSame(claims, bag);
    }

    [Fact]
    public async Task GeneratedX509TokenValidatesWithTheCertificate()
    {
        using var rsa = RSA.Create(2048);
        // The self-signed certificate is valid from one day ago to one day ahead, so lifetime
        // checks on it pass now.
        using var certificate = new CertificateRequest("CN=tokens-test", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
            .CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1));
        // The PFX export carries the private key for signing; the Cert export below holds only the
        // public certificate for validation.
        byte[] pfx = certificate.Export(X509ContentType.Pfx);
        byte[] publicCertificate = certificate.Export(X509ContentType.Cert);

        var token = await service.GenerateToken(new JwtTokenGenerationDetails
        {
            SigningCredentials = new X509SigningCredentialsGenerator(() => Task.FromResult(pfx)),
            Audience = Audience,
            Issuer = Issuer,
            Expiry = DateTime.UtcNow.AddHours(1),
            Claims = new Dictionary<string, object> { ["sub"] = "someone" }
        });

        var details = Details();
        // Replaces the RSA key from Details, so the signature can only verify against the
        // certificate.
        details.SecurityKey = new X509SecurityKeyGenerator(() => Task.FromResult(publicCertificate));
        var claims = await service.ValidateToken(new SignedToken(token), details);
        Assert.Equal("someone", claims["sub"]);
    }

    [Fact]
    public async Task GenerationFailureBecomesTokenCreationException()
    {
        // With a null loader the generator fails, and the service reports this as a
        // TokenCreationException whose inner exception is an InvalidOperationException.
        var ex = await Assert.ThrowsAsync<TokenCreationException>(() => service.GenerateToken(new JwtTokenGenerationDetails
        {
            SigningCredentials = new X509SigningCredentialsGenerator(null)
        }));
        Assert.IsType<InvalidOperationException>(ex.InnerException);
    }

    [Fact]
    public async Task ValidationFailuresCarryTheirReason()
    {
        var claims = new Dictionary<string, object> { ["sub"] = "someone" };
        var token = await Generate(claims);

        // Local helper that expects a TokenValidationException and returns only its
        // ValidationFailedReason.
        async Task<ValidationFailed> Reason(string encoded, JwtTokenValidationDetails details) =>
            (await Assert.ThrowsAsync<TokenValidationException>(() => service.ValidateToken(new SignedToken(encoded), details))).ValidationFailedReason;

        Assert.Equal(ValidationFailed.Audience, await Reason(token, Details(audience: "api://other")));
        Assert.Equal(ValidationFailed.Issuer, await Reason(token, Details(issuer: "https://other.test")));
        // exp one hour ago and nbf two hours ago gives Expired; the next line, with nbf one hour
        // ahead, gives the separate Lifetime reason.
        Assert.Equal(ValidationFailed.Expired, await Reason(await Generate(claims, DateTime.UtcNow.AddHours(-1), notBefore: DateTime.UtcNow.AddHours(-2)), Details()));
        Assert.Equal(ValidationFailed.Lifetime, await Reason(await Generate(claims, DateTime.UtcNow.AddHours(2), notBefore: DateTime.UtcNow.AddHours(1)), Details()));
        // Signed with a freshly generated key that Details does not trust, so only the signature
        // check fails.
        Assert.Equal(ValidationFailed.Signature, await Reason(await Generate(claims, key: CreateKey()), Details()));

        var noKey = Details();
        // A key generator with null input is reported as InvalidArguments with no inner exception.
        noKey.SecurityKey = new RsaSecurityKeyGenerator(null);
        var argumentError = await Assert.ThrowsAsync<TokenValidationException>(() => service.ValidateToken(new SignedToken(token), noKey));
        Assert.Equal(ValidationFailed.InvalidArguments, argumentError.ValidationFailedReason);
        Assert.Null(argumentError.InnerException);
    }

    [Fact]
    public async Task GraphTokenReadsScopesRolesTenantAndExpiry()
    {
        // Scopes are read from the space-separated scp claim.
        var graph = new GraphJsonWebToken(await Generate(new() { ["scp"] = "User.Read Mail.ReadWrite", ["tid"] = "tenant-1" }));
        // The lower-case query matches "Mail.ReadWrite", so HasScope ignores case.
        Assert.True(graph.HasScope("mail.readwrite"));
        Assert.False(graph.HasScope(MicrosoftAccessToken.PermissionScopes.SiteReadAll));
        Assert.Equal("tenant-1", graph.TenantId);
        Assert.Equal(TokenName.Graph, graph.TokenType);
        // For a Graph token, validation succeeds with only ValidateLifetime set, with no key,
        // audience or issuer given.
        await service.ValidateToken(graph, new JwtTokenValidationDetails { ValidateLifetime = true });

        // A roles array also satisfies HasScope when the scp claim is absent.
        var roles = new MicrosoftAccessToken(await Generate(new() { ["roles"] = new[] { "Sites.Read.All" }, ["tid"] = "t" }), TokenName.SharePoint);
        Assert.True(roles.HasScope(MicrosoftAccessToken.PermissionScopes.SiteReadAll));

        var expired = new GraphJsonWebToken(await Generate(new() { ["scp"] = "User.Read", ["tid"] = "t" }, DateTime.UtcNow.AddMinutes(-1), notBefore: DateTime.UtcNow.AddHours(-1)));
        var ex = await Assert.ThrowsAsync<TokenValidationException>(() => service.ValidateToken(expired, new JwtTokenValidationDetails { ValidateLifetime = true }));
        Assert.Equal(ValidationFailed.Expired, ex.ValidationFailedReason);

        var noScopes = await Generate(new() { ["tid"] = "t" });
        // With neither scp nor roles, the constructor itself throws, wrapping a
        // ScopesNotFoundException.
        var missing = Assert.Throws<TokenValidationException>(() => new GraphJsonWebToken(noScopes));
        Assert.IsType<ScopesNotFoundException>(missing.InnerException);
    }

    /// <summary>
    /// Stand-in for the sign-in service: its metadata (issuer and signing key) is put into the
    /// library's cache under the key the tokens read, so no request leaves this machine.
    /// </summary>
    private static void CacheSignInMetadata(string tenant)
    {
        // The issuer uses the same v2.0 URL as GenerateEntra, and the signing key is the shared
        // Key, so generated tokens pass issuer and signature checks from this cached data alone.
        var configuration = new OpenIdConnectConfiguration { Issuer = $"https://login.microsoftonline.com/{tenant}/v2.0" };
        configuration.SigningKeys.Add(new RsaSecurityKey(Rsa()));
        // The cache key must match, character for character, the key the token types look up.
        Caching.AddItemToCache($"OpenIdConnectConfig-https://login.microsoftonline.com/{tenant}/v2.0", configuration);
    }

    private Task<string> GenerateEntra(string tenant) => Generate(
        new() { ["oid"] = "user-1", ["tid"] = tenant }, issuer: $"https://login.microsoftonline.com/{tenant}/v2.0");

    [Fact]
    public async Task EntraTokensGiveTheUserId()
    {
        CacheSignInMetadata("tenant-e");
        // Metadata for "organizations" is cached as well; the UserIdToken cases below are created
        // without a tenant argument.
        CacheSignInMetadata("organizations");
        var token = await GenerateEntra("tenant-e");
        // Issuers holds tenant ids, not issuer URLs.
        var details = new JwtTokenValidationDetails { Audiences = [Audience], Issuers = ["tenant-e"], ValidateLifetime = true };
        // The user id is the Base64 of UTF-8 "{user}-tenant-e"; for oid "user-1" that encodes
        // "user-1-tenant-e".
        string Expected(string user) => Convert.ToBase64String(Encoding.UTF8.GetBytes($"{user}-tenant-e"));

        Assert.Equal(Expected("user-1"), await service.ValidateTokenAndGetUserIdAsync(new EntraToken(token, "tenant-e"), details));
        Assert.Equal(Expected("user-1"), await service.ValidateTokenAndGetUserIdAsync(EntraToken.CreateFromAuthHeader("Bearer " + token, "tenant-e"), details));
        // overrideUserId replaces the oid claim in the result, giving "other-tenant-e".
        Assert.Equal(Expected("other"), await service.ValidateTokenAndGetUserIdAsync(UserIdToken.Create(token, TokenName.Entra, overrideUserId: "other"), details));
        Assert.Equal(Expected("user-1"), await service.ValidateTokenAndGetUserIdAsync(UserIdToken.Create(token, TokenName.Entra),
            new JwtTokenValidationDetails { Audiences = [Audience] }));

        // An issuer list naming another tenant is reported with the Issuer reason.
        var wrongIssuer = await Assert.ThrowsAsync<TokenValidationException>(() => service.ValidateTokenAndGetUserIdAsync(
            new EntraToken(token, "tenant-e"), new JwtTokenValidationDetails { Issuers = ["another-tenant"] }));
        Assert.Equal(ValidationFailed.Issuer, wrongIssuer.ValidationFailedReason);

        // Any scheme other than Bearer is refused with UnauthorizedAccessException.
        Assert.Throws<UnauthorizedAccessException>(() => EntraToken.CreateFromAuthHeader("Basic abc"));
        // A whitespace-only override is refused as if it were null.
        Assert.Throws<ArgumentNullException>(() => new OverriddenUserIdEntraToken(token, " "));
    }

    [Fact]
    public async Task AzureActiveDirectoryTokenParsesItsHeaderAndValidates()
    {
        CacheSignInMetadata("tenant-a");
        var token = await GenerateEntra("tenant-a");

        // This constructor takes the whole Authorization header, Bearer prefix included.
        var claims = await service.ValidateToken(new AzureActiveDirectoryAccessToken("Bearer " + token, "tenant-a"),
            new JwtTokenValidationDetails { Audiences = [Audience], Issuers = ["tenant-a"] });
        Assert.Contains(claims.Values, value => Equals(value, "user-1"));

        // A null header, a scheme with no token, a malformed value and a non-Bearer scheme are all
        // refused in the constructor.
        foreach (var header in new[] { null, "Bearer", "not a header,,", "Basic " + token })
        {
            Assert.Throws<UnauthorizedAccessException>(() => new AzureActiveDirectoryAccessToken(header, "tenant-a"));
        }
    }

    [Fact]
    public async Task LicenseTokenRefusesWithoutAKeyItCanFetch()
    {
        // With a null origin the token cannot fetch a key, which is reported as InvalidArguments.
        var noOrigin = new LicenseToken(await Generate(new() { ["sub"] = "licence" }), null);
        var ex = await Assert.ThrowsAsync<TokenValidationException>(() => service.ValidateToken(noOrigin, new JwtTokenValidationDetails()));
        Assert.Equal(ValidationFailed.InvalidArguments, ex.ValidationFailedReason);

        // kid and pkurl are header values that signing would not let the test set.
        string WithHeaders(string headers) => Base64UrlEncoder.Encode("{\"alg\":\"RS256\"," + headers + "}") + "." + Base64UrlEncoder.Encode("{\"sub\":\"licence\"}") + ".c2ln";

        // A kid header with no public key URL is also reported as InvalidArguments.
        var noKeyUrl = new LicenseToken(WithHeaders("\"kid\":\"key-1\""), "https://origin.test");
        ex = await Assert.ThrowsAsync<TokenValidationException>(() => service.ValidateToken(noKeyUrl, new JwtTokenValidationDetails()));
        Assert.Equal(ValidationFailed.InvalidArguments, ex.ValidationFailedReason);

        // The public key URL is a loopback address where nothing answers; the fetch error surfaces
        // as HttpRequestException, not wrapped in TokenValidationException.
        var nothingAnswers = new LicenseToken(WithHeaders("\"kid\":\"key-2\",\"" + LicenseToken.PublicKeyClaim + "\":\"http://127.0.0.1:9\""), "https://origin.test");
        await Assert.ThrowsAsync<HttpRequestException>(() => service.ValidateToken(nothingAnswers, new JwtTokenValidationDetails()));
    }

    [Fact]
    public void ExceptionMessagesFollowTheTokenPattern()
    {
        // Messages follow the pattern of an optional prefix plus "The \"{name}\" token ...";
        // InvalidTokenException puts its text and a period first.
        Assert.Equal("The \"Graph\" token is expired.", new ExpiredTokenException(TokenName.Graph).Message);
        Assert.Equal("Bad header. The \"License\" token is invalid.", new InvalidTokenException("Bad header", TokenName.License).Message);
        Assert.Equal("The \"Entra\" token was not found.", new MissingTokenException(TokenName.Entra, false, null).Message);
        var monitoring = new MissingTokenException(TokenName.Entra, true, new Dictionary<string, string> { ["a"] = "b" });
        // With the monitoring flag set, the fixed monitoring message replaces the token-name
        // message.
        Assert.Equal(MissingTokenException.MissingTokenMonitoringMessage, monitoring.Message);
        Assert.True(monitoring.IsMicrosoftMonitoring);
        // The segment count is appended to the end of the message.
        Assert.Equal("Cut. The \"Graph\" token contains invalid number of segment/segments: 2.", new MissingTokenSegmentException("Cut", TokenName.Graph, 2).Message);
    }
}
