using System.Collections.ObjectModel;
using System.Xml;

namespace Fenleria.VelviZoMail.API.Enterprise
{
    /// <summary>
    /// A categoryFolder element: a named group of categories and locations.
    /// </summary>
    public class OPMCorpLocationProfileItemCategory : OPMCorpLocationProfileItem
    {
        /// <summary>
        /// Filled by the profile loader's recursion. AddSchemaToXml writes these children inside
        /// this element in collection order, to any depth.
        /// </summary>
        public Collection<OPMCorpLocationProfileItem> Items = new Collection<OPMCorpLocationProfileItem>();

        public OPMCorpLocationProfileItemCategory(XmlNode profileItemXml) : base(profileItemXml)
        {
        }

        public override void AddSchemaToXml(XmlNode parent)
        {
            XmlNode categoryXml = AppendItemElement(parent, "categoryFolder");
            foreach (OPMCorpLocationProfileItem item in Items)
            {
                item.AddSchemaToXml(categoryXml);
            }
        }
    }
}
