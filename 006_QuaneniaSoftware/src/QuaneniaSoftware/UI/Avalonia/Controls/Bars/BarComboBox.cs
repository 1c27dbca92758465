using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.Logging;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Input;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Metadata;
using Avalonia.Threading;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a text input area and a dropdown menu that displays a collection of items where one may be selected.
/// </summary>
[PseudoClasses(
	":editable")]
[TemplatePart(
	"PART_DropDownButton", typeof(BarComboBoxDropDownButton), IsRequired = true)]
[TemplatePart(
	"PART_TextBox", typeof(EmbeddedTextBox), IsRequired = true)]
public class BarComboBox : BarMenuGalleryHostBase, ISupportsStarSizing, IVariantSizeItem
{
	private static readonly Logger? Logger = LoggerFactory.DefaultInstance.CreateLogger<BarComboBox>();

	private BindingExpressionHelper? bindingHelper;
	private BarComboBoxDropDownButton? dropDownButton;
	private bool isCommittingText;
	private bool isSettingText;
	private DispatcherTimer? keyboardInputBufferTimer;
	private string? committedText;
	private WeakEventListener<BarComboBox, PropertyChangedEventArgs>? selectedItemHandler;
	private EmbeddedTextBox? textBox;

	/// <summary>
	/// Identifies the <see cref="HasLabelProperty"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> HasLabelProperty =
		BarControlService.HasLabelProperty.AddOwner<BarComboBox>();

	/// <summary>
	/// Identifies the <see cref="InlineIconProperty"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> InlineIconProperty =
		AvaloniaProperty.Register<BarComboBox, object?>("InlineIcon");

	/// <summary>
	/// Identifies the <see cref="InlineIconMemberBindingProperty"/> property.
	/// </summary>
	public static readonly StyledProperty<BindingBase?> InlineIconMemberBindingProperty =
		AvaloniaProperty.Register<BarComboBox, BindingBase?>("InlineIconMemberBinding");

	/// <summary>
	/// Identifies the <see cref="IsEditableProperty"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsEditableProperty =
		AvaloniaProperty.Register<BarComboBox, bool>(
			nameof(IsEditable), false);

	/// <summary>
	/// Identifies the <see cref="IsPopupOpenProperty"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsPopupOpenProperty =
		AvaloniaProperty.Register<BarComboBox, bool>(
			nameof(IsPopupOpen), false);

	/// <summary>
	/// Identifies the <see cref="IsPreviewEnabledWhenPopupClosedProperty"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsPreviewEnabledWhenPopupClosedProperty =
		AvaloniaProperty.Register<BarComboBox, bool>(
			nameof(IsPreviewEnabledWhenPopupClosed), false);

	/// <summary>
	/// Identifies the <see cref="IsReadOnlyProperty"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsReadOnlyProperty =
		global::Avalonia.Controls.TextBox.IsReadOnlyProperty.AddOwner<BarComboBox>();

	/// <summary>
	/// Identifies the <see cref="IsStarSizingAllowedProperty"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsStarSizingAllowedProperty =
		AvaloniaProperty.Register<BarComboBox, bool>(
			nameof(IsStarSizingAllowed), defaultValue: false);

	/// <summary>
	/// Identifies the <see cref="IsTextCompletionEnabledProperty"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsTextCompletionEnabledProperty =
		AvaloniaProperty.Register<BarComboBox, bool>(
			nameof(IsTextCompletionEnabled), defaultValue: true);

	/// <summary>
	/// Identifies the <see cref="IsTextSearchCaseSensitiveProperty"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsTextSearchCaseSensitiveProperty =
		AvaloniaProperty.Register<BarComboBox, bool>(
			nameof(IsTextSearchCaseSensitive), defaultValue: false);

	/// <summary>
	/// Identifies the <see cref="IsUnmatchedTextAllowedProperty"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsUnmatchedTextAllowedProperty =
		AvaloniaProperty.Register<BarComboBox, bool>(
			nameof(IsUnmatchedTextAllowed), defaultValue: true);

	/// <summary>
	/// Identifies the <see cref="KeyTipTextProperty"/> property.
	/// </summary>
	public static readonly StyledProperty<string?> KeyTipTextProperty =
		KeyTipService.KeyTipTextProperty.AddOwner<BarComboBox>();

	/// <summary>
	/// Identifies the <see cref="MaxPopupHeightProperty"/> property.
	/// </summary>
	public static readonly StyledProperty<double> MaxPopupHeightProperty =
		AvaloniaProperty.Register<BarComboBox, double>(
			nameof(MaxPopupHeight), defaultValue: double.PositiveInfinity);

	/// <summary>
	/// Identifies the <see cref="PlaceholderTextProperty"/> property.
	/// </summary>
	public static readonly StyledProperty<string?> PlaceholderTextProperty =
		AvaloniaProperty.Register<BarComboBox, string?>(
			nameof(PlaceholderText));

	/// <summary>
	/// Identifies the <see cref="PopupIndicatorTemplateProperty"/> property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> PopupIndicatorTemplateProperty =
		AvaloniaProperty.Register<BarComboBox, IDataTemplate?>(
			nameof(PopupIndicatorTemplate));

	/// <summary>
	/// Identifies the <see cref="RequestedWidth"/> property.
	/// </summary>
	public static readonly StyledProperty<double> RequestedWidthProperty =
		AvaloniaProperty.Register<BarComboBox, double>(
			nameof(RequestedWidth), defaultValue: 110d, validate: DoubleExtensions.IsNonnegative);

	/// <summary>
	/// Identifies the <see cref="ScreenTipFooterProperty"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> ScreenTipFooterProperty =
		ScreenTipService.ScreenTipFooterProperty.AddOwner<BarComboBox>();

	/// <summary>
	/// Identifies the <see cref="ScreenTipHeaderProperty"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> ScreenTipHeaderProperty =
		ScreenTipService.ScreenTipHeaderProperty.AddOwner<BarComboBox>();

	/// <summary>
	/// Identifies the <see cref="TextProperty"/> property.
	/// </summary>
	public static readonly StyledProperty<string?> TextProperty =
		AvaloniaProperty.Register<BarComboBox, string?>(
			nameof(Text), String.Empty, defaultBindingMode: BindingMode.TwoWay);

	/// <summary>
	/// Identifies the <see cref="TextMemberBindingProperty"/> property.
	/// </summary>
	public static readonly StyledProperty<BindingBase?> TextMemberBindingProperty =
		AvaloniaProperty.Register<BarComboBox, BindingBase?>("TextMemberBinding");

	/// <summary>
	/// Identifies the <see cref="ToolBarItemCollapseBehaviorProperty"/> property.
	/// </summary>
	public static readonly StyledProperty<ItemCollapseBehavior> ToolBarItemCollapseBehaviorProperty =
		BarControlService.ToolBarItemCollapseBehaviorProperty.AddOwner<BarComboBox>();

	/// <summary>
	/// Identifies the <see cref="ToolBarItemVariantBehaviorProperty"/> property.
	/// </summary>
	public static readonly StyledProperty<ItemVariantBehavior> ToolBarItemVariantBehaviorProperty =
		BarControlService.ToolBarItemVariantBehaviorProperty.AddOwner<BarComboBox>();

