using System;
using System.Collections.Generic;
using System.Windows.Input;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Metadata;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia.Media;
using QuaneniaSoftware.UI.Avalonia.Themes;
using QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;
using Avalonia.Data;
using Avalonia.Interactivity;
namespace QuaneniaSoftware.UI.Avalonia.Controls;
[PseudoClasses(":information", ":success", ":warning", ":error")]
[PseudoClasses(":wrapped")]
[TemplatePart(Name = ActionPresenterPartName, Type = typeof(InputElement))]
[TemplatePart(Name = CloseButtonPartName, Type = typeof(Button))]
[TemplatePart(Name = ContentPresenterPartName, Type = typeof(ContentPresenter))]
[TemplatePart(Name = IconPresenterPartName, Type = typeof(ContentPresenter))]
[TemplatePart(Name = MessageElementPartName, Type = typeof(InputElement))]
[TemplatePart(Name = TitleElementPartName, Type = typeof(InputElement))]
public class InfoBar : ContentControl {
	/// <summary>
	/// Identifies the <see cref="Action"/> avalonia property.
	/// </summary>
	public static readonly StyledProperty<object?> ActionProperty;
	
	/// <summary>
	/// Identifies the <see cref="ActionTemplate"/> avalonia property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> ActionTemplateProperty;
	
	/// <summary>
	/// Identifies the <see cref="CanClose"/> avalonia property.
	/// </summary>
	public static readonly StyledProperty<bool> CanCloseProperty;
	
	/// <summary>
	/// Identifies the <see cref="CloseButtonCommand"/> avalonia property.
	/// </summary>
	public static readonly StyledProperty<ICommand?> CloseButtonCommandProperty;
	
	/// <summary>
	/// Identifies the <see cref="CloseButtonCommandParameter"/> avalonia property.
	/// </summary>
	public static readonly StyledProperty<object?> CloseButtonCommandParameterProperty;
	
	/// <summary>
	/// Identifies the <see cref="CloseButtonTheme"/> avalonia property.
	/// </summary>
	public static readonly StyledProperty<ControlTheme?> CloseButtonThemeProperty;
	
	/// <summary>
	/// Identifies the <see cref="HasAction"/> avalonia property.
	/// </summary>
	public static readonly DirectProperty<InfoBar, bool> HasActionProperty;
	
	/// <summary>
	/// Identifies the <see cref="HasContent"/> avalonia property.
	/// </summary>
	public static readonly DirectProperty<InfoBar, bool> HasContentProperty;
	
	/// <summary>
	/// Identifies the <see cref="HasMessage"/> avalonia property.
	/// </summary>
	public static readonly DirectProperty<InfoBar, bool> HasMessageProperty;
	
	/// <summary>
	/// Identifies the <see cref="HasTitle"/> avalonia property.
	/// </summary>
	public static readonly DirectProperty<InfoBar, bool> HasTitleProperty;
	
	/// <summary>
	/// Identifies the <see cref="HorizontalSpacing"/> avalonia property.
	/// </summary>
	public static readonly StyledProperty<double> HorizontalSpacingProperty;
	
	/// <summary>
	/// Identifies the <see cref="Icon"/> avalonia property.
	/// </summary>
	public static readonly StyledProperty<object?> IconProperty;
	
	/// <summary>
	/// Identifies the <see cref="IconTemplate"/> avalonia property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> IconTemplateProperty;
	
	/// <summary>
	/// Identifies the <see cref="IsAnimationEnabled"/> avalonia property.
	/// </summary>
	public static readonly StyledProperty<bool> IsAnimationEnabledProperty;
	
	/// <summary>
	/// Identifies the <see cref="IsIconVisible"/> avalonia property.
	/// </summary>
	public static readonly StyledProperty<bool?> IsIconVisibleProperty;
	
	/// <summary>
	/// Identifies the <see cref="IsOpen"/> avalonia property.
	/// </summary>
	public static readonly StyledProperty<bool> IsOpenProperty;
	
	/// <summary>
	/// Identifies the <see cref="IsSingleLineAllowed"/> avalonia property.
	/// </summary>
	public static readonly StyledProperty<bool> IsSingleLineAllowedProperty;
	
	/// <summary>
	/// Identifies the <see cref="IsWrapped"/> avalonia property.
	/// </summary>
	public static readonly DirectProperty<InfoBar, bool> IsWrappedProperty;
	
