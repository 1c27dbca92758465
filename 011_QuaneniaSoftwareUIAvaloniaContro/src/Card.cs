using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Metadata;
using Avalonia.Styling;
using Avalonia.Threading;
using QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Themes;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>Represents a container that displays an optional cover or thumbnail, title and description.</summary>
[TemplatePart(Name = "PART_ThumbnailPresenter", Type = typeof(ContentPresenter))]
[TemplatePart(Name = "PART_FooterPresenter", Type = typeof(ContentPresenter))]
[TemplatePart(Name = "PART_CoverPresenter", Type = typeof(ContentPresenter))]
[TemplatePart(Name = "PART_ContentPresenter", Type = typeof(ContentPresenter))]
[TemplatePart(Name = "PART_HeaderPresenter", Type = typeof(ContentPresenter))]
public class Card : Button {
	private bool hasContent;
	private bool hasFooterSeparation;
	private bool hasHeaderContent;
	private bool hasHeaderSeparation;

	/// <summary>
	/// Maps part names to the presenters currently hooked up. It holds at most one entry for each
	/// part name and is used to undo the hookup when the template is applied again.
	/// </summary>
	private readonly Dictionary<string, ContentPresenter> presenterDict = new Dictionary<string, ContentPresenter>();

	#region Public Properties

