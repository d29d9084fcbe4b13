namespace Fenleria.VelviZoMail.API.Core
{
    /// <summary>
    /// A default value for one column of the destination library, as held in the manifest.
    /// </summary>
    public class OPMUploadManifestColumnDefault
    {
        public OPMUploadManifestColumnDefault(string columnInternalName, string formattedColumnValue)
        {
            ColumnInternalName = columnInternalName;
            FormattedColumnValue = formattedColumnValue;
        }

        public string ColumnInternalName { get; private set; }

        public string FormattedColumnValue { get; private set; }
    }
}
