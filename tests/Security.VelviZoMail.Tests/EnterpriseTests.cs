/*
 * Tests corporate location profiles: loading an XML schema into a tree of categories and
 * locations, saving it back and reloading, mapping elements to item kinds, reading item ids, and
 * tracking edits. Tree flattens the item tree into comparable lines, so one string array can check
 * kinds, nesting, ids, names and URLs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Fenleria.VelviZoMail.API.Enterprise;
using Xunit;

namespace Security.VelviZoMail.Tests
{
    public class EnterpriseTests
    {
        /// <summary>
        /// Used as both the profile id and the GUID inside test node ids.
        /// </summary>
        private const string ProfileId = "cdee408e-c5bf-4f50-b94a-72b00882905f";

        /// <summary>
        /// The type values are in mixed case ('Site', 'documentSet', 'LIST', 'folder'), and the
        /// 'mailbox' entry has no matching kind and is left out of the loaded tree.
        /// </summary>
        private const string Schema =
@"<corpLocations>
  <corpProfile id='~CorpProfile~" + ProfileId + @"' folderName='Legal' comments='Legal team locations'>
    <categoryFolder id='test6~Corp~11111111-1111-1111-1111-111111111111' folderName='Contracts'>
      <corpLocation type='Site' id='test6~Corp~22222222-2222-2222-2222-222222222222' folderName='Contracts site' url='https://sp.example/sites/contracts' />
      <categoryFolder id='test6~Corp~33333333-3333-3333-3333-333333333333' folderName='Archive'>
        <corpLocation type='documentSet' id='test6~Corp~44444444-4444-4444-4444-444444444444' folderName='2020' url='https://sp.example/sites/contracts/Docs/2020' />
      </categoryFolder>
    </categoryFolder>
    <corpLocation type='LIST' id='test6~Corp~55555555-5555-5555-5555-555555555555' folderName='Matters' url='https://sp.example/sites/legal/Matters' />
    <corpLocation type='folder' id='test6~Corp~66666666-6666-6666-6666-666666666666' folderName='Inbox' url='https://sp.example/sites/legal/Docs/Inbox' />
    <corpLocation type='mailbox' id='test6~Corp~77777777-7777-7777-7777-777777777777' folderName='Unknown kind' url='x' />
  </corpProfile>
</corpLocations>";

        private static OPMCorpLocationProfile Load(XmlDocument schema)
        {
            // The id and name passed here are replaced by those in the schema once it is loaded.
            var profile = new OPMCorpLocationProfile(Guid.NewGuid(), "listed", 1, "", false);
            profile.LoadProfileSchemaFromXml(schema);
            return profile;
        }

        private static XmlDocument Parse(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            return document;
        }

        /// <summary>Flattens a tree to "depth kind name url" lines.</summary>
        private static IEnumerable<string> Tree(IEnumerable<OPMCorpLocationProfileItem> items, int depth = 0)
        {
            foreach (var item in items)
            {
                // Only locations have a URL, so category lines end with a trailing space.
                yield return $"{depth} {item.GetType().Name} {item.Id} {item.Name} {(item as OPMCorpLocationProfileItemLocation)?.Url}";
                // Recursion adds one to the depth for each nested category.
                if (item is OPMCorpLocationProfileItemCategory category)
                {
                    foreach (var line in Tree(category.Items, depth + 1))
                    {
                        yield return line;
                    }
                }
            }
        }

        [Fact]
        public void NewProfileTracksEditsUntilSaved()
        {
            var profile = new OPMCorpLocationProfile();
            // A new profile gets a fresh non-empty id, counts as new and modified, and starts with
            // an empty schema whose root is corporateLocationProfile.
            Assert.NotEqual(Guid.Empty, profile.Id);
            Assert.True(profile.IsNewProfile);
            Assert.True(profile.IsModified);
            Assert.Equal("corporateLocationProfile", profile.ProfileSchemaXml.DocumentElement.Name);

            // Clears both flags.
            profile.NotifyProfileThatModificationsHaveBeenSaved();
            Assert.False(profile.IsNewProfile);
            Assert.False(profile.IsModified);

            var changed = new List<string>();
            profile.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            profile.Name = "Finance";
            // Setting the same name again raises nothing, so only one Name change and one
            // IsModified change are recorded.
            profile.Name = "Finance";
            Assert.Equal(new[] { "Name", "IsModified" }, changed);
            Assert.True(profile.IsModified);
        }

        [Fact]
        public void LoadedSchemaGivesTheItemTree()
        {
            var profile = Load(Parse(Schema));

            // The id comes from the corpProfile attribute after its '~CorpProfile~' prefix.
            Assert.Equal(new Guid(ProfileId), profile.Id);
            Assert.Equal("Legal", profile.Name);
            Assert.Equal("Legal team locations", profile.Comments);
            // Loading a schema does not mark the profile modified.
            Assert.False(profile.IsModified);
            Assert.Equal(new[]
            {
                "0 OPMCorpLocationProfileItemCategory 11111111-1111-1111-1111-111111111111 Contracts ",
                "1 OPMCorpLocationProfileItemSite 22222222-2222-2222-2222-222222222222 Contracts site https://sp.example/sites/contracts",
                "1 OPMCorpLocationProfileItemCategory 33333333-3333-3333-3333-333333333333 Archive ",
                "2 OPMCorpLocationProfileItemDocumentSet 44444444-4444-4444-4444-444444444444 2020 https://sp.example/sites/contracts/Docs/2020",
                "0 OPMCorpLocationProfileItemList 55555555-5555-5555-5555-555555555555 Matters https://sp.example/sites/legal/Matters",
                "0 OPMCorpLocationProfileItemFolder 66666666-6666-6666-6666-666666666666 Inbox https://sp.example/sites/legal/Docs/Inbox",
            }, Tree(profile.Items).ToArray());
        }

        [Fact]
        public void SavedSchemaLoadsBackToTheSameProfile()
        {
            var profile = Load(Parse(Schema));
            var saved = profile.GetProfileSchemaAsXml();
            // The saved document can be loaded directly, with no string round trip.
            var reloaded = Load(saved);

            Assert.Equal(profile.Id, reloaded.Id);
            Assert.Equal(profile.Name, reloaded.Name);
            Assert.Equal(profile.Comments, reloaded.Comments);
            Assert.Equal(Tree(profile.Items), Tree(reloaded.Items));
            // Saving keeps the full prefixed id, not just the GUID.
            Assert.Equal("test6~Corp~22222222-2222-2222-2222-222222222222", saved.SelectSingleNode("//corpLocation[@folderName='Contracts site']/@id").Value);
        }

        [Fact]
        public void ItemKindComesFromElementAndType()
        {
            XmlNode Node(string xml) => Parse(xml).DocumentElement;
            // A type of 'Folder' maps like 'folder', an unknown type such as 'web' gives null, and
            // a corpProfile element is not an item.
            Assert.IsType<OPMCorpLocationProfileItemFolder>(OPMCorpLocationProfile.CreateCorporateProfileItemObjectFromXmlNode(Node($"<corpLocation type='Folder' id='{ProfileId}' />")));
            Assert.IsType<OPMCorpLocationProfileItemCategory>(OPMCorpLocationProfile.CreateCorporateProfileItemObjectFromXmlNode(Node($"<categoryFolder id='{ProfileId}' />")));
            Assert.Null(OPMCorpLocationProfile.CreateCorporateProfileItemObjectFromXmlNode(Node($"<corpLocation type='web' id='{ProfileId}' />")));
            Assert.Null(OPMCorpLocationProfile.CreateCorporateProfileItemObjectFromXmlNode(Node($"<corpProfile id='{ProfileId}' />")));
        }

        [Fact]
        public void ItemIdIsTheLast36Characters()
        {
            // The item id is parsed from the last 36 characters, so the prefix is ignored.
            Assert.Equal(new Guid(ProfileId), OPMCorpLocationProfile.GetProfileItemIdFromXmlIdValue("test6~Corp~" + ProfileId));
            Assert.Throws<ArgumentException>(() => OPMCorpLocationProfile.GetProfileItemIdFromXmlIdValue(null));
            // Null and a 35-character value both throw ArgumentException.
            Assert.Throws<ArgumentException>(() => OPMCorpLocationProfile.GetProfileItemIdFromXmlIdValue(ProfileId.Substring(1)));
        }
    }
}
