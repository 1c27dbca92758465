/*
 * Presents the ribbon tab header strip to UI Automation as a Tab control with single selection and
 * with scrolling borrowed from the owner's overflow presenter. The scroll provider is looked up
 * once in the constructor, and every IScrollProvider member forwards to it. When none was found,
 * GetProviderCore hides the scroll pattern. Selection is read from child peers that implement
 * ISelectionItemProvider, such as RibbonTabHeaderAutomationPeer.
 */
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Exposes <see cref="RibbonTabHeaderItemsControl"/> types to UI Automation.
/// </summary>
public class RibbonTabHeaderItemsControlAutomationPeer : ItemsControlAutomationPeer, IScrollProvider, ISelectionProvider
{
	/// <summary>
	/// Captured only at construction, so a presenter assigned to the owner later is not picked up.
	/// </summary>
	private readonly IScrollProvider? OverflowPresenterScrollProvider;

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonTabHeaderItemsControlAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The element associated with this automation peer.</param>
	public RibbonTabHeaderItemsControlAutomationPeer(RibbonTabHeaderItemsControl owner) : base(owner)
	{
		if (owner.OverflowPresenter is ScrollableOverflowPresenter overflowPresenter)
			OverflowPresenterScrollProvider = CreatePeerForElement(overflowPresenter)?.GetProvider<IScrollProvider>();
	}

	bool IScrollProvider.HorizontallyScrollable => OverflowPresenterScrollProvider?.HorizontallyScrollable ?? false;

	/// <summary>
	/// With no provider, -1 means "no scrolling" and a 100 view size means all content is visible;
	/// the vertical members below use the same fallbacks.
	/// </summary>
	double IScrollProvider.HorizontalScrollPercent => OverflowPresenterScrollProvider?.HorizontalScrollPercent ?? -1d;

	double IScrollProvider.HorizontalViewSize => OverflowPresenterScrollProvider?.HorizontalViewSize ?? 100d;

	bool IScrollProvider.VerticallyScrollable => OverflowPresenterScrollProvider?.VerticallyScrollable ?? false;

	double IScrollProvider.VerticalScrollPercent => OverflowPresenterScrollProvider?.VerticalScrollPercent ?? -1d;

	double IScrollProvider.VerticalViewSize => OverflowPresenterScrollProvider?.VerticalViewSize ?? 100d;

	/// <summary>
	/// Does nothing when there is no provider to forward to.
	/// </summary>
	void IScrollProvider.Scroll(ScrollAmount horizontalAmount, ScrollAmount verticalAmount)
	{
		OverflowPresenterScrollProvider?.Scroll(horizontalAmount, verticalAmount);
	}

	void IScrollProvider.SetScrollPercent(double horizontalPercent, double verticalPercent)
	{
		OverflowPresenterScrollProvider?.SetScrollPercent(horizontalPercent, verticalPercent);
	}

	bool ISelectionProvider.CanSelectMultiple => false;

	/// <summary>
	/// Keeps the children whose IsSelected is true; with one selected tab this returns exactly one
	/// peer, but the list can be empty.
	/// </summary>
	IReadOnlyList<AutomationPeer> ISelectionProvider.GetSelection() => GetChildren().Where(x => (x as ISelectionItemProvider)?.IsSelected == true).ToList();

	/// <summary>
	/// Matches RibbonTabHeaderAutomationPeer, whose RemoveFromSelection throws while its header is
	/// selected.
	/// </summary>
	bool ISelectionProvider.IsSelectionRequired => true;

	internal void NotifySelectionChanged()
	{
		// Passes null old and new values, so clients must call GetSelection again to learn the new
		// state.
		RaisePropertyChangedEvent(SelectionPatternIdentifiers.SelectionProperty, null, null);
	}

	/// <inheritdoc/>
	protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Tab;

	/// <inheritdoc/>
	protected override string? GetClassNameCore() => Owner!.GetType().Name;

	/// <inheritdoc/>
	protected override string? GetLocalizedControlTypeCore() => "ribbon tabs";

	/// <inheritdoc/>
	protected override object? GetProviderCore(Type providerType)
	{
		// Returning null stops the peer from advertising scroll support when there is nothing to
		// delegate to; every other provider type goes to the base.
		if (providerType == typeof(IScrollProvider) &&
			OverflowPresenterScrollProvider is null)
			return null;
		return base.GetProviderCore(providerType);
	}
}
