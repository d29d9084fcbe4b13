// Generates a signed token with scopes and a tenant, validates it as a Graph token and prints
// its scopes and tenant. Usage: dotnet run --project examples/TokensExample
using System.Security.Cryptography;
using Fenleria.Shared.Tokens.Services;
using Fenleria.Shared.Tokens.Tokens;
using Fenleria.Shared.Tokens.Tokens.Generation;
using Fenleria.Shared.Tokens.Tokens.Validation;

using var rsa = new RSACryptoServiceProvider(2048);
var service = new JwtTokenService(new HttpClient());

string encoded = await service.GenerateToken(new JwtTokenGenerationDetails
{
    SigningCredentials = new RsaSigningCredentialsGenerator(rsa),
    Audience = "https://graph.microsoft.com",
    Issuer = "https://login.example/tenant-contoso",
    Expiry = DateTime.UtcNow.AddHours(1),
    Claims = new Dictionary<string, object>
    {
        ["scp"] = "User.Read Mail.ReadWrite Sites.ReadWrite.All",
        ["tid"] = "tenant-contoso"
    }
});
Console.WriteLine($"Token: {encoded[..40]}...");

var graphToken = new GraphJsonWebToken(encoded);
await service.ValidateToken(graphToken, new JwtTokenValidationDetails { ValidateLifetime = true });

Console.WriteLine($"Scopes: {graphToken.GetPayloadValue("scp")}");
Console.WriteLine($"Tenant: {graphToken.TenantId}");
foreach (var scope in new[] { MicrosoftAccessToken.PermissionScopes.MailReadWrite, MicrosoftAccessToken.PermissionScopes.GroupReadWriteAll })
{
    Console.WriteLine($"Has {scope}: {graphToken.HasScope(scope)}");
}
