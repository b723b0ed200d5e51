/*
 * The number of items shown on the cart icon.
 */
namespace TelvoFen.Shared.DTO;

public class MiniCartDTO
{
    public int Count { get; set; }
}
