/*
 * Global usings make these namespaces available to every C# file in the project. The _Imports
 * component itself renders nothing, because its BuildRenderTree adds no frames.
 */
global using Microsoft.AspNetCore.Components;
global using Microsoft.AspNetCore.Components.Forms;
global using Microsoft.AspNetCore.Components.Routing;
global using Microsoft.AspNetCore.Components.Web;
global using static Microsoft.AspNetCore.Components.Web.RenderMode;
global using Microsoft.JSInterop;
global using System.Xml;
global using System.Net.Http;
global using System.Net.Http.Json;

namespace TelvoFen.Components
{
    public partial class _Imports : Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
        }
        #pragma warning restore 1998
    }
}
