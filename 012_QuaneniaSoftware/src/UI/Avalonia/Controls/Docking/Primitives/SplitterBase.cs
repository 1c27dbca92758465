using QuaneniaSoftware;
using QuaneniaSoftware.Internal;
using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// Represents a base class for a splitter control.
/// </summary>
public abstract class SplitterBase : TemplatedControl, IOrientedElement
{
	// The active split drag processor
	private DragTargetAdorner? splitDragProcessor = null;

	// The offset of the splitter from its target position
	private double hitTestOffset;

	// The rendered size of the splitter (width or height depending on the orientation)
	private double elementMeasureSize;

	// The pointer being used to resize
	private IPointer? pointer;

	// The last point where the pointer was moved
	private Point pointerMovedPoint;

	/// <summary>
	/// Identifies the <see cref="HighlightBrush"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<IBrush?> HighlightBrushProperty =
		AvaloniaProperty.Register<SplitterBase, IBrush?>(
			nameof(HighlightBrush),
			null,
			false,
			BindingMode.OneWay,
			null,
			null);

	/// <summary>
	/// Identifies the <see cref="IsHighlighted"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsHighlightedProperty =
		AvaloniaProperty.Register<SplitterBase, bool>(
			nameof(IsHighlighted),
			false,
			false,
			BindingMode.OneWay,
			null,
			null);

	/// <summary>
	/// Identifies the <see cref="Orientation"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<Orientation> OrientationProperty =
		AvaloniaProperty.Register<SplitterBase, Orientation>(
			nameof(Orientation),
			Orientation.Horizontal,
			false,
			BindingMode.OneWay,
			null,
			null);

	// Whether the render size is applied as a translation
	private bool animateTargetTranslation = true;

