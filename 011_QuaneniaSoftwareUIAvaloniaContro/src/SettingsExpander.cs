using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Metadata;
using QuaneniaSoftware.Properties.Fundamentals;
using QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Themes;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Defines an expandable card for a .NET Avalonia application.
/// </summary>
[TemplatePart("PART_HeaderPresenter", typeof(ContentPresenter))]
[TemplatePart("PART_ContentPresenter", typeof(ContentPresenter))]
[PseudoClasses(":wrapped")]
[PseudoClasses(":expanded")]
[TemplatePart("PART_HeaderIconPresenter", typeof(ContentPresenter))]
[TemplatePart("PART_DescriptionPresenter", typeof(ContentPresenter))]
[TemplatePart("PART_ExpanderIconPresenter", typeof(ContentPresenter))]
[TemplatePart("PART_ItemsFooterPresenter", typeof(ContentPresenter))]
[TemplatePart("PART_ItemsPresenter", typeof(ItemsPresenter))]
[TemplatePart("PART_ItemsHeaderPresenter", typeof(ContentPresenter))]
[DebuggerDisplay("SettingsExpander; Header=[{Header}]")]
public class SettingsExpander : ItemsControl
{
	/// <summary>
	/// Identifies the <see cref="CanRotateExpanderIcon"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> CanRotateExpanderIconProperty =
		AvaloniaProperty.Register<SettingsExpander, bool>(nameof(CanRotateExpanderIcon), defaultValue: true);

	/// <summary>
	/// Identifies the <see cref="CanToggleExpansion"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> CanToggleExpansionProperty =
		AvaloniaProperty.Register<SettingsExpander, bool>(nameof(CanToggleExpansion), defaultValue: true);

	/// <summary>
	/// Identifies the <see cref="Content"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> ContentProperty =
		AvaloniaProperty.Register<SettingsExpander, object?>(nameof(Content));
	
	/// <summary>
	/// Identifies the <see cref="ContentTemplate"/> property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> ContentTemplateProperty =
		AvaloniaProperty.Register<SettingsExpander, IDataTemplate?>(nameof(ContentTemplate));
	
	/// <summary>
	/// Identifies the <see cref="Description"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> DescriptionProperty =
		AvaloniaProperty.Register<SettingsExpander, object?>(nameof(Description));
	
	/// <summary>
	/// Identifies the <see cref="DescriptionTemplate"/> property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> DescriptionTemplateProperty =
		AvaloniaProperty.Register<SettingsExpander, IDataTemplate?>(nameof(DescriptionTemplate));
	
	/// <summary>
	/// Identifies the <see cref="ExpanderIcon"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> ExpanderIconProperty =
		AvaloniaProperty.Register<SettingsExpander, object?>(nameof(ExpanderIcon));
	
	/// <summary>
	/// Identifies the <see cref="ExpanderIconTemplate"/> property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> ExpanderIconTemplateProperty =
		AvaloniaProperty.Register<SettingsExpander, IDataTemplate?>(nameof(ExpanderIconTemplate));
	
	/// <summary>
	/// Identifies the <see cref="HasContent"/> property.
	/// </summary>
	public static readonly DirectProperty<SettingsExpander, bool> HasContentProperty =
		AvaloniaProperty.RegisterDirect<SettingsExpander, bool>(nameof(HasContent), x => x.HasContent);

	/// <summary>
	/// Identifies the <see cref="Header"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> HeaderProperty =
		AvaloniaProperty.Register<SettingsExpander, object?>(nameof(Header));
	
	/// <summary>
	/// Identifies the <see cref="HeaderIcon"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> HeaderIconProperty =
		AvaloniaProperty.Register<SettingsExpander, object?>(nameof(HeaderIcon));
	
	/// <summary>
	/// Identifies the <see cref="HeaderIconTemplate"/> property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> HeaderIconTemplateProperty =
		AvaloniaProperty.Register<SettingsExpander, IDataTemplate?>(nameof(HeaderIconTemplate));
	
