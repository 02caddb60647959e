/*
 * XmlSerializer shapes of the legacy COM catalog component's replies.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PMT.Legacy.LegacyModel
{
    public class PROJECTLIST
    {
    }

    public class TAGLIST
    {
        /// <summary>
        /// XmlElement makes each TAG a direct child of TAGLIST, with no wrapping list element.
        /// </summary>
        [XmlElement("TAG")]
        public List<TAG> TAG { get; set; } = new List<TAG>();
    }

    public class TAG
    {
        /// <summary>
        /// Read from child elements named exactly NAME and PDSG; Service copies NAME into
        /// TagEntity.TagName.
        /// </summary>
        public string NAME { get; set; }
        public string PDSG { get; set; }
    }

    public class LegacyECAT
    {
        public string returnError { get; set; }
        public string errorMessage { get; set; }
    }
}
