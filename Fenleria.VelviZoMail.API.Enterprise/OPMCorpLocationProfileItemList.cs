using System.Xml;

namespace Fenleria.VelviZoMail.API.Enterprise
{
    /// <summary>
    /// A corpLocation element of type list.
    /// </summary>
    public class OPMCorpLocationProfileItemList : OPMCorpLocationProfileItemLocation
    {
        public OPMCorpLocationProfileItemList(XmlNode profileItemXml) : base(profileItemXml)
        {
        }
    }
}
