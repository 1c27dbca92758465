using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars {
	/// <summary>
	/// Provides information about a menu-related event (e.g. opening, opened, closing, closed).
	/// </summary>
	public class BarMenuEventArgs : CancelRoutedEventArgs {

	    /// <summary>
	    /// The kind is fixed at construction, while the menu and owner can be set later by the
	    /// event raiser.
	    /// </summary>
	    private readonly BarMenuKind kind;
	    private AvaloniaObject? menu;
	    private object? owner;

	    /// <summary>
		/// Initializes a new instance of the <see cref="BarMenuEventArgs"/> class.
		/// </summary>
	    public BarMenuEventArgs(BarMenuKind kind)
	    {
		    this.kind = kind;
	    }

	    /// <summary>
	    /// Gets the items collection of the <see cref="BarMenuEventArgs"/> <see cref="Menu"/>.
	    /// </summary>
	    /// <value>
	    /// The items collection of the <see cref="BarMenuEventArgs"/> <see cref="Menu"/>.
	    /// </value>
	    public ItemCollection? Items {
		    get {
			    // MenuFlyout is tested first because it is not an ItemsControl; any other menu
			    // object gives null.
			    switch (menu) {
				    case MenuFlyout menuFlyout:
					    return menuFlyout.Items;
				    case ItemsControl itemsControl:
					    return itemsControl.Items;
				    default:
					    return null;
			    }
		    }
	    }

	    /// <summary>
	    /// Gets type of the menu for this event.
	    /// </summary>
	    public BarMenuKind Kind => kind;

	    /// <summary>
		/// Gets and sets the menu for this event.
		/// </summary>
	    public AvaloniaObject? Menu {
		    get => menu;
			set => menu = value;
	    }

	    /// <summary>
		/// Gets and sets the owner of the menu.
		/// </summary>
	    public object? Owner {
		    get => owner;
		    set => owner = value;
	    }
    }
}