	/// <summary>
	/// Identifies the <see cref="CoverProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="CoverProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<object?> CoverProperty =
		AvaloniaProperty.Register<Card, object?>(nameof(Cover));
	/// <summary>
	/// Identifies the <see cref="CoverDockProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="CoverDockProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<Dock> CoverDockProperty =
		AvaloniaProperty.Register<Card, Dock>(nameof(CoverDock), Dock.Top);
	/// <summary>
	/// Identifies the <see cref="CoverTemplateProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="CoverTemplateProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<IDataTemplate?> CoverTemplateProperty =
		AvaloniaProperty.Register<Card, IDataTemplate?>(nameof(CoverTemplate));
	/// <summary>
	/// Identifies the <see cref="DescriptionProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="DescriptionProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<string?> DescriptionProperty =
		AvaloniaProperty.Register<Card, string?>(nameof(Description));
	/// <summary>
	/// Identifies the <see cref="DescriptionThemeProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="DescriptionThemeProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<ControlTheme?> DescriptionThemeProperty =
		AvaloniaProperty.Register<Card, ControlTheme?>(nameof(DescriptionTheme));
	/// <summary>
	/// Identifies the <see cref="FooterProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="FooterProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<object?> FooterProperty =
		AvaloniaProperty.Register<Card, object?>(nameof(Footer));
	/// <summary>
	/// Identifies the <see cref="FooterBackgroundProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="FooterBackgroundProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<IBrush?> FooterBackgroundProperty =
		AvaloniaProperty.Register<Card, IBrush?>(nameof(FooterBackground));
	/// <summary>
	/// Identifies the <see cref="FooterBorderBrushProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="FooterBorderBrushProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<IBrush?> FooterBorderBrushProperty =
		AvaloniaProperty.Register<Card, IBrush?>(nameof(FooterBorderBrush));
	/// <summary>
	/// Identifies the <see cref="FooterBorderThicknessProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="FooterBorderThicknessProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<Thickness> FooterBorderThicknessProperty =
		AvaloniaProperty.Register<Card, Thickness>(nameof(FooterBorderThickness),
			coerce: (AvaloniaObject d, Thickness v) => {
				// When the card has no main content, the footer border thickness collapses to zero
				// whatever value was set. This keeps a footer from drawing a border against an
				// empty body. The thickness only comes back after HasContent becomes true and this
				// property is coerced again.
				if (d is Card control && !control.HasContent)
					return default;
				return v;
			});
	/// <summary>
	/// Identifies the <see cref="FooterForegroundProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="FooterForegroundProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<IBrush?> FooterForegroundProperty =
		AvaloniaProperty.Register<Card, IBrush?>(nameof(FooterForeground));
	/// <summary>
	/// Identifies the <see cref="FooterTemplateProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="FooterTemplateProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<IDataTemplate?> FooterTemplateProperty =
		AvaloniaProperty.Register<Card, IDataTemplate?>(nameof(FooterTemplate));
	/// <summary>
	/// Identifies the <see cref="HasContentProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="HasContentProperty"/> direct avalonia property.</value>
	public static readonly DirectProperty<Card, bool> HasContentProperty =
		AvaloniaProperty.RegisterDirect<Card, bool>(nameof(HasContent), x => x.HasContent);
	/// <summary>
	/// Identifies the <see cref="HasFooterSeparationProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="HasFooterSeparationProperty"/> direct avalonia property.</value>
	public static readonly DirectProperty<Card, bool> HasFooterSeparationProperty =
		AvaloniaProperty.RegisterDirect<Card, bool>(nameof(HasFooterSeparation), x => x.HasFooterSeparation);
	/// <summary>
	/// Identifies the <see cref="HasHeaderContentProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="HasHeaderContentProperty"/> direct avalonia property.</value>
	public static readonly DirectProperty<Card, bool> HasHeaderContentProperty =
		AvaloniaProperty.RegisterDirect<Card, bool>(nameof(HasHeaderContent), x => x.HasHeaderContent);
	/// <summary>
	/// Identifies the <see cref="HasHeaderSeparationProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="HasHeaderSeparationProperty"/> direct avalonia property.</value>
	public static readonly DirectProperty<Card, bool> HasHeaderSeparationProperty =
		AvaloniaProperty.RegisterDirect<Card, bool>(nameof(HasHeaderSeparation), x => x.HasHeaderSeparation);
	/// <summary>
	/// Identifies the <see cref="HeaderProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="HeaderProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<object?> HeaderProperty =
		AvaloniaProperty.Register<Card, object?>(nameof(Header));
	/// <summary>
	/// Identifies the <see cref="HeaderBackgroundProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="HeaderBackgroundProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<IBrush?> HeaderBackgroundProperty =
		AvaloniaProperty.Register<Card, IBrush?>(nameof(HeaderBackground));
	/// <summary>
	/// Identifies the <see cref="HeaderBorderBrushProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="HeaderBorderBrushProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<IBrush?> HeaderBorderBrushProperty =
		AvaloniaProperty.Register<Card, IBrush?>(nameof(HeaderBorderBrush));
	/// <summary>
	/// Identifies the <see cref="HeaderBorderThicknessProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="HeaderBorderThicknessProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<Thickness> HeaderBorderThicknessProperty =
		AvaloniaProperty.Register<Card, Thickness>(nameof(HeaderBorderThickness));
	/// <summary>
	/// Identifies the <see cref="HeaderForegroundProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="HeaderForegroundProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<IBrush?> HeaderForegroundProperty =
		AvaloniaProperty.Register<Card, IBrush?>(nameof(HeaderForeground));
	/// <summary>
	/// Identifies the <see cref="HeaderTemplateProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="HeaderTemplateProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<IDataTemplate?> HeaderTemplateProperty =
		AvaloniaProperty.Register<Card, IDataTemplate?>(nameof(HeaderTemplate));
	/// <summary>
	/// Identifies the <see cref="IsAnimationEnabledProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="IsAnimationEnabledProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<bool> IsAnimationEnabledProperty =
		ThemeProperties.IsAnimationEnabledProperty.AddOwner<Card>();
	/// <summary>
	/// Identifies the <see cref="IsClickEnabledProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="IsClickEnabledProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<bool> IsClickEnabledProperty =
		AvaloniaProperty.Register<Card, bool>(nameof(IsClickEnabled), false,
			coerce: (AvaloniaObject d, bool v) => {
				// Any command forces IsClickEnabled to true, even if false was set explicitly.
				// When the command is removed, OnCommandChanged coerces again and the set value
				// applies once more.
				if (d is Card control && control.Command != null)
					return true;
				return v;
			});
	/// <summary>
	/// Identifies the <see cref="IsCoverVisibleProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="IsCoverVisibleProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<bool?> IsCoverVisibleProperty =
		AvaloniaProperty.Register<Card, bool?>(nameof(IsCoverVisible), coerce: CoerceIsCoverVisible);
	/// <summary>
	/// Identifies the <see cref="IsFooterVisibleProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="IsFooterVisibleProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<bool?> IsFooterVisibleProperty =
		AvaloniaProperty.Register<Card, bool?>(nameof(IsFooterVisible), coerce: CoerceIsFooterVisible);
	/// <summary>
	/// Identifies the <see cref="IsHeaderVisibleProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="IsHeaderVisibleProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<bool?> IsHeaderVisibleProperty =
		AvaloniaProperty.Register<Card, bool?>(nameof(IsHeaderVisible), coerce: CoerceIsHeaderVisible);
	/// <summary>
	/// Identifies the <see cref="IsShadowEnabledProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="IsShadowEnabledProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<bool> IsShadowEnabledProperty =
		ShadowChrome.IsShadowEnabledProperty.AddOwner<Card>();
	/// <summary>
	/// Identifies the <see cref="IsThumbnailVisibleProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="IsThumbnailVisibleProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<bool?> IsThumbnailVisibleProperty =
		AvaloniaProperty.Register<Card, bool?>(nameof(IsThumbnailVisible), coerce: CoerceIsThumbnailVisible);
	/// <summary>
	/// Identifies the <see cref="ShadowColorProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="ShadowColorProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<Color> ShadowColorProperty =
		ShadowChrome.ShadowColorProperty.AddOwner<Card>();
	/// <summary>
	/// Identifies the <see cref="ShadowOpacityProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="ShadowOpacityProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<double> ShadowOpacityProperty =
		ShadowChrome.ShadowOpacityProperty.AddOwner<Card>();
	/// <summary>
	/// Identifies the <see cref="ThumbnailProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="ThumbnailProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<object?> ThumbnailProperty =
		AvaloniaProperty.Register<Card, object?>(nameof(Thumbnail));
	/// <summary>
	/// Identifies the <see cref="ThumbnailTemplateProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="ThumbnailTemplateProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<IDataTemplate?> ThumbnailTemplateProperty =
		AvaloniaProperty.Register<Card, IDataTemplate?>(nameof(ThumbnailTemplate));
	/// <summary>
	/// Identifies the <see cref="ThumbnailThemeProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="ThumbnailThemeProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<ControlTheme?> ThumbnailThemeProperty =
		AvaloniaProperty.Register<Card, ControlTheme?>(nameof(ThumbnailTheme));
	/// <summary>
	/// Identifies the <see cref="TitleProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="TitleProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<string?> TitleProperty =
		AvaloniaProperty.Register<Card, string?>(nameof(Title));
	/// <summary>
	/// Identifies the <see cref="TitleThemeProperty"/>.
	/// </summary>
	/// <value>The identifier for the <see cref="TitleThemeProperty"/> styled avalonia property.</value>
	public static readonly StyledProperty<ControlTheme?> TitleThemeProperty =
		AvaloniaProperty.Register<Card, ControlTheme?>(nameof(TitleTheme));
	#endregion // Public Properties

