/*
 * Holds the sign-up form state shared by the rendering subclass. The EditContext is created once
 * around the Model object, so validation and field tracking follow that exact instance.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Models.Subscription;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Components.Utils;
using System.Diagnostics.CodeAnalysis;

namespace TelvoFen.Components.PartialViews.Subscription
{
    [SuppressMessage("Minor Code Smell", "S3515:\"Original\" should be a parameterless constructor", Justification = "<Pending>")]
    public class SubscriptionComponentBase : SubscriptionModel
    {
        public UserSubscriptionModel Model { get; set; }

        public EditContext EditContext { get; set; }

        /// <summary>
        /// Model and EditContext must stay paired: assigning a new Model without a new EditContext
        /// would leave validation looking at the old object.
        /// </summary>
        public SubscriptionComponentBase()
        {
            Model = new UserSubscriptionModel();
            EditContext = new EditContext(Model);
        }

        /// <summary>
        /// Empties the fields in place rather than replacing Model, so the EditContext still tracks
        /// the same instance.
        /// </summary>
        public void ClearText()
        {
            if (Model != null)
            {
                Model.UserFullName = string.Empty;
                Model.Email = string.Empty;
                StateHasChanged();
            }
        }
    }
}
