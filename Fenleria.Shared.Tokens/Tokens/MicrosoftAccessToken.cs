/*
 * Wraps a Microsoft access token and exposes its scopes, tenant and claims. The constructor parses
 * the token and reads its scopes, and any failure there surfaces as a TokenValidationException.
 * ValidateAsync builds the validation parameters, then only compares the exp claim with the
 * current time when lifetime validation is on. Callers use HasScope with the PermissionScopes
 * names to check permissions.
 */
using Microsoft.IdentityModel.JsonWebTokens;
using Fenleria.Shared.Tokens.Interfaces;
using Fenleria.Shared.Tokens.Tokens.Validation;

namespace Fenleria.Shared.Tokens.Tokens;

using System.Text.Json;
using Microsoft.IdentityModel.Tokens;

using Fenleria.Shared.Tokens.Exceptions;


public class MicrosoftAccessToken: IJwtToken
{
    private readonly IEnumerable<string> allowedScopes;
    private readonly JsonWebToken jwt;
    public string? TenantId { get; set; }
    public TokenName TokenType { get; set; }

    public MicrosoftAccessToken(string accessToken, TokenName tokenType)
    {
        try
        {
            this.jwt = new JsonWebToken(accessToken);
            if (jwt.TryGetPayloadValue("scp", out string? scopes) && !string.IsNullOrWhiteSpace(scopes))
            {
                // A delegated "scp" claim is space-separated, so "User.Read Mail.ReadWrite" gives
                // two scopes.
                this.allowedScopes = scopes.Split(' ');
            }
            else if (jwt.TryGetPayloadValue("roles", out string? roles) && !string.IsNullOrWhiteSpace(roles))
            {
                // An application token's roles value is read as a JSON array of strings, so
                // ["A","B"] gives two scopes.
                this.allowedScopes = JsonSerializer.Deserialize<string[]>(roles!)!;
            }
            else throw new ScopesNotFoundException();

            this.TenantId = jwt.GetPayloadValue<string>("tid");
            this.TokenType = tokenType;
        }
        catch (Exception ex)
        {
            // Every failure is wrapped here, including ScopesNotFoundException and a missing tid
            // claim, with the original kept as the inner exception.
            throw new TokenValidationException(ex.Message, ex);
        }
    }

    public async Task<TokenValidationResult> ValidateAsync(JwtTokenValidationDetails validationDetails, HttpClient httpClient)
    {
        // Building the parameters still runs the details' key generator, even though only
        // ValidateLifetime is read from them.
        TokenValidationParameters parameters = await validationDetails.GenerateValidationParameters();

        DateTimeOffset expiry = DateTimeOffset.FromUnixTimeSeconds(jwt.GetPayloadValue<long>("exp"));
        // exp is read as Unix seconds, so exp 0 maps to the epoch and throws with the Expired
        // reason whenever lifetime validation is on.
        if (parameters.ValidateLifetime && expiry < DateTimeOffset.UtcNow)
            throw new TokenValidationException(){AdditionalMessage = $"LifeTime Expires: {expiry}", ValidationFailedReason = ValidationFailed.Expired};
        
        return new TokenValidationResult() { IsValid = true };
    }

    public bool HasScope(string scope)
    {
        // The comparison ignores case, so "user.read" matches a granted "User.Read".
        return allowedScopes.Any(allowedScope => allowedScope.Equals(scope, StringComparison.OrdinalIgnoreCase));
    }

    public string GetPayloadValue(string claimKeyName)
    {
        // Throws SecurityTokenValidationException when the claim is missing or blank.
        return jwt.GetClaimValue<string>(claimKeyName);
    }

    /// <summary>
    /// Scope names that can be passed to HasScope; the last four are standard OpenID Connect
    /// scopes.
    /// </summary>
    public readonly struct PermissionScopes
    {
        public const string AllSitesManage = "AllSites.Manage";
        public const string EwsAccessAsUserAll = "EWS.AccessAsUser.All";
        public const string FilesReadWriteAll = "Files.ReadWrite.All";
        public const string GroupReadWriteAll = "Group.ReadWrite.All";
        public const string MailReadWrite = "Mail.ReadWrite";
        public const string MailReadWriteShared = "Mail.ReadWrite.Shared";
        public const string SiteReadAll = "Sites.Read.All";
        public const string SiteReadWriteAll = "Sites.ReadWrite.All";
        public const string UserRead = "User.Read";
        public const string UserReadBasicAll = "User.ReadBasic.All";
        public const string UserReadWriteAll = "User.ReadWrite.All";
        public const string UserReadWrite = "User.ReadWrite";
        public const string MailboxSettingsRead = "MailboxSettings.Read";
        public const string MailboxSettingsReadWrite = "MailboxSettings.ReadWrite";
        public const string TeamReadBasicAll = "Team.ReadBasic.All";
        public const string ChannelReadBasicAll = "Channel.ReadBasic.All";
        public const string ChannelMessageSend = "ChannelMessage.Send";
        public const string GroupMemberReadAll = "GroupMember.Read.All";

        public const string OpenId = "openid";
        public const string Profile = "profile";
        public const string Email = "email";
        public const string OfflineAccess = "offline_access";
    }
}
