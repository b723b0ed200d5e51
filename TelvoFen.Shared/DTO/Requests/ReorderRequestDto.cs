/*
 * Asks to put the lines of a past order into the user's cart again.
 */
namespace TelvoFen.Shared.DTO.Requests;

public class ReorderRequestDto
{
    public string OrderId { get; set; }
    public string UserId { get; set; }
    public string BusinessId { get; set; }
    public string Language { get; set; }
}
