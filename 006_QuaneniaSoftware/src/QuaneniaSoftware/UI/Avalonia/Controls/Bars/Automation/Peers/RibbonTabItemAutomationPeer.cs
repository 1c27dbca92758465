/*
 * Represents a ribbon tab's content to UI Automation as a pane whose scrolling is delegated to the
 * peer of its overflow presenter. RibbonTabHeaderAutomationPeer creates this peer for the selected
 * tab item and places its children under the header. The name and automation ID pass the base
 * getters to ResolveName and ResolveAutomationId.
 */
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;
using Avalonia.Controls;
using System;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Exposes <see cref="RibbonTabItem"/> types to UI Automation.
/// </summary>
public class RibbonTabItemAutomationPeer : ControlAutomationPeer, IScrollProvider
{
	/// <summary>
	/// Set once in the constructor; it stays null for the peer's lifetime if no
	/// ScrollableOverflowPresenter existed then.
	/// </summary>
	private readonly IScrollProvider? OverflowPresenterScrollProvider;

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonTabItemAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The element associated with this automation peer.</param>
	public RibbonTabItemAutomationPeer(RibbonTabItem owner) : base(owner)
	{
		// Owner is the same object as the owner parameter here, because the base constructor has
		// already run.
		if (Owner is RibbonTabItem ribbonTabItem &&
			ribbonTabItem.OverflowPresenter is ScrollableOverflowPresenter overflowPresenter)
			OverflowPresenterScrollProvider = CreatePeerForElement(overflowPresenter)?.GetProvider<IScrollProvider>();
	}

	/// <summary>
	/// Not scrollable when there is no provider.
	/// </summary>
	bool IScrollProvider.HorizontallyScrollable => OverflowPresenterScrollProvider?.HorizontallyScrollable ?? false;

	/// <summary>
	/// Example: with no provider, both scroll percents read -1 and both view sizes read 100.
	/// </summary>
	double IScrollProvider.HorizontalScrollPercent => OverflowPresenterScrollProvider?.HorizontalScrollPercent ?? -1d;

	double IScrollProvider.HorizontalViewSize => OverflowPresenterScrollProvider?.HorizontalViewSize ?? 100d;

	bool IScrollProvider.VerticallyScrollable => OverflowPresenterScrollProvider?.VerticallyScrollable ?? false;

	double IScrollProvider.VerticalScrollPercent => OverflowPresenterScrollProvider?.VerticalScrollPercent ?? -1d;

	double IScrollProvider.VerticalViewSize => OverflowPresenterScrollProvider?.VerticalViewSize ?? 100d;

	/// <summary>
	/// Scroll and SetScrollPercent are silently ignored without a provider.
	/// </summary>
	void IScrollProvider.Scroll(ScrollAmount horizontalAmount, ScrollAmount verticalAmount)
	{
		OverflowPresenterScrollProvider?.Scroll(horizontalAmount, verticalAmount);
	}

	void IScrollProvider.SetScrollPercent(double horizontalPercent, double verticalPercent)
	{
		OverflowPresenterScrollProvider?.SetScrollPercent(horizontalPercent, verticalPercent);
	}

	/// <inheritdoc/>
	protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Pane;

	/// <inheritdoc/>
	protected override string? GetAutomationIdCore() =>
		this.ResolveAutomationId(base.GetAutomationIdCore);

	/// <inheritdoc/>
	protected override string? GetClassNameCore() => Owner!.GetType().Name;

	/// <inheritdoc/>
	protected override string? GetLocalizedControlTypeCore() => "ribbon content";

	/// <inheritdoc/>
	protected override string? GetNameCore() =>
		this.ResolveName(base.GetNameCore);

	/// <inheritdoc/>
	protected override object? GetProviderCore(Type providerType)
	{
		// Hides the scroll pattern when nothing was found to delegate to, so clients don't see a
		// scroll provider that does nothing.
		if (providerType == typeof(IScrollProvider) &&
			OverflowPresenterScrollProvider is null)
			return null;
		// Every other provider type, and the scroll type when a provider exists, is resolved by
		// the base.
		return base.GetProviderCore(providerType);
	}
}
