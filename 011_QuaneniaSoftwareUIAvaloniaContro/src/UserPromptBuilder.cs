namespace QuaneniaSoftware.UI.Avalonia.Controls;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.Logging;
using QuaneniaSoftware.Properties.Shared;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Input;
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.ApplicationLifetimes;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Controls.Templates;
using global::Avalonia.Input;
using global::Avalonia.Layout;
using global::Avalonia.Media;
using global::Avalonia.Styling;
using global::Avalonia.Threading;
using global::Avalonia.VisualTree;

/// <summary>
/// Builds a <see cref="UserPromptControl"/> instance with fluent, method-chaining syntax.
/// </summary>
public sealed class UserPromptBuilder {
	private static readonly Logger? logger = LoggerFactory.DefaultInstance?.CreateLogger<UserPromptBuilder>();
	/// <summary>
	/// Runs on every new builder inside Configure, before the caller's own configuration, so
	/// app-wide defaults can be overridden per prompt.
	/// </summary>
	private static Action<UserPromptBuilder> globalConfigureCallback = static b => { };
	private static ChromedDecorations defaultDialogChromedDecorations = ChromedDecorations.TitleBarOnlyPreferred;
	private static UserPromptDisplayMode defaultDisplayMode = UserPromptDisplayMode.DialogPreferred;
	private static UserPromptOverlayTitleMode defaultOverlayTitleMode = UserPromptOverlayTitleMode.ShowWhenNoHeader;

	private readonly HashSet<Func<Button>> buttonsFactories = [];

	private Action<UserPromptBuilder> afterBuildCallback = static b => { };
	private Action<UserPromptBuilder> afterInitializeCallback = static b => { };
	private Action<UserPromptBuilder, UserPromptWindow> afterInitializeWindowCallback = static (b, c) => { };
	private Action<UserPromptBuilder, WindowControl> afterInitializeOverlayCallback = static (b, c) => { };
	private bool isAfterInitializeOverlayCallbackSet;
	private Action<UserPromptBuilder, MessageBoxResult> afterShowCallback = static (b, c) => { };
	private Action<UserPromptBuilder> beforeShowCallback = static b => { };
	private bool isOnRespondingCallbackSet;
	private Action<UserPromptBuilder, UserPromptResponseEventArgs> onRespondingCallback = static (b, c) => { };

	private Func<UserPromptControl, object>? checkBoxContentFactory;
	private Func<UserPromptControl, object>? contentFactory;
	private Func<UserPromptControl, object>? expandedInformationContentFactory;
	private Func<UserPromptControl, object>? footerContentFactory;
	private Func<UserPromptControl, object>? headerContentFactory;

	private UserPromptBuilder() {
	}

	/// <summary>
	/// Creates a new builder instance that is configured with any registered global callbacks.
	/// </summary>
	/// <returns>The new <see cref="UserPromptBuilder"/> instance.</returns>
	public static UserPromptBuilder Configure() {
		var builder = new UserPromptBuilder();
		UserPromptBuilder.globalConfigureCallback(builder);
		return builder;
	}

	/// <summary>
	/// Gets the auto size flag.
	/// </summary>
	public bool? AutoSize { get; private set; }

	/// <summary>
	/// Gets the minimum width to be used when auto-sizing, if applicable.
	/// </summary>
	public double AutoSizeMinimumWidth { get; private set; } = 500;

	/// <summary>
	/// Gets the text content that should be copied to the clipboard when ItemsControl data is copied to the clipboard.
	/// </summary>
	public string? ButtonItemsClipboardText { get; private set; }

	/// <summary>
	/// Gets the horizontal alignment used for button items.
	/// </summary>
	public HorizontalAlignment? ButtonItemsHorizontalAlignment { get; private set; }

	/// <summary>
	/// Gets whether the window can be resized.
	/// </summary>
	public bool? CanResize { get; private set; }

	/// <summary>
	/// Gets the text content that should be copied to the clipboard when the checkbox content is copied to the clipboard.
	/// </summary>
	public string? CheckBoxContentClipboardText { get; private set; }

	/// <summary>
	/// Gets the template for the checkbox content.
	/// </summary>
	public IDataTemplate? CheckBoxContentTemplate { get; private set; }

	/// <summary>
	/// Gets the result returned when the user response window is closed.
	/// </summary>
	public MessageBoxResult? CloseResult { get; private set; }

	/// <summary>
	/// Gets the text content that should be copied to the clipboard when the content is copied to the clipboard.
	/// </summary>
	public string? ContentClipboardText { get; private set; }

	/// <summary>
	/// Gets the default result used if there are no buttons assigned as default.
	/// </summary>
	public MessageBoxResult? DefaultResult { get; private set; }

	/// <summary>
	/// Gets the text content when expander is collapsed and header is displayed that should be copied to the clipboard when it is copied to the clipboard.
	/// </summary>
	public string? ExpandedInformationCollapsedHeaderText { get; private set; }

	/// <summary>
	/// Gets the text content that should be copied to the clipboard when the expanded information content is copied to the clipboard.
	/// </summary>
	public string? ExpandedInformationContentClipboardText { get; private set; }

	/// <summary>
	/// Gets the template for the expanded information content.
	/// </summary>
	public IDataTemplate? ExpandedInformationContentTemplate { get; private set; }

	/// <summary>
	/// Gets the text content when expander is expanded and header is displayed that should be copied to the clipboard when it is copied to the clipboard.
	/// </summary>
	public string? ExpandedInformationExpandedHeaderText { get; private set; }

	/// <summary>
	/// Gets or sets a fallback default title that should be used when no title is specified.
	/// </summary>
	public static string? FallbackTitle { get; set; }

	/// <summary>
	/// Gets the text content that should be copied to the clipboard when the footer content is copied to the clipboard.
	/// </summary>
	public string? FooterClipboardText { get; private set; }

	/// <summary>
	/// Gets the template for the footer content.
	/// </summary>
	public IDataTemplate? FooterTemplate { get; private set; }

	/// <summary>
	/// Gets the icon for the footer.
	/// </summary>
	public object? FooterIcon { get; private set; }

	/// <summary>
	/// Gets the template for the footer icon.
	/// </summary>
	public IDataTemplate? FooterIconTemplate { get; private set; }

	/// <summary>
	/// Gets the image for the footer.
	/// </summary>
	[Obsolete("Use 'FooterIcon' instead.")]
	[System.ComponentModel.Browsable(false)]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public IImage? FooterImage => this.FooterIcon as IImage;

	/// <summary>
	/// Gets the background brush for the header.
	/// </summary>
	public IBrush? HeaderBackground { get; private set; }

	/// <summary>
	/// Gets the border brush for the header.
	/// </summary>
	public IBrush? HeaderBorderBrush { get; private set; }

	/// <summary>
	/// Gets the border thickness for the header.
	/// </summary>
	public Thickness? HeaderBorderThickness { get; private set; }

	/// <summary>
	/// Gets the text content that should be copied to the clipboard when the header content is copied to the clipboard.
	/// </summary>
	public string? HeaderClipboardText { get; private set; }

	/// <summary>
	/// Gets the font size for the header.
	/// </summary>
	public double? HeaderFontSize { get; private set; }

	/// <summary>
	/// Gets the foreground brush used for the header.
	/// </summary>
	public IBrush? HeaderForeground { get; private set; }

	/// <summary>
	/// Gets the template for the header.
	/// </summary>
	public IDataTemplate? HeaderTemplate { get; private set; }

	/// <summary>
	/// Gets a command associated with the standard button for Help.
	/// </summary>
	public ICommand? HelpCommand { get; private set; }

	/// <summary>
	/// Gets the parameter to pass to the help command.
	/// </summary>
	public object? HelpCommandParameter { get; private set; }

	/// <summary>
	/// Gets the horizontal content alignment.
	/// </summary>
	public HorizontalAlignment? HorizontalContentAlignment { get; private set; }

