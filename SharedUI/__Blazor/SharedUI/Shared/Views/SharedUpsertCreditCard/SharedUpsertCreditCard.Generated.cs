/*
 * The helpers SharedUpsertCreditCard (kept as compiled Razor output) calls to render a
 * ValidationMessage<TValue> for a form field, TValue inferred from the field's lambda. One helper
 * per call site, as the Razor compiler makes them.
 */
#pragma warning disable 1591

namespace __Blazor.SharedUI.Shared.Views.SharedUpsertCreditCard
{
    using global::System;
    using global::System.Linq.Expressions;
    using global::Microsoft.AspNetCore.Components.Forms;
    using global::Microsoft.AspNetCore.Components.Rendering;

    internal static partial class TypeInference
    {
        /// <summary>
        /// Each numbered helper lets C# infer TValue from the field expression, which opening the
        /// generic component directly cannot do. All eight forward to the same private builder.
        /// </summary>
        public static void CreateValidationMessage_0<TValue>(RenderTreeBuilder __builder, int seq, int __seq0, Expression<Func<TValue>> __arg0)
            => CreateValidationMessage(__builder, seq, __seq0, __arg0);

        public static void CreateValidationMessage_1<TValue>(RenderTreeBuilder __builder, int seq, int __seq0, Expression<Func<TValue>> __arg0)
            => CreateValidationMessage(__builder, seq, __seq0, __arg0);

        public static void CreateValidationMessage_2<TValue>(RenderTreeBuilder __builder, int seq, int __seq0, Expression<Func<TValue>> __arg0)
            => CreateValidationMessage(__builder, seq, __seq0, __arg0);

        public static void CreateValidationMessage_3<TValue>(RenderTreeBuilder __builder, int seq, int __seq0, Expression<Func<TValue>> __arg0)
            => CreateValidationMessage(__builder, seq, __seq0, __arg0);

        public static void CreateValidationMessage_4<TValue>(RenderTreeBuilder __builder, int seq, int __seq0, Expression<Func<TValue>> __arg0)
            => CreateValidationMessage(__builder, seq, __seq0, __arg0);

        public static void CreateValidationMessage_5<TValue>(RenderTreeBuilder __builder, int seq, int __seq0, Expression<Func<TValue>> __arg0)
            => CreateValidationMessage(__builder, seq, __seq0, __arg0);

        public static void CreateValidationMessage_6<TValue>(RenderTreeBuilder __builder, int seq, int __seq0, Expression<Func<TValue>> __arg0)
            => CreateValidationMessage(__builder, seq, __seq0, __arg0);

        public static void CreateValidationMessage_7<TValue>(RenderTreeBuilder __builder, int seq, int __seq0, Expression<Func<TValue>> __arg0)
            => CreateValidationMessage(__builder, seq, __seq0, __arg0);

        /// <summary>
        /// Writes one ValidationMessage component whose For parameter is the field expression,
        /// which selects the field whose messages it shows.
        /// </summary>
        private static void CreateValidationMessage<TValue>(RenderTreeBuilder __builder, int seq, int __seq0, Expression<Func<TValue>> __arg0)
        {
            // seq numbers the component frame and __seq0 its For parameter. Both come from the
            // call site, so each call site keeps stable sequence numbers across renders.
            __builder.OpenComponent<ValidationMessage<TValue>>(seq);
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
