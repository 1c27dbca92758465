namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Identifies the horizontal alignment of a KeyTip relative to its target element.
/// </summary>
public enum KeyTipHorizontalAlignment
{
	/// <summary>
	/// Left edge of KeyTip at left edge of target.
	/// </summary>
	KeyTipLeftAtTargetLeft,

	/// <summary>
	/// Left edge of KeyTip at center of target.
	/// </summary>
	KeyTipLeftAtTargetCenter,

	/// <summary>
	/// Left edge of KeyTip at right edge of target.
	/// </summary>
	KeyTipLeftAtTargetRight,

	/// <summary>
	/// Center of KeyTip at left edge of target.
	/// </summary>
	KeyTipCenterAtTargetLeft,

	/// <summary>
	/// Center of KeyTip at center of target.
	/// </summary>
	KeyTipCenterAtTargetCenter,

	/// <summary>
	/// Center of KeyTip at right edge of target.
	/// </summary>
	KeyTipCenterAtTargetRight,

	/// <summary>
	/// Right edge of KeyTip at left edge of target.
	/// </summary>
	KeyTipRightAtTargetLeft,

	/// <summary>
	/// Right edge of KeyTip at center of target.
	/// </summary>
	KeyTipRightAtTargetCenter,

	/// <summary>
	/// Right edge of KeyTip at right edge of target.
	/// </summary>
	KeyTipRightAtTargetRight,
}

/// <summary>
/// Identifies the vertical alignment of a KeyTip relative to its target element.
/// </summary>
public enum KeyTipVerticalAlignment
{
	/// <summary>
	/// Top edge of KeyTip at top edge of target.
	/// </summary>
	KeyTipTopAtTargetTop,

	/// <summary>
	/// Top edge of KeyTip at center of target.
	/// </summary>
	KeyTipTopAtTargetCenter,

	/// <summary>
	/// Top edge of KeyTip at bottom edge of target.
	/// </summary>
	KeyTipTopAtTargetBottom,

	/// <summary>
	/// Center of KeyTip at top edge of target.
	/// </summary>
	KeyTipCenterAtTargetTop,

	/// <summary>
	/// Center of KeyTip at center of target.
	/// </summary>
	KeyTipCenterAtTargetCenter,

	/// <summary>
	/// Center of KeyTip at bottom edge of target.
	/// </summary>
	KeyTipCenterAtTargetBottom,

	/// <summary>
	/// Bottom edge of KeyTip at top edge of target.
	/// </summary>
	KeyTipBottomAtTargetTop,

	/// <summary>
	/// Bottom edge of KeyTip at center of target.
	/// </summary>
	KeyTipBottomAtTargetCenter,

	/// <summary>
	/// Bottom edge of KeyTip at bottom edge of target.
	/// </summary>
	KeyTipBottomAtTargetBottom,
}
