using System.Xml;

namespace Fenleria.VelviZoMail.API.Enterprise
{
    /// <summary>
    /// A corpLocation element of type documentSet.
    /// </summary>
    public class OPMCorpLocationProfileItemDocumentSet : OPMCorpLocationProfileItemLocation
    {
        public OPMCorpLocationProfileItemDocumentSet(XmlNode profileItemXml) : base(profileItemXml)
        {
        }
    }
}
