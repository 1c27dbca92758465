using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Metadata;

using QuaneniaSoftware.Properties.Fundamentals;

using QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Input;

using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Represents a button-like control that is optimized for the settings flow in an application.
/// </summary>
[PseudoClasses(":wrapped")]
[DebuggerDisplay("SettingsCard; Header=[{" + nameof(Header) + "}]")]
[TemplatePart("PART_ActionIconPresenter", typeof(ContentPresenter))]
[TemplatePart("PART_ContentPresenter", typeof(ContentPresenter))]
[TemplatePart("PART_DescriptionPresenter", typeof(ContentPresenter))]
[TemplatePart("PART_HeaderPresenter", typeof(ContentPresenter))]
[TemplatePart("PART_HeaderIconPresenter", typeof(ContentPresenter))]
public class SettingsCard : Button {

	/// <summary>
	/// Identifies the <see cref="ActionIcon"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> ActionIconProperty = AvaloniaProperty.Register<SettingsCard, object?>(nameof(ActionIcon));

	/// <summary>
	/// Identifies the <see cref="ActionIconTemplate"/> property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> ActionIconTemplateProperty = AvaloniaProperty.Register<SettingsCard, IDataTemplate?>(nameof(ActionIconTemplate));

	/// <summary>
	/// Identifies the <see cref="Description"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> DescriptionProperty = AvaloniaProperty.Register<SettingsCard, object?>(nameof(Description));

	/// <summary>
	/// Identifies the <see cref="DescriptionTemplate"/> property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> DescriptionTemplateProperty = AvaloniaProperty.Register<SettingsCard, IDataTemplate?>(nameof(DescriptionTemplate));

	/// <summary>
	/// Identifies the <see cref="HasContent"/> property.
	/// </summary>
	public static readonly DirectProperty<SettingsCard, bool> HasContentProperty = AvaloniaProperty.RegisterDirect<SettingsCard, bool>(nameof(HasContent), control => control.HasContent);

	/// <summary>
	/// Identifies the <see cref="Header"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> HeaderProperty = AvaloniaProperty.Register<SettingsCard, object?>(nameof(Header));

	/// <summary>
	/// Identifies the <see cref="HeaderIcon"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> HeaderIconProperty = AvaloniaProperty.Register<SettingsCard, object?>(nameof(HeaderIcon));

	/// <summary>
	/// Identifies the <see cref="HeaderIconTemplate"/> property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> HeaderIconTemplateProperty = AvaloniaProperty.Register<SettingsCard, IDataTemplate?>(nameof(HeaderIconTemplate));

	/// <summary>
	/// Identifies the <see cref="HeaderTemplate"/> property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> HeaderTemplateProperty = AvaloniaProperty.Register<SettingsCard, IDataTemplate?>(nameof(HeaderTemplate));

	/// <summary>
	/// Identifies the <see cref="IsActionIconVisible"/> property.
	/// </summary>
	public static readonly StyledProperty<bool?> IsActionIconVisibleProperty = AvaloniaProperty.Register<SettingsCard, bool?>(
		nameof(IsActionIconVisible),
		coerce: CoerceIsActionIconVisible);