	#region Constructors

	/// <summary>Initializes the <see cref="Card"/> class.</summary>
	static Card() {
		// Cards are not focusable by default. Styles or callers can still turn focus on.
		FocusableProperty.OverrideDefaultValue<Card>(false);
		// The class handlers below keep the derived state current. Command drives IsClickEnabled.
		// Content and each header, footer, title or description setting recompute visibility and
		// separation. Cover re-coerces only its own visibility. Thumbnail re-coerces its own
		// visibility and then recomputes header visibility and separation.
		CommandProperty.Changed.AddClassHandler<Card>(OnCommandChanged);
		ContentProperty.Changed.AddClassHandler<Card>(OnContentChanged);
		CoverProperty.Changed.AddClassHandler<Card>(OnCoverChanged);
		ThumbnailProperty.Changed.AddClassHandler<Card>(OnThumbnailChanged);
		// Backgrounds and border thicknesses are listed here because they change the separation
		// flags, not visibility. Brush and foreground changes are not listed, since they do not
		// affect the flags.
		FooterBackgroundProperty.Changed.AddClassHandler<Card>(OnHeaderFooterChanged);
		FooterBorderThicknessProperty.Changed.AddClassHandler<Card>(OnHeaderFooterChanged);
		FooterProperty.Changed.AddClassHandler<Card>(OnHeaderFooterChanged);
		FooterTemplateProperty.Changed.AddClassHandler<Card>(OnHeaderFooterChanged);
		DescriptionProperty.Changed.AddClassHandler<Card>(OnHeaderFooterChanged);
		TitleProperty.Changed.AddClassHandler<Card>(OnHeaderFooterChanged);
		HeaderBackgroundProperty.Changed.AddClassHandler<Card>(OnHeaderFooterChanged);
		HeaderBorderThicknessProperty.Changed.AddClassHandler<Card>(OnHeaderFooterChanged);
		HeaderProperty.Changed.AddClassHandler<Card>(OnHeaderFooterChanged);
		HeaderTemplateProperty.Changed.AddClassHandler<Card>(OnHeaderFooterChanged);
	}

