/*
 * Supplies a text view that picks its adorner layer and caret from named template parts, and the
 * caret itself. The caret is an ITextViewComponent: attaching to a host subscribes to
 * SelectionChanged and starts a blink timer whose ticks flip visibility and redraw, and detaching
 * undoes both. Render draws a one-pixel-wide bar at the caret position only while the selection is
 * empty, so a non-empty selection shows no caret. The text view is reached through the host, as
 * either an ITextViewHost or an ITextEditorHost.
 */
using System;
using Avalonia.Controls.Documents.Primitives.Adorners;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using Avalonia.Threading;
using LogicalDirection = Avalonia.Controls.Documents.TextModel.LogicalDirection;

namespace Avalonia.Controls.Documents.Primitives;

/// <summary>
/// A text view with a caret and an adorner layer (selection highlight, block adorners), taken
/// from its template.
/// </summary>
[TemplatePart("PART_AdornerLayer", typeof(BlockAdornerLayer))]
[TemplatePart("PART_Caret", typeof(CaretElement))]
public class InteractiveTextView : TextViewBase
{
    public BlockAdornerLayer? AdornerLayer { get; private set; }

    public CaretElement? CaretElement { get; private set; }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);
        // Find returns null when the template has no element of that name and type, which leaves
        // the property null.
        AdornerLayer = e.NameScope.Find<BlockAdornerLayer>("PART_AdornerLayer");
        CaretElement = e.NameScope.Find<CaretElement>("PART_Caret");
    }
}

/// <summary>
/// The blinking caret of an interactive text host, drawn at the selection's caret position.
/// </summary>
public class CaretElement : Control, ITextViewComponent
{
    public static readonly StyledProperty<IBrush?> CaretBrushProperty =
        AvaloniaProperty.Register<CaretElement, IBrush?>(nameof(CaretBrush), Brushes.Black);

    /// <summary>
    /// Each tick flips visibility, so one full on-and-off cycle takes one second.
    /// </summary>
    private readonly DispatcherTimer _blink = new() { Interval = TimeSpan.FromMilliseconds(500) };
    private IInteractiveTextHost? _host;
    private bool _visible = true;

    public CaretElement()
    {
        IsHitTestVisible = false;
        _blink.Tick += (_, _) =>
        {
            _visible = !_visible;
            InvalidateVisual();
        };
    }

    public IBrush? CaretBrush
    {
        get => GetValue(CaretBrushProperty);
        set => SetValue(CaretBrushProperty, value);
    }

    /// <summary>
    /// True between OnAttach and OnDetach, since only those two set _host.
    /// </summary>
    public bool IsAttached => _host != null;

    void ITextViewComponent.OnAttach(IInteractiveTextHost host)
    {
        _host = host;
        host.SelectionChanged += OnSelectionChanged;
        _blink.Start();
        InvalidateVisual();
    }

    /// <summary>
    /// Clearing _host makes Render return early, so the redraw requested below removes the caret
    /// from the screen.
    /// </summary>
    void ITextViewComponent.OnDetach()
    {
        if (_host != null)
        {
            _host.SelectionChanged -= OnSelectionChanged;
        }

        _host = null;
        _blink.Stop();
        InvalidateVisual();
    }

    private void OnSelectionChanged(object? sender, EventArgs e)
    {
        // Forces the caret on after every selection change so it is seen at once; the timer is not
        // restarted, so the next flip can come sooner than a full interval.
        _visible = true;
        InvalidateVisual();
    }

    public override void Render(DrawingContext context)
    {
        // The property pattern passes only an empty (collapsed) selection; a range selection, a
        // hidden blink phase, a disabled control or a null brush draws nothing.
        if (!IsEnabled || !_visible || _host?.Selection is not { IsEmpty: true } selection || CaretBrush is not { } brush)
        {
            return;
        }

        // ITextViewHost is tried first; the view must also be a Visual so its rectangle can be
        // translated into this element's coordinates.
        ITextView? view = (_host as ITextViewHost)?.TextView ?? (_host as ITextEditorHost)?.TextView;
        if (view is not Visual visual)
        {
            return;
        }

        Rect rect = view.GetRectangleFromTextPosition(selection.CaretPosition, selection.CaretPosition.LogicalDirection);
        if (visual.TranslatePoint(rect.TopLeft, this) is { } topLeft)
        {
            // The height is at least 1, so a caret rectangle of height 0 still draws as a 1 by 1
            // dot.
            context.FillRectangle(brush, new Rect(topLeft.X, topLeft.Y, 1, Math.Max(1, rect.Height)));
        }
    }
}
