/*
 * Contract for fetching a project's tags, turning selected tags into quote XML, and keeping the
 * mapping between catalog projects and quotes. It covers lookup, mapped checks from either side,
 * removal and insert-or-update.
 */
using PMT.Model.UI;
using Pmt.Common;
using System.Collections.Generic;

namespace PMT
{
    public interface IService
    {
        //To Communicate to Ecat SDK for getting the tags list.
        TagEntityList GetTags(string projectName, string projectId);
        /// <summary>
        /// Same lookup as above, with an extra ref flag the implementation can set for the project.
        /// </summary>
        TagEntityList GetTags(string projectName, string ProjectID, ref bool IsXrProject);
        //To Communicate to Ecat SDK for getting the Hybris xml for the selected tags.
        HybrisEntity GetHybrisXmlByTags(string projectName, List<TagEntity> tags, string sHybrisProjectId, string sHybrisQuoteId);

        /// <summary>
        /// Mapping methods identify a project by both its ID and its name.
        /// </summary>
        QuoteMapper GetQuoteMappingByProjectId(string ProjectID, string ProjectName);
        bool IsProjectMappedQ(string ProjectID, string ProjectName);
        bool IsQuoteMappedQ(string HybrisQuoteId);
        void RemoveQuoteMapping(string HybrisQuoteId, string ProjectID, string ProjectName);
        void QuoteMappingUpdate(string HybrisProjectId, string HybrisQuoteId, string ProjectId, bool IsActive, string QuoteName, string ProjectName);
       
    }
}
