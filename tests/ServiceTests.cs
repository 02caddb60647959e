/*
 * One test per IService task through PMT.Service, then the error paths they rest on.
 */
using PMT.Model.UI;
using Pmt.Common;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace PMT.Tests
{
    /// <summary>
    /// xUnit builds a new ServiceTests for each test but shares one StubFixture across the class,
    /// so the constructor below runs before every test.
    /// </summary>
    public class ServiceTests : IClassFixture<StubFixture>
    {
        private readonly StubFixture stub;
        private readonly Service service = new Service();

        public ServiceTests(StubFixture stub)
        {
            this.stub = stub;
            // Settings also deletes the mapping file, so each test starts with no mappings and
            // with the valid token, whatever the previous test changed.
            stub.Settings(stub.Url, "stub-token");
        }

        [Fact]
        public void ProjectNotListedByRestCatalog_GetsLegacyTags()
        {
            bool isXrProject = false;
            // This id is not in the REST project list, so Service reads legacy tags by name.
            TagEntityList tags = service.GetTags("Boiler House", "NOT-LISTED", ref isXrProject);

            Assert.False(isXrProject);
            Assert.Equal(new[] { "FT-101/FLOW", "PT-102/PRES" }, tags.Select(t => t.TagName + "/" + t.PDSG));
            Assert.All(tags, t => Assert.True(string.IsNullOrEmpty(t.TagId)));
            // An empty id skips the REST listing and yields the same two legacy tags.
            Assert.Equal(2, service.GetTags("Boiler House", "").Count);
        }

        [Fact]
        public void ListedProject_GetsSapSupportedRestTags()
        {
            bool isXrProject = false;
            // A listed id takes the REST path, so the tags carry ids and isXrProject turns true.
            TagEntityList tags = service.GetTags("Cooling Tower", "XR-200", ref isXrProject);

            Assert.True(isXrProject);
            Assert.Equal(new[] { "T-201 TT-201 TEMP", "T-202 LT-202 LEVL" }, tags.Select(t => t.TagId + " " + t.TagName + " " + t.PDSG));
        }

        [Fact]
        public void LegacyTags_GiveQuoteXml()
        {
            // Tags read with an empty id have no TagId, so the legacy component builds this quote.
            HybrisEntity quote = service.GetHybrisXmlByTags("Boiler House", service.GetTags("Boiler House", ""), "HP-1", "Q-1");

            Assert.Equal("HP-1", quote.HybrisProjectId);
            Assert.Equal("Q-1", quote.HybrisQuoteId);
            Assert.Equal(new[] { "FT-101/FLOW", "PT-102/PRES" }, quote.Tags.Select(t => t.TagName + "/" + t.PDSG));
        }

        [Fact]
        public void RestTags_GiveQuoteXml()
        {
            // Take(1) sends only the first tag's id, so the quote holds one tag.
            HybrisEntity quote = service.GetHybrisXmlByTags("Cooling Tower", service.GetTags("Cooling Tower", "XR-200").Take(1).ToList(), "HP-2", "Q-2");

            Assert.Equal("HP-2", quote.HybrisProjectId);
            Assert.Equal("Q-2", quote.HybrisQuoteId);
            Assert.Equal(new[] { "TT-201/TEMP" }, quote.Tags.Select(t => t.TagName + "/" + t.PDSG));

            // An id the REST catalog does not know; the failure is expected as
            // EcatServiceException with ErrorCode 404, unwrapped because Service blocks with
            // GetResult.
            List<TagEntity> removedTag = new List<TagEntity> { new TagEntity { TagId = "T-999" } };
            Assert.Equal(404, Assert.Throws<EcatServiceException>(() => service.GetHybrisXmlByTags("Cooling Tower", removedTag, "HP-2", "Q-2")).ErrorCode);
        }

        [Fact]
        public void Lookup_MatchesProjectIdAndName()
        {
            service.QuoteMappingUpdate("HP-1", "Q-1", "XR-200", true, "Quote 1", "Cooling Tower");

            Assert.Equal("Quote 1", service.GetQuoteMappingByProjectId("XR-200", "Cooling Tower").QuoteName);
            // Same id with another name finds nothing: both parts of the key must match.
            Assert.Null(service.GetQuoteMappingByProjectId("XR-200", "Other Name"));
            Assert.Null(service.GetQuoteMappingByProjectId("XR-999", "Cooling Tower"));
        }

        [Fact]
        public void MappedChecks_HoldOnlyWhileActive()
        {
            service.QuoteMappingUpdate("HP-1", "Q-1", "XR-200", true, "Quote 1", "Cooling Tower");
            Assert.True(service.IsProjectMappedQ("XR-200", "Cooling Tower"));
            Assert.True(service.IsQuoteMappedQ("Q-1"));
            Assert.False(service.IsProjectMappedQ("XR-200", "Other Name"));
            Assert.False(service.IsQuoteMappedQ("Q-9"));

            // Same project key, so the entry is updated in place to inactive and both checks turn
            // false.
            service.QuoteMappingUpdate("HP-1", "Q-1", "XR-200", false, "Quote 1", "Cooling Tower");
            Assert.False(service.IsProjectMappedQ("XR-200", "Cooling Tower"));
            Assert.False(service.IsQuoteMappedQ("Q-1"));
        }

        [Fact]
        public void RemovedMapping_IsGone()
        {
            service.QuoteMappingUpdate("HP-1", "Q-1", "XR-200", true, "Quote 1", "Cooling Tower");
            // A second project, with an empty id, shows that removal touches only the entry
            // matching all three values.
            service.QuoteMappingUpdate("HP-3", "Q-3", "", true, "Quote 3", "Boiler House");

            service.RemoveQuoteMapping("Q-1", "XR-200", "Cooling Tower");

            Assert.Null(service.GetQuoteMappingByProjectId("XR-200", "Cooling Tower"));
            Assert.False(service.IsProjectMappedQ("XR-200", "Cooling Tower"));
            Assert.False(service.IsQuoteMappedQ("Q-1"));
            Assert.True(service.IsQuoteMappedQ("Q-3"));
        }

        [Fact]
        public void Update_IsInPlaceAndSurvivesNewService()
        {
            service.QuoteMappingUpdate("HP-1", "Q-1", "XR-200", true, "Quote 1", "Cooling Tower");
            // Same (ProjectId, ProjectName) key, so this replaces the Q-1 entry rather than adding
            // one.
            service.QuoteMappingUpdate("HP-2", "Q-2", "XR-200", true, "Quote 2", "Cooling Tower");

            // A new Service reads the same file, since Service keeps no state of its own.
            Service later = new Service();
            QuoteMapper mapping = later.GetQuoteMappingByProjectId("XR-200", "Cooling Tower");
            Assert.Equal("HP-2/Q-2/Quote 2", mapping.HybrisProjectId + "/" + mapping.HybrisQuoteId + "/" + mapping.QuoteName);
            Assert.False(later.IsQuoteMappedQ("Q-1"));
            later.RemoveQuoteMapping("Q-2", "XR-200", "Cooling Tower");
            Assert.Null(later.GetQuoteMappingByProjectId("XR-200", "Cooling Tower"));
        }

        [Fact]
        public void UnknownLegacyProject_ThrowsWithComponentMessage()
        {
            // An empty id goes to the legacy component, whose error for an unknown project is
            // expected as LegacyECatException carrying its message.
            LegacyECatException error = Assert.Throws<LegacyECatException>(() => service.GetTags("Nowhere", ""));

            Assert.Contains("Project 'Nowhere' not found", error.Message);
        }

        [Fact]
        public void RefusedToken_Throws401()
        {
            // The next test's constructor restores the valid token.
            stub.Settings(stub.Url, "wrong-token");

            EcatServiceException error = Assert.Throws<EcatServiceException>(() => service.GetTags("Cooling Tower", "XR-200"));

            Assert.Equal(401, error.ErrorCode);
        }

        [Theory]
        [InlineData(false, 400)]
        [InlineData(true, 401)]
        public void MissingSetting_ThrowsItsCode(bool hasUrl, int code)
        {
            // Settings leaves out keys given null: without the URL a 400 is expected, without the
            // token a 401.
            stub.Settings(hasUrl ? stub.Url : null, hasUrl ? null : "stub-token");

            Assert.Equal(code, Assert.Throws<EcatServiceException>(() => service.GetTags("Cooling Tower", "XR-200")).ErrorCode);
        }

        [Fact]
        public void EmptyLegacySelection_GivesQuoteWithNoTags()
        {
            // With no tags no TagId is found, so the legacy path is taken; the quote ids still
            // come from the arguments.
            HybrisEntity quote = service.GetHybrisXmlByTags("Boiler House", new List<TagEntity>(), "HP-1", "Q-1");

            Assert.Equal("Q-1", quote.HybrisQuoteId);
            Assert.Empty(quote.Tags);
        }
    }
}
