/*
 * Places a ribbon tab item's visible children left to right with animated arrangement, and once
 * loaded measures them through the tab item's variant sizing. A second measure pass runs when the
 * first changes whether the tab item's overflow button is visible, giving back or taking away that
 * button's width. OnLoaded forces a remeasure because the plain base measure is used before
 * loading.
 */
using System.ComponentModel;
using System.Linq;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

[ToolboxItem(false)]
public class RibbonTabItemPanel : AnimatedPanelBase
{
	private RibbonTabItem TabItem => TemplatedParent as RibbonTabItem;

	protected override Size ArrangeOverride(Size finalSize)
	{
		double offset = 0.0;
		foreach (Control item in Children.Where((Control c) => c.IsVisible))
		{
			ArrangeChildWithAnimation(item, new Rect(offset, 0.0, item.DesiredSize.Width, finalSize.Height), false);
			offset += item.DesiredSize.Width;
		}
		ScrollableOverflowPresenter presenter = this.FindAncestorOfType<ScrollableOverflowPresenter>(includeSelf: false);
		if (presenter != null)
		{
			presenter.ChildExtent = offset;
		}
		return finalSize;
	}

	protected override Size MeasureOverride(Size availableSize)
	{
		Size result = default(Size);
		bool? oldIsOverflowButtonVisible = TabItem?.IsOverflowButtonVisible;
		// There are at most two passes, and the second pass's result is returned as is, even if
		// visibility changes again.
		for (int i = 0; i < 2; i++)
		{
			IVariantSizeItemContainer variantSizeItemContainer = (IsLoaded ? TabItem : null);
			if (variantSizeItemContainer != null)
			{
				result = variantSizeItemContainer.ApplyVariantSizing(availableSize);
			}
			else
			{
				result = base.MeasureOverride(availableSize);
			}
			if (i != 0)
			{
				break;
			}
			RibbonTabItem tabItem = TabItem;
			bool isOverflowButtonVisibilityChanged = ((tabItem == null) ? oldIsOverflowButtonVisible.HasValue : (tabItem.IsOverflowButtonVisible != oldIsOverflowButtonVisible));
			if (!isOverflowButtonVisibilityChanged)
			{
				break;
			}
			RibbonTabItemOverflowButton overflowButton = TabItem?.OverflowButton;
			if (overflowButton == null)
			{
				break;
			}
			overflowButton.Measure(new Size(double.PositiveInfinity, availableSize.Height));
			// The button was shown before and is now hidden, so its width goes back to the
			// children; otherwise it now takes space. With 500 available and a 30-wide button
			// newly shown, the second pass runs at 470.
			if (oldIsOverflowButtonVisible == true)
			{
				availableSize = new Size(availableSize.Width + overflowButton.DesiredSize.Width, availableSize.Height);
			}
			else
			{
				availableSize = new Size((availableSize.Width - overflowButton.DesiredSize.Width).ClampToNonnegative(), availableSize.Height);
			}
		}
		return result;
	}

	protected override void OnLoaded(RoutedEventArgs e)
	{
		base.OnLoaded(e);
		InvalidateMeasure();
	}
}
