namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies when a separator is shown next to a control group.
/// </summary>
public enum RibbonControlGroupSeparatorMode {
	/// <summary>Always.</summary>
	Always,
	/// <summary>Never.</summary>
	Never,
	/// <summary>Only in a three-row multi-row layout.</summary>
	MultiRowThreeRowOnly,
	/// <summary>Only in a two-row multi-row layout.</summary>
	MultiRowTwoRowOnly,
	/// <summary>When stacked next to a neighbor of a different variant size.</summary>
	StackingNeighborDifferentVariantSize,
	/// <summary>When stacked next to a neighbor of the same variant size.</summary>
	StackingNeighborSameVariantSize,
}
