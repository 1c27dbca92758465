/*
 * Gives the FormattingToggleAction base the baseline alignment property, with Superscript as the
 * on value and Baseline as the off value.
 */
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.TextModel;

namespace Avalonia.Controls.Documents.Primitives.Actions;

/// <summary>
/// Toggles superscript formatting.
/// </summary>
public sealed class SuperscriptAction : FormattingToggleAction<BaselineAlignment>
{
    public override string Id => "Format.Superscript";
    public override string DisplayName => "Superscript";
    public override KeyGesture? Gesture
    {
        get
        {
            var cfg = EditorHotkeys.GetConfiguration(null);
            // The selection modifiers are added so this gesture differs from Subscript's, which
            // uses the same key with the command modifiers alone.
            return new KeyGesture(Key.OemPlus, cfg.CommandModifiers | cfg.SelectionModifiers);
        }
    }
    protected override StyledProperty<BaselineAlignment> Property => RichInline.BaselineAlignmentProperty;
    /// <summary>
    /// Subscript uses the same property. Since that property holds one value, turning superscript
    /// on replaces subscript, and the reverse is also true.
    /// </summary>
    protected override BaselineAlignment OnValue => BaselineAlignment.Superscript;
    protected override BaselineAlignment OffValue => BaselineAlignment.Baseline;
}
