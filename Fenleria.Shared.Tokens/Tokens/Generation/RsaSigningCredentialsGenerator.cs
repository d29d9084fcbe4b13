/*
 * Supplies RS512 signing credentials built from a caller-provided RSA provider.
 */
using System.Security.Cryptography;

using Microsoft.IdentityModel.Tokens;

namespace Fenleria.Shared.Tokens.Tokens.Generation;

public class RsaSigningCredentialsGenerator : ISigningCredentialsGenerator
{
    private readonly RSACryptoServiceProvider rsaProvider;

    public RsaSigningCredentialsGenerator(RSACryptoServiceProvider rsaProvider)
    {
        this.rsaProvider = rsaProvider;
    }

    public Task<SigningCredentials> GetSigningCredentials()
    {
        // A null provider is accepted by the constructor and only fails here, when credentials are
        // requested.
        if (this.rsaProvider is null)
            throw new InvalidOperationException("No RSA key has been provided");

        return Task.FromResult(new SigningCredentials(new RsaSecurityKey(this.rsaProvider), "RS512"));
    }
}