	/// <summary>
	/// Identifies the <see cref="UnmatchedTextCommandProperty"/> property.
	/// </summary>
	public static readonly StyledProperty<ICommand?> UnmatchedTextCommandProperty =
		AvaloniaProperty.Register<BarComboBox, ICommand?>(
			nameof(UnmatchedTextCommand));

	/// <summary>
	/// Identifies the <see cref="VariantSizeProperty"/> property.
	/// </summary>
	public static readonly StyledProperty<VariantSize> VariantSizeProperty =
		BarControlService.VariantSizeProperty.AddOwner<BarComboBox>();

	/// <summary>
	/// Identifies the <see cref="PopupClosedEvent"/> routed event.
	/// </summary>
	public static readonly RoutedEvent<RoutedEventArgs> PopupClosedEvent =
		RoutedEvent.Register<BarComboBox, RoutedEventArgs>(
			nameof(PopupClosed), RoutingStrategies.Bubble);

	/// <summary>
	/// Identifies the <see cref="PopupOpenedEvent"/> routed event.
	/// </summary>
	public static readonly RoutedEvent<RoutedEventArgs> PopupOpenedEvent =
		RoutedEvent.Register<BarComboBox, RoutedEventArgs>(
			nameof(PopupOpened), RoutingStrategies.Bubble);

	/// <summary>
	/// Identifies the <see cref="PopupOpeningEvent"/> routed event.
	/// </summary>
	public static readonly RoutedEvent<CancelRoutedEventArgs> PopupOpeningEvent =
		RoutedEvent.Register<BarComboBox, CancelRoutedEventArgs>(
			nameof(PopupOpening), RoutingStrategies.Bubble);

	/// <summary>
	/// Identifies the <see cref="BarComboBox.TextCommittedEvent"/> routed event.
	/// </summary>
	public static readonly RoutedEvent<RoutedEventArgs> TextCommittedEvent =
		RoutedEvent.Register<BarComboBox, RoutedEventArgs>(
			nameof(TextCommitted), RoutingStrategies.Bubble);

	/// <summary>
	/// Occurs when the popup is closed.
	/// </summary>
	public event EventHandler<RoutedEventArgs> PopupClosed
	{
		add => AddHandler(PopupClosedEvent, value);
		remove => RemoveHandler(PopupClosedEvent, value);
	}

	/// <summary>
	/// Occurs when the popup is opened.
	/// </summary>
	public event EventHandler<RoutedEventArgs> PopupOpened
	{
		add => AddHandler(PopupOpenedEvent, value);
		remove => RemoveHandler(PopupOpenedEvent, value);
	}

	/// <summary>
	/// Occurs when the popup is opening.
	/// </summary>
	public event EventHandler<CancelRoutedEventArgs> PopupOpening
	{
		add => AddHandler(PopupOpeningEvent, value);
		remove => RemoveHandler(PopupOpeningEvent, value);
	}

	/// <summary>
	/// Occurs when the text is committed.
	/// </summary>
	public event EventHandler<RoutedEventArgs> TextCommitted
	{
		add => AddHandler(TextCommittedEvent, value);
		remove => RemoveHandler(TextCommittedEvent, value);
	}

	static BarComboBox()
	{
		// Override base properties
		BarControlService.HasExternalHeaderProperty.OverrideDefaultValue<BarComboBox>(true);
		BarControlService.IsVerticalLayoutOrientationSupportedProperty.OverrideDefaultValue<BarComboBox>(false);
		MaxMenuColumnCountProperty.OverrideDefaultValue<BarComboBox>(1);
		BarControlService.PanelSpacingSuggestionProperty.OverrideDefaultValue<BarComboBox>(PanelSpacingSuggestion.Both);
		IsTextSearchEnabledProperty.OverrideDefaultValue<BarComboBox>(true);

		// Override metadata
		IsVisibleProperty.OverrideMetadata<BarComboBox>(new (defaultValue: true, defaultBindingMode: BindingMode.Default, (_, b) => ((BarComboBox)_).VariantSize != VariantSize.Collapsed && b));

		// Property changed handlers
		InlineIconMemberBindingProperty.Changed.AddClassHandler<BarComboBox>((x, _) => x.UpdateInlineIconFromValue());
		IsEditableProperty.Changed.AddClassHandler<BarComboBox>((x, _) => x.UpdateStyleClasses());
		IsPopupOpenProperty.Changed.AddClassHandler<BarComboBox>((x, _) => x.UpdatePopupState());
		TextMemberBindingProperty.Changed.AddClassHandler<BarComboBox>((x, _) => x.UpdateTextFromValue());
		ScreenTipService.ConfigureScreenTipProperties<BarComboBox>();
		KeyTipService.KeyTipInvokedEvent.AddClassHandler<BarComboBox>(OnKeyTipInvoked);
		KeyTipService.KeyTipOpeningEvent.AddClassHandler<BarComboBox>(OnKeyTipOpening);
	}

	private string inputBuffer = string.Empty;

	/// <summary>
	/// Initializes a new instance of the <see cref="BarComboBox"/> class.
	/// </summary>
	public BarComboBox()
	{
		SelectionChanged += OnSelectionChangedHandler;

		this.UpdateStyleClasses();
	}

	/// <inheritdoc/>
	int IVariantSizeItem.GetVariantStepCount(VariantSize variantSize)
		=> 1;

	/// <inheritdoc/>
	bool IVariantSizeItem.IsVariantSizeSupported(IVariantSizeItemContainer container, VariantSize variantSize)
		=> variantSize <= VariantSize.Compact;

	/// <inheritdoc/>
	Size IVariantSizeItem.MeasureDesiredSize(IVariantSizeItemContainer container, Size availableSize)
	{
		ArgumentNullException.ThrowIfNull(container);
		// Measuring with infinite width gives the natural width. The height is limited to the
		// container's ascent for the available size. The arguments are named as the parameters
		// of CreateSize.
		Measure(container.CreateSize(
			extent: double.PositiveInfinity,
			ascent: container.GetSizeAscent(availableSize)));
		return DesiredSize;
	}

	/// <inheritdoc/>
	int IVariantSizeItem.VariantStepIndex
	{
		get => 0;
		set { }
	}

	/// <summary>
	/// Attaches/detaches handlers to the selected item for data updates.
	/// </summary>
	private void AttachDetachSelectedItemHandlers()
	{
		// Any previous listener is detached first, so only the current selected item is ever
		// observed.
		if (this.selectedItemHandler is not null)
		{
			this.selectedItemHandler.Detach();
			this.selectedItemHandler = null;
		}

		// Items are observed only while loaded. Calling this from OnUnloaded therefore detaches
		// without attaching again.
		if (this.IsLoaded)
		{
			var selectedItem = SelectedItem;
			if (selectedItem is INotifyPropertyChanged n)
			{
				// A weak listener is used so that a long-lived data item does not keep the control
				// alive. Its detach action removes the subscription from that same item.
				this.selectedItemHandler = new(this, static (instance, source, eventArgs) => instance.OnSelectedItemPropertyChanged(source, eventArgs), (weakEventListener) => n.PropertyChanged -= weakEventListener.OnEvent);
				n.PropertyChanged += this.selectedItemHandler.OnEvent;
			}
		}
	}

