/*
 * A subscription to the business's mailing list: the e-mail and name given to
 * ISubscriptionFormModel.Subscribe.
 */
namespace TelvoFen.Shared.DTO.User;

public class MailListDTO
{
    public string Email { get; set; }
    public string UserName { get; set; }
}
