/*
 * Stand-in for the legacy COM catalog component (LegacyToHybrisXFer.LegacyECATPull). It answers
 * the GetTagList and GetHybrisXML commands from stubs/catalog.xml; an unknown project or command
 * gets a LegacyECAT error payload.
 */
using System.Linq;
using System.Security;
using System.Xml.Linq;

namespace LegacyToHybrisXFer
{
    public class LegacyECATPull
    {
        public MSXML2.IXMLDOMDocument2 Pull(ref MSXML2.IXMLDOMDocument2 request)
        {
            MSXML2.IXMLDOMDocument2 reply = new MSXML2.DOMDocument30Class();
            reply.loadXML(Answer(request.xml));
            return reply;
        }

        public string PullNGECAT(ref string command)
        {
            return Answer(command);
        }

        private static string Answer(string commandXml)
        {
            XElement command = XElement.Parse(commandXml);
            string projectName = (string)command.Attribute("Project");
            XElement project = Catalog.Load().Elements("Project").FirstOrDefault(p => (string)p.Attribute("Name") == projectName);
            if (project == null)
            {
                return Error("Project '" + projectName + "' not found");
            }
            switch ((string)command.Attribute("Name"))
            {
                case "GetTagList":
                    return new XElement("TAGLIST", project.Elements("Tag").Select(t => new XElement("TAG", new XElement("NAME", (string)t.Attribute("NAME")), new XElement("PDSG", (string)t.Attribute("PDSG"))))).ToString();
                case "GetHybrisXML":
                    var tags = command.Elements("Tag").Select(c => project.Elements("Tag").FirstOrDefault(t => (string)t.Attribute("NAME") == c.Value && (string)t.Attribute("PDSG") == (string)c.Attribute("PDSG"))).ToList();
                    return tags.Contains(null) ? Error("Tag not found") : Catalog.HybrisXml(string.Empty, string.Empty, tags);
                default:
                    return Error("Command '" + (string)command.Attribute("Name") + "' not supported");
            }
        }

        private static string Error(string message)
        {
            return "<LegacyECAT><returnError>-1</returnError><errorMessage>" + SecurityElement.Escape(message) + "</errorMessage></LegacyECAT>";
        }
    }
}