	/// <summary>
	/// Commits the current text and performs any necessary operation based on its value.
	/// </summary>
	/// <returns>
	/// <see langword="true"/> if the text was committed and a related operation performed; otherwise, <see langword="false"/>.
	/// </returns>
	internal bool CommitText()
	{
		// This re-entrancy guard matters because committing changes the selection and may move
		// focus. Either can lead back here, for example through LostFocus, and a nested call
		// returns false.
		if (this.isCommittingText)
			return false;

		this.isCommittingText = true;
		try
		{
			string text = Text;
			bool matchFound = false;
			var matchingItem = IsTextSearchEnabled
				? this.FindItemFromText(text, 0, out matchFound)
				: null;
			bool committed = false;
			if (matchFound && matchingItem is not null)
			{
				// The committed text is recorded before the selection changes. IsDirty is then
				// false, and the selection-change handler, which is skipped while committing,
				// cannot overwrite the text.
				this.SetCurrentText(this.GetStringValue(matchingItem));
				TextBox?.SelectAll();

				// This pushes the matched item's text to any two-way Text binding before the
				// selection and command run.
				this.PerformPostEditTransactions();

				committed = this.SelectItemAndExecuteCommand(matchingItem);
			}
			else
			{
				// If no match, determine whether to clear or revert text
				var command = UnmatchedTextCommand;
				// Unmatched text is accepted only when allowed and when the command can run with
				// it. A null command goes through CommandHelper.CanExecute, and the branch also
				// treats a null command as acceptable. Otherwise the text reverts to the last
				// committed value.
				if (IsUnmatchedTextAllowed && CommandHelper.CanExecute(command, text))
				{
					// Clearing the selection while isCommittingText is set keeps the typed text.
					// The selection handler skips UpdateTextFromValue during a commit.
					this.SelectedItem = null;

					// Execute the command, if specified
					if (command is not null)
						CommandHelper.Invoke(command, text, CommandOperation.Execute);

					committed = true;
					// The typed text becomes the committed text, so a later LostFocus does not
					// commit it again.
					this.committedText = text;
				}
				else
				{
					this.RevertEditTextToSelectedItemText();
				}
			}

			// TextCommitted is raised only after a successful commit, never on revert.
			if (committed)
				this.RaiseTextCommitted();

			return committed;
		}
		finally
		{
			// The flag is reset in finally so that a throwing command cannot leave commits
			// permanently blocked.
			this.isCommittingText = false;
		}
	}

	/// <summary>
	/// Gets the drop-down button.
	/// </summary>
	internal BarComboBoxDropDownButton? DropDownButton
	{
		get => this.dropDownButton;
		private set
		{
			if (this.dropDownButton != value)
			{
				if (this.dropDownButton is not null)
				{
					BarsHelper.ClearCommonParentElementPropertyBindings(this.dropDownButton);

					this.dropDownButton.Closed -= DropDownButton_Closed;
					this.dropDownButton.Opened -= DropDownButton_Opened;
					this.dropDownButton.Opening -= DropDownButton_Opening;
				}

				this.dropDownButton = value;

				if (this.dropDownButton is not null)
				{
					BarsHelper.BindToCommonPropertiesFromParentElement(this.dropDownButton, this);

					this.dropDownButton.Closed += DropDownButton_Closed;
					this.dropDownButton.Opened += DropDownButton_Opened;
					this.dropDownButton.Opening += DropDownButton_Opening;
				}
			}
		}
	}

	/// <summary>
	/// Returns a value indicating whether the specified text and offset index match a corresponding item.
	/// </summary>
	/// <param name="text">The text to use.</param>
	/// <param name="offsetIndex">The index at which to offset the beginning of the search.</param>
	/// <param name="found">
	/// <see langword="true"/> if an exactly matching item was found; otherwise, <see langword="false"/>.
	/// </param>
	/// <returns>The exactly matching item, else the first partially matching item, or <c>null</c> if no item matches.</returns>
	private object? FindItemFromText(string text, int offsetIndex, out bool found)
	{
		object? firstStartsWith = null;
		found = false;

		// Null or empty text never matches. It returns null with found set to false, so callers
		// treat it as no match.
		if (!string.IsNullOrEmpty(text))
		{
			// Both checks use ordinal comparison. Case is ignored unless IsTextSearchCaseSensitive
			// is set.
			var comparison = this.IsTextSearchCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
			int itemCount = this.Items.Count;
			int i = offsetIndex;
			// The search wraps around, so every item is checked exactly once. For example, with 5
			// items and offset 3 the order is 3, 4, 0, 1, 2. An exact match returns at once.
			// Otherwise the first prefix match in that order is kept, which is why a non-editable
			// box starting at the selected index moves forward through items that share a prefix.
			while (i < itemCount)
			{
				object? item = this.Items[i];
				string? itemText = this.GetStringValue(item);
				// Items whose text is empty are skipped, so an empty string can never be an exact
				// or prefix match.
				if (!string.IsNullOrEmpty(itemText))
				{
					// Check for exact match
					if (itemText.Equals(text, comparison))
					{
						found = true;
						return item;
					}

					// Check for partial match
					if (firstStartsWith is null &&
						itemText.StartsWith(text, comparison))
					{
						firstStartsWith = item;
					}
				}

				// Check next index
				if (++i >= itemCount)
					i = 0;

				// Check if already searched entire list
				if (i == offsetIndex)
					break;
			}
		}

		return firstStartsWith;
	}

	/// <summary>
	/// Returns the string value of an item.
	/// </summary>
	/// <param name="item">The item to inspect.</param>
	/// <returns>The string value of an item.</returns>
	private string GetStringValue(object? item)
	{
		if (item is not null)
		{
			// If the item is a control, try its text search
			if (item is Control control)
			{
				var controlText = TextSearch.GetText(control);
				if (!string.IsNullOrEmpty(controlText))
					return controlText;
			}

			if (this.TextMemberBinding is { } binding)
			{
				bindingHelper ??= new();
				var value = this.bindingHelper.GetBindingValue<object>(binding, item);
				if (value is not null)
					return value.ToString() ?? string.Empty;
			}

			return item.ToString() ?? string.Empty;
		}
		return string.Empty;
	}

