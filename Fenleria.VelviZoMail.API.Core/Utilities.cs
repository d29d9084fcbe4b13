using System.Xml;

namespace Fenleria.VelviZoMail.API.Core
{
    /// <summary>
    /// Helpers shared by the VelviZoMail API classes.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Returns the value of the named attribute, or the default value when the node has no such attribute.
        /// </summary>
        public static string GetXmlNodeAttributeValue(XmlNode node, string attributeName, string defaultValue)
        {
            XmlAttribute attribute = node.Attributes[attributeName];
            if (attribute == null)
            {
                return defaultValue;
            }
            return attribute.Value;
        }

        /// <summary>
        /// Sets the named attribute of the node, adding the attribute when it is not there yet.
        /// </summary>
        public static void SetXmlNodeAttributeValue(XmlNode node, string attributeName, string value)
        {
            XmlAttribute attribute = node.Attributes[attributeName];
            if (attribute == null)
            {
                attribute = node.OwnerDocument.CreateAttribute(attributeName);
                node.Attributes.Append(attribute);
            }
            attribute.Value = value;
        }
    }
}
