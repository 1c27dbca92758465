namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides event data for the <see cref="KeyTipService.KeyTipOpeningEvent"/> routed event.
/// </summary>
public class KeyTipOpeningEventArgs : RoutedEventArgs
{
	private double horizontalOffset;
	private InputElement? placementTarget;
	private double verticalOffset;

	/// <summary>
	/// The tip defaults to being centred horizontally on the target and vertically on its bottom
	/// edge, with zero offsets, unless a handler changes these values.
	/// </summary>
	private KeyTipHorizontalAlignment horizontalAlignment = KeyTipHorizontalAlignment.KeyTipCenterAtTargetCenter;
	/// <summary>
	/// Tips are shown by default. A handler sets this to false to hide one for this opening.
	/// </summary>
	private bool isVisible = true;
	private KeyTipVerticalAlignment verticalAlignment = KeyTipVerticalAlignment.KeyTipCenterAtTargetBottom;

	/// <summary>
	/// Initializes a new instance of the <see cref="KeyTipOpeningEventArgs"/> class.
	/// </summary>
	public KeyTipOpeningEventArgs()
	{
		// Preset for the same reason as the invoked args, so the instance routes as
		// KeyTipOpeningEvent.
		RoutedEvent = KeyTipService.KeyTipOpeningEvent;
	}

	/// <summary>
	/// Gets or sets the horizontal alignment of the <see cref="KeyTip"/>.
	/// </summary>
	public KeyTipHorizontalAlignment HorizontalAlignment
	{
		get => horizontalAlignment;
		set => horizontalAlignment = value;
	}

	/// <summary>
	/// Gets or sets the horizontal offset of the <see cref="KeyTip"/>.
	/// </summary>
	public double HorizontalOffset
	{
		get => horizontalOffset;
		set => horizontalOffset = value;
	}

	/// <summary>
	/// Gets or sets a value indicating whether the <see cref="KeyTip"/> is visible.
	/// </summary>
	public bool IsVisible
	{
		get => isVisible;
		set => isVisible = value;
	}

	/// <summary>
	/// Gets or sets the placement relative target of the <see cref="KeyTip"/>.
	/// </summary>
	public InputElement? PlacementTarget
	{
		get => placementTarget;
		set => placementTarget = value;
	}

	/// <summary>
	/// Gets or sets the vertical alignment of the <see cref="KeyTip"/>.
	/// </summary>
	public KeyTipVerticalAlignment VerticalAlignment
	{
		get => verticalAlignment;
		set => verticalAlignment = value;
	}

	/// <summary>
	/// Gets or sets the vertical offset of the <see cref="KeyTip"/>.
	/// </summary>
	public double VerticalOffset
	{
		get => verticalOffset;
		set => verticalOffset = value;
	}
}