	/// <summary>
	/// Identifies the <see cref="HeaderTemplate"/> property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> HeaderTemplateProperty =
		AvaloniaProperty.Register<SettingsExpander, IDataTemplate?>(nameof(HeaderTemplate));
	
	/// <summary>
	/// Identifies the <see cref="HorizontalContentAlignment"/> property.
	/// </summary>
	public static readonly StyledProperty<HorizontalAlignment> HorizontalContentAlignmentProperty =
		AvaloniaProperty.Register<SettingsExpander, HorizontalAlignment>(nameof(HorizontalContentAlignment), HorizontalAlignment.Stretch);

	/// <summary>
	/// Identifies the <see cref="IsAnimationEnabled"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsAnimationEnabledProperty =
		ThemeProperties.IsAnimationEnabledProperty.AddOwner<SettingsExpander>();
	
	/// <summary>
	/// Identifies the <see cref="IsDescriptionVisible"/> property.
	/// </summary>
	public static readonly StyledProperty<bool?> IsDescriptionVisibleProperty =
		AvaloniaProperty.Register<SettingsExpander, bool?>(
			nameof(IsDescriptionVisible),
			coerce: (b, v) => (b is SettingsExpander control && v is null) ? HasValue(control.Description) : v);

	/// <summary>
	/// Identifies the <see cref="IsExpanded"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsExpandedProperty =
		AvaloniaProperty.Register<SettingsExpander, bool>(nameof(IsExpanded), defaultValue: false, defaultBindingMode: BindingMode.TwoWay);
	
	/// <summary>
	/// Identifies the <see cref="IsExpanderIconVisible"/> property.
	/// </summary>
	public static readonly StyledProperty<bool?> IsExpanderIconVisibleProperty =
		AvaloniaProperty.Register<SettingsExpander, bool?>(
			nameof(IsExpanderIconVisible),
			coerce: (b, v) => (b is SettingsExpander control && v is null) ? HasValue(control.ExpanderIcon) : v);
	
	/// <summary>
	/// Identifies the <see cref="IsHeaderIconVisible"/> property.
	/// </summary>
	public static readonly StyledProperty<bool?> IsHeaderIconVisibleProperty =
		AvaloniaProperty.Register<SettingsExpander, bool?>(
			nameof(IsHeaderIconVisible),
			coerce: (b, v) => (b is SettingsExpander control && v is null) ? HasValue(control.HeaderIcon) : v);
	
	/// <summary>
	/// Identifies the <see cref="IsHeaderVisible"/> property.
	/// </summary>
	public static readonly StyledProperty<bool?> IsHeaderVisibleProperty =
		AvaloniaProperty.Register<SettingsExpander, bool?>(
			nameof(IsHeaderVisible),
			coerce: (b, v) => (b is SettingsExpander control && v is null) ? HasValue(control.Header) : v);

	/// <summary>
	/// Identifies the <see cref="IsItemsFooterVisible"/> property.
	/// </summary>
	public static readonly StyledProperty<bool?> IsItemsFooterVisibleProperty =
		AvaloniaProperty.Register<SettingsExpander, bool?>(
			nameof(IsItemsFooterVisible),
			coerce: (b, v) => (b is SettingsExpander control && v is null) ? HasValue(control.ItemsFooter) : v);
	
	/// <summary>
	/// Identifies the <see cref="IsItemsHeaderVisible"/> property.
	/// </summary>
	public static readonly StyledProperty<bool?> IsItemsHeaderVisibleProperty =
		AvaloniaProperty.Register<SettingsExpander, bool?>(
			nameof(IsItemsHeaderVisible),
			coerce: (b, v) => (b is SettingsExpander control && v is null) ? HasValue(control.ItemsHeader) : v);

