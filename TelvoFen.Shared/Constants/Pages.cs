/*
 * Names the home page as a constant page identifier.
 */
namespace TelvoFen.Shared.Constants;
public class Pages
{
    public const string HOME = "Home";
}
