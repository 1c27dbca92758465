namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using global::Avalonia;
	using global::Avalonia.Automation.Peers;
	using global::Avalonia.Controls;
	using global::Avalonia.Controls.Primitives;
	using global::Avalonia.Styling;
	using global::Avalonia.VisualTree;
	using QuaneniaSoftware.UI.Avalonia;
	using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
	using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
	using QuaneniaSoftware.UI.Avalonia.Data;
	using QuaneniaSoftware.Properties.Bars;
	using System.Windows.Input;
	using global::Avalonia.Controls.Templates;

	/// <summary>
	/// Represents a modern control that displays a set of recent document links for a Windows application.
	/// </summary>
	public class RecentDocumentControl : global::Avalonia.Controls.ItemsControl {
		private CollectionView<RecentDocumentItem> _collectionView;

		/// <summary>Identifies the <see cref="AllowGrouping"/> styled property.</summary>
		public static readonly StyledProperty<bool> AllowGroupingProperty = 
			AvaloniaProperty.Register<RecentDocumentControl, bool>(
				nameof(AllowGrouping),
				true
			);

		/// <summary>Identifies the <see cref="DateTimeColumnText"/> styled property.</summary>
		public static readonly StyledProperty<string> DateTimeColumnTextProperty =
			AvaloniaProperty.Register<RecentDocumentControl, string>(
				nameof(DateTimeColumnText),
				SR.GetString(SRName.UIRecentDocumentControlDateTimeColumnText)
			);

		/// <summary>Identifies the <see cref="GroupContainerTheme"/> styled property.</summary>
		public static readonly StyledProperty<ControlTheme> GroupContainerThemeProperty =
			AvaloniaProperty.Register<RecentDocumentControl, ControlTheme>(
				nameof(GroupContainerTheme));

		/// <summary>Identifies the <see cref="GroupHeaderTemplate"/> styled property.</summary>
		public static readonly StyledProperty<IDataTemplate> GroupHeaderTemplateProperty =
			AvaloniaProperty.Register<RecentDocumentControl, IDataTemplate>(
				nameof(GroupHeaderTemplate));

		/// <summary>Identifies the <see cref="KeyTipText"/> styled property.</summary>
		public static readonly StyledProperty<string> KeyTipTextProperty =
			AvaloniaProperty.Register<RecentDocumentControl, string>(
				nameof(KeyTipText),
				"R",
				validate: KeyTipService.ValidateKeyTipTextPropertyValue
			);

		/// <summary>Identifies the <see cref="MaxDocumentCount"/> styled property.</summary>
		public static readonly StyledProperty<int> MaxDocumentCountProperty =
			AvaloniaProperty.Register<RecentDocumentControl, int>(
				nameof(MaxDocumentCount),
				16
			);

		/// <summary>Identifies the <see cref="NameColumnText"/> styled property.</summary>
		public static readonly StyledProperty<string> NameColumnTextProperty =
			AvaloniaProperty.Register<RecentDocumentControl, string>(
				nameof(NameColumnText),
				SR.GetString(SRName.UIRecentDocumentControlNameColumnText)
			);

		/// <summary>Identifies the <see cref="OpenCommand"/> styled property.</summary>
		public static readonly StyledProperty<ICommand> OpenCommandProperty =
			AvaloniaProperty.Register<RecentDocumentControl, ICommand>(
				nameof(OpenCommand)
			);

		/// <summary>Identifies the <see cref="RecentDocumentTheme"/> styled property.</summary>
		public static readonly StyledProperty<ControlTheme> RecentDocumentThemeProperty =
			AvaloniaProperty.Register<RecentDocumentControl, ControlTheme>(
				nameof(RecentDocumentTheme));

		/// <summary>Identifies the <see cref="UseLargeSize"/> styled property.</summary>
		public static readonly StyledProperty<bool> UseLargeSizeProperty =
			AvaloniaProperty.Register<RecentDocumentControl, bool>(
				nameof(UseLargeSize),
				true
			);

		static RecentDocumentControl() {
			// Toggling grouping routes through InitializeItems, which refreshes the existing view
			// and reassigns ItemsSource.
			AllowGroupingProperty.Changed.AddClassHandler<RecentDocumentControl>(
				(x, _) => x.InitializeItems()
			);
			// The key tip text and the open command are pushed down to each RecentDocumentItem
			// child rather than being read by the items.
			KeyTipTextProperty.Changed.AddClassHandler<RecentDocumentControl>(
				(x, _) => x.OnKeyTipTextChanged()
			);
			MaxDocumentCountProperty.Changed.AddClassHandler<RecentDocumentControl>(
				(x, _) => x.OnMaxDocumentCountChanged()
			);
			OpenCommandProperty.Changed.AddClassHandler<RecentDocumentControl>(
				(x, _) => x.OnOpenCommandChanged()
			);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RecentDocumentControl"/> class.
		/// </summary>
		public RecentDocumentControl() {
			// This runs in the constructor so that a view exists before the template is applied.
			// ItemsSource is left unset here so inline items can still be added; OnApplyTemplate
			// calls InitializeItems, which builds the view and assigns ItemsSource.
			this._collectionView = this.CreateCollectionView(this.Items);
		}

		/// <summary>
		/// Creates a new collection view.
		/// </summary>
		/// <param name="items">The items that will populate the collection view.</param>
		/// <returns>The newly created collection view.</returns>
		/// <exception cref="InvalidCastException">One or more items cannot be cast to <see cref="RecentDocumentItem"/>.</exception>
		private CollectionView<RecentDocumentItem> CreateCollectionView(IEnumerable items) {
			// The cast is attempted only when the source is not already typed. Cast is lazy, so an
			// element of the wrong type may only fail later, when the view enumerates the items.
			if (items is not System.Collections.Generic.IEnumerable<RecentDocumentItem> typedItems) {
				try {
					typedItems = items.Cast<RecentDocumentItem>();
				} catch (InvalidCastException ex) {
					// The exception is rethrown with a message naming the properties involved, and
					// the original cast failure is kept as the inner exception.
					throw new InvalidCastException("The Items or ItemsSource properties of RecentDocumentControl must be populated with RecentDocumentItem types only.", ex);
				}
			}

			var retVal = new CollectionView<RecentDocumentItem>(typedItems) {
				MaxItemCount = this.MaxDocumentCount,
				SortDescriptions = {
					// Pinned go on top, then sort by last opened date/time descending
					new SortDescription<RecentDocumentItem>(x => x.IsPinned ? 0 : 1, ListSortDirection.Ascending),
					new SortDescription<RecentDocumentItem>(x => x.LastOpenedDateTime, ListSortDirection.Descending)
				},
				GroupDescriptions = {
					new GroupDescription<RecentDocumentItem>(this.OnGetGroupName)
				}
			};

			return retVal;
		}

		/// <summary>
		/// Pinned takes precedence over any date, so a pinned item opened today is grouped as
		/// pinned. An item that is null, or has LastOpenedDateTime equal to DateTime.MinValue,
		/// falls into the other group.
		/// </summary>
		private string OnGetGroupName(RecentDocumentItem item) {
			if (item != null) {
				if (item.IsPinned)
					return SR.GetString(SRName.UIRecentDocumentGroupPinnedText);

				// DateTime.MinValue marks an unset date, so such items skip the date buckets.
				if (item.LastOpenedDateTime > DateTime.MinValue) {
					// Only calendar dates are compared, using local time. For example, an item
					// opened at 23:59 yesterday and checked at 00:01 gives days == 1. If
					// DateTime.Now is 10:00 and the item was opened at 18:00 the same day, days is
					// 0 and the item counts as today even though the time is later.
					var days = DateTime.Now.Date.Subtract(item.LastOpenedDateTime.Date).Days;
					if (days == 0)
						return SR.GetString(SRName.UIRecentDocumentGroupTodayText);
					if (days == 1)
						return SR.GetString(SRName.UIRecentDocumentGroupYesterdayText);
					// This check runs only after today and yesterday are ruled out, so future
					// covers items dated tomorrow or later. An item dated later today was already
					// returned as today.
					if (item.LastOpenedDateTime > DateTime.Now)
						return SR.GetString(SRName.UIRecentDocumentGroupFutureText);
					return SR.GetString(SRName.UIRecentDocumentGroupOlderText);
				}
			}

			return SR.GetString(SRName.UIRecentDocumentGroupOtherText);
		}

		/// <summary>
		/// Called when the value of the <see cref="KeyTipText"/> property has changed.
		/// </summary>
		private void OnKeyTipTextChanged() {
			// Every child RecentDocumentItem gets the same key tip text; the item argument is
			// ignored.
			BarsHelper.TransferPropertyValueToItemsControlChildren<RecentDocumentItem>(
				this,
				KeyTipService.KeyTipTextProperty,
				(x) => KeyTipText
			);
		}

		/// <summary>
		/// Only the cap on the existing view is updated. Before the first InitializeItems there is
		/// no view, and CreateCollectionView reads MaxDocumentCount when it builds one.
		/// </summary>
		private void OnMaxDocumentCountChanged() {
			if (this._collectionView != null) {
				this._collectionView.MaxItemCount = this.MaxDocumentCount;
				// The cap changes which children are visible, so the automation peer's cached
				// children would be out of date.
				this.InvalidateAutomationPeerCache();
			}
		}

		/// <summary>
		/// Called when the value of the <see cref="OpenCommand"/> property has changed.
		/// </summary>
		private void OnOpenCommandChanged() {
			// Every child gets the same command, so the item must travel as the command parameter
			// to tell documents apart.
			BarsHelper.TransferPropertyValueToItemsControlChildren<RecentDocumentItem>(
				this,
				Button.CommandProperty,
				(x) => OpenCommand
			);
		}

		/// <summary>
		/// Updates the internal state of the automation peer cache.
		/// </summary>
		private void InvalidateAutomationPeerCache() {
			// The reset happens only when an automation peer already exists for this control. A
			// peer of a different type is left alone.
			if (ControlAutomationPeer.FromElement(this) is RecentDocumentControlAutomationPeer peer)
				peer.ResetChildrenCache();
		}

		/// <summary>
		/// Resets the scroll offset to the beginning, if possible.
		/// </summary>
		private void ResetScrollOffset() {
			var scrollViewer = this.FindDescendantOfType<ScrollViewer>();
			scrollViewer?.ScrollToHome();
		}

		/// <summary>
		/// Initializes the items.
		/// </summary>
		private void InitializeItems() {
			// When ItemsSource is already this control's own view or its Groups, the view is
			// refreshed in place rather than rebuilt. Otherwise the view would be wrapped inside a
			// new view of itself. Any other ItemsSource value means the caller supplied new data,
			// so a fresh view is created over it.
			if ((this._collectionView != null) && ((this._collectionView == this.ItemsSource) || (this._collectionView.Groups == this.ItemsSource))) {
				_collectionView.Refresh();
			} else {
				// ItemsSource takes precedence; the inline Items collection is the source only
				// when no ItemsSource is set, and its items are then moved into the view.
				IEnumerable source = this.ItemsSource;
				if (source == null) {
					source = this.Items.Cast<object>().ToList();
					this.Items.Clear();
				}
				this._collectionView = this.CreateCollectionView(source);
			}
			// Grouping swaps ItemsSource between the view's Groups and the flat view. Both come
			// from the same view, so toggling AllowGrouping keeps the sorting and the MaxItemCount
			// cap.
			this.ItemsSource = (this.AllowGrouping ? this._collectionView.Groups : this._collectionView);

			// The set of items exposed to automation may have changed, so the cached peer children
			// are discarded.
			this.InvalidateAutomationPeerCache();
		}

		/// <summary>
		/// Gets or sets a value indicating whether grouping is allowed on the control.
		/// </summary>
		/// <value>
		/// <c>true</c> if grouping is allowed on the control; otherwise, <c>false</c>. The default is <c>true</c>.
		/// </value>
		public bool AllowGrouping {
			get => this.GetValue<bool>(AllowGroupingProperty);
			set => this.SetValue(AllowGroupingProperty, value);
		}

		/// <summary>
		/// Undoes the effects of the <see cref="PrepareContainerForItemOverride(Control,object,int)" /> method.
		/// </summary>
		/// <param name="container">The container element.</param>
		protected override void ClearContainerForItemOverride(Control container) {
			// The name and the ItemsSource are cleared so a recycled GroupItem does not keep a
			// reference to the previous group's items.
			if (container is GroupItem groupItem) {
				groupItem.Name = null;
				groupItem.ItemsSource = null;
			}
			base.ClearContainerForItemOverride(container);
		}

		/// <summary>
		/// Creates or identifies the element that is used to display the given item.
		/// </summary>
		/// <param name="item">The item to correlate the container for.</param>
		/// <param name="index">The index of the item in the collection.</param>
		/// <param name="recycleKey">
		/// When this method returns true, contains a value that should be passed back by
		/// ItemContainerGenerator.Realize in order to realize the container. E.g. if you are
		/// creating a new container, this parameter is irrelevant. If you are returning a recycled
		/// container that was marked with ItemContainerGenerator.Recycle(), you should pass
		/// back the recycleKey that was passed to Recycle() as this parameter.
		/// </param>
		/// <returns>
		/// The element that is used to display the given item.
		/// </returns>
		protected override Control CreateContainerForItemOverride(object item, int index, object recycleKey) {
			// When grouping is on, the top-level items are groups and need GroupItem containers.
			// Otherwise each item gets a RecentDocumentItem container.
			if (item is CollectionViewGroup)
				return new GroupItem();

			return new RecentDocumentItem();
		}

		/// <summary>
		/// Gets or sets the column header text to display for the date/time section of the control.
		/// </summary>
		/// <value>
		/// The column header text to display for the date/time section of the control. The default is <c>Date</c>.
		/// </value>
		public string DateTimeColumnText {
			get => this.GetValue<string>(DateTimeColumnTextProperty);
			set => this.SetValue(DateTimeColumnTextProperty, value);
		}

		/// <summary>
		/// Gets or sets the theme to use for the group container.
		/// </summary>
		public ControlTheme GroupContainerTheme {
			get => this.GetValue(GroupContainerThemeProperty);
			set => this.SetValue(GroupContainerThemeProperty, value);
		}

		/// <summary>
		/// Gets or sets the group header template.
		/// </summary>
		/// <value>The group header template.</value>
		public IDataTemplate GroupHeaderTemplate {
			get => this.GetValue(GroupHeaderTemplateProperty);
			set => this.SetValue(GroupHeaderTemplateProperty, value);
		}

		/// <summary>
		/// Gets or sets the key tip text which displays in the ToolTip which displays when a sibling <see cref="RecentDocumentItem"/>'s KeyTip is activated.
		/// </summary>
		/// <value>The key tip text.</value>
		public string KeyTipText {
			get => this.GetValue<string>(KeyTipTextProperty);
			set => this.SetValue(KeyTipTextProperty, value);
		}

		/// <summary>
		/// Gets or sets the maximum number of documents to bind to the control.
		/// </summary>
		/// <value>
		/// The maximum number of documents to bind to the control. The default is 16.
		/// </value>
		public int MaxDocumentCount {
			get => this.GetValue<int>(MaxDocumentCountProperty);
			set => this.SetValue(MaxDocumentCountProperty, value);
		}

		/// <summary>
		/// Gets or sets the column header text to display for the name section of the control.
		/// </summary>
		/// <value>
		/// The column header text to display for the name section of the control. The default is <c>Name</c>.
		/// </value>
		public string NameColumnText {
			get => this.GetValue<string>(NameColumnTextProperty);
			set => this.SetValue(NameColumnTextProperty, value);
		}

		/// <summary>
		/// Called to determine if the control needs a container for the given item.
		/// </summary>
		/// <param name="item">The item to evaluate.</param>
		/// <param name="index">The index of the item in the collection.</param>
		/// <param name="recycleKey">When the call returns <c>true</c>, indicates the key that can be used by the panel to recycle existing containers.</param>
		/// <returns><c>true</c> if the control determines it needs a container for the item; otherwise <c>false</c>.</returns>
		protected override bool NeedsContainerOverride(object item, int index, out object recycleKey) => base.NeedsContainer<RecentDocumentItem>(item, out recycleKey);

		/// <summary>
		/// Called each time a new Visual object has been created through the Avalonia
		/// templating system.
		/// </summary>
		/// <param name="e">The event args for the related event.</param>
		protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
			base.OnApplyTemplate(e);
			this.InitializeItems();
		}

		/// <summary>
		/// Invoked when an unhandled <see cref="E:AttachedToVisualTree">AttachedToVisualTree</see> routed event reaches an element in its route that is derived from this class.
		/// </summary>
		/// <param name="e">The event args for the related event.</param>
		protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
			base.OnAttachedToVisualTree(e);
			// The list is scrolled back to the top each time the control is attached, so reopening
			// shows the newest entries first.
			this.ResetScrollOffset();
		}

		/// <summary>
		/// Creates the automation peer for this control.
		/// </summary>
		/// <returns>The automation peer to be used when an automation framework connects.</returns>
		protected override AutomationPeer OnCreateAutomationPeer() {
			return new RecentDocumentControlAutomationPeer(this);
		}

		/// <summary>
		/// Gets or sets the command to execute when a recent document is clicked.
		/// </summary>
		/// <value>The command to execute when a recent document is clicked.</value>
		public ICommand OpenCommand {
			get => this.GetValue<ICommand>(OpenCommandProperty);
			set => this.SetValue(OpenCommandProperty, value);
		}

		/// <summary>
		/// Prepares the specified element to display the specified item.
		/// </summary>
		/// <param name="container">The container element.</param>
		/// <param name="item">The item to display.</param>
		/// <param name="index">The index of the item in the ItemsControl.</param>
		protected override void PrepareContainerForItemOverride(Control container, object item, int index) {
			base.PrepareContainerForItemOverride(container, item, index);
			if (container is GroupItem groupItem) {
				if (item is CollectionViewGroup cvGroup) {
					groupItem.Header = cvGroup.Name;
					// The group's items are handed to the GroupItem, which renders them in turn.
					groupItem.ItemsSource = cvGroup.Items;
				}
			}
		}

		/// <summary>
		/// Gets or sets the theme to use for the recent document.
		/// </summary>
		public ControlTheme RecentDocumentTheme {
			get => this.GetValue(RecentDocumentThemeProperty);
			set => this.SetValue(RecentDocumentThemeProperty, value);
		}

		/// <summary>
		/// Refreshes the view by causing the data to be recalculated and clearing the cache.
		/// </summary>
		public void Refresh() {
			// If no view has been created yet, this does nothing.
			this._collectionView?.Refresh();
		}

		/// <summary>
		/// Gets or sets a value indicating whether to use the large size for the icons.
		/// </summary>
		/// <value>
		/// <c>true</c> to use the large size for the icons; otherwise, <c>false</c> to use the small size. The default is <c>true</c>.
		/// </value>
		public bool UseLargeSize {
			get => this.GetValue<bool>(UseLargeSizeProperty);
			set => this.SetValue(UseLargeSizeProperty, value);
		}
    }
}
