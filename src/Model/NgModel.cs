/*
 * JSON shapes of the REST catalog service's replies.
 */
namespace PMT.NgModel
{
    public class Project
    {
        /// <summary>
        /// Matched against the caller's project id with case-sensitive equality in Service.GetTags.
        /// </summary>
        public string ProjectId { get; set; }
        public string ProjectName { get; set; }
    }

    public class Tag
    {
        /// <summary>
        /// Copied into TagEntity; a non-empty TagId later routes quotes to the REST catalog.
        /// </summary>
        public string TagId { get; set; }
        public string TagName { get; set; }
        public string PDSG { get; set; }
    }

    public class TagInformation
    {
    }

    public class TagConfiguration
    {
    }
}
