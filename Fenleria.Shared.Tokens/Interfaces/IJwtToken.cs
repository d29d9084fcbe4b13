/*
 * A token that validates itself against the given details, using the HttpClient the caller passes
 * in, such as JwtTokenService's held client.
 */
using Microsoft.IdentityModel.Tokens;
using Fenleria.Shared.Tokens.Tokens.Validation;
using System.Net.Http;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Fenleria.Shared.Tokens.Interfaces
{
    public interface IJwtToken
    {
        Task<TokenValidationResult> ValidateAsync(JwtTokenValidationDetails validationDetails, HttpClient httpClient);
    }
}
