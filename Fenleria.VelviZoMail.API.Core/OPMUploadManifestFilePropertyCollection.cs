using System.Collections.ObjectModel;

namespace Fenleria.VelviZoMail.API.Core
{
    /// <summary>
    /// The properties of the file being filed.
    /// </summary>
    public class OPMUploadManifestFilePropertyCollection : Collection<OPMUploadManifestFileProperty>
    {
    }

    /// <summary>
    /// One named property value of the file being filed.
    /// </summary>
    public class OPMUploadManifestFileProperty
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
