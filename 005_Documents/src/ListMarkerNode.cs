/*
 * Lays out one list item: its blocks are measured and arranged in a column shifted right by the
 * parent ListNode's marker lane, and a MarkerVisual child is placed against the first line.
 * MeasureMarker builds the marker from the list style, the item's number and the first leaf
 * inline's font and brush, as a drawn shape for bullet styles or a TextLayout otherwise. It caches
 * those inputs and rebuilds only when one changes. ClearMarkerOutput empties the marker when the
 * item loses its list parent, is suppressed, or is initialized or detached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Media.TextFormatting;
using Avalonia.VisualTree;

/// <summary>
/// A document node representing a single list item.
/// </summary>
internal class ListMarkerNode : StackLayoutNode
{
    /// <summary>
    /// Shape markers scale with the source font size: at 16 the diameter is 4.8, the stroke is
    /// max(0.75, 0.72) = 0.75, and the baseline offset is 2.4 + 4.8 = 7.2.
    /// </summary>
    private const double MarkerDiameterScale = 0.3;
    private const double MarkerStrokeThicknessScale = 0.15;
    private const double MinimumShapeStrokeThickness = 0.75;
    private const double MarkerBaselineScale = 0.3;

    private MarkerVisual? _marker;
    /// <summary>
    /// Inputs of the last marker built; MeasureMarker compares against them to skip rebuilding.
    /// </summary>
    private TextMarkerStyle _lastMarkerStyle = TextMarkerStyle.None;
    private int _lastGlobalItemIndex = -1;
    private int _lastItemRank = -1;
    /// <summary>
    /// NaN equals no size, so the first MeasureMarker after construction or clearing always
    /// rebuilds.
    /// </summary>
    private double _lastMarkerFontSize = double.NaN;
    private FontFamily? _lastMarkerFontFamily;
    private IBrush? _lastMarkerForeground;
    private FontWeight _lastMarkerFontWeight;
    private FontStyle _lastMarkerFontStyle;
    /// <summary>
    /// Child width from the last measure, kept so that arrange never gives the blocks less width
    /// than they measured.
    /// </summary>
    private double _measuredContentWidth;
    /// <summary>
    /// Initializes a new instance of the <see cref="ListMarkerNode"/> class.
    /// </summary>
    /// <param name="listItem">
    /// The <see cref="ListItem"/> to create an output node for.
    /// </param>
    public ListMarkerNode(ListItem listItem) : base(listItem)
    {
        ListItem = listItem;
    }

    /// <summary>
    /// Gets the list item used to create this document node.
    /// </summary>
    public ListItem ListItem { get; }

    /// <summary>
    /// Subclasses override this to hide the marker; MeasureMarker then clears it and reports zero
    /// width.
    /// </summary>
    protected internal virtual bool IsSuppressed => false;

    protected override bool EmitsSyntheticLineWhenChildless => true;

    /// <inheritdoc/>
    internal override void Initialize()
    {
        // Drops old marker content before base initialization; the existing visual is re-added
        // only when it has no visual parent, so it is never added twice.
        ClearMarkerOutput();
        base.Initialize();

        if (_marker is not null && _marker.GetVisualParent() is null)
        {
            ((System.Collections.Generic.ICollection<Avalonia.Visual>)VisualChildren).Add(_marker);
        }
    }

    /// <inheritdoc/>
    internal override void Detach()
    {
        // Clearing on detach makes a later attach rebuild the marker.
        ClearMarkerOutput();
        base.Detach();
    }

    protected override Size MeasureContent(Size availableSize)
    {
        // Outside a ListNode there is no lane or style, so the marker is cleared and nothing is
        // measured.
        if (ParentNode is not ListNode parent)
        {
            ClearMarkerOutput();

            return default;
        }

        var markerWidth = parent.MarkerLaneSize;
        var markerAndSpaceWidth = markerWidth;

        var childAvailableWidth = availableSize.Width - markerAndSpaceWidth;
        // Children get the width left after the lane; when the lane fills or exceeds the space,
        // they measure unconstrained rather than at zero or negative width.
        var availableChildSize = new Size(childAvailableWidth > 0.0 ? childAvailableWidth : double.PositiveInfinity, availableSize.Height);

        MeasureMarker();

        var measured = base.MeasureContent(availableChildSize);
        _measuredContentWidth = measured.Width;
        // The returned width adds the lane width, not the marker's own measured width.
        return new Size(measured.Width + markerAndSpaceWidth, measured.Height);
    }

    protected override void ArrangeContent(Rect contentBounds)
    {
        var markerLaneWidth = (ParentNode as ListNode)?.MarkerLaneSize ?? 0.0;

        if (markerLaneWidth > 0.0)
        {
            // Blocks start after the lane and keep at least their measured width. For example, a
            // 200 wide item with a 30 lane and 150 measured content gets a 170 wide column at X +
            // 30.
            var childWidth = Math.Max(_measuredContentWidth, contentBounds.Width - markerLaneWidth);
            var childBounds = new Rect(
                contentBounds.X + markerLaneWidth,
                contentBounds.Y,
                childWidth,
                contentBounds.Height);
            base.ArrangeContent(childBounds);
        }
        else
        {
            base.ArrangeContent(contentBounds);
        }

        // With no lane or no marker content, there is nothing to position.
        if (markerLaneWidth <= 0.0 || _marker?.HasContent != true)
        {
            return;
        }

        var markerWidth = _marker.DesiredSize.Width;
        var markerHeight = _marker.DesiredSize.Height;
        var contentLeft = contentBounds.X + markerLaneWidth;
        var parent = ParentNode as ListNode;
        // Left-aligned markers sit Gap to the left of the first line; right-aligned ones end
        // MarkerSpacing before it, using MarkerWidth so trailing overhang is ignored.
        var markerOffset = parent?.Gap ?? markerLaneWidth;
        var isRightAligned = parent?.TextAlignment == TextAlignment.Right;
        var markerSpacing = parent?.MarkerSpacing ?? 0.0;

        double markerLeft;
        double markerTop;
        if (ChildNodes.Count > 0)
        {
            var firstChild = ChildNodes[0];
            // The first child's X plus its left margin gives where its first line starts.
            var firstLineLeft = firstChild.Bounds.X +
                                firstChild.GetLeftMargin();

            markerLeft = isRightAligned
                ? firstLineLeft - markerSpacing - _marker.MarkerWidth
                : firstLineLeft - markerOffset;
            var firstLineBaseline = firstChild.Bounds.Y +
                                    firstChild.GetBaselineY();
            // Aligns the marker's baseline with the first child's baseline, so marker and text
            // share a line.
            markerTop = firstLineBaseline - _marker.Baseline;
        }
        else
        {
            markerLeft = isRightAligned
                ? contentLeft - markerSpacing - _marker.MarkerWidth
                : contentLeft - markerOffset;
            // A childless item has no baseline, so the marker is centered vertically in the
            // content box.
            markerTop = contentBounds.Y +
                        (contentBounds.Height * 0.5) -
                        (markerHeight * 0.5);
        }

        _marker.Arrange(new Rect(markerLeft, markerTop, markerWidth, markerHeight));
    }

    protected override IEnumerable<RichTextElement> GetEnumerable() => ListItem.Blocks;

    /// <summary>
    /// Creates the marker once and registers it as both a visual and a logical child; later calls
    /// return the same instance.
    /// </summary>
    private MarkerVisual CreateMarkerControl()
    {
        if (_marker is not null)
        {
            return _marker;
        }

        var control = new MarkerVisual();
        _marker = control;
        ((System.Collections.Generic.ICollection<Avalonia.Visual>)VisualChildren).Add(control);
        ((System.Collections.Generic.ICollection<ILogical>)LogicalChildren).Add(control);
        return control;
    }

    /// <summary>
    /// OpenType tabular figures, applied only to Decimal markers so that every digit has the same
    /// advance.
    /// </summary>
    private static readonly FontFeatureCollection s_markerFontFeatures = CreateMarkerFontFeatures();

    private static FontFeatureCollection CreateMarkerFontFeatures()
    {
        return new FontFeatureCollection
        {
            new FontFeature
            {
                Tag = "tnum"
            }
        };
    }

    /// <summary>
    /// Gets the font size of the element whose properties the marker uses.
    /// </summary>
    internal double GetFontSize()
    {
        return ResolveMarkerSource().FontSize;
    }

    private RichTextElement ResolveMarkerSource()
    {
        var firstBlock = ListItem.Blocks.FirstOrDefault();

        // Use the first leaf inline's properties so the marker metrics
        // match the paragraph text.
        if (firstBlock is Paragraph paragraph)
        {
            var leaf = FindFirstLeaf(paragraph);
            if (leaf is not null)
            {
                return leaf;
            }
        }

        // Without a leaf, the first block supplies the properties; for an item with no blocks, the
        // list item itself does.
        return (RichTextElement?)firstBlock ?? ListItem;
    }

    private static RichInline? FindFirstLeaf(Paragraph paragraph)
    {
        // Walks down the first children of nested spans; an empty span stops the walk and is
        // returned itself, and an empty paragraph yields null.
        RichInline? current = paragraph.Inlines.FirstOrDefault();
        while (current is RichSpan span)
        {
            var firstChild = span.Inlines.FirstOrDefault();
            if (firstChild is null)
            {
                break;
            }
            current = firstChild;
        }
        return current;
    }

    private static TextRunProperties CreateMarkerRunProperties(RichTextElement source, FontFeatureCollection? features)
    {
        // The typeface is rebuilt from the source's family, style, weight and stretch; features is
        // null for non-decimal styles.
        return new GenericTextRunProperties(
            new Typeface(source.FontFamily, source.FontStyle, source.FontWeight, source.FontStretch),
            source.FontSize,
            null,
            source.Foreground,
            null,
            BaselineAlignment.Baseline,
            null,
            features);
    }

    private static MarkerShape CreateMarkerMetrics(
        TextMarkerStyle style,
        RichTextElement source)
    {
        var fontSize = source.FontSize;
        var diameter = fontSize * MarkerDiameterScale;
        var strokeThickness = Math.Max(MinimumShapeStrokeThickness, diameter * MarkerStrokeThicknessScale);
        var baselineOffset = diameter * 0.5 + fontSize * MarkerBaselineScale;
        // A missing foreground falls back to black, so the shape always has a brush.
        var foreground = source.Foreground ?? Brushes.Black;

        return new MarkerShape(
            ListMarkerNode.GetMarkerShapeKind(style),
            diameter,
            strokeThickness,
            foreground,
            baselineOffset);
    }

    private static ListMarkerShapeKind GetMarkerShapeKind(TextMarkerStyle style)
    {
        return style switch
        {
            TextMarkerStyle.Circle => ListMarkerShapeKind.Circle,
            TextMarkerStyle.Square => ListMarkerShapeKind.Square,
            TextMarkerStyle.Box => ListMarkerShapeKind.Box,
            _ => ListMarkerShapeKind.Disc
        };
    }

    /// <summary>
    /// Rebuilds the marker when its inputs changed, measures it and returns its width.
    /// </summary>
    internal virtual double MeasureMarker()
    {
        // Suppressed items, items outside a ListNode and lists with style None all clear the
        // marker and report zero width.
        if (IsSuppressed)
        {
            ClearMarkerOutput();
            return 0.0;
        }

        if (ParentNode is not ListNode parent)
        {
            ClearMarkerOutput();

            return 0.0;
        }

        var list = parent.List;
        var markerStyle = list.MarkerStyle;
        if (markerStyle == TextMarkerStyle.None)
        {
            ClearMarkerOutput();

            return 0.0;
        }

        // Rank is ItemIndex when that is set, else the item's index in the list; the number shown
        // is StartIndex + rank, so start 5 and rank 2 give 7.
        var itemRank = ItemIndex >= 0
            ? ItemIndex
            : list.ListItems.IndexOf(ListItem!);
        var globalItemIndex = list.StartIndex + itemRank;
        var nestingLevel = parent.NestingLevel;

        var marker = _marker ?? CreateMarkerControl();

        var markerSource = ResolveMarkerSource();
        var markerFontSize = markerSource.FontSize;
        var markerFontFamily = markerSource.FontFamily;
        // Rebuilds only when the marker is empty or a cached input changed; comparing font
        // properties lets edits to the first leaf's style reach the marker.
        if (!marker.HasContent ||
            _lastMarkerStyle != markerStyle ||
            _lastGlobalItemIndex != globalItemIndex ||
            _lastItemRank != nestingLevel ||
            _lastMarkerFontSize != markerFontSize ||
            !Equals(_lastMarkerFontFamily, markerFontFamily) ||
            !Equals(_lastMarkerForeground, markerSource.Foreground) ||
            _lastMarkerFontWeight != markerSource.FontWeight ||
            _lastMarkerFontStyle != markerSource.FontStyle)
        {
            // Bullet styles become a drawn shape sized from the font; other styles are shaped as
            // text through MarkerTextSource.
            if (MarkerStyleHelper.IsShapeMarker(markerStyle))
            {
                marker.SetShape(CreateMarkerMetrics(markerStyle, markerSource));
            }
            else
            {
                var markerFeatures = markerStyle == TextMarkerStyle.Decimal ? s_markerFontFeatures : null;
                var markerRunProperties = CreateMarkerRunProperties(
                    markerSource,
                    markerFeatures);

                var markerParagraphProperties = new GenericTextParagraphProperties(
                    ListItem.FlowDirection,
                    ListItem.TextAlignment,
                    true,
                    false,
                    markerRunProperties,
                    TextWrapping.Wrap,
                    ListItem.LineHeight,
                    0d,
                    0d);

                var markerFactory = new MarkerTextSource(
                    list,
                    markerSource,
                    globalItemIndex,
                    nestingLevel);
                var markerParagraph = markerFactory.CreateParagraph(markerParagraphProperties);
                var markerLayout = new TextLayout(
                    markerParagraph.TextSource,
                    markerParagraphProperties,
                    maxWidth: double.PositiveInfinity,
                    maxHeight: double.PositiveInfinity);
                marker.SetTextLayout(markerLayout);
            }

            // Cached after each rebuild, so the next call with the same inputs only re-measures.
            _lastMarkerStyle = markerStyle;
            _lastGlobalItemIndex = globalItemIndex;
            _lastItemRank = nestingLevel;
            _lastMarkerFontSize = markerFontSize;
            _lastMarkerFontFamily = markerFontFamily;
            _lastMarkerForeground = markerSource.Foreground;
            _lastMarkerFontWeight = markerSource.FontWeight;
            _lastMarkerFontStyle = markerSource.FontStyle;
        }

        // Measured unconstrained; the caller reads the desired width returned here.
        marker.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

        return marker.DesiredSize.Width;
    }

    private void ClearMarkerOutput()
    {
        // Passing null also drops a shape, so HasContent turns false and the next MeasureMarker
        // rebuilds even though weight and style are not reset here.
        _marker?.SetTextLayout(null);
        _lastMarkerStyle = TextMarkerStyle.None;
        _lastGlobalItemIndex = -1;
        _lastItemRank = -1;
        _lastMarkerFontSize = double.NaN;
        _lastMarkerFontFamily = null;
        _lastMarkerForeground = null;
    }
}

/// <summary>
/// Immutable description of a drawn bullet; value equality lets SetShape skip identical updates.
/// </summary>
internal readonly record struct MarkerShape(
    ListMarkerShapeKind Kind,
    double Diameter,
    double StrokeThickness,
    IBrush Brush,
    double BaselineOffset);

/// <summary>
/// Holds either a text layout or a shape, never both; setting one disposes any layout and drops the
/// other.
/// </summary>
internal class MarkerVisual : Control
{
    private TextLayout? _visualLayout;
    private MarkerShape? _shape;

    public MarkerVisual()
    {
        // Markers ignore hit tests, and layout rounding is off so that fractional shape sizes and
        // offsets are kept.
        IsHitTestVisible = false;
        UseLayoutRounding = false;
    }

    internal bool HasContent => _visualLayout is not null || _shape.HasValue;

    /// <summary>
    /// A shape's width is its diameter; text width excludes trailing overhang, which right-aligned
    /// placement relies on.
    /// </summary>
    internal double MarkerWidth => _shape?.Diameter ?? (
        _visualLayout is null
            ? 0.0
            : _visualLayout.Width - _visualLayout.OverhangTrailing);

    internal double LeadingOverhang => _shape.HasValue
        ? 0.0
        : _visualLayout?.OverhangLeading ?? 0.0;

    /// <summary>
    /// Shapes report their computed offset; text uses the first line's baseline, or 0 when there
    /// are no lines.
    /// </summary>
    internal double Baseline => _shape?.BaselineOffset ?? (
        _visualLayout?.TextLines.Count > 0
            ? _visualLayout.TextLines[0].Baseline
            : 0.0);

    internal TextLayout? TextLayout => _visualLayout;

    internal MarkerShape? Shape => _shape;

    internal void SetTextLayout(TextLayout? layout)
    {
        // Setting the current layout again is a no-op, which keeps it from being disposed while
        // still in use.
        if (ReferenceEquals(_visualLayout, layout) && _shape is null)
        {
            return;
        }

        _visualLayout?.Dispose();
        _visualLayout = layout;
        _shape = null;
        InvalidateMeasure();
    }

    internal void SetShape(MarkerShape shape)
    {
        if (_shape == shape && _visualLayout is null)
        {
            return;
        }

        _visualLayout?.Dispose();
        _visualLayout = null;
        _shape = shape;
        InvalidateMeasure();
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        // A shape takes a diameter-sized square; an empty marker takes no space.
        if (_shape is { } shape)
        {
            return new Size(shape.Diameter, shape.Diameter);
        }

        if (_visualLayout is null)
        {
            return default;
        }

        return new Size(_visualLayout.Width, _visualLayout.Height);
    }

    public override void Render(DrawingContext context)
    {
        if (_shape is { } shape)
        {
            RenderShape(context, shape);
            return;
        }

        _visualLayout?.Draw(context, new Point());
    }

    private static void RenderShape(DrawingContext context, MarkerShape shape)
    {
        var diameter = shape.Diameter;
        var radius = diameter * 0.5;
        var center = new Point(radius, radius);
        switch (shape.Kind)
        {
            case ListMarkerShapeKind.Disc:
                // Disc and Square are filled with the brush and drawn without a pen.
                context.DrawEllipse(shape.Brush, null, center, radius, radius);
                break;
            case ListMarkerShapeKind.Circle:
                // The pen straddles the path, so the radius shrinks by half the stroke to keep the
                // ring inside the diameter; 4.8 with a 0.75 stroke gives radius 2.025.
                var strokeRadius = Math.Max(0.0, (diameter - shape.StrokeThickness) * 0.5);
                context.DrawEllipse(
                    null,
                    new Pen(shape.Brush, shape.StrokeThickness),
                    center,
                    strokeRadius,
                    strokeRadius);
                break;
            case ListMarkerShapeKind.Square:
                context.DrawRectangle(
                    shape.Brush,
                    null,
                    new Rect(0.0, 0.0, diameter, diameter));
                break;
            case ListMarkerShapeKind.Box:
                // The box works the same way: it is inset by half the stroke, with each side
                // shortened by a full stroke.
                var inset = shape.StrokeThickness * 0.5;
                var side = Math.Max(0.0, diameter - shape.StrokeThickness);
                context.DrawRectangle(
                    null,
                    new Pen(shape.Brush, shape.StrokeThickness),
                    new Rect(inset, inset, side, side));
                break;
        }
    }
}
