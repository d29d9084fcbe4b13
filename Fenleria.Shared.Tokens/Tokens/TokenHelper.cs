/*
 * Holds claim-name constants and a typed claim reader for JsonWebToken.
 */
using System.Security.Claims;

using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace Fenleria.Shared.Tokens.Tokens;

public static class TokenHelper
{
    #region Constants

    public const string OidClaim = "oid";
    public const string TidClaim = "tid";
    public const string ComputedUserIdClaim = "ComputedUserId";

    #endregion

    #region Helper functions

    /// <summary>
    /// Every failure surfaces as SecurityTokenValidationException. A missing or blank claim throws
    /// directly. A failed conversion, such as "abc" read as int, is wrapped with the original as
    /// the inner exception. Reading "42" as int returns 42. The filter keeps the method's own
    /// exceptions from being wrapped twice.
    /// </summary>
    internal static T GetClaimValue<T>(this JsonWebToken @this, string claimName)
    {
        try
        {
            if (!@this.TryGetClaim(claimName, out Claim claim))
                throw new SecurityTokenValidationException("The token does not contain the required " + claimName + " claim");

            if (string.IsNullOrWhiteSpace(claim.Value))
                throw new SecurityTokenValidationException("Value of required " + claimName + " claim is empty");

            return (T)Convert.ChangeType(claim.Value, typeof(T));
        }
        catch (Exception ex) when (ex is not SecurityTokenValidationException)
        {
            throw new SecurityTokenValidationException("Unrecognized format for required " + claimName + " claim", ex);
        }
    }

    #endregion
}
