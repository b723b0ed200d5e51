using TelvoFen.Components.Models.Footer;

namespace TelvoFen.Components.Utils;

/// <summary>
/// Interface for how to get the permission role
/// </summary>
public interface IRoleService
{
    /// <summary>
    /// Indicates whether the user is in the specific role. 
    /// </summary>
    /// <param name="roleName">
    /// The role name.
    /// </param>
    /// <returns>
    /// True if the user is in the role, False otherwise.
    /// </returns>
    bool InRole(string roleName);
}
