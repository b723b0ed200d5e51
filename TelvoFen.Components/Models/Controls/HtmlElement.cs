/*
 * Names four HTML element kinds: div, button, span and i.
 */
namespace TelvoFen.Components.Models.Controls;

public enum HtmlElement
{
    Div,
    Button,
    Span,
    I
}
