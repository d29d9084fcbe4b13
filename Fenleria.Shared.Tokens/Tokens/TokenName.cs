/*
 * Names the token kinds; exception messages print the member name, e.g. Graph.
 */
namespace Fenleria.Shared.Tokens.Tokens
{
    public enum TokenName
    {
        Graph, 
        SharePoint, 
        OneDriveForBusiness,
        License,
        Entra,
    }
}
