using System;
using System.Collections.Generic;
using Fenleria.VelviZoMail.API.Core;
using System.Windows.Forms;

namespace Fenleria.VelviZoMail.API.PluginInterface
{
    /// <summary>
    /// Represents the context object that gets passed to each implementation of the IPlugin.PerformAction method.
    /// </summary>
    /// <remarks>
    /// This context allows access to the execution environment including the ability to cancel an operation in a plugin.
    /// </remarks>
    public class BeforeFilingWindowUploadContext : IPluginContext
    {
        private string[] c_startupArgs;
        private string c_manifestFilePath;
        private OPMUploadManifest c_manifest;
        private Panel c_customPanelBottom;
        /// <summary>
        /// Only meaningful when Continue is false; set in the constructor to "Upload cancelled".
        /// </summary>
        private string c_continueFalseReason;
        private OPMUploadTrigger c_uploadTrigger;
        private Dictionary<string, string> c_metaDataDictionary;
        private string c_destinationLibraryUrl;
        private string c_destinationFolderUrl;

        /// <summary>
        /// Defaults to true so the upload proceeds unless a plugin cancels it.
        /// </summary>
        private bool c_continue = true;

        public BeforeFilingWindowUploadContext(string manifestFilePath, string[] startupArgs, Panel customPanelBottom, OPMUploadManifestFilePropertyCollection metaData, string destinationLibraryUrl, string destinationFolderUrl)
        {
            c_manifestFilePath = manifestFilePath;
            c_startupArgs = startupArgs;
            c_customPanelBottom = customPanelBottom;
            // Set through the property so the default message is in place before any plugin runs.
            this.ContinueFalseReason = "Upload cancelled";
            c_destinationLibraryUrl = destinationLibraryUrl;
            c_destinationFolderUrl = destinationFolderUrl;
            // Loaded before the trigger, which needs the manifest's source application and
            // operation.
            c_manifest = new OPMUploadManifest(manifestFilePath);
            c_uploadTrigger = new OPMUploadTrigger(startupArgs, c_manifest.TriggerSourceApplication, c_manifest.TriggerSourceOperation);
            c_metaDataDictionary = new Dictionary<string, string>();
            foreach (OPMUploadManifestFileProperty _fileProperty in metaData)
            {
                // Properties with a null or empty name are skipped. A repeated name makes
                // Dictionary.Add throw ArgumentException, so constructing the context fails.
                if (!string.IsNullOrEmpty(_fileProperty.Name))
                {
                    c_metaDataDictionary.Add(_fileProperty.Name, _fileProperty.Value);
                }
            }
        }
        public OPMUploadTrigger UploadTrigger
        {
            get { return c_uploadTrigger; }
        }

        /// <summary>
        /// Gets or sets (if specified) to indicated that the current user operation should continue. If set to false, the operation is cancelled.
        /// </summary>
        /// <value>A boolean indicating if the operation in progress should continue.</value>
        public bool Continue
        {
            get { return c_continue; }
            set { c_continue = value; }
        }

        /// <summary>
        /// Gets or sets a text that will override the default "Upload cancelled" message should a plugin indicate that a file upload operation should not continue.
        /// </summary>
        /// <value>A string object that indicates the reason processing of a file was interrupted.</value>
        public string ContinueFalseReason
        {
            get { return c_continueFalseReason; }
            set { c_continueFalseReason = value; }
        }

        /// <summary>
        /// Gets an instance of a Panel object which can be optionally displaying additional programmatic UI elements.
        /// </summary>
        public Panel CustomPanelBottom
        {
            get { return c_customPanelBottom; }
        }

        /// <summary>
        /// Gets the URL of the destination SharePoint library where the file will be uploaded.
        /// </summary>
        [Obsolete("Use DestinationLocation instead which provides access to library and folder within library")]
        public string DestinationLibraryUrl
        {
            get { return c_destinationLibraryUrl; }
        }

        /// <summary>
        /// Gets the URL of the destination SharePoint folder where the file will be uploaded.
        /// </summary>
        [Obsolete("Use DestinationLocation instead which provides access to library and folder within library")]
        public string DestinationFolderUrl
        {
            get { return c_destinationFolderUrl; }
        }

        /// <summary>
        /// Gets the document library and folder within document library where the file will be uploaded.
        /// </summary>
        /// <value>Returns an instance of OPMSharePointLocation indicating the document library and folder (if any) within that document library.</value>
        /// <remarks>
        /// This property is useful when the plugin needs to get the destination where the file will be uploaded.
        /// </remarks>
        public OPMSharePointLocation DestinationLocation
        {
            get
            {
                OPMSharePointLocation _destinationLocation = null;
                try
                {
                    // A new location is built on every read; an ArgumentException from it gives
                    // null instead of an error.
                    _destinationLocation = new OPMSharePointLocation(c_destinationLibraryUrl, c_destinationFolderUrl);
                }
                catch (ArgumentException)
                {
                }
                return _destinationLocation;
            }
        }

        /// <summary>
        /// Gets a Dictionary object which includes all property values of the incoming file manifest.
        /// </summary>
        /// <value>The key of each dictionary entry is the manifest property name and the value of each dictionary entry is the manifest property value.</value>
        public Dictionary<string, string> MetadataPropertiesForUpload
        {
            // The same mutable dictionary is returned on each read, so plugin edits stay visible
            // to later readers of this context.
            get { return c_metaDataDictionary; }
        }

        /// <summary>
        /// Gets and instance of OPMUploadManifest class which allows reading, updating and persisting data to the manifest.xml file.
        /// </summary>
        /// <remarks>
        /// This propery should be used to change filing tool behaviour that would normally go into the manifest.xml file. It allows
        /// an easier interface when dynamically changing filing behaviour and abstracts the underlying management of the XML structure.
        /// </remarks>
        public OPMUploadManifest UploadManifest
        {
            get
            {
                return c_manifest;
            }
        }
    }
}
