using Microsoft.AspNetCore.Components;

namespace SharedUI.Shared.Layouts
{
    public partial class EmptyLayout : LayoutComponentBase
    {

    }
}
