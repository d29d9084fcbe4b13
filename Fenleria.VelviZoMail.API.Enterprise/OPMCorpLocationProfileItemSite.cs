using System.Xml;

namespace Fenleria.VelviZoMail.API.Enterprise
{
    /// <summary>
    /// A corpLocation element of type site.
    /// </summary>
    public class OPMCorpLocationProfileItemSite : OPMCorpLocationProfileItemLocation
    {
        public OPMCorpLocationProfileItemSite(XmlNode profileItemXml) : base(profileItemXml)
        {
        }
    }
}
