/*
 * Base class for tokens that yield a user id, plus a factory that picks the concrete type.
 */
using System.ComponentModel;

using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

using Fenleria.Shared.Tokens.Interfaces;
using Fenleria.Shared.Tokens.Tokens.Validation;

namespace Fenleria.Shared.Tokens.Tokens;

public abstract class UserIdToken : JsonWebToken, IJwtToken
{
    protected UserIdToken(string encodedToken) : base(encodedToken)
    {
    }

    internal abstract string GenerateUserId();

    /// <summary>
    /// Only TokenName.Entra is supported; any other type throws InvalidEnumArgumentException. The
    /// authority argument is passed on as the tenant, so the default gives the "organizations"
    /// authority. A non-empty overrideUserId selects the overriding subclass.
    /// </summary>
    public static UserIdToken Create(string idToken, TokenName idTokenType, string authority = "organizations", string? overrideUserId = null)
    {
        UserIdToken token;
        if (idTokenType == TokenName.Entra)
        {
            token = !string.IsNullOrEmpty(overrideUserId) ? new OverriddenUserIdEntraToken(idToken, overrideUserId, authority) : new EntraToken(idToken, authority);
        }
        else
        {
            throw new InvalidEnumArgumentException("Token type not recognized");
        }
        return token;
    }

    public abstract Task<TokenValidationResult> ValidateAsync(JwtTokenValidationDetails validationDetails, HttpClient httpClient);
}
