/*
 * Two routed event argument types carry layout results for an auto-hide popup panel. One holds
 * whether space was available after arranging. The other holds whether positioning was constrained
 * on each axis, plus the original and new pixel positions. Each value is a plain field with a
 * getter and a setter, and it keeps its default (false or null) until something sets it.
 */
using global::Avalonia;
using global::Avalonia.Interactivity;

namespace QuaneniaSoftware.Internal {
internal class AutoHidePopupPanelArrangedEventArgs : RoutedEventArgs {
	private bool hasAvailableSpace;

	/// <summary>
	/// The internal constructor means only code in this assembly can create these args;
	/// hasAvailableSpace starts false.
	/// </summary>
	internal AutoHidePopupPanelArrangedEventArgs() {
	}

	public bool GetHasAvailableSpace() {
		return this.hasAvailableSpace;
	}

	internal void SetHasAvailableSpace(bool value) {
		this.hasAvailableSpace = value;
	}
}

internal class AutoHidePopupPanelPositionedEventArgs : RoutedEventArgs {
	private bool isHorizontallyConstrained;
	private bool isVerticallyConstrained;
	/// <summary>
	/// A null position means none has been recorded; both positions stay null until their setters
	/// run.
	/// </summary>
	private PixelPoint? originalPosition;
	private PixelPoint? newPosition;

	internal AutoHidePopupPanelPositionedEventArgs() {
	}

	public bool GetIsHorizontallyConstrained() {
		return this.isHorizontallyConstrained;
	}

	public void SetIsHorizontallyConstrained(bool value) {
		this.isHorizontallyConstrained = value;
	}

	public bool GetIsVerticallyConstrained() {
		return this.isVerticallyConstrained;
	}

	public void SetIsVerticallyConstrained(bool value) {
		this.isVerticallyConstrained = value;
	}

	public PixelPoint? GetOriginalPosition() {
		return this.originalPosition;
	}

	public void SetOriginalPosition(PixelPoint? value) {
		this.originalPosition = value;
	}

	public PixelPoint? GetNewPosition() {
		return this.newPosition;
	}

	public void SetNewPosition(PixelPoint? value) {
		this.newPosition = value;
	}
}
}