	/// <summary>
	/// Gets the horizontal scroll bar visibility.
	/// </summary>
	public ScrollBarVisibility? HorizontalScrollBarVisibility { get; private set; }

	/// <summary>
	/// Gets the <see cref="UserPromptControl"/> instance.
	/// </summary>
	public UserPromptControl? Instance { get; private set; }

	/// <summary>
	/// Gets whether the checkbox is checked.
	/// </summary>
	public bool? IsChecked { get; private set; }

	/// <summary>
	/// Gets whether the expander is initially expanded.
	/// </summary>
	public bool? IsExpanded { get; private set; }

	/// <summary>
	/// Registers a callback that will be raised when the window is responding.
	/// </summary>
	/// <param name="callback">The callback to register.</param>
	/// <returns>The <see cref="UserPromptBuilder"/> instance being configured.</returns>
	public UserPromptBuilder OnResponding(Action<UserPromptBuilder, UserPromptResponseEventArgs>? callback) {
		// The flag records that a real callback was added, so Build can skip attaching the
		// Responding handler when there is none. Null is ignored.
		this.isOnRespondingCallbackSet |= callback != null;
		this.onRespondingCallback += callback;
		return this;
	}

	/// <summary>
	/// Gets the owner of the window.
	/// </summary>
	public TopLevel? Owner { get; private set; }

	/// <summary>
	/// Registers a global callback for configuring new builder instances.
	/// </summary>
	public static void RegisterGlobalConfigureCallback(Action<UserPromptBuilder> callback) => UserPromptBuilder.globalConfigureCallback += callback;

	/// <summary>
	/// Builds and displays the <see cref="UserPromptWindow"/> instance.
	/// </summary>
	/// <returns>The <see cref="MessageBoxResult"/>.</returns>
	public async Task<MessageBoxResult> Show() {
		// Build throws if the builder was already built, so a builder can be shown only once.
		this.Build();

		var isDesktopMode = global::Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime;

		// Dialog throws on platforms without a desktop lifetime; DialogPreferred, like any other
		// value, falls back to an overlay there.
		var useDialog = (this.RequestedDisplayMode ?? UserPromptBuilder.DefaultDisplayMode) switch {
			UserPromptDisplayMode.Overlay => false,
			UserPromptDisplayMode.Dialog => isDesktopMode
				? true
				: throw new PlatformNotSupportedException("Dialogs are not supported on this platform. Use DialogPreferred to fallback to overlays when dialogs are not supported."),
			_ => isDesktopMode,
		};

		var owner = this.GetOwner();

		// A prompt owned by another prompt window is shown as a dialog on desktop even when an
		// overlay was requested, since the owner is itself a dialog.
		if (!useDialog && owner is UserPromptWindow)
			useDialog = isDesktopMode;
		else if (useDialog && WindowOverlayManager.TryFind(owner, out var overlayManager) && overlayManager.Overlays.Any(x => x is UserPromptOverlayHost))
			useDialog = false;

		// Auto-size positioning reads this value, so it must be set before the prompt is shown.
		this.ActualDisplayMode = useDialog ? UserPromptDisplayMode.Dialog : UserPromptDisplayMode.Overlay;

		this.beforeShowCallback(this);

		var result = useDialog
			? await this.ShowDialogAsync()
			: await this.ShowOverlayAsync();

		this.afterShowCallback(this, result);

		return result;
	}

	/// <summary>
	/// Gets the standard buttons.
	/// </summary>
	public MessageBoxButtons? StandardButtons { get; private set; }

	/// <summary>
	/// Gets the standard icon to show.
	/// </summary>
	public MessageBoxImage? StandardStatusIcon { get; private set; }

