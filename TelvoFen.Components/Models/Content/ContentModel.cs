/*
 * Block that exposes its HTML content through the inherited GetProperty lookup.
 */
using TelvoFen.Components.Base;

namespace TelvoFen.Components.Models.Content;

public class ContentModel : BaseComponent {
  protected string Html => GetProperty(string.Empty);
}
