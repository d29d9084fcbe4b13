/*
 * Supplies a SecurityKey asynchronously and is IDisposable, so holders must dispose it when done.
 */
using Microsoft.IdentityModel.Tokens;
using System;
using System.Threading.Tasks;

namespace Fenleria.Shared.Tokens.Tokens.Validation
{
    public interface ISecurityKeyGenerator : IDisposable
    {
        Task<SecurityKey> GetSecurityKey();
    }
}
