using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;

/// <summary>
/// Provides an automation peer implementation for the <see cref="RangeSlider"/> control.
/// </summary>
public class RangeSliderAutomationPeer : ControlAutomationPeer, IRangeValueProvider {
	#region Constructors/Destructors

	/// <summary>
	/// Initializes a new instance of the <see cref="RangeSliderAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning control.</param>
	public RangeSliderAutomationPeer(RangeSlider owner) : base(owner) {
	}
	#endregion

	#region Private Properties

	private RangeSlider Owner => (RangeSlider)base.Owner;

	#endregion

	#region ControlAutomationPeer

	/// <inheritdoc />
	protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Slider;

	/// <inheritdoc />
	protected override string GetClassNameCore() => Owner.GetType().Name;

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore() => "range slider";

	#endregion

	#region IRangeValueProvider

	bool IRangeValueProvider.IsReadOnly => false;

	/// <summary>
	/// Through the one-value interface, the slider reports and sets the range end, with the start
	/// left as it is.
	/// </summary>
	double IRangeValueProvider.Value => Owner.RangeEnd;

	void IRangeValueProvider.SetValue(double value) => Owner.RangeEnd = value;

	/// <inheritdoc />
	public double LargeChange => Owner.LargeChange;
	
	/// <inheritdoc />
	public double Maximum => Owner.Maximum;
	
	/// <inheritdoc />
	public double Minimum => Owner.Minimum;

	/// <inheritdoc />
	public double RangeEnd => Owner.RangeEnd;

	/// <inheritdoc />
	public double RangeStart => Owner.RangeStart;

	/// <inheritdoc />
	public double SmallChange => Owner.SmallChange;

	/// <inheritdoc />
	public void SetRange(double rangeStart, double rangeEnd) {
		// The start is set before the end, and any checks on the slider's setters take them in
		// that order, so a new range lying wholly past the old end may be handled differently than
		// one set end first.
		Owner.RangeStart = rangeStart;
		Owner.RangeEnd = rangeEnd;
	}

	#endregion
}
