/*
 * Validates a token into a dictionary of claims or property-bag entries, and generates a token
 * string from generation details. Both calls are asynchronous.
 */
using Fenleria.Shared.Tokens.Tokens.Generation;
using Fenleria.Shared.Tokens.Tokens.Validation;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Fenleria.Shared.Tokens.Interfaces
{
    public interface IJwtTokenService
    {
        Task<IDictionary<string, object>> ValidateToken(IJwtToken token, JwtTokenValidationDetails validationDetails);
        Task<string> GenerateToken(JwtTokenGenerationDetails tokenDetails);
    }
}
