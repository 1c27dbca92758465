/*
 * Gives the BlockPropertyAction base the block text alignment property. It has no shortcut and
 * does not override GetAvailableValues.
 */
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.TextModel;

namespace Avalonia.Controls.Documents.Primitives.Actions;

/// <summary>
/// Changes text alignment for the current block.
/// </summary>
public class TextAlignmentAction : BlockPropertyAction<TextAlignment>
{
    public override string Id => "Block.TextAlignment";
    public override string DisplayName => "Text Alignment";
    public override KeyGesture? Gesture => null;
    protected override StyledProperty<TextAlignment> Property => Block.TextAlignmentProperty;
}
