/*
 * Gives the FormattingToggleAction base the property, the on and off values and the shortcut it
 * needs to switch font style between Italic and Normal.
 */
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.TextModel;

namespace Avalonia.Controls.Documents.Primitives.Actions;

/// <summary>
/// Toggles italic formatting between <see cref="FontStyle.Italic"/> and <see cref="FontStyle.Normal"/>.
/// </summary>
public sealed class ItalicAction : FormattingToggleAction<FontStyle>
{
    public override string Id => "Format.Italic";
    public override string DisplayName => "Italic";
    public override KeyGesture? Gesture => new KeyGesture(Key.I, EditorHotkeys.GetCommandModifiers(null));
    protected override StyledProperty<FontStyle> Property => RichTextElement.FontStyleProperty;
    protected override FontStyle OnValue => FontStyle.Italic;
    protected override FontStyle OffValue => FontStyle.Normal;
}
