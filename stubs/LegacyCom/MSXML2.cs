/*
 * Stand-in for the MSXML2 COM library: the DOM document that carries the legacy component's
 * commands and replies, over System.Xml.
 */
using System.Xml;

namespace MSXML2
{
    public interface IXMLDOMDocument2
    {
        bool loadXML(string bstrXML);
        string xml { get; }
    }

    public class DOMDocument30Class : IXMLDOMDocument2
    {
        private readonly XmlDocument document = new XmlDocument();

        public bool loadXML(string bstrXML)
        {
            try
            {
                document.LoadXml(bstrXML);
                return true;
            }
            catch (XmlException)
            {
                return false;
            }
        }

        public string xml => document.OuterXml;
    }
}
