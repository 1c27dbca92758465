using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents the automation peer implementation for <see cref="Ribbon"/>s.
/// </summary>
public class RibbonAutomationPeer : ControlAutomationPeer, IExpandCollapseProvider
{
	/******************************
	 * Constructors
	 ******************************/

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning <see cref="Ribbon"/>.</param>
	public RibbonAutomationPeer(Ribbon owner)
		: base(owner) {
	}

	/******************************
	 * Methods
	 ******************************/

	/// <summary>
	/// Hides all nodes, controls, or content that are descendants of the control.
	/// </summary>
	void IExpandCollapseProvider.Collapse() {
		// A disabled ribbon rejects collapse before the minimizable check runs.
		if (!IsEnabled()) {
			throw new ElementNotEnabledException();
		}

		if (Owner is Ribbon ribbon) {
			// A ribbon that cannot minimize has no collapsed state, so a collapse request is an
			// invalid operation and not a silent no-op.
			if (!ribbon.IsMinimizable) {
				throw new InvalidOperationException();
			}

			// Collapsing means minimizing the ribbon.
			ribbon.IsMinimized = true;
		}
	}

	/// <summary>
	/// Displays all child nodes, controls, or content of the control.
	/// </summary>
	void IExpandCollapseProvider.Expand() {
		// Expand has no minimizable check, because clearing IsMinimized is valid on any enabled
		// ribbon.
		if (!IsEnabled()) {
			throw new ElementNotEnabledException();
		}

		if (Owner is Ribbon ribbon) {
			ribbon.IsMinimized = false;
		}
	}

	/// <summary>
	/// Gets a value that specifies the visibility of the child content.
	/// </summary>
	ExpandCollapseState IExpandCollapseProvider.ExpandCollapseState => Owner switch {
		Ribbon ribbon when ribbon.IsMinimizable => ribbon.IsMinimized switch {
			true => ExpandCollapseState.Collapsed,
			false => ExpandCollapseState.Expanded,
		},
		_ => ExpandCollapseState.Expanded,
	};

	/// <summary>
	/// Gets if the control initiates a menu that is used to explore an area.
	/// </summary>
	bool IExpandCollapseProvider.ShowsMenu => false;

	/// <summary>
	/// The old value is the opposite of the new one: minimizing reports Expanded to Collapsed, and
	/// restoring reports Collapsed to Expanded.
	/// </summary>
	internal void RaiseExpandCollapseStatePropertyChangedAutomationEvent(bool isMinimized) {
		this.RaisePropertyChangedEvent(
			ExpandCollapsePatternIdentifiers.ExpandCollapseStateProperty,
			isMinimized switch {
				true => ExpandCollapseState.Expanded,
				false => ExpandCollapseState.Collapsed,
			},
			isMinimized switch {
				true => ExpandCollapseState.Collapsed,
				false => ExpandCollapseState.Expanded,
			});
	}

	/// <inheritdoc />
	protected override AutomationControlType GetAutomationControlTypeCore()
		=> AutomationControlType.ToolBar;

	/// <inheritdoc />
	protected override IReadOnlyList<AutomationPeer>? GetChildrenCore() {
		// Tab item peers are dropped from the ribbon's children, so the tree shows the ribbon
		// without its tab items.
		var children = base.GetChildrenCore()?.ToList();
		children?.RemoveAll(p => p is RibbonTabItemAutomationPeer);

		return children;
	}

	/// <inheritdoc />
	protected override string GetClassNameCore()
		=> Owner.GetType().Name;

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore()
		=> nameof(Ribbon).ToLower();
}
