using System;
using System.Collections.Generic;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.LogicalTree;
using QuaneniaSoftware.Properties.Bars;

using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a tooltip that is extended to contain a footer to display additional information about a UI element.
/// </summary>
[System.ComponentModel.ToolboxItem(false)]
public class ScreenTip : ToolTip {

	private bool hasContent;
	private bool hasHeader;
	private bool hasFooter;
	private readonly bool isImplicitlyCreated;

	/////////////////////
	/// Static members //
	/////////////////////
	/// <summary>
	/// Identifies the <see cref="ComplexContentWidth"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<double> ComplexContentWidthProperty =
		AvaloniaProperty.Register<ScreenTip, double>(
			nameof(ComplexContentWidth),
			defaultBindingMode: BindingMode.OneWay,
			defaultValue: 220d);

	/// <summary>
	/// Identifies the <see cref="Footer"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<object?> FooterProperty =
		AvaloniaProperty.Register<ScreenTip, object?>(
			nameof(Footer),
			defaultBindingMode: BindingMode.OneWay);

	/// <summary>
	/// Identifies the <see cref="FooterTemplate"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> FooterTemplateProperty =
		AvaloniaProperty.Register<ScreenTip, IDataTemplate?>(
			nameof(FooterTemplate),
			defaultBindingMode: BindingMode.OneWay);

	/// <summary>
	/// Identifies the <see cref="HasContent"/> dependency property.
	/// </summary>
	public static readonly DirectProperty<ScreenTip, bool> HasContentProperty =
		AvaloniaProperty.RegisterDirect<ScreenTip, bool>(
			nameof(HasContent),
			x => x.HasContent);

	/// <summary>
	/// Identifies the <see cref="HasFooter"/> dependency property.
	/// </summary>
	public static readonly DirectProperty<ScreenTip, bool> HasFooterProperty =
		AvaloniaProperty.RegisterDirect<ScreenTip, bool>(
			nameof(HasFooter),
			x => x.HasFooter);

	/// <summary>
	/// Identifies the <see cref="HasHeader"/> dependency property.
	/// </summary>
	public static readonly DirectProperty<ScreenTip, bool> HasHeaderProperty =
		AvaloniaProperty.RegisterDirect<ScreenTip, bool>(
			nameof(HasHeader),
			x => x.HasHeader);

	/// <summary>
	/// Identifies the <see cref="Header"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<object?> HeaderProperty =
		AvaloniaProperty.Register<ScreenTip, object?>(
			nameof(Header),
			defaultBindingMode: BindingMode.OneWay);

	/// <summary>
	/// Identifies the <see cref="HeaderTemplate"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> HeaderTemplateProperty =
		AvaloniaProperty.Register<ScreenTip, IDataTemplate?>(
			nameof(HeaderTemplate),
			defaultBindingMode: BindingMode.OneWay);