	/// <summary>
	/// Updates the highlighted item based on the current or referenced text.
	/// </summary>
	/// <param name="text">The text to use in performing any string matching when not <c>null</c>.</param>
	/// <remarks>Returns any match that was found.</remarks>
	internal bool HighlightItemFromTextAndPerformCompletion(string? text = null)
	{
		text ??= this.Text;

		// Check for focus based on the mode
		bool focused;
		if (this.IsEditable)
			focused = this.TextBox is not null && this.TextBox.IsFocused == true;
		else
			focused = this.IsFocused || this.galleryHost is not null && this.galleryHost.IsKeyboardFocusWithin == true;

		// isSettingText stops the completion's own SetText from re-entering this method. Without
		// it, inserted text would be matched and completed again.
		if (!this.isSettingText && focused && !string.IsNullOrEmpty(text))
		{
			bool matchFound = false;
			// Editable mode always searches from the first item. Non-editable mode starts at the
			// selected item so that repeated typing keeps matching from the current position.
			int startIndex = this.IsEditable ? 0 : this.SelectedIndex.ClampToNonnegative();
			var matchingItem = IsTextSearchEnabled
				? this.FindItemFromText(text, startIndex, out matchFound)
				: null;

			if (!this.IsEditable)
			{
				if (matchingItem is not null && this.SelectedItem != matchingItem)
				{
					// Set the selected item
					this.SelectItemAndExecuteCommand(matchingItem);

					// Update focus
					if (this.galleryHost?.IsKeyboardFocusWithin == true)
						((this.galleryHost.ContainerFromItem(matchingItem) as BarGalleryItem))?.Focus();
				}

				// In non-editable mode the result only says whether something matched. Even a
				// match on the already selected item counts, so OnTextInput keeps the typed
				// buffer.
				return matchingItem is not null;
			}
			else if (IsTextCompletionEnabled)
			{
				if (IsPopupOpen || IsPreviewEnabledWhenPopupClosed)
					this.HighlightItemAndScrollToIt(matchingItem);

				// Completion only runs on a prefix match. When the text already matches exactly
				// there is nothing to append.
				if (matchingItem is not null &&
					this.TextBox is not null &&                             // Editable mode
					!matchFound &&                                          // Current text is not exactly matching, which is when selection positioning would already be set
					this.IsTextCompletionEnabled)                           // Text completion is enabled
				{
					// Determine remainder text
					string fullText = this.GetStringValue(matchingItem);
					if (!string.IsNullOrEmpty(fullText))
					{
						// Completion keeps what the user typed and appends the rest of the item's
						// text. For example, typing "ap" against "Apple" gives remainder 3 and new
						// text "apple". The caret lands at 2 and characters 2 to 5 are selected,
						// so the next keystroke replaces the suggested tail.
						int remainderLength = (fullText.Length - text.Length).ClampToNonnegative();
						if (remainderLength > 0)
						{
							string newText = text + fullText.Substring(text.Length);
							this.SetText(newText);
							// The caret must be set before the selection range. The selection
							// start is taken from the caret, and the selection then runs to the
							// end of the text.
							this.TextBox.CaretIndex = newText.Length - remainderLength;
							this.TextBox.SelectionStart = this.TextBox.CaretIndex;
							this.TextBox.SelectionEnd = newText.Length;
						}
					}
				}
			}
			else if (IsPopupOpen || IsPreviewEnabledWhenPopupClosed)
				this.HighlightItemAndScrollToIt(matchFound ? matchingItem : null);

			return matchingItem is not null;
		}

		return false;
	}

	/// <summary>
	/// Highlights an item in the drop-down menu and scrolls it into view.
	/// </summary>
	/// <param name="item">The item to highlight.</param>
	private void HighlightItemAndScrollToIt(object? item)
	{
		if (IsPopupOpen)
		{
			// Don't clear the highlighted item on the host gallery if there is a pending selection
			var dropDownButton = this.DropDownButton;
			var gallery = dropDownButton?.FirstGallery;
			// When the pending selection is the item, it only scrolls. Highlighting it would clear
			// the gallery's pending selection.
			if (gallery is not null)
			{
				if (item is not null &&
					gallery.SelectedItem == item)
				{
					// There is a pending selection, so just scroll it into view
					gallery.ScrollToSelectedItem(false);
				}
				else
				{
					// Highlight the item
					gallery?.HighlightItem(item);
				}
			}
		}
		else
		{
			// With the popup closed, the highlight goes to the control's own item host instead of
			// the gallery.
			this.HighlightItem(item);
		}
	}

	/// <summary>
	/// Highlights the item that is after or before in the specified direction relative to the item that is currently
	/// highlighted.
	/// </summary>
	/// <param name="direction">The navigation direction.</param>
	/// <returns>The newly highlighted item.</returns>
	private object? HighlightItemInDirection(NavigationDirection direction)
	{
		// Try to highlight the next/previous item in the drop-down menu (the argument is named
		// as the method's parameter)
		return this.galleryHost?.HighlightNextItem(direction, canFocusExternal: true);
	}

	/// <summary>
	/// Gets whether the current text is different from the last committed text.
	/// </summary>
	/// <returns><see langword="true"/> when the <see cref="Text"/> member value has changed; otherwise, <see langword="false"/>.</returns>
	private bool IsDirty
		=> this.committedText != Text;

	/// <summary>
	/// Gets the drop-down menu gallery.
	/// </summary>
	private BarMenuGallery? galleryHost
		=> this.DropDownButton?.FirstGallery;

	/// <summary>
	/// Handles the drop-down button's <c>Closed</c> event.
	/// </summary>
	/// <param name="sender">The object flagging the event.</param>
	/// <param name="b">A <see cref="RoutedEventArgs"/> that contains event data.</param>
	private void DropDownButton_Closed(object? sender, RoutedEventArgs b)
	{
		// The button's popup events are marked handled and then re-raised as this control's own
		// events. Listeners above therefore see a single source.
		b.Handled = true;

		this.OnPopupClosed();
	}

	/// <summary>
	/// Handles the drop-down button's <c>Opened</c> event.
	/// </summary>
	/// <param name="sender">The object flagging the event.</param>
	/// <param name="b">A <see cref="RoutedEventArgs"/> that contains event data.</param>
	private void DropDownButton_Opened(object? sender, RoutedEventArgs b)
	{
		b.Handled = true;

		this.OnPopupOpened();
	}

	/// <summary>
	/// Handles the drop-down button's <c>Opening</c> event.
	/// </summary>
	/// <param name="sender">The object flagging the event.</param>
	/// <param name="b">A <see cref="CancelRoutedEventArgs"/> that contains event data.</param>
	private void DropDownButton_Opening(object? sender, CancelRoutedEventArgs b)
	{
		b.Handled = true;

		// OnPopupOpening returns true to continue, so its result is inverted for Cancel.
		b.Cancel = !this.OnPopupOpening();
	}

	/// <summary>
	/// Synchronizes the popup state.
	/// </summary>
	private void UpdatePopupState()
	{
		using var _ = Logger?.BeginScope();

		// Update popup state
		if (this.DropDownButton is { } dropDownButton)
		{
			var isOpen = this.IsPopupOpen;
			// The button is told to open or close only when its state differs, so state changes
			// coming from the button do not loop back.
			if (dropDownButton.IsOpen != isOpen)
			{
				// Open the popup
				if (isOpen)
				{
					dropDownButton.Open();
				}

				// Close the popup
				else
				{
					dropDownButton.Close();
				}
			}
		}

		// Unhighlight the selected item so there isn't confusion about what is committed and what is not
		this.HighlightItem(null);

		// Notify automation of the expand/collapse state once loaded
		Dispatcher.UIThread.Post(() =>
		{
			((ControlAutomationPeer.FromElement(this) as BarComboBoxAutomationPeer))?.RaiseExpandCollapseStatePropertyChangedAutomationEvent(this.IsPopupOpen);
		}, DispatcherPriority.Loaded);
	}

	/// <summary>
	/// Forwards an invoked key tip to the instance.
	/// </summary>
	/// <param name="e">A <see cref="RoutedEventArgs"/> that contains event data.</param>
	private static void OnKeyTipInvoked(object? sender, RoutedEventArgs e)
		=> (sender as BarComboBox)?.OnKeyTipInvoked((KeyTipInvokedEventArgs)e);

