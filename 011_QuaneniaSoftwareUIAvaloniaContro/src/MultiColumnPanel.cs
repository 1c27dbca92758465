using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using QuaneniaSoftware.Extensions;
using System;
using System.Linq;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Represents a panel that distributes content across multiple columns while preserving reading order.
/// </summary>
public class MultiColumnPanel : Panel
{
  /// <summary>
  /// Identifies the <see cref="CanRemoveEmptyColumns"/> property.
  /// </summary>
  public static readonly StyledProperty<bool> CanRemoveEmptyColumnsProperty
    = AvaloniaProperty.Register<MultiColumnPanel, bool>(nameof(CanRemoveEmptyColumns), false);

  /// <summary>
  /// Identifies the <see cref="HorizontalSpacing"/> property.
  /// </summary>
  public static readonly StyledProperty<double> HorizontalSpacingProperty
    = AvaloniaProperty.Register<MultiColumnPanel, double>(nameof(HorizontalSpacing), 0);

  /// <summary>
  /// Identifies the <see cref="MinColumnWidth"/> property.
  /// </summary>
  public static readonly StyledProperty<double> MinColumnWidthProperty
    = AvaloniaProperty.Register<MultiColumnPanel, double>(nameof(MinColumnWidth), 0);

  /// <summary>
  /// Identifies the <see cref="MaxColumnCount"/> property.
  /// </summary>
  public static readonly StyledProperty<int> MaxColumnCountProperty
    = AvaloniaProperty.Register<MultiColumnPanel, int>(nameof(MaxColumnCount), 2);

  /// <summary>
  /// Identifies the <see cref="VerticalSpacing"/> property.
  /// </summary>
  public static readonly StyledProperty<double> VerticalSpacingProperty
    = AvaloniaProperty.Register<MultiColumnPanel, double>(nameof(VerticalSpacing), 0);