	/// <summary>
	/// Identifies the <see cref="IsWrapped"/> property.
	/// </summary>
	public static readonly StyledProperty<bool?> IsWrappedProperty =
		AvaloniaProperty.Register<SettingsExpander, bool?>(
			nameof(IsWrapped),
			coerce: (b, v) => (b is SettingsExpander control && v is null) ? control.Bounds.Width <= control.WrapThreshold : v,
			defaultBindingMode: BindingMode.TwoWay);

	/// <summary>
	/// Identifies the ItemsFooter property.
	/// </summary>
	public static readonly StyledProperty<object?> ItemsFooterProperty =
		AvaloniaProperty.Register<SettingsExpander, object?>(nameof(ItemsFooter));
	
	/// <summary>
	/// Identifies the ItemsFooterTemplate property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> ItemsFooterTemplateProperty =
		AvaloniaProperty.Register<SettingsExpander, IDataTemplate?>(nameof(ItemsFooterTemplate));
	
	/// <summary>
	/// Identifies the ItemsHeader property.
	/// </summary>
	public static readonly StyledProperty<object?> ItemsHeaderProperty =
		AvaloniaProperty.Register<SettingsExpander, object?>(nameof(ItemsHeader));
	
	/// <summary>
	/// Identifies the ItemsHeaderTemplate property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> ItemsHeaderTemplateProperty =
		AvaloniaProperty.Register<SettingsExpander, IDataTemplate?>(nameof(ItemsHeaderTemplate));

	/// <summary>
	/// Identifies the <see cref="VerticalContentAlignment"/> property.
	/// </summary>
	public static readonly StyledProperty<VerticalAlignment> VerticalContentAlignmentProperty =
		AvaloniaProperty.Register<SettingsExpander, VerticalAlignment>(nameof(VerticalContentAlignment), VerticalAlignment.Stretch);

	/// <summary>
	/// Identifies the <see cref="WrapThreshold"/> property.
	/// </summary>
	public static readonly StyledProperty<double> WrapThresholdProperty =
		AvaloniaProperty.Register<SettingsExpander, double>(nameof(WrapThreshold), 470);

	/// <summary>
	/// Initializes static members of the <see cref="SettingsExpander"/> class.
	/// </summary>
	static SettingsExpander()
	{
		// Any non-null Content counts as content here, including an empty string. This differs
		// from HasValue, which treats "" as no value for the visibility flags.
		ContentProperty.Changed.AddClassHandler<SettingsExpander>((control, args) => control.HasContent = (args.NewValue is not null));
		// Each of these handlers re-runs coercion on the matching visibility flag when its content
		// changes. A flag left at null then follows the content, for example Header = "" gives
		// false and Header = "Title" gives true. A flag set explicitly to true or false is
		// returned unchanged by the coerce callback, so it ignores content changes.
		DescriptionProperty.Changed.AddClassHandler<SettingsExpander>((control, _) => control.CoerceValue(IsDescriptionVisibleProperty));
		ExpanderIconProperty.Changed.AddClassHandler<SettingsExpander>((control, _) => control.CoerceValue(IsExpanderIconVisibleProperty));
		HeaderIconProperty.Changed.AddClassHandler<SettingsExpander>((control, _) => control.CoerceValue(IsHeaderIconVisibleProperty));
		HeaderProperty.Changed.AddClassHandler<SettingsExpander>((control, _) => control.CoerceValue(IsHeaderVisibleProperty));
		ItemsFooterProperty.Changed.AddClassHandler<SettingsExpander>((control, _) => control.CoerceValue(IsItemsFooterVisibleProperty));
		ItemsHeaderProperty.Changed.AddClassHandler<SettingsExpander>((control, _) => control.CoerceValue(IsItemsHeaderVisibleProperty));
		// IsExpanded and IsWrapped are mirrored into pseudo-classes, which the theme uses to style
		// each state. These handlers keep the pseudo-classes in step whenever either value
		// changes, whether the change comes from a binding, a style or code.
		IsExpandedProperty.Changed.AddClassHandler<SettingsExpander>((control, _) => control.UpdatePseudoClasses());
		IsWrappedProperty.Changed.AddClassHandler<SettingsExpander>((control, _) => control.UpdatePseudoClasses());
		// Changing the threshold must re-evaluate wrapping against the current width. For example,
		// a control 500 wide becomes wrapped when WrapThreshold goes from 470 to 500, because the
		// comparison is <=.
		WrapThresholdProperty.Changed.AddClassHandler<SettingsExpander>((control, _) => control.CoerceValue(IsWrappedProperty));
	}

