namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

/// <summary>
/// Specifies the effects used when a dock guide or preview is shown or hidden.
/// </summary>
[Flags]
public enum AnimationEffects
{
	/// <summary>No animation.</summary>
	None = 0,
	/// <summary>The opacity fades.</summary>
	Opacity = 1,
	/// <summary>The element scales.</summary>
	Scale = 2,
}
