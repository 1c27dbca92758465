/*
 * Gives the FormattingToggleAction base the baseline alignment property, with Subscript as the on
 * value and Baseline as the off value.
 */
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.TextModel;

namespace Avalonia.Controls.Documents.Primitives.Actions;

/// <summary>
/// Toggles subscript formatting.
/// </summary>
public sealed class SubscriptAction : FormattingToggleAction<BaselineAlignment>
{
    public override string Id => "Format.Subscript";
    public override string DisplayName => "Subscript";
    /// <summary>
    /// The gesture is the plus key with the command modifiers only. SuperscriptAction uses the same
    /// key with the selection modifiers added.
    /// </summary>
    public override KeyGesture? Gesture => new KeyGesture(Key.OemPlus, EditorHotkeys.GetCommandModifiers(null));
    protected override StyledProperty<BaselineAlignment> Property => RichInline.BaselineAlignmentProperty;
    protected override BaselineAlignment OnValue => BaselineAlignment.Subscript;
    protected override BaselineAlignment OffValue => BaselineAlignment.Baseline;
}
