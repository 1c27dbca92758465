using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Windows.Input;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.Logging;
using QuaneniaSoftware.Properties.Fundamentals;
using QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Input;
using QuaneniaSoftware.UI.Avalonia.Media;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Input.Platform;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Threading;
using Button = Avalonia.Controls.Button;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>Displays a modal prompt from your application. A <see cref="UserPromptControl" /> is typically hosted by a <see cref="UserPromptWindow" />.</summary>
/// <threadsafety static="false" instance="false" />
/// <remarks>
/// Note that this control does not visually indicate the prompt is modal so it's up to the host to properly render the prompt in this way.
/// Windows supports this automatically (see <see cref="UserPromptWindow" />), but other platforms don't support modal and, instead, render in
/// an embedded overlay. We cannot completely determine when the prompt should be rendered with this behavior so the host is responsible for
/// this behavior.
/// </remarks>
[TemplatePart("PART_ButtonItemsControl", typeof(UserPromptButtonItemsControl), IsRequired = true)]
[PseudoClasses(":expanded", ":checked", ":error", ":information", ":question", ":warning")]
public class UserPromptControl : HeaderedContentControl
{
	/// <summary>Defines the logger for this class.</summary>
	private static readonly Logger? _logger;

	/// <summary>A value indicating whether focus has gone through a general focus state yet.</summary>
	private bool _hasFocusGone = false;

	/// <summary>The command to execute.</summary>
	private ICommand? _setResultCommand;

	/// <summary>Identifies the 'Responding' event.</summary>
	private EventHandler<UserPromptResponseEventArgs>? _respondingHandler;

	/// <summary>The <see cref="UserPromptButtonItemsControl" />.</summary>
	private UserPromptButtonItemsControl? _buttonItemsControl;

	/// <summary>Gets or sets a value indicating whether the expand/collapse button is visible.</summary>
	private bool _canExpand;

