/*
 * Matches each request address against the routable components of this assembly. The matched page
 * is rendered through AuthorizeRouteView, which applies that page's authorization attributes
 * first.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;

namespace AlveNix.Pages
{
    /// <summary>
    /// The router: each page of this assembly, through a route view that authorizes.
    /// </summary>
    public class Routes : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Router>(0);
            builder.AddAttribute(1, "AppAssembly", typeof(Routes).Assembly);
            // The route data is passed on unchanged, so the matched page still receives its route
            // parameters.
            builder.AddAttribute(2, "Found", (RenderFragment<Microsoft.AspNetCore.Components.RouteData>)(routeData => found =>
            {
                found.OpenComponent<AuthorizeRouteView>(3);
                found.AddAttribute(4, "RouteData", routeData);
                found.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
