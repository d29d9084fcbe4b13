/*
 * An Entra token whose user id uses a caller-supplied value in place of the oid claim, while the
 * tenant still comes from the tid claim.
 */
using Microsoft.IdentityModel.Tokens;

namespace Fenleria.Shared.Tokens.Tokens;

public class OverriddenUserIdEntraToken : EntraToken
{
    private readonly string userId;

    public OverriddenUserIdEntraToken(string accessToken, string userId, string? tenantId = null) : base(accessToken, tenantId)
    {
        // A blank override is rejected, so the user id never starts with an empty segment.
        if (string.IsNullOrWhiteSpace(userId))
            throw new ArgumentNullException(nameof(userId));
        this.userId = userId;
    }

    protected override string GetUserId() => this.userId;
}
