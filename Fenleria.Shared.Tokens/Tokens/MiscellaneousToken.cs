/*
 * Base class for JWTs that are validated by a standard JsonWebTokenHandler check against
 * parameters built from the validation details.
 */
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Protocols;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using Microsoft.IdentityModel.Tokens;

namespace Fenleria.Shared.Tokens.Tokens;

using Fenleria.Shared.Tokens.Tokens.Validation;
using Fenleria.Shared.Tokens.Interfaces;


public abstract class MiscellaneousToken : JsonWebToken, IJwtToken
{
    protected MiscellaneousToken(string tokenValue) : base(tokenValue)
    {
    }

    /// <summary>
    /// The HttpClient is not used here; subclasses such as the license token use it to fetch keys.
    /// </summary>
    public virtual async Task<TokenValidationResult> ValidateAsync(JwtTokenValidationDetails validationDetails, HttpClient httpClient) =>
        await new JsonWebTokenHandler().ValidateTokenAsync(EncodedToken, await validationDetails.GenerateValidationParameters());
}
