namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars {
	using global::Avalonia.Input;
	using global::Avalonia.Interactivity;

	/// <summary>
	/// Provides routed event arguments for the <see cref="Ribbon.QuickAccessToolBarItemAddedEvent"/>.
	/// </summary>
	public class RibbonQuickAccessToolBarItemAddedEventArgs : RoutedEventArgs {

		private readonly string key;
		private readonly object item;

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonQuickAccessToolBarItemAddedEventArgs"/> class.
		/// </summary>
		/// <param name="key">The unique key for the command that was added.</param>
		/// <param name="item">The item that was added to the quick access toolbar.</param>
		public RibbonQuickAccessToolBarItemAddedEventArgs(string key, object item) {
			// The routed event is fixed here, so raising these args always targets the added event
			// regardless of the caller.
			RoutedEvent = Ribbon.QuickAccessToolBarItemAddedEvent;
			this.key = key;
			this.item = item;
		}

		/// <summary>
		/// Gets the key.
		/// </summary>
		/// <value>The key.</value>
		public string Key => key;

		/// <summary>
		/// Gets the added item.
		/// </summary>
		/// <value>The item.</value>
		public object Item => item;
	}
}
