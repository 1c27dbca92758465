using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;
using Avalonia.Controls;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;

/// <summary>
/// Provides an automation peer implementation for the <see cref="RangeSliderThumb"/> control.
/// </summary>
public class RangeSliderThumbAutomationPeer : ControlAutomationPeer, IRangeValueProvider {
	private RangeSlider? ownerRangeSlider;

	/// <summary>
	/// Initializes a new instance of the <see cref="RangeSliderThumbAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning control.</param>
	public RangeSliderThumbAutomationPeer(RangeSliderThumb owner) : base(owner) {
	}

	private RangeSliderThumb Owner => (RangeSliderThumb)base.Owner;

	/// <summary>
	/// The ancestor is looked up on first use and then kept; a miss gives null, and a later call
	/// searches again.
	/// </summary>
	private RangeSlider? OwnerRangeSlider => ownerRangeSlider ??= Owner.FindAncestorOfType<RangeSlider>();

	/// <inheritdoc />
	protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Thumb;

	/// <inheritdoc />
	protected override string GetClassNameCore() => Owner.GetType().Name;

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore() => "range slider thumb";

	/// <inheritdoc />
	protected override bool IsContentElementCore() => false;

	/// <inheritdoc />
	public bool IsReadOnly => false;

	/// <inheritdoc />
	public double LargeChange => OwnerRangeSlider?.LargeChange ?? double.NaN;

	/// <inheritdoc />
	public double Maximum => OwnerRangeSlider?.Maximum ?? double.NaN;

	/// <inheritdoc />
	public double Minimum => OwnerRangeSlider?.Minimum ?? double.NaN;

	/// <inheritdoc />
	public void SetValue(double value) => Owner.Value = value;

	/// <inheritdoc />
	public double SmallChange => OwnerRangeSlider?.SmallChange ?? double.NaN;

	/// <inheritdoc />
	public double Value => Owner.Value;
}
