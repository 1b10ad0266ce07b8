// Stand-in for the Slice Street site and API, on Kestrel: the site's page with its menu in the
// app_nav header, and the API that keeps push tokens and seen reports. HTTPS on 127.0.0.1:443 with
// the certificate and key that stubs/slicestreet-net names in SLICESTREET_CERT and SLICESTREET_KEY.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public class SliceStreetServer
{
    /// <summary>The latest form of api/token/users/ for each DeviceId.</summary>
    public ConcurrentDictionary<string, Dictionary<string, string>> Users { get; } = new ConcurrentDictionary<string, Dictionary<string, string>>();
    /// <summary>Each form of api/token/notification_status/, in order.</summary>
    public ConcurrentQueue<Dictionary<string, string>> Reports { get; } = new ConcurrentQueue<Dictionary<string, string>>();

    /// <summary>Starts the server; with no menu file the site sends no app_nav header.</summary>
    public WebApplication Start(string menuFile)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.ConfigureKestrel(kestrel => kestrel.Listen(IPAddress.Loopback, 443, listen => listen.UseHttps(
            X509Certificate2.CreateFromPemFile(Environment.GetEnvironmentVariable("SLICESTREET_CERT"), Environment.GetEnvironmentVariable("SLICESTREET_KEY")))));
        var app = builder.Build();
        app.Use(async (context, next) =>
        {
            var request = context.Request;
            var form = request.HasFormContentType ? " " + string.Join("&", (await request.ReadFormAsync()).Select(f => f.Key + "=" + f.Value)) : "";
            Console.WriteLine($"{request.Method} {request.Host}{request.Path}{request.QueryString}{form}");
            await next();
        });
        app.MapGet("/", (HttpResponse response) =>
        {
            if (menuFile != null)
                response.Headers["app_nav"] = JsonNode.Parse(File.ReadAllText(menuFile)).ToJsonString();
            return Results.Content("<html><body><h1>Slice Street</h1></body></html>", "text/html");
        });
        app.MapPut("/api/token/users/", (HttpRequest request) =>
        {
            var form = Fields(request.Form);
            Users[form["DeviceId"]] = form;
            return Results.Json(new { info = "token saved", success = 1 });
        });
        app.MapPost("/api/token/notification_status/", (HttpRequest request) =>
        {
            Reports.Enqueue(Fields(request.Form));
            return Results.Json(new { info = "status saved", success = 1 });
        });
        app.Start();
        return app;
    }

    static Dictionary<string, string> Fields(IFormCollection form) => form.ToDictionary(f => f.Key, f => f.Value.ToString());

    static void Main(string[] args)
    {
        var menuFile = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "app_nav.json");
        new SliceStreetServer().Start(File.Exists(menuFile) ? menuFile : null).WaitForShutdown();
    }
}
