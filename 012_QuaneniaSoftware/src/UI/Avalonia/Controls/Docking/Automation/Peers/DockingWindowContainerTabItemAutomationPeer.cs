using System;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;

/// <summary>
/// Explicit automation peer for <see cref="DockingWindowContainerTabItem"/>, which uses the peer of the
/// contained <see cref="DockingWindow"/> to build its automation Id.
/// </summary>
public class DockingWindowContainerTabItemAutomationPeer : ContentControlAutomationPeer
{
	/// <summary>
	/// Typed copy of the owner so members can use tab item properties without casting the base
	/// Owner.
	/// </summary>
	private readonly DockingWindowContainerTabItem _owner;

	/// <summary>
	/// Initializes a new instance of the <see cref="DockingWindowContainerTabItemAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The <see cref="DockingWindowContainerTabItem"/> that owns this peer.</param>
	public DockingWindowContainerTabItemAutomationPeer(DockingWindowContainerTabItem owner)
		: base(owner)
	{
		_owner = owner;
	}

	/// <summary>
	/// Gets the <see cref="DockingWindowContainerTabItem"/> that owns this peer.
	/// </summary>
	internal new DockingWindowContainerTabItem Owner => _owner;

	/// <summary>
	/// Returns the <see cref="AutomationPeer"/> for the item content when it is a
	/// <see cref="DockingWindow"/>, or <see langword="null"/> if the content is not docking content.
	/// </summary>
	private AutomationPeer? GetPeerForContent()
	{
		// Owner is never null after construction, so the null-conditional only guards against a
		// null owner passed in.
		var content = Owner?.Content;
		if (content is not DockingWindow dockingWindow)
			return null;
		// CreatePeerForElement returns the element's existing peer or creates one, so repeated
		// calls reuse the same inner peer.
		return CreatePeerForElement(dockingWindow);
	}

	/// <summary>
	/// Gets the UI Automation control type. Tab items are always <see cref="AutomationControlType.TabItem"/>.
	/// </summary>
	/// <returns>The <see cref="AutomationControlType"/> value.</returns>
	protected override AutomationControlType GetAutomationControlTypeCore()
		=> AutomationControlType.TabItem;

	/// <summary>
	/// Gets the UI Automation Id for the tab item. Prefers an Id reported by the
	/// <see cref="DockingWindow"/>'s own peer; otherwise falls back to the
	/// underlying <see cref="DockingWindow.UniqueId"/>. Prefixed with <c>"Tab:"</c> so each
	/// tab item remains distinguishable from its inner <see cref="DockingWindow"/> in automation.
	/// </summary>
	/// <returns>The automation Id string, or from <see cref="ContentControlAutomationPeer.GetAutomationIdCore"/> if neither is available.</returns>
	protected override string? GetAutomationIdCore()
	{
		var innerPeer = GetPeerForContent();
		var id = innerPeer?.GetAutomationId()
			?? ToAutomationString((innerPeer as DockingWindowAutomationPeerBase)?.Owner.UniqueId);
		// Example: UniqueId {a-b-...} gives "Tab:{a-b-...}". When neither source yields an Id, no
		// prefix is added and the base Id is used unchanged.
		return id != null ? "Tab:" + id : base.GetAutomationIdCore();
	}

	/// <summary>
	/// Gets the class name of the item type.
	/// </summary>
	/// <returns>The class name.</returns>
	protected override string GetClassNameCore()
		=> _owner.GetType().Name;

	/// <summary>
	/// Gets the UI Automation control type name.
	/// </summary>
	/// <returns>The control type string.</returns>
	protected override string GetLocalizedControlTypeCore()
		=> "docking window container tab";

	/// <summary>
	/// Gets the accessible name for the tab item. Uses the item header text when it is a non-empty
	/// string; otherwise falls back to <see cref="ContentControlAutomationPeer.GetNameCore"/>.
	/// </summary>
	/// <returns>The name string.</returns>
	protected override string? GetNameCore()
	{
		// An empty header, or a header that is not a string, such as a control, falls through to
		// the base name.
		if (_owner.Header is string header && header.Length > 0)
			return header;
		return base.GetNameCore();
	}

	/// <summary>
	/// Gets whether the element is a content element.
	/// </summary>
	/// <returns>Always <see langword="true"/>.</returns>
	protected override bool IsContentElementCore()
		=> true;

	/// <summary>
	/// Gets whether the element is a control element.
	/// </summary>
	/// <returns>Always <see langword="true"/>.</returns>
	protected override bool IsControlElementCore()
		=> true;

	/// <summary>
	/// Guid.Empty is treated as having no Id, so an unset UniqueId never produces an Id. The "B"
	/// format wraps the value in braces.
	/// </summary>
	internal static string? ToAutomationString(Guid? guid)
		=> guid.HasValue && guid != Guid.Empty ? guid.Value.ToString("B") : null;
}
