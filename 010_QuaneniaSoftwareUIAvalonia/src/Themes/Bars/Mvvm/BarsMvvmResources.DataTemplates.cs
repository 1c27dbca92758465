/*
 * Registers, for these bar styles, data templates that turn three view-model types into their
 * matching bar controls. The constructor first loads the markup-defined part of this Styles
 * through InitializeComponent, then adds one DataTemplates collection to its resources under the
 * key "DataTemplates". Each template's Content is a factory delegate, so every build makes a new
 * control with its own NameScope. It also makes a fresh set of compiled bindings that read the
 * view model's properties through property-changed accessors. The bindings take no source, so they
 * resolve against the control's data context, which is the view model being templated.
 */
namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm;

using System;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Core;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Styling;

/// <summary>
/// Provides resources for the MVVM-enabled controls.
/// </summary>
public partial class BarsMvvmResources : Styles
{
	/// <summary>
	/// Initializes a new instance of the <see cref="BarsMvvmResources"/> class.
	/// </summary>
	public BarsMvvmResources()
	{
		// Loading the markup comes before the resource is added. Resources.Add is a dictionary
		// add, so if the loaded markup already defined a "DataTemplates" key, the add would fail
		// on the duplicate key rather than replace it.
		InitializeComponent();

		// The collection is stored as a keyed resource rather than applied directly, so hosts must
		// look it up by "DataTemplates" to use it. A DataTemplate matches when the item is an
		// instance of its DataType, which includes derived view models. When several templates
		// match, the first in this order is used, so a new template for a subclass must go before
		// one for its base type.
		this.Resources.Add("DataTemplates", new DataTemplates
			{
				new DataTemplate
				{
					// A gallery item's Content is bound with a path-less compiled binding, so it
					// receives the whole view model rather than one property. The other seven
					// bindings each read one property: label visibility, visibility, key tip,
					// label, layout behavior, Tag and the attached tooltip. Each ClrPropertyInfo
					// supplies only a getter and a null setter. The getter casts its source to
					// BarGalleryItemViewModel, so the data context must be that type or derive
					// from it. The property-changed accessor lets the control refresh when the
					// view model raises a change for that property name. The two ribbon button
					// templates below follow the same pattern with only key tip, label and Tag,
					// bound through BarButton's properties.
					DataType = typeof(BarGalleryItemViewModel),
					Content = new Func<IServiceProvider, object>(_ => new TemplateResult<Control>(
						new BarGalleryItem()
						{
							[!ContentControl.ContentProperty] = new CompiledBindingExtension().ProvideValue(null),
							[!BarControlService.IsLabelVisibleProperty] = new CompiledBindingExtension
							{
								Path = new CompiledBindingPathBuilder()
									.Property(new ClrPropertyInfo(nameof(BarGalleryItemViewModel.IsLabelVisible), (o) => ((BarGalleryItemViewModel)o).IsLabelVisible, null, typeof(bool)), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
									.Build()
							}.ProvideValue(null),
							[!Visual.IsVisibleProperty] = new CompiledBindingExtension
							{
								Path = new CompiledBindingPathBuilder()
									.Property(new ClrPropertyInfo(nameof(BarGalleryItemViewModel.IsVisible), (o) => ((BarGalleryItemViewModel)o).IsVisible, null, typeof(bool)), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
									.Build()
							}.ProvideValue(null),
							[!BarGalleryItem.KeyTipTextProperty] = new CompiledBindingExtension
							{
								Path = new CompiledBindingPathBuilder()
									.Property(new ClrPropertyInfo(nameof(BarGalleryItemViewModel.KeyTipText), (o) => ((BarGalleryItemViewModel)o).KeyTipText, null, typeof(string)), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
									.Build()
							}.ProvideValue(null),
							[!BarGalleryItem.LabelProperty] = new CompiledBindingExtension
							{
								Path = new CompiledBindingPathBuilder()
									.Property(new ClrPropertyInfo(nameof(BarGalleryItemViewModel.Label), (o) => ((BarGalleryItemViewModel)o).Label, null, typeof(string)), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
									.Build()
							}.ProvideValue(null),
							[!BarGalleryItem.LayoutBehaviorProperty] = new CompiledBindingExtension
							{
								Path = new CompiledBindingPathBuilder()
									.Property(new ClrPropertyInfo(nameof(BarGalleryItemViewModel.LayoutBehavior), (o) => ((BarGalleryItemViewModel)o).LayoutBehavior, null, typeof(BarGalleryItemLayoutBehavior)), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
									.Build()
							}.ProvideValue(null),
							[!Control.TagProperty] = new CompiledBindingExtension
							{
								Path = new CompiledBindingPathBuilder()
									.Property(new ClrPropertyInfo(nameof(BarGalleryItemViewModel.Tag), (o) => ((BarGalleryItemViewModel)o).Tag, null, typeof(object)), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
									.Build()
							}.ProvideValue(null),
							[!ToolTip.TipProperty] = new CompiledBindingExtension
							{
								Path = new CompiledBindingPathBuilder()
									.Property(new ClrPropertyInfo(nameof(BarGalleryItemViewModel.ToolTip), (o) => ((BarGalleryItemViewModel)o).ToolTip, null, typeof(object)), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
									.Build()
							}.ProvideValue(null),
						}, new NameScope()))
				},
				new DataTemplate
				{
					DataType = typeof(RibbonApplicationButtonViewModel),
					Content = new Func<IServiceProvider, object>(_ => new TemplateResult<Control>(
						new RibbonApplicationButton()
						{
							[!BarButton.KeyTipTextProperty] = new CompiledBindingExtension
							{
								Path = new CompiledBindingPathBuilder()
									.Property(new ClrPropertyInfo(nameof(RibbonApplicationButtonViewModel.KeyTipText), (o) => ((RibbonApplicationButtonViewModel)o).KeyTipText, null, typeof(string)), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
									.Build()
							}.ProvideValue(null),
							[!BarButton.LabelProperty] = new CompiledBindingExtension
							{
								Path = new CompiledBindingPathBuilder()
									.Property(new ClrPropertyInfo(nameof(RibbonApplicationButtonViewModel.Label), (o) => ((RibbonApplicationButtonViewModel)o).Label, null, typeof(string)), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
									.Build()
							}.ProvideValue(null),
							[!Control.TagProperty] = new CompiledBindingExtension
							{
								Path = new CompiledBindingPathBuilder()
									.Property(new ClrPropertyInfo(nameof(RibbonApplicationButtonViewModel.Tag), (o) => ((RibbonApplicationButtonViewModel)o).Tag, null, typeof(object)), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
									.Build()
							}.ProvideValue(null),
						}, new NameScope()))
				},
				new DataTemplate
				{
					DataType = typeof(RibbonBackstageHeaderButtonViewModel),
					Content = new Func<IServiceProvider, object>(_ => new TemplateResult<Control>(
						new RibbonBackstageHeaderButton()
						{
							[!BarButton.KeyTipTextProperty] = new CompiledBindingExtension
							{
								Path = new CompiledBindingPathBuilder()
									.Property(new ClrPropertyInfo(nameof(RibbonBackstageHeaderButtonViewModel.KeyTipText), (o) => ((RibbonBackstageHeaderButtonViewModel)o).KeyTipText, null, typeof(string)), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
									.Build()
							}.ProvideValue(null),
							[!BarButton.LabelProperty] = new CompiledBindingExtension
							{
								Path = new CompiledBindingPathBuilder()
									.Property(new ClrPropertyInfo(nameof(RibbonBackstageHeaderButtonViewModel.Label), (o) => ((RibbonBackstageHeaderButtonViewModel)o).Label, null, typeof(string)), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
									.Build()
							}.ProvideValue(null),
							[!Control.TagProperty] = new CompiledBindingExtension
							{
								Path = new CompiledBindingPathBuilder()
									.Property(new ClrPropertyInfo(nameof(RibbonBackstageHeaderButtonViewModel.Tag), (o) => ((RibbonBackstageHeaderButtonViewModel)o).Tag, null, typeof(object)), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
									.Build()
							}.ProvideValue(null),
						}, new NameScope()))
				},
			}
		);
	}
}
