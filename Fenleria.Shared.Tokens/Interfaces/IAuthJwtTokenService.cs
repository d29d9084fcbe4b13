/*
 * Extends the token service with one call that validates a user identity token and returns a user
 * id as a string.
 */
using Fenleria.Shared.Tokens.Tokens;
using Fenleria.Shared.Tokens.Tokens.Validation;
using System.Threading.Tasks;

namespace Fenleria.Shared.Tokens.Interfaces
{
    public interface IAuthJwtTokenService : IJwtTokenService
    {
        Task<string> ValidateTokenAndGetUserIdAsync(UserIdToken token, JwtTokenValidationDetails validationDetails);
    }
}