  /// <summary>
  /// Initializes static members of the <see cref="MultiColumnPanel"/> class.
  /// </summary>
  static MultiColumnPanel()
  {
    // Every layout property affects measure; arrange recomputes the column count from the same
    // values, so a separate arrange invalidation is not needed.
    AffectsMeasure<MultiColumnPanel>(
      CanRemoveEmptyColumnsProperty,
      HorizontalSpacingProperty,
      MinColumnWidthProperty,
      MaxColumnCountProperty,
      VerticalSpacingProperty);
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="MultiColumnPanel"/> class.
  /// </summary>
  public MultiColumnPanel()
  {
    // License validation runs on every instance, before any layout property is touched.
    QuaneniaSoftware.Properties.Fundamentals.AssemblyInfo.Instance.ValidateLicense(this);

    // Layout rounding keeps the computed column offsets on whole pixels, which the rounded x
    // positions in ArrangeChildren depend on.
    UseLayoutRounding = true;
  }

  /// <summary>
  /// Gets the target number of columns for a layout.
  /// </summary>
  /// <param name="availableWidth">The available width.</param>
  /// <param name="childCount">The visible child count.</param>
  /// <returns>The target number of columns.</returns>
  private int GetTargetColumnCount(double availableWidth, int childCount)
  {
    var minColumnWidth = MinColumnWidth;
    // A MaxColumnCount of zero or below is treated as one column.
    var columnCount = Math.Max(1, MaxColumnCount);
    if (CanRemoveEmptyColumns)
      columnCount = Math.Min(columnCount, Math.Max(1, childCount));

    // Stops at the first candidate that would be too narrow. Example: width 500, spacing 20, min
    // 150: three columns are (500-40)/3 = 153.3 wide, four are 110, so three is returned.
    if (minColumnWidth > 0)
    {
      // Determine the maximum column count that keeps each column at the minimum width
      for (var candidateColumnCount = 2; candidateColumnCount <= columnCount; candidateColumnCount++)
        if (GetColumnWidth(availableWidth, candidateColumnCount) < minColumnWidth)
          return candidateColumnCount - 1;
    }

    // With one column the minimum width is never enforced, so a panel narrower than MinColumnWidth
    // still gets a single column.
    return columnCount;
  }

  /// <summary>
  /// Gets the width for each column.
  /// </summary>
  /// <param name="availableWidth">The available width.</param>
  /// <param name="columnCount">The target number of columns.</param>
  /// <returns>The width for each column.</returns>
  private double GetColumnWidth(double availableWidth, int columnCount)
    => ((availableWidth - ((columnCount - 1) * HorizontalSpacing)) / columnCount).ClampToNonnegative();

  /// <summary>
  /// Measures the multi-column layout.
  /// </summary>
  /// <param name="availableWidth">The available width.</param>
  /// <param name="children">The visible children.</param>
  /// <param name="columnCount">The target number of columns.</param>
  /// <param name="horizontalSpacing">The automatic horizontal spacing.</param>
  /// <param name="verticalSpacing">The automatic vertical spacing.</param>
  /// <returns>The desired layout size.</returns>
  private Size MeasureLayout(
    double availableWidth,
    System.Collections.Generic.List<Control> children,
    int columnCount,
    double horizontalSpacing,
    double verticalSpacing)
  {
    // Children are measured at the column width with unbounded height so each reports its full
    // wrapped height.
    var columnWidth = GetColumnWidth(availableWidth, columnCount);
    // Starting from MinColumnWidth makes the desired width never fall below the minimum per
    // column.
    var maxChildWidth = MinColumnWidth;
    var totalChildHeight = 0d;

    foreach (var child in children)
    {
      child.Measure(new Size(columnWidth, double.PositiveInfinity));
      maxChildWidth = Math.Max(maxChildWidth, child.DesiredSize.Width);
      totalChildHeight += child.DesiredSize.Height;
    }
    
    var desiredWidth = (maxChildWidth * columnCount) + (horizontalSpacing * (columnCount - 1).ClampToNonnegative());
    var desiredHeight = totalChildHeight + (verticalSpacing * (children.Count - 1));
    if (columnCount > 1)
    {
      desiredHeight = 0;
      var currentColumn = 0;
      var currentColumnHeight = 0d;
      // Each child contributes its height plus one spacing, so the target is that total split
      // evenly; it is kept at least 1 so zero-height children cannot all pile into the first
      // column.
      var targetColumnHeight = Math.Max(1, (totalChildHeight + (verticalSpacing * children.Count)) / columnCount);
      for (var index = 0; index < children.Count; index++)
      {
        var child = children[index];

        // Start a new column once the current one is at least as tall as the target and there are
        // children left for later columns to receive
        if ((currentColumnHeight >= targetColumnHeight)
          || ((index > 0) && (currentColumn < columnCount - 1) && (index == children.Count - 1)))
        {
          // The trailing spacing added after the column's last child is removed before the column
          // height is compared.
          desiredHeight = Math.Max(desiredHeight, (currentColumnHeight - verticalSpacing).ClampToNonnegative());
          if (currentColumn < columnCount - 1)
          {
            currentColumn++;
            currentColumnHeight = 0d;
          }
        }

        // Spacing is added after every child and removed again whenever a column height is read.
        currentColumnHeight += child.DesiredSize.Height + verticalSpacing;
      }
      
      // Account for any remaining height in the last column
      desiredHeight = Math.Max(desiredHeight, (currentColumnHeight - verticalSpacing).ClampToNonnegative());
    }

    return new Size(desiredWidth, desiredHeight);
  }

  /// <summary>
  /// Arranges visible children across columns using the specified layout values.
  /// </summary>
  /// <param name="finalSize">The final size.</param>
  /// <param name="children">The visible children.</param>
  /// <param name="columnCount">The target number of columns.</param>
  /// <param name="horizontalSpacing">The automatic horizontal spacing.</param>
  /// <param name="verticalSpacing">The automatic vertical spacing.</param>
  /// <param name="childBounds">The optional bounds to assign for each child.</param>
  /// <returns>The number of columns used.</returns>
  private int ArrangeChildren(
    Size finalSize,
    System.Collections.Generic.List<Control> children,
    int columnCount,
    double horizontalSpacing,
    double verticalSpacing,
    Rect[]? childBounds)
  {
    var columnWidth = GetColumnWidth(finalSize.Width, columnCount);
    var currentColumn = 0;
    var y = 0d;
    var usedColumnCount = 1;
    for (var index = 0; index < children.Count; index++)
    {
      var child = children[index];

      // Start a new column once the current one can no longer contain the child
      if ((currentColumn < columnCount - 1) && y.IsGreaterThan(0d) && (y + child.DesiredSize.Height).IsGreaterThan(finalSize.Height))
      {
        usedColumnCount++;
        currentColumn++;
        y = 0;
      }

      // The last column is aligned to the right edge so rounding in earlier columns cannot leave a
      // gap or overflow at the far side.
      var x = currentColumn == columnCount - 1
        ? finalSize.Width - columnWidth
        : Math.Round(currentColumn * (columnWidth + horizontalSpacing), MidpointRounding.AwayFromZero);

      if (childBounds is not null)
        childBounds[index] = new Rect(x, y, columnWidth, child.DesiredSize.Height);
      y += child.DesiredSize.Height + verticalSpacing;
    }

    // Counts columns that received at least one child, starting at one even when there are no
    // children.
    return usedColumnCount;
  }

  /// <summary>
  /// Arranges the children of the panel.
  /// </summary>
  /// <param name="finalSize">The final area available to the panel.</param>
  /// <returns>The actual size used by the panel.</returns>
  protected override Size ArrangeOverride(Size finalSize)
  {
    var children = Children.Where(c => c.IsVisible).ToList();
    var targetColumnCount = GetTargetColumnCount(finalSize.Width, children.Count);
    var horizontalSpacing = HorizontalSpacing;
    var verticalSpacing = VerticalSpacing;
    // Bounds are collected first and applied only after any re-arrange, so children are arranged
    // once with the final column count.
    var childBounds = new Rect[children.Count];
    var usedColumnCount = ArrangeChildren(
      finalSize,
      children,
      targetColumnCount,
      horizontalSpacing,
      verticalSpacing,
      childBounds);

    // Re-arrange with the reduced column count if empty columns need to be removed
    if (CanRemoveEmptyColumns && (usedColumnCount < targetColumnCount))
      ArrangeChildren(finalSize, children, usedColumnCount, horizontalSpacing, verticalSpacing, childBounds);

    for (var index = 0; index < children.Count; index++)
      children[index].Arrange(childBounds[index]);

    return finalSize;
  }

  /// <summary>
  /// Gets or sets a value that indicates whether to remove empty columns when there are not enough children to fill the target column count.
  /// </summary>
  /// <value>
  /// <see langword="true"/> if empty columns are removed; otherwise, <see langword="false"/>.
  /// </value>
  public bool CanRemoveEmptyColumns
  {
    get => GetValue<bool>(CanRemoveEmptyColumnsProperty);
    set => SetValue<bool>(CanRemoveEmptyColumnsProperty, value);
  }

  /// <summary>
  /// Gets or sets the horizontal space between columns.
  /// </summary>
  /// <value>
  /// The horizontal spacing in device-independent units.
  /// </value>
  public double HorizontalSpacing
  {
    get => GetValue<double>(HorizontalSpacingProperty);
    set => SetValue<double>(HorizontalSpacingProperty, value);
  }

  /// <summary>
  /// Gets or sets the minimum width of each column.
  /// </summary>
  /// <value>
  /// The minimum column width in device-independent units, or <c>0</c> to allow any width.
  /// </value>
  public double MinColumnWidth
  {
    get => GetValue<double>(MinColumnWidthProperty);
    set => SetValue<double>(MinColumnWidthProperty, value);
  }

  /// <summary>
  /// Gets or sets the maximum number of columns.
  /// </summary>
  /// <value>
  /// The maximum number of columns.
  /// </value>
  public int MaxColumnCount
  {
    get => GetValue<int>(MaxColumnCountProperty);
    set => SetValue<int>(MaxColumnCountProperty, value);
  }

  /// <summary>
  /// Measures the children of a <see cref="Panel"/> to prepare for arranging them during the <see cref="Layoutable.ArrangeOverride"/> pass.
  /// </summary>
  /// <param name="availableSize">The available size that was given by the layout system.</param>
  /// <returns>The desired size for the panel.</returns>
  protected override Size MeasureOverride(Size availableSize)
  {
    var children = Children.Where(c => c.IsVisible).ToList();
    var targetColumnCount = GetTargetColumnCount(availableSize.Width, children.Count);
    var horizontalSpacing = HorizontalSpacing;
    var verticalSpacing = VerticalSpacing;
    var result = MeasureLayout(availableSize.Width, children, targetColumnCount, horizontalSpacing, verticalSpacing);

    // Determine whether to re-measure with a reduced column count to remove empty columns
    if (CanRemoveEmptyColumns)
    {
      // A dry arrange at the measured height, with no bounds output, finds how many columns would
      // actually receive children.
      var measuredColumnCount = ArrangeChildren(
        new Size(availableSize.Width, result.Height),
        children,
        targetColumnCount,
        horizontalSpacing,
        verticalSpacing,
        null);
      // Re-measuring with fewer columns makes each column wider, so desired width and height both
      // change.
      if (measuredColumnCount < targetColumnCount)
        result = MeasureLayout(
          availableSize.Width,
          children,
          measuredColumnCount,
          horizontalSpacing,
          verticalSpacing);
    }
    
    return result;
  }

  /// <summary>
  /// Gets or sets the vertical space between children within a column.
  /// </summary>
  /// <value>
  /// The vertical spacing in device-independent units.
  /// </value>
  public double VerticalSpacing
  {
    get => GetValue<double>(VerticalSpacingProperty);
    set => SetValue<double>(VerticalSpacingProperty, value);
  }
}
