using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents the main ribbon panel.
/// </summary>
[ToolboxItem(false)]
public class RibbonPanel : Panel {
	
	/// <summary>
	/// Returns the template parent <see cref="Ribbon"/> control.
	/// </summary>
	private Ribbon? Ribbon => this.TemplatedParent as Ribbon;

	/// <summary>
	/// Measures the size in layout required for child elements and determines a size for the <see cref="Panel"/>-derived class.
	/// </summary>
	/// <param name="availableSize">The available size that parent elements can give to the child elements.</param>
	/// <returns></returns>
	protected override Size MeasureOverride(Size availableSize) {
		// The ribbon's items presenter minimum height keeps the panel from shrinking below it,
		// even when it has no children.
		var desiredSize = base.MeasureOverride(availableSize);
		var parentRibbon = this.Ribbon;
		if (parentRibbon is not null)
			desiredSize = desiredSize.WithHeight(Math.Max(desiredSize.Height, parentRibbon.ItemsPresenterMinHeight));
		return desiredSize;
	}
}
