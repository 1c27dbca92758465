/*
 * Defines a templated items control that shows a header and a description, plus an optional header
 * and footer around its items, and wraps each item in a settings card unless it already is a card
 * or expander. Each of the four nullable visibility flags is coerced. Left null, it is derived
 * from its content, so a non-empty string or any non-null object makes it true, while an explicit
 * true or false is kept as set. Changing the matching content property re-runs that coercion, and
 * so do construction and each template application. After a template is applied, the header and
 * description presenters are found by name, and the children they produce are kept in the
 * control's logical tree as they change.
 */
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.LogicalTree;
using Avalonia.Metadata;
using QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Themes;
using System.Collections.Generic;
using System.Diagnostics;
using QuaneniaSoftware.Properties.Fundamentals;

namespace QuaneniaSoftware.UI.Avalonia.Controls
{
	/// <summary>
	/// Templates are expected to supply these named parts. The header and description presenters
	/// are the ones looked up and wired in OnApplyTemplate.
	/// </summary>
	[DebuggerDisplay("SettingsGroup; Header=[{Header}]")]
	[TemplatePart(Name = "PART_ItemsPresenter", Type = typeof(ItemsPresenter))]
	[TemplatePart(Name = "PART_HeaderPresenter", Type = typeof(ContentPresenter))]
	[TemplatePart(Name = "PART_DescriptionPresenter", Type = typeof(ContentPresenter))]
	public class SettingsGroup : ItemsControl
	{
		public static readonly StyledProperty<object> DescriptionProperty;
		public static readonly StyledProperty<IDataTemplate> DescriptionTemplateProperty;
		public static readonly StyledProperty<object> HeaderProperty;
		public static readonly StyledProperty<IDataTemplate> HeaderTemplateProperty;
		public static readonly StyledProperty<bool> IsAnimationEnabledProperty;
		/// <summary>
		/// The visibility flags are nullable so that null can mean "derive from content", as the
		/// coercion callbacks below do.
		/// </summary>
		public static readonly StyledProperty<bool?> IsDescriptionVisibleProperty;
		public static readonly StyledProperty<bool?> IsHeaderVisibleProperty;
		public static readonly StyledProperty<bool?> IsItemsFooterVisibleProperty;
		public static readonly StyledProperty<bool?> IsItemsHeaderVisibleProperty;
		public static readonly StyledProperty<object> ItemsFooterProperty;
		public static readonly StyledProperty<IDataTemplate> ItemsFooterTemplateProperty;
		public static readonly StyledProperty<object> ItemsHeaderProperty;
		public static readonly StyledProperty<IDataTemplate> ItemsHeaderTemplateProperty;
		public static readonly StyledProperty<double> SpacingProperty;

