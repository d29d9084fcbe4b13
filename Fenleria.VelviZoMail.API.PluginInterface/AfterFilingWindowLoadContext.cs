using Fenleria.VelviZoMail.API.Core;
using System.Windows.Forms;

namespace Fenleria.VelviZoMail.API.PluginInterface
{
    /// <summary>
    /// Represents the context object that gets passed to each implementation of the IPlugin.PerformAction method.
    /// </summary>
    /// <remarks>
    /// This context allows access to the execution environment.
    /// </remarks>
    public class AfterFilingWindowLoadContext : IPluginContext
    {
        /// <summary>
        /// Kept from the constructor but not exposed; plugins see the trigger parsed from it
        /// instead.
        /// </summary>
        private string[] c_startupArgs;
        private string c_manifestFilePath;
        /// <summary>
        /// Supplied by the host and returned as is; controls a plugin adds go onto the host's own
        /// panel.
        /// </summary>
        private Panel c_customPanelBottom;
        private OPMUploadManifest c_manifest;
        private OPMUploadTrigger c_uploadTrigger;
        /// <summary>
        /// Constructor that takes a manifest file path and a set of startup arguments.
        /// </summary>
        /// <param name="manifestFilePath">The file path to the VelviZoMail manifest.xml file.</param>
        /// <param name="startupArgs">The startup arguments that were passed into the filing tool.</param>
        public AfterFilingWindowLoadContext(string manifestFilePath, string[] startupArgs, Panel customPanelBottom)
        {
            c_manifestFilePath = manifestFilePath;
            c_startupArgs = startupArgs;
            c_customPanelBottom = customPanelBottom;
            // The manifest must be loaded before the trigger is built, because the trigger takes
            // its source application and operation from it.
            c_manifest = new OPMUploadManifest(manifestFilePath);
            // Built once from the arguments given here; this context exposes no way to change
            // them.
            c_uploadTrigger = new OPMUploadTrigger(startupArgs, c_manifest.TriggerSourceApplication, c_manifest.TriggerSourceOperation);
        }

        /// <summary>
        /// An instance of a Panel object which can be optionally displaying additional programmatic UI elements.
        /// </summary>
        public Panel CustomPanelBottom
        {
            get { return c_customPanelBottom; }
        }

        /// <summary>
        /// An instance of OPMUploadTrigger that allows common trigger checking when customizing logic in the filing tool.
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
