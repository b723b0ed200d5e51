/*
 * Declares an empty component class deriving from ComponentBase.
 */
using Microsoft.AspNetCore.Components;

namespace TelvoFen.Utils;

public class _Imports : ComponentBase
{
}