		static SettingsGroup()
		{
			DescriptionProperty = AvaloniaProperty.Register<SettingsGroup, object>(nameof(Description), null);
			DescriptionTemplateProperty = AvaloniaProperty.Register<SettingsGroup, IDataTemplate>(nameof(DescriptionTemplate), null);
			HeaderProperty = AvaloniaProperty.Register<SettingsGroup, object>(nameof(Header), null);
			HeaderTemplateProperty = AvaloniaProperty.Register<SettingsGroup, IDataTemplate>(nameof(HeaderTemplate), null);
			// Adds this control as an owner of the theme-level animation property instead of
			// registering a new one, so both share one property identity.
			IsAnimationEnabledProperty = ThemeProperties.IsAnimationEnabledProperty.AddOwner<SettingsGroup>();
			// Coercion keeps any explicit value. Only a null value is replaced by GetIsVisible of
			// the matching content. For example, IsDescriptionVisible left null with Description
			// "Sync" coerces to true, and with Description null it coerces to false.
			IsDescriptionVisibleProperty = AvaloniaProperty.Register<SettingsGroup, bool?>(nameof(IsDescriptionVisible), null, coerce: (b,  c) => (b is SettingsGroup control) && c == null ? GetIsVisible(control.Description) : c);
			IsHeaderVisibleProperty = AvaloniaProperty.Register<SettingsGroup, bool?>(nameof(IsHeaderVisible), null, coerce: (b,  c) => (b is SettingsGroup control) && c == null ? GetIsVisible(control.Header) : c);
			IsItemsFooterVisibleProperty = AvaloniaProperty.Register<SettingsGroup, bool?>(nameof(IsItemsFooterVisible), null, coerce: (b,  c) => (b is SettingsGroup control) && c == null ? GetIsVisible(control.ItemsFooter) : c);
			IsItemsHeaderVisibleProperty = AvaloniaProperty.Register<SettingsGroup, bool?>(nameof(IsItemsHeaderVisible), null, coerce: (b,  c) => (b is SettingsGroup control) && c == null ? GetIsVisible(control.ItemsHeader) : c);
			ItemsFooterProperty = AvaloniaProperty.Register<SettingsGroup, object>(nameof(ItemsFooter));
			ItemsFooterTemplateProperty = AvaloniaProperty.Register<SettingsGroup, IDataTemplate>(nameof(ItemsFooterTemplate), null);
			ItemsHeaderProperty = AvaloniaProperty.Register<SettingsGroup, object>(nameof(ItemsHeader), null);
			ItemsHeaderTemplateProperty = AvaloniaProperty.Register<SettingsGroup, IDataTemplate>(nameof(ItemsHeaderTemplate), null);
			SpacingProperty = AvaloniaProperty.Register<SettingsGroup, double>(nameof(Spacing), 0.0d);

			// Coercion runs only when requested, so each content change re-coerces its own flag.
			// Without these handlers, setting Header after construction would leave
			// IsHeaderVisible at its earlier computed value.
			DescriptionProperty.Changed.AddClassHandler<SettingsGroup>((control,  b) => { control.CoerceValue(IsDescriptionVisibleProperty); });
			HeaderProperty.Changed.AddClassHandler<SettingsGroup>((control,  b) => { control.CoerceValue(IsHeaderVisibleProperty); });
			ItemsFooterProperty.Changed.AddClassHandler<SettingsGroup>((control,  b) => { control.CoerceValue(IsItemsFooterVisibleProperty); });
			ItemsHeaderProperty.Changed.AddClassHandler<SettingsGroup>((control,  b) => { control.CoerceValue(IsItemsHeaderVisibleProperty); });
		}

		/// <summary>
		/// Maps each template part name to the presenter currently hooked for it, so that a later
		/// template can unhook the earlier presenter before hooking the new one.
		/// </summary>
		private readonly Dictionary<string, ContentPresenter> partLookup = new Dictionary<string, ContentPresenter>();
		/// <summary>
		/// Tells the XAML loader to set DescriptionTemplate before Description, so the content is
		/// first assigned with its template already in place.
		/// </summary>
		[DependsOn("DescriptionTemplate")]
		public object Description
		{
			get => base.GetValue(DescriptionProperty);
			set => base.SetValue(DescriptionProperty, value);
		}
		public IDataTemplate DescriptionTemplate
		{
			get => base.GetValue(DescriptionTemplateProperty);
			set => base.SetValue(DescriptionTemplateProperty, value);
		}
		[DependsOn("HeaderTemplate")]
		public object Header
		{
			get => base.GetValue(HeaderProperty);
			set => base.SetValue(HeaderProperty, value);
		}
		public IDataTemplate HeaderTemplate
		{
			get => base.GetValue(HeaderTemplateProperty);
			set => base.SetValue(HeaderTemplateProperty, value);
		}
		public bool IsAnimationEnabled
		{
			get => base.GetValue(IsAnimationEnabledProperty);
			set => base.SetValue(IsAnimationEnabledProperty, value);
		}
		public bool? IsDescriptionVisible
		{
			get => base.GetValue(IsDescriptionVisibleProperty);
			set => base.SetValue(IsDescriptionVisibleProperty, value);
		}
		public bool? IsHeaderVisible
		{
			get => base.GetValue(IsHeaderVisibleProperty);
			set => base.SetValue(IsHeaderVisibleProperty, value);
		}
		public bool? IsItemsFooterVisible
		{
			get => base.GetValue(IsItemsFooterVisibleProperty);
			set => base.SetValue(IsItemsFooterVisibleProperty, value);
		}
		public bool? IsItemsHeaderVisible
		{
			get => base.GetValue(IsItemsHeaderVisibleProperty);
			set => base.SetValue(IsItemsHeaderVisibleProperty, value);
		}
		[DependsOn("ItemsFooterTemplate")]
		public object ItemsFooter
		{
			get => base.GetValue(ItemsFooterProperty);
			set => base.SetValue(ItemsFooterProperty, value);
		}
		public IDataTemplate ItemsFooterTemplate
		{
			get => base.GetValue(ItemsFooterTemplateProperty);
			set => base.SetValue(ItemsFooterTemplateProperty, value);
		}
		[DependsOn("ItemsHeaderTemplate")]
		public object ItemsHeader
		{
			get => base.GetValue(ItemsHeaderProperty);
			set => base.SetValue(ItemsHeaderProperty, value);
		}
		public IDataTemplate ItemsHeaderTemplate
		{
			get => base.GetValue(ItemsHeaderTemplateProperty);
			set => base.SetValue(ItemsHeaderTemplateProperty, value);
		}
		public double Spacing
		{
			get => base.GetValue(SpacingProperty);
			set => base.SetValue(SpacingProperty, value);
		}

