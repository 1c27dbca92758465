/*
 * Gives the BlockPropertyAction base the block margin property and five uniform preset
 * thicknesses. It has no shortcut.
 */
using System.Collections.Generic;
using Avalonia.Input;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.TextModel;

namespace Avalonia.Controls.Documents.Primitives.Actions;

/// <summary>
/// Changes block margin.
/// </summary>
public class MarginAction : BlockPropertyAction<Thickness>
{
    public override string Id => "Block.Margin";
    public override string DisplayName => "Margin";
    public override KeyGesture? Gesture => null;
    protected override StyledProperty<Thickness> Property => Block.MarginProperty;
    /// <summary>
    /// The presets are uniform thicknesses of 0, 5, 10, 15 and 20 on every side. Each call returns
    /// a new array.
    /// </summary>
    public override IEnumerable<Thickness> GetAvailableValues() =>
        new Thickness[] { new(0), new(5), new(10), new(15), new(20) };
}
