/*
 * Renders a credit card form and saves it through a card feed, for both adding a card and editing
 * an existing one. OnInitializedAsync creates an empty view model, binds an EditContext to it and
 * loads checkout field settings. Those settings decide whether cardholder name, billing address
 * and issuing bank are shown or only carried in hidden inputs. A holder of a reference to this
 * component switches it to edit mode by calling Update, which loads the card, swaps in a new model
 * and EditContext, masks the number and code, and may lock them. Submitting runs SaveCreditCard,
 * which validates, upserts, deletes the old record when the id changed, and reports back through
 * AddCreditCard.
 */
#pragma warning disable 1591

namespace SharedUI.Shared.Views
{
    #line hidden
    using System;
    using System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Components;
    using global::Microsoft.AspNetCore.Components.Forms;
#nullable restore
#line 1 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
using SharedUI.Shared.Controls.Dialog;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
using SharedUI.Extensions;

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
using TelvoFen.Components.Enums;

#line default
#line hidden
#nullable disable
#nullable restore
#line 4 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
using TelvoFen.Components.Services;

#line default
#line hidden
#nullable disable
#nullable restore
#line 5 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
using TelvoFen.Shared.Feed;

#line default
#line hidden
#nullable disable
#nullable restore
#line 6 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
using TelvoFen.Shared.Models;

#line default
#line hidden
#nullable disable
#nullable restore
#line 7 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
using TelvoFen.Shared.Models.Checkout;

#line default
#line hidden
#nullable disable
#nullable restore
#line 8 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
using TelvoFen.Shared.ViewModels;

#line default
#line hidden
#nullable disable
#nullable restore
#line 9 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
using TelvoFen.Shared.DTO;

#line default
#line hidden
#nullable disable
#nullable restore
#line 10 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
using TelvoFen.Shared.Extensions;

#line default
#line hidden
#nullable disable
#nullable restore
#line 11 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
using TelvoFen.Shared.Services;

#line default
#line hidden
#nullable disable
    public partial class SharedUpsertCreditCard : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// Builds the whole form from the current component state on every render. Every other
        /// method changes what is shown by altering CreditCardViewModel, EditContext,
        /// CheckoutFields or the Show, Lock and IsUpdate flags, then letting a render happen. The
        /// integer passed first to each builder call marks a fixed position in the markup so the
        /// renderer can diff one render against the next. Keep each number unique and constant for
        /// its position, and reuse the same numbers inside loops rather than computing one per
        /// item.
        /// </summary>
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The EditForm receives the EditContext property rather than a model. Anyone who
            // replaces CreditCardViewModel must also build a new EditContext over it, as
            // OnInitializedAsync and Update do. Otherwise validation and field tracking would keep
            // pointing at the old object while the inputs edit the new one.
            __builder.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.EditForm>(0);
            __builder.AddComponentParameter(1, "EditContext", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Forms.EditContext>(
#nullable restore
#line 13 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                    EditContext

#line default
#line hidden
#nullable disable
            ));
            // OnSubmit, unlike OnValidSubmit, calls SaveCreditCard on every submit whether or not
            // the fields are valid. That is why SaveCreditCard runs ValidateInputs itself and
            // returns early when it fails.
            __builder.AddComponentParameter(2, "OnSubmit", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Forms.EditContext>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Forms.EditContext>(this, 
#nullable restore
#line 13 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                             SaveCreditCard

#line default
#line hidden
#nullable disable
            )));
            // The child content receives the form's EditContext as context but does not use it.
            // Every binding below reads and writes the CreditCardViewModel property directly, so
            // the two must refer to the same object.
            __builder.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<global::Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder2) => {
                // Validates the model by its data annotations, walking into nested objects so that
                // rules on CreditCardViewModel.CreditCard can apply as well as those on the outer
                // model. It supplies the messages shown beside each field when
                // EditContext.Validate runs in ValidateInputs.
                __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.ObjectGraphDataAnnotationsValidator>(4);
                __builder2.CloseComponent();
#nullable restore
#line 15 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
 // A null CheckoutFields shows the field, so the form asks for everything until GetCheckoutFields
 // completes, or if it returns null. When the setting is false, the name goes into a hidden input
 // instead. A value loaded by Update then stays bound and is kept in the model, but the user
 // cannot see or edit it.
 if (CheckoutFields == null || CheckoutFields.CardholderName)
{

#line default
#line hidden
#nullable disable
                __builder2.OpenElement(5, "div");
                __builder2.AddAttribute(6, "class", "form-group my-2");
                __builder2.OpenElement(7, "label");
                __builder2.AddAttribute(8, "class", "mc-input-title ml-1");
                __builder2.AddContent(9, 
#nullable restore
#line 17 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                 _localizationService.GetString("CardholderName")

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                // The markup strings added between elements hold only line breaks and spaces. They
                // affect layout whitespace and carry no data.
                __builder2.AddMarkupContent(10, "\r\n            ");
                __builder2.OpenElement(11, "div");
                __builder2.AddAttribute(12, "class", "input-group simply-control border-radius-100 border-0 py-2");
                __builder2.OpenElement(13, "span");
                __builder2.AddAttribute(14, "class", "input-group-text border-0");
                // Each field starts with a span holding a decorative icon; the icon has no binding
                // and no handler, unlike the eye icons beside the number and security code.
                __builder2.OpenComponent<global::TelvoFen.Components.Shared.Icons.PhosphorIcon>(15);
                __builder2.AddComponentParameter(16, "IconName", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TelvoFen.Components.Enums.PhosphorIconNames>(
#nullable restore
#line 20 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                         TelvoFen.Components.Enums.PhosphorIconNames.UserFill

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(17, "Weight", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TelvoFen.Components.Models.Controls.IconWeight>(
#nullable restore
#line 20 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                                                     TelvoFen.Components.Models.Controls.IconWeight.Bold

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(18, "CssClass", "ph-xl align-middle");
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(19, "\r\n                ");
                __builder2.OpenElement(20, "input");
                __builder2.AddAttribute(21, "type", "text");
                __builder2.AddAttribute(22, "class", "form-control mc-input border-0");
                __builder2.AddAttribute(23, "placeholder", 
#nullable restore
#line 22 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                 _localizationService.GetString("NameExample")

#line default
#line hidden
#nullable disable
                );
                // FormatValue turns the bound property into the string placed in the value
                // attribute. The binder on the next line parses the submitted text and assigns it
                // back to NameOnCard.
                __builder2.AddAttribute(24, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(
#nullable restore
#line 22 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                                                           CreditCardViewModel.NameOnCard

#line default
#line hidden
#nullable disable
                ));
                // The name binds on change, so NameOnCard updates when the user commits the input,
                // typically on losing focus, not on each keystroke. The last argument is the
                // current value the binder compares against.
                __builder2.AddAttribute(25, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => CreditCardViewModel.NameOnCard = __value, CreditCardViewModel.NameOnCard));
                // Tells the renderer that the change handler above updates the value attribute.
                // This keeps the input's displayed text and the model in step after the handler
                // assigns the new value.
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(26, "\r\n            ");
                // The lambda names NameOnCard as the field whose validation messages are placed
                // here. Each later CreateValidationMessage call follows the same pattern for its
                // own property.
                __Blazor.SharedUI.Shared.Views.SharedUpsertCreditCard.TypeInference.CreateValidationMessage_0(__builder2, 27, 28, 
#nullable restore
#line 23 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                     () => CreditCardViewModel.NameOnCard

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
#nullable restore
#line 24 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
}
else
{

#line default
#line hidden
#nullable disable
                // With the name field turned off, only this hidden input remains. It has no label
                // or validation message, and ValidateRequiredFields also skips the name in that
                // case.
                __builder2.OpenElement(29, "input");
                __builder2.AddAttribute(30, "type", "hidden");
                __builder2.AddAttribute(31, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(
#nullable restore
#line 26 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                             CreditCardViewModel.NameOnCard

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddAttribute(32, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => CreditCardViewModel.NameOnCard = __value, CreditCardViewModel.NameOnCard));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
#nullable restore
#line 28 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
}

#line default
#line hidden
#nullable disable
                __builder2.OpenElement(33, "div");
                __builder2.AddAttribute(34, "class", "form-group my-2");
                __builder2.OpenElement(35, "label");
                __builder2.AddAttribute(36, "class", "mc-input-title ml-1");
                __builder2.AddContent(37, 
#nullable restore
#line 31 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                 _localizationService.GetString("CreditCardNumber")

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.AddMarkupContent(38, "\r\n        ");
                __builder2.OpenElement(39, "div");
                __builder2.AddAttribute(40, "class", "input-group simply-control border-radius-100 border-0 py-2");
                __builder2.OpenElement(41, "span");
                __builder2.AddAttribute(42, "class", "input-group-text border-0");
                __builder2.OpenComponent<global::TelvoFen.Components.Shared.Icons.PhosphorIcon>(43);
                __builder2.AddComponentParameter(44, "IconName", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TelvoFen.Components.Enums.PhosphorIconNames>(
#nullable restore
#line 34 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                       TelvoFen.Components.Enums.PhosphorIconNames.CreditCardFill

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(45, "Weight", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TelvoFen.Components.Models.Controls.IconWeight>(
#nullable restore
#line 34 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                                                      TelvoFen.Components.Models.Controls.IconWeight.Bold

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(46, "CssClass", "ph-xl align-middle");
                __builder2.CloseComponent();
                __builder2.CloseElement();
#nullable restore
#line 35 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
 // Chooses between an editable, bound number input and a read-only masked one. ShowCreditCard
 // starts true for a new card, and Update sets it false, so an edited card first appears masked
 // until the eye icon is clicked.
 if (ShowCreditCard)
{

#line default
#line hidden
#nullable disable
                __builder2.OpenElement(47, "input");
                __builder2.AddAttribute(48, "type", "text");
                __builder2.AddAttribute(49, "class", "form-control mc-input border-0");
                __builder2.AddAttribute(50, "placeholder", 
#nullable restore
#line 37 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                     _localizationService.GetString("CreditCardNumberPlaceholder")

#line default
#line hidden
#nullable disable
                );
                // When LockEditCreditCardData is true, the disabled attribute is rendered and the
                // number cannot change. A false value omits the attribute entirely rather than
                // rendering it as false. Update sets the flag when the card has successful
                // payments.
                __builder2.AddAttribute(51, "disabled", 
#nullable restore
#line 37 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                                               LockEditCreditCardData

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(52, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(
#nullable restore
#line 37 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                                                                                                   CreditCardViewModel.CreditCard.CCNumber

#line default
#line hidden
#nullable disable
                ));
                // The card number binds on input, so CCNumber updates on every keystroke, unlike
                // the name, phone, address and bank fields, which wait for a change event.
                __builder2.AddAttribute(53, "oninput", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => CreditCardViewModel.CreditCard.CCNumber = __value, CreditCardViewModel.CreditCard.CCNumber));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
#nullable restore
#line 38 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
}
else
{

#line default
#line hidden
#nullable disable
                // In masked mode the input is read-only and shows CreditCardMasked, a separate
                // view model property. Nothing binds back from this input, so it can never alter
                // CCNumber.
                __builder2.OpenElement(54, "input");
                __builder2.AddAttribute(55, "type", "text");
                __builder2.AddAttribute(56, "class", "form-control mc-input border-0");
                __builder2.AddAttribute(57, "placeholder", "••••••••••••••••");
                __builder2.AddAttribute(58, "readonly");
                __builder2.AddAttribute(59, "value", 
#nullable restore
#line 40 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                     CreditCardViewModel.CreditCardMasked

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
#nullable restore
#line 41 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
}

#line default
#line hidden
#nullable disable
                __builder2.OpenElement(60, "span");
                __builder2.AddAttribute(61, "class", "input-group-text border-0");
                // The click handler is created with this component as its receiver, so the
                // component re-renders after the handler returns. That includes the branch of
                // ShowCreditCardClicked that hides the number without calling StateHasChanged.
                __builder2.AddAttribute(62, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
#line 42 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                            ShowCreditCardClicked

#line default
#line hidden
#nullable disable
                ));
                __builder2.OpenComponent<global::TelvoFen.Components.Shared.Icons.PhosphorIcon>(63);
                // Open eye while the number is shown and slashed eye while it is masked,
                // recomputed from ShowCreditCard on each render.
                __builder2.AddComponentParameter(64, "IconName", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TelvoFen.Components.Enums.PhosphorIconNames>(
#nullable restore
#line 43 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                        ShowCreditCard ? TelvoFen.Components.Enums.PhosphorIconNames.EyeFill : TelvoFen.Components.Enums.PhosphorIconNames.EyeSlashFill

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(65, "Weight", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TelvoFen.Components.Models.Controls.IconWeight>(
#nullable restore
#line 43 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                                                                                                               TelvoFen.Components.Models.Controls.IconWeight.Bold

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(66, "CssClass", "ph-xl align-middle");
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(67, "\r\n        ");
                // The number's validation message sits outside the input group and is rendered in
                // both the plain and the masked branch, so errors for CCNumber stay visible while
                // the number is hidden.
                __Blazor.SharedUI.Shared.Views.SharedUpsertCreditCard.TypeInference.CreateValidationMessage_1(__builder2, 68, 69, 
#nullable restore
#line 45 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                     () => CreditCardViewModel.CreditCard.CCNumber

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.AddMarkupContent(70, "\r\n\r\n    ");
                __builder2.OpenElement(71, "div");
                __builder2.AddAttribute(72, "class", "form-group my-2 mc-row");
                __builder2.OpenElement(73, "div");
                __builder2.AddAttribute(74, "class", "mc-col-6 mc-col-gap");
                __builder2.OpenElement(75, "div");
                __builder2.AddAttribute(76, "class", "form-group");
                __builder2.OpenElement(77, "label");
                __builder2.AddAttribute(78, "class", "mc-input-title ml-1");
                __builder2.AddContent(79, 
#nullable restore
#line 49 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                     _localizationService.GetString("ExpirationMonth")

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.AddMarkupContent(80, "\r\n                ");
                __builder2.OpenElement(81, "div");
                __builder2.AddAttribute(82, "class", "input-group simply-control border-radius-100 border-0 py-2");
                __builder2.OpenElement(83, "span");
                __builder2.AddAttribute(84, "class", "input-group-text border-0");
                __builder2.OpenComponent<global::TelvoFen.Components.Shared.Icons.PhosphorIcon>(85);
                __builder2.AddComponentParameter(86, "IconName", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TelvoFen.Components.Enums.PhosphorIconNames>(
#nullable restore
#line 52 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                       TelvoFen.Components.Enums.PhosphorIconNames.CalendarFill

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(87, "Weight", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TelvoFen.Components.Models.Controls.IconWeight>(
#nullable restore
#line 52 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                                                       TelvoFen.Components.Models.Controls.IconWeight.Bold

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(88, "CssClass", "ph-xl align-middle");
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(89, "\r\n                    ");
                __builder2.OpenElement(90, "select");
                __builder2.AddAttribute(91, "class", "form-select mc-input border-0");
                // The month select is disabled together with the number and the security code
                // whenever LockEditCreditCardData is set.
                __builder2.AddAttribute(92, "disabled", 
#nullable restore
#line 54 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                        LockEditCreditCardData

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(93, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(
#nullable restore
#line 54 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                                                                     CreditCardViewModel.CreditCard.CCExpMonth

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddAttribute(94, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => CreditCardViewModel.CreditCard.CCExpMonth = __value, CreditCardViewModel.CreditCard.CCExpMonth));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.OpenElement(95, "option");
                // The first option has an empty value. A user who has not picked a month leaves
                // CCExpMonth empty, which ValidateRequiredFields treats as missing.
                __builder2.AddAttribute(96, "value");
                __builder2.AddContent(97, "Mes");
                __builder2.CloseElement();
#nullable restore
#line 55 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                     // Month options carry two-digit values but plain text. For i = 9, the value
                     // is "09" and the shown text is "9". ValidateInputs parses the stored value
                     // back with int.TryParse, so "09" becomes 9. Every pass of the loop reuses
                     // the same three sequence numbers, as repeated content requires.
                     for (var i = 1; i <= 12; i++)
                    {

#line default
#line hidden
#nullable disable
                __builder2.OpenElement(98, "option");
                __builder2.AddAttribute(99, "value", (string)(
#nullable restore
#line 57 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                             $"{i:00}"

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddContent(100, (string)(
#nullable restore
#line 57 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                              $"{i}"

#line default
#line hidden
#nullable disable
                ));
                __builder2.CloseElement();
#nullable restore
#line 58 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                    }

#line default
#line hidden
#nullable disable
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(101, "\r\n                ");
                __Blazor.SharedUI.Shared.Views.SharedUpsertCreditCard.TypeInference.CreateValidationMessage_2(__builder2, 102, 103, 
#nullable restore
#line 61 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                          () => CreditCardViewModel.CreditCard.CCExpMonth

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(104, "\r\n        ");
                __builder2.OpenElement(105, "div");
                __builder2.AddAttribute(106, "class", "mc-col-6 mc-col-gap");
                __builder2.OpenElement(107, "div");
                __builder2.AddAttribute(108, "class", "form-group");
                __builder2.OpenElement(109, "label");
                __builder2.AddAttribute(110, "class", "mc-input-title ml-1");
                __builder2.AddContent(111, 
#nullable restore
#line 66 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                     _localizationService.GetString("ExpirationYear")

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.AddMarkupContent(112, "\r\n                ");
                __builder2.OpenElement(113, "div");
                __builder2.AddAttribute(114, "class", "input-group simply-control border-radius-100 border-0 py-2");
                __builder2.OpenElement(115, "span");
                __builder2.AddAttribute(116, "class", "input-group-text border-0");
                __builder2.OpenComponent<global::TelvoFen.Components.Shared.Icons.PhosphorIcon>(117);
                __builder2.AddComponentParameter(118, "IconName", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TelvoFen.Components.Enums.PhosphorIconNames>(
#nullable restore
#line 69 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                       TelvoFen.Components.Enums.PhosphorIconNames.CalendarFill

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(119, "Weight", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TelvoFen.Components.Models.Controls.IconWeight>(
#nullable restore
#line 69 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                                                       TelvoFen.Components.Models.Controls.IconWeight.Bold

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(120, "CssClass", "ph-xl align-middle");
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(121, "\r\n                    ");
                __builder2.OpenElement(122, "select");
                __builder2.AddAttribute(123, "class", "form-select mc-input border-0");
                __builder2.AddAttribute(124, "disabled", 
#nullable restore
#line 71 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                        LockEditCreditCardData

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(125, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(
#nullable restore
#line 71 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                                                                     CreditCardViewModel.CreditCard.CCExpYear

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddAttribute(126, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => CreditCardViewModel.CreditCard.CCExpYear = __value, CreditCardViewModel.CreditCard.CCExpYear));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.OpenElement(127, "option");
                // As with the month, the empty-valued first option leaves CCExpYear empty until a
                // year is chosen, which ValidateRequiredFields rejects.
                __builder2.AddAttribute(128, "value");
                __builder2.AddMarkupContent(129, "Año");
                __builder2.CloseElement();
#nullable restore
#line 72 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                     // Offers eleven years, from the current year through ten years ahead
                     // inclusive, read from the local clock on each render. A stored year outside
                     // that range has no matching option.
                     for (var i = DateTime.Now.Year; i <= DateTime.Now.Year + 10; i++)
                    {

#line default
#line hidden
#nullable disable
                __builder2.OpenElement(130, "option");
                // The "00" format has no effect on four-digit numbers. Value and text are
                // therefore both the full year, which int.TryParse in ValidateInputs reads back
                // unchanged.
                __builder2.AddAttribute(131, "value", (string)(
#nullable restore
#line 74 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                     $"{i:00}"

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddContent(132, (string)(
#nullable restore
#line 74 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                      $"{i:00}"

#line default
#line hidden
#nullable disable
                ));
                __builder2.CloseElement();
#nullable restore
#line 75 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                    }

#line default
#line hidden
#nullable disable
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(133, "\r\n                ");
                __Blazor.SharedUI.Shared.Views.SharedUpsertCreditCard.TypeInference.CreateValidationMessage_3(__builder2, 134, 135, 
#nullable restore
#line 78 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                          () => CreditCardViewModel.CreditCard.CCExpYear

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(136, "\r\n\r\n    ");
                __builder2.OpenElement(137, "div");
                __builder2.AddAttribute(138, "class", "form-group my-2");
                __builder2.OpenElement(139, "label");
                __builder2.AddAttribute(140, "class", "mc-input-title ml-1");
                __builder2.AddContent(141, 
#nullable restore
#line 83 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                 _localizationService.GetString("SecurityCode")

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.AddMarkupContent(142, "\r\n        ");
                __builder2.OpenElement(143, "div");
                __builder2.AddAttribute(144, "class", "input-group simply-control border-radius-100 border-0 py-2");
                __builder2.OpenElement(145, "span");
                __builder2.AddAttribute(146, "class", "input-group-text border-0");
                __builder2.OpenComponent<global::TelvoFen.Components.Shared.Icons.PhosphorIcon>(147);
                __builder2.AddComponentParameter(148, "IconName", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TelvoFen.Components.Enums.PhosphorIconNames>(
#nullable restore
#line 86 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                       TelvoFen.Components.Enums.PhosphorIconNames.KeyReturn

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(149, "Weight", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TelvoFen.Components.Models.Controls.IconWeight>(
#nullable restore
#line 86 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                                                    TelvoFen.Components.Models.Controls.IconWeight.Bold

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(150, "CssClass", "ph-xl align-middle");
                __builder2.CloseComponent();
                __builder2.CloseElement();
#nullable restore
#line 87 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
 // Same show and hide pattern as the card number, and ShowSecurityCode also starts true and is set
 // false by Update.
 if (ShowSecurityCode)
{

#line default
#line hidden
#nullable disable
                __builder2.OpenElement(151, "input");
                __builder2.AddAttribute(152, "type", "text");
                __builder2.AddAttribute(153, "class", "form-control mc-input border-0");
                __builder2.AddAttribute(154, "placeholder", 
#nullable restore
#line 89 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                     _localizationService.GetString("SecurityCodePlaceholder")

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(155, "disabled", 
#nullable restore
#line 89 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                                                     LockEditCreditCardData

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(156, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(
#nullable restore
#line 89 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                                                                                                          CreditCardViewModel.CreditCard.CCCVV

#line default
#line hidden
#nullable disable
                ));
                // The security code binds on input, so CCCVV changes with every keystroke while
                // the plain field is shown.
                __builder2.AddAttribute(157, "oninput", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => CreditCardViewModel.CreditCard.CCCVV = __value, CreditCardViewModel.CreditCard.CCCVV));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
#nullable restore
#line 90 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
}
else
{

#line default
#line hidden
#nullable disable
                // The hidden branch is fixed markup that is not bound to CCCVV at all. Hiding the
                // code never changes the stored value, and the code itself is not written into the
                // page while hidden.
                __builder2.AddMarkupContent(158, "<input type=\"password\" class=\"form-control mc-input border-0\" placeholder=\"••••\" readonly value=\"••••\">");
#nullable restore
#line 92 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
}

#line default
#line hidden
#nullable disable
                __builder2.OpenElement(159, "span");
                __builder2.AddAttribute(160, "class", "input-group-text border-0");
                // Same receiver-based re-render as the number's eye icon, so hiding the code takes
                // effect without an explicit StateHasChanged.
                __builder2.AddAttribute(161, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
#line 93 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                            ShowSecurityCodeClicked

#line default
#line hidden
#nullable disable
                ));
                __builder2.OpenComponent<global::TelvoFen.Components.Shared.Icons.PhosphorIcon>(162);
                __builder2.AddComponentParameter(163, "IconName", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TelvoFen.Components.Enums.PhosphorIconNames>(
#nullable restore
#line 94 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                        ShowSecurityCode ? TelvoFen.Components.Enums.PhosphorIconNames.EyeFill : TelvoFen.Components.Enums.PhosphorIconNames.EyeSlashFill

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(164, "Weight", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TelvoFen.Components.Models.Controls.IconWeight>(
#nullable restore
#line 94 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                                                                                                               TelvoFen.Components.Models.Controls.IconWeight.Bold

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(165, "CssClass", "ph-xl align-middle");
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(166, "\r\n        ");
                __Blazor.SharedUI.Shared.Views.SharedUpsertCreditCard.TypeInference.CreateValidationMessage_4(__builder2, 167, 168, 
#nullable restore
#line 96 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                              () => CreditCardViewModel.CreditCard.CCCVV

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.AddMarkupContent(169, "\r\n\r\n    ");
                __builder2.OpenElement(170, "div");
                __builder2.AddAttribute(171, "class", "form-group my-2");
                __builder2.OpenElement(172, "label");
                __builder2.AddAttribute(173, "class", "mc-input-title ml-1");
                __builder2.AddContent(174, 
#nullable restore
#line 101 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                 _localizationService.GetString("PhoneNumber")

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.AddMarkupContent(175, "\r\n        ");
                __builder2.OpenElement(176, "div");
                __builder2.AddAttribute(177, "class", "input-group simply-control border-radius-100 border-0 py-2");
                __builder2.OpenElement(178, "span");
                __builder2.AddAttribute(179, "class", "input-group-text border-0");
                __builder2.OpenComponent<global::TelvoFen.Components.Shared.Icons.PhosphorIcon>(180);
                __builder2.AddComponentParameter(181, "IconName", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TelvoFen.Components.Enums.PhosphorIconNames>(
#nullable restore
#line 104 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                       TelvoFen.Components.Enums.PhosphorIconNames.DeviceMobileFill

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(182, "Weight", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TelvoFen.Components.Models.Controls.IconWeight>(
#nullable restore
#line 104 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                                                      TelvoFen.Components.Models.Controls.IconWeight.Bold

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(183, "CssClass", "ph-xl align-middle");
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(184, "\r\n            ");
                // The phone field has no CheckoutFields check, so it is always shown.
                // ValidateRequiredFields always requires it as well. The tel input type only
                // affects the browser's keyboard and input hints; the value is still a plain
                // string.
                __builder2.OpenElement(185, "input");
                __builder2.AddAttribute(186, "type", "tel");
                __builder2.AddAttribute(187, "class", "form-control mc-input border-0");
                __builder2.AddAttribute(188, "placeholder", 
#nullable restore
#line 106 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                     _localizationService.GetString("PhoneNumberPlaceholder")

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(189, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(
#nullable restore
#line 106 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                                                     CreditCardViewModel.Phone

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddAttribute(190, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => CreditCardViewModel.Phone = __value, CreditCardViewModel.Phone));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(191, "\r\n        ");
                __Blazor.SharedUI.Shared.Views.SharedUpsertCreditCard.TypeInference.CreateValidationMessage_5(__builder2, 192, 193, 
#nullable restore
#line 107 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                             () => CreditCardViewModel.Phone

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
#nullable restore
#line 109 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
 // Billing address follows the same pattern as the cardholder name: shown when CheckoutFields is
 // null or enables it, otherwise kept in a hidden bound input.
 if (CheckoutFields == null || CheckoutFields.BillingAddress)
{

#line default
#line hidden
#nullable disable
                __builder2.OpenElement(194, "div");
                __builder2.AddAttribute(195, "class", "form-group my-2");
                __builder2.OpenElement(196, "label");
                __builder2.AddAttribute(197, "class", "mc-input-title ml-1");
                __builder2.AddContent(198, 
#nullable restore
#line 111 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                     _localizationService.GetString("AddressRegisteredByTheIssuingBank")

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.AddMarkupContent(199, "\r\n            ");
                __builder2.OpenElement(200, "div");
                __builder2.AddAttribute(201, "class", "input-group simply-control border-radius-100 border-0 py-2");
                __builder2.OpenElement(202, "span");
                __builder2.AddAttribute(203, "class", "input-group-text border-0");
                __builder2.OpenComponent<global::TelvoFen.Components.Shared.Icons.PhosphorIcon>(204);
                __builder2.AddComponentParameter(205, "IconName", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TelvoFen.Components.Enums.PhosphorIconNames>(
#nullable restore
#line 114 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                       TelvoFen.Components.Enums.PhosphorIconNames.AddressBookFill

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(206, "Weight", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TelvoFen.Components.Models.Controls.IconWeight>(
#nullable restore
#line 114 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                                                      TelvoFen.Components.Models.Controls.IconWeight.Bold

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(207, "CssClass", "ph-xl align-middle");
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(208, "\r\n                ");
                __builder2.OpenElement(209, "input");
                __builder2.AddAttribute(210, "type", "text");
                __builder2.AddAttribute(211, "class", "form-control mc-input border-0");
                __builder2.AddAttribute(212, "placeholder", 
#nullable restore
#line 116 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                  _localizationService.GetString("AddressPlaceholder")

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(213, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(
#nullable restore
#line 116 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                                                  CreditCardViewModel.AddressLine1

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddAttribute(214, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => CreditCardViewModel.AddressLine1 = __value, CreditCardViewModel.AddressLine1));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(215, "\r\n            ");
                __Blazor.SharedUI.Shared.Views.SharedUpsertCreditCard.TypeInference.CreateValidationMessage_6(__builder2, 216, 217, 
#nullable restore
#line 117 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                 () => CreditCardViewModel.AddressLine1

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
#nullable restore
#line 118 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
}
else
{

#line default
#line hidden
#nullable disable
                __builder2.OpenElement(218, "input");
                __builder2.AddAttribute(219, "type", "hidden");
                __builder2.AddAttribute(220, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(
#nullable restore
#line 120 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                         CreditCardViewModel.AddressLine1

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddAttribute(221, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => CreditCardViewModel.AddressLine1 = __value, CreditCardViewModel.AddressLine1));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
#nullable restore
#line 122 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
}

#line default
#line hidden
#nullable disable
#nullable restore
#line 123 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
 // Issuing bank follows the same visible-or-hidden pattern, driven by
 // CheckoutFields.CardIssuingBank.
 if (CheckoutFields == null || CheckoutFields.CardIssuingBank)
{

#line default
#line hidden
#nullable disable
                __builder2.OpenElement(222, "div");
                __builder2.AddAttribute(223, "class", "form-group my-2");
                __builder2.OpenElement(224, "label");
                __builder2.AddAttribute(225, "class", "mc-input-title ml-1");
                __builder2.AddContent(226, 
#nullable restore
#line 125 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                     _localizationService.GetString("IssuingBank")

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.AddMarkupContent(227, "\r\n            ");
                __builder2.OpenElement(228, "div");
                __builder2.AddAttribute(229, "class", "input-group simply-control border-radius-100 border-0 py-2");
                __builder2.OpenElement(230, "span");
                __builder2.AddAttribute(231, "class", "input-group-text border-0");
                __builder2.OpenComponent<global::TelvoFen.Components.Shared.Icons.PhosphorIcon>(232);
                __builder2.AddComponentParameter(233, "IconName", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TelvoFen.Components.Enums.PhosphorIconNames>(
#nullable restore
#line 128 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                       TelvoFen.Components.Enums.PhosphorIconNames.Bank

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(234, "Weight", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TelvoFen.Components.Models.Controls.IconWeight>(
#nullable restore
#line 128 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                                    TelvoFen.Components.Models.Controls.IconWeight.Bold

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(235, "CssClass", "ph-xl align-middle");
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(236, "\r\n                ");
                __builder2.OpenElement(237, "input");
                __builder2.AddAttribute(238, "type", "text");
                __builder2.AddAttribute(239, "class", "form-control mc-input border-0");
                __builder2.AddAttribute(240, "placeholder", 
#nullable restore
#line 130 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                  _localizationService.GetString("IssuingBankPlaceholder")

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(241, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(
#nullable restore
#line 130 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                                                                  CreditCardViewModel.IssuingBank

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddAttribute(242, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => CreditCardViewModel.IssuingBank = __value, CreditCardViewModel.IssuingBank));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(243, "\r\n            ");
                __Blazor.SharedUI.Shared.Views.SharedUpsertCreditCard.TypeInference.CreateValidationMessage_7(__builder2, 244, 245, 
#nullable restore
#line 131 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                                 () => CreditCardViewModel.IssuingBank

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
#nullable restore
#line 132 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
}
else
{

#line default
#line hidden
#nullable disable
                __builder2.OpenElement(246, "input");
                __builder2.AddAttribute(247, "type", "hidden");
                __builder2.AddAttribute(248, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(
#nullable restore
#line 134 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                                                                         CreditCardViewModel.IssuingBank

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddAttribute(249, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => CreditCardViewModel.IssuingBank = __value, CreditCardViewModel.IssuingBank));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
#nullable restore
#line 136 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
}

#line default
#line hidden
#nullable disable
                // The submit button triggers the EditForm's OnSubmit and so SaveCreditCard. Its
                // label depends on IsUpdate, which only Update sets to true.
                __builder2.OpenElement(250, "button");
                __builder2.AddAttribute(251, "type", "submit");
                __builder2.AddAttribute(252, "class", "form-group my-4 mc-btn mc-btn-primary btn-expand-rounded");
#nullable restore
#line 138 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
     if (IsUpdate)
    {

#line default
#line hidden
#nullable disable
                __builder2.AddContent(253, 
#nullable restore
#line 140 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                        _localizationService.GetString("UpdateCreditCard")

#line default
#line hidden
#nullable disable
                );
#nullable restore
#line 141 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
    }
    else
    {

#line default
#line hidden
#nullable disable
                __builder2.AddContent(254, 
#nullable restore
#line 143 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
                        _localizationService.GetString("AddCreditCard")

#line default
#line hidden
#nullable disable
                );
#nullable restore
#line 144 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
    }

#line default
#line hidden
#nullable disable
                __builder2.CloseElement();
            }));
            __builder.CloseComponent();
        }
        #pragma warning restore 1998
#nullable restore
#line 150 "/src/SharedUI/Shared/Views/SharedUpsertCreditCard.razor"
           
    /// <summary>
    /// Supplied by an ancestor's cascading value. SaveCreditCard and Update call it without a null
    /// check, so the component must sit under something that provides a DialogService.
    /// </summary>
    [CascadingParameter]
    public DialogService DialogService { get; set; }

    /// <summary>
    /// Blazor injects into private properties as well as public ones. This service supplies every
    /// label, placeholder and message shown by the form, looked up by key.
    /// </summary>
    [Inject]
    private ILocalizationService _localizationService { get; set; }

    /// <summary>
    /// Used for the upsert, the lookup in Update, the delete of a replaced record, and the check
    /// for successful payments.
    /// </summary>
    [Inject]
    private ICreditCardFeed CreditCardFeed { get; set; }

    /// <summary>
    /// Used only by OnInitializedAsync to load the checkout field settings.
    /// </summary>
    [Inject]
    private ICartFeed _cartFeed { get; set; }

    /// <summary>
    /// Shows the success toast after saving and the error toasts from ValidateInputs.
    /// </summary>
    [Inject]
    private IMcToast McToast { get; set; }

    [Inject]
    private IInfoUser InfoUser { get; set; }

    /// <summary>
    /// Both start true, so a new card is typed in plain text. Update sets both false, and the click
    /// handlers toggle them afterwards.
    /// </summary>
    public bool ShowCreditCard { get; set; } = true;
    public bool ShowSecurityCode { get; set; } = true;

    /// <summary>
    /// Invoked after a successful save with the value SaveCreditCard stored in CreditCardId, which
    /// is the masked card number.
    /// </summary>
    [Parameter]
    public EventCallback<string> AddCreditCard { get; set; }

    /// <summary>
    /// Invoked without a value when Update finds no card for the requested id.
    /// </summary>
    [Parameter]
    public EventCallback<string> CreditCardNotFound { get; set; }

    /// <summary>
    /// Replaced as a whole by Update. Every replacement must be paired with a new EditContext,
    /// because the form and its validator follow the EditContext.
    /// </summary>
    public CreditCardViewModel CreditCardViewModel { get; set; }
    /// <summary>
    /// Null until OnInitializedAsync gets its result. While it is null, the form shows every
    /// optional field, but ValidateRequiredFields returns false immediately.
    /// </summary>
    public CheckoutFieldModel CheckoutFields { get; set; }

    public EditContext EditContext { get; set; }
    /// <summary>
    /// Set only by Update. It chooses the button label and allows SaveCreditCard to delete the old
    /// record when the id changes.
    /// </summary>
    public bool IsUpdate { get; set; }
    /// <summary>
    /// Holds the result of CheckSuccessPayments from the last Update; it is copied into
    /// LockEditCreditCardData.
    /// </summary>
    public bool SuccessPayments { get; set; }
    /// <summary>
    /// Disables the number, month, year and security code inputs. Name, phone, address and bank
    /// stay editable, and the eye toggles still work.
    /// </summary>
    public bool LockEditCreditCardData { get; set; }

    /// <summary>
    /// The model and EditContext are created before the first await. Blazor renders while
    /// OnInitializedAsync is pending, and EditForm needs a non-null EditContext at that point.
    /// CheckoutFields is still null during that render, so all optional fields appear until the
    /// settings arrive.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        CreditCardViewModel = new CreditCardViewModel();
        EditContext = new EditContext(CreditCardViewModel);
        CheckoutFields = await _cartFeed.GetCheckoutFields();

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Public so a holder of a component reference can call it. It replaces CCNumber with the
    /// result of the ClearCreditcardNumber extension. StateHasChanged is needed because the call
    /// does not come through one of this component's event handlers.
    /// </summary>
    public void ClearCreditCardNumber()
    {
        CreditCardViewModel.CreditCard.CCNumber = CreditCardViewModel.CreditCard.CCNumber.ClearCreditcardNumber();
        StateHasChanged();
    }

    /// <summary>
    /// Runs on every submit. It validates first; then it derives the id and type from the number,
    /// upserts, and handles the outcome in a callback on the renderer's dispatcher. Every path in
    /// that callback closes the loading dialog it opened.
    /// </summary>
    public async Task SaveCreditCard()
    {
        if (!ValidateInputs())
            return;

        // The loading dialog opens only after validation passes, so a failed validation never
        // leaves it showing.
        DialogService.ShowLoading();

        // The id is the masked number, recomputed on every save. Editing the number can therefore
        // produce a different id than the record being edited, which the delete step below
        // handles. CreditCardType is derived from the same number.
        CreditCardViewModel.CreditCardId = CreditCardViewModel.CreditCard.CCNumber.MaskCreditCard();
        CreditCardViewModel.CreditCardType = CreditCardViewModel.CreditCard.CCNumber.GetCreditCardType();
        // The upsert is not awaited here. Its result arrives in the callback passed to RunAsync,
        // and SaveCreditCard's task does not wait for the toast, dialogs or AddCreditCard.
        CreditCardFeed.Upsert(CreditCardViewModel).RunAsync(result =>
        {
            // InvokeAsync runs the continuation on the component's dispatcher. Dialog calls, event
            // callbacks and rendering must run there, and the RunAsync callback may run elsewhere.
            InvokeAsync(async () =>
            {
                // Only after a successful update whose id changed is the old record, named by
                // CreditCardIdToEdit from Update, deleted. If the delete fails, the loading dialog
                // closes, a generic error is shown, and AddCreditCard is not invoked, even though
                // the upsert itself succeeded.
                if (result.Success && IsUpdate && CreditCardViewModel.CreditCardIdHasChanged)
                {
                    var resultDelete = await CreditCardFeed.DeleteCreditCard(CreditCardViewModel.CreditCardIdToEdit);
                    if (!resultDelete)
                    {
                        DialogService.Close();
                        DialogService.ShowConfirmation(_localizationService.GetString("Error"), _localizationService.GetString("GenericErrorMessage"), null, null, _localizationService.GetString("Accept"), string.Empty);
                        return;
                    }
                }

                // Closes the loading dialog before either the success toast or the error dialog
                // appears.
                DialogService.Close();
                if (result.Success)
                {
                    McToast.Show(_localizationService.GetString("CreditCardSavedSuccessfullyMessage"), "success").RunAsync();
                    // The toast is started but not awaited, and the caller is told the new id so
                    // it can refresh or select the saved card.
                    await AddCreditCard.InvokeAsync(CreditCardViewModel.CreditCardId);
                }
                else
                {
                    // A failed upsert shows a generic error and leaves the form and its values
                    // unchanged, so the user can correct them and submit again.
                    DialogService.ShowConfirmation(_localizationService.GetString("Error"),
                        _localizationService.GetString("GenericErrorMessage"), null, null, _localizationService.GetString("Accept"), string.Empty);
                }
            });
        });
    }

    /// <summary>
    /// Switches the form to edit mode for creditCardId. It masks the number and code and shows
    /// loading at once, then fetches the card in the background. If the card exists, it records
    /// whether it has successful payments, installs the card as the new model with a fresh
    /// EditContext, and remembers the id so a save that changes the number can delete the old
    /// record.
    /// </summary>
    public void Update(string creditCardId)
    {
        DialogService.ShowLoading();
        // Masking happens before the fetch, so the loaded number and code never appear in plain
        // text without a click on an eye icon.
        ShowCreditCard = false;
        ShowSecurityCode = false;

        // Update is public and can run outside this component's event handlers. The explicit
        // re-render through the dispatcher shows the masked state while the card is loading.
        InvokeAsync(() =>
        {
            StateHasChanged();
        });

        CreditCardFeed.GetCreditCard(creditCardId).RunAsync(creditcard =>
        {
            InvokeAsync(async () =>
            {
                DialogService.Close();
                // When no card is found, the caller is notified and the current model, EditContext
                // and IsUpdate stay as they were. ShowCreditCard and ShowSecurityCode remain
                // false.
                if (creditcard == null)
                {
                    await CreditCardNotFound.InvokeAsync();
                    return;
                }

                // Awaited before the model is swapped, so the lock is already set when the loaded
                // card first renders.
                var successPayments = await CreditCardFeed.CheckSuccessPayments(creditCardId);
                SuccessPayments = successPayments;

                IsUpdate = true;
                LockEditCreditCardData = SuccessPayments;

                // The mapped object becomes the new model, and the EditContext is rebuilt over it.
                // CreditCardIdToEdit is set only after the swap; setting it earlier would put it
                // on the object that is being replaced.
                CreditCardViewModel = creditcard.To<CreditCardViewModel>();
                EditContext = new EditContext(CreditCardViewModel);

                CreditCardViewModel.CreditCardIdToEdit = creditCardId;

                // Needed because this code runs from a feed callback rather than an event handler,
                // so no automatic re-render follows.
                StateHasChanged();
            });
        });
    }

    /// <summary>
    /// Hiding the number is immediate. Showing it goes through IsAuthToShow, whose callback sets
    /// ShowCreditCard to true on success and keeps it hidden on failure. Trace: when ShowCreditCard
    /// is false and the callback gets true, !false gives true and the number appears.
    /// </summary>
    private void ShowCreditCardClicked()
    {
        if (ShowCreditCard)
        {
            ShowCreditCard = false;
            return;
        }

        IsAuthToShow((success) =>
        {
            ShowCreditCard = success ? !ShowCreditCard : false;
            StateHasChanged();
        });
    }

    /// <summary>
    /// Same toggle as ShowCreditCardClicked, applied to the security code. A successful callback
    /// turns false into true and re-renders; a failed one keeps the code hidden.
    /// </summary>
    private void ShowSecurityCodeClicked()
    {
        if (ShowSecurityCode)
        {
            ShowSecurityCode = false;
            return;
        }

        IsAuthToShow((success) =>
        {
            ShowSecurityCode = success ? !ShowSecurityCode : false;
            StateHasChanged();
        });
    }

    /// <summary>
    /// Calls the callback synchronously with true on every call. The callers' state change and
    /// StateHasChanged therefore run inside the click handler, before it returns.
    /// </summary>
    private async void IsAuthToShow(Action<bool> callback)
    {
        callback.Invoke(true);
    }

    /// <summary>
    /// Two stages. The first passes if either EditContext.Validate or ValidateRequiredFields
    /// succeeds. Validate always runs and refreshes the field messages, while
    /// ValidateRequiredFields runs only when Validate fails. The second stage rejects an expiry
    /// date already in the past. Each failure shows its own toast and returns false.
    /// </summary>
    private bool ValidateInputs()
    {
        bool valid = EditContext.Validate() || ValidateRequiredFields();
        if (!valid)
        {
            // The toast is started without being awaited, and SaveCreditCard stops before opening
            // the loading dialog.
            McToast.Show(_localizationService.GetString("PleaseCompleteAllFields"), "error").RunAsync();
            return false;
        }

        //Validate Date
        if (valid)
        {
            int expYear, expMonth;
            // The TryParse results are ignored, so empty or unparseable text becomes 0. A month of
            // 0 is below every current month. With a year of 0, or any year up to the current one,
            // such a card is reported as expired.
            int.TryParse(CreditCardViewModel.CreditCard.CCExpYear, out expYear);
            int.TryParse(CreditCardViewModel.CreditCard.CCExpMonth, out expMonth);
            // Only years up to the current one reach the month check; later years skip it
            // entirely. Example: when the current month is 6 and the chosen year is the current
            // one, month 5 is rejected as expired and month 6 passes.
            if (expYear <= DateTime.Now.Year)
            {
                if (expMonth < DateTime.Now.Month)
                {
                    McToast.Show(_localizationService.GetString("CardExpiredMessage"), "error").RunAsync();
                    return false;
                }
            }
        }

        return valid;
    }

    /// <summary>
    /// Returns false when CheckoutFields is null. It checks the name, address and bank only when
    /// their settings are on, and always requires phone, security code, year and month. Trim makes
    /// a whitespace-only value count as empty. A CreditCard that is null fails the security-code
    /// check before reaching TryValidateObject, which needs a non-null instance.
    /// </summary>
    private bool ValidateRequiredFields()
    {
        if (CheckoutFields == null) return false;

        if (CheckoutFields.CardholderName)
        {
            if (string.IsNullOrEmpty(CreditCardViewModel.NameOnCard?.Trim())) return false;
        }

        if (CheckoutFields.BillingAddress)
        {
            if (string.IsNullOrEmpty(CreditCardViewModel.AddressLine1?.Trim())) return false;
        }

        if (CheckoutFields.CardIssuingBank)
        {
            if (string.IsNullOrEmpty(CreditCardViewModel.IssuingBank?.Trim())) return false;
        }

        if (string.IsNullOrEmpty(CreditCardViewModel.Phone?.Trim())) return false;

        if (string.IsNullOrEmpty(CreditCardViewModel?.CreditCard?.CCCVV?.Trim())) return false;

        if (string.IsNullOrEmpty(CreditCardViewModel?.CreditCard?.CCExpYear?.Trim())) return false;

        if (string.IsNullOrEmpty(CreditCardViewModel?.CreditCard?.CCExpMonth?.Trim())) return false;

        // Passing true checks every data annotation on CreditCard, not only required ones. The
        // results list is null, so messages are discarded and only the boolean counts. Any card
        // number rule therefore applies here, since no earlier line checks CCNumber.
        if (!System.ComponentModel.DataAnnotations.Validator.TryValidateObject(CreditCardViewModel.CreditCard, new System.ComponentModel.DataAnnotations.ValidationContext(CreditCardViewModel.CreditCard), null, true)) return false;

        return true;
    }
#line default
#line hidden
#nullable disable
    }
}
#pragma warning restore 1591
