namespace QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Layout;
using QuaneniaSoftware.UI.Avalonia.Media;

/// <summary>
/// Provides a surface that supports the <see cref="BorderBeam"/> feature.
/// </summary>
internal sealed class BorderBeamSurface : Border
{
	private Control? hostedChild;

	/// <summary>
	/// Measurement and arrangement of the single hosted child, inset by padding and border
	/// thickness, are left to LayoutHelper so both passes apply the same insets.
	/// </summary>
	protected override Size ArrangeOverride(Size finalSize)
	{
		return LayoutHelper.ArrangeChild(this.HostedChild, finalSize, this.Padding, this.BorderThickness);
	}

	/// <summary>
	/// Gets or sets the hosted content child control.
	/// </summary>
	public Control? HostedChild
	{
		get => hostedChild;
		set
		{
			// Assigning the same child again returns early, so it is never removed and re-added to
			// the visual tree.
			if (hostedChild == value)
				return;
			// The old child must leave VisualChildren before the new one is added, or both would
			// stay attached.
			if (hostedChild is not null)
				this.VisualChildren.Remove(hostedChild);

			hostedChild = value;

			if (hostedChild is not null)
				this.VisualChildren.Add(hostedChild);

			// A new or removed child changes the desired size, so measuring has to run again.
			this.InvalidateMeasure();
		}
	}

	protected override Size MeasureOverride(Size availableSize)
	{
		return LayoutHelper.MeasureChild(this.HostedChild, availableSize, this.Padding, this.BorderThickness);
	}
}
