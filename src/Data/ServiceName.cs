/*
 * Relative service paths resolved against the configured base address. Templates with {0} need the
 * project or tag ID filled in before use.
 */
namespace PMT.Data
{
    static class ServiceName
    {
        internal const string GetAllProjectList = "Project/GetAllProjectList";
        internal const string GetTagList = "Tag/GetTagListEx?projectId={0}";
        internal const string GetTagInformation = "Tag/GetTagInformation?tagId={0}";
        internal const string GetTagConfiguration = "Tag/GetTagConfiguration?tagId={0}";
        internal const string SendTagsXmlHybrisFormat = "IntegrationAPI/GetSAPXML";
    }
}
