using System;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;

namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm;

public partial class BarsMvvmResources : Styles
{
	/// <summary>
	/// Builds the control theme that binds a <see cref="BarGalleryItem"/> to its view model.
	/// </summary>
	/// <param name="serviceProvider">The service provider used to resolve the base theme.</param>
	/// <returns>The instantiated control theme.</returns>
	private static ControlTheme BuildBarGalleryItemTheme(IServiceProvider serviceProvider)
	{
		var theme = new ControlTheme();
		theme.TargetType = typeof(BarGalleryItem);
		// BasedOn makes this theme extend the library's default gallery item look. The setters
		// below only add view model bindings, so removing this line would leave the item with no
		// template.
		theme.BasedOn = (ControlTheme)new ControlThemeExtension(ControlThemeKind.BarGalleryItem).ProvideValue(serviceProvider);

		theme.Setters.Add(new Setter(BarControlService.IsLabelVisibleProperty, new Binding("IsLabelVisible")));
		// KeyTipText, Label, LayoutBehavior and Tag are bound two-way, so changes on the control
		// flow back to the view model. IsLabelVisible and ToolTip only flow from the view model to
		// the control.
		theme.Setters.Add(new Setter(BarGalleryItem.KeyTipTextProperty, new Binding("KeyTipText") { Mode = BindingMode.TwoWay }));
		theme.Setters.Add(new Setter(BarGalleryItem.LabelProperty, new Binding("Label") { Mode = BindingMode.TwoWay }));
		theme.Setters.Add(new Setter(BarGalleryItem.LayoutBehaviorProperty, new Binding("LayoutBehavior") { Mode = BindingMode.TwoWay }));
		theme.Setters.Add(new Setter(Control.TagProperty, new Binding("Tag") { Mode = BindingMode.TwoWay }));
		theme.Setters.Add(new Setter(ToolTip.TipProperty, new Binding("ToolTip")));

		return theme;
	}

	/// <summary>
	/// Builds the control theme that binds a <see cref="BarMainMenu"/> to its view model.
	/// </summary>
	/// <param name="serviceProvider">The service provider used to resolve the base theme.</param>
	/// <returns>The instantiated control theme.</returns>
	private static ControlTheme BuildBarMainMenuTheme(IServiceProvider serviceProvider)
	{
		var theme = new ControlTheme();
		theme.TargetType = typeof(BarMainMenu);
		// The main menu's default theme is looked up by the control type as a resource key. The
		// cast fails if that resource is not a ControlTheme.
		theme.BasedOn = (ControlTheme)new StaticResourceExtension(typeof(BarMainMenu)).ProvideValue(serviceProvider);

		theme.Setters.Add(new Setter(BarMainMenu.ItemContainerTemplateSelectorProperty, new Binding("ItemContainerTemplateSelector")));
		// Child menu items come from the view model's Items collection. The template selector
		// above decides which container each item gets.
		theme.Setters.Add(new Setter(ItemsControl.ItemsSourceProperty, new Binding("Items")));
		theme.Setters.Add(new Setter(Control.TagProperty, new Binding("Tag") { Mode = BindingMode.TwoWay }));

		return theme;
	}
}
