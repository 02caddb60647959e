/*
 * Stand-in catalog data shared by the legacy component stand-in and the REST catalog stand-in:
 * reads catalog.xml beside the build output and writes the HybrisEntity XML of chosen tags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace LegacyToHybrisXFer
{
    public static class Catalog
    {
        public static XElement Load()
        {
            return XElement.Load(Path.Combine(AppContext.BaseDirectory, "catalog.xml"));
        }

        public static string HybrisXml(string projectId, string quoteId, IEnumerable<XElement> tags)
        {
            XElement list = new XElement("Tags");
            foreach (XElement tag in tags)
            {
                list.Add(new XElement("Tag", new XElement("TagName", (string)tag.Attribute("NAME")), new XElement("PDSG", (string)tag.Attribute("PDSG"))));
            }
            return new XElement("HybrisEntity", new XElement("HybrisProjectId", projectId), new XElement("HybrisQuoteId", quoteId), list).ToString();
        }
    }
}
