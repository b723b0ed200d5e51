/*
 * Gives social network link components their model settings through inheritance, without adding
 * members of its own.
 */
using Microsoft.AspNetCore.Components;
using TelvoFen.Components.Models.SocialNetwork;
using System.Diagnostics.CodeAnalysis;

namespace TelvoFen.Components.PartialViews.SocialNetwork
{
    [SuppressMessage("Minor Code Smell", "S3515:\"Original\" should be a parameterless constructor", Justification = "<Pending>")]
    [SuppressMessage("Minor Code Smell", "S2094:Classes should not be empty", Justification = "<Pending>")]
    public class SocialNetworkComponentBase : SocialNetworkModel
    {
    }
}
