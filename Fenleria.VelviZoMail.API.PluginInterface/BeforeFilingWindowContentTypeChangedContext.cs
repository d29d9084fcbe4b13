using System;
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
    public class BeforeFilingWindowContentTypeChangedContext : IPluginContext
    {
        private string[] c_startupArgs;
        private string c_manifestFilePath;
        /// <summary>
        /// Supplied by the host; controls added here land on the host's own panel.
        /// </summary>
        private Panel c_customPanelBottom;
        private OPMUploadManifest c_manifest;
        private OPMUploadTrigger c_uploadTrigger;
        /// <summary>
        /// Stored as passed in, so it may be null; LibraryUrl then throws instead of returning
        /// empty.
        /// </summary>
        private OPMSharePointLocation c_destinationLocation;
        private string c_contentTypeName;
        /// <summary>
        /// Both change flags are fixed at construction and describe what the host saw before this
        /// plugin ran.
        /// </summary>
        private bool c_hasLibraryUrlChanged;
        private bool c_hasFolderUrlChanged;

        /// <summary>
        /// Defaults to true so the content type change goes through unless a plugin sets it to
        /// false.
        /// </summary>
        private bool c_continue = true;

        /// <summary>
        /// Constructor that takes a manifest file path and a set of startup arguments.
        /// </summary>
        /// <param name="manifestFilePath">The file path to the VelviZoMail manifest.xml file.</param>
        /// <param name="startupArgs">The startup arguments that were passed into the filing tool.</param>
        public BeforeFilingWindowContentTypeChangedContext(string manifestFilePath, string[] startupArgs, Panel customPanelBottom, OPMSharePointLocation destinationLocation, string contentTypeName, bool hasLibraryUrlChanged, bool hasFolderUrlChanged)
        {
            c_manifestFilePath = manifestFilePath;
            c_startupArgs = startupArgs;
            c_customPanelBottom = customPanelBottom;
            // Loaded before the trigger, which needs the manifest's source application and
            // operation.
            c_manifest = new OPMUploadManifest(manifestFilePath);
            c_uploadTrigger = new OPMUploadTrigger(startupArgs, c_manifest.TriggerSourceApplication, c_manifest.TriggerSourceOperation);
            c_destinationLocation = destinationLocation;
            c_contentTypeName = contentTypeName;
            c_hasLibraryUrlChanged = hasLibraryUrlChanged;
            c_hasFolderUrlChanged = hasFolderUrlChanged;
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
        /// Gets the URL of the selected destination SharePoint library where the file will be uploaded if the content type is changed.
        /// </summary>
        [Obsolete("Use DestinationLocation instead which provides access to library and folder within library")]
        public string LibraryUrl
        {
            // Throws NullReferenceException when no destination location was passed in.
            get { return c_destinationLocation.AbsoluteLibraryUrl; }
        }

        /// <summary>
        /// Gets or sets the document library and folder within document library where the file will be uploaded.
        /// </summary>
        /// <value>Returns an instance of OPMSharePointLocation indicating the document library and folder (if any) within that document library.</value>
        /// <remarks>
        /// This property is useful when the plugin needs to get or set the destination where the file will be uploaded.
        /// </remarks>
        public OPMSharePointLocation DestinationLocation
        {
            get { return c_destinationLocation; }
            // Any value is accepted, including null; nothing here validates it or writes it to the
            // manifest.
            set { c_destinationLocation = value; }
        }

        /// <summary>
        /// Gets a boolean value to indicate if the selected SharePoint library where the file will be uploaded if the content type is changed has changed.
        /// </summary>
        public bool HasLibraryUrlChanged
        {
            get { return c_hasLibraryUrlChanged; }
        }

        /// <summary>
        /// Gets a boolean value to indicate if the selected SharePoint folder (within a document library) where the file will be uploaded if the content type is changed has changed.
        /// </summary>
        public bool HasFolderUrlChanged
        {
            get { return c_hasFolderUrlChanged; }
        }

        /// <summary>
        /// Gets the name of the SharePoint library content type that has been selected.
        /// </summary>
        public string ContentTypeName
        {
            get { return c_contentTypeName; }
        }

        /// <summary>
        /// Gets an instance of a Panel object which can be optionally displaying additional programmatic UI elements.
        /// </summary>
        public Panel CustomPanelBottom
        {
            get { return c_customPanelBottom; }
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
