namespace QuaneniaSoftware.Internal;

/// <summary>
/// The drag processor of a splitter: it follows the pointer from the press, limits the move to what the elements on either side
/// allow, and applies the move as it goes.
/// </summary>
internal abstract class DragTargetAdorner
{
	private readonly IDockHostOrientedElement splitter;
	private Point startPoint;

	/// <summary>Initializes a new instance of the <see cref="DragTargetAdorner"/> class.</summary>
	protected DragTargetAdorner(IDockHostOrientedElement splitter, bool animateOpacity, bool animateScale)
	{
		// The fade and scale flags ask for drag animations that no splitter here plays, so they are not kept.
		this.splitter = splitter ?? throw new ArgumentNullException(nameof(splitter));
	}

	/// <summary>Gets whether popups are hosted in the window rather than in popup windows of their own.</summary>
	protected bool UseHostedPopups => (splitter as Visual) is { } visual && TopLevel.GetTopLevel(visual) is not PopupRoot;

	/// <summary>Gets the splitter.</summary>
	protected IDockHostOrientedElement GetSplitter() => splitter;

	/// <summary>Gets the element the drag is measured in.</summary>
	public virtual Control GetDragArea() => (splitter as Visual)?.GetVisualParent() as Control ?? (Control)splitter;

	/// <summary>Gets the element pointer positions are taken relative to.</summary>
	public Visual? GetParent() => GetDragArea();

	/// <summary>Applies a move of the splitter.</summary>
	protected abstract void ApplyDelta(double delta);

	/// <summary>Gets how far the splitter may move back.</summary>
	protected abstract double GetMaxBackwardDelta();

	/// <summary>Gets how far the splitter may move forward.</summary>
	protected abstract double GetMaxForwardDelta();

	/// <summary>Starts the drag at a point.</summary>
	public void Start(Point point)
	{
		startPoint = point;
		splitter.IsHighlighted = true;
	}

	/// <summary>Moves the splitter with the pointer.</summary>
	public void Update(Point point) => splitter.TranslationOffset = GetDelta(point);

	/// <summary>Ends the drag at a point and applies the move.</summary>
	public void End(Point point)
	{
		splitter.IsHighlighted = false;
		splitter.TranslationOffset = 0;
		var delta = GetDelta(point);
		if (delta != 0)
			ApplyDelta(delta);
	}

	/// <summary>Gets the move from the start along the splitter's axis, limited to the allowed range.</summary>
	private double GetDelta(Point point)
	{
		var delta = splitter.Orientation == Orientation.Horizontal ? point.X - startPoint.X : point.Y - startPoint.Y;
		return Math.Max(-GetMaxBackwardDelta(), Math.Min(GetMaxForwardDelta(), delta));
	}
}
