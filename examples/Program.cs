/*
 * Calls each method of PMT.IService on the given project and prints what comes back.
 * Arguments: projectName [projectId] [hybrisProjectId] [hybrisQuoteId]
 */
using PMT;
using PMT.Model.UI;
using Pmt.Common;
using System;

// Only the project name is required; with no arguments this throws IndexOutOfRangeException.
string projectName = args[0];
// An empty id makes Service skip the REST catalog and read tags from the legacy component by name.
string projectId = args.Length > 1 ? args[1] : string.Empty;
string hybrisProjectId = args.Length > 2 ? args[2] : "HP-1";
string hybrisQuoteId = args.Length > 3 ? args[3] : "Q-1";

IService service = new Service();
bool isXrProject = false;
// Set to true only when the REST catalog lists projectId; otherwise it keeps the false given here.
TagEntityList tags = service.GetTags(projectName, projectId, ref isXrProject);
Console.WriteLine("REST catalog project: " + isXrProject);
foreach (TagEntity tag in tags)
{
    Console.WriteLine("Tag: " + tag.TagId + " " + tag.TagName + " " + tag.PDSG);
}

// Any tag with a TagId sends the request to the REST catalog; legacy tags have none.
HybrisEntity quote = service.GetHybrisXmlByTags(projectName, tags, hybrisProjectId, hybrisQuoteId);
Console.WriteLine("Quote " + quote.HybrisProjectId + "/" + quote.HybrisQuoteId + ": " + quote.Tags.Count + " tags");

service.QuoteMappingUpdate(hybrisProjectId, hybrisQuoteId, projectId, true, "Quote for " + projectName, projectName);
QuoteMapper mapping = service.GetQuoteMappingByProjectId(projectId, projectName);
Console.WriteLine("Mapping: " + mapping.HybrisProjectId + "/" + mapping.HybrisQuoteId + " " + mapping.QuoteName + " active " + mapping.IsActive);
Console.WriteLine("Project mapped: " + service.IsProjectMappedQ(projectId, projectName) + ", quote mapped: " + service.IsQuoteMappedQ(hybrisQuoteId));
service.RemoveQuoteMapping(hybrisQuoteId, projectId, projectName);
// Removal deletes the entry matching quote id, project id and name, so this prints False.
Console.WriteLine("After removal, project mapped: " + service.IsProjectMappedQ(projectId, projectName));