	/// <summary>Initializes a new instance of the <see cref="Card"/> class.</summary>
	public Card() {
		QuaneniaSoftware.Properties.Fundamentals.AssemblyInfo.Instance.ValidateLicense(this);
		// Coercion runs once at construction so auto visibility and click state are valid before
		// any property change arrives. This matters because coerce callbacks do not run for values
		// that are never set.
		this.CoerceValues();
	}
	#endregion // Constructors

	#region Public Methods

	/// <inheritdoc />
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);
		// Coercion runs again after the template is applied so the template sees values that match
		// the current content.
		this.CoerceValues();
		var headerPresenter = this.GetTemplateChild<ContentPresenter>(e.NameScope, "PART_HeaderPresenter");
		this.GetTemplateChild<ContentPresenter>(e.NameScope, "PART_ThumbnailPresenter");
		this.GetTemplateChild<ContentPresenter>(e.NameScope, "PART_CoverPresenter");
		this.GetTemplateChild<ContentPresenter>(e.NameScope, "PART_FooterPresenter");
		// This applies only when there is no main content and the header presenter's MaxLines is
		// still 0. The assignment is posted to the UI dispatcher, so it runs after this template
		// pass rather than during it.
		if (!this.HasContent && headerPresenter is not null && headerPresenter.MaxLines == 0)
			_ = Dispatcher.UIThread.InvokeAsync(() => headerPresenter.MaxLines = 999);
	}

	/// <inheritdoc />
	protected override void OnClick() {
		// Clicks are swallowed unless IsClickEnabled is true. Because the card is still a Button,
		// this is the one gate that keeps a plain card from raising Click or running its command.
		if (this.IsClickEnabled)
			base.OnClick();
	}

	/// <inheritdoc />
	protected override AutomationPeer OnCreateAutomationPeer()
		=> new CardAutomationPeer(this);

	/// <inheritdoc />
	public override string ToString()
		=> $"{this.GetType().FullName}[Title='{this.Title}']";
	#endregion // Public Methods
	#region Private Methods

	/// <summary>Coerces the values of the properties that depend on the control's state.</summary>
	private void CoerceValues() {
		// The order matters. Thumbnail visibility must already be settled when the header is
		// coerced, although the header callback also re-coerces it itself. The footer border is
		// coerced last because it depends on HasContent rather than on the visibility values.
		this.CoerceValue(IsClickEnabledProperty);
		this.CoerceValue(IsCoverVisibleProperty);
		this.CoerceValue(IsFooterVisibleProperty);
		this.CoerceValue(IsHeaderVisibleProperty);
		this.CoerceValue(IsThumbnailVisibleProperty);
		this.CoerceValue(FooterBorderThicknessProperty);
	}

	/// <summary>Coerces the IsCoverVisible value.</summary>
	private static bool? CoerceIsCoverVisible(AvaloniaObject d, bool? baseValue) {
		// A null base value means auto: visibility follows whether Cover is present. An explicit
		// true or false is returned unchanged, even if Cover is null.
		if (d is Card control && baseValue == null)
			return ValueOrNotNull(control.Cover);
		return baseValue;
	}
	/// <summary>Coerces the IsFooterVisible value.</summary>
	private static bool? CoerceIsFooterVisible(AvaloniaObject d, bool? baseValue) {
		// Auto footer visibility follows Footer alone. FooterTemplate does not make the footer
		// visible on its own.
		if (d is Card control && baseValue == null)
			return ValueOrNotNull(control.Footer);
		return baseValue;
	}
	/// <summary>Coerces the IsHeaderVisible value.</summary>
	private static bool? CoerceIsHeaderVisible(AvaloniaObject d, bool? baseValue) {
		if (d is Card control && baseValue == null) {
			// The thumbnail is coerced first because header visibility reads IsThumbnailVisible.
			// Without this step a thumbnail set while the header is auto could leave the header
			// hidden until some other change happens.
			control.CoerceValue(IsThumbnailVisibleProperty);
			// In auto mode the header shows if any one of these is present: header content, a
			// visible thumbnail, a non-empty description, or a non-empty title. An explicit true
			// or false skips this check entirely.
			return control.HasHeaderContent ||
				(control.IsThumbnailVisible ?? false) ||
				!string.IsNullOrEmpty(control.Description) ||
				!string.IsNullOrEmpty(control.Title);
		}
		return baseValue;
	}
	/// <summary>Coerces the IsThumbnailVisible value.</summary>
	private static bool? CoerceIsThumbnailVisible(AvaloniaObject d, bool? baseValue) {
		// Auto thumbnail visibility follows Thumbnail alone. ThumbnailTemplate and ThumbnailTheme
		// have no effect on it.
		if (d is Card control && baseValue == null)
			return ValueOrNotNull(control.Thumbnail);
		return baseValue;
	}
	/// <summary>Returns true if the specified value is the test value or indicates true.</summary>
	private static bool ValueOrNotNull (object? value, bool testValue = false) =>
		value is string s && !testValue
			? !string.IsNullOrEmpty(s)
			: value != null;

	/// <summary>Updates the IsCoverVisible value.</summary>
	private void UpdateIsCoverVisible()
		=> this.CoerceValue(IsCoverVisibleProperty);

	/// <summary>Updates internal state that manages the separation and visibility of various sections based on content and property changes.</summary>
	private void UpdateIsHeaderFooterVisible() {
		// HasContent must be set before the coercions below. The FooterBorderThickness coercion
		// reads it, and the separation logic also uses it. Reordering these steps would leave the
		// border coerced against the previous content state.
		this.HasContent = ValueOrNotNull(this.Content);
		this.HasHeaderContent = ValueOrNotNull(this.Header);
		// Header visibility is coerced before footer visibility and border thickness, so the
		// separation flags below read the coerced values for this pass rather than stale ones.
		this.CoerceValue(IsHeaderVisibleProperty);
		this.CoerceValue(IsFooterVisibleProperty);
		this.CoerceValue(FooterBorderThicknessProperty);
		// Only the bottom edge of the header border counts, since that edge faces the content. A
		// header with top, left or right borders but a bottom of 0 is not treated as separated.
		var headerHasBorder = this.HeaderBorderThickness.Bottom > 0;
		// The header counts as separated only when it is visible and has either a bottom border or
		// a background.
		var hasHeaderSeparation = (this.IsHeaderVisible ?? false) && (headerHasBorder || this.HeaderBackground != null);
		var footerHasBorder = this.FooterBorderThickness.Top > 0;
		// The footer separator rule depends on what sits above the footer. If there is main
		// content, or the header draws a bottom border, then either a top border or a background
		// separates the footer. Otherwise only a background counts, because a top border would sit
		// against an edge that is already drawn or bare. Example: no content, header bottom border
		// 0, footer top border 1 and no background gives false. Adding content makes it true.
		var footerHasSeparation = (this.IsFooterVisible ?? false)
			&& (this.HasContent || headerHasBorder
				? footerHasBorder || this.FooterBackground != null
				: this.FooterBackground != null);
		// These are set last, through SetAndRaise, so listeners see both flags only after all the
		// inputs have been coerced.
		this.HasHeaderSeparation = hasHeaderSeparation;
		this.HasFooterSeparation = footerHasSeparation;
	}

	/// <summary>Updates the IsThumbnailVisible value.</summary>
	private void UpdateIsThumbnailVisible() {
		this.CoerceValue(IsThumbnailVisibleProperty);
		this.UpdateIsHeaderFooterVisible();
	}
	#endregion // Private Methods
	#region Private Static Methods

	// ReSharper disable InconsistentNaming

	/// <summary>Occurs when the <see cref="Button.CommandProperty"/> property value changes.</summary>
	private static void OnCommandChanged(Card control, AvaloniaPropertyChangedEventArgs eventArgs)
		=> control.CoerceValue(IsClickEnabledProperty);

	/// <summary>Occurs when the content-related property value changes.</summary>
	private static void OnContentChanged(AvaloniaObject sender, AvaloniaPropertyChangedEventArgs eventArgs)
		=> (sender as Card)?.UpdateIsHeaderFooterVisible();

	/// <summary>Occurs when the <see cref="CoverProperty"/> property value changes.</summary>
	private static void OnCoverChanged(AvaloniaObject sender, AvaloniaPropertyChangedEventArgs eventArgs)
		=> (sender as Card)?.UpdateIsCoverVisible();

	/// <summary>Occurs when the headerand footer-related property value changes.</summary>
	private static void OnHeaderFooterChanged(AvaloniaObject sender, AvaloniaPropertyChangedEventArgs eventArgs)
		=> (sender as Card)?.UpdateIsHeaderFooterVisible();

	/// <summary>Occurs when the <see cref="ThumbnailProperty"/> property value changes.</summary>
	private static void OnThumbnailChanged(AvaloniaObject sender, AvaloniaPropertyChangedEventArgs eventArgs)
		=> (sender as Card)?.UpdateIsThumbnailVisible();
	// ReSharper restore InconsistentNaming
	#endregion // Private Static Methods

	#region Internal Properties

	/// <summary>Gets a value indicating whether there is content.</summary>
	/// <value><see langword="true"/> if there is content; otherwise, <see langword="false"/>.</value>
	internal bool HasContent {
		get => this.hasContent;
		// This is set only from UpdateIsHeaderFooterVisible. SetAndRaise raises a change only when
		// the value actually differs.
		private set => this.SetAndRaise(HasContentProperty, ref this.hasContent, value);
	}

	/// <summary>Gets a value indicating whether there should be a visual separation between the footer and content.</summary>
	/// <value><see langword="true"/> if there should be a visual separation between the footer and content; otherwise, <see langword="false"/>.</value>
	internal bool HasFooterSeparation {
		get => this.hasFooterSeparation;
		private set => this.SetAndRaise(HasFooterSeparationProperty, ref this.hasFooterSeparation, value);
	}

	/// <summary>Gets a value indicating whether there is header content.</summary>
	/// <value><see langword="true"/> if there is header content; otherwise, <see langword="false"/>.</value>
	internal bool HasHeaderContent {
		get => this.hasHeaderContent;
		private set => this.SetAndRaise(HasHeaderContentProperty, ref this.hasHeaderContent, value);
	}

	/// <summary>Gets a value indicating whether there should be a visual separation between the header and content.</summary>
	/// <value><see langword="true"/> if there should be a visual separation between the header and content; otherwise, <see langword="false"/>.</value>
	internal bool HasHeaderSeparation {
		get => this.hasHeaderSeparation;
		private set => this.SetAndRaise(HasHeaderSeparationProperty, ref this.hasHeaderSeparation, value);
	}
	#endregion // Internal Properties

	#region Private Methods

	/// <summary>Gets the specified template part.</summary>
	private ContentPresenter? GetTemplateChild<T>(INameScope teNameScope, string partName) where T : Control {
		// A new template can replace the presenters. The old presenter for this part name is first
		// released: its child is removed from the logical tree and its handler is removed. Without
		// this, a reapplied template would leave duplicate logical children and stale
		// subscriptions behind.
		if (presenterDict.TryGetValue(partName, out var existingPresenter)) {
			if (existingPresenter.Child is {} existingChild)
				LogicalChildren.Remove(existingChild);
			existingPresenter.PropertyChanged -= PresenterPropertyChanged;
			presenterDict.Remove(partName);
		}
		// Find returns null when the template lacks this part. The part is then simply untracked,
		// and the method returns null.
		var presenter = teNameScope.Find<ContentPresenter>(partName);
		if (presenter is not null) {
			if (presenter.Child is {} child)
				LogicalChildren.Add(child);
			presenter.PropertyChanged += PresenterPropertyChanged;
			presenterDict[partName] = presenter;
		}
		return presenter;
	}

	private void PresenterPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs eventArgs) {
		// Only child swaps matter here. The presenter's current child is kept in the card's
		// logical children, so templated header, cover, thumbnail and footer content is found by
		// logical-tree lookups such as resources and data context.
		if (eventArgs.Property == ContentPresenter.ChildProperty) {
			if (eventArgs.OldValue is ILogical oldChild)
				LogicalChildren.Remove(oldChild);
			if (eventArgs.NewValue is ILogical newChild)
				LogicalChildren.Add(newChild);
		}
	}
	#endregion // Private Methods

	#region Public Properties

	/// <summary>Gets or sets the cover content.</summary>
	/// <value>The cover content.</value>
	[DependsOn(nameof(CoverTemplate))]
	public object? Cover {
		get => GetValue(CoverProperty);
		set => SetValue(CoverProperty, value);
	}
	/// <summary>Gets or sets the side on which the <see cref="Cover"/> is docked.</summary>
	/// <value>The dock side.</value>
	public Dock CoverDock {
		get => GetValue(CoverDockProperty);
		set => SetValue(CoverDockProperty, value);
	}
	/// <summary>Gets or sets the template used to display the <see cref="Cover"/>.</summary>
	/// <value>The data template.</value>
	public IDataTemplate? CoverTemplate {
		get => GetValue(CoverTemplateProperty);
		set => SetValue(CoverTemplateProperty, value);
	}
	/// <summary>Gets or sets the description.</summary>
	/// <value>The description text.</value>
	public string? Description {
		get => GetValue(DescriptionProperty);
		set => SetValue(DescriptionProperty, value);
	}
	/// <summary>Gets or sets the theme to use for the <see cref="Description"/>.</summary>
	/// <value>The control theme.</value>
	public ControlTheme? DescriptionTheme {
		get => GetValue(DescriptionThemeProperty);
		set => SetValue(DescriptionThemeProperty, value);
	}
	/// <summary>Gets or sets the footer content.</summary>
	/// <value>The footer content.</value>
	[DependsOn(nameof(FooterTemplate))]
	public object? Footer {
		get => GetValue(FooterProperty);
		set => SetValue(FooterProperty, value);
	}
	/// <summary>Gets or sets the background of the footer.</summary>
	/// <value>The brush.</value>
	public IBrush? FooterBackground {
		get => GetValue(FooterBackgroundProperty);
		set => SetValue(FooterBackgroundProperty, value);
	}
	/// <summary>Gets or sets the border brush of the footer.</summary>
	/// <value>The brush.</value>
	public IBrush? FooterBorderBrush {
		get => GetValue(FooterBorderBrushProperty);
		set => SetValue(FooterBorderBrushProperty, value);
	}
	/// <summary>Gets or sets the border thickness of the footer.</summary>
	/// <value>The thickness.</value>
	public Thickness FooterBorderThickness {
		get => GetValue(FooterBorderThicknessProperty);
		set => SetValue(FooterBorderThicknessProperty, value);
	}
	/// <summary>Gets or sets the foreground of the footer.</summary>
	/// <value>The brush.</value>
	public IBrush? FooterForeground {
		get => GetValue(FooterForegroundProperty);
		set => SetValue(FooterForegroundProperty, value);
	}
	/// <summary>Gets or sets the template used to display the <see cref="Footer"/>.</summary>
	/// <value>The data template.</value>
	public IDataTemplate? FooterTemplate {
		get => GetValue(FooterTemplateProperty);
		set => SetValue(FooterTemplateProperty, value);
	}
	/// <summary>Gets or sets the header content.</summary>
	/// <value>The header content.</value>
	[DependsOn(nameof(HeaderTemplate))]
	public object? Header {
		get => GetValue(HeaderProperty);
		set => SetValue(HeaderProperty, value);
	}
	/// <summary>Gets or sets the background of the header.</summary>
	/// <value>The brush.</value>
	public IBrush? HeaderBackground {
		get => GetValue(HeaderBackgroundProperty);
		set => SetValue(HeaderBackgroundProperty, value);
	}
	/// <summary>Gets or sets the border brush of the header.</summary>
	/// <value>The brush.</value>
	public IBrush? HeaderBorderBrush {
		get => GetValue(HeaderBorderBrushProperty);
		set => SetValue(HeaderBorderBrushProperty, value);
	}
	/// <summary>Gets or sets the border thickness of the header.</summary>
	/// <value>The thickness.</value>
	public Thickness HeaderBorderThickness {
		get => GetValue(HeaderBorderThicknessProperty);
		set => SetValue(HeaderBorderThicknessProperty, value);
	}
	/// <summary>Gets or sets the foreground of the header.</summary>
	/// <value>The brush.</value>
	public IBrush? HeaderForeground {
		get => GetValue(HeaderForegroundProperty);
		set => SetValue(HeaderForegroundProperty, value);
	}
	/// <summary>Gets or sets the template used to display the <see cref="Header"/>.</summary>
	/// <value>The data template.</value>
	public IDataTemplate? HeaderTemplate {
		get => GetValue(HeaderTemplateProperty);
		set => SetValue(HeaderTemplateProperty, value);
	}
	/// <summary>Gets or sets whether animation is enabled.</summary>
	/// <value><see langword="true"/> if animation is enabled; otherwise, <see langword="false"/>.</value>
	public bool IsAnimationEnabled {
		get => GetValue(IsAnimationEnabledProperty);
		set => SetValue(IsAnimationEnabledProperty, value);
	}
	/// <summary>Gets or sets whether the card can be clicked.</summary>
	/// <value><see langword="true"/> if the card can be clicked; otherwise, <see langword="false"/>.</value>
	public bool IsClickEnabled {
		get => GetValue(IsClickEnabledProperty);
		set => SetValue(IsClickEnabledProperty, value);
	}
	/// <summary>Gets or sets whether the cover is visible.</summary>
	/// <value><see langword="true"/> if visible, <see langword="false"/> if hidden, or <see langword="null"/> to determine it from the <see cref="Cover"/>.</value>
	public bool? IsCoverVisible {
		get => GetValue(IsCoverVisibleProperty);
		set => SetValue(IsCoverVisibleProperty, value);
	}
	/// <summary>Gets or sets whether the footer is visible.</summary>
	/// <value><see langword="true"/> if visible, <see langword="false"/> if hidden, or <see langword="null"/> to determine it from the <see cref="Footer"/>.</value>
	public bool? IsFooterVisible {
		get => GetValue(IsFooterVisibleProperty);
		set => SetValue(IsFooterVisibleProperty, value);
	}
	/// <summary>Gets or sets whether the header is visible.</summary>
	/// <value><see langword="true"/> if visible, <see langword="false"/> if hidden, or <see langword="null"/> to determine it from the header content.</value>
	public bool? IsHeaderVisible {
		get => GetValue(IsHeaderVisibleProperty);
		set => SetValue(IsHeaderVisibleProperty, value);
	}
	/// <summary>Gets or sets whether the shadow is enabled.</summary>
	/// <value><see langword="true"/> if the shadow is enabled; otherwise, <see langword="false"/>.</value>
	public bool IsShadowEnabled {
		get => GetValue(IsShadowEnabledProperty);
		set => SetValue(IsShadowEnabledProperty, value);
	}
	/// <summary>Gets or sets whether the thumbnail is visible.</summary>
	/// <value><see langword="true"/> if visible, <see langword="false"/> if hidden, or <see langword="null"/> to determine it from the <see cref="Thumbnail"/>.</value>
	public bool? IsThumbnailVisible {
		get => GetValue(IsThumbnailVisibleProperty);
		set => SetValue(IsThumbnailVisibleProperty, value);
	}
	/// <summary>Gets or sets the color of the shadow.</summary>
	/// <value>The color.</value>
	public Color ShadowColor {
		get => GetValue(ShadowColorProperty);
		set => SetValue(ShadowColorProperty, value);
	}
	/// <summary>Gets or sets the opacity of the shadow.</summary>
	/// <value>The opacity.</value>
	public double ShadowOpacity {
		get => GetValue(ShadowOpacityProperty);
		set => SetValue(ShadowOpacityProperty, value);
	}
	/// <summary>Gets or sets the thumbnail content.</summary>
	/// <value>The thumbnail content.</value>
	[DependsOn(nameof(ThumbnailTemplate))]
	public object? Thumbnail {
		get => GetValue(ThumbnailProperty);
		set => SetValue(ThumbnailProperty, value);
	}
	/// <summary>Gets or sets the template used to display the <see cref="Thumbnail"/>.</summary>
	/// <value>The data template.</value>
	public IDataTemplate? ThumbnailTemplate {
		get => GetValue(ThumbnailTemplateProperty);
		set => SetValue(ThumbnailTemplateProperty, value);
	}
	/// <summary>Gets or sets the theme to use for the <see cref="Thumbnail"/>.</summary>
	/// <value>The control theme.</value>
	public ControlTheme? ThumbnailTheme {
		get => GetValue(ThumbnailThemeProperty);
		set => SetValue(ThumbnailThemeProperty, value);
	}
	/// <summary>Gets or sets the title.</summary>
	/// <value>The title text.</value>
	public string? Title {
		get => GetValue(TitleProperty);
		set => SetValue(TitleProperty, value);
	}
	/// <summary>Gets or sets the theme to use for the <see cref="Title"/>.</summary>
	/// <value>The control theme.</value>
	public ControlTheme? TitleTheme {
		get => GetValue(TitleThemeProperty);
		set => SetValue(TitleThemeProperty, value);
	}
	#endregion // Public Properties
}
