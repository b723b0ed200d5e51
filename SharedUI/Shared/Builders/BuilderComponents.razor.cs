/*
 * Component base whose initialization first awaits a private setup step and only then runs the
 * inherited initialization.
 */
using System.Threading.Tasks;
using SharedUI.Models;

namespace SharedUI.Shared.Builders
{
    public class BuilderComponentsBase : BuilderComponentsModel
    {
        protected override async Task OnInitializedAsync()
        {
            await SetPropertyToComponents();
            await base.OnInitializedAsync();
        }

        private async Task SetPropertyToComponents()
        {
            
        }

    }
}
