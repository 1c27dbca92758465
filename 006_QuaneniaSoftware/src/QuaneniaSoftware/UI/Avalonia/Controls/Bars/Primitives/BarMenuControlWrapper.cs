using System.ComponentModel;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Data;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives {
	/// <summary>
	/// Provides a menu item container that supports the <see cref="BarControlService.IsMenuControlProperty"/> attached property.
	/// </summary>
	[ToolboxItem(false)]
	public class BarMenuControlWrapper : MenuItem {

		/// <summary>
		/// Initializes the <see cref="BarMenuControlWrapper"/> class.
		/// </summary>
		static BarMenuControlWrapper() {
			// A wrapper counts as a menu control itself, so WrapContainer and WrapItem return it
			// unchanged instead of nesting a second wrapper.
			BarControlService.IsMenuControlProperty.OverrideDefaultValue<BarMenuControlWrapper>(true);
			// The hosted control sits in the header, so clicks inside it (typing, toggling) leave
			// the menu open.
			StaysOpenOnClickProperty.OverrideDefaultValue<BarMenuControlWrapper>(true);
		}

		/// <summary>
		/// Wraps the specified container.
		/// </summary>
		/// <param name="container">The container to wrap.</param>
		/// <returns>The wrapped container.</returns>
		internal static Control? WrapContainer(Control? container) {
			// Null passes through as null so the caller can fall back to WrapItem; containers
			// already flagged as menu controls need no wrapper.
			if ((container != null) && (!(BarControlService.GetIsMenuControl(container)))) {
				return new BarMenuControlWrapper() { Header = container };
			}
			return container;
		}

		/// <summary>
		/// Wraps the specified item if it is a container.
		/// </summary>
		/// <param name="item">The item to wrap.</param>
		/// <returns>The wrapped container if <paramref name="item"/> was a container.</returns>
		internal static Control? WrapItem(object? item) {
			// Returns null for non-controls and for menu controls, letting the caller create its
			// own default container.
			if (item is Control container && (!(BarControlService.GetIsMenuControl(container)))) {
				// No header is set here; the item is applied to the wrapper later when the
				// container is prepared.
				return new BarMenuControlWrapper();
			}
			return null;
		}
		
		/// <summary>
		/// Creates <see cref="AutomationPeer"/> for the <see cref="BarMenuControlWrapper"/> instance.
		/// </summary>
		/// <returns>An <see cref="AutomationPeer"/> for the <see cref="BarMenuControlWrapper"/> instance.</returns>
		protected override AutomationPeer OnCreateAutomationPeer() {
			return new BarMenuControlWrapperAutomationPeer(this);
		}

		#region Overrides - ToString

		/// <summary>
		/// Returns a string representation of this element.
		/// </summary>
		/// <returns>A string representation of the element.</returns>
		public override string ToString() {
			return $"{GetType().FullName}[Header='{Header}']";
		}

		#endregion
		
	}

}
