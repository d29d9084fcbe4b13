using System;
using System.Collections.Generic;
using Fenleria.VelviZoMail.API.Core;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace Fenleria.VelviZoMail.API.PluginInterface
{
    /// <summary>
    /// Represents the context object that gets passed to each implementation of the IPlugin.PerformAction method.
    /// </summary>
    /// <remarks>
    /// This context allows access to the execution environment.
    /// </remarks>
    public class AfterFileUploadResultsWindowContext : IPluginContext
    {
        private string[] c_startupArgs;
        private string c_manifestFilePath;
        private OPMUploadManifest c_manifest;
        private Panel c_customPanelBottom;
        private OPMUploadTrigger c_uploadTrigger;
        private Dictionary<string, string> c_metaDataDictionary;
        private string c_destinationLibraryUrl;
        private string c_destinationFolderUrl;
        /// <summary>
        /// Held by reference; UploadResults wraps it without copying, so changes the host makes to
        /// it later show through.
        /// </summary>
        private Collection<OPMUploadResult> c_uploadResults;

        /// <summary>
        /// Constructor that takes a manifest file path and a set of startup arguments.
        /// </summary>
        /// <param name="manifestFilePath">The file path to the VelviZoMail manifest.xml file.</param>
        /// <param name="startupArgs">The startup arguments that were passed into the filing tool.</param>
        public AfterFileUploadResultsWindowContext(string manifestFilePath, string[] startupArgs, Panel customPanelBottom, OPMUploadManifestFilePropertyCollection metaData, string destinationLibraryUrl, string destinationFolderUrl, Collection<OPMUploadResult> uploadResults)
        {
            c_manifestFilePath = manifestFilePath;
            c_startupArgs = startupArgs;
            c_customPanelBottom = customPanelBottom;
            c_destinationLibraryUrl = destinationLibraryUrl;
            c_destinationFolderUrl = destinationFolderUrl;
            // Loaded before the trigger, which needs the manifest's source application and
            // operation.
            c_manifest = new OPMUploadManifest(manifestFilePath);
            c_uploadTrigger = new OPMUploadTrigger(startupArgs, c_manifest.TriggerSourceApplication, c_manifest.TriggerSourceOperation);
            c_uploadResults = uploadResults;
            c_metaDataDictionary = new Dictionary<string, string>();
            foreach (OPMUploadManifestFileProperty _fileProperty in metaData)
            {
                // Unnamed properties are dropped. A duplicate name makes Dictionary.Add throw
                // ArgumentException, failing the constructor.
                if (!string.IsNullOrEmpty(_fileProperty.Name))
                {
                    c_metaDataDictionary.Add(_fileProperty.Name, _fileProperty.Value);
                }
            }
        }

        /// <summary>
        /// Gets an object of type ReadOnlyCollection that contains a collection of properties that describe the result of file uploaded operations.
        /// </summary>
        public ReadOnlyCollection<OPMUploadResult> UploadResults
        {
            // A new read-only wrapper on every read over the host's live collection; a null
            // collection throws here.
            get { return new ReadOnlyCollection<OPMUploadResult>(c_uploadResults); }
        }

        /// <summary>
        /// Gets an instance of OPMUploadTrigger that allows common trigger checking when customizing logic in the filing tool.
        /// </summary>
        /// <remarks>
        /// This property, as opposed to the start-up argument array, abstracts the parsing of trigger-related arguments from
        /// the filing tool.
        /// </remarks>
        public OPMUploadTrigger UploadTrigger
        {
            get { return c_uploadTrigger; }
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
                    // Rebuilt on every read; an ArgumentException from it gives null rather than
                    // an error.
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
            // Returned by reference, so edits persist across reads of this context.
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
