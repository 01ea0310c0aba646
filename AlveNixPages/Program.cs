/*
 * Sets up and runs the web host for the interactive server pages. It adds a default sign-in scheme
 * served by SignedInUserHandler, authorization, and two singletons built from settings: a Graph
 * client and an activity log service. The middleware runs authentication, then authorization, then
 * antiforgery, before static assets and the App component endpoints are mapped.
 */
using AlveNix.Pages;
using AlveNix.Shared;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Graph;
using Microsoft.Kiota.Abstractions.Authentication;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddRazorComponents()
    .AddInteractiveServerComponents();
// The handler's scheme is both registered and made the default, so requests are authenticated
// through it without naming a scheme.
builder.Services.AddAuthentication(SignedInUserHandler.SchemeName)
    .AddScheme<AuthenticationSchemeOptions, SignedInUserHandler>(SignedInUserHandler.SchemeName, null);
builder.Services.AddAuthorization();
// Cascading authentication state gives the AuthorizeRouteView in Routes the signed-in user.
builder.Services.AddCascadingAuthenticationState();

// Microsoft Graph at the base URL of the settings; the stand-in checks no token.
builder.Services.AddSingleton(services => new GraphServiceClient(
    new HttpClient(), new AnonymousAuthenticationProvider(), services.GetRequiredService<IConfiguration>()["Graph:BaseUrl"]));
builder.Services.AddSingleton(services =>
{
    var settings = services.GetRequiredService<IConfiguration>().GetSection("ActivityLog");
    // A missing ActivityLog key reads as null from IConfiguration, so a missing Url leaves
    // ConnectionString null.
    return new ActivityLogService(settings["Application"], settings["Version"], new HttpClient()) { ConnectionString = settings["Url"] };
});

var app = builder.Build();

app.UseAuthentication();
app.UseAuthorization();
app.UseAntiforgery();

app.MapStaticAssets();
app.MapRazorComponents<App>()
    .AddInteractiveServerRenderMode();

app.Run();
