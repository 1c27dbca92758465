using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives
{
	/// <summary>
	/// Represents an item within a <see cref="StandardSwitcher"/>.
	/// </summary>
	[PseudoClasses(":selected")]
	[System.ComponentModel.ToolboxItem(false)]
	public class StandardSwitcherItem : ContentControl
	{
		/// <summary>
		/// Identifies the <see cref="IsSelected"/> property.
		/// </summary>
		public static readonly StyledProperty<bool> IsSelectedProperty =
			SelectingItemsControl.IsSelectedProperty.AddOwner<StandardSwitcherItem>();

		/// <summary>
		/// Initializes static members of the <see cref="StandardSwitcherItem"/> class.
		/// </summary>
		static StandardSwitcherItem()
		{
			// Changes to the property should update the pseudo class
			IsSelectedProperty.Changed.AddClassHandler<StandardSwitcherItem>((x, _) => x.PseudoClassesIsSelectedPropertyChanged());
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StandardSwitcherItem"/> class.
		/// </summary>
		public StandardSwitcherItem()
		{
		}

		/// <summary>
		/// Gets the docking window.
		/// </summary>
		/// <value>The docking window.</value>
		internal DockingWindow? DockingWindow => DataContext as DockingWindow;

		/// <summary>
		/// Marks the parent switcher for activation of this item's window.
		/// </summary>
		private void MarkParentForWindowActivation()
		{
			// Try to access the parent switcher
			var parent = this.FindAncestorOfType<StandardSwitcher>();
			// Outside a switcher there is nothing to mark, so the press is ignored.
			if (parent != null)
				parent.SetMarkedForWindowActivation(this);
		}

		/// <summary>
		/// Closes the parent switcher if it is open.
		/// </summary>
		private void CloseParent()
		{
			// Try to access the parent switcher
			var parent = this.FindAncestorOfType<StandardSwitcher>();
			// Closing only while open makes a release after the popup has already closed do
			// nothing. An item outside a switcher is also ignored.
			if ((parent != null) && (parent.IsOpen))
				parent.Close();
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="StandardSwitcherItem"/> is selected.
		/// </summary>
		/// <value>
		/// <c>true</c> if selected; otherwise, <c>false</c>.
		/// </value>
		public bool IsSelected
		{
			get => GetValue(IsSelectedProperty);
			// Setting this raises the class handler registered in the static constructor, which
			// toggles the ":selected" pseudo class.
			set => SetValue(IsSelectedProperty, value);
		}

		/// <summary>
		/// Creates the <see cref="AutomationPeer"/> for this instance.
		/// </summary>
		/// <returns>
		/// The <see cref="AutomationPeer"/> for this instance.
		/// </returns>
		protected override AutomationPeer OnCreateAutomationPeer() => new StandardSwitcherItemAutomationPeer(this);

		/// <summary>
		/// Called whenever the <see cref="IsSelected"/> property value changes.
		/// </summary>
		private void PseudoClassesIsSelectedPropertyChanged() => PseudoClasses.Set(":selected", this.IsSelected);

		/// <summary>
		/// Called when the pointer has been pressed in this control.
		/// </summary>
		/// <param name="e">The event args.</param>
		protected override void OnPointerPressed(PointerPressedEventArgs e)
		{
			// The press only records this item with the switcher. Closing waits for the release,
			// so the pressed item is already marked by the time the popup closes.
			MarkParentForWindowActivation();
			base.OnPointerPressed(e);
		}

		/// <summary>
		/// Called when the pointer has been released in this control.
		/// </summary>
		/// <param name="e">The event args.</param>
		protected override void OnPointerReleased(PointerReleasedEventArgs e)
		{
			// The popup closes on release rather than press, which lets the press first mark this
			// item's window.
			CloseParent();
			base.OnPointerReleased(e);
		}
	}
}
