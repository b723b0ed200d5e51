/*
 * Anchor block whose item data is read through GetProperty, and a new empty AnchorData is built as
 * the argument on each read.
 */
using TelvoFen.Components.Base;

namespace TelvoFen.Components.Models.Anchor;

public class AnchorModel : BaseComponent {
  public AnchorData AnchorData => GetProperty(new AnchorData());
}
