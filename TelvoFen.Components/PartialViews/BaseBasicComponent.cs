/*
 * Gives components a way to check whether a named service is enabled in the cascaded business
 * configuration.
 */
using Microsoft.AspNetCore.Components;
using TelvoFen.Components.ViewModels;

namespace TelvoFen.Components.PartialViews
{
    public class BaseBasicComponent : ComponentBase
    {
        [CascadingParameter]
        public IBusinessConfiguration _businessConfiguration { get; set; }

        public bool HasFeature(string featureName)
        {
            // Returns false, not null, when the configuration or its Services list is missing.
            return _businessConfiguration?.Services?.Contains(featureName) == true;
        }
    }
}