	/// <summary>
	/// Forwards an opening key tip to the instance.
	/// </summary>
	/// <param name="e">A <see cref="RoutedEventArgs"/> that contains event data.</param>
	private static void OnKeyTipOpening(object? sender, RoutedEventArgs e)
		=> (sender as BarComboBox)?.OnKeyTipOpening((KeyTipOpeningEventArgs)e);

	/// <summary>
	/// Handles the <see cref="DispatcherTimer.Tick"/> of the timer.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="EventArgs"/> that contains the event data.</param>
	private void KeyboardInputBufferTimer_Tick(object? sender, EventArgs e)
	{
		this.inputBuffer = string.Empty;

		this.keyboardInputBufferTimer?.Stop();
		this.keyboardInputBufferTimer = null;
	}

	/// <summary>
	/// Handles the selection changed event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="SelectionChangedEventArgs"/> that contains the event data.</param>
	private void OnSelectionChangedHandler(object? sender, SelectionChangedEventArgs e)
	{
		// Selection events bubbling up from nested galleries are ignored. Only this control's own
		// selection changes count.
		if (e.Source != this) return;

		// Update our selected item data
		this.AttachDetachSelectedItemHandlers();

		// Update text and inline icon
		this.UpdateInlineIconFromValue();
		// During a commit the text has already been set from the match or typed by the user.
		// Re-reading it from the selection would overwrite it.
		if (!this.isCommittingText)
			this.UpdateTextFromValue();

		if (this.TextBox?.IsFocused == true)
			this.TextBox.SelectAll();
	}

	/// <summary>
	/// Takes a snapshot of the current text being edited.
	/// </summary>
	private void OnTextBoxGotFocus(object? sender, FocusChangedEventArgs b)
	{
		// This snapshot is the baseline for IsDirty and the text that Escape or a failed commit
		// reverts to.
		this.committedText = Text;
	}

	/// <summary>
	/// Commits any changed text and clears the text selection.
	/// </summary>
	private void OnTextBoxLostFocus(object? sender, RoutedEventArgs b)
	{
		// Check for dirty data
		if (this.IsDirty && !this.isCommittingText)
		{
			// Commit the text
			this.CommitText();
		}

		// Wait for an open context menu to close before clearing the selection
		if (this.TextBox?.ContextFlyout?.IsOpen == true)
		{
			// Clearing the selection is deferred while the context menu is open, so menu commands
			// like Copy still see the selected text. The handler unsubscribes itself once the menu
			// closes.
			this.TextBox.ContextFlyout.Closed += this.OnTextBoxContextMenuClosed;
			return;
		}

		this.TextBox?.ClearSelection();
	}

	/// <summary>
	/// Handles any key operations the textbox may receive.
	/// </summary>
	/// <param name="sender">The <see cref="object"/> flagging the event.</param>
	/// <param name="b">The <see cref="KeyEventArgs"/> that contains event data.</param>
	private void OnTextBoxKeyDown(object? sender, KeyEventArgs b)
	{
		// Only keys aimed at the text box itself are handled here. Tunnelled events bound for
		// nested elements are ignored.
		if (b.Handled || b.Source != this.TextBox) return;

		// Key is qualified because the control's own string Key property hides the Avalonia.Input.Key enum here.
		switch (b.Key)
		{
			case global::Avalonia.Input.Key.Up:
			case global::Avalonia.Input.Key.Down:
				if (this.IsPopupOpen)
				{
					var nextItem = this.HighlightItemInDirection((b.Key == global::Avalonia.Input.Key.Up) ? NavigationDirection.Up : NavigationDirection.Down);
					if (nextItem is not null)
					{
						this.SetText(this.GetStringValue(nextItem));
						this.TextBox?.SelectAll();
					}
				}
				else
				{
					// The keyboard flag is set before opening so that the drop-down button can act
					// on it when the popup opens.
					this.WasPopupOpenedWithKeyboard = true;
					this.IsPopupOpen = true;
				}
				b.Handled = true;
				break;

			// The commit happens before focus moves. Otherwise LostFocus would trigger its own
			// commit first.
			case global::Avalonia.Input.Key.Enter:
				// Commit the text
				this.CommitText();

				// Update focus
				if (this.StaysOpenOnClick)
					this.Focus();
				else
					this.RestoreDefaultFocus();

				// Close the popup
				this.IsPopupOpen = false;
				b.Handled = true;
				break;

			case global::Avalonia.Input.Key.Escape:
				// Escape with any modifier is left to other handlers.
				if (b.KeyModifiers == KeyModifiers.None)
				{
					// Revert to the original text
					if (this.IsDirty)
						this.RevertEditTextToSelectedItemText();

					// Close the popup
					this.IsPopupOpen = false;
					this.HighlightItemAndScrollToIt(null);

					// Restore focus
					BarsFocusManager.RestoreFocusToMainFocusScope(this);
					b.Handled = true;
				}
				break;

			case global::Avalonia.Input.Key.Left:
			case global::Avalonia.Input.Key.Right:
				// Left and Right navigate only in a multi-column popup. With one column, the
				// default here, they stay as caret movement in the text box.
				if (this.IsPopupOpen && this.MaxMenuColumnCount > 1)
				{
					var nextItem = this.HighlightItemInDirection((b.Key == global::Avalonia.Input.Key.Left) ? NavigationDirection.Left : NavigationDirection.Right);
					if (nextItem is not null)
					{
						this.SetText(this.GetStringValue(nextItem));
						this.TextBox?.SelectAll();
					}
					b.Handled = true;
				}
				break;
		}
	}

	/// <summary>
	/// Attempts to highlight an item in a case-insensitive matter as the Text is manipulated.
	/// </summary>
	private void OnTextBoxPostTextInput(object? sender, RoutedEventArgs b)
	{
		this.HighlightItemFromTextAndPerformCompletion();
	}

	/// <summary>
	/// Restores focus based on the invocation focus behavior.
	/// </summary>
	private void RestoreDefaultFocus()
	{
		var behavior = this.InvocationFocusBehavior;
		// With StaysOpenOnClick, the Default behaviour keeps focus where it is instead of
		// returning it to the main focus scope.
		if (behavior == InvocationFocusBehavior.Default && this.StaysOpenOnClick)
			behavior = InvocationFocusBehavior.None;

		switch (behavior)
		{
			case InvocationFocusBehavior.Default:
				BarsFocusManager.RestoreFocusToMainFocusScope(this);
				break;
			case InvocationFocusBehavior.Self:
				this.Focus();
				break;
		}
	}

	/// <summary>
	/// Raises the <see cref="PopupClosed"/> event.
	/// </summary>
	private void OnPopupClosed()
	{
		this.OnPopupClosed(new RoutedEventArgs(PopupClosedEvent, this));
	}

	/// <summary>
	/// Raises the <see cref="PopupOpened"/> event.
	/// </summary>
	private void OnPopupOpened()
	{
		this.OnPopupOpened(new RoutedEventArgs(PopupOpenedEvent, this));
	}

	/// <summary>
	/// Raises the <see cref="PopupOpening"/> event.
	/// </summary>
	/// <returns><see langword="false"/> to cancel the popup; otherwise, <see langword="true"/>.</returns>
	private bool OnPopupOpening()
	{
		var e = new CancelRoutedEventArgs(PopupOpeningEvent, this);

		this.OnPopupOpening(e);

		return !e.Cancel;
	}

