/*
 * Styled checkbox whose Checked setter is the single place change notifications are raised. The
 * input's binding, a parent setting the parameter and SetCheck (unless triggerChange is false) all
 * pass through that setter. It
 * raises the three bool callbacks and Click with the Id only when the value actually differs.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace SharedUI.Shared.Controls
{
    public partial class Checkbox : ComponentBase
    {
        [Parameter]
        public EventCallback<bool> CheckedValueChanged { get; set; }
        [Parameter]
        public EventCallback<bool> OnCheckedChanged { get; set; }
        [Parameter]
        public EventCallback<bool> CheckedChanged { get; set; }
        [Parameter]
        public EventCallback<string> Click { get; set; }
        [Parameter]
        public string Text { get; set; }
        [Parameter]
        public string Id { get; set; }
        [Parameter]
        public string Name { get; set; }
        [Parameter]
        public bool Enabled { get; set; }

        private bool _checked;

        [Parameter]
        public bool Checked
        {
            get => _checked;
            set
            {
                // A parent that re-renders with the value it just received raises nothing, which
                // keeps two-way binding from looping.
                if (_checked != value)
                {
                    _checked = value;
                    // The callbacks are started in this order but not awaited.
                    CheckedChanged.InvokeAsync(value);
                    CheckedValueChanged.InvokeAsync(value);
                    OnCheckedChanged.InvokeAsync(value);
                    Click.InvokeAsync(Id);
                }
            }
        }

        public void SetCheck(bool check, bool triggerChange = true)
        {
            if (triggerChange)
                Checked = check;
            else
                _checked = check;
            // A direct call doesn't come from a UI event, so the component must request its own
            // re-render.
            StateHasChanged();
        }
    }
}
