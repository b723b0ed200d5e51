/*
 * Request payload pairing a component id with a category code, both optional.
 */
namespace TelvoFen.Components.Models.Category;

public class RequestCategoyParameter {
  public string? ComponentId { get; set; }
  public string? CategoryCode { get; set; }
}
