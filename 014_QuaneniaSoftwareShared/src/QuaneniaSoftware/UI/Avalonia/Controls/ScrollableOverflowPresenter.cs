using QuaneniaSoftware.Extensions;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Hosts one child and, when the child is wider than the presenter, clips it and scrolls it horizontally with the pointer wheel.
/// </summary>
public class ScrollableOverflowPresenter : Decorator {

	/// <summary>Identifies the <see cref="IsOverflowed"/> property.</summary>
	public static readonly StyledProperty<bool> IsOverflowedProperty =
		AvaloniaProperty.Register<ScrollableOverflowPresenter, bool>(nameof(IsOverflowed));

	private const double WheelStep = 48;

	private double childExtent;
	private double scrollOffset;

	/// <summary>Initializes a new instance of the <see cref="ScrollableOverflowPresenter"/> class.</summary>
	public ScrollableOverflowPresenter() {
		this.ClipToBounds = true;
	}

	/// <summary>Occurs when the scroll offset changes.</summary>
	public event EventHandler<RoutedEventArgs>? ScrollOffsetChanged;

	/// <summary>Gets or sets the width the child needs; the child's panel reports it while it measures.</summary>
	public double ChildExtent {
		get => this.childExtent;
		set {
			if (this.childExtent.IsCloseTo(value))
				return;
			this.childExtent = value;
			this.InvalidateArrange();
		}
	}

	/// <summary>Gets whether the child is wider than the presenter.</summary>
	public bool IsOverflowed {
		get => this.GetValue(IsOverflowedProperty);
		private set => this.SetValue(IsOverflowedProperty, value);
	}

	/// <summary>Returns whether the control is not scrolled out of view by the presenter it lies in (or lies in none).</summary>
	public static bool IsDescendantVisibleWithin(Control control) {
		var presenter = control.FindAncestorOfType<ScrollableOverflowPresenter>();
		if (presenter is null)
			return true;
		var bounds = control.TransformToVisual(presenter) is { } transform ? new Rect(control.Bounds.Size).TransformToAABB(transform) : default;
		return bounds.Intersects(new Rect(presenter.Bounds.Size));
	}

	/// <inheritdoc/>
	protected override Size MeasureOverride(Size availableSize) {
		if (this.Child is not { } child)
			return default;
		child.Measure(new Size(double.PositiveInfinity, availableSize.Height));
		return new Size(Math.Min(child.DesiredSize.Width, availableSize.Width), child.DesiredSize.Height);
	}

	/// <inheritdoc/>
	protected override Size ArrangeOverride(Size finalSize) {
		if (this.Child is not { } child)
			return finalSize;
		var extent = Math.Max(this.childExtent, child.DesiredSize.Width);
		this.IsOverflowed = extent.IsGreaterThan(finalSize.Width);
		this.SetScrollOffset(this.scrollOffset, extent, finalSize.Width);
		child.Arrange(new Rect(-this.scrollOffset, 0, Math.Max(extent, finalSize.Width), finalSize.Height));
		return finalSize;
	}

	/// <inheritdoc/>
	protected override void OnPointerWheelChanged(PointerWheelEventArgs e) {
		base.OnPointerWheelChanged(e);
		if (e.Handled || !this.IsOverflowed || this.Child is not { } child)
			return;
		var delta = e.Delta.X != 0 ? e.Delta.X : e.Delta.Y;
		var extent = Math.Max(this.childExtent, child.DesiredSize.Width);
		if (this.SetScrollOffset(this.scrollOffset - (delta * WheelStep), extent, this.Bounds.Width)) {
			this.InvalidateArrange();
			e.Handled = true;
		}
	}

	private bool SetScrollOffset(double offset, double extent, double viewport) {
		offset = offset.ClampToRange(0, Math.Max(0, extent - viewport));
		if (offset.IsCloseTo(this.scrollOffset))
			return false;
		this.scrollOffset = offset;
		this.ScrollOffsetChanged?.Invoke(this, new RoutedEventArgs());
		return true;
	}
}
