using System.Collections.Generic;
using Avalonia.Automation.Peers;
using Avalonia.Controls.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;

/// <summary>
/// Provides an automation peer implementation for the <see cref="SegmentedBar"/> control.
/// </summary>
public class SegmentedBarAutomationPeer : SelectingItemsControlAutomationPeer {
	#region Constructors/Destructors

	/// <summary>
	/// Initializes a new instance of the <see cref="SegmentedBarAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning control.</param>
	public SegmentedBarAutomationPeer(SegmentedBar owner) : base(owner) {
	}
	#endregion

	/// <inheritdoc />
	protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.List;

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore() => "segmented bar";

}
