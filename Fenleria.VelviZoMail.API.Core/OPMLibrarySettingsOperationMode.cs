namespace Fenleria.VelviZoMail.API.Core
{
    /// <summary>
    /// The operation mode that a plugin can set to override the destination library's own.
    /// </summary>
    public enum OPMLibrarySettingsOperationMode
    {
        Default,
        Custom
    }
}
