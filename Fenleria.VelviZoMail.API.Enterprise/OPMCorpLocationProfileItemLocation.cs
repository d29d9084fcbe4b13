using System.Xml;

using Fenleria.VelviZoMail.API.Core;

namespace Fenleria.VelviZoMail.API.Enterprise
{
    /// <summary>
    /// A corpLocation element: a SharePoint location of the kind named by its type attribute.
    /// </summary>
    public abstract class OPMCorpLocationProfileItemLocation : OPMCorpLocationProfileItem
    {
        private string _type;
        private string _url;

        protected OPMCorpLocationProfileItemLocation(XmlNode profileItemXml) : base(profileItemXml)
        {
            // The type keeps its original casing, so the element is written back exactly as read,
            // although the loaders match it case-insensitively.
            _type = Utilities.GetXmlNodeAttributeValue(profileItemXml, "type", "");
            // A missing url is read, and written back, as empty.
            _url = Utilities.GetXmlNodeAttributeValue(profileItemXml, "url", "");
        }

        public string Url { get { return _url; } }

        public override void AddSchemaToXml(XmlNode parent)
        {
            XmlNode locationXml = AppendItemElement(parent, "corpLocation");
            Utilities.SetXmlNodeAttributeValue(locationXml, "type", _type);
            Utilities.SetXmlNodeAttributeValue(locationXml, "url", _url);
        }
    }
}