	private readonly Dictionary<string, ContentPresenter> _contentPresenters = new Dictionary<string, ContentPresenter>();
	private bool _hasContent;

	/// <summary>
	/// Initializes a new instance of the <see cref="SettingsExpander"/> class.
	/// </summary>
	public SettingsExpander()
	{
		// Runs before the visibility flags are set up, so the license check sees the control
		// before any template or content exists.
		AssemblyInfo.Instance.ValidateLicense(this);
		// Coerces every nullable visibility flag once at construction, so the flags hold concrete
		// values before any content is set. With all content null, each area flag becomes false.
		// IsWrapped becomes true because Bounds.Width is still 0, and 0 <= 470 with the default
		// threshold.
		SetVisibilityFlags();
		// Brings the pseudo-classes in line with the coerced IsWrapped straight away. A new
		// control therefore starts with :wrapped set and without :expanded.
		UpdatePseudoClasses();
	}

	/// <summary>
	/// Sets the initial visibility flags.
	/// </summary>
	private void SetVisibilityFlags()
	{
		CoerceValue(IsDescriptionVisibleProperty);
		CoerceValue(IsExpanderIconVisibleProperty);
		CoerceValue(IsHeaderIconVisibleProperty);
		CoerceValue(IsHeaderVisibleProperty);
		CoerceValue(IsItemsFooterVisibleProperty);
		CoerceValue(IsItemsHeaderVisibleProperty);
		CoerceValue(IsWrappedProperty);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the expander icon is rotated to reflect the expanded state.
	/// </summary>
	public bool CanRotateExpanderIcon
	{
		get => GetValue(CanRotateExpanderIconProperty);
		set => SetValue(CanRotateExpanderIconProperty, value);
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether the expander can expand or contract the wrapped <see cref="SettingsCard"/> instances.
	/// </summary>
	/// <remarks>
	/// When <see langword="false"/>, the wrapped collection is expanded always regardless of the value of
	/// <see cref="IsExpanded"/>.  The primary usage is to determine whether the control is expanded or contracted by
	/// some logic external to this control.
	/// </remarks>
	public bool CanToggleExpansion
	{
		get => GetValue(CanToggleExpansionProperty);
		set => SetValue(CanToggleExpansionProperty, value);
	}

	/// <summary>
	/// Unprepares the specified container for use as an item.
	/// </summary>
	/// <param name="container">The container element used for the item.</param>
	protected override void ClearContainerForItemOverride(Control container)
	{
		// Removes the three values that PrepareContainerForItemOverride bound on the card. A card
		// that is recycled or removed then no longer follows this expander's threshold, brush or
		// item theme.
		if (container is SettingsCard settingsCard)
		{
			settingsCard.ClearValue(SettingsCard.WrapThresholdProperty);
			settingsCard.ClearValue(TemplatedControl.BorderBrushProperty);
			settingsCard.ClearValue(ThemeProperty);
		}

		base.ClearContainerForItemOverride(container);
	}

	/// <summary>
	/// Gets or sets the content to display in the content area.
	/// </summary>
	[DependsOn(nameof(ContentTemplate))]
	public object? Content
	{
		get => GetValue(ContentProperty);
		set => SetValue(ContentProperty, value);
	}

	/// <summary>
	/// Gets or sets the template to use to display the <see cref="Content"/> value.
	/// </summary>
	public IDataTemplate? ContentTemplate
	{
		get => GetValue(ContentTemplateProperty);
		set => SetValue(ContentTemplateProperty, value);
	}

	/// <summary>
	/// Creates the container used to wrap the specified item to be displayed.
	/// </summary>
	/// <param name="item">An item or null if recycleKey is not null.</param>
	/// <param name="index">The index of the item or -1 if recyleKey is not null.</param>
	/// <param name="recycleKey">
	/// A recycle key obtained by calling <see cref="NeedsContainerOverride"/> or <see langword="null"/> if a
	/// recycle key was not requested.
	/// </param>
	/// <returns>A control that wraps the specified item element.</returns>
	protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey) => new SettingsCard();

	/// <summary>
	/// Gets or sets the content to display in the description area.
	/// </summary>
	/// <remarks>
	/// The description area is displayed between the <see cref="Header"/> and the <see cref="Content"/>.
	/// </remarks>
	[DependsOn(nameof(DescriptionTemplate))]
	public object? Description
	{
		get => GetValue(DescriptionProperty);
		set => SetValue(DescriptionProperty, value);
	}

	/// <summary>
	/// Gets or sets the template to use to display the <see cref="Description"/> value.
	/// </summary>
	public IDataTemplate? DescriptionTemplate
	{
		get => GetValue(DescriptionTemplateProperty);
		set => SetValue(DescriptionTemplateProperty, value);
	}
	
	/// <summary>
	/// Gets or sets the content to display in the expander icon area.
	/// </summary>
	[DependsOn(nameof(ExpanderIconTemplate))]
	public object? ExpanderIcon
	{
		get => GetValue(ExpanderIconProperty);
		set => SetValue(ExpanderIconProperty, value);
	}

	/// <summary>
	/// Gets or sets the template to use to display the <see cref="ExpanderIcon"/> value.
	/// </summary>
	public IDataTemplate? ExpanderIconTemplate
	{
		get => GetValue(ExpanderIconTemplateProperty);
		set => SetValue(ExpanderIconTemplateProperty, value);
	}

	/// <summary>
	/// Gets a value indicating whether there is <see cref="Content"/>.
	/// </summary>
	internal bool HasContent
	{
		get => _hasContent;
		private set => SetAndRaise(HasContentProperty, ref _hasContent, value);
	}

	/// <summary>
	/// Gets or sets the content to display the header area.
	/// </summary>
	[DependsOn(nameof(HeaderTemplate))]
	public object? Header
	{
		get => GetValue(HeaderProperty);
		set => SetValue(HeaderProperty, value);
	}

	/// <summary>
	/// Gets or sets the content to display in the header icon area.
	/// </summary>
	[DependsOn(nameof(HeaderIconTemplate))]
	public object? HeaderIcon
	{
		get => GetValue(HeaderIconProperty);
		set => SetValue(HeaderIconProperty, value);
	}
	
	/// <summary>
	/// Gets or sets the template to use to display the <see cref="HeaderIcon"/> value.
	/// </summary>
	public IDataTemplate? HeaderIconTemplate
	{
		get => GetValue(HeaderIconTemplateProperty);
		set => SetValue(HeaderIconTemplateProperty, value);
	}
	
	/// <summary>
	/// Gets or sets the template to use to display the <see cref="Header"/> value.
	/// </summary>
	public IDataTemplate? HeaderTemplate
	{
		get => GetValue(HeaderTemplateProperty);
		set => SetValue(HeaderTemplateProperty, value);
	}

	/// <summary>
	/// Gets or sets the horizontal alignment of the content area.
	/// </summary>
	public HorizontalAlignment HorizontalContentAlignment
	{
		get => GetValue(HorizontalContentAlignmentProperty);
		set => SetValue(HorizontalContentAlignmentProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether animation is enabled for this <see cref="SettingsExpander"/>.
	/// </summary>
	public bool IsAnimationEnabled
	{
		get => GetValue(IsAnimationEnabledProperty);
		set => SetValue(IsAnimationEnabledProperty, value);
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether the <see cref="Description"/> area is visible.
	/// </summary>
	public bool? IsDescriptionVisible
	{
		get => GetValue(IsDescriptionVisibleProperty);
		set => SetValue(IsDescriptionVisibleProperty, value);
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether the content is expanded.
	/// </summary>
	public bool IsExpanded
	{
		get => GetValue(IsExpandedProperty);
		set => SetValue(IsExpandedProperty, value);
	}

	/// <summary>
	/// Gets a value indicating whether the <see cref="ExpanderIcon"/> area is visible.
	/// </summary>
	public bool? IsExpanderIconVisible
	{
		get => GetValue(IsExpanderIconVisibleProperty);
		set => SetValue(IsExpanderIconVisibleProperty, value);
	}

	/// <summary>
	/// Gets a value indicating whether the <see cref="HeaderIcon"/> area is visible.
	/// </summary>
	public bool? IsHeaderIconVisible
	{
		get => GetValue(IsHeaderIconVisibleProperty);
		set => SetValue(IsHeaderIconVisibleProperty, value);
	}

	/// <summary>
	/// Gets a value indicating whether the <see cref="Header"/> area is visible.
	/// </summary>
	public bool? IsHeaderVisible
	{
		get => GetValue(IsHeaderVisibleProperty);
		set => SetValue(IsHeaderVisibleProperty, value);
	}
	
	/// <summary>
	/// Gets a value indicating whether the <see cref="ItemsFooter"/> area is visible.
	/// </summary>
	public bool? IsItemsFooterVisible
	{
		get => GetValue(IsItemsFooterVisibleProperty);
		set => SetValue(IsItemsFooterVisibleProperty, value);
	}

	/// <summary>
	/// Gets a value indicating whether the <see cref="ItemsHeader"/> area is visible.
	/// </summary>
	public bool? IsItemsHeaderVisible
	{
		get => GetValue(IsItemsHeaderVisibleProperty);
		set => SetValue(IsItemsHeaderVisibleProperty, value);
	}

	/// <summary>
	/// Gets a value indicating whether the <see cref="SettingsExpander"/> is wrapped.
	/// </summary>
	/// <remarks>
	/// A <see cref="SettingsExpander"/> is wrapped when its width is less than or equal to the <see cref="WrapThreshold"/> value.
	/// </remarks>
	public bool? IsWrapped
	{
		get => GetValue(IsWrappedProperty);
		set => SetValue(IsWrappedProperty, value);
	}
	
	/// <summary>
	/// Gets or sets the content to display in the items footer area.
	/// </summary>
	[DependsOn(nameof(ItemsFooterTemplate))]
	public object? ItemsFooter
	{
		get => GetValue(ItemsFooterProperty);
		set => SetValue(ItemsFooterProperty, value);
	}
	
	/// <summary>
	/// Gets or sets the template to use to display the <see cref="ItemsFooter"/> value.
	/// </summary>
	public IDataTemplate? ItemsFooterTemplate
	{
		get => GetValue(ItemsFooterTemplateProperty);
		set => SetValue(ItemsFooterTemplateProperty, value);
	}

	/// <summary>
	/// Gets or sets the content to display in the items header area.
	/// </summary>
	[DependsOn(nameof(ItemsHeaderTemplate))]
	public object? ItemsHeader
	{
		get => GetValue(ItemsHeaderProperty);
		set => SetValue(ItemsHeaderProperty, value);
	}

	/// <summary>
	/// Gets or sets the template to use to display the <see cref="ItemsHeader"/> value.
	/// </summary>
	public IDataTemplate? ItemsHeaderTemplate
	{
		get => GetValue(ItemsHeaderTemplateProperty);
		set => SetValue(ItemsHeaderTemplateProperty, value);
	}

	/// <summary>
	/// Checks whether the specified object is its own container.
	/// </summary>
	/// <param name="item">The object that is the data context.</param>
	/// <param name="index">The index of the item to be checked.</param>
	/// <param name="recycleKey">
	/// When the method returns, an object which can be used for containers to be marked as "recyclable".
	/// </param>
	/// <returns>
	/// <see langword="true"/> if the item is its own container; otherwise <see langword="false"/>.
	/// </returns>
	protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey) =>
		NeedsContainer<SettingsCard>(item, out recycleKey);

	/// <summary>
	/// When overridden in a derived class, is invoked whenever application code or internal processes (such as a
	/// rebuilding layout pass) call <see cref="TemplatedControl.ApplyTemplate()"/>. In simplest terms, this means the method is called just before a UI
	/// element displays in an application.
	/// </summary>
	/// <param name="e">Event data for the event.</param>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
	{
		base.OnApplyTemplate(e);
		
		// Coercion runs again after a template is applied, so the parts of the new template start
		// from the flags' current values.
		SetVisibilityFlags();

		// Every presenter part is registered again on each template application. A part that the
		// new template lacks is only unregistered, and nothing replaces it.
		SetContentPresenter(e.NameScope, "PART_ContentPresenter");
		SetContentPresenter(e.NameScope, "PART_DescriptionPresenter");
		SetContentPresenter(e.NameScope, "PART_ExpanderIconPresenter");
		SetContentPresenter(e.NameScope, "PART_HeaderPresenter");
		SetContentPresenter(e.NameScope, "PART_HeaderIconPresenter");
		SetContentPresenter(e.NameScope, "PART_ItemsFooterPresenter");
		SetContentPresenter(e.NameScope, "PART_ItemsHeaderPresenter");
	}

	/// <summary>
	/// Returns class-specific <see cref="AutomationPeer"/> implementations for the Avalonia automation infrastructure.
	/// </summary>
	/// <returns>The class-specific <see cref="AutomationPeer"/> subclass to return.</returns>
	[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "AvaloniaUI design")]
	protected override AutomationPeer OnCreateAutomationPeer() => new SettingsExpanderAutomationPeer(this);

	/// <summary>
	/// Invoked when the size of the control changes.
	/// </summary>
	/// <param name="e">A <see cref="SizeChangedEventArgs"/> that contains the event data.</param>
	protected override void OnSizeChanged(SizeChangedEventArgs e)
	{
		base.OnSizeChanged(e);
		// Width changes re-evaluate wrapping when IsWrapped is null. The coerce rule is
		// Bounds.Width <= WrapThreshold, so with the default 470 a width of 470 wraps and a width
		// of 471 does not. An explicit true or false is kept as set.
		CoerceValue(IsWrappedProperty);
	}
	
	/// <summary>
	/// Prepares the specified element to display the specified item.
	/// </summary>
	/// <param name="container">Element used to display the specified item.</param>
	/// <param name="item">The item to display.</param>
	/// <param name="index">The index of the item to prepare.</param>
	protected override void PrepareContainerForItemOverride(Control container, object? item, int index)
	{
		if (container is SettingsCard control)
		{
			// One-way bindings, so a nested card's threshold, border brush and theme follow this
			// expander and are never written back to it. The card's Theme is taken from
			// ItemContainerTheme.
			control.BindToProperty(SettingsCard.WrapThresholdProperty, this, WrapThresholdProperty, BindingMode.OneWay);
			control.BindToProperty(TemplatedControl.BorderBrushProperty, this, TemplatedControl.BorderBrushProperty, BindingMode.OneWay);
			control.BindToProperty(ThemeProperty, this, ItemContainerThemeProperty, BindingMode.OneWay);
		}

		// The base call comes after the bindings are set up.
		base.PrepareContainerForItemOverride(container, item, index);
	}

	/// <summary>
	/// Gets or sets the vertical alignment of the content area.
	/// </summary>
	public VerticalAlignment VerticalContentAlignment
	{
		get => GetValue(VerticalContentAlignmentProperty);
		set => SetValue(VerticalContentAlignmentProperty, value);
	}
	
	/// <summary>
	/// Gets or sets the value of the <see cref="IsWrapped"/> to use to determine if the control has exceeded
	/// an acceptable width.
	/// </summary>
	public double WrapThreshold
	{
		get => GetValue(WrapThresholdProperty);
		set => SetValue(WrapThresholdProperty, value);
	}
	
	/// <summary>
	/// Gets whether the specified value is not <see langword="null"/>.
	/// </summary>
	/// <param name="value">The value to check.</param>
	/// <param name="treatEmptyStringsAsValue">Indicates whether empty strings will be treated as a value.</param>
	private static bool HasValue(object? value, bool treatEmptyStringsAsValue = false) =>
		value switch
		{
			string s => treatEmptyStringsAsValue || !string.IsNullOrEmpty(s),
			{ } => true,
			_ => false
		};

	/// <summary>
	/// Sets the specified content presenter.
	/// </summary>
	/// <param name="nameScope">The <see cref="INameScope"/> that contains the controls in the control template.</param>
	/// <param name="name">The name of the content presenter part.</param>
	private void SetContentPresenter(INameScope nameScope, string name)
	{
		// Before a presenter is replaced, its child is taken out of the logical children and its
		// handler is detached. Without this, re-templating would leave stale logical children and
		// handlers tied to presenters that are no longer shown.
		if (_contentPresenters.TryGetValue(name, out var oldContentPresenter))
		{
			if (oldContentPresenter.Child is ILogical childLogical)
				LogicalChildren.Remove(childLogical);
			
			oldContentPresenter.PropertyChanged -= ContentPresenter_OnPropertyChanged;
			_contentPresenters.Remove(name);
		}

		// Parts are optional. If the template has no part by this name, the dictionary holds no
		// entry for it afterwards.
		if (nameScope.Find<ContentPresenter>(name) is {} contentPresenter)
		{
			// The presenter's current child is added now, because the PropertyChanged handler only
			// sees later Child changes.
			if (contentPresenter.Child is ILogical childLogical)
				LogicalChildren.Add(childLogical);

			contentPresenter.PropertyChanged += ContentPresenter_OnPropertyChanged;
			_contentPresenters[name] = contentPresenter;
		}
	}
	
	/// <summary>
	/// Handles the PropertyChanged event of a <see cref="ContentPresenter"/> within the control template.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="args">The <see cref="AvaloniaPropertyChangedEventArgs"/> that contains the event data.</param>
	private void ContentPresenter_OnPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs args)
	{
		// Only Child changes matter here. The old child leaves the logical children and the new
		// one joins them, so the displayed child takes part in this control's logical tree for
		// resource and style lookup. A null on either side is skipped.
		if (args.Property == ContentPresenter.ChildProperty)
		{
			if (args.OldValue is ILogical childLogical)
				LogicalChildren.Remove(childLogical);
				
			if (args.NewValue is ILogical newChildLogical)
				LogicalChildren.Add(newChildLogical);
		}
	}
	
	/// <summary>
	/// Updates the data context and state of the pseudo-classes.
	/// </summary>
	private void UpdatePseudoClasses()
	{
		// IsExpanded is used exactly as stored. CanToggleExpansion is not taken into account when
		// the pseudo-class is set.
		PseudoClasses.Set(":expanded", IsExpanded);
		// A null IsWrapped counts as not wrapped.
		PseudoClasses.Set(":wrapped", IsWrapped ?? false);
	}
} // Class
