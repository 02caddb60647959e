/*
 * Builds the XML command strings that the legacy COM catalog component takes.
 * Values are inserted as given, except the tag name and PDSG of GetTags, which are XML-escaped.
 */
namespace PMT.Data
{
    internal static class LegacyCommand
    {
        internal static string GetProjectList()
        {
            return "<Command Name='GetProjectList'/>";
        }

        internal static string GetTagList(string projectName)
        {
            return string.Format("<Command Name='GetTagList' Project='{0}'/>", projectName);
        }

        internal static string GetTags(string projectName, string TagName, string PDSG, string DataType)
        {
            return string.Format("<Command Name='GetTagDetail' Project='{0}' DataType='{3}'><Tag PDSG='{2}'>{1}</Tag></Command>", projectName, System.Security.SecurityElement.Escape(TagName), System.Security.SecurityElement.Escape(PDSG), DataType);
        }

        /// <summary>
        /// Wraps the &lt;Tag PDSG='…'&gt;NAME&lt;/Tag&gt; fragment that LegacyDL builds.
        /// </summary>
        internal static string GetHybrisXML(string projectName, string tagsFragment)
        {
            return string.Format("<Command Name='GetHybrisXML' Project='{0}'>{1}</Command>", projectName, tagsFragment);
        }
    }
}
