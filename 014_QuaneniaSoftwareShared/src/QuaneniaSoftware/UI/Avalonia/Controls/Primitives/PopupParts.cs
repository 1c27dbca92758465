namespace QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

/// <summary>
/// A control whose size the user changes by dragging.
/// </summary>
public interface IDragResizableControl {

	/// <summary>Changes the size by the dragged distances.</summary>
	void ApplyDragResizeDelta(double horizontalDelta, double verticalDelta);
}

/// <summary>
/// Hosts a popup's content, keeps it at least as wide as requested and passes drag resizing to the resizable control inside.
/// </summary>
public class ResizablePopupContentHost : ContentControl {

	/// <summary>Identifies the <see cref="RequestedMinWidth"/> property.</summary>
	public static readonly StyledProperty<double> RequestedMinWidthProperty =
		AvaloniaProperty.Register<ResizablePopupContentHost, double>(nameof(RequestedMinWidth));

	static ResizablePopupContentHost() {
		AffectsMeasure<ResizablePopupContentHost>(RequestedMinWidthProperty);
	}

	/// <summary>Gets or sets the width the content is kept at least at.</summary>
	public double RequestedMinWidth {
		get => this.GetValue(RequestedMinWidthProperty);
		set => this.SetValue(RequestedMinWidthProperty, value);
	}

	/// <summary>Gets or sets the control that drag resizing changes.</summary>
	public IDragResizableControl? DragResizableControl { get; set; }

	/// <inheritdoc/>
	protected override Size MeasureOverride(Size availableSize) {
		var size = base.MeasureOverride(availableSize);
		return new Size(Math.Max(size.Width, this.RequestedMinWidth), size.Height);
	}
}

/// <summary>
/// The container of a group of items, with the group's name as header.
/// </summary>
public class GroupItem : HeaderedItemsControl {
}

/// <summary>
/// A control that draws part of its owner's content.
/// </summary>
public interface IRenderingControl {

	/// <summary>Draws the content.</summary>
	void Render(DrawingContext context);
}

/// <summary>
/// A text box embedded in another control; it reports when text input has been handled.
/// </summary>
public class EmbeddedTextBox : TextBox {

	/// <summary>Occurs after text input has been handled.</summary>
	public event EventHandler<RoutedEventArgs>? PostTextInput;

	/// <inheritdoc/>
	protected override void OnTextInput(TextInputEventArgs e) {
		base.OnTextInput(e);
		this.PostTextInput?.Invoke(this, new RoutedEventArgs());
	}
}

/// <summary>
/// Where an adornment sits horizontally on the element it adorns.
/// </summary>
public enum AdornmentHorizontalAlignment {
	Center,
	CenterLeft,
	CenterRight,
	LeftCenter,
	LeftEdge,
	LeftExterior,
	RightCenter,
	RightEdge,
	RightExterior,
	RightOutside = RightExterior,
}

/// <summary>
/// Where an adornment sits vertically on the element it adorns.
/// </summary>
public enum AdornmentVerticalAlignment {
	Center,
	CenterTop,
	CenterBottom,
	TopCenter,
	TopEdge,
	TopExterior,
	BottomCenter,
	BottomEdge,
	BottomExterior,
	TopOutside = TopExterior,
}
