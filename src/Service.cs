/*
 * The one implementation of IService. Tags and quote XML come from the REST catalog for projects
 * it lists and from the legacy COM component otherwise. Quote mappings are kept as QuoteMapper
 * entries in the XML file named by the app setting QuoteMappingFile.
 */
using Newtonsoft.Json;
using PMT.Data;
using PMT.Legacy.LegacyModel;
using PMT.Model.UI;
using Pmt.Common;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace PMT
{
    /// <summary>
    /// Service keeps no fields: each call creates its data-layer objects and reloads the mapping
    /// file, so separate instances see the same mappings.
    /// </summary>
    public class Service : IService
    {
        public TagEntityList GetTags(string projectName, string projectId)
        {
            bool isXrProject = false;
            return GetTags(projectName, projectId, ref isXrProject);
        }

        public TagEntityList GetTags(string projectName, string ProjectID, ref bool IsXrProject)
        {
            TagEntityList result = new TagEntityList();
            // A null or empty id skips the REST project listing and goes straight to the legacy
            // lookup by name.
            if (!string.IsNullOrEmpty(ProjectID))
            {
                NgEcatDL ngEcat = new NgEcatDL();
                // Blocks on the async calls; GetResult rethrows a failure unwrapped, not as
                // AggregateException.
                if (ngEcat.GetProjects(ServiceName.GetAllProjectList).GetAwaiter().GetResult().Any(p => p.ProjectId == ProjectID))
                {
                    IsXrProject = true;
                    foreach (var tag in ngEcat.GetTags(string.Format(ServiceName.GetTagList, ProjectID)).GetAwaiter().GetResult())
                    {
                        result.Add(new TagEntity { TagId = tag.TagId, TagName = tag.TagName, PDSG = tag.PDSG });
                    }
                    // A listed project returns here even with no tags, so it never falls back to
                    // the legacy component.
                    return result;
                }
            }
            // IsXrProject keeps the caller's value on this path; the empty TagId below later
            // routes these tags to the legacy path of GetHybrisXmlByTags.
            foreach (var tag in new LegacyDL().GetTags(projectName).TAG)
            {
                result.Add(new TagEntity { TagId = string.Empty, TagName = tag.NAME, PDSG = tag.PDSG });
            }
            return result;
        }

        /// <summary>
        /// Tags that carry a TagId are sent to the REST catalog; the others go to the legacy
        /// component.
        /// </summary>
        public HybrisEntity GetHybrisXmlByTags(string projectName, List<TagEntity> tags, string sHybrisProjectId, string sHybrisQuoteId)
        {
            HybrisEntity result;
            // One tag with a TagId picks the REST path, which then sends every tag's TagId, empty
            // ones included; an empty list goes to the legacy path.
            if (tags.Any(t => !string.IsNullOrEmpty(t.TagId)))
            {
                // The anonymous object's property names become the JSON keys, for example
                // {"HybrisProjectId":"HP-2","HybrisQuoteId":"Q-2","TagIds":["T-201"]}.
                string body = JsonConvert.SerializeObject(new { HybrisProjectId = sHybrisProjectId, HybrisQuoteId = sHybrisQuoteId, TagIds = tags.Select(t => t.TagId).ToList() });
                result = new NgEcatDL().GetHybrisXmlByTags(ServiceName.SendTagsXmlHybrisFormat, body).GetAwaiter().GetResult();
            }
            else
            {
                // Only the name and PDSG of each tag are passed on.
                result = new LegacyDL().GetHybrisXML(projectName, tags.Select(t => new TAG { NAME = t.TagName, PDSG = t.PDSG }).ToList());
            }
            // The ids are overwritten with the arguments whatever the reply held, so the returned
            // result always carries the caller's ids.
            result.HybrisProjectId = sHybrisProjectId;
            result.HybrisQuoteId = sHybrisQuoteId;
            return result;
        }

        public QuoteMapper GetQuoteMappingByProjectId(string ProjectID, string ProjectName)
        {
            // Id and name must both match exactly; no match gives null, and with duplicates the
            // first in file order wins.
            return LoadMappings().FirstOrDefault(m => m.ProjectId == ProjectID && m.ProjectName == ProjectName);
        }

        public bool IsProjectMappedQ(string ProjectID, string ProjectName)
        {
            QuoteMapper mapping = GetQuoteMappingByProjectId(ProjectID, ProjectName);
            return mapping != null && mapping.IsActive;
        }

        public bool IsQuoteMappedQ(string HybrisQuoteId)
        {
            // Only active entries count, across all projects.
            return LoadMappings().Any(m => m.IsActive && m.HybrisQuoteId == HybrisQuoteId);
        }

        public void RemoveQuoteMapping(string HybrisQuoteId, string ProjectID, string ProjectName)
        {
            List<QuoteMapper> mappings = LoadMappings();
            // All three values must match and every match is removed; with none, the list is still
            // saved, creating the file if absent.
            mappings.RemoveAll(m => m.HybrisQuoteId == HybrisQuoteId && m.ProjectId == ProjectID && m.ProjectName == ProjectName);
            SaveMappings(mappings);
        }

        /// <summary>
        /// Updates the project's mapping in place, or adds one for a project not mapped yet.
        /// </summary>
        public void QuoteMappingUpdate(string HybrisProjectId, string HybrisQuoteId, string ProjectId, bool IsActive, string QuoteName, string ProjectName)
        {
            List<QuoteMapper> mappings = LoadMappings();
            // (ProjectId, ProjectName) is the key; the quote id is not, so updating a project from
            // Q-1 to Q-2 leaves one entry holding Q-2.
            QuoteMapper mapping = mappings.FirstOrDefault(m => m.ProjectId == ProjectId && m.ProjectName == ProjectName);
            if (mapping == null)
            {
                mapping = new QuoteMapper { ProjectId = ProjectId, ProjectName = ProjectName };
                mappings.Add(mapping);
            }
            mapping.HybrisProjectId = HybrisProjectId;
            mapping.HybrisQuoteId = HybrisQuoteId;
            mapping.IsActive = IsActive;
            mapping.QuoteName = QuoteName;
            SaveMappings(mappings);
        }

        private static List<QuoteMapper> LoadMappings()
        {
            // Read on every call, so a change after ConfigurationManager.RefreshSection applies at
            // once; a missing setting gives a null path, which File.Exists treats as absent.
            string path = ConfigurationManager.AppSettings["QuoteMappingFile"];
            if (!File.Exists(path))
            {
                return new List<QuoteMapper>();
            }
            return Utility.Deserialize<List<QuoteMapper>>(File.ReadAllText(path));
        }

        private static void SaveMappings(List<QuoteMapper> mappings)
        {
            // StreamWriter replaces any existing file; the whole list is written back on every
            // save.
            using (StreamWriter writer = new StreamWriter(ConfigurationManager.AppSettings["QuoteMappingFile"]))
            {
                new XmlSerializer(typeof(List<QuoteMapper>)).Serialize(writer, mappings);
            }
        }
    }
}
