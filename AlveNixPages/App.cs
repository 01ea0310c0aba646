/*
 * Builds the page's whole HTML document in code: a fixed head, then a body holding the Routes
 * component and, after it, the Blazor script that runs the interactive parts.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace AlveNix.Pages
{
    /// <summary>
    /// The root component: the document, with the routes rendered interactively on the server.
    /// </summary>
    public class App : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<!DOCTYPE html>\n");
            builder.OpenElement(1, "html");
            builder.AddAttribute(2, "lang", "en");
            builder.AddMarkupContent(3, "<head><meta charset=\"utf-8\"><base href=\"/\"><title>AlveNix</title></head>\n");
            builder.OpenElement(4, "body");
            builder.OpenComponent<Routes>(5);
            // The render mode is set on Routes, not on App, so the document shell renders once as
            // static HTML and only the routed pages become interactive.
            builder.AddComponentRenderMode(RenderMode.InteractiveServer);
            builder.CloseComponent();
            builder.AddMarkupContent(6, "<script src=\"_framework/blazor.web.js\"></script>");
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
