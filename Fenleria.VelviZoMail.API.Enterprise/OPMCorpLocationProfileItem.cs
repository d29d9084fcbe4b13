using System.Xml;

using Fenleria.VelviZoMail.API.Core;

namespace Fenleria.VelviZoMail.API.Enterprise
{
    /// <summary>
    /// Base of the items of a corporate location profile's tree. An item is read from its schema
    /// element and writes that element back with AddSchemaToXml.
    /// </summary>
    public abstract class OPMCorpLocationProfileItem
    {
        /// <summary>
        /// The id attribute as read, e.g. 'test6~Corp~cdee408e-c5bf-4f50-b94a-72b00882905f'; written back unchanged.
        /// </summary>
        private string _xmlId;
        private System.Guid _id;
        private string _name;

        protected OPMCorpLocationProfileItem(XmlNode profileItemXml)
        {
            _xmlId = Utilities.GetXmlNodeAttributeValue(profileItemXml, "id", System.Guid.Empty.ToString());
            _id = OPMCorpLocationProfile.GetProfileItemIdFromXmlIdValue(_xmlId);
            _name = Utilities.GetXmlNodeAttributeValue(profileItemXml, "folderName", "");
        }

        public System.Guid Id { get { return _id; } }

        public string Name { get { return _name; } }

        /// <summary>
        /// Appends this item's element, and those of any child items, to the parent element.
        /// </summary>
        public abstract void AddSchemaToXml(XmlNode parent);

        /// <summary>
        /// Appends an element with this item's id and folderName attributes to the parent, and returns it.
        /// </summary>
        protected XmlNode AppendItemElement(XmlNode parent, string elementName)
        {
            XmlNode itemXml = parent.AppendChild(parent.OwnerDocument.CreateElement(elementName));
            Utilities.SetXmlNodeAttributeValue(itemXml, "id", _xmlId);
            Utilities.SetXmlNodeAttributeValue(itemXml, "folderName", _name);
            return itemXml;
        }
    }
}
