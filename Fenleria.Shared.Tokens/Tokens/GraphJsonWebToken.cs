/*
 * An access token tagged with the Graph token type.
 */
namespace Fenleria.Shared.Tokens.Tokens;

public class GraphJsonWebToken(string accessToken) : MicrosoftAccessToken(accessToken, TokenName.Graph);
