/*
 * Starts the GraphStandIn web app in-process for one test and exposes its address, its Store and
 * clients aimed at it. StartAsync has to finish before Url, Store or Graph are used, because Url
 * is read from the bound server and Graph is built from Url. DisposeAsync stops the app.
 */
using System.Text.Json.Nodes;
using GraphStandIn;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Graph;
using Microsoft.Kiota.Abstractions.Authentication;

namespace AlveNix.Tests;

/// <summary>
/// The Graph stand-in, started on a free loopback port with a fresh store for one test.
/// </summary>
public sealed class StandInServer : IAsyncDisposable
{
    private WebApplication app;
    public string Url { get; private set; }
    public Store Store => app.Services.GetRequiredService<Store>();
    public HttpClient Http { get; } = new HttpClient();
    public GraphServiceClient Graph { get; private set; }

    public static async Task<StandInServer> StartAsync()
    {
        // Port 0 lets the operating system pick a free port, so tests running at the same time
        // don't collide.
        var server = new StandInServer { app = StandIn.Build(["--urls", "http://127.0.0.1:0"]) };
        await server.app.StartAsync();
        // The address with its chosen port is only known once the server has started; the first
        // bound address is used.
        server.Url = server.app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
        // Sends no credentials and targets the same /v1.0 base that the program is given.
        server.Graph = new GraphServiceClient(server.Http, new AnonymousAuthenticationProvider(), server.Url + "/v1.0");
        return server;
    }

    /// <summary>
    /// Looks up the object with the given id in the Store array reached through the given path.
    /// </summary>
    public JsonObject Find(string id, params string[] path) => Store.Find(Store.Array(path), id);

    public async ValueTask DisposeAsync() => await app.DisposeAsync();
}
