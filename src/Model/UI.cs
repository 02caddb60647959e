/*
 * Entities handed across PMT.IService: a project's tags and a project-to-quote mapping.
 */
using System.Collections.Generic;

namespace PMT.Model.UI
{
    public class TagEntityList : List<TagEntity>
    {
    }

    /// <summary>
    /// TagId is set for REST-catalog tags and empty for legacy ones.
    /// </summary>
    public class TagEntity
    {
        public string TagId { get; set; }
        public string TagName { get; set; }
        public string PDSG { get; set; }
    }

    public class QuoteMapper
    {
        public string HybrisProjectId { get; set; }
        public string HybrisQuoteId { get; set; }
        public string ProjectId { get; set; }
        public string ProjectName { get; set; }
        public string QuoteName { get; set; }
        public bool IsActive { get; set; }
    }
}
