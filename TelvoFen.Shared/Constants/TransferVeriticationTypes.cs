/*
 * Ways a transfer can be verified: a screenshot or a verification code.
 */
namespace TelvoFen.Shared.Constants;

public class TransferVeriticationTypes
{
    public const string SCREENSHOT = "screenshot";
    public const string VERIFICATIONCODE = "verificationCode";
}
