/*
 * Produces X.509 signing credentials from certificate bytes that a delegate returns. The bytes are
 * fetched and the certificate is loaded again on every call. The certificate is loaded with no
 * password, using KeyStorageFlags. The latest certificate is kept so Dispose can release it.
 */
using System.Security.Cryptography.X509Certificates;

using Microsoft.IdentityModel.Tokens;

namespace Fenleria.Shared.Tokens.Tokens.Generation;

public sealed class X509SigningCredentialsGenerator : ISigningCredentialsGenerator
{
    private readonly Func<Task<byte[]>>? getSigningKeyBytes;

    private X509Certificate2? privateKeyCertificate;

    public X509KeyStorageFlags KeyStorageFlags { get; set; }

    public X509SigningCredentialsGenerator(Func<Task<byte[]>>? getSigningKeyBytes)
    {
        this.getSigningKeyBytes = getSigningKeyBytes;
    }

    public async Task<SigningCredentials> GetSigningCredentials()
    {
        if (this.getSigningKeyBytes is null)
        {
            throw new InvalidOperationException("No signing key has been provided to obtain key bytes");
        }

        byte[] keyBytes = await this.getSigningKeyBytes();

        if (keyBytes is null)
        {
            throw new InvalidOperationException("No signing key bytes have been provided");
        }

        // KeyStorageFlags must be set before this call; changing them later has no effect on a
        // certificate already loaded.
        this.privateKeyCertificate = new X509Certificate2(keyBytes, (string?)null, this.KeyStorageFlags);
        return new X509SigningCredentials(this.privateKeyCertificate);
    }

    public void Dispose()
    {
        this.privateKeyCertificate?.Dispose();
    }
}
