namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars {
	using global::Avalonia.Input;
	using global::Avalonia.Interactivity;

	/// <summary>
	/// Provides routed event arguments for the <see cref="Ribbon.QuickAccessToolBarItemAddingEvent"/>.
	/// </summary>
	public class RibbonQuickAccessToolBarItemAddingEventArgs : CancelRoutedEventArgs {

		private readonly string key;
		private object item;

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonQuickAccessToolBarItemAddingEventArgs"/> class.
		/// </summary>
		/// <param name="key">The unique key for the command that was added.</param>
		/// <param name="item">The item that was added to the quick access toolbar.</param>
		public RibbonQuickAccessToolBarItemAddingEventArgs(string key, object item) {
			// The routed event is fixed here; handlers may set Cancel to stop the add, as the base
			// class is cancelable.
			RoutedEvent = Ribbon.QuickAccessToolBarItemAddingEvent;
			this.key = key;
			this.Item = item;
		}

		/// <summary>
		/// Gets the key.
		/// </summary>
		/// <value>The key.</value>
		public string Key => key;

		/// <summary>
		/// Gets or sets the item.
		/// </summary>
		/// <value>The item.</value>
		public object Item {
			// Unlike the added event, the item is settable so a handler can substitute a different
			// item before it is added.
			get => item;
			set => item = value;
		}
	}
}
