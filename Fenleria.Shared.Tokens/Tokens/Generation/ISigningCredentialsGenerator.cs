/*
 * Supplies SigningCredentials asynchronously for token generation.
 */
using Microsoft.IdentityModel.Tokens;
using System.Threading.Tasks;

namespace Fenleria.Shared.Tokens.Tokens.Generation
{
    public interface ISigningCredentialsGenerator
    {
        Task<SigningCredentials> GetSigningCredentials();
    }
}
