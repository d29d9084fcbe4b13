/*
 * Describes how a JWT is to be checked and converts that into TokenValidationParameters, fetching
 * the signing key from an optional generator. The details own that generator and dispose it with
 * themselves.
 */
using Microsoft.IdentityModel.Tokens;

namespace Fenleria.Shared.Tokens.Tokens.Validation;
public sealed class JwtTokenValidationDetails : IDisposable
{
    public ISecurityKeyGenerator? SecurityKey { get; set; }

    public IEnumerable<string>? Audiences { get; set; }
    public IEnumerable<string>? Issuers { get; set; }

    public bool ValidateLifetime { get; set; }
    public bool ValidateIssuerSigningKey { get; set; }
    public bool ReturnPropertyBag { get; set; }

    internal async Task<TokenValidationParameters> GenerateValidationParameters()
    {
        // Audience and issuer checks are turned on whenever their lists are non-null, even when a
        // list is empty. For Entra tokens the issuers are tenant ids that are later turned into
        // authority URLs.
        var parameters = new TokenValidationParameters
        {
            ValidAudiences = Audiences,
            ValidateAudience = Audiences is not null,

            ValidIssuers = Issuers,
            ValidateIssuer = Issuers is not null,

            ValidateLifetime = ValidateLifetime,
            ValidateIssuerSigningKey = ValidateIssuerSigningKey
        };

        if (SecurityKey is not null)
            parameters.IssuerSigningKey = await SecurityKey.GetSecurityKey();

        return parameters;
    }

    public void Dispose()
    {
        this.SecurityKey?.Dispose();
    }
}
