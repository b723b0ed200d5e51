/*
 * One page of results.
 */
namespace TelvoFen.Shared.DTO.UserReferrals;

public class PaginationResult<T>
{
    public IEnumerable<T> Results { get; set; }
}
