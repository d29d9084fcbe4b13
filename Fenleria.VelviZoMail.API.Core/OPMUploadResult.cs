namespace Fenleria.VelviZoMail.API.Core
{
    /// <summary>
    /// The result of one file upload, handed by the filing tool to the upload plugin contexts.
    /// </summary>
    public class OPMUploadResult
    {
    }
}
