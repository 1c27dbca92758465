/*
 * Hosts toolbar items, taking each item's container from a template selector attached to this
 * control when one is set and it yields a container, and otherwise from the default. Items that
 * are already visuals are shown as they are, with no container. Prepared containers are bound to
 * common properties of this control, and those bindings are removed when a container is released.
 */
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Templates;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;
/// <summary>
/// Represents an <see cref="ItemsControl"/> that is styled to look like a toolbar within the <see cref="RibbonTabRow"/>.
/// </summary>
public class RibbonTabRowToolBar : ItemsControl {

	/////////////////////////
	/// Protected members ///

	/// <inheritdoc />
	protected override void ClearContainerForItemOverride(Control container) {
		// Undoes the bindings made in PrepareContainerForItemOverride so a recycled container
		// stops following this control's values.
		BarsHelper.ClearCommonParentElementPropertyBindings(container);

		// Call base
		base.ClearContainerForItemOverride(container);
	}

	/// <inheritdoc />
	protected override Control? CreateContainerForItemOverride(object? item, int index, object? recycleKey) {
		var itemContainerTemplateSelector = BarControlService.GetItemContainerTemplateSelector(this);
		var container = (itemContainerTemplateSelector is not null)
			? BarsHelper.CreateItemsControlContainer(itemContainerTemplateSelector, this, item)
			: null;
		// Falls back when no selector is set or the helper returns null.
		return container ?? base.CreateContainerForItemOverride(item, index, recycleKey);
	}

	/// <inheritdoc />
	protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey) {
		// A visual item is its own container; a null recycle key keeps it out of recycling.
		if (item is Visual) {
			recycleKey = null;
			return false;
		}
		// All other items share one recycle key, so any released container may be reused for them.
		recycleKey = DefaultRecycleKey;
		return true;
	}

	/// <inheritdoc />
	protected override AutomationPeer OnCreateAutomationPeer() {
		return new RibbonTabRowToolBarAutomationPeer(this);
	}

	/// <inheritdoc />
	protected override void PrepareContainerForItemOverride(Control container, object? item, int index) {
		BarsHelper.BindToCommonPropertiesFromParentElement(container, this);

		// Call base
		base.PrepareContainerForItemOverride(container, item, index);
	}
}