	/// <summary>Gets or sets the footer image.</summary>
	/// <remarks>
	/// <para>If <see cref="FooterIcon" /> is defined, this value is ignored and is not used.</para>
	/// <para>The <see cref="FooterIconTemplate" /> determines how this image is displayed.</para>
	/// </remarks>
	[Obsolete("Use 'FooterIcon' instead.")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public IImage? FooterImageSource
		{ get => FooterIcon as IImage; set => FooterIcon = value; }

	/// <summary>Gets a value indicating whether the header area should be aligned alongside the content.</summary>
	private bool _hasAlignedHeader;

	/// <summary>Gets or sets a value indicating whether there is checkbox content.</summary>
	private bool _hasCheckBoxContent;

	/// <summary>Gets or sets a value indicating whether there is expanded information content.</summary>
	private bool _hasExpandedInformationContent;

	/// <summary>Gets or sets a value indicating whether there is a footer image.</summary>
	/// <remarks>Use <see cref="IsFooterIconVisible" /> instead.</remarks>
	[Obsolete("Use 'IsFooterIconVisible' instead.")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public bool HasFooterImage => IsFooterIconVisible ?? false;

	/// <summary>Gets or sets a value indicating whether there is footer content.</summary>
	private bool _hasFooter;

	/// <summary>Gets or sets a value indicating whether there is header content.</summary>
	private bool _hasHeader;

	/// <summary>Gets or sets a value indicating whether there is a status image.</summary>
	/// <remarks>Use <see cref="IsStatusIconVisible" /> instead.</remarks>
	[Obsolete("Use 'IsStatusIconVisible' instead.")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public bool HasStatusImage => IsStatusIconVisible ?? false;

	/// <summary>Identifies the ButtonClipboardText attached property.</summary>
	public static readonly AttachedProperty<string?> ButtonClipboardTextProperty;

	/// <summary>Identifies the <see cref="ButtonItemsClipboardText" /> property.</summary>
	public static readonly StyledProperty<string?> ButtonItemsClipboardTextProperty;

	/// <summary>Identifies the <see cref="ButtonItemsHorizontalAlignment" /> property.</summary>
	public static readonly StyledProperty<HorizontalAlignment> ButtonItemsHorizontalAlignmentProperty;

	/// <summary>Identifies the <see cref="ButtonItems" /> property.</summary>
	public static readonly StyledProperty<IEnumerable> ButtonItemsProperty;

	/// <summary>Identifies the ButtonResult attached property.</summary>
	public static readonly AttachedProperty<MessageBoxResult> ButtonResultProperty;

	/// <summary>Identifies the <see cref="ButtonTheme" /> property.</summary>
	public static readonly StyledProperty<ControlTheme> ButtonThemeProperty;

	/// <summary>Identifies the <see cref="CanExpand" /> property.</summary>
	public static readonly DirectProperty<UserPromptControl, bool> CanExpandProperty;

	/// <summary>Identifies the <see cref="CheckBoxContentClipboardText" /> property.</summary>
	public static readonly StyledProperty<string?> CheckBoxContentClipboardTextProperty;

	/// <summary>Identifies the <see cref="CheckBoxContent" /> property.</summary>
	public static readonly StyledProperty<object?> CheckBoxContentProperty;

	/// <summary>Identifies the <see cref="CheckBoxContentTemplate" /> property.</summary>
	public static readonly StyledProperty<IDataTemplate?> CheckBoxContentTemplateProperty;

	/// <summary>Identifies the <see cref="CloseResult" /> property.</summary>
	public static readonly StyledProperty<MessageBoxResult?> CloseResultProperty;

	/// <summary>Identifies the <see cref="ContentClipboardText" /> property.</summary>
	public static readonly StyledProperty<string?> ContentClipboardTextProperty;

	/// <summary>Identifies the <see cref="ContentMaxHeight" /> property.</summary>
	public static readonly StyledProperty<double> ContentMaxHeightProperty;

	/// <summary>Identifies the <see cref="ContentMaxWidth" /> property.</summary>
	public static readonly StyledProperty<double> ContentMaxWidthProperty;

	/// <summary>Identifies the <see cref="DefaultButtonClasses" /> property.</summary>
	public static readonly StyledProperty<string?> DefaultButtonClassesProperty;

	/// <summary>Identifies the <see cref="DefaultButtonFocusNavigationMethod" /> property.</summary>
	public static readonly StyledProperty<NavigationMethod> DefaultButtonFocusNavigationMethodProperty;

	/// <summary>Identifies the <see cref="DefaultResult" /> property.</summary>
	public static readonly StyledProperty<MessageBoxResult> DefaultResultProperty;

	/// <summary>Identifies the <see cref="Elevation" /> property.</summary>
	public static readonly StyledProperty<int> ElevationProperty;

	/// <summary>Identifies the <see cref="ExpandedInformationCollapsedHeaderText" /> property.</summary>
	public static readonly StyledProperty<string?> ExpandedInformationCollapsedHeaderTextProperty;

	/// <summary>Identifies the <see cref="ExpandedInformationContentClipboardText" /> property.</summary>
	public static readonly StyledProperty<string?> ExpandedInformationContentClipboardTextProperty;

	/// <summary>Identifies the <see cref="ExpandedInformationContent" /> property.</summary>
	public static readonly StyledProperty<object?> ExpandedInformationContentProperty;

	/// <summary>Identifies the <see cref="ExpandedInformationContentTemplate" /> property.</summary>
	public static readonly StyledProperty<IDataTemplate?> ExpandedInformationContentTemplateProperty;

	/// <summary>Identifies the <see cref="ExpandedInformationExpandedHeaderText" /> property.</summary>
	public static readonly StyledProperty<string?> ExpandedInformationExpandedHeaderTextProperty;

	/// <summary>Identifies the <see cref="FooterClipboardText" /> property.</summary>
	public static readonly StyledProperty<string?> FooterClipboardTextProperty;

	/// <summary>Identifies the <see cref="FooterIcon" /> property.</summary>
	public static readonly StyledProperty<object?> FooterIconProperty;

	/// <summary>Identifies the <see cref="FooterIconTemplate" /> property.</summary>
	public static readonly StyledProperty<IDataTemplate?> FooterIconTemplateProperty;

	/// <summary>Identifies the <see cref="FooterImageSource" /> property.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	[Obsolete("Use 'FooterIconProperty' instead.")]
	public static readonly DirectProperty<UserPromptControl, IImage?> FooterImageSourceProperty;

	/// <summary>Identifies the <see cref="Footer" /> property.</summary>
	public static readonly StyledProperty<object?> FooterProperty;

	/// <summary>Identifies the <see cref="FooterTemplate" /> property.</summary>
	public static readonly StyledProperty<IDataTemplate?> FooterTemplateProperty;

	/// <summary>Identifies the <see cref="HasAlignedHeader" /> property.</summary>
	public static readonly DirectProperty<UserPromptControl, bool> HasAlignedHeaderProperty;

	/// <summary>Identifies the <see cref="HasCheckBoxContent" /> property.</summary>
	public static readonly DirectProperty<UserPromptControl, bool> HasCheckBoxContentProperty;

	/// <summary>Identifies the <see cref="HasExpandedInformationContent" /> property.</summary>
	public static readonly DirectProperty<UserPromptControl, bool> HasExpandedInformationContentProperty;

	/// <summary>Identifies the <see cref="HasFooterImage" /> property.</summary>
	[Obsolete("Use 'IsFooterIconVisibleProperty' instead.")]
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static readonly DirectProperty<UserPromptControl, bool> HasFooterImageProperty;

	/// <summary>Identifies the <see cref="HasFooter" /> property.</summary>
	public static readonly DirectProperty<UserPromptControl, bool> HasFooterProperty;

	/// <summary>Identifies the <see cref="HasHeader" /> property.</summary>
	public static readonly DirectProperty<UserPromptControl, bool> HasHeaderProperty;

	/// <summary>Identifies the <see cref="HasStatusImage" /> property.</summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Obsolete("Use 'IsStatusIconVisibleProperty' instead.")]
	public static readonly DirectProperty<UserPromptControl, bool> HasStatusImageProperty;

	/// <summary>Identifies the <see cref="HeaderBackground" /> property.</summary>
	public static readonly StyledProperty<IBrush?> HeaderBackgroundProperty;

	/// <summary>Identifies the <see cref="HeaderBorderBrush" /> property.</summary>
	public static readonly StyledProperty<IBrush?> HeaderBorderBrushProperty;

	/// <summary>Identifies the <see cref="HeaderBorderThickness" /> property.</summary>
	public static readonly StyledProperty<Thickness> HeaderBorderThicknessProperty;

	/// <summary>Identifies the <see cref="HeaderClipboardText" /> property.</summary>
	public static readonly StyledProperty<string?> HeaderClipboardTextProperty;

	/// <summary>Identifies the <see cref="HeaderFontSize" /> property.</summary>
	public static readonly StyledProperty<double> HeaderFontSizeProperty;

	/// <summary>Identifies the <see cref="HeaderForeground" /> property.</summary>
	public static readonly StyledProperty<IBrush?> HeaderForegroundProperty;

	/// <summary>Identifies the <see cref="HelpCommandParameter" /> property.</summary>
	public static readonly StyledProperty<object?> HelpCommandParameterProperty;

	/// <summary>Identifies the <see cref="HelpCommand" /> property.</summary>
	public static readonly StyledProperty<ICommand?> HelpCommandProperty;

	/// <summary>Identifies the <see cref="HorizontalScrollBarVisibility" /> property.</summary>
	public static readonly StyledProperty<ScrollBarVisibility> HorizontalScrollBarVisibilityProperty;

	/// <summary>Identifies the <see cref="IsAnimationEnabled" /> property.</summary>
	public static readonly StyledProperty<bool> IsAnimationEnabledProperty;

	/// <summary>Identifies the <see cref="IsChecked" /> property.</summary>
	public static readonly StyledProperty<bool> IsCheckedProperty;

	/// <summary>Identifies the <see cref="IsExpanded" /> property.</summary>
	public static readonly StyledProperty<bool> IsExpandedProperty;

	/// <summary>Identifies the <see cref="IsFooterIconVisible" /> property.</summary>
	public static readonly StyledProperty<bool?> IsFooterIconVisibleProperty;

	/// <summary>Identifies the <see cref="IsShadowEnabled" /> property.</summary>
	public static readonly StyledProperty<bool> IsShadowEnabledProperty;

	/// <summary>Identifies the <see cref="IsStatusIconVisible" /> property.</summary>
	public static readonly StyledProperty<bool?> IsStatusIconVisibleProperty;

	/// <summary>Identifies the <see cref="Result" /> property.</summary>
	public static readonly StyledProperty<object?> ResultProperty;

	/// <summary>Identifies the <see cref="ShadowColor" /> property.</summary>
	public static readonly StyledProperty<Color> ShadowColorProperty;

	/// <summary>Identifies the <see cref="ShadowOpacity" /> property.</summary>
	public static readonly StyledProperty<double> ShadowOpacityProperty;

	/// <summary>Identifies the <see cref="StandardButtons" /> property.</summary>
	public static readonly StyledProperty<MessageBoxButtons> StandardButtonsProperty;

	/// <summary>Identifies the <see cref="StandardStatusIcon" /> property.</summary>
	public static readonly StyledProperty<MessageBoxImage> StandardStatusIconProperty;

	/// <summary>Identifies the <see cref="StandardStatusImage" /> property.</summary>
	[Obsolete("Use 'StandardStatusIconProperty' instead.")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public static readonly DirectProperty<UserPromptControl, MessageBoxImage> StandardStatusImageProperty;

	/// <summary>Identifies the <see cref="StatusIcon" /> property.</summary>
	public static readonly StyledProperty<object?> StatusIconProperty;

	/// <summary>Identifies the <see cref="StatusIconTemplate" /> property.</summary>
	public static readonly StyledProperty<IDataTemplate?> StatusIconTemplateProperty;

	/// <summary>Identifies the <see cref="StatusImageSource" /> property.</summary>
	[Obsolete("Use 'StatusIconProperty' instead.")]
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static readonly DirectProperty<UserPromptControl, IImage?> StatusImageSourceProperty;

	/// <summary>Identifies the <see cref="TrayBackground" /> property.</summary>
	public static readonly StyledProperty<IBrush?> TrayBackgroundProperty;

	/// <summary>Identifies the <see cref="TrayForeground" /> property.</summary>
	public static readonly StyledProperty<IBrush?> TrayForegroundProperty;

	/// <summary>Identifies the <see cref="VerticalScrollBarVisibility" /> property.</summary>
	public static readonly StyledProperty<ScrollBarVisibility> VerticalScrollBarVisibilityProperty;

	/// <summary>Gets the result to the prompt that can be coerced to a typed result.</summary>
	/// <value>The <see cref="MessageBoxResult" /> to the prompt or <see langword="null" /> if no result.</value>
	internal MessageBoxResult? ResultResolved
	{
		get
		{
			// A null Result means no response yet. Any other value is mapped to a
			// MessageBoxResult, and values that cannot be mapped become None.
			if (Result is null)
				return null;
			else if (Result is MessageBoxResult mbResult)
				return mbResult;
			else if (Result is int intResult)
				return (MessageBoxResult)intResult;
			else if (Enum.TryParse<MessageBoxResult>(Result.ToString(), out var result))
				return result;
			return MessageBoxResult.None;
		}
	}

	/// <summary>Gets the command that sets the result from a button.</summary>
	internal ICommand SetResultCommand
		=> _setResultCommand ??= new DelegateCommand<object>(OnSetResultCommand, p => p is not null);

	/// <summary>Gets a value indicating whether the prompt may be closed.</summary>
	internal bool IsCloseAllowed
	{
		get
		{
			// A null or None close result means the close button has no result to report. Closing
			// is then allowed only when there are no buttons at all, so the user has to pick one.
			if (CloseResult.GetValueOrDefault() == MessageBoxResult.None)
				return (ButtonItems?.OfType<object>().Count() ?? 0) == 0;
			return true;
		}
	}

	/// <summary>Gets the automation IDs for UI elements in this class.</summary>
	public static class AutomationIds
	{
		/// <summary>The content area.</summary>
		public const string ContentArea = nameof(ContentArea);

		/// <summary>The expanded information.</summary>
		public const string ExpandedInformation = nameof(ExpandedInformation);

		/// <summary>The expanded information toggle button.</summary>
		public const string ExpandedInformationToggle = nameof(ExpandedInformationToggle);

		/// <summary>The footer area.</summary>
		public const string FooterArea = nameof(FooterArea);

		/// <summary>The footer checkbox.</summary>
		public const string FooterCheckBox = nameof(FooterCheckBox);

		/// <summary>The footer image.</summary>
		public const string FooterImage = nameof(FooterImage);

		/// <summary>The header content.</summary>
		public const string Header = nameof(Header);

		/// <summary>The header area.</summary>
		public const string HeaderArea = nameof(HeaderArea);

		/// <summary>The status image.</summary>
		public const string StatusImage = nameof(StatusImage);
	}

	/// <summary>Occurs when the prompt is responding to a message.</summary>
	/// <threadsafety static="false" instance="false" />
	public event EventHandler<UserPromptResponseEventArgs>? Responding { add => _respondingHandler += value; remove => _respondingHandler -= value; }

	/// <summary>Initializes the static members of the <see cref="UserPromptControl" /> class.</summary>
	static UserPromptControl()
	{
		_logger = LoggerFactory.DefaultInstance?.CreateLogger<UserPromptControl>();

		ButtonClipboardTextProperty = AvaloniaProperty.RegisterAttached<UserPromptControl, AvaloniaObject, string?>("ButtonClipboardText");
		ButtonResultProperty = AvaloniaProperty.RegisterAttached<UserPromptControl, AvaloniaObject, MessageBoxResult>("ButtonResult");

		ButtonItemsClipboardTextProperty = AvaloniaProperty.Register<UserPromptControl, string?>(nameof(ButtonItemsClipboardText), coerce: OnButtonItemsClipboardTextCoerceValue);
		ButtonItemsHorizontalAlignmentProperty = AvaloniaProperty.Register<UserPromptControl, HorizontalAlignment>(nameof(ButtonItemsHorizontalAlignment), HorizontalAlignment.Right);
		ButtonItemsProperty = AvaloniaProperty.Register<UserPromptControl, IEnumerable>(nameof(ButtonItems), coerce: OnButtonItemsCoerceValue);
		ButtonThemeProperty = AvaloniaProperty.Register<UserPromptControl, ControlTheme>(nameof(ButtonTheme));
		CheckBoxContentClipboardTextProperty = AvaloniaProperty.Register<UserPromptControl, string?>(nameof(CheckBoxContentClipboardText), coerce: OnCheckBoxContentClipboardTextCoerceValue);
		CheckBoxContentProperty = AvaloniaProperty.Register<UserPromptControl, object?>(nameof(CheckBoxContent), coerce: OnObjectCoerceValue);
		CheckBoxContentTemplateProperty = AvaloniaProperty.Register<UserPromptControl, IDataTemplate?>(nameof(CheckBoxContentTemplate));
		CloseResultProperty = AvaloniaProperty.Register<UserPromptControl, MessageBoxResult?>(nameof(CloseResult), coerce: OnCloseResultCoerceValue);
		ContentClipboardTextProperty = AvaloniaProperty.Register<UserPromptControl, string?>(nameof(ContentClipboardText), coerce: OnContentClipboardTextCoerceValue);
		ContentMaxHeightProperty = AvaloniaProperty.Register<UserPromptControl, double>(nameof(ContentMaxHeight), double.PositiveInfinity);
		ContentMaxWidthProperty = AvaloniaProperty.Register<UserPromptControl, double>(nameof(ContentMaxWidth), double.PositiveInfinity);
		DefaultButtonClassesProperty = AvaloniaProperty.Register<UserPromptControl, string?>(nameof(DefaultButtonClasses), coerce: OnStringCoerceValue);
		DefaultButtonFocusNavigationMethodProperty = AvaloniaProperty.Register<UserPromptControl, NavigationMethod>(nameof(DefaultButtonFocusNavigationMethod));
		DefaultResultProperty = AvaloniaProperty.Register<UserPromptControl, MessageBoxResult>(nameof(DefaultResult));
		ElevationProperty = ShadowChrome.ElevationProperty.AddOwner<UserPromptControl>();
		ExpandedInformationCollapsedHeaderTextProperty = AvaloniaProperty.Register<UserPromptControl, string?>(nameof(ExpandedInformationCollapsedHeaderText), coerce: OnStringCoerceValue);
		ExpandedInformationContentClipboardTextProperty = AvaloniaProperty.Register<UserPromptControl, string?>(nameof(ExpandedInformationContentClipboardText), coerce: OnExpandedInformationContentClipboardTextCoerceValue);
		ExpandedInformationContentProperty = AvaloniaProperty.Register<UserPromptControl, object?>(nameof(ExpandedInformationContent), coerce: OnObjectCoerceValue);
		ExpandedInformationContentTemplateProperty = AvaloniaProperty.Register<UserPromptControl, IDataTemplate?>(nameof(ExpandedInformationContentTemplate));
		ExpandedInformationExpandedHeaderTextProperty = AvaloniaProperty.Register<UserPromptControl, string?>(nameof(ExpandedInformationExpandedHeaderText), coerce: OnStringCoerceValue);
		FooterClipboardTextProperty = AvaloniaProperty.Register<UserPromptControl, string?>(nameof(FooterClipboardText), coerce: OnFooterClipboardTextCoerceValue);
		FooterIconProperty = AvaloniaProperty.Register<UserPromptControl, object?>(nameof(FooterIcon));
		FooterIconTemplateProperty = AvaloniaProperty.Register<UserPromptControl, IDataTemplate?>(nameof(FooterIconTemplate));
		FooterProperty = AvaloniaProperty.Register<UserPromptControl, object?>(nameof(Footer), coerce: OnObjectCoerceValue);
		FooterTemplateProperty = AvaloniaProperty.Register<UserPromptControl, IDataTemplate?>(nameof(FooterTemplate));
		HeaderBackgroundProperty = AvaloniaProperty.Register<UserPromptControl, IBrush?>(nameof(HeaderBackground));
		HeaderBorderBrushProperty = AvaloniaProperty.Register<UserPromptControl, IBrush?>(nameof(HeaderBorderBrush));
		HeaderBorderThicknessProperty = AvaloniaProperty.Register<UserPromptControl, Thickness>(nameof(HeaderBorderThickness));
		HeaderClipboardTextProperty = AvaloniaProperty.Register<UserPromptControl, string?>(nameof(HeaderClipboardText), coerce: OnHeaderClipboardTextCoerceValue);
		HeaderFontSizeProperty = AvaloniaProperty.Register<UserPromptControl, double>(nameof(HeaderFontSize), 16d);
		HeaderForegroundProperty = AvaloniaProperty.Register<UserPromptControl, IBrush?>(nameof(HeaderForeground));
		HelpCommandParameterProperty = AvaloniaProperty.Register<UserPromptControl, object?>(nameof(HelpCommandParameter));
		HelpCommandProperty = AvaloniaProperty.Register<UserPromptControl, ICommand?>(nameof(HelpCommand));
		HorizontalScrollBarVisibilityProperty = AvaloniaProperty.Register<UserPromptControl, ScrollBarVisibility>(nameof(HorizontalScrollBarVisibility), ScrollBarVisibility.Disabled);
		IsAnimationEnabledProperty = ThemeProperties.IsAnimationEnabledProperty.AddOwner<UserPromptControl>();
		IsCheckedProperty = AvaloniaProperty.Register<UserPromptControl, bool>(nameof(IsChecked));
		IsExpandedProperty = AvaloniaProperty.Register<UserPromptControl, bool>(nameof(IsExpanded));
		IsFooterIconVisibleProperty = AvaloniaProperty.Register<UserPromptControl, bool?>(nameof(IsFooterIconVisible), coerce: OnIsFooterIconVisibleCoerceValue);
		IsShadowEnabledProperty = ShadowChrome.IsShadowEnabledProperty.AddOwner<UserPromptControl>();
		IsStatusIconVisibleProperty = AvaloniaProperty.Register<UserPromptControl, bool?>(nameof(IsStatusIconVisible), coerce: OnIsStatusIconVisibleCoerceValue);
		ResultProperty = AvaloniaProperty.Register<UserPromptControl, object?>(nameof(Result), coerce: OnResultCoerceValue);
		ShadowColorProperty = ShadowChrome.ShadowColorProperty.AddOwner<UserPromptControl>();
		ShadowOpacityProperty = ShadowChrome.ShadowOpacityProperty.AddOwner<UserPromptControl>();
		StandardButtonsProperty = AvaloniaProperty.Register<UserPromptControl, MessageBoxButtons>(nameof(StandardButtons), MessageBoxButtons.OK);
		StandardStatusIconProperty = AvaloniaProperty.Register<UserPromptControl, MessageBoxImage>(nameof(StandardStatusIcon));
		StatusIconProperty = AvaloniaProperty.Register<UserPromptControl, object?>(nameof(StatusIcon), coerce: OnStatusIconCoerceValue);
		StatusIconTemplateProperty = AvaloniaProperty.Register<UserPromptControl, IDataTemplate?>(nameof(StatusIconTemplate));
		TrayBackgroundProperty = AvaloniaProperty.Register<UserPromptControl, IBrush?>(nameof(TrayBackground));
		TrayForegroundProperty = AvaloniaProperty.Register<UserPromptControl, IBrush?>(nameof(TrayForeground));
		VerticalScrollBarVisibilityProperty = AvaloniaProperty.Register<UserPromptControl, ScrollBarVisibility>(nameof(VerticalScrollBarVisibility), ScrollBarVisibility.Auto);

		CanExpandProperty = AvaloniaProperty.RegisterDirect<UserPromptControl, bool>(nameof(CanExpand), o => o.CanExpand);
		HasAlignedHeaderProperty = AvaloniaProperty.RegisterDirect<UserPromptControl, bool>(nameof(HasAlignedHeader), o => o.HasAlignedHeader);
		HasCheckBoxContentProperty = AvaloniaProperty.RegisterDirect<UserPromptControl, bool>(nameof(HasCheckBoxContent), o => o.HasCheckBoxContent);
		HasExpandedInformationContentProperty = AvaloniaProperty.RegisterDirect<UserPromptControl, bool>(nameof(HasExpandedInformationContent), o => o.HasExpandedInformationContent);
		HasFooterProperty = AvaloniaProperty.RegisterDirect<UserPromptControl, bool>(nameof(HasFooter), o => o.HasFooter);
		HasHeaderProperty = AvaloniaProperty.RegisterDirect<UserPromptControl, bool>(nameof(HasHeader), o => o.HasHeader);
		FooterImageSourceProperty = AvaloniaProperty.RegisterDirect<UserPromptControl, IImage?>(nameof(FooterImageSource), o => o.FooterImageSource, (o, v) => o.FooterImageSource = v);
		HasFooterImageProperty = AvaloniaProperty.RegisterDirect<UserPromptControl, bool>(nameof(HasFooterImage), o => o.HasFooterImage);
		HasStatusImageProperty = AvaloniaProperty.RegisterDirect<UserPromptControl, bool>(nameof(HasStatusImage), o => o.HasStatusImage);
		StandardStatusImageProperty = AvaloniaProperty.RegisterDirect<UserPromptControl, MessageBoxImage>(nameof(StandardStatusImage), o => o.StandardStatusImage, (o, v) => o.StandardStatusImage = v);
		StatusImageSourceProperty = AvaloniaProperty.RegisterDirect<UserPromptControl, IImage?>(nameof(StatusImageSource), o => o.StatusImageSource, (o, v) => o.StatusImageSource = v);

		RegisterClassHandlers();
	}

	/// <summary>Initializes a new instance of the <see cref="UserPromptControl" /> class.</summary>
	public UserPromptControl()
	{
		// License validation runs before anything else, so a failure surfaces before the control
		// is wired up.
		AssemblyInfo.Instance.ValidateLicense(this);

		// The handler is attached in the constructor so it sees the very first focus the control
		// receives.
		this.GotFocus += OnUserPromptControlGotFocus;

		// Coercion runs here so that values derived from defaults, such as the generated buttons
		// and the close result, exist before any template or host reads them.
		InitializeAll();
	}

	/// <summary>Gets the <see cref="UserPromptButtonItemsControl"/> or <see langword="null"/> if the template hasn't been applied yet.</summary>
	/// <value>The <see cref="UserPromptButtonItemsControl"/> or <see langword="null"/>..</value>
	private UserPromptButtonItemsControl? GetButtonItemsControl() => _buttonItemsControl;

	/// <summary>Sets the <see cref="UserPromptButtonItemsControl"/>.</summary>
	/// <value>The <see cref="UserPromptButtonItemsControl"/>.</value>
	private void SetButtonItemsControl(UserPromptButtonItemsControl value) => _buttonItemsControl = value;

	/// <summary>Gets the clipboard text of the specified button.</summary>
	/// <param name="obj">The object.</param>
	/// <returns>The clipboard text.</returns>
	public static string? GetButtonClipboardText(AvaloniaObject obj)
		=> obj.GetValue(ButtonClipboardTextProperty);

	/// <summary>Sets the clipboard text of the specified button.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="value">The clipboard text.</param>
	public static void SetButtonClipboardText(AvaloniaObject obj, string? value)
		=> obj.SetValue(ButtonClipboardTextProperty, value);

	/// <summary>Gets the result of the specified button.</summary>
	/// <param name="obj">The object.</param>
	/// <returns>The <see cref="MessageBoxResult" />.</returns>
	public static MessageBoxResult GetButtonResult(AvaloniaObject obj)
		=> obj.GetValue(ButtonResultProperty);

	/// <summary>Sets the result of the specified button.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="value">The <see cref="MessageBoxResult" />.</param>
	public static void SetButtonResult(AvaloniaObject obj, MessageBoxResult value)
		=> obj.SetValue(ButtonResultProperty, value);

	/// <summary>Copies the prompt text to the clipboard.</summary>
	/// <param name="title">The window title.</param>
	internal void CopyToClipboard(string? title)
	{
		// The separator is a run of this many dashes placed between sections of the copied text.
		const int charCount = 27;
		var line = new string('-', charCount);
		var text = new StringBuilder
		{
		}
		.AppendLine(line)
		.AppendLine(title);
		// Optional sections are written only when present. Content and buttons are always written,
		// even when their text is null, in which case only a blank line is added.
		if (HasHeader)
			text
				.AppendLine(line)
				.AppendLine(HeaderClipboardText);
		text
			.AppendLine(line)
			.AppendLine(ContentClipboardText)
			.AppendLine(line)
			.AppendLine(ButtonItemsClipboardText);
		if (HasCheckBoxContent)
			text
				.AppendLine(line)
				.Append($"[{(IsChecked ? "X" : " ")}]  ")
				.AppendLine(CheckBoxContentClipboardText);
		if (HasFooter)
			text
				.AppendLine(line)
				.AppendLine(FooterClipboardText);
		if (HasExpandedInformationContent)
			text
				.AppendLine(line)
				.AppendLine(ExpandedInformationContentClipboardText);

		// Clipboard failures are logged rather than thrown, so copying never brings down the
		// prompt. Only exceptions raised while the call starts are caught here.
		try
		{
			// Without a top level, for example before the control is attached, there is no
			// clipboard and nothing is copied.
			var clipboard = TopLevel.GetTopLevel(this)?.Clipboard;
			clipboard?.SetTextAsync(text.ToString());
		}
		catch (Exception e)
		{
			_logger?.LogError(e, "Error copying text to the clipboard.");
		}
	}

	/// <summary>Detects and forceably focuses the default button.</summary>
	internal void DetectAndFocusDefaultButton()
	{
		// -1 marks "no default found". The focus call below then falls back to a non-exact search
		// starting from the first button.
		var defaultButtonIndex = -1;
		var buttons = ButtonItems?.OfType<Button>();
		if (buttons is not null)
		{
			// Standard detection
			var defaultButton = buttons.FirstOrDefault(x => x.IsDefault);

			// Collection might not contain a button with IsDefault = true,
			//  so attempt to find button with same DefaultResult property value
			if (defaultButton == null && DefaultResult != MessageBoxResult.None)
				defaultButton = buttons.FirstOrDefault(x => GetButtonResult(x) == DefaultResult);

			// Remember the index of the default button so that exactly that button gets focused
			if (defaultButton != null)
			{
				// The index is taken over all items, not just Buttons. It then matches the
				// container index used by the items control even when non-button items are mixed
				// in.
				var index = ButtonItems?.OfType<object>().ToList().IndexOf(defaultButton) ?? -1;
				if (index > -1)
				{
					defaultButtonIndex = index;
				}
			}
		}

		// Queue this up in the case that it's called from GotFocus
		// A subsequent WindowActivating can remove focus after GotFocus is called.
		Dispatcher.UIThread.InvokeAsync(() => FocusDefaultButton(defaultButtonIndex, defaultButtonIndex != -1));
	}

	/// <summary>Focuses the default button.</summary>
	/// <param name="defaultButtonIndex">The index of the known default button, or 0 if unknown.</param>
	/// <param name="requireExactMatch">
	/// If <see langword="true" />, requires that the default button defined by <paramref name="defaultButtonIndex" />
	/// receives focus or the method will continue trying to find another button to focus from the indiex of 0 up to <paramref name="defaultButtonIndex" />.
	/// </param>
	private void FocusDefaultButton(int defaultButtonIndex = 0, bool requireExactMatch = false)
	{
		using (_logger?.BeginScope())
		{
			// The count comes from the templated items control. Before the template is applied,
			// this is zero and nothing is focused.
			var buttonItemsCount = GetButtonItemsControl()?.Items?.Count ?? 0;
			if (buttonItemsCount > 0)
			{
				// Without an exact match, the index is clamped into range: -1 becomes 0, and 7
				// with three buttons becomes 2. With an exact match, the index is used unchanged,
				// so -1 fails the range check below and nothing is focused.
				var preferredButtonIndex = requireExactMatch ? defaultButtonIndex : Math.Min(defaultButtonIndex.ClampToNonnegative(), buttonItemsCount - 1);
				if (preferredButtonIndex >= 0 && preferredButtonIndex < buttonItemsCount)
				{
					var isFocused = false;
					// The search runs from the preferred index upward and then wraps to the lower
					// indexes. For example, with four buttons and preferred index 2, the order
					// tried is 2, 3, 0, 1.
					for (var i = preferredButtonIndex; i < buttonItemsCount; i++) // Try to set focus to button at index or higher
					{
						isFocused = TryFocusButton(i);
						// In exact mode, only the preferred button is tried. A failure there
						// leaves focus where it was instead of moving it to another button.
						if (isFocused || requireExactMatch)
							break;
					}
					if (!isFocused && !requireExactMatch)
					{
						for (var i = 0; i < preferredButtonIndex; i++) // Try to set focus to button lower than the index
						{
							if (TryFocusButton(i))
								break;
						}
					}
				}
			}
		}
	}

	/// <summary>Sets the pseudo classes based on the new state.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="e">The <see cref="AvaloniaPropertyChangedEventArgs" /> that contains the event data.</param>
	private static void OnStandardStatusIconChanged(
		AvaloniaObject obj,
		AvaloniaPropertyChangedEventArgs e)
	{
		if (obj is UserPromptControl control)
		{
			var standardStatusIcon = control.StandardStatusIcon;
			// Exactly one of these pseudo classes is set for a known standard icon. For None or
			// any other value, all four are cleared.
			control.PseudoClasses.Set(":error", standardStatusIcon == MessageBoxImage.Error);
			control.PseudoClasses.Set(":information", standardStatusIcon == MessageBoxImage.Information);
			control.PseudoClasses.Set(":question", standardStatusIcon == MessageBoxImage.Question);
			control.PseudoClasses.Set(":warning", standardStatusIcon == MessageBoxImage.Warning);
		}

		// Coercing StatusIcon again lets an unset status icon pick up the image for the new
		// standard icon. An explicitly set StatusIcon is kept.
		obj.CoerceValue(StatusIconProperty);
	}

	/// <summary>Coerces an empty string value to <see langword="null" />.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="value">The value.</param>
	/// <returns>The value, or <see langword="null" /> if the value is <see langword="null" /> or empty.</returns>
	private static string? OnStringCoerceValue(AvaloniaObject obj, string? value)
	{
		// An empty string becomes null. A value of "" and an unset value then behave the same,
		// which lets the clipboard text coercions fall back to the content.
		if (!string.IsNullOrEmpty(value))
			return value;
		return null;
	}

	/// <summary>Coerces a value so that an empty string becomes <see langword="null" />.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="value">The value.</param>
	/// <returns>The coerced value.</returns>
	private static object? OnObjectCoerceValue(AvaloniaObject obj, object? value)
	{
		// Only strings are normalized. Other objects, including whitespace-only strings, pass
		// through unchanged.
		if (value is string text)
			return OnStringCoerceValue(obj, text);
		return value;
	}

	/// <summary>Coerces the value of the <see cref="ButtonItemsClipboardTextProperty" /> property.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="value">The value.</param>
	/// <returns>The coerced value.</returns>
	private static string? OnButtonItemsClipboardTextCoerceValue(
		AvaloniaObject obj,
		string? value)
		=> value ??
			((obj as UserPromptControl)?.ButtonItems is IEnumerable enumerable
			? string.Join("   ", enumerable.OfType<object>().Select(x => GetStringFromInlines(x) ?? string.Empty))
			: value);

	/// <summary>Coerces the value of the <see cref="ButtonItemsProperty" /> property.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="value">The value.</param>
	/// <returns>The coerced value.</returns>
	private static IEnumerable? OnButtonItemsCoerceValue(AvaloniaObject obj, IEnumerable? value)
	{
		// Buttons are generated only while ButtonItems is null. An explicit collection is kept as
		// is, and StandardButtons, DefaultResult and the help properties then have no effect on
		// it.
		if (value is null &&
			(obj as UserPromptControl) is UserPromptControl control)
		{
			var standardButtons = control.StandardButtons;
			var results = standardButtons.ToResults().ToList();
			var buttonIndex = -1;
			// Each coercion builds new Button instances. A re-coercion therefore replaces the
			// whole button list rather than updating the existing buttons.
			return results
				.Select(result =>
				{
					var button = new Button
					{
					};
					SetButtonResult(button, result);
					// Every generated button gets a class derived from its result in lower case,
					// for example "buttonresult-cancel", so styles can target a specific standard
					// button.
					button.Classes.Add("buttonresult-" + result.ToString().ToLowerInvariant());

					// The first button is the default unless a default result is specified
					if (((++buttonIndex == 0 && control.DefaultResult == MessageBoxResult.None)
						|| (result == control.DefaultResult && result != MessageBoxResult.None))
						&& results.Count > 1)
					{
						// Only buttons generated here are marked as default. Custom ButtonItems
						// keep whatever IsDefault value the caller set on them.
						button.IsDefault = true;

						var classesString = control.DefaultButtonClasses;
						if (classesString is not null)
						{
							// DefaultButtonClasses is split on spaces with empty entries removed,
							// so "accent  large" adds the two classes "accent" and "large". These
							// classes are added only to the default button.
							button.Classes.AddRange(classesString
								.Split(
									' ',
									StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries
								));
						}
					}

					// Only the Help button carries the help command. That is why a change to
					// HelpCommand or HelpCommandParameter regenerates the buttons.
					if (result == MessageBoxResult.Help)
					{
						button.Command = control.HelpCommand;
						button.CommandParameter = control.HelpCommandParameter;
					}

					// The automation id is the result name, for example "Yes". Because it is tied
					// to the enum name, renaming a MessageBoxResult member changes the id.
					AutomationProperties.SetAutomationId(button, result.ToString());

					return button;
				})
			.ToList();
		}
		return value;
	}

	/// <summary>Coerces the value of the <see cref="CheckBoxContentClipboardTextProperty" /> property.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="value">The value.</param>
	/// <returns>The coerced value.</returns>
	private static string? OnCheckBoxContentClipboardTextCoerceValue(AvaloniaObject obj, string? value)
		=> value ?? ((obj as UserPromptControl) is UserPromptControl control
			? GetStringFromInlines(control.CheckBoxContent)
			: value);

	/// <summary>Coerces the value of the <see cref="CloseResultProperty" /> property.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="value">The value.</param>
	/// <returns>The coerced value.</returns>
	private static MessageBoxResult? OnCloseResultCoerceValue(AvaloniaObject obj, MessageBoxResult? value)
	{
		// A close result is only inferred while none has been set explicitly. An explicit
		// CloseResult, including None, is kept.
		if (!value.HasValue &&
			(obj as UserPromptControl) is UserPromptControl control)
		{
			// Only Button items count toward the inferred close result. Custom items of other
			// types are ignored, and Help buttons are excluded because help never closes the
			// prompt.
			var buttons = control.ButtonItems?.OfType<Button>() ?? Array.Empty<Button>();
			var resulted = buttons
				.Where(x => x is not null)
				.Select(x => GetButtonResult(x))
				.Where(x => x != MessageBoxResult.Help)
				.ToArray();
			// A single non-help button is always the close result. For example, OK alone closes as
			// OK, and OK plus Help also closes as OK.
			if (resulted.Length == 1)
				return resulted[0];

			// With several buttons, Cancel or Close wins, whichever comes first in button order.
			// Abort/Retry/Ignore closes as Ignore, but only when those are exactly the three
			// buttons. Any other set, such as Yes/No, leaves the close result null.
			foreach (var result in resulted)
			{
				// A [Cancel] or [Close] button is used as the close result
				if (result == MessageBoxResult.Cancel || result == MessageBoxResult.Close)
					return result;

				// An Abort/Retry/Ignore button set closes with Ignore
				if (result == MessageBoxResult.Ignore
					&& resulted.Length == 3
					&& resulted.Contains(MessageBoxResult.Abort)
					&& resulted.Contains(MessageBoxResult.Retry))
				{
					return result;
				}
			}
		}
		return value;
	}

	/// <summary>Coerces the value of the <see cref="ContentClipboardTextProperty" /> property.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="value">The value.</param>
	/// <returns>The coerced value.</returns>
	private static string? OnContentClipboardTextCoerceValue(AvaloniaObject obj, string? value)
		=> value ?? ((obj as UserPromptControl) is UserPromptControl control
			? GetStringFromInlines(control.Content)
			: value);

	/// <summary>Coerces the value of the <see cref="ExpandedInformationContentClipboardTextProperty" /> property.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="value">The value.</param>
	/// <returns>The coerced value.</returns>
	private static string? OnExpandedInformationContentClipboardTextCoerceValue(
		AvaloniaObject obj,
		string? value)
		=> value ?? ((obj as UserPromptControl) is UserPromptControl control
			? GetStringFromInlines(control.ExpandedInformationContent)
			: value);

	/// <summary>Coerces the value of the <see cref="FooterClipboardTextProperty" /> property.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="value">The value.</param>
	/// <returns>The coerced value.</returns>
	private static string? OnFooterClipboardTextCoerceValue(AvaloniaObject obj, string? value)
		=> value ?? ((obj as UserPromptControl) is UserPromptControl control
			? GetStringFromInlines(control.Footer)
			: value);

	/// <summary>Handles if the control has aligned header value to <see langword="true" /> if background or border brush values are defined.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="value">The value.</param>
	/// <returns>Boolean.</returns>
	private static bool OnHasAlignedHeaderCoerceValue(
		AvaloniaObject obj,
		bool value)
	{
		if (obj is UserPromptControl control)
		{
			if (control.HasHeader)
			{
				// With a header, alignment is on exactly when a header background or border brush
				// is set. Without a header, the current value is kept unchanged.
				return control.HeaderBackground is not null || control.HeaderBorderBrush is not null;
			}
		}
		return value;
	}

	/// <summary>Coerces the value of the <see cref="HeaderClipboardTextProperty" /> property.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="value">The value.</param>
	/// <returns>The coerced value.</returns>
	private static string? OnHeaderClipboardTextCoerceValue(AvaloniaObject obj, string? value)
		=> value ?? ((obj as UserPromptControl) is UserPromptControl control
			? GetStringFromInlines(control.Header)
			: value);

	/// <summary>Gets the <see langword="string" /> text from the specified value.</summary>
	/// <param name="value">The object.</param>
	/// <returns>The <see langword="string" />.</returns>
	private static string? GetStringFromInlines(object? value)
		=> value switch
		{
			string text => text,
			AccessText accessText => NormalizeString(accessText.Text),
			Button button => GetButtonClipboardText(button) ?? GetStringFromInlines(button.Content) ?? NormalizeString(GetButtonResult(button).ToUIButtonText()),
			TextBlock textBlock => textBlock.Text,
			_ => value?.ToString(), // Default fallback
		};

	/// <summary>Coerces the value of the <see cref="ResultProperty" /> property.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="value">The value.</param>
	/// <returns>The coerced value.</returns>
	private static object? OnResultCoerceValue(AvaloniaObject obj, object? value)
	{
		if (value is not null
			&& obj is UserPromptControl control)
		{
			// Handlers of Responding get the first look at every non-null result, and they may
			// replace it or cancel it. Setting Result to null skips the event entirely, so
			// clearing a result can never be vetoed.
			control.OnResponding(ref value, out var cancel);
			// Returning UnsetValue from a coercion keeps the previous effective value. A cancelled
			// response therefore leaves Result as it was, and the prompt stays open with no
			// result.
			if (cancel)
				return AvaloniaProperty.UnsetValue;
		}
		return value;
	}

	/// <summary>Coerces the value of the <see cref="StatusIconProperty" /> property.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="value">The value.</param>
	/// <returns>The coerced value.</returns>
	private static object? OnStatusIconCoerceValue(AvaloniaObject obj, object? value)
	{
		// The standard image is used only while StatusIcon is null. When the provider is missing
		// or has no image for the name, the icon stays null and becomes hidden through
		// IsStatusIconVisible.
		if (value is null &&
			(obj as UserPromptControl) is UserPromptControl control)
		{
			var standardImage = control.StandardStatusIcon;
			var imageName = standardImage switch
			{
				MessageBoxImage.Error => "QuaneniaSharedImageSourceError",
				MessageBoxImage.Information => "QuaneniaSharedImageSourceInformation",
				MessageBoxImage.Question => "QuaneniaSharedImageSourceQuestion",
				MessageBoxImage.Warning => "QuaneniaSharedImageSourceWarning",
				_ => null,
			};
			return imageName is not null
				? ImageProvider.Default?.GetImageSource(imageName)
				: null;
		}

		// Already set, return as is
		return value;
	}

	/// <summary>Coerces the value of the <see cref="IsFooterIconVisibleProperty" /> property.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="value">The value.</param>
	/// <returns>The coerced value.</returns>
	private static bool? OnIsFooterIconVisibleCoerceValue(AvaloniaObject obj, bool? value)
	{
		// A null visibility means "automatic": the icon is visible only when FooterIcon holds
		// content. An empty string counts as no content. An explicit true or false is kept as is.
		if (obj is UserPromptControl control && !value.HasValue)
			return HasContent(control.FooterIcon);
		return value;
	}

	/// <summary>Coerces the value of the <see cref="IsStatusIconVisibleProperty" /> property.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="value">The value.</param>
	/// <returns>The coerced value.</returns>
	private static bool? OnIsStatusIconVisibleCoerceValue(AvaloniaObject obj, bool? value)
	{
		// The same rule applies here as for the footer icon: visibility is automatic only while it
		// is unset, and then follows whether StatusIcon holds content.
		if (obj is UserPromptControl control && !value.HasValue)
			return HasContent(control.StatusIcon);
		return value;
	}

	/// <summary>Determines whether the specified value holds content.</summary>
	/// <param name="value">The value.</param>
	/// <param name="allowEmptyString">Whether an empty string counts as content.</param>
	/// <returns><see langword="true" /> if the value holds content; otherwise <see langword="false" />.</returns>
	private static bool HasContent(object? value, bool allowEmptyString = false)
	{
		// An empty string counts as no content by default, so a header of "" leaves HasHeader
		// false. Any non-null non-string object counts as content.
		if (value is string text && !allowEmptyString)
			return !string.IsNullOrEmpty(text);
		return value is not null;
	}

	/// <summary>Handles if the header should be aligned with content based on the current state.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="e">The <see cref="AvaloniaPropertyChangedEventArgs" /> that contains the event data.</param>
	private static void OnHasAlignedHeaderPropertyChanged(
		AvaloniaObject obj,
		AvaloniaPropertyChangedEventArgs e)
	{
		if (obj is UserPromptControl control)
		{
			// The coercion method is reused as a plain function here, and its result is pushed
			// through the direct property setter so change notifications fire.
			control.HasAlignedHeader = OnHasAlignedHeaderCoerceValue(obj, control.HasAlignedHeader);
		}
	}

	/// <summary>When the focus changes to something that is focusable, makes sure focus goes back to the default button.</summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="FocusChangedEventArgs" /> instance containing the event data.</param>
	private void OnUserPromptControlGotFocus(
		object? sender,
		FocusChangedEventArgs e)
	{
		// This handler acts only on the first focus the control receives and then unsubscribes.
		// Later focus changes are left to the user.
		if (_hasFocusGone)
			return;

		_hasFocusGone = true;
		this.GotFocus -= OnUserPromptControlGotFocus;

		// If the got focus element on startup is focusable, then we'll just let that
		// stay focused thereafter
		if (e.Source is IInputElement { Focusable: true })
			return;

		// The window may have been activated before the focus is got, in which case
		// this control will become focused after. If this happens, we need to set
		// focus to the default result anyway.
		DetectAndFocusDefaultButton();
	}

	/// <summary>Coerces the close result when the button items change.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="e">The event args.</param>
	private static void OnButtonItemsPropertyChanged(AvaloniaObject obj, AvaloniaPropertyChangedEventArgs e)
		=> obj.CoerceValue(CloseResultProperty);

	/// <summary>Coerces button items when the default result changes.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="e">The event args.</param>
	private static void OnDefaultResultPropertyChanged(
		AvaloniaObject obj,
		AvaloniaPropertyChangedEventArgs e)
		=> obj.CoerceValue(ButtonItemsProperty);

	/// <summary>Coerces button items when the help command properties change.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="e">The event args.</param>
	private static void OnUpdateHelpButtonCommandProperties(AvaloniaObject obj, AvaloniaPropertyChangedEventArgs e)
		=> obj.CoerceValue(ButtonItemsProperty);

	/// <summary>Coerces button items and the close result when the standard buttons change.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="e">The event args.</param>
	private static void OnStandardButtonsPropertyChanged(AvaloniaObject obj, AvaloniaPropertyChangedEventArgs e)
	{
		// Buttons are regenerated first so that the close result is inferred from the new button
		// set rather than the old one.
		obj.CoerceValue(ButtonItemsProperty);
		obj.CoerceValue(CloseResultProperty);
	}

	/// <summary>Handles a change of a state property.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="e">The event args.</param>
	private static void OnStatePropertyChanged(AvaloniaObject obj, AvaloniaPropertyChangedEventArgs e)
	{
	}

	/// <summary>Handles if the has checkbox content property has changed.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="e">The value.</param>
	private static void OnHasCheckBoxContentPropertyChanged(AvaloniaObject obj, AvaloniaPropertyChangedEventArgs e)
	{
		if (obj is UserPromptControl control)
		{
			// Here, unlike the header, any non-null value counts, including an empty string.
			control.HasCheckBoxContent = e.NewValue is not null;
		}

		OnUpdateClassicStyleItems(obj, e);
	}

	/// <summary>Handles if the has expanded information content property has changed.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="e">The value.</param>
	private static void OnHasExpandedInformationContentPropertyChanged(AvaloniaObject obj, AvaloniaPropertyChangedEventArgs e)
	{
		if (obj is UserPromptControl control)
		{
			// Any non-null expanded content counts as present. CanExpand is recomputed right after
			// from this value.
			control.HasExpandedInformationContent = e.NewValue is not null;
		}

		OnCanExpandPropertyChanged(obj, e);
		OnUpdateClassicStyleItems(obj, e);
	}

	/// <summary>Handles if the can expand property value has changed.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="e">The value.</param>
	private static void OnCanExpandPropertyChanged(AvaloniaObject obj, AvaloniaPropertyChangedEventArgs e)
	{
		if (obj is UserPromptControl control)
		{
			// The expander is offered when there is expanded content or when either header text is
			// set, even if the content itself is null.
			control.CanExpand = control.HasExpandedInformationContent
				|| control.ExpandedInformationCollapsedHeaderText is not null
				|| control.ExpandedInformationExpandedHeaderText is not null;
		}
	}

	/// <summary>Handles if the footer image property has changed.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="e">The value.</param>
	private static void OnFooterIconPropertyChanged(AvaloniaObject obj, AvaloniaPropertyChangedEventArgs e)
	{
		if (obj is UserPromptControl control)
		{
			control.CoerceValue(IsFooterIconVisibleProperty);
		}
	}

	/// <summary>Handles if the footer property has changed.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="e">The value.</param>
	private static void OnFooterPropertyChanged(AvaloniaObject obj, AvaloniaPropertyChangedEventArgs e)
	{
		if (obj is UserPromptControl control)
		{
			// The footer is treated as present for any non-null value, including an empty string.
			control.HasFooter = e.NewValue is not null;
		}

		OnUpdateClassicStyleItems(obj, e);
	}

	/// <summary>Handles if the header property has changed.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="e">The value.</param>
	private static void OnHeaderPropertyChanged(AvaloniaObject obj, AvaloniaPropertyChangedEventArgs e)
	{
		if (obj is UserPromptControl control)
		{
			// Unlike the footer, the header uses HasContent, so an empty string header is treated
			// as absent.
			control.HasHeader = HasContent(e.NewValue);
		}

		// The aligned header state depends on HasHeader, so it is recomputed after HasHeader
		// changes.
		OnHasAlignedHeaderPropertyChanged(obj, e);
	}

	/// <summary>Moves the old and new values of a content property within the logical children.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="e">The value.</param>
	private static void OnUpdateClassicStyleItems(AvaloniaObject obj, AvaloniaPropertyChangedEventArgs e)
	{
		if (obj is UserPromptControl control)
		{
			// Content objects placed in these slots are moved in and out of the logical children.
			// Without this, a control used as footer or checkbox content would not inherit
			// resources or data context from the prompt.
			if (e.OldValue is ILogical oldLogical)
				control.LogicalChildren.Remove(oldLogical);
			if (e.NewValue is ILogical newLogical)
				control.LogicalChildren.Add(newLogical);
		}
	}

	/// <summary>Handles if the status image property has changed.</summary>
	/// <param name="obj">The object.</param>
	/// <param name="e">The value.</param>
	private static void OnStatusIconPropertyChanged(AvaloniaObject obj, AvaloniaPropertyChangedEventArgs e)
	{
		if (obj is UserPromptControl control)
		{
			control.CoerceValue(IsStatusIconVisibleProperty);
		}
	}

	/// <summary>Raises the <see cref="Responding" /> event.</summary>
	/// <param name="response">The response, which handlers may replace.</param>
	/// <param name="cancel">Whether a handler cancelled the response.</param>
	private void OnResponding(ref object? response, out bool cancel)
	{
		// Cancel must be assigned before any early exit because it is an out parameter. When there
		// are no handlers, the response passes through unchanged and is never cancelled.
		cancel = false;
		// Copying the delegate to a local means a handler that unsubscribes during the call does
		// not affect this invocation.
		var handler = _respondingHandler;
		if (handler is not null)
		{
			// The event args carry the proposed response, so handlers can inspect it and
			// substitute another.
			var args = new UserPromptResponseEventArgs { Response = response };
			handler(this, args);
			cancel = args.Cancel;
			// A replacement response is only taken when the response was not cancelled. A
			// cancelled response leaves the caller's value untouched, although the coercion
			// discards it anyway.
			if (!args.Cancel)
				response = args.Response;
		}
	}

	/// <summary>Coerces all values that depend on the control state.</summary>
	private void InitializeAll()
	{
		// Coercion order matters: ButtonItems must be coerced before CloseResult, which reads the
		// button list. Likewise, StatusIcon is coerced after it is first read for visibility, and
		// its change handler then re-coerces IsStatusIconVisible.
		CoerceValue(ButtonItemsClipboardTextProperty);
		CoerceValue(ButtonItemsProperty);
		CoerceValue(CloseResultProperty);
		CoerceValue(ContentClipboardTextProperty);
		CoerceValue(ExpandedInformationContentClipboardTextProperty);
		CoerceValue(ExpandedInformationContentProperty);
		CoerceValue(FooterClipboardTextProperty);
		CoerceValue(FooterProperty);
		CoerceValue(HeaderClipboardTextProperty);
		CoerceValue(HeaderProperty);
		CoerceValue(CheckBoxContentClipboardTextProperty);
		CoerceValue(CheckBoxContentProperty);
		CoerceValue(IsFooterIconVisibleProperty);
		CoerceValue(IsStatusIconVisibleProperty);
		CoerceValue(StatusIconProperty);
	}

	/// <summary>Registers the property change handlers.</summary>
	private static void RegisterClassHandlers()
	{
		// Handlers are attached once per class, so they run for every instance.
		CanExpandProperty.Changed.AddClassHandler<UserPromptControl>(OnStatePropertyChanged);
		HasCheckBoxContentProperty.Changed.AddClassHandler<UserPromptControl>(OnStatePropertyChanged);
		ExpandedInformationCollapsedHeaderTextProperty.Changed.AddClassHandler<UserPromptControl>(OnCanExpandPropertyChanged);
		ExpandedInformationExpandedHeaderTextProperty.Changed.AddClassHandler<UserPromptControl>(OnCanExpandPropertyChanged);
		HeaderBackgroundProperty.Changed.AddClassHandler<UserPromptControl>(OnHasAlignedHeaderPropertyChanged);
		HeaderBorderBrushProperty.Changed.AddClassHandler<UserPromptControl>(OnHasAlignedHeaderPropertyChanged);
		HeaderForegroundProperty.Changed.AddClassHandler<UserPromptControl>(OnHasAlignedHeaderPropertyChanged);
		HelpCommandParameterProperty.Changed.AddClassHandler<UserPromptControl>(OnUpdateHelpButtonCommandProperties);
		HelpCommandProperty.Changed.AddClassHandler<UserPromptControl>(OnUpdateHelpButtonCommandProperties);
		DefaultResultProperty.Changed.AddClassHandler<UserPromptControl>(OnDefaultResultPropertyChanged);
		// A change to the default button classes reuses the default result handler, because both
		// only require the buttons to be regenerated.
		DefaultButtonClassesProperty.Changed.AddClassHandler<UserPromptControl>(OnDefaultResultPropertyChanged);
		// A new button list can change the inferred close result, so CloseResult is coerced again
		// on every change.
		ButtonItemsProperty.Changed.AddClassHandler<UserPromptControl>(OnButtonItemsPropertyChanged);
		CheckBoxContentProperty.Changed.AddClassHandler<UserPromptControl>(OnHasCheckBoxContentPropertyChanged);
		ExpandedInformationContentProperty.Changed.AddClassHandler<UserPromptControl>(OnHasExpandedInformationContentPropertyChanged);
		FooterIconProperty.Changed.AddClassHandler<UserPromptControl>(OnFooterIconPropertyChanged);
		FooterProperty.Changed.AddClassHandler<UserPromptControl>(OnFooterPropertyChanged);
		HeaderProperty.Changed.AddClassHandler<UserPromptControl>(OnHeaderPropertyChanged);
		StandardButtonsProperty.Changed.AddClassHandler<UserPromptControl>(OnStandardButtonsPropertyChanged);
		StandardStatusIconProperty.Changed.AddClassHandler<UserPromptControl>(OnStandardStatusIconChanged);
		StatusIconProperty.Changed.AddClassHandler<UserPromptControl>(OnStatusIconPropertyChanged);
		// Pseudo classes follow these values directly, so styles can react to :checked and
		// :expanded without bindings.
		IsCheckedProperty.Changed.AddClassHandler<UserPromptControl>((obj, e) => obj.PseudoClasses.Set(":checked", e.GetNewValue<bool>()));
		IsExpandedProperty.Changed.AddClassHandler<UserPromptControl>((obj, e) => obj.PseudoClasses.Set(":expanded", e.GetNewValue<bool>()));
	}

	/// <summary>Gets or sets the <see cref="IEnumerable" /> of button items.</summary>
	/// <returns>The <see cref="IEnumerable" /> of button items.</returns>
	public IEnumerable ButtonItems
	{
		get => GetValue(ButtonItemsProperty);
		set => SetValue(ButtonItemsProperty, value);
	}

	/// <summary>Gets or sets the clipboard text for <see cref="ButtonItems" />.</summary>
	/// <returns>The clipboard text.</returns>
	public string? ButtonItemsClipboardText
	{
		get => GetValue(ButtonItemsClipboardTextProperty);
		set => SetValue(ButtonItemsClipboardTextProperty, value);
	}

	/// <summary>Gets or sets the horizontal alignment of the buttons.</summary>
	/// <returns>The <see cref="HorizontalAlignment" />.</returns>
	public HorizontalAlignment ButtonItemsHorizontalAlignment
	{
		get => GetValue(ButtonItemsHorizontalAlignmentProperty);
		set => SetValue(ButtonItemsHorizontalAlignmentProperty, value);
	}

	/// <summary>Gets or sets the style to use for the buttons, overriding any declared button styles.</summary>
	/// <returns>The <see cref="ControlTheme" />.</returns>
	public ControlTheme ButtonTheme
	{
		get => GetValue(ButtonThemeProperty);
		set => SetValue(ButtonThemeProperty, value);
	}

	/// <summary>Gets a value indicating whether the expand/collapse button is visible.</summary>
	/// <returns><see langword="true" /> if the expand/collapse button is visible; otherwise <see langword="false" />.</returns>
	public bool CanExpand { get => _canExpand; private set => SetAndRaise(CanExpandProperty, ref _canExpand, value); }

	/// <summary>Gets or sets the content that is placed next to the checkbox.</summary>
	/// <returns>The content.</returns>
	public object? CheckBoxContent
	{
		get => GetValue(CheckBoxContentProperty);
		set => SetValue(CheckBoxContentProperty, value);
	}

	/// <summary>Gets or sets the template that specifies the visualization of the content that is placed next to the checkbox.</summary>
	/// <returns>The <see cref="IDataTemplate" />.</returns>
	public IDataTemplate? CheckBoxContentTemplate
	{
		get => GetValue(CheckBoxContentTemplateProperty);
		set => SetValue(CheckBoxContentTemplateProperty, value);
	}

	/// <summary>Gets or sets the clipboard text for <see cref="CheckBoxContent" />.</summary>
	/// <returns>The clipboard text.</returns>
	public string? CheckBoxContentClipboardText
	{
		get => GetValue(CheckBoxContentClipboardTextProperty);
		set => SetValue(CheckBoxContentClipboardTextProperty, value);
	}

	/// <summary>Gets or sets the result when the prompt window is closed using the close button.</summary>
	/// <returns>The result.</returns>
	/// <remarks>If value is <see langword="null" />, and not overridden, the value is pulled from StandardButtons.</remarks>
	public MessageBoxResult? CloseResult
	{
		get => GetValue(CloseResultProperty);
		set => SetValue(CloseResultProperty, value);
	}

	/// <summary>Gets or sets the clipboard text for <see cref="UserPromptControl.Content" />.</summary>
	/// <returns>The clipboard text.</returns>
	public string? ContentClipboardText
	{
		get => GetValue(ContentClipboardTextProperty);
		set => SetValue(ContentClipboardTextProperty, value);
	}

	/// <summary>Gets or sets the maximum height of the control's content.</summary>
	/// <returns>The maximum height.</returns>
	public double ContentMaxHeight
	{
		get => GetValue(ContentMaxHeightProperty);
		set => SetValue(ContentMaxHeightProperty, value);
	}

	/// <summary>Gets or sets the maximum width of the control's content.</summary>
	/// <returns>The maximum width.</returns>
	public double ContentMaxWidth
	{
		get => GetValue(ContentMaxWidthProperty);
		set => SetValue(ContentMaxWidthProperty, value);
	}

	/// <summary>Gets or sets optional classes to apply only to the default button.</summary>
	public string? DefaultButtonClasses
	{
		get => GetValue(DefaultButtonClassesProperty);
		set => SetValue(DefaultButtonClassesProperty, value);
	}

	/// <summary>Gets or sets the <see cref="NavigationMethod" /> used for focusing the default button.</summary>
	/// <returns>The <see cref="NavigationMethod" />.</returns>
	public NavigationMethod DefaultButtonFocusNavigationMethod
	{
		get => GetValue(DefaultButtonFocusNavigationMethodProperty);
		set => SetValue(DefaultButtonFocusNavigationMethodProperty, value);
	}

	/// <summary>Gets or sets the default result.</summary>
	/// <returns>The default result.</returns>
	public MessageBoxResult DefaultResult
	{
		get => GetValue(DefaultResultProperty);
		set => SetValue(DefaultResultProperty, value);
	}

	/// <summary>Gets or sets the elevation level or "height above its parent in the z-axis".</summary>
	/// <returns>The elevation.</returns>
	public int Elevation
	{
		get => GetValue(ElevationProperty);
		set => SetValue(ElevationProperty, value);
	}

	/// <summary>Gets or sets the text rendered in the collapsed state for the expand/collapse button.</summary>
	/// <returns>The text.</returns>
	public string? ExpandedInformationCollapsedHeaderText
	{
		get => GetValue(ExpandedInformationCollapsedHeaderTextProperty);
		set => SetValue(ExpandedInformationCollapsedHeaderTextProperty, value);
	}

	/// <summary>Gets or sets the expanded information content.</summary>
	/// <returns>The content.</returns>
	public object? ExpandedInformationContent
	{
		get => GetValue(ExpandedInformationContentProperty);
		set => SetValue(ExpandedInformationContentProperty, value);
	}

	/// <summary>Gets or sets the clipboard text for <see cref="ExpandedInformationContent" />.</summary>
	/// <returns>The clipboard text.</returns>
	public string? ExpandedInformationContentClipboardText
	{
		get => GetValue(ExpandedInformationContentClipboardTextProperty);
		set => SetValue(ExpandedInformationContentClipboardTextProperty, value);
	}

	/// <summary>Gets or sets the template that specifies the visualization of the expanded information content.</summary>
	/// <returns>The <see cref="IDataTemplate" />.</returns>
	public IDataTemplate? ExpandedInformationContentTemplate
	{
		get => GetValue(ExpandedInformationContentTemplateProperty);
		set => SetValue(ExpandedInformationContentTemplateProperty, value);
	}

	/// <summary>Gets or sets the text rendered in the expanded state for the expand/collapse button.</summary>
	/// <returns>The text.</returns>
	public string? ExpandedInformationExpandedHeaderText
	{
		get => GetValue(ExpandedInformationExpandedHeaderTextProperty);
		set => SetValue(ExpandedInformationExpandedHeaderTextProperty, value);
	}

	/// <summary>Gets or sets the footer content.</summary>
	/// <returns>Footer content.</returns>
	public object? Footer
	{
		get => GetValue(FooterProperty);
		set => SetValue(FooterProperty, value);
	}

	/// <summary>Gets or sets the clipboard text for <see cref="Footer" />.</summary>
	/// <returns>The clipboard text.</returns>
	public string? FooterClipboardText
	{
		get => GetValue(FooterClipboardTextProperty);
		set => SetValue(FooterClipboardTextProperty, value);
	}

	/// <summary>Gets or sets the <see cref="Icon" /> or <see cref="IImageBrush" /> for the icon to draw in the footer.</summary>
	/// <remarks>The <see cref="FooterIconTemplate" /> determines how this image is displayed.</remarks>
	/// <returns>The <see cref="Icon" /> or <see cref="IImageBrush" />.</returns>
	public object? FooterIcon
	{
		get => GetValue(FooterIconProperty);
		set => SetValue(FooterIconProperty, value);
	}

	/// <summary>Gets or sets the template that specifies the visualization of the footer image.</summary>
	/// <returns>The <see cref="IDataTemplate" />.</returns>
	public IDataTemplate? FooterIconTemplate
	{
		get => GetValue(FooterIconTemplateProperty);
		set => SetValue(FooterIconTemplateProperty, value);
	}

	/// <summary>Gets or sets the template that specifies the visualization of the footer.</summary>
	/// <returns>The <see cref="IDataTemplate" />.</returns>
	public IDataTemplate? FooterTemplate
	{
		get => GetValue(FooterTemplateProperty);
		set => SetValue(FooterTemplateProperty, value);
	}

	/// <summary>Gets a value indicating whether the header area should be aligned alongside the content.</summary>
	/// <returns><see langword="true" /> if the header area is aligned; otherwise <see langword="false" />.</returns>
	public bool HasAlignedHeader { get => _hasAlignedHeader; private set => SetAndRaise(HasAlignedHeaderProperty, ref _hasAlignedHeader, value); }

	/// <summary>Gets or sets a value indicating whether there is checkbox content.</summary>
	/// <returns><see langword="true" /> if the checkbox content is defined; otherwise <see langword="false" />.</returns>
	public bool HasCheckBoxContent { get => _hasCheckBoxContent; private set => SetAndRaise(HasCheckBoxContentProperty, ref _hasCheckBoxContent, value); }

	/// <summary>Gets or sets a value indicating whether there is expanded information content.</summary>
	/// <returns><see langword="true" /> if the expanded information content is defined; otherwise <see langword="false" />.</returns>
	public bool HasExpandedInformationContent { get => _hasExpandedInformationContent; private set => SetAndRaise(HasExpandedInformationContentProperty, ref _hasExpandedInformationContent, value); }

	/// <summary>Gets or sets a value indicating whether there is footer content.</summary>
	/// <returns><see langword="true" /> if the footer content is defined; otherwise <see langword="false" />.</returns>
	public bool HasFooter { get => _hasFooter; private set => SetAndRaise(HasFooterProperty, ref _hasFooter, value); }

	/// <summary>Gets or sets a value indicating whether there is header content.</summary>
	/// <returns><see langword="true" /> if the header content is defined; otherwise <see langword="false" />.</returns>
	internal bool HasHeader { get => _hasHeader; private set => SetAndRaise(HasHeaderProperty, ref _hasHeader, value); }

	/// <summary>Gets or sets the background for the header.</summary>
	/// <returns>The <see cref="IBrush" />.</returns>
	public IBrush? HeaderBackground
	{
		get => GetValue(HeaderBackgroundProperty);
		set => SetValue(HeaderBackgroundProperty, value);
	}

	/// <summary>Gets or sets the border brush for the header.</summary>
	/// <returns>The <see cref="IBrush" />.</returns>
	public IBrush? HeaderBorderBrush
	{
		get => GetValue(HeaderBorderBrushProperty);
		set => SetValue(HeaderBorderBrushProperty, value);
	}

	/// <summary>Gets or sets the border thickness for the header.</summary>
	/// <returns>The <see cref="Thickness" />.</returns>
	public Thickness HeaderBorderThickness
	{
		get => GetValue(HeaderBorderThicknessProperty);
		set => SetValue(HeaderBorderThicknessProperty, value);
	}

	/// <summary>Gets or sets the clipboard text for <see cref="UserPromptControl.Header" />.</summary>
	/// <returns>The clipboard text.</returns>
	public string? HeaderClipboardText
	{
		get => GetValue(HeaderClipboardTextProperty);
		set => SetValue(HeaderClipboardTextProperty, value);
	}

	/// <summary>Gets or sets the font size for the header.</summary>
	/// <returns>The font size.</returns>
	public double HeaderFontSize
	{
		get => GetValue(HeaderFontSizeProperty);
		set => SetValue(HeaderFontSizeProperty, value);
	}

	/// <summary>Gets or sets the foreground color for the header.</summary>
	/// <returns>The <see cref="IBrush" />.</returns>
	public IBrush? HeaderForeground
	{
		get => GetValue(HeaderForegroundProperty);
		set => SetValue(HeaderForegroundProperty, value);
	}

	/// <summary>Gets or sets the command invoked when help is requested on a button.</summary>
	/// <returns>The command.</returns>
	public ICommand? HelpCommand
	{
		get => GetValue(HelpCommandProperty);
		set => SetValue(HelpCommandProperty, value);
	}

	/// <summary>Gets or sets the parameter to pass to the help command.</summary>
	/// <returns>The parameter.</returns>
	public object? HelpCommandParameter
	{
		get => GetValue(HelpCommandParameterProperty);
		set => SetValue(HelpCommandParameterProperty, value);
	}

	/// <summary>Gets or sets the horizontal scrollbar visibility content.</summary>
	/// <returns>The visibility.</returns>
	public ScrollBarVisibility HorizontalScrollBarVisibility
	{
		get => GetValue(HorizontalScrollBarVisibilityProperty);
		set => SetValue(HorizontalScrollBarVisibilityProperty, value);
	}

	/// <summary>Gets or sets a value indicating whether the animation for the <see cref="ExpandedInformationContent" /> transitions is enabled.</summary>
	/// <returns><see langword="true" /> if the animation transition is enabled and plays; otherwise <see langword="false" />.</returns>
	public bool IsAnimationEnabled
	{
		get => GetValue(IsAnimationEnabledProperty);
		set => SetValue(IsAnimationEnabledProperty, value);
	}

	/// <summary>Gets or sets a value indicating whether the <see cref="CheckBoxContent" /> is checked.</summary>
	/// <returns><see langword="true" /> if the checkbox is checked; otherwise <see langword="false" />.</returns>
	public bool IsChecked
	{
		get => GetValue(IsCheckedProperty);
		set => SetValue(IsCheckedProperty, value);
	}

	/// <summary>Gets or sets a value indicating whether the <see cref="ExpandedInformationContent" /> is expanded.</summary>
	/// <returns><see langword="true" /> if the expanded information content is expanded; otherwise <see langword="false" />.</returns>
	public bool IsExpanded
	{
		get => GetValue(IsExpandedProperty);
		set => SetValue(IsExpandedProperty, value);
	}

	/// <summary>Gets or sets a value indicating whether the footer image is visible.</summary>
	/// <returns>The value.</returns>
	/// <remarks>
	/// If <see langword="null" />, visibility is resolved based on <see cref="FooterIcon" />.
	/// </remarks>
	public bool? IsFooterIconVisible
	{
		get => GetValue(IsFooterIconVisibleProperty);
		set => SetValue(IsFooterIconVisibleProperty, value);
	}

	/// <summary>Gets or sets a value indicating whether a shadow is enabled for the embedded control.</summary>
	/// <returns><see langword="true" /> if shadow is enabled for the embedded control; otherwise <see langword="false" />.</returns>
	public bool IsShadowEnabled
	{
		get => GetValue(IsShadowEnabledProperty);
		set => SetValue(IsShadowEnabledProperty, value);
	}

	/// <summary>Gets or sets a value indicating whether the status image is visible.</summary>
	/// <returns>The value.</returns>
	/// <remarks>
	/// If <see langword="null" />, visibility is resolved based on other current properly values, including <see cref="StatusIcon" />.
	/// </remarks>
	public bool? IsStatusIconVisible
	{
		get => GetValue(IsStatusIconVisibleProperty);
		set => SetValue(IsStatusIconVisibleProperty, value);
	}

	/// <summary>Called when applying style to this control.</summary>
	/// <param name="e">The event argument.</param>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
	{
		base.OnApplyTemplate(e);

		// The template must provide PART_ButtonItemsControl. The focus logic relies on it to map
		// button indexes to containers.
		SetButtonItemsControl(e.NameScope.Get<UserPromptButtonItemsControl>("PART_ButtonItemsControl"));
		// Only an items control that is a logical element is added to the logical children.
		if (GetButtonItemsControl() is ILogical logicalButtonItemsControl)
			LogicalChildren.Add(logicalButtonItemsControl);

		// Everything is coerced again after the template is applied, because derived values may
		// depend on state that was set after construction.
		InitializeAll();
	}

	/// <summary>Gets or sets the result from the prompt window.</summary>
	/// <returns>The result.</returns>
	public object? Result
	{
		get => GetValue(ResultProperty);
		set => SetValue(ResultProperty, value);
	}

	/// <summary>Gets or sets the shadow color.</summary>
	/// <returns>The <see cref="Color" />.</returns>
	public Color ShadowColor
	{
		get => GetValue(ShadowColorProperty);
		set => SetValue(ShadowColorProperty, value);
	}

	/// <summary>Gets or sets the shadow opacity.</summary>
	/// <returns>The opacity.</returns>
	public double ShadowOpacity
	{
		get => GetValue(ShadowOpacityProperty);
		set => SetValue(ShadowOpacityProperty, value);
	}

	/// <summary>Gets or sets the standard button set.</summary>
	/// <returns>The <see cref="MessageBoxButtons" />.</returns>
	public MessageBoxButtons StandardButtons
	{
		get => GetValue(StandardButtonsProperty);
		set => SetValue(StandardButtonsProperty, value);
	}

	/// <summary>Gets or sets the <see cref="Icon" /> or <see cref="IImageBrush" /> for the icon to draw next to the text.</summary>
	/// <remarks>The <see cref="StatusIconTemplate" /> determines how this image is displayed.</remarks>
	/// <returns>The <see cref="Icon" /> or <see cref="IImageBrush" />.</returns>
	public object? StatusIcon
	{
		get => GetValue(StatusIconProperty);
		set => SetValue(StatusIconProperty, value);
	}

	/// <summary>Gets or sets the template that specifies the visualization of the status image.</summary>
	/// <returns>The <see cref="IDataTemplate" />.</returns>
	public IDataTemplate? StatusIconTemplate
	{
		get => GetValue(StatusIconTemplateProperty);
		set => SetValue(StatusIconTemplateProperty, value);
	}

	/// <summary>Gets or sets the standard status image.</summary>
	/// <returns>The <see cref="MessageBoxImage" />.</returns>
	public MessageBoxImage StandardStatusIcon
	{
		get => GetValue(StandardStatusIconProperty);
		set => SetValue(StandardStatusIconProperty, value);
	}

	/// <summary>Gets or sets the standard status image.</summary>
	/// <returns>The <see cref="MessageBoxImage" />.</returns>
	[Obsolete("Use 'StandardStatusIcon' instead.")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public MessageBoxImage StandardStatusImage
		{ get => StandardStatusIcon; set => StandardStatusIcon = value; }

	/// <summary>Gets or sets the status image.</summary>
	/// <remarks>
	/// <para>If <see cref="StatusIcon" /> is defined, this value is ignored and is not used.</para>
	/// <para>The <see cref="StatusIconTemplate" /> determines how this image is displayed.</para>
	/// </remarks>
	[Obsolete("Use 'StatusIcon' instead.")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public IImage? StatusImageSource
		{ get => StatusIcon as IImage; set => StatusIcon = value; }

	/// <summary>Gets or sets the background for the tray area.</summary>
	/// <returns>The <see cref="IBrush" />.</returns>
	public IBrush? TrayBackground
	{
		get => GetValue(TrayBackgroundProperty);
		set => SetValue(TrayBackgroundProperty, value);
	}

	/// <summary>Gets or sets the foreground for the tray area.</summary>
	/// <returns>The <see cref="IBrush" />.</returns>
	public IBrush? TrayForeground
	{
		get => GetValue(TrayForegroundProperty);
		set => SetValue(TrayForegroundProperty, value);
	}

	/// <summary>Gets or sets the vertical scrollbar visibility content.</summary>
	/// <returns>The visibility.</returns>
	public ScrollBarVisibility VerticalScrollBarVisibility
	{
		get => GetValue(VerticalScrollBarVisibilityProperty);
		set => SetValue(VerticalScrollBarVisibilityProperty, value);
	}

	/// <summary>Creates the <see cref="AutomationPeer" /> for this control.</summary>
	/// <returns>The <see cref="AutomationPeer" /> for this control.</returns>
	protected override AutomationPeer OnCreateAutomationPeer()
		=> new UserPromptControlAutomationPeer(this);

	/// <summary>
	/// Gets the button content wrapped in a control to ensure displayable text properly escapes standard and shimmed mnemonics.
	/// </summary>
	/// <param name="text">The text.</param>
	/// <returns>The updated text.</returns>
	[return: NotNullIfNotNull(nameof(text))]
	internal static string? NormalizeString(string? text)
		=> text?
		.Replace("__", "<<ESCAPED>>")
		.Replace("_", string.Empty)
		.Replace("<<ESCAPED>>", "_");

	/// <summary>Attempts to focus the button at the specified index.</summary>
	/// <param name="index">The button index.</param>
	/// <returns>
	/// A value indicating whether the button at the specified index could safely be focused. <see langword="true" />
	/// if it could be focused; otherwise <see langword="false" />.
	/// </returns>
	private bool TryFocusButton(int index)
	{
		var isFocused = false;
		// Focus can be refused, for example when the container is disabled or not yet attached.
		// IsFocused is read afterward, so the search only stops on a button that really took
		// focus.
		if (GetButtonItemsControl()?.ContainerFromIndex(index) is Control c && c.Focusable)
		{
			c.Focus(DefaultButtonFocusNavigationMethod);
			// IsFocused is checked rather than assumed, because a call to Focus does not guarantee
			// that focus actually moved.
			isFocused = c.IsFocused;
		}

		return isFocused;
	}

	/// <summary>Sets the result based on a button.</summary>
	/// <param name="buttonObj">The button object.</param>
	private void OnSetResultCommand(object? buttonObj)
		=> Result = buttonObj;
}
