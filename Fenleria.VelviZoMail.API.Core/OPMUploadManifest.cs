using System.Collections.ObjectModel;
using System.Xml;

namespace Fenleria.VelviZoMail.API.Core
{
    /// <summary>
    /// Reads and updates the manifest.xml file that is passed to the filing tool:
    /// <code>
    /// &lt;manifest triggerSourceApplication="..." triggerSourceOperation="..." destinationFolderUrl="..."&gt;
    ///   &lt;columnDefaults&gt;
    ///     &lt;columnDefault columnInternalName="..." formattedColumnValue="..." /&gt;
    ///   &lt;/columnDefaults&gt;
    /// &lt;/manifest&gt;
    /// </code>
    /// </summary>
    public class OPMUploadManifest
    {
        private string _manifestFilePath;
        private XmlDocument _manifestXml;
        private Collection<OPMUploadManifestColumnDefault> _columnDefaults = new Collection<OPMUploadManifestColumnDefault>();

        public OPMUploadManifest(string manifestFilePath)
        {
            _manifestFilePath = manifestFilePath;
            _manifestXml = new XmlDocument();
            _manifestXml.Load(manifestFilePath);

            XmlElement root = _manifestXml.DocumentElement;
            TriggerSourceApplication = Utilities.GetXmlNodeAttributeValue(root, "triggerSourceApplication", string.Empty);
            TriggerSourceOperation = Utilities.GetXmlNodeAttributeValue(root, "triggerSourceOperation", string.Empty);
            DestinationFolderUrl = Utilities.GetXmlNodeAttributeValue(root, "destinationFolderUrl", string.Empty);
            foreach (XmlNode columnDefault in root.SelectNodes("columnDefaults/columnDefault"))
            {
                _columnDefaults.Add(new OPMUploadManifestColumnDefault(
                    Utilities.GetXmlNodeAttributeValue(columnDefault, "columnInternalName", string.Empty),
                    Utilities.GetXmlNodeAttributeValue(columnDefault, "formattedColumnValue", string.Empty)));
            }
        }

        public string TriggerSourceApplication { get; private set; }

        public string TriggerSourceOperation { get; private set; }

        /// <summary>
        /// Gets or sets the folder within the destination library; written to the file by Update.
        /// </summary>
        public string DestinationFolderUrl { get; set; }

        /// <summary>
        /// Gets the default column values shown in the filing window; written to the file by Update.
        /// </summary>
        public Collection<OPMUploadManifestColumnDefault> ColumnDefaults
        {
            get { return _columnDefaults; }
        }

        /// <summary>
        /// Writes the destination folder and the column defaults back to the manifest file.
        /// </summary>
        public void Update()
        {
            XmlElement root = _manifestXml.DocumentElement;
            Utilities.SetXmlNodeAttributeValue(root, "destinationFolderUrl", DestinationFolderUrl);

            XmlNode columnDefaultsXml = root.SelectSingleNode("columnDefaults");
            if (columnDefaultsXml == null)
            {
                columnDefaultsXml = root.AppendChild(_manifestXml.CreateElement("columnDefaults"));
            }
            columnDefaultsXml.RemoveAll();
            foreach (OPMUploadManifestColumnDefault columnDefault in _columnDefaults)
            {
                XmlNode columnDefaultXml = columnDefaultsXml.AppendChild(_manifestXml.CreateElement("columnDefault"));
                Utilities.SetXmlNodeAttributeValue(columnDefaultXml, "columnInternalName", columnDefault.ColumnInternalName);
                Utilities.SetXmlNodeAttributeValue(columnDefaultXml, "formattedColumnValue", columnDefault.FormattedColumnValue);
            }
            _manifestXml.Save(_manifestFilePath);
        }
    }
}