	/// <summary>
	/// Updates the source of the <see cref="Text"/> binding, if one exists.
	/// </summary>
	private void PerformPostEditTransactions()
	{
		// Update the current binding on the target, if one exists
		BindingOperations.GetBindingExpressionBase(this, TextProperty)?.UpdateSource();
	}

	/// <summary>
	/// Raises the <see cref="TextCommitted"/> event.
	/// </summary>
	private void RaiseTextCommitted()
	{
		this.OnTextCommitted(new RoutedEventArgs(TextCommittedEvent, this));
	}

	/// <summary>
	/// Restores the text to the last text that was committed.
	/// </summary>
	private void RevertEditTextToSelectedItemText()
	{
		this.SetText(this.committedText);
		this.TextBox?.SelectAll();
	}

	/// <summary>
	/// Occurs when the text box context menu is closed.
	/// </summary>
	private void OnTextBoxContextMenuClosed(object? sender, EventArgs e)
	{
		if (sender is FlyoutBase flyout)
			flyout.Closed -= OnTextBoxContextMenuClosed;

		this.TextBox?.ClearSelection();
	}

	/// <summary>
	/// Starts or restarts the input buffer timer.
	/// </summary>
	private void StartInputBufferTimer()
	{
		if (this.keyboardInputBufferTimer is null)
		{
			this.keyboardInputBufferTimer = new(DispatcherPriority.Normal);
			this.keyboardInputBufferTimer.Tick += KeyboardInputBufferTimer_Tick;
		}
		else
		{
			this.keyboardInputBufferTimer.Stop();
		}
		// Typed characters build one search prefix until one second passes without input. Each
		// keystroke restarts the interval, and on Tick the buffer is cleared.
		this.keyboardInputBufferTimer.Interval = TimeSpan.FromSeconds(1);
		this.keyboardInputBufferTimer.Start();
	}

	/// <summary>
	/// Gets the requested width adjusted for the current layout scale.
	/// </summary>
	private double EffectiveRequestedWidth
	{
		get
		{
			var requestedWidth = this.RequestedWidth;
			var scaleUnit = LayoutSettings.Instance.ScaleUnit;
			// In compact scale the width shrinks by a fixed ratio minus two scale units, and is
			// clamped at zero. For the default 110 this is about 102.14 minus twice the scale
			// unit. Spacious scale adds one scale unit.
			if (scaleUnit == LayoutSettings.CompactScaleUnit)
				return (0.9285714285714286 * requestedWidth - scaleUnit * 2d).ClampToNonnegative();
			if (scaleUnit == LayoutSettings.SpaciousScaleUnit)
				return requestedWidth + scaleUnit;
			return requestedWidth;
		}
	}

	/// <summary>
	/// Sets the current text and takes note of it as the committed text.
	/// </summary>
	private void SetCurrentText(string text)
	{
		// The committed text is stored before Text is set, so any handler reacting to the Text
		// change already sees it as not dirty.
		this.committedText = text;

		this.SetText(text);
	}

	/// <summary>
	/// Sets the text while flagging that the text is being set internally.
	/// </summary>
	/// <param name="text">The text to set.</param>
	private void SetText(string? text)
	{
		this.isSettingText = true;
		try
		{
			// Setting Text also goes through the two-way binding. The flag only suppresses
			// completion while the value changes.
			this.Text = text;
		}
		finally
		{
			this.isSettingText = false;
		}
	}

	/// <summary>
	/// Gets the editable text box.
	/// </summary>
	internal EmbeddedTextBox? TextBox
	{
		get => this.textBox;
		private set
		{
			if (this.textBox != value)
			{
				if (this.textBox is not null)
				{
					this.textBox.GotFocus -= OnTextBoxGotFocus;
					this.textBox.LostFocus -= OnTextBoxLostFocus;
					this.textBox.PostTextInput -= OnTextBoxPostTextInput;
					this.textBox.RemoveHandler(KeyDownEvent, OnTextBoxKeyDown);
				}

				this.textBox = value;

				if (this.textBox is not null)
				{
					this.textBox.GotFocus += OnTextBoxGotFocus;
					this.textBox.LostFocus += OnTextBoxLostFocus;
					this.textBox.PostTextInput += OnTextBoxPostTextInput;
					// The key handler is attached for the tunnel phase, so it sees Up, Down, Enter
					// and Escape before the text box handles them as caret movement or input.
					this.textBox.AddHandler(KeyDownEvent, OnTextBoxKeyDown, RoutingStrategies.Tunnel);
				}
			}
		}
	}

	/// <summary>
	/// Updates the inline icon from the selected item.
	/// </summary>
	private void UpdateInlineIconFromValue()
	{
		object? inlineIcon = null;
		var selectedItem = this.SelectedItem;
		if (selectedItem is not null)
		{
			var binding = this.InlineIconMemberBinding;
			if (binding is not null)
			{
				bindingHelper ??= new();
				inlineIcon = this.bindingHelper.GetBindingValue<object>(binding, selectedItem);
			}
		}

		InlineIcon = inlineIcon;
	}

	/// <summary>
	/// Updates the pseudo classes.
	/// </summary>
	private void UpdateStyleClasses()
	{
		PseudoClasses.Set(":editable", this.IsEditable);
	}

	/// <summary>
	/// Updates the text from the value.
	/// </summary>
	private void UpdateTextFromValue()
	{
		var selectedItem = this.SelectedItem;
		var text = selectedItem is not null
			? this.GetStringValue(selectedItem)
			: null;
		// A null selection yields empty text. That empty text also becomes the committed value.
		this.SetCurrentText(text ?? string.Empty);
	}

