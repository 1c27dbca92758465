/*
 * Gives the BlockPropertyAction base the block line height property and a fixed list of preset
 * heights. It has no shortcut.
 */
using System.Collections.Generic;
using Avalonia.Input;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.TextModel;

namespace Avalonia.Controls.Documents.Primitives.Actions;

/// <summary>
/// Changes line height (spacing) for the current block.
/// </summary>
public class LineHeightAction : BlockPropertyAction<double>
{
    public override string Id => "Block.LineHeight";
    public override string DisplayName => "Line Height";
    public override KeyGesture? Gesture => null;
    protected override StyledProperty<double> Property => Block.LineHeightProperty;
    /// <summary>
    /// Offers seven preset heights, from 14 up to 32. Each call returns a new array.
    /// </summary>
    public override IEnumerable<double> GetAvailableValues() => new double[] { 14, 16, 18, 20, 24, 28, 32 };
}