	/// <summary>
	/// Identifies the <see cref="IsClickEnabled"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsClickEnabledProperty = AvaloniaProperty.Register<SettingsCard, bool>(
		nameof(IsClickEnabled),
		defaultValue: false,
		coerce: CoerceIsClickEnabled);

	/// <summary>
	/// Identifies the <see cref="IsDescriptionVisible"/> property.
	/// </summary>
	public static readonly StyledProperty<bool?> IsDescriptionVisibleProperty = AvaloniaProperty.Register<SettingsCard, bool?>(
		nameof(IsDescriptionVisible),
		coerce: CoerceIsDescriptionVisible);

	/// <summary>
	/// Identifies the <see cref="IsHeaderIconVisible"/> property.
	/// </summary>
	public static readonly StyledProperty<bool?> IsHeaderIconVisibleProperty = AvaloniaProperty.Register<SettingsCard, bool?>(
		nameof(IsHeaderIconVisible),
		coerce: CoerceIsHeaderIconVisible);

	/// <summary>
	/// Identifies the <see cref="IsHeaderVisible"/> property.
	/// </summary>
	public static readonly StyledProperty<bool?> IsHeaderVisibleProperty = AvaloniaProperty.Register<SettingsCard, bool?>(
		nameof(IsHeaderVisible),
		coerce: CoerceIsHeaderVisible);

	/// <summary>
	/// Identifies the <see cref="IsWrapped"/> property.
	/// </summary>
	public static readonly StyledProperty<bool?> IsWrappedProperty = AvaloniaProperty.Register<SettingsCard, bool?>(
		nameof(IsWrapped),
		defaultBindingMode: BindingMode.TwoWay,
		coerce: CoerceIsWrapped);

	/// <summary>
	/// Identifies the <see cref="WrapThreshold"/> property.
	/// </summary>
	public static readonly StyledProperty<double> WrapThresholdProperty = AvaloniaProperty.Register<SettingsCard, double>(
		nameof(WrapThreshold),
		defaultValue: 470.0);

	/// <summary>
	/// Initializes static members of the <see cref="SettingsCard"/> type.
	/// </summary>
	static SettingsCard() {
		// Cards are not focusable by default, so a plain non-clickable card does not become a tab
		// stop.
		FocusableProperty.OverrideDefaultValue<SettingsCard>(false);

		ActionIconProperty.Changed.AddClassHandler<SettingsCard>(
			static (control, _) => control.CoerceValue(IsActionIconVisibleProperty));
		// Each handler below recoerces the derived property whose automatic value depends on the
		// property that changed.
		CommandProperty.Changed.AddClassHandler<SettingsCard>(
			static (control, _) => control.CoerceValue(IsClickEnabledProperty));
		ContentProperty.Changed.AddClassHandler<SettingsCard>(
			delegate (SettingsCard control, AvaloniaPropertyChangedEventArgs args) {
				// HasContent is a direct property kept in sync here, so the template can hide the
				// content area when Content is null.
				control.HasContent = (args.NewValue is not null);
			});
		DescriptionProperty.Changed.AddClassHandler<SettingsCard>(
			static (control, _) => control.CoerceValue(IsDescriptionVisibleProperty));
		HeaderIconProperty.Changed.AddClassHandler<SettingsCard>(
			static (control, _) => control.CoerceValue(IsHeaderIconVisibleProperty));
		HeaderProperty.Changed.AddClassHandler<SettingsCard>(
			static (control, _) => control.CoerceValue(IsHeaderVisibleProperty));
		// The ":wrapped" pseudo-class is driven only by changes to IsWrapped, including those that
		// come from coercion.
		IsWrappedProperty.Changed.AddClassHandler<SettingsCard>(
			static (control, _) => control.UpdatePseudoClasses());
		// A new threshold changes the automatic wrap decision, so it is recomputed immediately.
		WrapThresholdProperty.Changed.AddClassHandler<SettingsCard>(
			static (control, _) => control.CoerceValue(IsWrappedProperty));
	}

	private bool _hasContent;
	private readonly Dictionary<string, ContentPresenter> _trackedPresenters = [];

	/// <summary>
	/// Initializes a new instance of the <see cref="SettingsCard"/> class.
	/// </summary>
	public SettingsCard() {
		AssemblyInfo.Instance.ValidateLicense(this);

		// Initialize
		InitializeCore();
		// The ":wrapped" pseudo-class is set right away from the coerced value, because the
		// changed handler may not have fired during construction.
		UpdatePseudoClasses();
	}

	/// <summary>
	/// Initializes all core elements of the control.
	/// </summary>
	private void InitializeCore() {
		// The nullable visibility properties start out null, and this resolves them from the
		// initial property values instead of leaving them unset.
		CoerceValue(IsActionIconVisibleProperty);
		CoerceValue(IsClickEnabledProperty);
		CoerceValue(IsDescriptionVisibleProperty);
		CoerceValue(IsHeaderIconVisibleProperty);
		CoerceValue(IsHeaderVisibleProperty);
		CoerceValue(IsWrappedProperty);
	}

	/// <summary>
	/// Coerces <see cref="IsActionIconVisible"/>.
	/// </summary>
	/// <param name="baseValue">The value of the property before coercion.</param>
	/// <returns>The coerced property value.</returns>
	private static bool? CoerceIsActionIconVisible(AvaloniaObject _, bool? baseValue) {
		// A null base value means "automatic", and visibility then follows whether ActionIcon is
		// set. Only an explicit true or false overrides this.
		if (_ is SettingsCard control && baseValue is not bool)
			return IsSet(control.ActionIcon);

		return baseValue;
	}

	/// <summary>
	/// Coerces <see cref="IsClickEnabled"/>.
	/// </summary>
	/// <param name="baseValue">The value of the property before coercion.</param>
	/// <returns>The coerced property value.</returns>
	private static bool CoerceIsClickEnabled(AvaloniaObject _, bool baseValue) {
		// A non-null Command forces this to true whatever the base value is. Clearing the Command
		// brings back the base value, because the Command change handler recoerces this property.
		if (_ is SettingsCard control)
			// Always enable click when a command is set to maintain button-based expectations
			if (control.Command is not null)
				return true;

		return baseValue;
	}

	/// <summary>
	/// Coerces <see cref="IsDescriptionVisible"/>.
	/// </summary>
	/// <param name="baseValue">The value of the property before coercion.</param>
	/// <returns>The coerced property value.</returns>
	private static bool? CoerceIsDescriptionVisible(AvaloniaObject _, bool? baseValue) {
		if (_ is SettingsCard control && baseValue is not bool)
			return IsSet(control.Description);

		return baseValue;
	}

	/// <summary>
	/// Coerces <see cref="IsHeaderIconVisible"/>.
	/// </summary>
	/// <param name="baseValue">The value of the property before coercion.</param>
	/// <returns>The coerced property value.</returns>
	private static bool? CoerceIsHeaderIconVisible(AvaloniaObject _, bool? baseValue) {
		if (_ is SettingsCard control && baseValue is not bool)
			return IsSet(control.HeaderIcon);

		return baseValue;
	}

	/// <summary>
	/// Coerces <see cref="IsHeaderVisible"/>.
	/// </summary>
	/// <param name="baseValue">The value of the property before coercion.</param>
	/// <returns>The coerced property value.</returns>
	private static bool? CoerceIsHeaderVisible(AvaloniaObject _, bool? baseValue) {
		if (_ is SettingsCard control && baseValue is not bool)
			return IsSet(control.Header);

		return baseValue;
	}

	/// <summary>
	/// Coerces <see cref="IsWrapped"/>.
	/// </summary>
	/// <param name="baseValue">The value of the property before coercion.</param>
	/// <returns>The coerced property value.</returns>
	private static bool? CoerceIsWrapped(AvaloniaObject _, bool? baseValue) {
		// When IsWrapped has no local bool value it follows the current width, wrapping at or
		// below the threshold. For example, with the default threshold of 470, a width of 470
		// wraps and 471 does not. Before the first layout Bounds.Width is 0, so the card starts
		// out wrapped.
		if (_ is SettingsCard control && baseValue is not bool)
			return (control.Bounds.Width <= control.WrapThreshold);

		return baseValue;
	}

	/// <summary>
	/// Gets a value indicating whether the card has any content.
	/// </summary>
	internal bool HasContent {
		get => _hasContent;
		private set => SetAndRaise(HasContentProperty, ref _hasContent, value);
	}

	/// <summary>
	/// Determines whether a cached <see cref="ContentPresenter"/> instance for a named part should be updated.
	/// </summary>
	private void EvaluateTrackedPart(INameScope nameScope, string partName) {
		// Stop tracking existing part
		if (_trackedPresenters.TryGetValue(partName, out ContentPresenter? existing)) {
			// The presenter being dropped may still own a child that was added to this card's
			// logical tree. It is removed first so a stale logical child is not left behind when
			// the template changes.
			ILogical? logical = existing.Child;
			if (logical is not null)
				_ = LogicalChildren.Remove(logical);

			existing.PropertyChanged -= Part_PropertyChanged;
			_ = _trackedPresenters.Remove(partName);
		}

		// Start tracking new part
		ContentPresenter? control = nameScope.Find<ContentPresenter>(partName);
		if (control is not null) {
			ILogical? logical = control.Child;
			if (logical is not null)
				LogicalChildren.Add(logical);

			control.PropertyChanged += Part_PropertyChanged;
			// The presenter is kept by part name so the next template application can unhook its
			// handler and logical child before a replacement is tracked.
			_trackedPresenters[partName] = control;
		}
	}

	/// <summary>
	/// Gets a value that indicates whether a value is set, treating empty strings as unset unless allowed.
	/// </summary>
	private static bool IsSet(object? value, bool allowEmptyStrings = false) {
		// By default an empty string counts as unset, so a Header or Description of "" hides its
		// part in the same way null does.
		if (value is string str && !allowEmptyStrings)
			return !string.IsNullOrEmpty(str);

		return value is not null;
	}

	/// <summary>
	/// Handles when a tracked part instance sends a property change notification.
	/// </summary>
	private void Part_PropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs args) {
		// If a ContentPresenter's child changed then ensure simple LogicalChildren interface
		if (args.Property == ContentPresenter.ChildProperty) {
			// The presenter's child can be replaced after tracking has started. Keeping
			// LogicalChildren in step stops old children from lingering and lets new ones inherit
			// from the card.
			if (args.OldValue is ILogical oldLogical)
				_ = LogicalChildren.Remove(oldLogical);

			if (args.NewValue is ILogical newLogical)
				LogicalChildren.Add(newLogical);
		}
	}

	/// <summary>
	/// Updates the pseudo-class states of the control.
	/// </summary>
	private void UpdatePseudoClasses() {
		// A null value is treated as not wrapped, although coercion normally replaces null with a
		// computed bool.
		PseudoClasses.Set(":wrapped", IsWrapped ?? false);
	}

	/// <summary>
	/// Gets or sets a value for the ActionIcon property.
	/// </summary>
	[DependsOn(nameof(ActionIconTemplate))]
	public object? ActionIcon {
		get => GetValue(ActionIconProperty);
		set => SetValue(ActionIconProperty, value);
	}

	/// <summary>
	/// Gets or sets a value for the ActionIconTemplate property.
	/// </summary>
	public IDataTemplate? ActionIconTemplate {
		get => GetValue(ActionIconTemplateProperty);
		set => SetValue(ActionIconTemplateProperty, value);
	}

	/// <summary>
	/// Gets or sets a value for the Description property.
	/// </summary>
	[DependsOn(nameof(DescriptionTemplate))]
	public object? Description {
		get => GetValue(DescriptionProperty);
		set => SetValue(DescriptionProperty, value);
	}

	/// <summary>
	/// Gets or sets a value for the DescriptionTemplate property.
	/// </summary>
	public IDataTemplate? DescriptionTemplate {
		get => GetValue(DescriptionTemplateProperty);
		set => SetValue(DescriptionTemplateProperty, value);
	}

	/// <summary>
	/// Gets or sets a value for the Header property.
	/// </summary>
	[DependsOn(nameof(HeaderTemplate))]
	public object? Header {
		get => GetValue(HeaderProperty);
		set => SetValue(HeaderProperty, value);
	}

	/// <summary>
	/// Gets or sets a value for the HeaderIcon property.
	/// </summary>
	[DependsOn(nameof(HeaderIconTemplate))]
	public object? HeaderIcon {
		get => GetValue(HeaderIconProperty);
		set => SetValue(HeaderIconProperty, value);
	}

	/// <summary>
	/// Gets or sets a value for the HeaderIconTemplate property.
	/// </summary>
	public IDataTemplate? HeaderIconTemplate {
		get => GetValue(HeaderIconTemplateProperty);
		set => SetValue(HeaderIconTemplateProperty, value);
	}

	/// <summary>
	/// Gets or sets a value for the HeaderTemplate property.
	/// </summary>
	public IDataTemplate? HeaderTemplate {
		get => GetValue(HeaderTemplateProperty);
		set => SetValue(HeaderTemplateProperty, value);
	}

	/// <summary>
	/// Gets or sets a value for the IsActionIconVisible property.
	/// </summary>
	public bool? IsActionIconVisible {
		get => GetValue(IsActionIconVisibleProperty);
		set => SetValue(IsActionIconVisibleProperty, value);
	}

	/// <summary>
	/// Gets or sets a value for the IsClickEnabled property.
	/// </summary>
	public bool IsClickEnabled {
		get => GetValue(IsClickEnabledProperty);
		set => SetValue(IsClickEnabledProperty, value);
	}

	/// <summary>
	/// Gets or sets a value for the IsDescriptionVisible property.
	/// </summary>
	public bool? IsDescriptionVisible {
		get => GetValue(IsDescriptionVisibleProperty);
		set => SetValue(IsDescriptionVisibleProperty, value);
	}

	/// <summary>
	/// Gets or sets a value for the IsHeaderIconVisible property.
	/// </summary>
	public bool? IsHeaderIconVisible {
		get => GetValue(IsHeaderIconVisibleProperty);
		set => SetValue(IsHeaderIconVisibleProperty, value);
	}

	/// <summary>
	/// Gets or sets a value for the IsHeaderVisible property.
	/// </summary>
	public bool? IsHeaderVisible {
		get => GetValue(IsHeaderVisibleProperty);
		set => SetValue(IsHeaderVisibleProperty, value);
	}

	/// <summary>
	/// Gets or sets a value for the IsWrapped property.
	/// </summary>
	public bool? IsWrapped {
		get => GetValue(IsWrappedProperty);
		set => SetValue(IsWrappedProperty, value);
	}

	/// <inheritdoc />
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);

		// The template's presenters bind to these values, so they are recoerced here to reflect
		// the properties as they stand when the template is applied.
		CoerceValue(IsActionIconVisibleProperty);
		CoerceValue(IsClickEnabledProperty);
		CoerceValue(IsDescriptionVisibleProperty);
		CoerceValue(IsHeaderIconVisibleProperty);
		CoerceValue(IsHeaderVisibleProperty);
		CoerceValue(IsWrappedProperty);

		// PART_ContentPresenter is not tracked here, so only the header, header icon, description
		// and action icon children are added as logical children of the card.
		EvaluateTrackedPart(e.NameScope, "PART_ActionIconPresenter");
		EvaluateTrackedPart(e.NameScope, "PART_DescriptionPresenter");
		EvaluateTrackedPart(e.NameScope, "PART_HeaderPresenter");
		EvaluateTrackedPart(e.NameScope, "PART_HeaderIconPresenter");
	}

	/// <inheritdoc />
	protected override void OnClick() {
		// Clicks, and with them Command execution, only go through when clicking is enabled. This
		// is what makes a card with no command and IsClickEnabled false non-interactive.
		if (IsClickEnabled)
			base.OnClick();
	}

	/// <inheritdoc />
	protected override AutomationPeer OnCreateAutomationPeer() {
		return new SettingsCardAutomationPeer(this);
	}

	/// <inheritdoc />
	protected override void OnKeyDown(KeyEventArgs e) {
		// Keyboard activation is ignored unless the card itself has focus. Key events bubbling up
		// from a focused child inside Content therefore cannot trigger the card's click.
		if (IsFocused)
			base.OnKeyDown(e);
	}

	/// <inheritdoc />
	protected override void OnKeyUp(KeyEventArgs e) {
		if (IsFocused)
			base.OnKeyUp(e);
	}

	/// <inheritdoc />
	protected override void OnSizeChanged(SizeChangedEventArgs e) {
		base.OnSizeChanged(e);
		// The wrapped state depends on Bounds, so it is recoerced on every resize. A value
		// explicitly set to true or false is kept as is and no longer tracks the width.
		CoerceValue(IsWrappedProperty);
	}

	/// <summary>
	/// Gets or sets a value for the WrapThreshold property.
	/// </summary>
	public double WrapThreshold {
		get => GetValue(WrapThresholdProperty);
		set => SetValue(WrapThresholdProperty, value);
	}
}