		public SettingsGroup()
		{
			// Runs the assembly's license check for this instance before any other setup.
			AssemblyInfo.Instance.ValidateLicense(this);
			// Computes all four flags once at construction, so they reflect the initial content
			// before any content property changes.
			UpdateIsVisible();
		}

		private void UpdateIsVisible()
		{
			this.CoerceValue(IsDescriptionVisibleProperty);
			this.CoerceValue(IsHeaderVisibleProperty);
			this.CoerceValue(IsItemsFooterVisibleProperty);
			this.CoerceValue(IsItemsHeaderVisibleProperty);
		}

		private void UpdatePresenter(INameScope nameScope, string elementName)
		{
			// Detaches the presenter hooked by an earlier template. This removes its child from
			// the logical tree and drops the subscription, so the old presenter no longer updates
			// this control.
			if (this.partLookup.TryGetValue(elementName, out var previousPart))
			{
				if (previousPart.Child is { } child)
					this.LogicalChildren.Remove(child);

				previousPart.PropertyChanged -= this.OnContentPresenterPropertyChanged;

				this.partLookup.Remove(elementName);
			}

			// Hooks the presenter from the new template, if one exists. When the template lacks
			// this part, the name is left out of partLookup and nothing is tracked for it.
			if (nameScope.Find<ContentPresenter>(elementName) is { } part)
			{
				if (part.Child is { } child)
					this.LogicalChildren.Add(child);

				part.PropertyChanged += this.OnContentPresenterPropertyChanged;

				this.partLookup[elementName] = part;
			}
		}

		/// <summary>
		/// A string counts as visible only when it is non-empty, and any other object counts as
		/// visible when it is non-null. So "" gives false, "Audio" gives true, null gives false and
		/// a control instance gives true. With isTextTrimmed true, a string is judged only by being
		/// non-null.
		/// </summary>
		private static bool GetIsVisible(object value, bool isTextTrimmed = false)
		{
			if (value is string s && !isTextTrimmed)
				return !string.IsNullOrEmpty(s);
			return value != null;
		}

		/// <summary>
		/// Keeps the logical tree in step when a hooked presenter swaps its child, removing the old
		/// child and adding the new one.
		/// </summary>
		private void OnContentPresenterPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e)
		{
			if (e.Property == ContentPresenter.ChildProperty)
			{
				if (e.OldValue is ILogical oldValue)
					this.LogicalChildren.Remove(oldValue);
				if (e.NewValue is ILogical newValue)
					this.LogicalChildren.Add(newValue);
			}
		}

		/// <summary>
		/// Reached only for items that NeedsContainerOverride says need wrapping, and each such
		/// item gets a new SettingsCard.
		/// </summary>
		protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey)
		{
			return new SettingsCard();
		}

		/// <summary>
		/// NeedsContainer&lt;T&gt; is true when the item is not a T. A SettingsCard item fails the
		/// first test, and a SettingsExpander item fails the second, so both are used as their own
		/// containers. Any other item passes both tests, gets the default recycle key and is
		/// wrapped.
		/// </summary>
		protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey)
		{
			return NeedsContainer<SettingsCard>(item, out recycleKey) && NeedsContainer<SettingsExpander>(item, out recycleKey);
		}

		protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
		{
			base.OnApplyTemplate(e);

			// Re-coerces the flags so that visibility bindings in the newly applied template start
			// from current values.
			this.UpdateIsVisible();

			this.UpdatePresenter(e.NameScope, "PART_DescriptionPresenter");
			this.UpdatePresenter(e.NameScope, "PART_HeaderPresenter");
		}

		/// <summary>
		/// Supplies the control's own automation peer, which is used in place of the default peer
		/// for an items control.
		/// </summary>
		protected override AutomationPeer OnCreateAutomationPeer()
		{
			return new SettingsGroupAutomationPeer(this);
		}
	}
}