	/// <summary>
	/// Identifies the <see cref="Message"/> avalonia property.
	/// </summary>
	public static readonly StyledProperty<string?> MessageProperty;
	
	/// <summary>
	/// Identifies the <see cref="Severity"/> avalonia property.
	/// </summary>
	public static readonly StyledProperty<InfoBarSeverity> SeverityProperty;
	
	/// <summary>
	/// Identifies the <see cref="Title"/> avalonia property.
	/// </summary>
	public static readonly StyledProperty<string?> TitleProperty;
	
	/// <summary>
	/// Identifies the <see cref="VerticalSpacing"/> avalonia property.
	/// </summary>
	public static readonly StyledProperty<double> VerticalSpacingProperty;
	
	// ActionPresenter part name
	internal const string ActionPresenterPartName = "PART_ActionPresenter";
	
	// CloseButton part name
	internal const string CloseButtonPartName = "PART_CloseButton";
	
	// ContentPresenter part name
	internal const string ContentPresenterPartName = "PART_ContentPresenter";
	
	// IconPresenter part name
	internal const string IconPresenterPartName = "PART_IconPresenter";
	
	// MessageElement part name
	internal const string MessageElementPartName = "PART_MessageElement";
	
	// TitleElement part name
	internal const string TitleElementPartName = "PART_TitleElement";
	/// <summary>
	/// Holds the reason passed to Closing. It stays Programmatic except between a close button
	/// click and the end of the close it starts, and it is reset after Closed is raised or after a
	/// cancel.
	/// </summary>
	private InfoBarCloseReason _closeReason = InfoBarCloseReason.Programmatic;
	private bool _hasAction;
	private bool _hasContent;
	private bool _hasMessage;
	private bool _hasTitle;
	private bool _isWrapped;
	private Button? _partCloseButton;
	
	/// <summary>
	/// Occurs when the close button is clicked.
	/// </summary>
	public event EventHandler<RoutedEventArgs>? CloseButtonClick;
	
	/// <summary>
	/// Occurs when the bar is closed.
	/// </summary>
	public event EventHandler<EventArgs>? Closed;
	
	/// <summary>
	/// Occurs when the bar is closing.
	/// </summary>
	public event EventHandler<InfoBarClosingEventArgs>? Closing;
	
