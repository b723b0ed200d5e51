/*
 * A single text value answered by the API (for example a theme colour).
 */
namespace TelvoFen.Shared.DTO;

public class HttpStringResult
{
    public string Value { get; set; }
}
