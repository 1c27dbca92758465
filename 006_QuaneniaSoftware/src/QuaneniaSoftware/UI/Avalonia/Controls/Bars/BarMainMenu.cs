using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.VisualTree;
using QuaneniaSoftware.Properties.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Templates;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars {
	/// <summary>
	/// Represents a menu with <see cref="BarButton"/> controls arranged in a horizontal menu.
	/// </summary>
	public class BarMainMenu : Menu {

		/// <summary>
		/// Identifies the <see cref="ItemContainerTemplateSelector"/> styled property.
		/// </summary>
		public static readonly StyledProperty<IItemContainerTemplateSelector?> ItemContainerTemplateSelectorProperty = BarControlService.ItemContainerTemplateSelectorProperty.AddOwner<BarMainMenu>();

		/// <summary>
		/// Initializes static members of the <see cref="BarMainMenu"/> class.
		/// </summary>
		static BarMainMenu() {
			// The main menu turns off the bar context menu, marks itself as a menu item host and
			// starts its own root key tip scope.
			BarControlService.AllowContextMenuProperty.OverrideDefaultValue<BarMainMenu>(false);
			BarControlService.IsMenuItemHostProperty.OverrideDefaultValue<BarMainMenu>(true);
			KeyTipService.IsRootKeyTipScopeProperty.OverrideDefaultValue<BarMainMenu>(true);
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="BarMainMenu"/> class.
		/// </summary>
		public BarMainMenu() {
			// Every instance runs the license check when constructed.
			AssemblyInfo.Instance.ValidateLicense(this);
		}
		
		#region ItemContainerTemplateSelector Styled Property

		/// <summary>
		/// Gets or sets an <see cref="IItemContainerTemplateSelector"/> to provide logic for selecting the appropriate <see cref="IDataTemplate"/> that can generate the container for the specified item.
		/// </summary>
		/// <value>An <see cref="IItemContainerTemplateSelector"/> to provide logic for selecting the appropriate <see cref="IDataTemplate"/> that can generate the container for the specified item.</value>
		public IItemContainerTemplateSelector? ItemContainerTemplateSelector {
			get => GetValue(ItemContainerTemplateSelectorProperty);
			set => SetValue(ItemContainerTemplateSelectorProperty, value);
		}

		#endregion

		/// <summary>
		/// Removes the specified element as the container for the specified item.
		/// </summary>
		/// <param name="element">The container element.</param>
		protected override void ClearContainerForItemOverride(Control element) {
			// Common bindings from the parent are removed before the base clear so recycled
			// containers keep no stale links to this menu.
			BarsHelper.ClearCommonParentElementPropertyBindings(element);
			base.ClearContainerForItemOverride(element);
		}

		/// <summary>
		/// Creates or identifies the element that is used to display the given item.
		/// </summary>
		/// <param name="item">The item to create the container for.</param>
		/// <param name="index">The index of the item.</param>
		/// <param name="recycleKey">A value demarking the recycling pool containing the returned control.</param>
		/// <returns>
		/// The element that is used to display the given item.
		/// </returns>
		protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey) {
			var templateSelector = BarControlService.GetItemContainerTemplateSelector(this);
			// Order of precedence: a container from the template selector, then a wrapper for the
			// item itself, then the base menu container.
			return BarMenuControlWrapper.WrapContainer(templateSelector is not null ? BarsHelper.CreateItemsControlContainer(templateSelector, this, item) : null)
				?? BarMenuControlWrapper.WrapItem(item)
				?? base.CreateContainerForItemOverride(item, index, recycleKey);
		}

		/// <summary>
		/// Returns a value indicating whether the given item is (or is eligible to be) its own container.
		/// </summary>
		/// <param name="item">The item to check.</param>
		/// <param name="index">The index of the item.</param>
		/// <param name="recycleKey">A value demarking the recycling pool containing the returned control.</param>
		/// <returns>A value indicating whether the given item is (or is eligible to be) its own container.</returns>
		protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey)
		{
			// Items that already are containers, or that are marked as menu controls, are shown as
			// they are and never recycled.
			if (!base.NeedsContainerOverride(item, index, out _)
				|| (item is AvaloniaObject ao && BarControlService.GetIsMenuControl(ao))) {
				recycleKey = null;
				return false;
			}

			// All generated containers share the default pool, so any one can be reused for any
			// item.
			recycleKey = DefaultRecycleKey;
			return true;
		}

		/// <summary>
		/// Called when the <see cref="Visual.AttachedToVisualTree" /> event occurs.
		/// </summary>
		/// <param name="e">The event args.</param>
		protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
			base.OnAttachedToVisualTree(e);

			// IBarControl.BarVisualParent must be maintained in OnAttachedToVisualTree and OnDetachedFromVisualTree
			BarsFocusManager.NotifyRootBarControlVisualParentChanged(this);
			KeyTipService.UpdateIsActiveRootKeyTipScope(this);
		}

		/// <summary>
		/// When overridden in a derived class, returns a <see cref="AutomationPeer"/> for the <see cref="BarMainMenu"/>.
		/// </summary>
		protected override AutomationPeer OnCreateAutomationPeer() {
			return new BarMainMenuAutomationPeer(this);
		}

		/// <summary>
		/// Called when the <see cref="Visual.DetachedFromVisualTree" /> event occurs.
		/// </summary>
		/// <param name="e">The event args.</param>
		protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {
			base.OnDetachedFromVisualTree(e);
			
			// IBarControl.BarVisualParent must be maintained in OnAttachedToVisualTree and OnDetachedFromVisualTree
			BarsFocusManager.NotifyRootBarControlVisualParentChanged(this);
			KeyTipService.UpdateIsActiveRootKeyTipScope(this);
		}
		
		/// <summary>
		/// Prepares the specified element to display the specified item.
		/// </summary>
		/// <param name="element">The container element.</param>
		/// <param name="item">The item to prepare the container for.</param>
		/// <param name="index">The index of the item.</param>
		protected override void PrepareContainerForItemOverride(Control element, object? item, int index) {
			// The container is validated for a menu context before common parent properties are
			// bound and the base prepares it.
			BarsHelper.ValidateContainerForMenuContext(element);
			BarsHelper.BindToCommonPropertiesFromParentElement(element, this);
			base.PrepareContainerForItemOverride(element, item, index);
		}
	}
}
