/*
 * Validates a user-id token through the base service and then returns the user id computed from
 * that token. The id is only produced after the awaited ValidateToken returns, so if validation
 * throws, no id is returned.
 */
using Fenleria.Shared.Tokens.Interfaces;
using Fenleria.Shared.Tokens.Tokens;
using Fenleria.Shared.Tokens.Tokens.Validation;

namespace Fenleria.Shared.Tokens.Services;

public class AuthJwtTokenService : JwtTokenService, IAuthJwtTokenService
{
    public AuthJwtTokenService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
    }

    public AuthJwtTokenService(HttpClient httpClient) : base(httpClient)
    {
    }

    public async Task<string> ValidateTokenAndGetUserIdAsync(UserIdToken token, JwtTokenValidationDetails validationDetails)
    {
        await base.ValidateToken(token, validationDetails);
        return token.GenerateUserId();
    }
}
