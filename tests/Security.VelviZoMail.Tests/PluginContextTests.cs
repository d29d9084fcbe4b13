/*
 * Tests the context objects a filing window gives plugins, built from a manifest file path and the
 * startup arguments. Each test writes a temporary manifest with destination 'Inbox' and a Title
 * column default; contexts read it, and some setters rewrite it and the startup arguments. The
 * first argument is a trigger keyword and an optional second is the library URL. Dispose deletes
 * the file after each test.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Fenleria.VelviZoMail.API.Core;
using Fenleria.VelviZoMail.API.PluginInterface;
using Xunit;

#pragma warning disable CS0618 // the obsolete members are still part of the contexts' jobs

namespace Security.VelviZoMail.Tests
{
    public class PluginContextTests : IDisposable
    {
        private const string Library = "https://sp.example/sites/legal/Documents";
        /// <summary>
        /// GetTempFileName creates a new empty file for each test instance.
        /// </summary>
        private readonly string manifestPath = Path.GetTempFileName();

        public PluginContextTests()
        {
            // The destination folder is relative ('Inbox'); contexts join it to the library URL.
            File.WriteAllText(manifestPath,
                "<manifest triggerSourceApplication='Outlook' triggerSourceOperation='SelectedItems' destinationFolderUrl='Inbox'>" +
                "<columnDefaults><columnDefault columnInternalName='Title' formattedColumnValue='Minutes' /></columnDefaults></manifest>");
        }

        public void Dispose()
        {
            File.Delete(manifestPath);
        }

        private XmlDocument ManifestFile()
        {
            var document = new XmlDocument();
            document.Load(manifestPath);
            return document;
        }

        [Fact]
        public void LoadContextWithLibraryInArgumentsChangesTheDestination()
        {
            // "OutlookManifest^2" maps to the selection task-pane trigger, and the second argument
            // counts as a specified library.
            var context = new BeforeFilingWindowLoadContext(manifestPath, new[] { "OutlookManifest^2", Library });

            Assert.True(context.UploadTrigger.IsDestinationLibrarySpecified);
            Assert.Equal("Outlook", context.UploadTrigger.SourceApplication);
            Assert.Equal(OPMFilingTrigger.OutlookSelectionCustomTaskPaneButtonTrigger, context.FilingTrigger);
            Assert.Equal(Library, context.DestinationLibraryUrl);
            // The relative manifest folder is joined to the library: ".../Documents/Inbox".
            Assert.Equal(Library + "/Inbox", context.DestinationLocation.AbsoluteFolderUrl);
            Assert.True(context.Continue);

            context.DestinationLibraryUrl = Library + "2";
            // With a second argument present, setting the library writes it into StartupArgs[1].
            Assert.Equal(Library + "2", context.StartupArgs[1]);

            // Only the exact Outlook keywords can be redirected.
            context.DestinationLocation = new OPMSharePointLocation(Library, "Archive");
            Assert.Equal(Library + "2", context.StartupArgs[1]);

            // With the lower-case keyword, setting a location rewrites StartupArgs[1] to the
            // library and writes the absolute folder URL into the manifest.
            context.StartupArgs[0] = "outlookManifest^2";
            context.DestinationLocation = new OPMSharePointLocation(Library, "Archive/2024");
            Assert.Equal(Library, context.StartupArgs[1]);
            Assert.Equal(Library + "/Archive/2024", ManifestFile().DocumentElement.GetAttribute("destinationFolderUrl"));
            Assert.Equal(Library + "/Archive/2024", context.DestinationLocation.AbsoluteFolderUrl);

            // Appends a new columnDefault element to the manifest file after the existing Title
            // entry.
            context.AddDefaultColumnValue("Client", "Fenleria");
            var defaults = ManifestFile().SelectNodes("manifest/columnDefaults/columnDefault").Cast<XmlElement>()
                .Select(e => e.GetAttribute("columnInternalName") + "=" + e.GetAttribute("formattedColumnValue"));
            Assert.Equal(new[] { "Title=Minutes", "Client=Fenleria" }, defaults);
            Assert.Equal(2, new OPMUploadManifest(manifestPath).ColumnDefaults.Count);

            // These are plain settable properties with no side effects that these checks can see.
            context.Continue = false;
            context.OverrrideDestinationLibraryOperationMode = OPMLibrarySettingsOperationMode.Custom;
            context.IsNavigationTreeVisible = true;
            Assert.False(context.Continue);
            Assert.Equal(OPMLibrarySettingsOperationMode.Custom, context.OverrrideDestinationLibraryOperationMode);
            Assert.True(context.IsNavigationTreeVisible);
        }

        [Fact]
        public void LoadContextWithoutLibrarySetsOneAndRebuildsTheTrigger()
        {
            // Without a library argument the keyword maps to a different trigger value, the
            // library URL is empty and there is no location.
            var context = new BeforeFilingWindowLoadContext(manifestPath, new[] { "outlookManifest" });

            Assert.False(context.UploadTrigger.IsDestinationLibrarySpecified);
            Assert.Equal(OPMFilingTrigger.OutlookSelectedCustomTaskPaneButtonTrigger, context.FilingTrigger);
            Assert.Equal(string.Empty, context.DestinationLibraryUrl);
            Assert.Null(context.DestinationLocation);
            context.DestinationLibraryUrl = Library;
            // With only one argument, setting the library does not add a second.
            Assert.Single(context.StartupArgs);

            // The library has a trailing slash and the folder is already absolute.
            context.DestinationLocation = new OPMSharePointLocation(Library + "/", Library + "/Projects");

            // Setting a location appends the library, without its trailing slash, as a second
            // argument and rebuilds the trigger so a library now counts as specified.
            Assert.Equal(new[] { "outlookManifest", Library }, context.StartupArgs);
            Assert.True(context.UploadTrigger.IsDestinationLibrarySpecified);
            Assert.Equal(Library + "/Projects", context.DestinationLocation.AbsoluteFolderUrl);
            Assert.Equal(Library + "/Projects", ManifestFile().DocumentElement.GetAttribute("destinationFolderUrl"));
            // An unrecognised keyword gives the Other trigger.
            Assert.Equal(OPMFilingTrigger.Other, new BeforeFilingWindowLoadContext(manifestPath, new[] { "explorer" }).FilingTrigger);
        }

        [Fact]
        public void SharePointLocationRejectsWhatItCannotPlace()
        {
            // A null folder gives an empty folder URL rather than an error.
            Assert.Equal(string.Empty, new OPMSharePointLocation(Library, null).AbsoluteFolderUrl);
            // A relative library, a non-HTTP scheme and a folder outside the library are each
            // refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => new OPMSharePointLocation("Documents", "Inbox"));
            Assert.Throws<ArgumentException>(() => new OPMSharePointLocation("ftp://sp.example/Documents", ""));
            Assert.Throws<ArgumentException>(() => new OPMSharePointLocation(Library, "https://sp.example/sites/other/Inbox"));
        }

        [Fact]
        public void AfterLoadContextExposesPanelTriggerAndManifest()
        {
            using (var panel = new Panel())
            {
                var context = new AfterFilingWindowLoadContext(manifestPath, new[] { "outlookManifest", Library }, panel);
                Assert.Same(panel, context.CustomPanelBottom);
                Assert.True(context.UploadTrigger.IsDestinationLibrarySpecified);
                // This context reports the manifest's raw folder value, not joined to the library.
                Assert.Equal("Inbox", context.UploadManifest.DestinationFolderUrl);
            }
        }

        private static OPMUploadManifestFilePropertyCollection Properties(params string[] names)
        {
            var properties = new OPMUploadManifestFilePropertyCollection();
            foreach (var name in names)
            {
                // Each value is the name plus " value", so tests can predict it.
                properties.Add(new OPMUploadManifestFileProperty { Name = name, Value = name + " value" });
            }
            return properties;
        }

        [Fact]
        public void UploadContextReadsFilePropertiesAndDestination()
        {
            var context = new BeforeFilingWindowUploadContext(manifestPath, new[] { "outlookManifest" }, null, Properties("EmSubject", "", null, "EmFrom"), Library, "Inbox");
            // Empty and null names are skipped, and the other names keep their order.
            Assert.Equal(new[] { "EmSubject", "EmFrom" }, context.MetadataPropertiesForUpload.Keys);
            Assert.Equal("EmFrom value", context.MetadataPropertiesForUpload["EmFrom"]);
            Assert.Equal(Library + "/Inbox", context.DestinationLocation.AbsoluteFolderUrl);
            Assert.True(context.Continue);
            // The reason already has its default text while Continue is still true.
            Assert.Equal("Upload cancelled", context.ContinueFalseReason);

            // A relative library here gives a null location instead of the exception the location
            // constructor throws.
            Assert.Null(new BeforeFilingWindowUploadContext(manifestPath, new[] { "outlookManifest" }, null, Properties(), "Documents", "").DestinationLocation);
            // Duplicate property names throw ArgumentException.
            Assert.Throws<ArgumentException>(() => new BeforeFilingWindowUploadContext(manifestPath, new[] { "outlookManifest" }, null, Properties("EmSubject", "EmSubject"), Library, ""));
        }

        [Fact]
        public void UploadResultsAreReadOnlyOverTheHostsCollection()
        {
            var results = new Collection<OPMUploadResult> { new OPMUploadResult() };
            var afterUpload = new AfterFilingWindowUploadContext(manifestPath, new[] { "outlookManifest" }, null, Properties("EmSubject"), Library, "", results);
            var resultsWindow = new AfterFileUploadResultsWindowContext(manifestPath, new[] { "outlookManifest" }, null, Properties("EmSubject"), Library, "", results);

            // Added after both contexts were built, yet both see it: they wrap the host's
            // collection rather than copying it.
            results.Add(new OPMUploadResult());
            foreach (var uploadResults in new[] { afterUpload.UploadResults, resultsWindow.UploadResults })
            {
                Assert.Equal(results, uploadResults);
                // Through the list interface, adding throws NotSupportedException, so plugins
                // cannot change the results.
                Assert.Throws<NotSupportedException>(() => ((IList<OPMUploadResult>)uploadResults).Add(new OPMUploadResult()));
            }
            Assert.Equal(Library, resultsWindow.DestinationLocation.AbsoluteLibraryUrl);
            Assert.Equal("EmSubject value", afterUpload.MetadataPropertiesForUpload["EmSubject"]);
        }

        [Fact]
        public void ContentTypeChangedContextCarriesTheChange()
        {
            var location = new OPMSharePointLocation(Library, "Inbox");
            // The two flags map, in order, to HasLibraryUrlChanged and HasFolderUrlChanged.
            var context = new BeforeFilingWindowContentTypeChangedContext(manifestPath, new[] { "outlookManifest" }, null, location, "Contract", true, false);

            Assert.Equal(Library, context.LibraryUrl);
            Assert.Same(location, context.DestinationLocation);
            Assert.Equal("Contract", context.ContentTypeName);
            Assert.True(context.HasLibraryUrlChanged);
            Assert.False(context.HasFolderUrlChanged);
            Assert.True(context.Continue);
        }
    }
}
