using System;
using System.IO;
using System.Linq;
using Fenleria.VelviZoMail.API.Core;
using Fenleria.VelviZoMail.API.PluginInterface;

namespace PluginHostExample
{
    /// <summary>
    /// Plays the filing tool's part for the "before filing window load" trigger: builds the context from a manifest
    /// and the tool's arguments, runs the plugin and prints what it changed.
    /// Usage: PluginHostExample.exe manifest.xml outlookManifest [library-url]
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            string manifestPath = args[0];
            BeforeFilingWindowLoadContext context = new BeforeFilingWindowLoadContext(manifestPath, args.Skip(1).ToArray());
            Console.WriteLine("Arguments: {0}", string.Join(" ", context.StartupArgs));

            IPlugin plugin = new FileToContractsPlugin();
            plugin.PerformAction(context);
            Console.WriteLine("Plugin '{0}' ran.", plugin.Name);

            Console.WriteLine("Trigger: {0} from {1}/{2}, library specified: {3}", context.FilingTrigger,
                context.UploadTrigger.SourceApplication, context.UploadTrigger.SourceOperation, context.UploadTrigger.IsDestinationLibrarySpecified);
            Console.WriteLine("Arguments: {0}", string.Join(" ", context.StartupArgs));
            OPMSharePointLocation destination = context.DestinationLocation;
            Console.WriteLine("Destination: library {0}, folder {1}", destination == null ? "(none)" : destination.AbsoluteLibraryUrl, destination == null ? "(none)" : destination.AbsoluteFolderUrl);
            Console.WriteLine("Manifest file after the plugin ran:");
            Console.WriteLine(File.ReadAllText(manifestPath));
        }
    }

    /// <summary>
    /// A small plugin: files everything into the Contracts library's current year folder and sets the Client column.
    /// </summary>
    class FileToContractsPlugin : IPlugin
    {
        public string Name
        {
            get { return "File to contracts"; }
        }

        public void PerformAction(IPluginContext context)
        {
            BeforeFilingWindowLoadContext loadContext = context as BeforeFilingWindowLoadContext;
            if (loadContext == null)
            {
                return;
            }
            loadContext.DestinationLocation = new OPMSharePointLocation("https://sharepoint.example/sites/legal/Contracts", DateTime.Now.Year.ToString());
            loadContext.UploadManifest.ColumnDefaults.Add(new OPMUploadManifestColumnDefault("Client", "Fenleria"));
            loadContext.UploadManifest.Update();
        }
    }
}
