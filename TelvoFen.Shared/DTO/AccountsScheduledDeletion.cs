/*
 * The date on which an account the user asked to delete will be removed.
 */
namespace TelvoFen.Shared.DTO;

public class AccountsScheduledDeletion
{
    public DateTime ScheduledRemovalDate { get; set; }
}
