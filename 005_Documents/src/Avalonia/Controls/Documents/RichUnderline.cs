using Avalonia.Media;

namespace Avalonia.Controls.Documents
{
    /// <summary>
    /// Represents a piece of text content that should be formatted differently -
    /// by being underlined.
    /// </summary>
    public sealed class RichUnderline : RichSpan
    {
        /// <summary>
        /// The class-level default makes an underline the value seen before any instance sets its
        /// own, for example when styles or other elements query the default for this type.
        /// </summary>
        static RichUnderline()
        {
            // Only the default for this type changes; other inlines keep the general default for
            // text decorations.
            RichInline.TextDecorationsProperty.OverrideDefaultValue<RichUnderline>(Avalonia.Media.TextDecorations.Underline);
        }

        /// <summary>
        /// Initializes new instance of <see cref="RichUnderline"/>.
        /// </summary>
        public RichUnderline()
        {
            // SetCurrentValue writes the underline without outranking styles or bindings, so a
            // style can still replace or clear it.
            SetCurrentValue(RichInline.TextDecorationsProperty, Avalonia.Media.TextDecorations.Underline);
        }

        /// <summary>
        /// Initializes new instance of <see cref="RichUnderline"/> with a given
        /// <see cref="RichInline"/> as its immediate child.
        /// </summary>
        /// <param name="childInline">The <see cref="RichInline"/> to use as immediate child.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="childInline"/> is null.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <paramref name="childInline"/>is already a logical child of another element.
        /// </exception>
        public RichUnderline(RichInline childInline)
            : base(childInline)
        {
            // The base constructor has already taken the child, so the underline is set after the
            // child is in place; it follows the same rule as the parameterless constructor.
            SetCurrentValue(RichInline.TextDecorationsProperty, Avalonia.Media.TextDecorations.Underline);
        }
    }
}
