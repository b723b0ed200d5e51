/*
 * Renders a labelled radio input whose checked state is SelectedValue == ValueRadio. A user change
 * reports the input's value through two callbacks. The parent owns the selection and passes it
 * back in through SelectedValue.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace SharedUI.Shared.Controls
{
    public class RadioButton : ComponentBase
    {
        [Parameter]
        public EventCallback<string> CheckedValueChanged { get; set; }
        [Parameter]
        public EventCallback<string> OnValueChanged { get; set; }
        [Parameter]
        public string Text { get; set; }
        [Parameter]
        public bool CheckboxStyle { get; set; }
        [Parameter]
        public string Id { get; set; }
        [Parameter]
        public string Name { get; set; }
        [Parameter]
        public string ValueRadio { get; set; }
        [Parameter]
        public string SelectedValue
        {
            get => _selectedValue;
            // The setter re-renders only when the value actually differs. This avoids redundant
            // renders when the parent passes the same value again.
            set
            {
                if (_selectedValue != value)
                {
                    _selectedValue = value;
                    StateHasChanged();
                }
            }
        }

        private string _selectedValue;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", CheckboxStyle ? "mc-checkbox-wrap" : "mc-checkbox-wrap");
            builder.AddContent(2, Text);
            builder.AddMarkupContent(3, "\r\n    ");

            builder.OpenElement(4, "input");
            builder.AddAttribute(5, "id", Id);
            builder.AddAttribute(6, "type", "radio");
            builder.AddAttribute(7, "name", Name);
            // Several instances sharing one Name act as a group. Each instance is checked only
            // when the parent's SelectedValue equals its own ValueRadio.
            builder.AddAttribute(8, "checked", SelectedValue == ValueRadio);
            builder.AddAttribute(9, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChange));
            builder.AddAttribute(10, "value", ValueRadio);
            builder.CloseElement();

            builder.AddMarkupContent(11, "\r\n    <span class=\"checkmark\"></span>");
            builder.CloseElement();
        }

        /// <summary>
        /// Browsers fire change only on the newly selected radio, so only that instance reports.
        /// The value sent is the input's value attribute, which is ValueRadio. Neither callback is
        /// awaited.
        /// </summary>
        private void OnChange(ChangeEventArgs args)
        {
            var arg = args.Value?.ToString();
            OnValueChanged.InvokeAsync(arg);
            CheckedValueChanged.InvokeAsync(arg);
        }
        public void SetCheck(bool check, bool triggerChange = true)
        {
            StateHasChanged();
        }
    }
}
