using System;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.IdentityModel.Protocols;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using Microsoft.IdentityModel.Tokens;
using Fenleria.Shared.Tokens.Interfaces;
using Fenleria.Shared.Tokens.Tokens.Validation;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net.Http;

namespace Fenleria.Shared.Tokens.Tokens
{
    /// <summary>
    /// Defines the Azure Active Directory Access Token class.
    /// </summary>
    public class AzureActiveDirectoryAccessToken : IJwtToken
    {
        /// <summary>
        /// The token value.
        /// </summary>
        private readonly string tokenValue;

        /// <summary>
        /// The authority.
        /// </summary>
        private readonly string authority;

        /// <summary>
        /// Initializes a new instance of the <see cref="AzureActiveDirectoryAccessToken" /> class.
        /// </summary>
        /// <param name="authorizationHeader">The authorization header.</param>
        /// <param name="tenantId">The tenant id.</param>
        /// <exception cref="System.UnauthorizedAccessException">Authorization header not found.</exception>
        public AzureActiveDirectoryAccessToken(string authorizationHeader, string tenantId)
        {
            this.tokenValue = this.GetAccessToken(authorizationHeader);
            // The authority is set before the check so that it is ready even though a missing
            // token throws next.
            this.authority = AzureActiveDirectoryAccessToken.GetAuthority(tenantId);
            // A missing header, a malformed header, another scheme or an empty parameter all end
            // here as an UnauthorizedAccessException.
            if (string.IsNullOrEmpty(this.tokenValue))
            {
                throw new UnauthorizedAccessException();
            }
        }

        /// <summary>
        /// Gets the authority.
        /// </summary>
        /// <param name="tenant">The tenant.</param>
        /// <returns>String.</returns>
        private static string GetAuthority(string tenant)
        {
            // An empty or null tenant falls back to "common", so keys and issuer come from the
            // multi-tenant endpoint.
            return (@"https://login.microsoftonline.com/") + (!string.IsNullOrEmpty(tenant) ? tenant : "common") + "/v2.0";
        }

        /// <summary>
        /// Validate the and perform validation for the given JWT token against the
        /// given options.
        /// </summary>
        /// <param name="validationDetails">The validation details.</param>
        /// <param name="httpClient">The HTTP client.</param>
        /// <returns>Task.</returns>
        public async Task<TokenValidationResult> ValidateAsync(JwtTokenValidationDetails validationDetails, HttpClient httpClient)
        {
            TokenValidationParameters tokenValidationParameters = await validationDetails.GenerateValidationParameters();
            return await PerformTokenValidationAsync(tokenValidationParameters);
        }

        /// <summary>
        /// Async validation steps.
        /// </summary>
        /// <param name="tokenValidationParameters">The token validation parameters.</param>
        /// <param name="forceRefreshOfSigningKeysCache">if set to <c>true</c> then only make a call to Azure to refresh the signing tokens.</param>
        /// <returns>Task.</returns>
        private async Task<TokenValidationResult> PerformTokenValidationAsync(TokenValidationParameters tokenValidationParameters, bool forceRefreshOfSigningKeysCache = false)
        {
            // Clone before anything is changed so that the retry below starts from the caller's
            // values.
            TokenValidationParameters originalTokenValidationParameters = tokenValidationParameters.Clone();

            // The cache key includes the authority, so a tenant authority and the "common"
            // authority are cached separately; a miss fetches the metadata document and stores it.
            OpenIdConnectConfiguration azureConfigDetails = Caching.GetItemFromCache<OpenIdConnectConfiguration>("OpenIdConnectConfig-" + this.authority);
            if (azureConfigDetails == null)
            {
                ConfigurationManager<OpenIdConnectConfiguration> configurationManager = new ConfigurationManager<OpenIdConnectConfiguration>(
                    this.authority + "/.well-known/openid-configuration",
                    new OpenIdConnectConfigurationRetriever());
                azureConfigDetails = await configurationManager.GetConfigurationAsync();

                Caching.AddItemToCache("OpenIdConnectConfig-" + this.authority, azureConfigDetails);
            }

            if (!string.IsNullOrEmpty(tokenValidationParameters.ValidIssuer))
            {
                // Callers pass tenant ids as issuers; each is turned into the full authority URL,
                // e.g. "abc" becomes the login URL with "/abc/v2.0". A null entry becomes the
                // "common" URL.
                tokenValidationParameters.ValidIssuer = GetAuthority(tokenValidationParameters.ValidIssuer);
            }

            if (tokenValidationParameters.ValidIssuers?.Any() == true)
            {
                // The projection is lazy, so GetAuthority runs each time the issuers are
                // enumerated.
                tokenValidationParameters.ValidIssuers = tokenValidationParameters.ValidIssuers.Select(vi =>
                    {
                        return GetAuthority(vi);
                    });
            }

            // The issuer from the metadata is used only when issuer validation is on and the
            // caller gave no issuer at all, including when the ValidIssuers list is null.
            if (tokenValidationParameters.ValidateIssuer && string.IsNullOrEmpty(tokenValidationParameters.ValidIssuer) && tokenValidationParameters.ValidIssuers?.Any(vi => !string.IsNullOrEmpty(vi)) != true)
            {
                tokenValidationParameters.ValidIssuer = azureConfigDetails.Issuer;
            }

            tokenValidationParameters.IssuerSigningKeys = azureConfigDetails.SigningKeys;
            tokenValidationParameters.ValidateIssuerSigningKey = true;

            JwtSecurityTokenHandler securityTokenHandler = new JwtSecurityTokenHandler();
            TokenValidationResult tokenValidationResult = await securityTokenHandler.ValidateTokenAsync(this.tokenValue, tokenValidationParameters);

            if (!tokenValidationResult.IsValid && tokenValidationResult.Exception is SecurityTokenInvalidSignatureException && !forceRefreshOfSigningKeysCache)
            {
                // A signature failure may mean the keys were rotated, so the cached configuration
                // is dropped to force a fresh fetch of the signing keys. This clears the whole
                // cache, not only this authority's entry.
                Caching.ClearCache();
                // Retries once from the unmodified clone, because the issuer values above have
                // already been rewritten into authority URLs and rewriting them again would nest
                // them. The flag stops a second retry, so a token with a bad signature fails after
                // one refresh.
                tokenValidationResult = await this.PerformTokenValidationAsync(originalTokenValidationParameters, true);
            }

            return tokenValidationResult;
        }

        /// <summary>
        /// Gets the access token
        /// </summary>
        /// <param name="authHeader">The authorization header.</param>
        /// <returns>String.</returns>
        private string GetAccessToken(string authHeader)
        {
            if (string.IsNullOrEmpty(authHeader))
            {
                return null;
            }

            AuthenticationHeaderValue authenticationHeader;
            try
            {
                authenticationHeader = AuthenticationHeaderValue.Parse(authHeader);
            }
            catch (FormatException)
            {
                return null;
            }

            if (authenticationHeader != null)
            {
                if (string.Equals(authenticationHeader.Scheme, "bearer", StringComparison.InvariantCultureIgnoreCase)
                    && !string.IsNullOrEmpty(authenticationHeader.Parameter))
                {
                    return authenticationHeader.Parameter;
                }
            }

            return null;
        }
    }
}
