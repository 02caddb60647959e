/*
 * Stand-in for the REST catalog service. It serves the paths that PMT.Data.NgEcatDL calls from
 * stubs/catalog.xml (projects with an Id), and refuses any request whose XUsername header is not
 * its own AuthToken setting with 401.
 */
using LegacyToHybrisXFer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

public static class NgEcatService
{
    public static void Main(string[] args)
    {
        Build(args).Run();
    }

    public static WebApplication Build(string[] args)
    {
        WebApplication app = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory }).Build();
        string token = app.Configuration["AuthToken"];
        app.Use(async (context, next) =>
        {
            if (context.Request.Headers["XUsername"] != token)
            {
                context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                return;
            }
            await next();
        });

        app.MapGet("/Project/GetAllProjectList", () =>
            Projects().Select(p => new { ProjectId = (string)p.Attribute("Id"), ProjectName = (string)p.Attribute("Name") }));

        app.MapPost("/Tag/GetTagListEx", (string projectId, Filter filter) =>
        {
            XElement project = Projects().FirstOrDefault(p => (string)p.Attribute("Id") == projectId);
            if (project == null)
            {
                return Results.NotFound("Project '" + projectId + "' not found");
            }
            return Results.Ok(project.Elements("Tag")
                .Where(t => string.Equals((string)t.Attribute(filter.Key), filter.Value, StringComparison.OrdinalIgnoreCase))
                .Select(t => new { TagId = (string)t.Attribute("Id"), TagName = (string)t.Attribute("NAME"), PDSG = (string)t.Attribute("PDSG") }));
        });

        app.MapPost("/IntegrationAPI/GetSAPXML", (SapRequest request) =>
        {
            List<XElement> catalogTags = Projects().SelectMany(p => p.Elements("Tag")).ToList();
            List<XElement> tags = request.TagIds.Select(id => catalogTags.FirstOrDefault(t => (string)t.Attribute("Id") == id)).ToList();
            if (tags.Contains(null))
            {
                return Results.NotFound("Tag not found");
            }
            return Results.Content(Catalog.HybrisXml(request.HybrisProjectId, request.HybrisQuoteId, tags), "application/xml");
        });
        return app;
    }

    private static IEnumerable<XElement> Projects()
    {
        return Catalog.Load().Elements("Project").Where(p => p.Attribute("Id") != null);
    }

    public record Filter(string Key, string Value);

    public record SapRequest(string HybrisProjectId, string HybrisQuoteId, List<string> TagIds);
}