	/// <summary>
	/// Initializes static members of the <see cref="ScreenTip"/> class.
	/// </summary>
	static ScreenTip() {
		// HasContent, HasHeader and HasFooter only track whether the value is non-null, so an
		// empty string still counts as present.
		ContentProperty.Changed.AddClassHandler<ScreenTip>((x,e) => x.HasContent = e.NewValue is not null);
		FooterProperty.Changed.AddClassHandler<ScreenTip>((x,e) => {
			x.HasFooter = (e.NewValue is not null);
			x.OnFooterChanged(e.OldValue, e.NewValue);
		});
		FooterTemplateProperty.Changed.AddClassHandler<ScreenTip>((x,e) => x.OnFooterTemplateChanged(e.OldValue as IDataTemplate, e.NewValue as IDataTemplate));
		HeaderProperty.Changed.AddClassHandler<ScreenTip>((x,e) => {
			x.HasHeader = (e.NewValue is not null);
			x.OnHeaderChanged(e.OldValue, e.NewValue);
		});
		HeaderTemplateProperty.Changed.AddClassHandler<ScreenTip>((x,e) => x.OnHeaderTemplateChanged(e.OldValue as IDataTemplate, e.NewValue as IDataTemplate));
		// This handler is registered for every Control, not just ScreenTip owners, so any tooltip
		// opening or closing updates the service's current screen tip.
		IsOpenProperty.Changed.AddClassHandler<Control>((x,e) => {
			if ((e.NewValue is true) && (x is Control control)) {
				// The tip may be a plain ToolTip or a string, in which case the cast yields null
				// and the service is told the control has no screen tip.
				var screenTip = GetTip(control) as ScreenTip;
				ScreenTipService.Current.UpdateCurrentScreenTip(screenTip, control);
			}
			else ScreenTipService.Current.UpdateCurrentScreenTip(null, null);
		});
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="ScreenTip"/> class.
	/// </summary>
	public ScreenTip() {
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ScreenTip"/> class.
	/// </summary>
	/// <param name="isImplicitlyCreated">Whether the <see cref="ScreenTip"/> was implicitly created by a service.</param>
	internal ScreenTip(bool isImplicitlyCreated) : this() {
		// Only the service path sets this flag, which lets IsToolTipEnabled suppress tips that
		// just echo a visible label.
		this.isImplicitlyCreated = isImplicitlyCreated;
	}

	/// <summary>
	/// Returns if the <see cref="ScreenTip"/> was implicitly created with the specified header text.
	/// </summary>
	/// <param name="headerText">The header text to check for.</param>
	/// <returns>
	/// <c>true</c> if the <see cref="ScreenTip"/> was implicitly created with the specified header text; otherwise, <c>false</c>.
	/// </returns>
	internal bool IsImplicitlyCreatedWithHeaderText(string? headerText) {
		// Only an implicitly created tip with a plain text header and no content, footer or header
		// template can merely repeat a label; any other tip carries more than the label shows, so
		// it is never reported as a match.
		if (
			isImplicitlyCreated &&
			HasHeader &&
			(!string.IsNullOrEmpty(headerText)) &&
			(HeaderTemplate is null) &&
			(!HasContent) &&
			(!HasFooter)
		)
			return ((Header?.ToString() ?? String.Empty) == headerText);
		return false;
	}

	/////////////////////////
	/// Public properties ///
	/// <summary>
	/// Gets or sets the desired width of the screen tip's content when the screen tip displays a complex screen tip.
	/// </summary>
	public double ComplexContentWidth {
		get => GetValue(ComplexContentWidthProperty);
		set => SetValue(ComplexContentWidthProperty, value);
	}

	/// <summary>
	/// Gets or sets the UI element that has a specified width, height, and style content.
	/// </summary>
	public object? Footer {
		get => GetValue(FooterProperty);
		set => SetValue(FooterProperty, value);
	}

	/// <summary>
	/// Gets or sets the template that is applied to the content of the control.
	/// </summary>
	public IDataTemplate? FooterTemplate {
		get => GetValue(FooterTemplateProperty);
		set => SetValue(FooterTemplateProperty, value);
	}

	/// <summary>
	/// Gets whether the control has a visibly displayed content.
	/// </summary>
	public bool HasContent {
		get => hasContent;
		private set => SetAndRaise(HasContentProperty, ref hasContent, value);
	}

	/// <summary>
	/// Gets whether the control has a visibly displayed footer.
	/// </summary>
	public bool HasFooter {
		get => hasFooter;
		private set => SetAndRaise(HasFooterProperty, ref hasFooter, value);
	}

	/// <summary>
	/// Gets whether the control has a visibly displayed header.
	/// </summary>
	public bool HasHeader {
		get => hasHeader;
		private set => SetAndRaise(HasHeaderProperty, ref hasHeader, value);
	}

	/// <summary>
	/// Gets or sets the UI element that has a specified width, height, and style content.
	/// </summary>
	public object? Header {
		get => GetValue(HeaderProperty);
		set => SetValue(HeaderProperty, value);
	}

	/// <summary>
	/// Gets or sets the template that is applied to the content of the control.
	/// </summary>
	public IDataTemplate? HeaderTemplate {
		get => GetValue(HeaderTemplateProperty);
		set => SetValue(HeaderTemplateProperty, value);
	}

	/// <summary>
	/// Called when the <see cref="Footer"/> property is changed.
	/// </summary>
	/// <param name="oldValue">The old value.</param>
	/// <param name="newValue">The new value.</param>
	protected virtual void OnFooterChanged(object? oldValue, object? newValue) {
		// The old value is detached before the new one is added, so swapping an element back in
		// leaves it with a single logical parent.
		if ((oldValue is ILogical oldLogical)) LogicalChildren.Remove(oldLogical);
		// An element that already has a logical parent elsewhere is left alone, so adding it here
		// does not fail or take it from its owner.
		if ((newValue is ILogical newLogical) && (newLogical.GetLogicalParent() is null)) LogicalChildren.Add(newLogical);
	}

	/// <summary>
	/// Called when the <see cref="FooterTemplate"/> property is changed.
	/// </summary>
	/// <param name="oldValue">The old value.</param>
	/// <param name="newValue">The new value.</param>
	protected virtual void OnFooterTemplateChanged(IDataTemplate? oldValue, IDataTemplate? newValue) {}

	/// <summary>
	/// Called when the <see cref="Header"/> property is changed.
	/// </summary>
	/// <param name="oldValue">The old value.</param>
	/// <param name="newValue">The new value.</param>
	protected virtual void OnHeaderChanged(object? oldValue, object? newValue) {
		// Same order as the footer: detach the old value first, then adopt the new one only if it
		// has no logical parent.
		if ((oldValue is ILogical oldLogical)) LogicalChildren.Remove(oldLogical);
		if ((newValue is ILogical newLogical) && (newLogical.GetLogicalParent() is null)) LogicalChildren.Add(newLogical);
	}

	/// <summary>
	/// Called when the <see cref="HeaderTemplate"/> property is changed.
	/// </summary>
	/// <param name="oldValue">The old value.</param>
	/// <param name="newValue">The new value.</param>
	protected virtual void OnHeaderTemplateChanged(IDataTemplate? oldValue, IDataTemplate? newValue) { }

	/// <summary>
	/// Provides a string representation of the screen tip.
	/// </summary>
	/// <returns>A <see cref="string"/> representing the screen tip.</returns>
	public override string ToString() {
		var header = this.Header;
		// Without a header, the default type name is returned unchanged.
		if (header is null) return base.ToString()!;
		return $"{this.GetType().FullName}[Header='{header}']";
	}

}
