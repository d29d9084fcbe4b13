/*
 * Holds the settings for issuing a JWT and turns them into a SecurityTokenDescriptor. Issuer,
 * audience, times and claims are copied over unchanged. Signing credentials are fetched
 * asynchronously from the generator only when one is set; otherwise the descriptor has none.
 */
using Microsoft.IdentityModel.Tokens;

namespace Fenleria.Shared.Tokens.Tokens.Generation;

public class JwtTokenGenerationDetails
{
    public ISigningCredentialsGenerator? SigningCredentials { get; set; }

    public string? Audience { get; set; }
    public string? Issuer { get; set; }

    public DateTime? Expiry { get; set; }
    public DateTime? Issued { get; set; }
    public DateTime? NotBefore { get; set; }

    public IDictionary<string, object>? Claims { get; set; }

    public IDictionary<string, object>? AdditionalHeaderClaims { get; set; }

    internal async Task<SecurityTokenDescriptor> GenerateDescriptor()
    {
        var descriptor = new SecurityTokenDescriptor
        {
            Issuer = Issuer,
            Audience = Audience,
            IssuedAt = Issued,
            Expires = Expiry,
            NotBefore = NotBefore,
            Claims = Claims,
            AdditionalInnerHeaderClaims = AdditionalHeaderClaims
        };

        if (SigningCredentials is not null)
        {
            descriptor.SigningCredentials = await SigningCredentials.GetSigningCredentials();
        }
        return descriptor;
    }
}
