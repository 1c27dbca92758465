namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Specifies the rendering approach used to animate a <see cref="BorderBeam"/>.
/// </summary>
public enum BorderBeamMode
{
	/// <summary>
	/// Creates a bright, comet-like segment that travels around the border with a tapering trail.
	/// Combine with <see cref="BorderTrailMode.Uniform"/> trails for a spawning/orbiting effect.
	/// </summary>
	Sling,

	/// <summary>
	/// Spawns fading copies of the beam at evenly spaced angles, creating a full-coverage uniform border glow.
	/// </summary>
	Uniform,

	/// <summary>
	/// Static full-coverage uniform glow that fades in and out over the cycle period.
	/// Optimized for use inside tight containers like lists or individual item rows.
	/// </summary>
	Pulse,
}
