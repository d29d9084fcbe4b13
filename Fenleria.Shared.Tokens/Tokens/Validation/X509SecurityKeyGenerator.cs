/*
 * Builds an X.509 validation key from certificate bytes that a delegate returns. The delegate is
 * invoked, and the certificate loaded with KeyStorageFlags and no password, on every call. The
 * latest certificate is held so Dispose can release it.
 */
using System.Security.Cryptography.X509Certificates;

using Microsoft.IdentityModel.Tokens;

namespace Fenleria.Shared.Tokens.Tokens.Validation;

public sealed class X509SecurityKeyGenerator : ISecurityKeyGenerator
{
    private readonly Func<Task<byte[]>> keyBytesDelegate;

    private X509Certificate2? publicKeyCertificate;

    public X509KeyStorageFlags KeyStorageFlags { get; set; }

    public X509SecurityKeyGenerator(Func<Task<byte[]>> keyBytesDelegate)
    {
        this.keyBytesDelegate = keyBytesDelegate;
    }

    public async Task<SecurityKey> GetSecurityKey()
    {
        if (this.keyBytesDelegate is null)
            throw new InvalidOperationException("No delegate has been provided to obtain key bytes");

        // The delegate may do network I/O, as with the license token's key download, and its
        // exceptions pass through unchanged.
        var keyBytes = await this.keyBytesDelegate();

        if (keyBytes is null)
            throw new InvalidOperationException("No public key bytes have been provided");

        this.publicKeyCertificate = new X509Certificate2(keyBytes, (string?)null, this.KeyStorageFlags);
        return new X509SecurityKey(this.publicKeyCertificate);
    }

    public void Dispose()
    {
        this.publicKeyCertificate?.Dispose();
    }
}
