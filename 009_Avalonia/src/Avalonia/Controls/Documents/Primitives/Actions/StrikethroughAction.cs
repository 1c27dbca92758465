/*
 * Gives the FormattingToggleAction base the text decorations property, with the strikethrough
 * collection as the on value and null as the off value.
 */
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.TextModel;

namespace Avalonia.Controls.Documents.Primitives.Actions;

/// <summary>
/// Toggles strikethrough text decoration.
/// </summary>
public sealed class StrikethroughAction : FormattingToggleAction<TextDecorationCollection>
{
    public override string Id => "Format.Strikethrough";
    public override string DisplayName => "Strikethrough";
    /// <summary>
    /// The gesture is the minus key with the command modifiers that the hotkey configuration
    /// returns for null.
    /// </summary>
    public override KeyGesture? Gesture => new KeyGesture(Key.OemMinus, EditorHotkeys.GetCommandModifiers(null));
    protected override StyledProperty<TextDecorationCollection> Property => RichInline.TextDecorationsProperty;
    protected override TextDecorationCollection OnValue => TextDecorations.Strikethrough;
    /// <summary>
    /// The off value is null, meaning no decoration collection at all, not an empty one.
    /// </summary>
    protected override TextDecorationCollection? OffValue => null;
}
