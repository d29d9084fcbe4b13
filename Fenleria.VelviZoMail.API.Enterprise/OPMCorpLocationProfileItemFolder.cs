using System.Xml;

namespace Fenleria.VelviZoMail.API.Enterprise
{
    /// <summary>
    /// A corpLocation element of type folder.
    /// </summary>
    public class OPMCorpLocationProfileItemFolder : OPMCorpLocationProfileItemLocation
    {
        public OPMCorpLocationProfileItemFolder(XmlNode profileItemXml) : base(profileItemXml)
        {
        }
    }
}
