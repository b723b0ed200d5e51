using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Claims;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.JSInterop;
using TelvoFen.Components;
using TelvoFen.Components.Common;
using TelvoFen.Components.Components;
using TelvoFen.Shared.Contanst;
using TelvoFen.Shared.Enums;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Models;
using TelvoFen.Utils;
using Line = TelvoFen.Components.Components.Line;

namespace TelvoFen.Utils;

public class _Imports : ComponentBase
{
}
