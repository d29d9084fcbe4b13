/*
 * Represents an Entra access token and validates it against the OpenID configuration of its
 * authority. The signing keys and issuer come from that configuration, which is cached per
 * authority. If the signature check fails, the whole cache is cleared and validation runs once
 * more with fresh keys. The user id is the Base64 of the oid and tid claims joined by a dash.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;

using Microsoft.IdentityModel.Protocols;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

using Fenleria.Shared.Tokens.Entities;
using Fenleria.Shared.Tokens.Tokens.Validation;

namespace Fenleria.Shared.Tokens.Tokens;

public class EntraToken : UserIdToken
{
    private readonly string authority;

    public EntraToken(
        string accessToken,
        string? tenantId = null)
        : base(accessToken)
    {
        // The authority is fixed when the token is built and also forms part of the cache key for
        // its OpenID configuration.
        authority = GetAuthority(tenantId);
    }

    /// <summary>
    /// Throws UnauthorizedAccessException when the header is empty, malformed, not a Bearer scheme
    /// or carries no token.
    /// </summary>
    public static EntraToken CreateFromAuthHeader(string authorizationHeader, string? tenantId = null)
    {
        var accessToken = GetAccessToken(authorizationHeader);
        if (string.IsNullOrEmpty(accessToken))
            throw new UnauthorizedAccessException();
        return new EntraToken(accessToken, tenantId);
    }

    /// <summary>
    /// A null or empty tenant falls back to "common". Tenant "abc" gives the Microsoft login
    /// authority URL ending in "/abc/v2.0".
    /// </summary>
    private static string GetAuthority(string? tenant)
    {
        var configTenant = !string.IsNullOrEmpty(tenant) ? tenant : "common";
        return $"https://login.microsoftonline.com/{configTenant}/v2.0";
    }

    public override async Task<TokenValidationResult> ValidateAsync(JwtTokenValidationDetails validationDetails, HttpClient httpClient)
    {
        var tokenValidationParameters = await validationDetails.GenerateValidationParameters();
        return await PerformTokenValidationAsync(tokenValidationParameters);
    }

    /// <summary>
    /// Actual validation of a jwt token
    /// </summary>
    private async Task<TokenValidationResult> PerformTokenValidationAsync(
        TokenValidationParameters tokenValidationParameters, bool forceRefreshOfSigningKeysCache = false)
    {
        // The clone keeps the caller's issuers untouched for the retry below. The steps that
        // follow overwrite them with authority URLs, and running GetAuthority a second time would
        // wrap a URL inside another URL.
        TokenValidationParameters originalTokenValidationParameters = tokenValidationParameters.Clone();
        // this caches the supported Azure AD signing keys for this tenant config: jwks_uri

        //------------------------------------------------
        // Getting OpenId configuration metadata
        OpenIdConnectConfiguration? openIdConnectConfiguration = Caching.GetItemFromCache<OpenIdConnectConfiguration>("OpenIdConnectConfig-" + this.authority);
        // On a cache miss the configuration is downloaded from the authority's well-known endpoint
        // and cached for the default 30 minutes.
        if (openIdConnectConfiguration is null)
        {
            openIdConnectConfiguration = await new ConfigurationManager<OpenIdConnectConfiguration>(
                $"{authority}/.well-known/openid-configuration",
                new OpenIdConnectConfigurationRetriever()).GetConfigurationAsync();

            Caching.AddItemToCache("OpenIdConnectConfig-" + this.authority, openIdConnectConfiguration);
        }
        //------------------------------------------------

        if (!string.IsNullOrEmpty(tokenValidationParameters.ValidIssuer))
        {
            // Configured issuers are treated as tenant ids and turned into authority URLs, so
            // issuer "abc" must match a token issued by the authority for "abc".
            tokenValidationParameters.ValidIssuer = GetAuthority(tokenValidationParameters.ValidIssuer);
        }

        if (tokenValidationParameters.ValidIssuers?.Any() == true)
        {
            tokenValidationParameters.ValidIssuers = tokenValidationParameters.ValidIssuers.Select(GetAuthority);
        }

        //------------------------------------------------
        // Falling back to the configured issuer if no valid issuer is provided
        if (tokenValidationParameters.ValidateIssuer && string.IsNullOrEmpty(tokenValidationParameters.ValidIssuer))
        {
            // The issuer from the OpenID configuration is used only when issuer checking is on and
            // no single issuer and no non-empty issuer list was given.
            if(tokenValidationParameters.ValidIssuers?.Any(vi => !string.IsNullOrEmpty(vi)) != true)
                tokenValidationParameters.ValidIssuer = openIdConnectConfiguration.Issuer;
        }
        //------------------------------------------------

        tokenValidationParameters.IssuerSigningKeys = openIdConnectConfiguration.SigningKeys;
        // The keys from the OpenID configuration replace any keys the caller supplied, and key
        // validation is switched on whatever the caller asked for.
        tokenValidationParameters.ValidateIssuerSigningKey = true;

        TokenValidationResult result = await new JsonWebTokenHandler().ValidateTokenAsync(EncodedToken, tokenValidationParameters);

        // Only a signature failure triggers the retry, because it may mean the cached keys are
        // stale. The flag limits it to one retry, and ClearCache also drops cached license public
        // keys and configurations for other authorities.
        if (result.IsValid == false && result.Exception is SecurityTokenInvalidSignatureException ex && !forceRefreshOfSigningKeysCache)
        {
            Caching.ClearCache();
            result = await PerformTokenValidationAsync(originalTokenValidationParameters, true);
        }

        return result;
    }

    #region Helper functions

    /// <summary>
    /// Returns the parameter of a Bearer header, so "Bearer xyz" gives "xyz". Returns null for an
    /// empty header, one that cannot be parsed, another scheme or a missing parameter.
    /// </summary>
    internal static string? GetAccessToken(string authHeader)
    {
        if (string.IsNullOrEmpty(authHeader))
            return null;
        AuthenticationHeaderValue authValue;
        try
        {
            authValue = AuthenticationHeaderValue.Parse(authHeader);
        }
        catch (FormatException)
        {
            return null;
        }

        if (
            string.Equals(authValue.Scheme, "bearer", StringComparison.InvariantCultureIgnoreCase)
            && !string.IsNullOrEmpty(authValue.Parameter))
        {
            return authValue.Parameter;
        }

        return null;
    }

    #endregion

    #region User id

    /// <summary>
    /// Both claims must be present and non-blank, or GetClaimValue throws. For oid "a" and tid "b",
    /// the bytes of "a-b" encode to "YS1i".
    /// </summary>
    internal override string GenerateUserId()
    {
        var oid = GetUserId();
        var tid = this.GetClaimValue<string>("tid");
        return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes($"{oid}-{tid}"));
    }

    /// <summary>
    /// Subclasses may replace the oid part of the user id; the tid part always comes from the
    /// token.
    /// </summary>
    protected virtual string GetUserId()
    {
        return this.GetClaimValue<string>("oid");
    }

    #endregion
}
