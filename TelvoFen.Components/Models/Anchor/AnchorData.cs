/*
 * Data for an anchor block: a list of items, each with an id, component name, icon, help text,
 * label and href. Items starts null.
 */
namespace TelvoFen.Components.Models.Anchor;

public class AnchorData {
  public List<AnchorItem> Items { get; set; }
}

public class AnchorItem {
  public static AnchorItem Default = new();
  public string Id { get; set; }
  public string ComponentName { get; set; }
  public string Icon { get; set; }
  public string HelpText { get; set; }
  public string Name { get; set; }
  public string Href { get; set; }
}
