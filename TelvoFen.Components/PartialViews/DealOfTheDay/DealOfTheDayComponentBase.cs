using TelvoFen.Components.Models.DealOfTheDay;
namespace TelvoFen.Components.PartialViews.DealOfTheDay
{
    /// <summary>
    /// Base component for a DealOfTheDay component, it will contain all the properties and commands for a basic implementation.
    /// </summary>
    public class DealOfTheDayComponentBase : DealOfTheDayModel
    {
    }
}