	/// <summary>
	/// Initializes static members of the <see cref="SplitterBase"/> class.
	/// </summary>
	static SplitterBase()
	{
		// Reassigns the cursor whenever Orientation changes, so the resize cursor always matches
		// the drag axis.
		global::Avalonia.AvaloniaObjectExtensions.AddClassHandler<SplitterBase>(
			OrientationProperty.Changed,
			static (x, _) => x.UpdateCursor());
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SplitterBase"/> class.
	/// </summary>
	protected SplitterBase()
	{
		// The class handler only fires on a change, so the default horizontal orientation needs
		// its cursor set here.
		UpdateCursor();
	}

	// Whether the render size is applied as a translation
	internal bool GetAnimateTargetTranslation() => animateTargetTranslation;

	// Sets whether the render size is applied as a translation
	internal void SetAnimateTargetTranslation(bool value) => animateTargetTranslation = value;

	// The bounds of the splitter
	internal Rect GetBounds()
	{
		var size = Bounds.Size;

		// A vertical splitter is offset along Y and a horizontal one along X; the size is always
		// the current Bounds size.
		if (Orientation != Orientation.Horizontal)
		{
			return new Rect(new Point(0, GetElementOffset()), size);
		}

		return new Rect(new Point(GetElementOffset(), 0), size);
	}

	// The offset of the splitter from its canonical position
	internal double GetElementOffset() => hitTestOffset;

	// Sets the offset of the splitter from its canonical position
	internal void SetElementOffset(double offset) => hitTestOffset = offset;

	// The size of the splitter as it is rendered (width or height depending on the orientation)
	internal double GetElementRenderSize() => elementMeasureSize;

	// Sets the size of the splitter as it is rendered (width or height depending on the orientation)
	internal void SetElementRenderSize(double size)
	{
		elementMeasureSize = size;

		// Reuses an existing TranslateTransform and only replaces another kind of transform, so
		// repeated calls do not allocate.
		if (RenderTransform is not TranslateTransform transform)
		{
			transform = new TranslateTransform();
			RenderTransform = transform;
		}

		// With translation turned off the stored size is kept but the splitter is drawn at its
		// laid-out position, e.g. size 40 gives X=0 instead of X=40.
		var v = (animateTargetTranslation ? size : 0);
		// Only the axis matching the orientation moves; the other is reset to zero in case the
		// orientation changed since the last call.
		if (Orientation == Orientation.Horizontal)
		{
			transform.X = v;
			transform.Y = 0;
		}
		else
		{
			transform.X = 0;
			transform.Y = v;
		}
	}

	/// <summary>
	/// Gets or sets the highlight brush.
	/// </summary>
	/// <value>The highlight brush.</value>
	public IBrush? HighlightBrush
	{
		get => GetValue<IBrush?>(HighlightBrushProperty);
		set => SetValue(HighlightBrushProperty, value);
	}

	/// <summary>
	/// Gets or sets whether the splitter is highlighted.
	/// </summary>
	/// <value><see langword="true"/> if the splitter is highlighted; otherwise, <see langword="false"/>.</value>
	public bool IsHighlighted
	{
		get => GetValue(IsHighlightedProperty);
		set => SetValue(IsHighlightedProperty, value);
	}

	/// <summary>
	/// Gets or sets the orientation of the splitter.
	/// </summary>
	/// <value>The orientation of the splitter.</value>
	public Orientation Orientation
	{
		get => GetValue(OrientationProperty);
		set => SetValue(OrientationProperty, value);
	}

	// Creates a split drag processor
	internal abstract DragTargetAdorner? CreateSplitDragProcessor();

	/// <summary>
	/// Updates the cursor depending on the orientation.
	/// </summary>
	private void UpdateCursor() => Cursor = new Cursor(this.GetOrientedValue(StandardCursorType.SizeWestEast, StandardCursorType.SizeNorthSouth));

	/// <inheritdoc/>
	protected override void OnPointerCaptureLost(PointerCaptureLostEventArgs e)
	{
		// Losing capture, for example to another control, still ends the drag at the last moved
		// point so the processor is never left half-open.
		this.splitDragProcessor?.End(pointerMovedPoint);
		this.splitDragProcessor = null;

		base.OnPointerCaptureLost(e);
	}

	/// <inheritdoc/>
	protected override void OnPointerMoved(PointerEventArgs e)
	{
		if (this.splitDragProcessor is not null)
		{
			var parent = this.splitDragProcessor.GetParent();
			// Positions are taken relative to the processor's parent, the same space used by Start
			// and End.
			pointerMovedPoint = e.GetPosition(parent!);

			this.splitDragProcessor.Update(pointerMovedPoint);
		}

		base.OnPointerMoved(e);
	}

	/// <inheritdoc/>
	protected override void OnPointerPressed(PointerPressedEventArgs e)
	{
		// A press already handled elsewhere, or arriving while a drag is active, never starts a
		// second drag.
		if (!e.Handled
			&& this.splitDragProcessor is null)
		{
			var splitBoundsConstraintManager = this.CreateSplitDragProcessor();
			if (splitBoundsConstraintManager is not null)
			{
				// Marked handled only when a processor exists, so a splitter that cannot drag lets
				// the press bubble on.
				e.Handled = true;

				// Capture the pointer device to make sure we continue to receive PointerReleased events
				//   even when the pointer is outside of the viewport
				pointer = e.Pointer;
				pointer.Capture(this);

				this.splitDragProcessor = splitBoundsConstraintManager;
				this.splitDragProcessor.Start(e.GetPosition(this.splitDragProcessor.GetParent()!));
			}
		}

		base.OnPointerPressed(e);
	}

	/// <inheritdoc/>
	protected override void OnPointerReleased(PointerReleasedEventArgs e)
	{
		if (this.splitDragProcessor is not null)
		{
			e.Handled = true;
			// The drag processor is cleared before capture is released; the capture-lost handler
			// then finds it null and does not end the drag twice.
			this.splitDragProcessor.End(e.GetPosition(this.splitDragProcessor.GetParent()!));
			this.splitDragProcessor = null;

			pointer?.Capture(null);
			pointer = null;
		}

		base.OnPointerReleased(e);
	}
}
