/*
 * Sizes standalone tool bar items and marks spacer separators for the base overflowing panel.
 */
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

public class StandaloneToolBarPanel : OverflowingItemsControlPanel
{
	protected override void ApplyVariantSize(Control childElement)
	{
		if (ItemsControl is IVariantSizeItemContainer itemsControl && childElement is IVariantSizeItem variantSizeItem)
		{
			// The item gets Medium whenever the items control supports it for this item, and Small
			// otherwise; children outside these interfaces keep their size.
			variantSizeItem.VariantSize = (variantSizeItem.IsVariantSizeSupported(itemsControl, VariantSize.Medium) ? VariantSize.Medium : VariantSize.Small);
		}
	}

	protected override bool IsSpacerSeparator(Control childElement)
	{
		if (childElement is BarSeparator { StandaloneToolBarSeparatorMode: StandaloneToolBarSeparatorMode.Spacer })
		{
			return true;
		}
		return false;
	}
}