	// Properties
	/// <summary>
	/// Gets/sets whether the combo box was opened with the keyboard.
	/// </summary>
	[MemberNotNullWhen(true, nameof(DropDownButton))]
	private bool WasPopupOpenedWithKeyboard
	{
		get => this.DropDownButton is not null && this.DropDownButton.WasPopupOpenedWithKeyboard;
		set
		{
			// When there is no drop-down button the keyboard flag is dropped, and it reads as
			// false.
			if (this.DropDownButton is not null)
				this.DropDownButton.WasPopupOpenedWithKeyboard = value;
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether a label is present on the control.
	/// </summary>
	public bool HasLabel
	{
		get => GetValue(HasLabelProperty);
		private set => SetValue(HasLabelProperty, value);
	}

	/// <summary>
	/// Gets the inline icon data.
	/// </summary>
	public object? InlineIcon
	{
		get => GetValue(InlineIconProperty);
		private set => SetValue(InlineIconProperty, value);
	}

	/// <summary>
	/// Gets or sets the item the inline icon property binds to.
	/// </summary>
	[AssignBinding]
	[InheritDataTypeFromItems(nameof(ItemsSource))]
	public BindingBase? InlineIconMemberBinding
	{
		get => GetValue(InlineIconMemberBindingProperty);
		set => SetValue(InlineIconMemberBindingProperty, value);
	}

	/// <summary>
	/// Gets or sets whether the combo box should be editable.
	/// </summary>
	public bool IsEditable
	{
		get => GetValue(IsEditableProperty);
		set => SetValue(IsEditableProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the popup is open.
	/// </summary>
	public bool IsPopupOpen
	{
		get => GetValue(IsPopupOpenProperty);
		set => SetValue(IsPopupOpenProperty, value);
	}

	/// <summary>
	/// Gets or sets whether text is moved to the selected item while the popup is closed.
	/// </summary>
	public bool IsPreviewEnabledWhenPopupClosed
	{
		get => GetValue(IsPreviewEnabledWhenPopupClosedProperty);
		set => SetValue(IsPreviewEnabledWhenPopupClosedProperty, value);
	}

	/// <summary>
	/// Gets or sets whether the combo box should be editable but only through text completion.
	/// </summary>
	public bool IsReadOnly
	{
		get => GetValue(IsReadOnlyProperty);
		set => SetValue(IsReadOnlyProperty, value);
	}

	/// <summary>
	/// Gets whether star sizing is allowed.
	/// </summary>
	public bool IsStarSizingAllowed
	{
		get => GetValue(IsStarSizingAllowedProperty);
		set => SetValue(IsStarSizingAllowedProperty, value);
	}

	/// <summary>
	/// Gets whether text completion is enabled.
	/// </summary>
	public bool IsTextCompletionEnabled
	{
		get => GetValue(IsTextCompletionEnabledProperty);
		set => SetValue(IsTextCompletionEnabledProperty, value);
	}

	/// <summary>
	/// Gets whether text search is case sensitive.
	/// </summary>
	public bool IsTextSearchCaseSensitive
	{
		get => GetValue(IsTextSearchCaseSensitiveProperty);
		set => SetValue(IsTextSearchCaseSensitiveProperty, value);
	}

	/// <summary>
	/// Gets whether any unmatched text is allowed.
	/// </summary>
	public bool IsUnmatchedTextAllowed
	{
		get => GetValue(IsUnmatchedTextAllowedProperty);
		set => SetValue(IsUnmatchedTextAllowedProperty, value);
	}

	/// <summary>
	/// Gets or sets the key tip text.
	/// </summary>
	public string? KeyTipText
	{
		get => GetValue(KeyTipTextProperty);
		set => SetValue(KeyTipTextProperty, value);
	}

	/// <summary>
	/// Gets or sets the maximum height of the popup.
	/// </summary>
	public double MaxPopupHeight
	{
		get => GetValue(MaxPopupHeightProperty);
		set => SetValue(MaxPopupHeightProperty, value);
	}

	/// <summary>
	/// Measures the control.
	/// </summary>
	/// <param name="constraint">A size to constrain the control to.</param>
	/// <returns>A <see cref="Size"/> structure indicating the desired size.</returns>
	protected override Size MeasureOverride(Size constraint)
	{
		// An explicit Width takes priority over the scaled requested width.
		var requestedWidth = double.IsNaN(this.Width) ? this.EffectiveRequestedWidth : this.Width;
		Size size;
		// With unlimited width, the control takes exactly the requested width. With a finite
		// constraint it takes at least that width but may grow to its content. Height is rounded
		// in both cases.
		if (double.IsPositiveInfinity(constraint.Width))
		{
			constraint = constraint.WithWidth(requestedWidth);
			size = base.MeasureOverride(constraint);
			size = new Size(requestedWidth, size.Height.Round());
		}
		else
		{
			size = base.MeasureOverride(constraint);
			size = new Size(Math.Max(requestedWidth, size.Width), size.Height.Round());
		}

		return size;
	}

	/// <summary>
	/// Called when a template is applied.
	/// </summary>
	/// <param name="e">A <see cref="TemplateAppliedEventArgs"/> that contains event data.</param>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
	{
		base.OnApplyTemplate(e);

		// Get items out of the template that we're interested in
		this.DropDownButton = e.NameScope.Get<BarComboBoxDropDownButton>("PART_DropDownButton");
		this.TextBox = e.NameScope.Get<EmbeddedTextBox>("PART_TextBox");

		// Update
		if (this.SelectedItem is not null)
		{
			this.UpdateInlineIconFromValue();
			this.UpdateTextFromValue();
		}
	}

	/// <summary>
	/// Returns a class that represents a <see cref="BarComboBox"/> for automation.
	/// </summary>
	/// <returns></returns>
	protected override AutomationPeer OnCreateAutomationPeer()
		=> new BarComboBoxAutomationPeer(this);

	/// <inheritdoc/>
	protected override void OnGotFocus(FocusChangedEventArgs e)
	{
		var eventArgs = e;
		if (e.Source == this.TextBox)
		{
			// Focus that arrives at the inner text box is reported to the base class as focus on
			// this control. The original event args are left untouched.
			eventArgs = new (e.RoutedEvent)
			{
				KeyModifiers = e.KeyModifiers,
				NavigationMethod = e.NavigationMethod,
				NewFocusedElement = e.NewFocusedElement,
				OldFocusedElement = e.OldFocusedElement,
				Route = e.Route,
				Source = this,
			};
		}
		base.OnGotFocus(eventArgs);

		// Focus that lands on the control itself in editable mode is passed on to the text box.
		if (!e.Handled &&
			this.IsEditable &&
			e.Source == this)
		{
			this.TextBox?.Focus();
		}
	}

	/// <summary>
	/// Called when the key down event occurs.
	/// </summary>
	/// <param name="e">A <see cref="KeyEventArgs"/> that contains event data.</param>
	protected override void OnKeyDown(KeyEventArgs e)
	{
		// Type-ahead and opening keys apply only to the non-editable mode. In editable mode the
		// text box key handler owns these keys.
		if (!e.Handled && !this.IsEditable)
		{
			var key = e.Key;
			// Key is qualified because the control's own string Key property hides the Avalonia.Input.Key enum here.
			switch (key)
			{
				case global::Avalonia.Input.Key.Back:
					e.Handled = true;
					if (this.inputBuffer.Length > 0)
					{
						// Backspace removes the last buffered character and searches again with
						// the shorter prefix. Backspace on an empty buffer is still marked handled
						// but does nothing.
						this.inputBuffer = this.inputBuffer[..^1];
						this.StartInputBufferTimer();
						this.HighlightItemFromTextAndPerformCompletion(this.inputBuffer);
					}
					break;

				case global::Avalonia.Input.Key.Up:
				case global::Avalonia.Input.Key.Down:
					// Up and Down open the popup only with Alt. Alt+Up/Down on an already open
					// popup is still consumed.
					if (e.KeyModifiers.HasFlag(KeyModifiers.Alt))
					{
						if (!this.IsPopupOpen)
						{
							this.WasPopupOpenedWithKeyboard = true;
							this.IsPopupOpen = true;
						}
						e.Handled = true;
					}
					break;

				case global::Avalonia.Input.Key.Enter:
				case global::Avalonia.Input.Key.Space:
					// Enter and Space are left unhandled when the popup is already open, so the
					// base class or popup can act on them.
					if (!this.IsPopupOpen)
					{
						this.WasPopupOpenedWithKeyboard = true;
						this.IsPopupOpen = true;
						e.Handled = true;
					}
					break;
			}
		}

		base.OnKeyDown(e);
	}

	/// <summary>
	/// Called when a key tip is invoked.
	/// </summary>
	/// <param name="e">The <see cref="KeyTipInvokedEventArgs"/> instance containing the event data.</param>
	protected virtual void OnKeyTipInvoked(KeyTipInvokedEventArgs e)
	{
		// Invoke the popup
		if (e.Source == this)
		{
			// In editable mode a key tip selects all the text and focuses it for typing. Otherwise
			// the key tip is passed on to the drop-down button.
			if (this.IsEditable && this.TextBox is not null)
			{
				e.Handled = true;

				this.TextBox.SelectAll();
				this.TextBox.Focus();
			}
			else
			{
				this.DropDownButton?.InvokeKeyTip(e);
			}
		}
	}

	/// <summary>
	/// Called when a key tip is opening.
	/// </summary>
	/// <param name="e">The <see cref="KeyTipOpeningEventArgs"/> instance containing the event data.</param>
	protected virtual void OnKeyTipOpening(KeyTipOpeningEventArgs e)
	{
	}

	/// <inheritdoc/>
	protected override void OnLoaded(RoutedEventArgs e)
	{
		base.OnLoaded(e);

		this.AttachDetachSelectedItemHandlers();
	}

	/// <inheritdoc/>
	protected override void OnLostFocus(FocusChangedEventArgs e)
	{
		base.OnLostFocus(e);

		// Scrolling back to the first line shows the start of long text once the control is no
		// longer focused.
		if (this.IsEditable)
			this.TextBox?.ScrollToLine(0);
	}

	/// <summary>
	/// Raises the <see cref="PopupClosed"/> event.
	/// </summary>
	/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
	protected virtual void OnPopupClosed(RoutedEventArgs e)
	{
		this.RaiseEvent(e);
	}

	/// <summary>
	/// Raises the <see cref="PopupOpened"/> event.
	/// </summary>
	/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
	protected virtual void OnPopupOpened(RoutedEventArgs e)
	{
		this.RaiseEvent(e);
	}

	/// <summary>
	/// Raises the <see cref="PopupOpening"/> event.
	/// </summary>
	/// <param name="e">The <see cref="CancelRoutedEventArgs"/> instance containing the event data.</param>
	protected virtual void OnPopupOpening(CancelRoutedEventArgs e)
	{
		this.RaiseEvent(e);
	}

	/// <summary>
	/// Raised when a property of the <see cref="SelectedItem"/> changes.
	/// </summary>
	/// <param name="sender">The <see cref="object"/> instance that is being observed for changes.</param>
	/// <param name="e">The <see cref="PropertyChangedEventArgs"/> that contains event data.</param>
	protected virtual void OnSelectedItemPropertyChanged(object? sender, PropertyChangedEventArgs e)
	{
		// The comparison is by plain path string. Only bindings whose path equals the changed
		// property name cause an update.
		bool IsBindingForChangedProperty(BindingBase? binding)
			=> (binding as Binding)?.Path == e.PropertyName
				|| (binding as CompiledBindingExtension)?.Path?.ToString() == e.PropertyName;

		// Try to delegate to UI thread
		if (!Dispatcher.UIThread.CheckAccess())
			Dispatcher.UIThread.InvokeAsync(() => this.OnSelectedItemPropertyChanged(sender, e));
		else if (sender is not null &&
			this.SelectedItem == sender &&
			!String.IsNullOrEmpty(e.PropertyName))
		{
			// Text takes precedence. If both bindings use the same path, only the text is
			// refreshed.
			if (IsBindingForChangedProperty(this.TextMemberBinding))
				this.UpdateTextFromValue();
			else if (IsBindingForChangedProperty(this.InlineIconMemberBinding))
				this.UpdateInlineIconFromValue();
		}
	}

	/// <summary>
	/// Raises the <see cref="TextCommitted"/> event.
	/// </summary>
	/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
	protected virtual void OnTextCommitted(RoutedEventArgs e)
	{
		this.RaiseEvent(e);
	}

	/// <summary>
	/// Handles text input.
	/// </summary>
	/// <param name="e">A <see cref="TextInputEventArgs"/> that contains event data.</param>
	protected override void OnTextInput(TextInputEventArgs e)
	{
		if (!e.Handled && !this.IsEditable)
		{
			e.Handled = true;
			var originalInput = this.inputBuffer;
			this.inputBuffer += e.Text;
			this.StartInputBufferTimer();
			// If the buffer with the new character matches nothing, the character is dropped. The
			// earlier prefix then stays usable instead of the whole typed run being lost. The
			// timer was still restarted.
			if (!this.HighlightItemFromTextAndPerformCompletion(this.inputBuffer))
				this.inputBuffer = originalInput;
		}

		base.OnTextInput(e);
	}

	/// <inheritdoc/>
	protected override void OnUnloaded(RoutedEventArgs e)
	{
		base.OnUnloaded(e);

		this.AttachDetachSelectedItemHandlers();
	}

	/// <summary>
	/// Gets or sets the placeholder text.
	/// </summary>
	public string? PlaceholderText
	{
		get => GetValue(PlaceholderTextProperty);
		set => SetValue(PlaceholderTextProperty, value);
	}

	/// <inheritdoc/>
	public IDataTemplate? PopupIndicatorTemplate
	{
		get => GetValue(PopupIndicatorTemplateProperty);
		set => SetValue(PopupIndicatorTemplateProperty, value);
	}

	/// <summary>
	/// Gets or sets the requested width.
	/// </summary>
	public double RequestedWidth
	{
		get => GetValue(RequestedWidthProperty);
		set => SetValue(RequestedWidthProperty, value);
	}
	/// <summary>
	/// Gets or sets the screen tip footer.
	/// </summary>
	public object? ScreenTipFooter
	{
		get => GetValue(ScreenTipFooterProperty);
		set => SetValue(ScreenTipFooterProperty, value);
	}

	/// <summary>
	/// Gets or sets the screen tip header.
	/// </summary>
	public object? ScreenTipHeader
	{
		get => GetValue(ScreenTipHeaderProperty);
		set => SetValue(ScreenTipHeaderProperty, value);
	}

	/// <summary>
	/// Gets or sets the text.
	/// </summary>
	public string? Text
	{
		get => GetValue(TextProperty);
		set => SetValue(TextProperty, value);
	}

	/// <summary>
	/// Gets or sets the item the text property binds to.
	/// </summary>
	[AssignBinding]
	[InheritDataTypeFromItems(nameof(ItemsSource))]
	public BindingBase? TextMemberBinding
	{
		get => GetValue(TextMemberBindingProperty);
		set => SetValue(TextMemberBindingProperty, value);
	}

	/// <inheritdoc/>
	public ItemCollapseBehavior ToolBarItemCollapseBehavior
	{
		get => GetValue(ToolBarItemCollapseBehaviorProperty);
		set => SetValue(ToolBarItemCollapseBehaviorProperty, value);
	}

	/// <inheritdoc/>
	public ItemVariantBehavior ToolBarItemVariantBehavior
	{
		get => GetValue(ToolBarItemVariantBehaviorProperty);
		set => SetValue(ToolBarItemVariantBehaviorProperty, value);
	}

	/// <summary>
	/// Gets or sets a <see cref="ICommand"/> to execute when the text changed on editable <see cref="BarComboBox"/>.
	/// </summary>
	public ICommand? UnmatchedTextCommand
	{
		get => GetValue(UnmatchedTextCommandProperty);
		set => SetValue(UnmatchedTextCommandProperty, value);
	}

	/// <inheritdoc/>
	public VariantSize VariantSize
	{
		get => GetValue(VariantSizeProperty);
		set => SetValue(VariantSizeProperty, value);
	}
}
