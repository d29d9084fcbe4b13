/*
 * Holds a public key as a single string in one settable property.
 */
namespace Fenleria.Shared.Tokens.Entities.HttpResponses
{
    public class PublicKeyResponse
    {
        public string PublicKeyValue { get; set; }
    }
}
