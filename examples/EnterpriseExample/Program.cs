using System;
using System.Xml;
using Fenleria.VelviZoMail.API.Enterprise;

namespace EnterpriseExample
{
    /// <summary>
    /// Loads a corporate location profile schema, prints its item tree, renames the profile and
    /// prints the schema it would save. Usage: EnterpriseExample.exe profile.xml [new name]
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            XmlDocument schema = new XmlDocument();
            // The schema path is required. With no arguments, args[0] throws
            // IndexOutOfRangeException.
            schema.Load(args[0]);

            OPMCorpLocationProfile profile = new OPMCorpLocationProfile(Guid.Empty, null, 1, null, false);
            profile.LoadProfileSchemaFromXml(schema);
            Console.WriteLine("Profile {0} ({1}): {2}", profile.Name, profile.Id, profile.Comments);
            PrintItems(profile.Items, "  ");

            // Without a second argument the name gets a suffix: "Sales" becomes "Sales (renamed)".
            profile.Name = args.Length > 1 ? args[1] : profile.Name + " (renamed)";
            Console.WriteLine("Renamed to {0}; modified: {1}", profile.Name, profile.IsModified);

            XmlWriterSettings settings = new XmlWriterSettings { Indent = true };
            // The writer leaves Console.Out open when disposed, so the WriteLine below still runs
            // and ends the XML output with a newline.
            using (XmlWriter writer = XmlWriter.Create(Console.Out, settings))
            {
                profile.GetProfileSchemaAsXml().Save(writer);
            }
            Console.WriteLine();
        }

        /// <summary>
        /// Prints one line per item and recurses into categories, two spaces deeper per level. The
        /// type label drops the common prefix, so OPMCorpLocationProfileItemLocation prints as
        /// Location. Only locations show a URL.
        /// </summary>
        static void PrintItems(System.Collections.ObjectModel.Collection<OPMCorpLocationProfileItem> items, string indent)
        {
            foreach (OPMCorpLocationProfileItem item in items)
            {
                OPMCorpLocationProfileItemLocation location = item as OPMCorpLocationProfileItemLocation;
                Console.WriteLine("{0}{1} [{2}] {3}", indent, item.Name, item.GetType().Name.Replace("OPMCorpLocationProfileItem", ""), location != null ? location.Url : "");
                OPMCorpLocationProfileItemCategory category = item as OPMCorpLocationProfileItemCategory;
                if (category != null)
                {
                    PrintItems(category.Items, indent + "  ");
                }
            }
        }
    }
}
