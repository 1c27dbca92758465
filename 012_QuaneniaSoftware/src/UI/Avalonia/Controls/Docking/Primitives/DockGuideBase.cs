namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

using Automation.Peers;
using Internal;
using QuaneniaSoftware.Internal;

/// <summary>
/// Represents the base class for <see cref="DockGuide"/> elements.
/// </summary>
public abstract class DockGuideBase : ContentControl {
	// Fields
	/// <summary>
	/// Identifies the <see cref="IsSelected"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsSelectedProperty = AvaloniaProperty.Register<DockGuideBase, bool>(nameof(IsSelected), false);
	private IDockTarget? target;

	// Properties
	/// <summary>
	/// Gets whether the guide is an inner guide.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if the guide is an inner guide; if the guide is an outer guide, <see langword="false"/>.
	/// </value>
	public abstract bool IsInner { get; }

	/// <summary>
	/// Gets the guide side.
	/// </summary>
	/// <value>
	/// A <see cref="Dock"/> specifying the side associated with the guide.
	/// </value>
	public abstract Dock? Side { get; }

	/// <summary>
	/// Gets or sets whether the drop target represented by the guide is active.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if the guide's target is active; otherwise, <see langword="false"/>.
	/// </value>
	public bool IsSelected {
		get => GetValue(IsSelectedProperty);
		set => SetValue(IsSelectedProperty, value);
	}

	/// <summary>
	/// Returns a guide item that contains the specified point.
	/// </summary>
	/// <param name="p">The point to evaluate.</param>
	/// <returns>
	/// A <see cref="DockGuideTarget"/> that contains the specified point.
	/// </returns>
	internal DockGuideTarget? HitTest(Point p) {
		var size = Bounds.Size;

		// A null target, or one lacking the internal interface, never produces a hit, whatever the
		// point.
		if (Target is IDockHostControl t) {
			// The rectangle starts at the origin, so p must be relative to this guide, not its
			// parent; a 30x30 guide accepts (10,20) but not (40,5).
			if (new Rect(new Point(), size).Contains(p)) {
				// Side is null for the center guide, so its item carries no side.
				return new DockGuideTarget(this, t, Side);
			}
		}

		return null;
	}

	/// <summary>
	/// Creates the <see cref="AutomationPeer"/> for this instance.
	/// </summary>
	/// <returns>The automation peer for this instance.</returns>
	protected override AutomationPeer OnCreateAutomationPeer() => new DockGuideBaseAutomationPeer(this);

	// Properties
	/// <summary>
	/// Gets the target.
	/// </summary>
	/// <value>
	/// The target.
	/// </value>
	public IDockTarget? Target {
		get => target;
		// Only this assembly assigns the target; until then HitTest returns null.
		internal set => target = value;
	}
}
