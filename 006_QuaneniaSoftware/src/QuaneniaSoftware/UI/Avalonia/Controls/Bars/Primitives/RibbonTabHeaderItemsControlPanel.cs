/*
 * Lays out ribbon tab headers and any other visible children in one horizontal row, and narrows
 * the headers when the row is wider than the space given. MeasureOverride measures non-header
 * children at unbounded width and wraps each RibbonTabHeader in a TabHeaderInfo, whose constructor
 * measures it with maximum padding. When a finite width is exceeded, TabHeaderCollection either
 * trims only padding or, if that is not enough, uses minimum padding and cuts the widest inner
 * widths. The header width that results sets every header's separator opacity and truncation flag,
 * and ArrangeOverride places children at their measured widths.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using QuaneniaSoftware.Extensions;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

[ToolboxItem(false)]
public class RibbonTabHeaderItemsControlPanel : Panel, IOrientedElement
{
	Orientation IOrientedElement.Orientation => Orientation.Horizontal;

	/// <summary>
	/// Null when the templated parent is not a RibbonTabHeaderItemsControl; ArrangeOverride then
	/// skips the selection-element step.
	/// </summary>
	private RibbonTabHeaderItemsControl ItemsControl => TemplatedParent as RibbonTabHeaderItemsControl;

	private static void ConfigureHeadersPaddingAndSeparatorOpacity(RibbonTabHeaderItemsControlPanel.TabHeaderCollection tabHeaders, double overflowExtent)
	{
		// One opacity factor is shared by all headers. A header counts as truncated when its
		// latest measured width is below the width it needs with minimum padding.
		double separatorOpacity = tabHeaders.CalculateSeparatorOpacityFactor(overflowExtent);
		foreach (RibbonTabHeaderItemsControlPanel.TabHeaderInfo tabHeader in tabHeaders)
		{
			tabHeader.TabHeader.SeparatorOpacity = separatorOpacity;
			tabHeader.TabHeader.IsContentTruncated = tabHeader.TabHeader.DesiredSize.Width < tabHeader.InnerExtentWithMaxPadding;
		}
	}

	protected override Size ArrangeOverride(Size finalSize)
	{
		double offset = 0.0;
		foreach (Control item in Children.Where((Control c) => c.IsVisible))
		{
			Size desiredSize = item.DesiredSize;
			// Each child gets its desired width and at least the panel's height, so the headers
			// fill the row vertically.
			item.Arrange(new Rect(offset, 0.0, desiredSize.Width, Math.Max(finalSize.Height, desiredSize.Height)));
			offset += desiredSize.Width;
		}
		// The summed width of the row goes to the nearest enclosing ScrollableOverflowPresenter,
		// if any, as its ChildExtent.
		ScrollableOverflowPresenter presenter = this.FindAncestorOfType<ScrollableOverflowPresenter>(includeSelf: false);
		if (presenter != null)
		{
			presenter.ChildExtent = offset;
		}
		// This runs only after every child has its final rect.
		ItemsControl?.ArrangeSelectionElement(false);
		return finalSize;
	}

	protected override Size MeasureOverride(Size availableSize)
	{
		double desiredWidth = 0.0;
		double desiredHeight = 0.0;
		double otherChildrenWidth = 0.0;
		Size unboundedWidthSize = new Size(double.PositiveInfinity, availableSize.Height);
		RibbonTabHeaderItemsControlPanel.TabHeaderCollection tabHeaders = new RibbonTabHeaderItemsControlPanel.TabHeaderCollection();
		foreach (Control item in Children.Where((Control c) => c.IsVisible))
		{
			if (!(item is RibbonTabHeader tabHeader))
			{
				item.Measure(unboundedWidthSize);
				otherChildrenWidth += item.DesiredSize.Width;
			}
			else
			{
				// Tab headers are not measured here, because the TabHeaderInfo constructor has
				// already measured each one, so the DesiredSize read below comes from that
				// measurement.
				tabHeaders.Add(new RibbonTabHeaderItemsControlPanel.TabHeaderInfo(tabHeader, unboundedWidthSize));
			}
			desiredWidth += item.DesiredSize.Width;
			desiredHeight = Math.Max(desiredHeight, item.DesiredSize.Height);
		}
		// Headers are narrowed only when the width is finite and the natural row is too wide;
		// otherwise they keep their full-padding size and the opacity factor comes out 0.
		if (!double.IsPositiveInfinity(availableSize.Width) && desiredWidth > availableSize.Width)
		{
			// Space left for the headers after the other children, never negative; 400 available
			// with 100 of other children gives 300.
			double availableTabHeaderExtent = Math.Max(0.0, availableSize.Width - otherChildrenWidth);
			if (tabHeaders.TryMeasureAllAndGetExtent(new Size(availableTabHeaderExtent, availableSize.Height), out var totalDesiredHeaderExtent))
			{
				// A false result means there are no headers or they already fit, so desiredWidth
				// keeps the natural width.
				desiredWidth = otherChildrenWidth + totalDesiredHeaderExtent;
			}
		}
		ConfigureHeadersPaddingAndSeparatorOpacity(tabHeaders, desiredWidth - otherChildrenWidth);
		return new Size(desiredWidth, desiredHeight);
	}

	private class TabHeaderCollection : List<RibbonTabHeaderItemsControlPanel.TabHeaderInfo>
	{
		/// <summary>
		/// The factor is 0 while the headers have their full natural width and grows as they are
		/// squeezed toward their summed minimum widths. With an extent sum of 300, a minimum sum of
		/// 200 and a header extent of 250, it is (300-250)/(300-200) = 0.5 before
		/// ClampToPercentage. If the minimum sum is not below the extent sum, the factor stays 0.
		/// </summary>
		public double CalculateSeparatorOpacityFactor(double overflowExtent)
		{
			double factor = 0.0;
			overflowExtent = overflowExtent.ClampToNonnegative();
			double extentSum = GetExtentSum();
			if (overflowExtent < extentSum)
			{
				double minInnerExtentSum = GetMinInnerExtentSum();
				if (extentSum > minInnerExtentSum)
				{
					factor = ((extentSum - overflowExtent) / (extentSum - minInnerExtentSum)).ClampToPercentage();
				}
			}
			return factor;
		}

		public double GetExtentSum()
		{
			return this.Sum((RibbonTabHeaderItemsControlPanel.TabHeaderInfo t) => t.Extent);
		}

		public double GetInnerExtentWithMaxPaddingSum()
		{
			return this.Sum((RibbonTabHeaderItemsControlPanel.TabHeaderInfo t) => t.InnerExtentWithMaxPadding);
		}

		public double GetMinInnerExtentSum()
		{
			return this.Sum((RibbonTabHeaderItemsControlPanel.TabHeaderInfo t) => t.MinInnerExtent);
		}

		/// <summary>
		/// Returns true with the summed width of the remeasured headers when they must shrink. It
		/// returns false, leaving the earlier measurement in place, when the list is empty or the
		/// headers fit at full padding.
		/// </summary>
		public bool TryMeasureAllAndGetExtent(Size availableSize, out double totalDesiredHeaderExtent)
		{
			totalDesiredHeaderExtent = 0.0;
			if (Count > 0)
			{
				// An excess even with minimum padding means the inner widths themselves must
				// shrink, and every header is then measured with minimum padding.
				double excessExtent = GetInnerExtentWithMaxPaddingSum() - availableSize.Width;
				if (excessExtent > 0.0)
				{
					if (Count > 1)
					{
						RibbonTabHeaderItemsControlPanel.TabHeaderInfoSizeComparer comparer = new RibbonTabHeaderItemsControlPanel.TabHeaderInfoSizeComparer();
						// Each step sorts widest first and trims the widest header toward the
						// second widest, by at least 1 and never by more than the remaining
						// excess. Inner widths 120, 90 and 80 with an excess of 40 cut the first
						// to 90; with 10 left, the two 90s are then trimmed 1 at a time to 85
						// each. The loop stops early once the widest header is at its minimum
						// width.
						while (excessExtent > 0.0)
						{
							Sort(comparer);
							if (base[0].InnerExtent == base[0].MinInnerExtent)
							{
								break;
							}
							double reduction = Math.Min(excessExtent, Math.Max(1.0, base[0].InnerExtent - base[1].InnerExtent));
							base[0].InnerExtent -= reduction;
							excessExtent -= reduction;
						}
						foreach (RibbonTabHeaderItemsControlPanel.TabHeaderInfo item in this)
						{
							totalDesiredHeaderExtent += item.TabHeader.MeasureWithHorizontalPadding(new Size(item.InnerExtent, availableSize.Height), item.MinPaddingExtent).Width;
						}
					}
					else
					{
						// A lone header is measured at the full space but not below its MinWidth,
						// so its reported width can exceed the space.
						double scaledMaxInnerExtent = Math.Max(availableSize.Width, base[0].TabHeader.MinWidth);
						totalDesiredHeaderExtent += base[0].TabHeader.MeasureWithHorizontalPadding(new Size(scaledMaxInnerExtent, availableSize.Height), base[0].MinPaddingExtent).Width;
					}
					return true;
				}
				// The inner widths fit with minimum padding here, so only the padding shrinks.
				excessExtent = GetExtentSum() - availableSize.Width;
				if (excessExtent > 0.0)
				{
					// The excess is split evenly and rounded up so the shares cover it, with later
					// headers taking only what is left; an excess of 10 over 3 headers gives cuts
					// of 4, 4 and 2. Padding drops by half of each cut because it is counted on
					// both sides.
					double share = Math.Ceiling(excessExtent / Count);
					foreach (RibbonTabHeaderItemsControlPanel.TabHeaderInfo item in this)
					{
						double reduction = Math.Min(excessExtent, share);
						excessExtent = (excessExtent - reduction).ClampToNonnegative();
						double extent = (item.Extent - reduction).ClampToNonnegative();
						double paddingExtent = (item.MaxPaddingExtent - reduction / 2.0).ClampToNonnegative();
						totalDesiredHeaderExtent += item.TabHeader.MeasureWithHorizontalPadding(new Size(extent, availableSize.Height), paddingExtent).Width;
					}
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Holds one header's sizes from its unbounded measure; only InnerExtent changes afterwards,
	/// while TabHeaderCollection shrinks it.
	/// </summary>
	private class TabHeaderInfo
	{
		private readonly double _extent;

		private readonly RibbonTabHeader _tabHeader;

		/// <summary>
		/// At least 3 more than the minimum padding, so there is always padding to trim.
		/// </summary>
		public double MaxPaddingExtent => Math.Max(MinPaddingExtent + 3.0, _tabHeader.MaxPaddingExtent);

		public double MinInnerExtent { get; }

		/// <summary>
		/// Never below 4, whatever the header asks for.
		/// </summary>
		public double MinPaddingExtent => Math.Max(4.0, _tabHeader.MinPaddingExtent);

		public double InnerExtent { get; set; }

		public double Extent => _extent;

		public double InnerExtentWithMaxPadding { get; }

		public RibbonTabHeader TabHeader => _tabHeader;

		public TabHeaderInfo(RibbonTabHeader tabHeader, Size availableSize)
		{
			_tabHeader = tabHeader ?? throw new ArgumentNullException("tabHeader");
			tabHeader.MeasureWithHorizontalPadding(availableSize, MaxPaddingExtent);
			_extent = tabHeader.DesiredSize.Width;
			double paddingDelta = (MaxPaddingExtent - MinPaddingExtent).ClampToNonnegative();
			// This is the width with minimum padding, with padding removed from both sides. An
			// extent of 100 with padding of 10 max and 4 min gives 100 - 2*6 = 88, floored at
			// MinWidth.
			InnerExtentWithMaxPadding = Math.Max(tabHeader.MinWidth, Extent - 2.0 * paddingDelta);
			InnerExtent = InnerExtentWithMaxPadding;
			MinInnerExtent = tabHeader.MinWidth;
		}
	}

	/// <summary>
	/// Negating the comparison orders the widest InnerExtent first.
	/// </summary>
	private class TabHeaderInfoSizeComparer : IComparer<RibbonTabHeaderItemsControlPanel.TabHeaderInfo>
	{
		public int Compare(RibbonTabHeaderItemsControlPanel.TabHeaderInfo x, RibbonTabHeaderItemsControlPanel.TabHeaderInfo y)
		{
			if (x != null)
			{
				if (y != null)
				{
					return -1 * x.InnerExtent.CompareTo(y.InnerExtent);
				}
				return 0;
			}
			if (y != null)
			{
				return 1;
			}
			return -1;
		}
	}
}
