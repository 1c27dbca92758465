using System;
using QuaneniaSoftware.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using QuaneniaSoftware.UI.Avalonia.Controls.Templates;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives {
	/// <summary>
	/// Represents an element that acts as the user interface presenter for menu and menu-related controls, and also for use with an <see cref="BarMenuItem"/> as an <see cref="ItemsPresenter"/>.
	/// </summary>
	public class BarMenuFlyoutPresenter : MenuFlyoutPresenter {

		/// <summary>
		/// Identifies the <see cref="ItemContainerTemplateSelector"/> property.
		/// </summary>
		public static readonly StyledProperty<IItemContainerTemplateSelector?> ItemContainerTemplateSelectorProperty = BarControlService.ItemContainerTemplateSelectorProperty.AddOwner<BarMenuFlyoutPresenter>();
		
		/// <summary>
		/// Initializes the <see cref="BarMenuFlyoutPresenter"/> class.
		/// </summary>
		static BarMenuFlyoutPresenter() {
			// Menu items are laid out by BarMenuPanel instead of the stock panel.
			ItemsPanelProperty.OverrideDefaultValue<BarMenuFlyoutPresenter>(new FuncTemplate<Panel>(() => { return new BarMenuPanel(); }));
			// Context menus are off by default inside this presenter.
			BarControlService.AllowContextMenuProperty.OverrideDefaultValue<BarMenuFlyoutPresenter>(false);
			// Marks the presenter as a menu item host.
			BarControlService.IsMenuItemHostProperty.OverrideDefaultValue<BarMenuFlyoutPresenter>(true);
		}

		/// <summary>
		/// Called before the <see cref="ItemsControl.ClearContainerForItemOverride"/> method to clear the container element.
		/// </summary>
		/// <param name="container">The container element.</param>
		protected override void ClearContainerForItemOverride(Control container) {
			// Shared bindings from PrepareContainerForItemOverride are removed first so a recycled
			// container keeps no link to this parent.
			BarsHelper.ClearCommonParentElementPropertyBindings(container);
			base.ClearContainerForItemOverride(container);
		}

		/// <summary>
		/// Creates or identifies the element that is used to display the given item.
		/// </summary>
		/// <param name="item">The item to be displayed.</param>
		/// <param name="index">The index of the item.</param>
		/// <param name="recycleKey">The recycle key to use.</param>
		/// <returns>The element that is used to display the given item.</returns>
		protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey) {
			var itemContainerTemplateSelector = BarControlService.GetItemContainerTemplateSelector(this);
			// Without a selector no container is produced and the fallbacks below decide.
			var container = itemContainerTemplateSelector == null ? null : BarsHelper.CreateItemsControlContainer(itemContainerTemplateSelector, this, item);

			// Wrap the created container if it is not a menu control
			return BarMenuControlWrapper.WrapContainer(container) ??
				// Check for a BarMenuControlWrapper
				BarMenuControlWrapper.WrapItem(item) ??
				// Create a new BarMenuItem if the item is not already a container
				new BarMenuItem();
		}

		/// <summary>
		/// Gets or sets a ItemContainerTemplateSelector object that provides an implementation of an ItemTemplate containing an ItemTemplate that is logically applied to each item in an ItemsControl.
		/// </summary>
		public IItemContainerTemplateSelector? ItemContainerTemplateSelector {
			get => GetValue(ItemContainerTemplateSelectorProperty);
			set => SetValue(ItemContainerTemplateSelectorProperty, value);
		}
		
		/// <summary>
		/// Gets the type used as the style key for this control.
		/// </summary>
		/// <returns>The <see cref="MenuFlyoutPresenter"/> type.</returns>
		protected override Type StyleKeyOverride => typeof(MenuFlyoutPresenter);

		/// <summary>
		/// Determines if the specified item is or is eligible to be its own container.
		/// </summary>
		/// <param name="item">The item to check.</param>
		/// <param name="index">The index of the item.</param>
		/// <param name="recycleKey">The recycle key.</param>
		/// <returns>True if the item is or should be its own container; otherwise, false.</returns>
		protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey) {
			// A container is needed only when the base needs one and the item is not itself a menu
			// control; menu control items become their own containers with no recycle key.
			if (!(base.NeedsContainerOverride(item, index, out _) && !(item is AvaloniaObject itemObject && BarControlService.GetIsMenuControl(itemObject)))) {
				recycleKey = null;
				return false;
			}

			// All generated containers share one recycle key, so any recycled container may be
			// reused for any item.
			recycleKey = DefaultRecycleKey;
			return true;
		}

		/// <summary>
		/// Called before the <see cref="ItemsControl.PrepareContainerForItemOverride"/> method to prepare the specified element to display the specified item.
		/// </summary>
		/// <param name="container">The container element used to display the specified item.</param>
		/// <param name="item">The item to display.</param>
		/// <param name="index">The index of the item to display.</param>
		protected override void PrepareContainerForItemOverride(Control container, object? item, int index) {
			// Validation runs before bindings so an invalid container fails before it is bound to
			// this presenter.
			BarsHelper.ValidateContainerForMenuContext(container);
			BarsHelper.BindToCommonPropertiesFromParentElement(container, this);
			// The base runs last and sees the bindings already set.
			base.PrepareContainerForItemOverride(container, item, index);
		}
		
	}
}