	/// <summary>
	/// Gets the standard image to show.
	/// </summary>
	[System.ComponentModel.Browsable(false)]
	[Obsolete("Use 'StandardStatusIcon' instead.")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public MessageBoxImage? StandardStatusImage => this.StandardStatusIcon;

	/// <summary>
	/// Gets the status icon to show.
	/// </summary>
	public object? StatusIcon { get; private set; }

	/// <summary>
	/// Gets the template for the status icon.
	/// </summary>
	public IDataTemplate? StatusIconTemplate { get; private set; }

	/// <summary>
	/// Gets the image to show.
	/// </summary>
	[Obsolete("Use 'StatusIcon' instead.")]
	[System.ComponentModel.Browsable(false)]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public IImage? StatusImage => this.StatusIcon as IImage;

	/// <summary>
	/// Gets the window tag.
	/// </summary>
	public object? Tag { get; private set; }

	/// <summary>
	/// Gets the window title.
	/// </summary>
	public string? Title { get; private set; }

	/// <summary>
	/// Gets the vertical content alignment.
	/// </summary>
	public VerticalAlignment? VerticalContentAlignment { get; private set; }

	/// <summary>
	/// Gets the vertical scroll bar visibility.
	/// </summary>
	public ScrollBarVisibility? VerticalScrollBarVisibility { get; private set; }

	/// <summary>
	/// Gets the window startup location.
	/// </summary>
	public WindowStartupLocation? WindowStartupLocation { get; private set; }

	/// <summary>
	/// Resolves the title to display, falling back to a status-based title, the fallback title, and the entry assembly title.
	/// </summary>
	/// <param name="explicitTitle">The explicitly specified title.</param>
	/// <param name="standardImage">The standard status image, if any.</param>
	/// <returns>The resolved title, if any.</returns>
	internal static string? ResolveTitle(string? explicitTitle, MessageBoxImage? standardImage) {
		// Each step applies only when the previous result is null or empty: explicit title, then
		// the status-icon title, then FallbackTitle, then the entry assembly's title.
		var title = explicitTitle;
		if (string.IsNullOrEmpty(title))
			title = UserPromptBuilder.GetStandardStatusTitle(standardImage);
		if (string.IsNullOrEmpty(title))
			title = UserPromptBuilder.FallbackTitle;
		if (string.IsNullOrEmpty(title))
			title = Assembly.GetEntryAssembly()?.GetTitleMetadata();
		return title;
	}

	/// <summary>
	/// Registers a callback that is called when the builder is configured.
	/// </summary>
	/// <param name="callback">The delegate that is called.</param>
	/// <returns>The <see cref="UserPromptBuilder"/> instance being configured.</returns>
	public UserPromptBuilder AfterBuild(Action<UserPromptBuilder>? callback) {
		this.afterBuildCallback += callback;
		return this;
	}

	/// <summary>
	/// Registers a callback that is called when the builder is configured.
	/// </summary>
	/// <param name="callback">The delegate that is called.</param>
	/// <returns>The <see cref="UserPromptBuilder"/> instance being configured.</returns>
	public UserPromptBuilder AfterInitialize(Action<UserPromptBuilder>? callback) {
		this.afterInitializeCallback += callback;
		return this;
	}

	/// <summary>
	/// Configures the initial <see cref="UserPromptWindow"/> instance.
	/// </summary>
	/// <param name="callback">The code to execute the initialization.</param>
	/// <returns>The <see cref="UserPromptBuilder"/> instance being configured.</returns>
	public UserPromptBuilder AfterInitializeWindow(Action<UserPromptWindow>? callback) =>
		callback != null ? this.AfterInitializeWindow((b, window) => callback(window)) : this;

	/// <summary>
	/// Configures the initial <see cref="UserPromptWindow"/> instance.
	/// </summary>
	/// <param name="callback">The code to execute the initialization.</param>
	/// <returns>The <see cref="UserPromptBuilder"/> instance being configured.</returns>
	public UserPromptBuilder AfterInitializeWindow(Action<UserPromptBuilder, UserPromptWindow>? callback) {
		this.afterInitializeWindowCallback += callback;
		return this;
	}

	/// <summary>
	/// Registers a callback that is called after showing the prompt.
	/// </summary>
	/// <param name="callback">The delegate that is called.</param>
	/// <returns>The <see cref="UserPromptBuilder"/> instance being configured.</returns>
	public UserPromptBuilder AfterShow(Action<UserPromptBuilder, MessageBoxResult>? callback) {
		this.afterShowCallback += callback;
		return this;
	}

	/// <summary>
	/// Registers a callback that is called before showing the prompt.
	/// </summary>
	/// <param name="callback">The delegate that is called.</param>
	/// <returns>The <see cref="UserPromptBuilder"/> instance being configured.</returns>
	public UserPromptBuilder BeforeShow(Action<UserPromptBuilder>? callback) {
		this.beforeShowCallback += callback;
		return this;
	}

	/// <summary>
	/// Builds the <see cref="UserPromptControl"/> but does not display it.
	/// </summary>
	public UserPromptControl BuildWithoutShowing() {
		this.Build();
		return this.Instance!;
	}

	/// <summary>
	/// Specifies whether the prompt is auto-sized, and optionally the minimum width used when auto-sizing.
	/// </summary>
	public UserPromptBuilder WithAutoSize(bool? autoSize, double? minimumWidth = null) {
		this.AutoSize = autoSize;
		if (minimumWidth.HasValue)
			this.AutoSizeMinimumWidth = minimumWidth.Value;
		return this;
	}

	/// <summary>
	/// Adds a button that is configured by the specified callback.
	/// </summary>
	public UserPromptBuilder WithButton(Action<UserPromptButtonBuilder> configure) {
		ArgumentNullException.ThrowIfNull(configure);
		// Button building is deferred until Build runs, so each build gets a new button from the
		// configure callback.
		this.buttonsFactories.Add(() => {
			var buttonBuilder = UserPromptButtonBuilder.Configure();
			configure(buttonBuilder);
			return buttonBuilder.Build(this);
		});
		return this;
	}

	/// <summary>
	/// Adds a button that is built by the specified button builder.
	/// </summary>
	public UserPromptBuilder WithButton(UserPromptButtonBuilder buttonBuilder) {
		ArgumentNullException.ThrowIfNull(buttonBuilder);
		this.buttonsFactories.Add(() => buttonBuilder.Build(this));
		return this;
	}

	/// <summary>
	/// Adds a button for the specified result.
	/// </summary>
	public UserPromptBuilder WithButton(MessageBoxResult result, ICommand? command = null, object? commandParameter = null, string? label = null, Action<UserPromptButtonBuilder>? afterInitialize = null) {
		return this.WithButton(builder => {
			builder.WithResult(result).AfterInitialize(afterInitialize);
			if (label != null) {
				builder.WithContent(label);
				// For clipboard text, single underscores (mnemonic markers) are removed and
				// doubled underscores become one literal underscore. For example, "Save__As_File"
				// becomes "Save_AsFile".
				builder.WithContentClipboardText(label.Replace("__", "<<ESCAPED>>").Replace("_", string.Empty).Replace("<<ESCAPED>>", "_"));
			}
			if (command != null)
				builder.WithCommand(command, commandParameter);
		});
	}

	/// <summary>
	/// Specifies the text that should be copied to the clipboard for the button items.
	/// </summary>
	public UserPromptBuilder WithButtonItemsClipboardText(string? text) {
		this.ButtonItemsClipboardText = text;
		return this;
	}

	/// <summary>
	/// Specifies the horizontal alignment used for button items.
	/// </summary>
	public UserPromptBuilder WithButtonItemsHorizontalAlignment(HorizontalAlignment? alignment) {
		this.ButtonItemsHorizontalAlignment = alignment;
		return this;
	}

	/// <summary>
	/// Specifies whether the window can be resized.
	/// </summary>
	public UserPromptBuilder WithCanResize(bool? canResize) {
		this.CanResize = canResize;
		return this;
	}

	/// <summary>
	/// Specifies the checkbox content and its initial checked state.
	/// </summary>
	public UserPromptBuilder WithCheckBox(object? content, bool isChecked = false) =>
		this.WithCheckBoxContent(content).WithIsChecked(isChecked);

	/// <summary>
	/// Specifies the checkbox content.
	/// </summary>
	public UserPromptBuilder WithCheckBoxContent(object? content) {
		this.checkBoxContentFactory = _ => content!;
		return this;
	}

	/// <summary>
	/// Specifies a factory that creates the checkbox content.
	/// </summary>
	public UserPromptBuilder WithCheckBoxContent(Func<object>? contentFactory) {
		this.checkBoxContentFactory = contentFactory == null ? null : _ => contentFactory();
		return this;
	}

	/// <summary>
	/// Specifies a factory that creates the checkbox content.
	/// </summary>
	public UserPromptBuilder WithCheckBoxContent(Func<UserPromptControl, object>? contentFactory) {
		this.checkBoxContentFactory = contentFactory;
		return this;
	}

	/// <summary>
	/// Specifies the text that should be copied to the clipboard for the checkbox content.
	/// </summary>
	public UserPromptBuilder WithCheckBoxContentClipboardText(string? text) {
		this.CheckBoxContentClipboardText = text;
		return this;
	}

	/// <summary>
	/// Specifies the template for the checkbox content.
	/// </summary>
	public UserPromptBuilder WithCheckBoxContentTemplate(IDataTemplate? contentTemplate) {
		this.CheckBoxContentTemplate = contentTemplate;
		return this;
	}

	/// <summary>
	/// Specifies the result returned when the prompt is closed.
	/// </summary>
	public UserPromptBuilder WithCloseResult(MessageBoxResult? result) {
		this.CloseResult = result;
		return this;
	}

	/// <summary>
	/// Specifies the content.
	/// </summary>
	public UserPromptBuilder WithContent(object? content) {
		this.contentFactory = _ => content!;
		return this;
	}

	/// <summary>
	/// Specifies a factory that creates the content.
	/// </summary>
	public UserPromptBuilder WithContent(Func<object>? contentFactory) {
		this.contentFactory = contentFactory == null ? null : _ => contentFactory();
		return this;
	}

	/// <summary>
	/// Specifies a factory that creates the content.
	/// </summary>
	public UserPromptBuilder WithContent(Func<UserPromptControl, object>? contentFactory) {
		this.contentFactory = contentFactory;
		return this;
	}

	/// <summary>
	/// Specifies the text that should be copied to the clipboard for the content.
	/// </summary>
	public UserPromptBuilder WithContentClipboardText(string? text) {
		this.ContentClipboardText = text;
		return this;
	}

	/// <summary>
	/// Specifies the default result used if there are no buttons assigned as default.
	/// </summary>
	public UserPromptBuilder WithDefaultResult(MessageBoxResult? result) {
		this.DefaultResult = result;
		return this;
	}

	/// <summary>
	/// Specifies the expanded information header text and content.
	/// </summary>
	public UserPromptBuilder WithExpandedInformation(string? collapsedHeaderText, string? expandedHeaderText, object? expandedContent) =>
		this.WithExpandedInformationHeaderText(collapsedHeaderText, expandedHeaderText).WithExpandedInformationContent(expandedContent);

	/// <summary>
	/// Specifies the expanded information content.
	/// </summary>
	public UserPromptBuilder WithExpandedInformationContent(object? content) {
		this.expandedInformationContentFactory = _ => content!;
		return this;
	}

	/// <summary>
	/// Specifies a factory that creates the expanded information content.
	/// </summary>
	public UserPromptBuilder WithExpandedInformationContent(Func<object>? contentFactory) {
		this.expandedInformationContentFactory = contentFactory == null ? null : _ => contentFactory();
		return this;
	}

	/// <summary>
	/// Specifies a factory that creates the expanded information content.
	/// </summary>
	public UserPromptBuilder WithExpandedInformationContent(Func<UserPromptControl, object>? contentFactory) {
		this.expandedInformationContentFactory = contentFactory;
		return this;
	}

	/// <summary>
	/// Specifies the text that should be copied to the clipboard for the expanded information content.
	/// </summary>
	public UserPromptBuilder WithExpandedInformationContentClipboardText(string? text) {
		this.ExpandedInformationContentClipboardText = text;
		return this;
	}

	/// <summary>
	/// Specifies the template for the expanded information content.
	/// </summary>
	public UserPromptBuilder WithExpandedInformationContentTemplate(IDataTemplate? contentTemplate) {
		this.ExpandedInformationContentTemplate = contentTemplate;
		return this;
	}

	/// <summary>
	/// Specifies the expanded information header text used for both the collapsed and expanded states.
	/// </summary>
	public UserPromptBuilder WithExpandedInformationHeaderText(string? headerText) {
		this.ExpandedInformationCollapsedHeaderText = headerText;
		this.ExpandedInformationExpandedHeaderText = headerText;
		return this;
	}

	/// <summary>
	/// Specifies the expanded information header text for the collapsed and expanded states.
	/// </summary>
	public UserPromptBuilder WithExpandedInformationHeaderText(string? collapsedHeaderText, string? expandedHeaderText) {
		this.ExpandedInformationCollapsedHeaderText = collapsedHeaderText;
		this.ExpandedInformationExpandedHeaderText = expandedHeaderText;
		return this;
	}

	/// <summary>
	/// Specifies whether the checkbox is checked.
	/// </summary>
	public UserPromptBuilder WithIsChecked(bool? isChecked) {
		this.IsChecked = isChecked;
		return this;
	}

	/// <summary>
	/// Binds the checkbox state to the specified getter and setter.
	/// </summary>
	public UserPromptBuilder WithIsChecked(Func<bool> getter, Action<bool> setter) {
		ArgumentNullException.ThrowIfNull(getter);
		ArgumentNullException.ThrowIfNull(setter);
		// The getter is read when the control is created, and the setter receives the final
		// checked state after the prompt closes.
		return this.AfterInitialize(b => this.Instance!.IsChecked = getter())
			.AfterShow((b, result) => setter(this.Instance!.IsChecked));
	}

	/// <summary>
	/// Specifies whether the expander is initially expanded.
	/// </summary>
	public UserPromptBuilder WithIsExpanded(bool? isExpanded) {
		this.IsExpanded = isExpanded;
		return this;
	}

	/// <summary>
	/// Specifies the text that should be copied to the clipboard for the footer content.
	/// </summary>
	public UserPromptBuilder WithFooterClipboardText(string? text) {
		this.FooterClipboardText = text;
		return this;
	}

	/// <summary>
	/// Specifies the footer content.
	/// </summary>
	public UserPromptBuilder WithFooterContent(object? content) {
		this.footerContentFactory = _ => content!;
		return this;
	}

	/// <summary>
	/// Specifies a factory that creates the footer content.
	/// </summary>
	public UserPromptBuilder WithFooterContent(Func<object>? contentFactory) {
		this.footerContentFactory = contentFactory == null ? null : _ => contentFactory();
		return this;
	}

	/// <summary>
	/// Specifies a factory that creates the footer content.
	/// </summary>
	public UserPromptBuilder WithFooterContent(Func<UserPromptControl, object>? contentFactory) {
		this.footerContentFactory = contentFactory;
		return this;
	}

	/// <summary>
	/// Specifies the footer icon and optional template.
	/// </summary>
	public UserPromptBuilder WithFooterIcon(object? icon, IDataTemplate? template = null) {
		this.FooterIcon = icon;
		this.FooterIconTemplate = template;
		return this;
	}

	/// <summary>
	/// Specifies the footer image.
	/// </summary>
	[System.ComponentModel.Browsable(false)]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	[Obsolete("Use 'WithFooterIcon' instead.")]
	public UserPromptBuilder WithFooterImage(IImage? image) {
		this.FooterIcon = image;
		return this;
	}

	/// <summary>
	/// Specifies the template for the footer content.
	/// </summary>
	public UserPromptBuilder WithFooterTemplate(IDataTemplate? contentTemplate) {
		this.FooterTemplate = contentTemplate;
		return this;
	}

	/// <summary>
	/// Specifies the header background brush.
	/// </summary>
	public UserPromptBuilder WithHeaderBackground(IBrush? brush) {
		this.HeaderBackground = brush;
		return this;
	}

	/// <summary>
	/// Specifies the header background color.
	/// </summary>
	public UserPromptBuilder WithHeaderBackground(Color? color) =>
		this.WithHeaderBackground(color.HasValue ? new SolidColorBrush(color.Value, 1) : null);

	/// <summary>
	/// Specifies the header border brush.
	/// </summary>
	public UserPromptBuilder WithHeaderBorderBrush(IBrush? brush) {
		this.HeaderBorderBrush = brush;
		return this;
	}

	/// <summary>
	/// Specifies the header border color.
	/// </summary>
	public UserPromptBuilder WithHeaderBorderBrush(Color? color) =>
		this.WithHeaderBorderBrush(color.HasValue ? new SolidColorBrush(color.Value, 1) : null);

	/// <summary>
	/// Specifies the header border thickness.
	/// </summary>
	public UserPromptBuilder WithHeaderBorderThickness(Thickness? thickness) {
		this.HeaderBorderThickness = thickness;
		return this;
	}

	/// <summary>
	/// Specifies the text that should be copied to the clipboard for the header content.
	/// </summary>
	public UserPromptBuilder WithHeaderClipboardText(string? text) {
		this.HeaderClipboardText = text;
		return this;
	}

	/// <summary>
	/// Specifies the header content.
	/// </summary>
	public UserPromptBuilder WithHeaderContent(object? content) {
		this.headerContentFactory = _ => content!;
		return this;
	}

	/// <summary>
	/// Specifies a factory that creates the header content.
	/// </summary>
	public UserPromptBuilder WithHeaderContent(Func<object>? contentFactory) {
		this.headerContentFactory = contentFactory == null ? null : _ => contentFactory();
		return this;
	}

	/// <summary>
	/// Specifies a factory that creates the header content.
	/// </summary>
	public UserPromptBuilder WithHeaderContent(Func<UserPromptControl, object>? contentFactory) {
		this.headerContentFactory = contentFactory;
		return this;
	}

	/// <summary>
	/// Specifies the header font size.
	/// </summary>
	public UserPromptBuilder WithHeaderFontSize(double? fontSize) {
		this.HeaderFontSize = fontSize;
		return this;
	}

	/// <summary>
	/// Specifies the header foreground brush.
	/// </summary>
	public UserPromptBuilder WithHeaderForeground(IBrush? brush) {
		this.HeaderForeground = brush;
		return this;
	}

	/// <summary>
	/// Specifies the header foreground color.
	/// </summary>
	public UserPromptBuilder WithHeaderForeground(Color? color) =>
		this.WithHeaderForeground(color.HasValue ? new SolidColorBrush(color.Value, 1) : null);

	/// <summary>
	/// Specifies the template for the header.
	/// </summary>
	public UserPromptBuilder WithHeaderTemplate(IDataTemplate? contentTemplate) {
		this.HeaderTemplate = contentTemplate;
		return this;
	}

	/// <summary>
	/// Specifies an action that is executed by the Help button.
	/// </summary>
	public UserPromptBuilder WithHelpCommand(Action? helpAction) {
		// A help action resets any parameter left from an earlier command.
		this.HelpCommand = helpAction == null ? null : new DelegateCommand<object>(_ => helpAction(), null);
		this.HelpCommandParameter = null;
		return this;
	}

	/// <summary>
	/// Specifies the command that is executed by the Help button.
	/// </summary>
	public UserPromptBuilder WithHelpCommand(ICommand? helpCommand, object? helpCommandParameter = null) {
		this.HelpCommand = helpCommand;
		this.HelpCommandParameter = helpCommandParameter;
		return this;
	}

	/// <summary>
	/// Specifies the horizontal content alignment.
	/// </summary>
	public UserPromptBuilder WithHorizontalContentAlignment(HorizontalAlignment? alignment) {
		this.HorizontalContentAlignment = alignment;
		return this;
	}

	/// <summary>
	/// Specifies the owner.
	/// </summary>
	public UserPromptBuilder WithOwner(TopLevel? owner) {
		this.Owner = owner;
		return this;
	}

	/// <summary>
	/// Specifies the scroll bar visibility for both orientations.
	/// </summary>
	public UserPromptBuilder WithScrollBarVisibility(ScrollBarVisibility? visibility) {
		this.HorizontalScrollBarVisibility = visibility;
		this.VerticalScrollBarVisibility = visibility;
		return this;
	}

	/// <summary>
	/// Specifies the horizontal and vertical scroll bar visibility.
	/// </summary>
	public UserPromptBuilder WithScrollBarVisibility(ScrollBarVisibility? horizontal, ScrollBarVisibility? vertical) {
		this.HorizontalScrollBarVisibility = horizontal;
		this.VerticalScrollBarVisibility = vertical;
		return this;
	}

	/// <summary>
	/// Specifies the standard buttons.
	/// </summary>
	public UserPromptBuilder WithStandardButtons(MessageBoxButtons? standardButtons) {
		this.StandardButtons = standardButtons;
		return this;
	}

	/// <summary>
	/// Specifies the standard status icon.
	/// </summary>
	public UserPromptBuilder WithStatusIcon(MessageBoxImage? icon) {
		this.StandardStatusIcon = icon;
		return this;
	}

	/// <summary>
	/// Specifies the status icon and optional template.
	/// </summary>
	public UserPromptBuilder WithStatusIcon(object? icon, IDataTemplate? template = null) {
		this.StatusIcon = icon;
		this.StatusIconTemplate = template;
		return this;
	}

	/// <summary>
	/// Specifies the standard status image.
	/// </summary>
	[Obsolete("Use 'WithStatusIcon' instead.")]
	[System.ComponentModel.Browsable(false)]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public UserPromptBuilder WithStatusImage(MessageBoxImage? image) {
		this.StandardStatusIcon = image;
		return this;
	}

	/// <summary>
	/// Specifies the status image.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	[System.ComponentModel.Browsable(false)]
	[Obsolete("Use 'WithStatusIcon' instead.")]
	public UserPromptBuilder WithStatusImage(IImage? image) {
		this.StatusIcon = image;
		return this;
	}

	/// <summary>
	/// Specifies the tag.
	/// </summary>
	public UserPromptBuilder WithTag(object? tag) {
		this.Tag = tag;
		return this;
	}

	/// <summary>
	/// Specifies the title.
	/// </summary>
	public UserPromptBuilder WithTitle(string? title) {
		this.Title = title;
		return this;
	}

	/// <summary>
	/// Specifies the vertical content alignment.
	/// </summary>
	public UserPromptBuilder WithVerticalContentAlignment(VerticalAlignment? alignment) {
		this.VerticalContentAlignment = alignment;
		return this;
	}

	/// <summary>
	/// Specifies the window startup location.
	/// </summary>
	public UserPromptBuilder WithWindowStartupLocation(WindowStartupLocation? startupLocation) {
		this.WindowStartupLocation = startupLocation;
		return this;
	}

	/// <summary>
	/// Configures the initial <see cref="UserPromptOverlayHost"/> instance.
	/// </summary>
	/// <param name="callback">The code to execute the initialization.</param>
	/// <returns>The <see cref="UserPromptBuilder"/> instance being configured.</returns>
	public UserPromptBuilder AfterInitializeOverlay(Action<WindowControl>? callback) =>
		callback != null ? this.AfterInitializeOverlay((b, windowControl) => callback(windowControl)) : this;

	/// <summary>
	/// Configures the initial <see cref="UserPromptOverlayHost"/> instance.
	/// </summary>
	/// <param name="callback">The code to execute the initialization.</param>
	/// <returns>The <see cref="UserPromptBuilder"/> instance being configured.</returns>
	public UserPromptBuilder AfterInitializeOverlay(Action<UserPromptBuilder, WindowControl>? callback) {
		// This records that an overlay callback was registered, so the overlay window control is
		// initialized even when CanResize is unset.
		this.isAfterInitializeOverlayCallbackSet = true;
		this.afterInitializeOverlayCallback += callback;
		return this;
	}

	/// <summary>
	/// Gets the <see cref="UserPromptDisplayMode"/> the <see cref="Instance"/> was displayed in.
	/// </summary>
	public UserPromptDisplayMode? ActualDisplayMode { get; private set; }

	/// <summary>
	/// Gets the theme to apply to generated buttons.
	/// </summary>
	public ControlTheme? ButtonTheme { get; private set; }

	/// <summary>
	/// Gets the default CSS class names that should be applied to generated buttons.
	/// </summary>
	public string? DefaultButtonClasses { get; private set; }

	/// <summary>
	/// Gets the default navigation method that should be used when transitioning UI focus to a button.
	/// </summary>
	public NavigationMethod? DefaultButtonFocusNavigationMethod { get; private set; }

	/// <summary>
	/// Gets or sets the default value of the chromed decorations to use when displaying a user prompt window.
	/// </summary>
	public static ChromedDecorations DefaultDialogChromedDecorations {
		get => UserPromptBuilder.defaultDialogChromedDecorations;
		set => UserPromptBuilder.defaultDialogChromedDecorations = value;
	}

	/// <summary>
	/// Gets or sets the default <see cref="UserPromptDisplayMode"/> to use when no display mode was specified.
	/// </summary>
	public static UserPromptDisplayMode DefaultDisplayMode {
		get => UserPromptBuilder.defaultDisplayMode;
		set => UserPromptBuilder.defaultDisplayMode = value;
	}

	/// <summary>
	/// Gets or sets the default <see cref="UserPromptOverlayTitleMode"/> to use when displaying a user prompt overlay.
	/// </summary>
	public static UserPromptOverlayTitleMode DefaultOverlayTitleMode {
		get => UserPromptBuilder.defaultOverlayTitleMode;
		set => UserPromptBuilder.defaultOverlayTitleMode = value;
	}

	/// <summary>
	/// Gets the value of the chromed decorations to use when displaying a user prompt window.
	/// </summary>
	public ChromedDecorations? DialogChromedDecorations { get; private set; }

	/// <summary>
	/// Gets the <see cref="UserPromptOverlayTitleMode"/> to use when showing an overlay.
	/// </summary>
	public UserPromptOverlayTitleMode? OverlayTitleMode { get; private set; }

	/// <summary>
	/// Gets the requested <see cref="UserPromptDisplayMode"/>.
	/// </summary>
	public UserPromptDisplayMode? RequestedDisplayMode { get; private set; }

	/// <summary>
	/// Specifies the theme to apply to generated buttons.
	/// </summary>
	public UserPromptBuilder WithButtonTheme(ControlTheme? buttonTheme) {
		this.ButtonTheme = buttonTheme;
		return this;
	}

	/// <summary>
	/// Specifies the default CSS class names that should be applied to generated buttons.
	/// </summary>
	public UserPromptBuilder WithDefaultButtonClasses(string? classes) {
		this.DefaultButtonClasses = classes;
		return this;
	}

	/// <summary>
	/// Specifies the default navigation method that should be used when transitioning UI focus to a button.
	/// </summary>
	public UserPromptBuilder WithDefaultButtonFocusNavigationMethod(NavigationMethod? navigationMethod) {
		this.DefaultButtonFocusNavigationMethod = navigationMethod;
		return this;
	}

	/// <summary>
	/// Specifies the value of the chromed decorations to use when displaying a user prompt window.
	/// </summary>
	public UserPromptBuilder WithDialogChromedDecorations(ChromedDecorations? chromedDecorations) {
		this.DialogChromedDecorations = chromedDecorations;
		return this;
	}

	/// <summary>
	/// Specifies the preferred <see cref="UserPromptDisplayMode"/>.
	/// </summary>
	public UserPromptBuilder WithDisplayMode(UserPromptDisplayMode? displayMode) {
		this.RequestedDisplayMode = displayMode;
		return this;
	}

	/// <summary>
	/// Specifies the <see cref="UserPromptOverlayTitleMode"/> to use when showing an overlay.
	/// </summary>
	public UserPromptBuilder WithOverlayTitleMode(UserPromptOverlayTitleMode? overlayTitleMode) {
		this.OverlayTitleMode = overlayTitleMode;
		return this;
	}

	/// <summary>
	/// Creates and fills the control from the builder state. Only values that were set are copied,
	/// so anything left unset keeps the control's own default. A builder builds once, and building
	/// again throws.
	/// </summary>
	private void Build() {
		if (this.Instance is not null)
			throw new InvalidOperationException("The same builder cannot be used to create more than one instance, and an instance has already been built.");

		using var scope = logger?.BeginScope();

		this.Instance = new UserPromptControl();
		// This runs before the configured values are applied, so a callback such as the IsChecked
		// getter can set content or state that the builder then fills around or overrides.
		this.afterInitializeCallback(this);

		if (this.ButtonItemsClipboardText != null)
			this.Instance.ButtonItemsClipboardText = this.ButtonItemsClipboardText;
		if (this.ButtonItemsHorizontalAlignment.HasValue)
			this.Instance.ButtonItemsHorizontalAlignment = this.ButtonItemsHorizontalAlignment.Value;
		if (this.ContentClipboardText != null)
			this.Instance.ContentClipboardText = this.ContentClipboardText;
		if (this.HorizontalContentAlignment.HasValue)
			this.Instance.HorizontalContentAlignment = this.HorizontalContentAlignment.Value;
		if (this.HorizontalScrollBarVisibility.HasValue)
			this.Instance.HorizontalScrollBarVisibility = this.HorizontalScrollBarVisibility.Value;
		if (this.StandardButtons.HasValue)
			this.Instance.StandardButtons = this.StandardButtons.Value;
		if (this.VerticalContentAlignment.HasValue)
			this.Instance.VerticalContentAlignment = this.VerticalContentAlignment.Value;
		if (this.VerticalScrollBarVisibility.HasValue)
			this.Instance.VerticalScrollBarVisibility = this.VerticalScrollBarVisibility.Value;
		if (this.ButtonTheme != null)
			this.Instance.ButtonTheme = this.ButtonTheme;
		if (this.DefaultButtonClasses != null)
			this.Instance.DefaultButtonClasses = this.DefaultButtonClasses;
		if (this.DefaultButtonFocusNavigationMethod.HasValue)
			this.Instance.DefaultButtonFocusNavigationMethod = this.DefaultButtonFocusNavigationMethod.Value;
		if (this.StandardStatusIcon.HasValue)
			this.Instance.StandardStatusIcon = this.StandardStatusIcon.Value;
		if (this.StatusIcon != null)
			this.Instance.StatusIcon = this.StatusIcon;
		if (this.StatusIconTemplate != null)
			this.Instance.StatusIconTemplate = this.StatusIconTemplate;

		if (this.HelpCommand != null) {
			this.Instance.HelpCommand = this.HelpCommand;
			if (this.HelpCommandParameter != null)
				this.Instance.HelpCommandParameter = this.HelpCommandParameter;
		}

		// Plain text content is auto-sized unless auto-sizing was explicitly configured
		var autoSize = this.AutoSize;
		// Content set by an after-initialize callback is kept, and the content factory is skipped.
		// Content is required: a missing factory or a null result throws.
		if (this.Instance.Content is null) {
			var content = this.contentFactory?.Invoke(this.Instance) ?? throw new InvalidOperationException("No content configured.");
			if (content is string && !autoSize.HasValue)
				autoSize = true;
			this.Instance.Content = content;
		}

		// Auto-sizing chooses its own startup location when the prompt is attached, so the
		// configured startup location is applied directly only when not auto-sizing.
		if (autoSize.GetValueOrDefault())
			this.Instance.AttachedToVisualTree += this.OnInstanceAttachedToVisualTree;
		else if (this.WindowStartupLocation.HasValue)
			this.AfterInitializeWindow(window => window.WindowStartupLocation = this.WindowStartupLocation.Value);

		var header = UserPromptBuilder.CoerceContent(this.headerContentFactory?.Invoke(this.Instance));
		if (header != null)
			this.Instance.Header = header;
		if (this.HeaderClipboardText != null)
			this.Instance.HeaderClipboardText = this.HeaderClipboardText;
		if (this.HeaderBackground != null)
			this.Instance.HeaderBackground = this.HeaderBackground;
		if (this.HeaderBorderBrush != null)
			this.Instance.HeaderBorderBrush = this.HeaderBorderBrush;
		if (this.HeaderBorderThickness.HasValue)
			this.Instance.HeaderBorderThickness = this.HeaderBorderThickness.Value;
		if (this.HeaderFontSize.HasValue)
			this.Instance.HeaderFontSize = this.HeaderFontSize.Value;
		if (this.HeaderForeground != null)
			this.Instance.HeaderForeground = this.HeaderForeground;
		if (this.HeaderTemplate != null)
			this.Instance.HeaderTemplate = this.HeaderTemplate;

		// Factories run in the set's enumeration order, and each one builds a fresh button. Null
		// results are dropped.
		var buttons = this.buttonsFactories.Select(factory => factory?.Invoke()).OfType<Button>().ToList();

		// An explicit close result overrides the cancel flag set by each button, so that only
		// buttons with that result act as cancel.
		if (this.CloseResult.HasValue) {
			foreach (var button in buttons)
				button.IsCancel = UserPromptControl.GetButtonResult(button) == this.CloseResult.Value;
			this.Instance.CloseResult = this.CloseResult.Value;
		}
		else {
			// Without an explicit close result, the first button marked as cancel supplies it.
			var cancelButton = buttons.FirstOrDefault(button => button.IsCancel);
			if (cancelButton != null)
				this.Instance.CloseResult = UserPromptControl.GetButtonResult(cancelButton);
		}

		// A button already marked as default wins over the configured default result, which is
		// applied only when no button is default.
		var defaultButton = buttons.FirstOrDefault(button => button.IsDefault);
		if (defaultButton != null) {
			this.Instance.DefaultResult = UserPromptControl.GetButtonResult(defaultButton);
		}
		else if (this.DefaultResult.HasValue) {
			foreach (var button in buttons)
				button.IsDefault = UserPromptControl.GetButtonResult(button) == this.DefaultResult.Value;
			this.Instance.DefaultResult = this.DefaultResult.Value;
		}

		if (this.HelpCommand != null) {
			this.Instance.StandardButtons |= MessageBoxButtons.Help;
			var helpButton = buttons.FirstOrDefault(button => UserPromptControl.GetButtonResult(button) == MessageBoxResult.Help);
			// A Help button is added only when custom buttons exist and none has the Help result.
			// When no custom buttons exist, the Help standard-button flag set above provides it
			// instead.
			if (helpButton == null && buttons.Count > 0)
				buttons.Add(UserPromptButtonBuilder.Configure().WithResult(MessageBoxResult.Help).WithCommand(this.HelpCommand, this.HelpCommandParameter).Build(this));
		}

		if (buttons.Count > 0)
			this.Instance.ButtonItems = buttons;

		// Checkbox text is wrapped in AccessText so underscore mnemonics work; other string
		// content stays plain text.
		var checkBoxContent = UserPromptBuilder.CoerceContent(this.checkBoxContentFactory?.Invoke(this.Instance), useAccessText: true);
		if (checkBoxContent != null)
			this.Instance.CheckBoxContent = checkBoxContent;
		if (this.CheckBoxContentClipboardText != null)
			this.Instance.CheckBoxContentClipboardText = this.CheckBoxContentClipboardText;
		if (this.CheckBoxContentTemplate != null)
			this.Instance.CheckBoxContentTemplate = this.CheckBoxContentTemplate;
		if (this.IsChecked.HasValue)
			this.Instance.IsChecked = this.IsChecked.Value;

		var expandedInformationContent = UserPromptBuilder.CoerceContent(this.expandedInformationContentFactory?.Invoke(this.Instance));
		if (expandedInformationContent != null)
			this.Instance.ExpandedInformationContent = expandedInformationContent;
		if (this.ExpandedInformationCollapsedHeaderText != null)
			this.Instance.ExpandedInformationCollapsedHeaderText = this.ExpandedInformationCollapsedHeaderText;
		if (this.ExpandedInformationExpandedHeaderText != null)
			this.Instance.ExpandedInformationExpandedHeaderText = this.ExpandedInformationExpandedHeaderText;
		if (this.ExpandedInformationContentClipboardText != null)
			this.Instance.ExpandedInformationContentClipboardText = this.ExpandedInformationContentClipboardText;
		if (this.ExpandedInformationContentTemplate != null)
			this.Instance.ExpandedInformationContentTemplate = this.ExpandedInformationContentTemplate;
		if (this.IsExpanded.HasValue)
			this.Instance.IsExpanded = this.IsExpanded.Value;

		var footer = UserPromptBuilder.CoerceContent(this.footerContentFactory?.Invoke(this.Instance));
		if (footer != null)
			this.Instance.Footer = footer;
		if (this.FooterClipboardText != null)
			this.Instance.FooterClipboardText = this.FooterClipboardText;
		if (this.FooterTemplate != null)
			this.Instance.FooterTemplate = this.FooterTemplate;
		if (this.FooterIcon != null)
			this.Instance.FooterIcon = this.FooterIcon;
		if (this.FooterIconTemplate != null)
			this.Instance.FooterIconTemplate = this.FooterIconTemplate;

		// The handler is attached only when a responding callback was registered, so no handler is
		// added when nothing would observe responses.
		if (this.isOnRespondingCallbackSet)
			this.Instance.Responding += this.OnInstanceResponding;

		// This runs last, after every configured value is applied, so callbacks here see and can
		// override the final state.
		this.afterBuildCallback(this);
	}

	/// <summary>
	/// Picks a width for auto-sizing by trial measurement and reports whether the prompt should
	/// center on the owner or the screen. Returns null, with no resolved location, when there is no
	/// control or when the requested location allows neither owner nor screen centering.
	/// </summary>
	private double? CalculateAutoSizeWidth(UserPromptControl? control, WindowStartupLocation? startupLocation, out WindowStartupLocation? resolvedStartupLocation) {
		resolvedStartupLocation = null;

		// A null startup location allows both centering targets; CenterOwner allows only the owner
		// pass, and any other explicit location allows only the screen pass.
		var canCenterOwner = !startupLocation.HasValue || startupLocation.Value == global::Avalonia.Controls.WindowStartupLocation.CenterOwner;
		var canCenterScreen = !startupLocation.HasValue || startupLocation.Value != global::Avalonia.Controls.WindowStartupLocation.CenterOwner;

		if (control != null && (canCenterOwner || canCenterScreen)) {
			var owner = this.GetOwner();
			var window = owner as Window;
			// The owner may be a Window that is not loaded yet, or not a Window at all, so the
			// window hosting the control is used to find the screen instead.
			if (window == null || !window.IsLoaded)
				window = control.FindAncestorOfType<Window>();

			if (UserPromptBuilder.TryGetScreenWorkingArea(window, out var screenSize, out var scaling)) {
				// The working area is in device pixels; dividing by the screen scaling turns it
				// into layout units. For example, 2880 by 1800 at scaling 2 becomes 1440 by 900.
				screenSize = new Size(screenSize.Width / scaling.X, screenSize.Height / scaling.Y);
				if (owner == null) {
					canCenterOwner = false;
					canCenterScreen = true;
				}
			}
			else {
				// Without a screen size the screen pass has nothing to measure against, so only
				// the owner pass remains possible.
				canCenterScreen = false;
				canCenterOwner = true;
			}

			// The owner pass reads the owner's client size, so it is disabled whenever no owner
			// could be resolved.
			if (owner == null)
				canCenterOwner = false;

			// First try to fit within the owner, then within the screen
			foreach (var pass in new[] { 0, 1 }) {
				// Pass 0 measures against the owner and pass 1 against the screen. A pass that is
				// not allowed is skipped, and a failed owner pass falls through to the screen
				// pass.
				if ((pass == 0 && !canCenterOwner) || (pass == 1 && !canCenterScreen))
					continue;

				var availableSize = pass == 0 ? owner!.ClientSize : screenSize;
				// The minimum is capped at the available width so a small owner never forces a
				// prompt wider than itself. For example, a 500 minimum on a 400-wide owner becomes
				// 400.
				var minimumWidth = Math.Min(this.AutoSizeMinimumWidth, availableSize.Width);
				// Content taller than 70% of the available height counts as too tall, which pushes
				// the search toward a wider candidate. For example, a 900-high area allows 630.
				var maximumHeight = availableSize.Height * 0.7;

				// Candidates run from narrowest to widest: the minimum, then any of 50%, 62.5%,
				// 75% and 87.5% of the available width that fall strictly between the minimum and
				// the full width. With 1440 available and a 500 minimum, the list is 500, 720,
				// 900, 1080 and 1260.
				var candidateWidths = new List<double>(5) { minimumWidth };
				foreach (var ratio in new[] { 0.5, 0.625, 0.75, 0.875 }) {
					var candidateWidth = availableSize.Width * ratio;
					// Ratios at or below the minimum are dropped because the minimum already
					// covers them. Ratios reaching the full width are dropped because nothing
					// wider than the area may be picked.
					if (candidateWidth.IsGreaterThan(minimumWidth) && candidateWidth.IsLessThan(availableSize.Width))
						candidateWidths.Add(candidateWidth);
				}

				// If every candidate is too tall, the loop ends on the widest one and that width
				// is still used.
				var measuredWidth = minimumWidth;
				foreach (var candidateWidth in candidateWidths) {
					measuredWidth = candidateWidth;
					// Height is left unconstrained so the desired height shows how tall the
					// content wraps at this width.
					control.Measure(new Size(candidateWidth, double.PositiveInfinity));
					// The first width whose content fits within the height limit wins. An infinite
					// desired height also stops the search, since widening would not help.
					if (double.IsPositiveInfinity(control.DesiredSize.Height) || control.DesiredSize.Height <= maximumHeight)
						break;
				}

				if (pass == 0) {
					// The owner is chosen only when the measured content fits the owner's full
					// client area in both directions; otherwise the screen pass gets its turn.
					if (control.DesiredSize.Width.IsLessThanOrCloseTo(availableSize.Width) && control.DesiredSize.Height.IsLessThanOrCloseTo(availableSize.Height)) {
						resolvedStartupLocation = global::Avalonia.Controls.WindowStartupLocation.CenterOwner;
						return measuredWidth;
					}
				}
				else {
					// The screen pass is the last resort and always accepts its width, even if the
					// content still overflows.
					resolvedStartupLocation = global::Avalonia.Controls.WindowStartupLocation.CenterScreen;
					return measuredWidth;
				}
			}
		}

		return null;
	}

	private static object? CoerceContent(object? content, bool useAccessText = false) {
		if (content is string text)
			return useAccessText ? new AccessText() { Text = text } : text;
		return content;
	}

	private static string? GetStandardStatusTitle(MessageBoxImage? image) {
		if (!image.HasValue)
			return null;

		var title = image.Value switch {
			MessageBoxImage.Error => SR.GetString(SRName.MessageBoxTitleError),
			MessageBoxImage.Information => SR.GetString(SRName.MessageBoxTitleInformation),
			MessageBoxImage.None => SR.GetString(SRName.MessageBoxTitleGeneral),
			MessageBoxImage.Question => SR.GetString(SRName.MessageBoxTitleQuestion),
			MessageBoxImage.Warning => SR.GetString(SRName.MessageBoxTitleWarning),
			_ => SR.GetString(SRName.MessageBoxTitleGeneral),
		};

		// An empty resource string is treated as missing, so the title lookup can move on to its
		// next fallback.
		return string.IsNullOrEmpty(title) ? null : title;
	}

	private TopLevel? GetOwner() {
		// An explicit owner wins. Otherwise a desktop app uses the default prompt owner, and a
		// single-view app uses the main view's top level.
		var owner = this.Owner;
		if (owner is null) {
			owner = global::Avalonia.Application.Current?.ApplicationLifetime switch {
				IClassicDesktopStyleApplicationLifetime => UserPromptWindow.GetDefaultOwner(null),
				ISingleViewApplicationLifetime singleView => TopLevel.GetTopLevel(singleView.MainView),
				_ => null,
			};
		}
		return owner;
	}

	private async Task<MessageBoxResult> ShowDialogAsync() {
		if (this.Instance is null)
			throw new InvalidOperationException();

		var options = new UserPromptWindowOptions() {
			Title = this.Title,
			// The resolved owner (explicit, else the default prompt owner), as the overlay path uses.
			Owner = this.GetOwner() as Window,
			InitializeAction = this.OnWindowInitialized,
			CanResize = this.CanResize,
			ChromedDecorations = this.DialogChromedDecorations,
		};

		return await UserPromptWindow.ShowDialog(this.Instance, options);
	}

	private async Task<MessageBoxResult> ShowOverlayAsync() {
		var instance = this.Instance ?? throw new InvalidOperationException();
		var topLevel = this.GetOwner() ?? throw new InvalidOperationException("Overlay cannot be shown when TopLevel cannot be resolved.");

		// AlwaysShow substitutes a single space when no title resolves, so the title area still
		// appears. ShowWhenNoHeader shows a title only when the prompt has no header.
		var title = (this.OverlayTitleMode ?? UserPromptBuilder.DefaultOverlayTitleMode) switch {
			UserPromptOverlayTitleMode.AlwaysHide => null,
			UserPromptOverlayTitleMode.AlwaysShow => UserPromptBuilder.ResolveTitle(this.Title, instance.StandardStatusIcon) ?? " ",
			UserPromptOverlayTitleMode.ShowWhenNoHeader => instance.HasHeader ? null : UserPromptBuilder.ResolveTitle(this.Title, instance.StandardStatusIcon),
			_ => null,
		};

		var overlayHost = new UserPromptOverlayHost(instance, title);

		bool TryInitializeWindowControl() {
			var windowControl = overlayHost.WindowControlInternal;
			if (windowControl is null)
				return false;

			if (this.CanResize.HasValue)
				windowControl.CanResize = this.CanResize.Value;
			this.afterInitializeOverlayCallback(this, windowControl);
			return true;
		}

		// The window control exists only once the host template is applied, so initialization is
		// retried on TemplateApplied when it is not yet available.
		if (this.CanResize.HasValue || this.isAfterInitializeOverlayCallbackSet) {
			if (!TryInitializeWindowControl())
				overlayHost.TemplateApplied += (sender, e) => TryInitializeWindowControl();
		}

		var result = new TaskCompletionSource<MessageBoxResult>(TaskCreationOptions.RunContinuationsAsynchronously);
		// A cancelled response leaves the overlay open. A response that does not parse as a
		// MessageBoxResult is reported as None.
		instance.Responding += (sender, e) => {
			if (e.Cancel)
				return;

			result.TrySetResult(Enum.TryParse<MessageBoxResult>(e.Response?.ToString(), out var response) ? response : MessageBoxResult.None);
			WindowOverlayManager.Hide(topLevel, overlayHost);
		};

		WindowOverlayManager.Show(topLevel, overlayHost);

		// The overlay has no modal loop, so the task completes when the prompt responds.
		return await result.Task;
	}

	private static bool TryGetScreenWorkingArea(Window? window, out Size size, out Point scaling) {
		// Screens can be disposed while a window closes; that case is treated the same as having
		// no screen.
		try {
			var screen = window?.Screens.ScreenFromWindow(window);
			if (screen != null) {
				scaling = new Point(screen.Scaling, screen.Scaling);
				size = new Size(screen.WorkingArea.Width, screen.WorkingArea.Height);
				return true;
			}
		}
		catch (ObjectDisposedException) {
		}

		scaling = new Point(1, 1);
		size = default;
		return false;
	}

	/// <summary>
	/// Runs once the prompt enters the visual tree, when its host window or overlay exists and can
	/// be measured and positioned.
	/// </summary>
	private void OnInstanceAttachedToVisualTree(object? sender, VisualTreeAttachmentEventArgs e) {
		// Overlays are always positioned against the owner, so owner centering is forced for them.
		var startupLocation = this.ActualDisplayMode == UserPromptDisplayMode.Overlay
			? global::Avalonia.Controls.WindowStartupLocation.CenterOwner
			: this.WindowStartupLocation;

		UserPromptWindow? window = null;
		var width = this.CalculateAutoSizeWidth(this.Instance, startupLocation, out var resolvedStartupLocation);
		var actualStartupLocation = resolvedStartupLocation ?? startupLocation;

		// The host window is only needed when there is a width to apply or a startup location to
		// set.
		if (width.HasValue || actualStartupLocation.HasValue) {
			window = TopLevel.GetTopLevel(this.Instance) as UserPromptWindow;
			if (actualStartupLocation.HasValue && window != null)
				window.WindowStartupLocation = actualStartupLocation.Value;
		}

		if (width.HasValue) {
			if (window != null && window.CanResize) {
				// Posting defers the resize until after the current attach pass, so the window's
				// existing width and position are settled before they are adjusted.
				Dispatcher.UIThread.Post(() => {
					// Keep the window centered while changing its width
					if (window.WindowStartupLocation is global::Avalonia.Controls.WindowStartupLocation.CenterScreen or global::Avalonia.Controls.WindowStartupLocation.CenterOwner) {
						// Shifting the left edge by half the width change keeps the center fixed.
						// For example, going from 800 to 600 moves X right by 100.
						var widthDelta = window.Width - width.Value;
						var position = window.Position;
						window.Position = position.WithX(position.X + (int)(widthDelta / 2).Round(RoundMode.MidpointAwayFromZero));
					}

					window.Width = width.Value;
					// With width now fixed, size-to-content is kept for height only, so the
					// assigned width is not undone by content sizing.
					if (window.SizeToContent == SizeToContent.WidthAndHeight)
						window.SizeToContent = SizeToContent.Height;
				});
				// Non-resizable windows and overlays fall through to sizing the window control or
				// the prompt itself.
				return;
			}

			var windowControl = this.Instance?.FindAncestorOfType<WindowControl>();
			if (windowControl != null && windowControl.CanResize) {
				windowControl.Width = width.Value;
				return;
			}

			// When no resizable host is found, the width is applied to the prompt control
			// directly.
			this.Instance!.Width = width.Value;
		}
	}

	private void OnInstanceResponding(object? sender, UserPromptResponseEventArgs e) => this.onRespondingCallback(this, e);

	private void OnWindowInitialized(UserPromptWindow window) => this.afterInitializeWindowCallback?.Invoke(this, window);
}
