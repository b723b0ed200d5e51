/*
 * The answer the store's API gives to most actions: whether it succeeded, a text (SUCCESS, an error
 * message, or "Inserted" for wish-list toggles) and a returned value (a token, a version).
 */
namespace TelvoFen.Shared.DTO;

public class HttpResult
{
    public bool Success { get; set; }
    public string Data { get; set; }
    public string Value { get; set; }
}
