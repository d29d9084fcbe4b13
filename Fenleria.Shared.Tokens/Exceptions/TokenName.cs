namespace Fenleria.Shared.Tokens.Exceptions
{
    /// <summary>
    /// Defines the Token Name enum.
    /// </summary>
    public enum TokenName
    {
        /// <summary>
        /// The exchange user id token name.
        /// </summary>
        ExchangeUserId,

        /// <summary>
        /// The Graph token name.
        /// </summary>
        Graph,

        /// <summary>
        /// The SharePoint token name.
        /// </summary>
        SharePoint,

        /// <summary>
        /// The OneDrive for business token name.
        /// </summary>
        OneDriveForBusiness,

        /// <summary>
        /// The license token name.
        /// </summary>
        License
    }
}
