namespace TelvoFen.Components.Utils;

/// <summary>
/// A message kept by the messaging center for subscribers that come later.
/// </summary>
interface IMessage
{
}
