/*
 * Lays out, draws and hit-tests the text of one paragraph of a rich text document. MeasureContent
 * and ArrangeContent build a TextLayout for the available width and keep it cached together with
 * that width. Text or content invalidation throws away the layout, the text source, the resolved
 * run properties and the embedded controls together. Rendering, selection, caret, line and pointer
 * queries all read the cached layout and shift its coordinates by border plus padding. When there
 * is no layout they return nothing or a synthetic empty line. Controls reported while the text
 * source is formatted become visual children and are positioned during arrange.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using Avalonia.Collections;
using Avalonia.Controls.Documents.TextModel;
using LogicalDirection = Avalonia.Controls.Documents.TextModel.LogicalDirection;
using Avalonia.Input;
using Avalonia.Logging;
using Avalonia.Media;
using Avalonia.Media.TextFormatting;
using Avalonia.Reactive;
using Avalonia.Utilities;
using Avalonia.VisualTree;

namespace Avalonia.Controls.Documents.Primitives.DocumentNodes;

public class ParagraphNode : DocumentNode
{
    /// <summary>
    /// Cached layout for the width in _cachedAvailableWidth; null before the first measure and
    /// after invalidation, and disposed before every replacement.
    /// </summary>
    private TextLayout? _textLayout;
    /// <summary>
    /// Survives width-only relayouts and is cleared only by InvalidateTextLayout, so a new width
    /// reuses it and only updates the available size when it is a ParagraphTextSource.
    /// </summary>
    private ITextSource? _textSource;
    /// <summary>
    /// Starts as NaN because NaN compares unequal to every width, so the first measure or arrange
    /// always builds a layout.
    /// </summary>
    private double _cachedAvailableWidth = double.NaN;
    /// <summary>
    /// Resolved from the paragraph at most once per invalidation, inside CreateTextLayout.
    /// </summary>
    private TextRunProperties? _resolvedTextRunProperties;
    /// <summary>
    /// Controls this node added to VisualChildren through AddEmbeddedControl, kept so exactly those
    /// can be removed again.
    /// </summary>
    private List<global::Avalonia.Controls.Control>? _embeddedControls;
    /// <summary>
    /// Font size multiplier for superscript and subscript runs; a 12 point run is shaped at 8
    /// points.
    /// </summary>
    internal const double ScriptScaleFactor = 0.6666666666666666;

    public ParagraphNode(Paragraph paragraph)
        : base(paragraph)
    {
        Paragraph = paragraph;
    }

    public Paragraph Paragraph { get; }

    public TextLayout? TextLayout => _textLayout;

    /// <summary>
    /// Clears every piece of derived state at once, disposing the layout before dropping it. The
    /// width is reset to NaN so that the next measure cannot reuse anything.
    /// </summary>
    private void InvalidateTextLayout()
    {
        _textLayout?.Dispose();
        _textLayout = null;
        _textSource = null;
        _resolvedTextRunProperties = null;
        _cachedAvailableWidth = double.NaN;
        DisposeEmbeddedControls();
    }

    /// <summary>
    /// A text change invalidates all cached layout state before the base class handles the change.
    /// </summary>
    protected override void OnTextNodeChanged()
    {
        InvalidateTextLayout();
        base.OnTextNodeChanged();
    }

    /// <summary>
    /// Content invalidation clears the same cached state as a text change, again before calling the
    /// base class.
    /// </summary>
    internal override void OnContentInvalidated()
    {
        InvalidateTextLayout();
        base.OnContentInvalidated();
    }

    /// <summary>
    /// Draws each line in two passes over its runs. The first pass fills the run backgrounds and
    /// the second draws glyphs and inline drawables, so backgrounds never cover text of the same
    /// line.
    /// </summary>
    public override void Render(DrawingContext context)
    {
        base.Render(context);

        if (_textLayout is null)
        {
            return;
        }

        // Layout coordinates start inside the border and padding, so every drawing position is
        // shifted by their sum.
        var renderOffset = UiUtils.Sum(BorderThickness, Padding);
        var dy = renderOffset.Top;

        foreach (var line in _textLayout.TextLines)
        {
            // line.Start is the horizontal offset of the line inside the layout, which comes from
            // text alignment.
            var dx = renderOffset.Left + line.Start;
            var lineTop = dy;
            var lineHeight = line.Height;
            var xPos = dx;
            var hasBackground = false;
            double currentX0 = 0;
            double currentX1 = 0;
            IBrush? currentBackground = null;

            foreach (var textRun in line.TextRuns)
            {
                // Non-shaped runs, such as drawables, get no background but still move the x
                // position by their width.
                if (textRun is not ShapedTextRun shapedTextRun)
                {
                    if (textRun is DrawableTextRun drawableRun)
                    {
                        xPos += drawableRun.Size.Width;
                    }
                    continue;
                }

                var background = shapedTextRun.Properties.BackgroundBrush;
                var runLeft = xPos;
                var runRight = xPos + shapedTextRun.Size.Width;

                // Neighbouring runs are merged into one rectangle only when they use the same
                // brush instance and the new run starts within 0.5 of the pending right edge. For
                // example, a run spanning 0–30 followed by one at 30.2–50 gives a single rectangle
                // from 0 to 50. If the second run starts at 31 instead, the first rectangle is
                // drawn on its own and a new one begins.
                if (background is not null)
                {
                    if (!hasBackground)
                    {
                        hasBackground = true;
                        currentX0 = runLeft;
                        currentX1 = runRight;
                        currentBackground = background;
                    }
                    else if (ReferenceEquals(currentBackground, background) &&
                             Math.Abs(currentX1 - runLeft) <= 0.5)
                    {
                        currentX1 = runRight;
                    }
                    else
                    {
                        // A different brush or a gap flushes the pending rectangle before a new
                        // one starts at this run.
                        var rect = new Rect(
                            currentX0,
                            lineTop,
                            currentX1 - currentX0,
                            lineHeight);
                        context.DrawRectangle(currentBackground!, null, rect);

                        currentX0 = runLeft;
                        currentX1 = runRight;
                        currentBackground = background;
                    }
                }

                // xPos advances even for runs without a background, so a later background run
                // after such a run leaves a gap and does not merge.
                xPos = runRight;
            }

            // Draws the last pending rectangle, which the loop never flushes on its own.
            if (hasBackground)
            {
                var rect = new Rect(
                    currentX0,
                    lineTop,
                    currentX1 - currentX0,
                    lineHeight);
                context.DrawRectangle(currentBackground!, null, rect);
            }

            // The glyph pass walks the same runs again from the line start.
            xPos = dx;
            foreach (var textRun in line.TextRuns)
            {
                if (textRun is not ShapedTextRun shapedTextRun)
                {
                    if (textRun is DrawableTextRun drawableRun)
                    {
                        // Drawables are placed at the line top plus their baseline offset within
                        // the line.
                        var drawableBaselineOffset = TextLineImpl.GetBaselineOffset(line, drawableRun);
                        drawableRun.Draw(context, new Point(xPos, dy + drawableBaselineOffset));
                        xPos += drawableRun.Size.Width;
                    }
                    continue;
                }

                var foreground = shapedTextRun.Properties.ForegroundBrush;
                var baselineOffset = TextLineImpl.GetBaselineOffset(line, shapedTextRun);

                // The translation puts the glyph run origin on the run's baseline, so the glyphs
                // and decorations draw in run-local coordinates.
                using (context.PushTransform(Matrix.CreateTranslation(xPos, dy + baselineOffset)))
                {
                    // A run with no foreground brush is skipped entirely, decorations included,
                    // but still advances x.
                    if (foreground is not null)
                    {
                        context.DrawGlyphRun(foreground, shapedTextRun.GlyphRun);

                        var decorations = shapedTextRun.Properties.TextDecorations;

                        if (decorations is not null)
                        {
                            foreach (var decoration in decorations)
                            {
                                TextLineImpl.DrawDecoration(decoration, context, shapedTextRun.GlyphRun, shapedTextRun.TextMetrics, foreground);
                            }
                        }
                    }
                }

                xPos += shapedTextRun.Size.Width;
            }

            // Lines stack downward with no extra spacing beyond each line's height.
            dy += line.Height;
        }
    }

    /// <summary>
    /// Clips the selection to this paragraph's character range and hit-tests that range in the
    /// layout. The resulting rectangles are moved into TextView coordinates. For a node at offset
    /// 100 with length 20 and a selection of 95–110, the local range is start 0, length 10.
    /// </summary>
    public override IEnumerable<Rect> GetSelectionRects(TextRange selection)
    {
        var textView = TextView as Visual;

        if (TextLayout == null || textView == null)
        {
            yield break;
        }

        var node = Paragraph.Node;

        if (node == null)
        {
            yield break;
        }

        var nodeStart = node.StartOffset;
        var nodeEnd = nodeStart + node.Span.Length;

        var start = Math.Max(selection.Start.Offset, nodeStart);
        var end = Math.Min(selection.End.Offset, nodeEnd);

        // A selection that lies wholly before or after this paragraph yields nothing.
        if (end <= start)
        {
            yield break;
        }

        var localStart = start - nodeStart;
        var localLength = end - start;

        if (localLength <= 0)
        {
            yield break;
        }

        var locals = TextLayout.HitTestTextRange(localStart, localLength);

        var selfOrigin = new Point(
            BorderThickness.Left + Padding.Left,
            BorderThickness.Top + Padding.Top);

        // Falls back to the untranslated content origin when no translation to the TextView can be
        // computed.
        var screenOrigin = this.TranslatePoint(selfOrigin, textView) ?? selfOrigin;

        foreach (var local in locals)
        {
            yield return local.Translate(screenOrigin);
        }
    }

    /// <summary>
    /// Run properties for an element with its own font features and no override.
    /// </summary>
    public static TextRunProperties GetTextRunProperties(RichTextElement element)
    {
        return CreateRunProperties(element, fontFeaturesOverride: null);
    }

    /// <summary>
    /// Builds shaping properties from the element's font settings, decorations, foreground and
    /// baseline alignment. Only RichInline elements supply decorations, alignment and a background;
    /// other elements get null for these, with alignment set to Baseline.
    /// </summary>
    internal static TextRunProperties CreateRunProperties(
        RichTextElement element, FontFeatureCollection? fontFeaturesOverride)
    {
        var textDecorations = (element as RichInline)?.TextDecorations;
        var typeface = new Typeface(element.FontFamily, element.FontStyle, element.FontWeight, element.FontStretch);
        var size = element.FontSize;
        var features = MergeFontFeatures(element.FontFeatures, fontFeaturesOverride);

        var baselineAlignment = (element as RichInline)?.BaselineAlignment ?? BaselineAlignment.Baseline;

        // Script runs shrink by ScriptScaleFactor, so a 15 point superscript is shaped at 10
        // points.
        if (baselineAlignment is BaselineAlignment.Superscript or BaselineAlignment.Subscript)
        {
            size *= ScriptScaleFactor;
        }

        // The paragraph itself gets no background here, so a paragraph-level background is not
        // drawn behind each run.
        var properties = new GenericTextRunProperties(
            typeface,
            size,
            textDecorations,
            element.Foreground,
            element is RichInline ? FindNonTransparentBackground(element) : null,
            baselineAlignment,
            null,
            features);

        return properties;
    }

    /// <summary>
    /// Merges two feature sets where the base wins on a tag clash and the override only adds new
    /// tags. For example, base {liga} with override {liga, kern} gives base liga plus kern. If
    /// either side is null or empty, the other collection is returned as it is, without a copy.
    /// </summary>
    private static FontFeatureCollection? MergeFontFeatures(
        FontFeatureCollection? baseFeatures,
        FontFeatureCollection? overrideFeatures)
    {
        if (overrideFeatures is null || overrideFeatures.Count == 0)
        {
            return baseFeatures;
        }

        if (baseFeatures is null || baseFeatures.Count == 0)
        {
            return overrideFeatures;
        }

        // A new collection is built so neither input is modified.
        var merged = new FontFeatureCollection();
        foreach (var f in baseFeatures)
        {
            merged.Add(f);
        }

        foreach (var f in overrideFeatures)
        {
            var found = false;
            foreach (var bf in baseFeatures)
            {
                if (bf.Tag == f.Tag)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                merged.Add(f);
            }
        }

        return merged;
    }

    /// <summary>
    /// Returns the element's Background when that property is explicitly set on it. Otherwise it
    /// walks up the document nodes and returns the first explicitly set Background among
    /// consecutive RichInline ancestors. The walk stops at the first ancestor that is not a
    /// RichInline, such as the paragraph, and then returns null.
    /// </summary>
    private static IBrush? FindNonTransparentBackground(RichTextElement element)
    {
        if (element.IsSet(RichTextElement.BackgroundProperty))
        {
            return element.Background;
        }

        var node = element.Node?.Parent;

        while (node != null)
        {
            // A node without a materialised element gets one created when it can, so that its
            // inherited background is not missed.
            AvaloniaObject? effectiveObject = node.Element ?? (node.CanCreateElement ? node.EnsureElement() : null);

            if (effectiveObject is not RichInline richInline)
            {
                break;
            }

            if (richInline.IsSet(RichTextElement.BackgroundProperty))
            {
                return richInline.Background;
            }

            node = node.Parent;
        }

        return null;
    }

    /// <summary>
    /// Maps a point in this node's coordinates to a document pointer. It returns null when the
    /// paragraph is detached or has no layout, and ContentStart when the paragraph is empty.
    /// </summary>
    internal override TextPointer? HitTestTextPointer(Point pt)
    {
        var node = Paragraph.Node;

        if (node == null || !Paragraph.IsAttachedToDocument)
        {
            return null;
        }
        if (ContentLength == 0)
        {
            return ContentStart;
        }
        if (TextLayout is null)
        {
            return null;
        }

        var localPoint = new Point(
            pt.X - BorderThickness.Left - Padding.Left,
            pt.Y - BorderThickness.Top - Padding.Top);

        var hit = TextLayout.HitTestPoint(localPoint);
        // The hit position is clamped to the content so the pointer never lands outside this
        // paragraph.
        var localIndex = MathUtilities.Clamp(hit.TextPosition, 0, ContentLength);
        var localStart = node.StartOffset;
        var localEnd = node.EndOffset;
        var document = Paragraph.TextDocument;
        var rootNode = TextDocument.GetRootTextNode(node);
        // The pointer faces forward unless it sits at the paragraph end. For example, with start
        // 50, end 60 and index 10, the offset 60 is not below 60, so the direction is Backward.
        var direction = localStart + localIndex < localEnd
            ? LogicalDirection.Forward
            : LogicalDirection.Backward;
        return document.CreatePointerInNode(localStart + localIndex, direction, rootNode);
    }

    /// <summary>
    /// Top border plus padding plus the first line's baseline; without lines it uses the base class
    /// value.
    /// </summary>
    internal override double GetBaselineY()
    {
        var baseOffset = BorderThickness.Top + Padding.Top;

        if (_textLayout?.TextLines is { Count: > 0 } lines)
        {
            return baseOffset + lines[0].Baseline;
        }

        return base.GetBaselineY();
    }

    /// <summary>
    /// Left border plus padding plus the first line's alignment offset; without lines it uses the
    /// base class value.
    /// </summary>
    internal override double GetStartX()
    {
        var baseOffset = BorderThickness.Left + Padding.Left;

        if (_textLayout?.TextLines is { Count: > 0 } lines)
        {
            return baseOffset + lines[0].Start;
        }

        return base.GetStartX();
    }

    /// <summary>
    /// Returns a zero-width caret rectangle in this node's coordinates, or null when the paragraph
    /// is detached or the position cannot be placed here.
    /// </summary>
    public override Rect? GetRectFromTextPointer(TextPointer position, LogicalDirection direction)
    {
        var node = Paragraph.Node;

        if (node == null || !Paragraph.IsAttachedToDocument)
        {
            return null;
        }

        var localStart = node.StartOffset;
        var localEnd = node.EndOffset;
        var thickness = UiUtils.Sum(BorderThickness, Padding);

        if (TextLayout is null)
        {
            // With no layout, only an empty node can still show a caret. Its height is LineHeight
            // when positive, otherwise 1.2 × font size, so 16 gives 19.2.
            if (node.Span.Length == 0 &&
                position.Offset >= localStart && position.Offset <= localEnd)
            {
                var properties = GetTextRunProperties(Paragraph);
                var fontSize = properties.FontRenderingEmSize;
                var lineHeight = Paragraph.LineHeight > 0 ? Paragraph.LineHeight : fontSize * 1.2;
                return new Rect(thickness.Left, thickness.Top, 0, lineHeight);
            }

            return null;
        }

        // The Forward end of a paragraph gets no rectangle only when another node follows; the
        // last node still returns one.
        if (localEnd == position.Offset && direction == LogicalDirection.Forward && NextNode is not null)
        {
            // This position is at the end of the paragraph
            return null;
        }

        var distanceFromStart = position.Offset - localStart;
        // Clamped so positions past the content end hit-test at the last valid index.
        distanceFromStart = MathUtilities.Clamp(distanceFromStart, 0, ContentLength);

        var rectInfo = TextLayout.HitTestTextPosition(distanceFromStart);

        return new Rect(
            rectInfo.Position + new Point(thickness.Left, thickness.Top),
            new Size(0, rectInfo.Height));
    }

    /// <summary>
    /// Finds the line that holds a pointer by walking lines while summing their heights and
    /// lengths. Offsets outside the node return null, and a paragraph without lines returns the
    /// synthetic empty line.
    /// </summary>
    public override TextLineInfo? GetLineFromPosition(TextPointer position)
    {
        var node = Paragraph.Node;

        if (node == null || !Paragraph.IsAttachedToDocument)
        {
            return null;
        }

        var localStart = node.StartOffset;
        var localEnd = node.EndOffset;

        var offset = position.Offset;
        if (offset < localStart || offset > localEnd)
        {
            return null;
        }

        var relativeOffset = offset - localStart;
        relativeOffset = MathUtilities.Clamp(relativeOffset, 0, ContentLength);

        var thickness = UiUtils.Sum(BorderThickness, Padding);
        var toViewMatrix = GetTransformToView();
        double lineY = thickness.Top;
        var currentStart = 0;

        if (TextLayout is null || TextLayout.TextLines.Count == 0)
        {
            return CreateEmptyLineInfo(node, thickness, toViewMatrix);
        }

        foreach (var line in TextLayout.TextLines)
        {
            // Clamped to ContentLength so a line's end pointer never goes past the paragraph
            // content.
            var contentInThisLine = Math.Min(currentStart + line.Length, ContentLength);

            if (relativeOffset >= currentStart && relativeOffset <= contentInThisLine)
            {
                // An offset on a line boundary belongs to the next line when the pointer faces
                // Forward. For example, with lines of lengths 10 and 5, offset 10 Forward resolves
                // to the second line and offset 10 Backward to the first.
                if (relativeOffset == contentInThisLine && relativeOffset < ContentLength &&
                    position.LogicalDirection == LogicalDirection.Forward)
                {
                    lineY += line.Height;
                    currentStart += line.Length;
                    continue;
                }

                var startPointer = new StaticTextPointer(
                    localStart + currentStart,
                    LogicalDirection.Forward);

                var endPointer = new StaticTextPointer(
                    localStart + contentInThisLine,
                    LogicalDirection.Forward);

                var lineRect = TransformLineRectToView(
                    new Rect(thickness.Left + line.Start, lineY, line.WidthIncludingTrailingWhitespace, line.Height),
                    toViewMatrix);

                // The fifth argument is true when the line has collapsed or reaches the end of the
                // content.
                return new TextLineInfo(
                    startPointer,
                    endPointer,
                    lineRect,
                    line.Baseline,
                    line.HasCollapsed || contentInThisLine >= ContentLength,
                    this);
            }

            lineY += line.Height;
            currentStart += line.Length;
        }

        return null;
    }

    /// <summary>
    /// Yields every line with its pointers and view-space rectangle using the same walk as
    /// GetLineFromPosition. It yields a single synthetic line when there is no layout or it has no
    /// lines, and nothing when the paragraph is detached.
    /// </summary>
    public override IEnumerable<TextLineInfo> GetLines()
    {
        var node = Paragraph.Node;
        if (node == null || !Paragraph.IsAttachedToDocument)
        {
            yield break;
        }

        var thickness = UiUtils.Sum(BorderThickness, Padding);
        var toViewMatrix = GetTransformToView();

        if (TextLayout is null || TextLayout.TextLines.Count == 0)
        {
            yield return CreateEmptyLineInfo(node, thickness, toViewMatrix);
            yield break;
        }

        var localStart = node.StartOffset;
        double lineY = thickness.Top;
        var currentStart = 0;

        foreach (var line in TextLayout.TextLines)
        {
            var contentInThisLine = Math.Min(currentStart + line.Length, ContentLength);

            var startPointer = new StaticTextPointer(
                localStart + currentStart,
                LogicalDirection.Forward);

            var endPointer = new StaticTextPointer(
                localStart + contentInThisLine,
                LogicalDirection.Forward);

            var lineRect = TransformLineRectToView(
                new Rect(thickness.Left + line.Start, lineY, line.WidthIncludingTrailingWhitespace, line.Height),
                toViewMatrix);

            yield return new TextLineInfo(
                startPointer,
                endPointer,
                lineRect,
                line.Baseline,
                line.HasCollapsed || contentInThisLine >= ContentLength,
                this);

            lineY += line.Height;
            currentStart += line.Length;
        }
    }

    /// <summary>
    /// Builds one line that spans the whole node, with the same height rule as the caret:
    /// LineHeight, or 1.2 × font size. The baseline is put at 0.8 of that height, so 19.2 gives
    /// 15.36, and the line is flagged with true.
    /// </summary>
    private TextLineInfo CreateEmptyLineInfo(
        TextNode node,
        Thickness thickness,
        Matrix? toViewMatrix)
    {
        var startPointer = new StaticTextPointer(
            node.StartOffset,
            LogicalDirection.Forward);

        var endPointer = new StaticTextPointer(
            node.StartOffset + node.Span.Length,
            LogicalDirection.Forward);

        var properties = GetTextRunProperties(Paragraph);
        var lineHeight = Paragraph.LineHeight > 0 ? Paragraph.LineHeight : properties.FontRenderingEmSize * 1.2;

        var rect = new Rect(thickness.Left, thickness.Top, 0, lineHeight);
        rect = TransformLineRectToView(rect, toViewMatrix);

        return new TextLineInfo(
            startPointer,
            endPointer,
            rect,
            lineHeight * 0.8,
            true,
            this);
    }

    /// <summary>
    /// Null when TextView is not a Visual, in which case rectangles stay in this node's
    /// coordinates.
    /// </summary>
    private Matrix? GetTransformToView()
    {
        if (TextView is not Visual textViewVisual)
        {
            return null;
        }

        return this.TransformToVisual(textViewVisual);
    }

    /// <summary>
    /// Returns the axis-aligned bounds of the transformed rectangle, or the rectangle itself when
    /// there is no matrix.
    /// </summary>
    private static Rect TransformLineRectToView(Rect localRect, Matrix? toViewMatrix)
    {
        if (toViewMatrix is not { } matrix)
        {
            return localRect;
        }

        return localRect.TransformToAABB(matrix);
    }

    /// <summary>
    /// Reuses the cached layout only when the width matches and there are no embedded controls;
    /// otherwise it rebuilds it. The reported size includes trailing whitespace width.
    /// </summary>
    protected override Size MeasureContent(Size availableSize)
    {
        TextLayout? layout;

        if (_textLayout is not null &&
            _cachedAvailableWidth == availableSize.Width &&
            !HasEmbeddedControls)
        {
            layout = _textLayout;
        }
        else
        {
            _textLayout?.Dispose();
            _textLayout = null;
            // Without a text source, leftover embedded controls are removed first, because
            // formatting the new source reports the controls again through AddEmbeddedControl.
            if (_textSource is null)
            {
                DisposeEmbeddedControls();
            }
            else if (_textSource is ParagraphTextSource fts)
            {
                fts.AvailableSize = new Size(availableSize.Width, double.PositiveInfinity);
            }
            _textLayout = CreateTextLayout(availableSize.Width);
            _cachedAvailableWidth = availableSize.Width;
            layout = _textLayout;
        }

        if (layout is null)
        {
            return new Size(0, 0);
        }

        return new Size(layout.WidthIncludingTrailingWhitespace, layout.Height);
    }

    /// <summary>
    /// Rebuilds the layout if the arranged width differs from the width it was built for. It then
    /// positions each control run at its x position and line top, using the line's full height.
    /// </summary>
    protected override void ArrangeContent(Rect contentRect)
    {
        if (_textLayout is null || _cachedAvailableWidth != contentRect.Width)
        {
            _textLayout?.Dispose();
            _textLayout = null;
            if (_textSource is null)
            {
                DisposeEmbeddedControls();
            }
            else if (_textSource is ParagraphTextSource fts)
            {
                fts.AvailableSize = new Size(contentRect.Width, double.PositiveInfinity);
            }
            _textLayout = CreateTextLayout(contentRect.Width);
            _cachedAvailableWidth = contentRect.Width;
        }

        if (_textLayout is null)
        {
            return;
        }

        var dy = contentRect.Y;

        foreach (var line in _textLayout.TextLines)
        {
            var xPos = contentRect.X + line.Start;
            foreach (var textRun in line.TextRuns)
            {
                if (textRun is DrawableTextRun drawable)
                {
                    // Only control runs with a control are arranged, but every drawable run
                    // advances x by its width.
                    if (drawable is ControlTextRun { Control: { } runControl })
                    {
                        runControl.Arrange(new Rect(
                            new Point(xPos, dy),
                            new Size(runControl.DesiredSize.Width, line.Height)));
                    }

                    xPos += drawable.Size.Width;
                }
            }

            dy += line.Height;
        }
    }

    /// <summary>
    /// Entering over a hyperlink forwards the event to it and shows a hand cursor.
    /// </summary>
    protected override void OnPointerEntered(PointerEventArgs e)
    {
        base.OnPointerEntered(e);

        var current = GetInlineAtPoint<RichHyperlink>(e.GetPosition(this));
        if (current is null)
        {
            return;
        }
        current.EnterHandler(this, e);
        SetCurrentValue(Avalonia.Input.InputElement.CursorProperty, new Avalonia.Input.Cursor(StandardCursorType.Hand));
    }

    /// <summary>
    /// Moving over a hyperlink forwards the event to it and keeps the hand cursor.
    /// </summary>
    protected override void OnPointerMoved(PointerEventArgs e)
    {
        base.OnPointerMoved(e);

        var current = GetInlineAtPoint<RichHyperlink>(e.GetPosition(this));
        if (current is null)
        {
            return;
        }
        current.MoveHandler(this, e);
        SetCurrentValue(Avalonia.Input.InputElement.CursorProperty, new Avalonia.Input.Cursor(StandardCursorType.Hand));
    }

    /// <summary>
    /// Leaving the paragraph notifies its hyperlinks whether or not the pointer was over one.
    /// </summary>
    protected override void OnPointerExited(PointerEventArgs e)
    {
        base.OnPointerExited(e);

        var collection = Paragraph?.Inlines;
        if (collection is null)
        {
            return;
        }
        HandlePointerExitedInlines(collection, e);
    }

    /// <summary>
    /// Recurses into spans, so nested hyperlinks are notified too, and clears the cursor once for
    /// each hyperlink found.
    /// </summary>
    private void HandlePointerExitedInlines(RichInlineCollection inlines, PointerEventArgs e)
    {
        foreach (var inline in inlines)
        {
            if (inline is RichHyperlink hyperlink)
            {
                hyperlink.LeaveHandler(this, e);
                ClearValue(Avalonia.Input.InputElement.CursorProperty);
            }
            else if (inline is RichSpan span)
            {
                if (span.Inlines is { } childInlines)
                {
                    HandlePointerExitedInlines(childInlines, e);
                }
            }
        }
    }

    /// <summary>
    /// A press on a hyperlink is forwarded and marked handled so it does not also reach the base
    /// handling.
    /// </summary>
    protected override void OnPointerPressed(PointerPressedEventArgs e)
    {
        base.OnPointerPressed(e);

        var current = GetInlineAtPoint<RichHyperlink>(e.GetPosition(this));
        if (current is null)
        {
            return;
        }
        current.PressHandler(this, e);
        e.Handled = true;
    }

    /// <summary>
    /// Releases are forwarded to the hyperlink under the pointer but are not marked handled.
    /// </summary>
    protected override void OnPointerReleased(PointerReleasedEventArgs e)
    {
        base.OnPointerReleased(e);

        var current = GetInlineAtPoint<RichHyperlink>(e.GetPosition(this));
        if (current is null)
        {
            return;
        }
        current.ReleaseHandler(this, e);
    }

    /// <summary>
    /// Creates the <see cref="Media.TextFormatting.TextLayout"/> that represents
    /// the visual state of the element.
    /// </summary>
    /// <param name="availableWidth">Width that is available to the <see cref="Media.TextFormatting.TextLayout"/>.</param>
    /// <returns>The <see cref="Media.TextFormatting.TextLayout"/>.</returns>
    protected virtual TextLayout? CreateTextLayout(double availableWidth)
    {
        // No layout is built for a paragraph that has no document or no node.
        if (Paragraph.TextDocument == null || Paragraph.Node == null)
        {
            return null;
        }

        if (_resolvedTextRunProperties is null)
        {
            _resolvedTextRunProperties = GetTextRunProperties(Paragraph);
        }

        var flowDirection = Paragraph.FlowDirection;
        var textAlignment = Paragraph.TextAlignment;
        var letterSpacing = Paragraph.LetterSpacing;

        // Wrapping is always on and line height comes from the paragraph, so only the width limits
        // each line.
        var paragraphProperties = new GenericTextParagraphProperties(
            flowDirection,
            textAlignment,
            true,
            false,
            _resolvedTextRunProperties!,
            TextWrapping.Wrap,
            Paragraph.LineHeight,
            0,
            letterSpacing);

        // The source is formatted once per invalidation, and AddEmbeddedControl is passed in to
        // receive its controls.
        if (_textSource is null)
        {
            var availableSize = new Size(availableWidth, double.PositiveInfinity);
            _textSource = DocumentTextSourceFormatter.Format(
                Paragraph.TextDocument,
                Paragraph.Node,
                _resolvedTextRunProperties!,
                availableSize,
                AddEmbeddedControl);
        }

        // Height is unbounded, so the paragraph grows to fit all its lines.
        return new TextLayout(
            _textSource,
            paragraphProperties,
            null,
            availableWidth,
            double.PositiveInfinity,
            0);
    }

    /// <summary>
    /// Adds a control reported during formatting as a visual child. A control that is already a
    /// child here is skipped, and one with another visual parent is logged and refused.
    /// </summary>
    private void AddEmbeddedControl(Control control)
    {
        if (VisualChildren.Contains(control))
        {
            return;
        }

        // Guard against hosting the same control in multiple views of a shared document.
        // Avalonia visuals can have only one visual parent, so a second parent attempt is later
        // rejected by VisualChildrenCollection.Validate() as an "invalid visual child". While ideally,
        // double adding should be never allowed, the check is present as a safety guard.
        if (control.GetVisualParent() != null)
        {
            Logger.TryGet(LogEventLevel.Warning, "Visual")?.Log(this,
                "Embedded control {Control} is already hosted by another view; a control can only render in one view of a shared document.",
                control);
            return;
        }

        // The list is created only when the first control arrives.
        _embeddedControls ??= new List<Control>();
        _embeddedControls.Add(control);
        VisualChildren.Add(control);
    }

    /// <summary>
    /// Detaching from the tree removes embedded controls so that they no longer belong to this
    /// node.
    /// </summary>
    internal override void OnDetachedFromTree()
    {
        DisposeEmbeddedControls();
        base.OnDetachedFromTree();
    }

    /// <summary>
    /// Removes cached embedded-control visuals from the visual tree.
    /// </summary>
    private void DisposeEmbeddedControls()
    {
        // Removes only the controls this node added, then empties the list for reuse.
        if (_embeddedControls is not { Count: > 0 })
        {
            return;
        }

        foreach (var control in _embeddedControls)
        {
            VisualChildren.Remove(control);
        }
        _embeddedControls.Clear();
    }

    /// <summary>
    /// Any embedded control forces MeasureContent to rebuild the layout, even at the same width.
    /// </summary>
    private bool HasEmbeddedControls => _embeddedControls?.Count > 0;

    /// <summary>
    /// Returns the nearest element of type T that encloses the character under a point. It walks
    /// from the character's node up to this paragraph's node, so a hyperlink that wraps a span is
    /// still found.
    /// </summary>
    private T? GetInlineAtPoint<T>(Point p) where T : RichInline
    {
        // Points outside the desired size are rejected before any hit test.
        if (p.X < 0 || p.X > DesiredSize.Width || p.Y < 0 || p.Y > DesiredSize.Height)
        {
            return null;
        }

        if (_textLayout is null)
        {
            return null;
        }

        var textDocument = Paragraph.TextDocument;
        var textNode = Paragraph.Node;

        if (textDocument is null || textNode is null)
        {
            return null;
        }

        var localPoint = new Point(
            p.X - BorderThickness.Left - Padding.Left,
            p.Y - BorderThickness.Top - Padding.Top);

        var hit = _textLayout.HitTestPoint(localPoint);
        var index = hit.TextPosition;

        // Positions at or past the content end are not characters, so they give no inline.
        if (index < 0 || index >= ContentLength)
        {
            return null;
        }

        var documentIndex = textNode.StartOffset + index;

        var node = textDocument.GetNodeFromCharacterIndex(textNode, documentIndex);

        // The walk stops at the paragraph's node and never checks the paragraph or its ancestors.
        while (node != null && node != textNode)
        {
            if (node.Element is T inline)
            {
                return inline;
            }

            node = node.Parent;
        }

        return null;
    }
}
