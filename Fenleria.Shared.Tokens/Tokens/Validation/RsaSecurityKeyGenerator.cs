/*
 * Wraps a caller-supplied RSA provider as a validation key and takes ownership of it: Dispose
 * disposes the provider, so the caller must not use it after the generator is disposed.
 */
using System.Security.Cryptography;

using Microsoft.IdentityModel.Tokens;

namespace Fenleria.Shared.Tokens.Tokens.Validation;

public sealed class RsaSecurityKeyGenerator : ISecurityKeyGenerator
{
    private readonly RSACryptoServiceProvider rsa;

    public RsaSecurityKeyGenerator(RSACryptoServiceProvider rsa)
    {
        this.rsa = rsa;
    }

    public Task<SecurityKey> GetSecurityKey()
    {
        if (this.rsa is null)
            throw new InvalidOperationException("No RSA key has been provided");

        return Task.FromResult((SecurityKey)new RsaSecurityKey(this.rsa));
    }

    public void Dispose()
    {
        this.rsa?.Dispose();
    }
}
