/*
 * Starts the REST catalog stand-in on 127.0.0.1 in the test process and points the library's app
 * settings at it. ConfigurationManager reads the host's config file, so the fixture names its own
 * file through APP_CONFIG_FILE before the first read.
 */
using Microsoft.AspNetCore.Builder;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PMT.Tests
{
    public sealed class StubFixture : IDisposable
    {
        private readonly WebApplication app;
        private readonly string configPath = Path.Combine(Path.GetTempPath(), "pmt-tests-" + Guid.NewGuid() + ".config");
        public string Url { get; }
        public string MappingFile { get; } = Path.Combine(Path.GetTempPath(), "pmt-mapping-" + Guid.NewGuid() + ".xml");

        public StubFixture()
        {
            app = NgEcatService.Build(new[] { "--urls", "http://127.0.0.1:0" });
            app.StartAsync().GetAwaiter().GetResult();
            Url = app.Urls.First() + "/";
            AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", configPath);
        }

        /// <summary>
        /// Rewrites the app settings; an empty value leaves its key out.
        /// </summary>
        public void Settings(string url, string token)
        {
            File.Delete(MappingFile);
            string settings = string.Concat(new[] { ("NgEcatServiceUrl", url), ("AuthToken", token), ("QuoteMappingFile", MappingFile) }
                .Where(s => !string.IsNullOrEmpty(s.Item2))
                .Select(s => "<add key='" + s.Item1 + "' value='" + SecurityElement.Escape(s.Item2) + "'/>"));
            File.WriteAllText(configPath, "<configuration><appSettings>" + settings + "</appSettings></configuration>");
            ConfigurationManager.RefreshSection("appSettings");
        }

        public void Dispose()
        {
            app.StopAsync().GetAwaiter().GetResult();
            File.Delete(configPath);
            File.Delete(MappingFile);
        }
    }
}
