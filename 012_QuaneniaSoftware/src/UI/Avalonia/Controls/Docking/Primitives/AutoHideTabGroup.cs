using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Threading;
using System.ComponentModel;
using System.Linq;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;
using Avalonia.Data;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives
{
	/// <summary>
	/// Represents a collection of <see cref="AutoHideTabItem" /> controls that can be managed using the logical tree.
	/// </summary>
	[ToolboxItem(false)]
	public class AutoHideTabGroup : ItemsControl
	{
		/// <summary>
		/// Identifies the <see cref="Placement" /> avalonia property.
		/// </summary>
		public static readonly StyledProperty<global::Avalonia.Controls.Dock> PlacementProperty = AvaloniaProperty.Register<AutoHideTabGroup, global::Avalonia.Controls.Dock>(
			nameof(Placement), global::Avalonia.Controls.Dock.Top, false, BindingMode.OneWay
		);

		/// <summary>
		/// Initializes a new instance of the <see cref="AutoHideTabGroup" /> class.
		/// </summary>
		public AutoHideTabGroup()
		{
		}

		/// <summary>
		/// Updates any content that must be updated after a mnemonic has been added.
		/// </summary>
		internal void OnMnemonicAdded()
		{
			// Only realized containers are collected; items with no AutoHideTabItem container are
			// skipped.
			var tabItems = this.Items
				.Select(x => this.ContainerFromItem(x))
				.OfType<AutoHideTabItem>()
				.ToArray();
			if (tabItems.Length > 0)
			{
				// The refresh is queued on the dispatcher instead of run inline while the mnemonic
				// is still being added.
				Dispatcher.UIThread.InvokeAsync(() =>
				{
					foreach (var tabItem in tabItems)
						tabItem.UpdatePresentation();
				});
			}
		}

		protected override void ClearContainerForItemOverride(global::Avalonia.Controls.Control container)
		{
			if (container is AutoHideTabItem tabItem)
			{
				// Clearing the bound values on recycle stops a reused container from keeping the
				// previous item's flash, tint, placement or popup state.
				tabItem.ClearValue(AutoHideTabItem.FlashColorProperty);
				tabItem.ClearValue(AutoHideTabItem.FlashModeProperty);
				tabItem.ClearValue(AutoHideTabItem.IsAutoHidePopupOpenProperty);
				tabItem.ClearValue(AutoHideTabItem.PlacementProperty);
				tabItem.ClearValue(AutoHideTabItem.TintColorProperty);
			}

			container.DataContext = null;
			base.ClearContainerForItemOverride(container);
		}

		protected override global::Avalonia.Controls.Control CreateContainerForItemOverride(object? item, int index, object? recycleKey)
		{
			return new AutoHideTabItem();
		}

		protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey)
		{
			// Items that are already AutoHideTabItem controls are used directly and not wrapped.
			return base.NeedsContainer<AutoHideTabItem>(item, out recycleKey);
		}

		protected override AutomationPeer OnCreateAutomationPeer() => new AutoHideTabGroupAutomationPeer(this);

		/// <summary>
		/// Gets or sets the side on which the tabs are placed.
		/// </summary>
		public global::Avalonia.Controls.Dock Placement
		{
			get => this.GetValue(PlacementProperty);
			set => this.SetValue(PlacementProperty, value);
		}

		protected override void PrepareContainerForItemOverride(global::Avalonia.Controls.Control container, object? item, int index)
		{
			base.PrepareContainerForItemOverride(container, item, index);
			// DataContext is set after base preparation so the item is available when
			// UpdatePresentation runs.
			if (container != item)
				container.DataContext = item;

			if (container is AutoHideTabItem tabItem)
			{
				tabItem.UpdatePresentation();

				// Every tab follows the group's placement one way, so changing the group's
				// Placement reaches all tabs.
				tabItem.BindToProperty(AutoHideTabItem.PlacementProperty, this, PlacementProperty, BindingMode.OneWay);

				// Docking window specific bindings
				if (item is DockingWindow dockingWindow)
				{
					tabItem.BindToProperty(AutoHideTabItem.FlashColorProperty, dockingWindow,
						DockingWindow.TabFlashColorProperty, BindingMode.OneWay);
					tabItem.BindToProperty(AutoHideTabItem.FlashModeProperty, dockingWindow,
						DockingWindow.TabFlashModeProperty, BindingMode.OneWay);
					tabItem.BindToProperty(AutoHideTabItem.TintColorProperty, dockingWindow,
						DockingWindow.TabTintColorProperty, BindingMode.OneWay);
				}

				// Only bind IsAutoHidePopupOpen for tool windows
				if (item is ToolWindow toolWindow)
				{
					// Other docking windows leave IsAutoHidePopupOpen at its default because only
					// tool windows carry the property.
					tabItem.BindToProperty(AutoHideTabItem.IsAutoHidePopupOpenProperty, toolWindow,
						ToolWindow.IsAutoHidePopupOpenProperty, BindingMode.OneWay);
				}
			}
		}
	}
}