	/// <summary>
	/// Initializes the type.
	/// </summary>
	static InfoBar() {
		ActionProperty = AvaloniaProperty.Register<InfoBar, object?>(nameof(Action), null, false, BindingMode.OneWay, null, null, false);
		ActionTemplateProperty = AvaloniaProperty.Register<InfoBar, IDataTemplate?>(nameof(ActionTemplate), null, false, BindingMode.OneWay, null, null, false);
		CanCloseProperty = AvaloniaProperty.Register<InfoBar, bool>(nameof(CanClose), true, false, BindingMode.OneWay, null, null, false);
		CloseButtonCommandProperty = AvaloniaProperty.Register<InfoBar, ICommand?>(nameof(CloseButtonCommand), null, false, BindingMode.OneWay, null, null, false);
		CloseButtonCommandParameterProperty = AvaloniaProperty.Register<InfoBar, object?>(nameof(CloseButtonCommandParameter), null, false, BindingMode.OneWay, null, null, false);
		CloseButtonThemeProperty = AvaloniaProperty.Register<InfoBar, ControlTheme?>(nameof(CloseButtonTheme), null, false, BindingMode.OneWay, null, null, false);
		HasActionProperty = AvaloniaProperty.RegisterDirect<InfoBar, bool>(nameof(HasAction), x => x.HasAction, null, false, BindingMode.OneWay, false);
		HasContentProperty = AvaloniaProperty.RegisterDirect<InfoBar, bool>(nameof(HasContent), x => x.HasContent, null, false, BindingMode.OneWay, false);
		HasMessageProperty = AvaloniaProperty.RegisterDirect<InfoBar, bool>(nameof(HasMessage), x => x.HasMessage, null, false, BindingMode.OneWay, false);
		HasTitleProperty = AvaloniaProperty.RegisterDirect<InfoBar, bool>(nameof(HasTitle), x => x.HasTitle, null, false, BindingMode.OneWay, false);
		HorizontalSpacingProperty = AvaloniaProperty.Register<InfoBar, double>(nameof(HorizontalSpacing), 10.0, false, BindingMode.OneWay, null, null, false);
		// The coercion callback gives the severity icon in place of a null Icon. Any non-null
		// value set by the caller, including an empty string, passes through unchanged. An unknown
		// severity gives default, so Icon stays null.
		IconProperty = AvaloniaProperty.Register<InfoBar, object?>(nameof(Icon), null, false, BindingMode.OneWay, null, (obj, value) => {
			if (obj is InfoBar infoBar && (value is null)) {
				var imageProvider = ImageProvider.Default;
				return infoBar.Severity switch {
					InfoBarSeverity.Information => imageProvider.GetImageSource("QuaneniaSharedImageSourceInfoBarInformation"),
					InfoBarSeverity.Success => imageProvider.GetImageSource("QuaneniaSharedImageSourceInfoBarSuccess"),
					InfoBarSeverity.Warning => imageProvider.GetImageSource("QuaneniaSharedImageSourceInfoBarWarning"),
					InfoBarSeverity.Error => imageProvider.GetImageSource("QuaneniaSharedImageSourceInfoBarError"),
					_ => default
				};
			}
			return value;
		}, false);
		IconTemplateProperty = AvaloniaProperty.Register<InfoBar, IDataTemplate?>(nameof(IconTemplate), null, false, BindingMode.OneWay, null, null, false);
		IsAnimationEnabledProperty = ThemeProperties.IsAnimationEnabledProperty.AddOwner<InfoBar>();
		// A null IsIconVisible is coerced from Icon: true when the coerced Icon is non-null and,
		// for a string, not empty. An explicit true or false always wins.
		IsIconVisibleProperty = AvaloniaProperty.Register<InfoBar, bool?>(nameof(IsIconVisible), default(bool?), false, BindingMode.OneWay, null, (obj, value) => {
			if ((obj is InfoBar infoBar) && (!value.HasValue))
				return InfoBar.IsValidValue(infoBar.Icon);
			return value;
		}, false);
		// Closing is raised from the coercion callback, so a cancelled close never commits:
		// returning true keeps IsOpen at true and no change notification fires, so Closed is not
		// raised. Opening (coercing to true) never raises Closing.
		IsOpenProperty = AvaloniaProperty.Register<InfoBar, bool>(nameof(IsOpen), true, false, BindingMode.TwoWay, null, (obj, isOpen) => {
			if ((obj is InfoBar infoBar) && (!isOpen)) {
				infoBar.RaiseClosingEvent(out var isCancelled);
				if (isCancelled) {
					// A cancelled close resets the reason, so a later close from code is not
					// reported as a close-button close.
					infoBar._closeReason = InfoBarCloseReason.Programmatic;
					return true;
				}
			}
			return isOpen;
		}, false);
		IsSingleLineAllowedProperty = AvaloniaProperty.Register<InfoBar, bool>(nameof(IsSingleLineAllowed), true, false, BindingMode.OneWay, null, null, false);
		IsWrappedProperty = AvaloniaProperty.RegisterDirect<InfoBar, bool>(nameof(IsWrapped), x => x.IsWrapped, null, false, BindingMode.OneWay, false);
		MessageProperty = AvaloniaProperty.Register<InfoBar, string?>(nameof(Message), null, false, BindingMode.OneWay, null, null, false);
		SeverityProperty = AvaloniaProperty.Register<InfoBar, InfoBarSeverity>(nameof(Severity), InfoBarSeverity.Information, false, BindingMode.OneWay, null, null, false);
		TitleProperty = AvaloniaProperty.Register<InfoBar, string?>(nameof(Title), null, false, BindingMode.OneWay, null, null, false);
		VerticalSpacingProperty = AvaloniaProperty.Register<InfoBar, double>(nameof(VerticalSpacing), 10.0, false, BindingMode.OneWay, null, null, false);
		ActionProperty.Changed.AddClassHandler<InfoBar>((x, e) => x.OnActionPropertyChanged(e));
		// HasContent depends on null only, so an empty string content still counts as content,
		// unlike Message and Title, which go through IsValidValue.
		ContentProperty.Changed.AddClassHandler<InfoBar>((x, e) => x.HasContent = e.NewValue is not null);
		MessageProperty.Changed.AddClassHandler<InfoBar>((x, e) => x.HasMessage = InfoBar.IsValidValue(e.NewValue));
		TitleProperty.Changed.AddClassHandler<InfoBar>((x, e) => x.HasTitle = InfoBar.IsValidValue(e.NewValue));
		IconProperty.Changed.AddClassHandler<InfoBar>((x, e) => x.OnIconPropertyChanged(e));
		IsOpenProperty.Changed.AddClassHandler<InfoBar>((x, e) => x.OnIsOpenPropertyChanged(e));
		// The :wrapped pseudo-class follows IsWrapped, which is public and set from outside this
		// class.
		IsWrappedProperty.Changed.AddClassHandler<InfoBar>((x, b) => x.UpdatePseudoClasses());
		SeverityProperty.Changed.AddClassHandler<InfoBar>((x, e) => x.OnSeverityPropertyChanged(e));
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="InfoBar"/> class.
	/// </summary>
	public InfoBar() {
		QuaneniaSoftware.Properties.Fundamentals.AssemblyInfo.Instance.ValidateLicense(this);
		// Icon is coerced before IsIconVisible because the visibility is derived from the coerced
		// icon. Without these calls the defaults would never be coerced and the icon would stay
		// null.
		CoerceValue(IconProperty);
		CoerceValue(IsIconVisibleProperty);
		// Sets the initial :information pseudo-class, because the default severity raises no
		// change and so never reaches the severity handler.
		UpdatePseudoClasses();
	}
	
	/// <summary>
	/// Gets or sets the close button template part, attaching the click handler.
	/// </summary>
	private Button? PartCloseButton {
		get => _partCloseButton;
		// The handler is detached before the field is replaced, so a button is never subscribed
		// twice and a discarded button does not keep calling back into this bar.
		set {
			if (_partCloseButton is not null)
				_partCloseButton.Click -= OnCloseButtonClick;
			_partCloseButton = value;
			if (_partCloseButton is not null)
				_partCloseButton.Click += OnCloseButtonClick;
		}
	}
	
	/// <summary>
	/// Gets or sets a value indicating the optional content that is included with the message.
	/// </summary>
	[DependsOn(nameof(ActionTemplate))]
	public object? Action {
		get => GetValue<object?>(ActionProperty);
		set => SetValue<object?>(ActionProperty, value);
	}
	
	/// <summary>
	/// Gets or sets a value indicating the <see cref="IDataTemplate"/> used to display the
	/// <see cref="Action"/>.
	/// </summary>
	public IDataTemplate? ActionTemplate {
		get => GetValue<IDataTemplate?>(ActionTemplateProperty);
		set => SetValue<IDataTemplate?>(ActionTemplateProperty, value);
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether the close button is visible.
	/// </summary>
	public bool CanClose {
		get => GetValue<bool>(CanCloseProperty);
		set => SetValue<bool>(CanCloseProperty, value);
	}
	
	/// <summary>
	/// Gets or sets the command associated with the close button.
	/// </summary>
	public ICommand? CloseButtonCommand {
		get => GetValue<ICommand?>(CloseButtonCommandProperty);
		set => SetValue<ICommand?>(CloseButtonCommandProperty, value);
	}
	
	/// <summary>
	/// Gets or sets the parameter to pass to the CloseButtonCommand property of a CloseButton control. The default is null.
	/// </summary>
	public object? CloseButtonCommandParameter {
		get => GetValue<object?>(CloseButtonCommandParameterProperty);
		set => SetValue<object?>(CloseButtonCommandParameterProperty, value);
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether the action is non-<see langword="null"/>.
	/// </summary>
	public bool HasAction {
		get => _hasAction;
		private set => SetAndRaise<bool>(HasActionProperty, ref _hasAction, value);
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether the message is non-<see langword="null"/> and is not
	/// <see cref="string.Empty"/>.
	/// </summary>
	public bool HasMessage {
		get => _hasMessage;
		private set => SetAndRaise<bool>(HasMessageProperty, ref _hasMessage, value);
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether the title is non-<see langword="null"/> and is not
	/// <see cref="string.Empty"/>.
	/// </summary>
	public bool HasTitle {
		get => _hasTitle;
		private set => SetAndRaise<bool>(HasTitleProperty, ref _hasTitle, value);
	}
	
	/// <summary>
	/// Gets or sets the horizontal spacing between elements, in pixels.
	/// </summary>
	public double HorizontalSpacing {
		get => GetValue<double>(HorizontalSpacingProperty);
		set => SetValue<double>(HorizontalSpacingProperty, value);
	}
	
	/// <summary>
	/// Gets or sets a value indicating the icon content based on the <see cref="Severity"/>.
	/// </summary>
	[DependsOn(nameof(IconTemplate))]
	public object? Icon {
		get => GetValue<object?>(IconProperty);
		set => SetValue<object?>(IconProperty, value);
	}
	
	/// <summary>
	/// Gets or sets a value indicating the <see cref="IDataTemplate"/> used to display the
	/// <see cref="Icon"/>.
	/// </summary>
	public IDataTemplate? IconTemplate {
		get => GetValue<IDataTemplate?>(IconTemplateProperty);
		set => SetValue<IDataTemplate?>(IconTemplateProperty, value);
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether animations are enabled.
	/// </summary>
	public bool IsAnimationEnabled {
		get => GetValue<bool>(IsAnimationEnabledProperty);
		set => SetValue<bool>(IsAnimationEnabledProperty, value);
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether the icon is visible.
	/// </summary>
	public bool? IsIconVisible {
		get => GetValue<bool?>(IsIconVisibleProperty);
		set => SetValue<bool?>(IsIconVisibleProperty, value);
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether the bar is visible.
	/// </summary>
	public bool IsOpen {
		get => GetValue<bool>(IsOpenProperty);
		set => SetValue<bool>(IsOpenProperty, value);
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether single line display is allowed.
	/// </summary>
	public bool IsSingleLineAllowed {
		get => GetValue<bool>(IsSingleLineAllowedProperty);
		set => SetValue<bool>(IsSingleLineAllowedProperty, value);
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether the layout is wrapped.
	/// </summary>
	public bool IsWrapped {
		get => _isWrapped;
		set => SetAndRaise<bool>(IsWrappedProperty, ref _isWrapped, value);
	}
	
	/// <summary>
	/// Gets or sets a value indicating the message.
	/// </summary>
	public string? Message {
		get => GetValue<string?>(MessageProperty);
		set => SetValue<string?>(MessageProperty, value);
	}
	
	/// <inheritdoc />
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);
		
		// Both values are coerced again once the template is applied, in the same order as in the
		// constructor.
		CoerceValue(IconProperty);
		CoerceValue(IsIconVisibleProperty);
		
		// Assigning the part moves the click handler from the old button to the new one, so a
		// template applied again does not leave a handler on the button it replaced.
		PartCloseButton = e.NameScope.Find<Button>(InfoBar.CloseButtonPartName);
	}
	
	/// <inheritdoc />
	protected override AutomationPeer OnCreateAutomationPeer() {
		return new InfoBarAutomationPeer(this);
	}
	
	/// <summary>
	/// Gets or sets a value indicating the severity of the message.
	/// </summary>
	public InfoBarSeverity Severity {
		get => GetValue<InfoBarSeverity>(SeverityProperty);
		set => SetValue<InfoBarSeverity>(SeverityProperty, value);
	}
	
	/// <summary>
	/// Gets or sets a value indicating the title.
	/// </summary>
	public string? Title {
		get => GetValue<string?>(TitleProperty);
		set => SetValue<string?>(TitleProperty, value);
	}
	
	/// <inheritdoc />
	public override string ToString() {
		return this.GetType().FullName + "[" + $"Title='{Title}'" + "]";
	}
	
	/// <summary>
	/// Gets or sets the vertical spacing between elements, in pixels.
	/// </summary>
	public double VerticalSpacing {
		get => GetValue<double>(VerticalSpacingProperty);
		set => SetValue<double>(VerticalSpacingProperty, value);
	}
	
	/// <summary>
	/// A string counts only when it is non-empty unless allowEmptyString is set; any other non-null
	/// value counts. For example null → false, "" → false, "x" → true, 0 → true.
	/// </summary>
	private static bool IsValidValue(object? value, bool allowEmptyString = false) {
		if ((value is string text) && (!allowEmptyString))
			return !string.IsNullOrEmpty(text);
		return value is not null;
	}
	
	private void OnCloseButtonClick(object? sender, RoutedEventArgs e) {
		// A click already handled by another handler neither sets the reason nor raises
		// CloseButtonClick.
		if (e.Handled)
			return;
		
		// Set before the handlers run, so Closing sees CloseButton if a handler sets IsOpen to
		// false itself.
		_closeReason = InfoBarCloseReason.CloseButton;
		CloseButtonClick?.Invoke(this, e);
		
		// The bar closes on its own only when no handler marked the event handled and no
		// CloseButtonCommand is set. With a command set, closing is left to the command, and
		// _closeReason stays CloseButton until the next close.
		if ((!e.Handled) && (CloseButtonCommand is null))
			IsOpen = false;
	}
	
	private void RaiseClosedEvent() {
		Closed?.Invoke(this, EventArgs.Empty);
	}
	
	/// <summary>
	/// isCancelled is false when there are no handlers. One args instance is shared by all
	/// handlers, so the last value of Cancel decides.
	/// </summary>
	private void RaiseClosingEvent(out bool isCancelled) {
		isCancelled = false;
		
		var handler = Closing;
		if (handler is not null) {
			var args = new InfoBarClosingEventArgs(_closeReason);
			handler(this, args);
			isCancelled = args.Cancel;
		}
	}
	
    /// <summary>
    /// Action can be a control, so it is added to the logical tree here. The old value is removed
    /// before the new one is added, so the same control is never a logical child twice.
    /// </summary>
    private void OnActionPropertyChanged(AvaloniaPropertyChangedEventArgs e) {
		this.HasAction = (e.NewValue is not null);
		
		// Update the logical children
		if (e.OldValue is ILogical oldControl)
			this.LogicalChildren.Remove(oldControl);
		if (e.NewValue is ILogical newControl)
			this.LogicalChildren.Add(newControl);
	}
	
    /// <summary>
    /// Icon can also be a control and is kept in the logical tree in the same way as Action.
    /// </summary>
    private void OnIconPropertyChanged(AvaloniaPropertyChangedEventArgs e) {
		// IsIconVisible is derived from Icon, so it has to be coerced again whenever Icon changes.
		this.CoerceValue(InfoBar.IsIconVisibleProperty);
		
		// Update the logical children
		if (e.OldValue is ILogical oldControl)
			this.LogicalChildren.Remove(oldControl);
		if (e.NewValue is ILogical newControl)
			this.LogicalChildren.Add(newControl);
	}
	
    /// <summary>
    /// Runs only after a close has passed coercion, so Closed is raised once per committed close
    /// and never for a cancelled one.
    /// </summary>
    private void OnIsOpenPropertyChanged(AvaloniaPropertyChangedEventArgs e) {
        if (!e.GetNewValue<bool>()) {
			this.RaiseClosedEvent();
			// The reason is reset after Closed is raised, so the next close from code reports
			// Programmatic.
			_closeReason = InfoBarCloseReason.Programmatic;
		}
	}

    private void OnSeverityPropertyChanged(AvaloniaPropertyChangedEventArgs e) {
		// The severity icon is picked only during Icon coercion, so a change of severity has to
		// coerce Icon again. That in turn coerces IsIconVisible through the Icon change handler.
		this.CoerceValue(InfoBar.IconProperty);
		UpdatePseudoClasses();
	}
	
	/// <summary>
	/// Exactly one severity pseudo-class is set at a time. An unknown severity sets none of them.
	/// </summary>
	private void UpdatePseudoClasses() {
		PseudoClasses.Set(":wrapped", IsWrapped);
		PseudoClasses.Set(":information", Severity == InfoBarSeverity.Information);
		PseudoClasses.Set(":success", Severity == InfoBarSeverity.Success);
		PseudoClasses.Set(":warning", Severity == InfoBarSeverity.Warning);
		PseudoClasses.Set(":error", Severity == InfoBarSeverity.Error);
	}
	
	/// <summary>
	/// Gets or sets a value indicating the <see cref="ControlTheme"/> used for the button.
	/// </summary>
	public ControlTheme? CloseButtonTheme {
		get => GetValue<ControlTheme?>(CloseButtonThemeProperty);
		set => SetValue<ControlTheme?>(CloseButtonThemeProperty, value);
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether the content is non-<see langword="null"/>.
	/// </summary>
	public bool HasContent {
		get => _hasContent;
		private set => SetAndRaise<bool>(HasContentProperty, ref _hasContent, value);
	}
	
	/// <inheritdoc />
	protected override bool RegisterContentPresenter(ContentPresenter presenter) {
		// The action and icon presenters return true without calling the base method, so they are
		// never registered as the presenter of Content. Only the other presenters reach the base
		// registration.
		switch (presenter.Name) {
			case ActionPresenterPartName:
				return true;
			
			case IconPresenterPartName:
				return true;
			
			default:
				return base.RegisterContentPresenter(presenter);
		}
	}
}
