/*
 * Component base exposing a Class value, read through the inherited GetProperty with string.Empty
 * passed in.
 */
using Microsoft.AspNetCore.Components;
using TelvoFen.Components;
using TelvoFen.Components.Base;
using TelvoFen.Components.ViewModels;

namespace UI.JalvevikComponent.Layout;

public class BaseGridComponent : BaseComponent
{
    public string Class => GetProperty(string.Empty);
}
