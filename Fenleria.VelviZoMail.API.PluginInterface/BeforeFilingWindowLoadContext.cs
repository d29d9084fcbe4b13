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
    public class BeforeFilingWindowLoadContext : IPluginContext
    {
        /// <summary>
        /// The raw argument array; index 0 holds the trigger keyword and, when a destination
        /// library is specified, index 1 holds its URL. Several members below read or replace it in
        /// place.
        /// </summary>
        private string[] c_startupArgs;
        private string c_manifestFilePath;
        private OPMUploadManifest c_manifest;
        private OPMLibrarySettingsOperationMode? c_operationMode;
        private OPMUploadTrigger c_uploadTrigger;
        private bool c_allowSharePointNavigation;
        private bool c_isNavigationTreeVisible;

        /// <summary>
        /// Defaults to true so that a plugin that never touches Continue lets the operation
        /// proceed.
        /// </summary>
        private bool c_continue = true;

        public BeforeFilingWindowLoadContext(string manifestFilePath, string[] startupArgs)
        {
            c_manifestFilePath = manifestFilePath;
            c_startupArgs = startupArgs;
            // The manifest is loaded before the trigger because the trigger needs the manifest's
            // source application and operation.
            c_manifest = new OPMUploadManifest(manifestFilePath);
            c_uploadTrigger = new OPMUploadTrigger(startupArgs, c_manifest.TriggerSourceApplication, c_manifest.TriggerSourceOperation);
        }

        /// <summary>
        /// Gets or sets (if specified) to indicated that the current user operation should continue. If set to false, the operation is cancelled.
        /// </summary>
        /// <value>A boolean indicating if the operation in progress should continue.</value>
        /// <remarks>
        /// This property can only be set in where the "Upload file in background" action has been initiated in an Outlook task pane.
        /// </remarks>
        public bool Continue
        {
            get { return c_continue; }
            set { c_continue = value; }
        }

        /// <summary>
        /// Gets or sets the URL of the destination SharePoint library where the file will be uploaded.
        /// </summary>
        /// <remarks>
        /// This is valid when called from different methods of the IPlugin.PerformAction method. If the action is triggered when the "Filing Window Load" trigger
        /// is specified the default SharePoint library will be previously selected in the file library tree eventhough it may not be shown as the "Settings" group of 
        /// controls on the file library view in the filing window defaults to showing the root of the navigation tree even though the selected file library is 
        /// clearly indicated (and will be highlighted since it is the default destination).
        /// </remarks>
        [Obsolete("Use DestinationLocation instead which provides access to library and folder within library")]
        public string DestinationLibraryUrl
        {
            get
            {
                string _destinationLibraryUrl = string.Empty;
                // Index 1 is only read when the trigger reports a destination library, so a
                // one-element argument array yields an empty string here rather than an index
                // error.
                if (c_uploadTrigger.IsDestinationLibrarySpecified)
                {
                    _destinationLibraryUrl = c_startupArgs[1];
                }
                return _destinationLibraryUrl;
            }
            set
            {
                // When no destination library was specified the assignment is silently ignored;
                // the argument array is not grown.
                if (c_uploadTrigger.IsDestinationLibrarySpecified)
                {
                    c_startupArgs[1] = value;
                }
            }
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
            get
            {
                // Without a specified destination library this returns null rather than an empty
                // location.
                if (c_uploadTrigger.IsDestinationLibrarySpecified)
                {
                    string _libraryUrl = c_startupArgs[1];
                    // The folder comes from the manifest, not from the arguments, so library and
                    // folder can come from different sources.
                    string _folderUrl = this.UploadManifest.DestinationFolderUrl;
                    OPMSharePointLocation _destinationLocation = null;
                    // A library or folder URL rejected by OPMSharePointLocation with
                    // ArgumentException yields null instead of propagating.
                    try
                    {
                        _destinationLocation = new OPMSharePointLocation(_libraryUrl, _folderUrl);
                    }
                    catch (ArgumentException)
                    {
                    }
                    return _destinationLocation;
                }
                return null;
            }
            set
            {
                // A null value or one with an empty library URL is ignored, so assigning null
                // never clears the destination.
                if (value != null && !string.IsNullOrEmpty(value.AbsoluteLibraryUrl))
                {
                    // Only the two Outlook task pane triggers can be redirected; for any other
                    // first argument the assignment has no effect. The comparison here is
                    // case-sensitive, unlike FilingTrigger.
                    if (c_startupArgs[0] == "outlookManifest" || c_startupArgs[0] == "outlookManifest^2")
                    {
                        if (c_uploadTrigger.IsDestinationLibrarySpecified)
                        {
                            c_startupArgs[1] = value.AbsoluteLibraryUrl;
                            // The folder is written to the manifest and persisted with Update,
                            // while the library lives only in the argument array.
                            this.UploadManifest.DestinationFolderUrl = value.AbsoluteFolderUrl;
                            this.UploadManifest.Update();
                        }
                        else
                        {
                            // With no library in the arguments, the array is replaced by a
                            // two-element one, which also drops any other arguments and resets the
                            // trigger keyword to the first Outlook form.
                            c_startupArgs = new string[] { "outlookManifest", value.AbsoluteLibraryUrl };
                            this.UploadManifest.DestinationFolderUrl = value.AbsoluteFolderUrl;
                            this.UploadManifest.Update();
                            // The trigger is rebuilt so that IsDestinationLibrarySpecified
                            // reflects the new arguments; without it later reads of
                            // DestinationLocation would still return null.
                            c_uploadTrigger = new OPMUploadTrigger(c_startupArgs, c_manifest.TriggerSourceApplication, c_manifest.TriggerSourceOperation);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets (if specified) the override default SharePoint library operation mode.
        /// </summary>
        public OPMLibrarySettingsOperationMode? OverrrideDestinationLibraryOperationMode
        {
            // Null means no override, leaving the library's own operation mode in effect.
            get { return c_operationMode; }
            set { c_operationMode = value; }
        }


        /// <summary>
        /// Gets or sets a value indicating if the user should be allowed to browse for a SharePoint document library for upload.
        /// </summary>
        /// <remarks>
        /// This property is used to override the default value indicated by the "method" XML command-line attribute in the incoming manifest.
        /// </remarks>
        public bool AllowBrowseOfSharePointInNavigationTree
        {
            get { return c_allowSharePointNavigation; }
            set { c_allowSharePointNavigation = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a user should be allowed to change the destination location (the SharePoint library into which a file should be uploaded).
        /// </summary>
        /// <remarks>
        /// This property can be useful to override the default destination library specified in the incoming manifest or display an additional navigation tree
        /// to select a destination SharePoint library in which a file should be uploaded.
        /// </remarks>
        public bool IsNavigationTreeVisible
        {
            get { return c_isNavigationTreeVisible; }
            set { c_isNavigationTreeVisible = value; }
        }

        /// <summary>
        /// Gets or sets the arguments that have been passed to the filing tool.
        /// </summary>
        /// <value>A string array containing the filing tool arguments.</value>
        public string[] StartupArgs
        {
            get { return c_startupArgs; }
            // Replacing the array does not rebuild UploadTrigger, so the trigger can disagree with
            // the new arguments.
            set { c_startupArgs = value; }
        }

        /// <summary>
        /// Gets the file path of the manifest that has been passed into this interface.
        /// </summary>
        [Obsolete("Use the UploadManifest property to get access to the OPMUploadManifest class. All read/write operations regarding the manifest must be coded against the OPMUploadManifest class. Reading/writing directly to the manifest.xml file is not supported.")]
        public string ManifestFilePath
        {
            get { return c_manifestFilePath; }
        }

        /// <summary>
        /// Gets the trigger that caused the filing tool to be called. Can be used to determine the "source" of a file which
        /// is helpful when implementing logic specific to an outlook sent item trigger (as opposed to an attachments trigger).
        /// </summary>
        [Obsolete("Use UploadTrigger instead")]
        public OPMFilingTrigger FilingTrigger
        {
            get
            {
                // Case-insensitive match on the first argument; any other keyword maps to Other.
                // An empty array throws here.
                if (c_startupArgs[0].ToLower() == "outlookmanifest")
                {
                    return OPMFilingTrigger.OutlookSelectedCustomTaskPaneButtonTrigger;
                }
                else if (c_startupArgs[0].ToLower() == "outlookmanifest^2")
                {
                    return OPMFilingTrigger.OutlookSelectionCustomTaskPaneButtonTrigger;
                }
                return OPMFilingTrigger.Other;
            }
        }

        /// <summary>
        /// Gets an instance of OPMUploadTrigger that allows common trigger checking when customizing logic in the filing tool.
        /// </summary>
        /// <remarks>
        /// This property, as opposed to the start-up argument array, abstracts the parsing of trigger-related arguments from
        /// the filing tool executable and provides a common interface for checking the incoming arguments.
        /// </remarks>
        public OPMUploadTrigger UploadTrigger
        {
            get { return c_uploadTrigger; }
        }

        /// <summary>
        /// Adds a value to be exposed to the upload form with a specified default value.
        /// </summary>
        /// <param name="columnInternalName">The internal name that has been provided by the SharePoint library.</param>
        /// <param name="formattedColumnValue">The column value to be used as the default.</param>
        /// <remarks>
        /// This method offers an alternative method to the OPMUploadManifestColumn.DefaultValue property to set the
        /// default values to be exposed in the filing window.
        /// </remarks>
        [Obsolete("Create a OPMUploadManifestColumnDefault object and add it to the OPMUploadManifest.ColumnDefaults collection instead.")]
        public void AddDefaultColumnValue(string columnInternalName, string formattedColumnValue)
        {
            // Update persists the manifest straight away, so each call writes the file once.
            this.UploadManifest.ColumnDefaults.Add(new OPMUploadManifestColumnDefault(columnInternalName, formattedColumnValue));
            this.UploadManifest.Update();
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
