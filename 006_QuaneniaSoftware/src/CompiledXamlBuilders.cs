/*
 * Builds the visual tree and control theme for bar menus in code: a panel holding a bordered
 * toggle and a chromed popup whose resizable content host wraps an items presenter, plus a control
 * theme for BarMenuControlWrapper. Named parts are registered under their PART_ names in the name
 * scope taken from the service provider. Template bindings tie each part to the matching property
 * of the templated control. SetThemeResource resolves theme resource values for both builders.
 */
using System;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
using QuaneniaSoftware.UI.Avalonia.Themes;

public partial class CompiledXamlBuilders
{
	private partial class BarMenuBuilders
	{
		/// <summary>Builds the panel that hosts the popup toggle and the menu popup.</summary>
		public static object BuildBarPopupPanel(IServiceProvider serviceProvider)
		{
			// When the provider is null or supplies no INameScope, a new scope is created; the
			// registrations then land in a local scope that is never returned.
			var nameScope = serviceProvider?.GetService(typeof(INameScope)) as INameScope ?? new NameScope();

			var panel = new Panel();

			var popupToggle = new Border();
			panel.Children.Add(popupToggle);
			popupToggle.Name = "PART_PopupToggle";
			nameScope.Register("PART_PopupToggle", popupToggle);
			popupToggle.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
			popupToggle.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
			popupToggle.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
			popupToggle.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));

			var grid = new Grid();
			popupToggle.Child = grid;
			// Column 0 takes the remaining width and column 1 is sized to its content; only column
			// 1 is filled here, by the indicator.
			grid.ColumnDefinitions = new ColumnDefinitions("*,Auto");

			var indicatorPresenter = new ContentPresenter();
			grid.Children.Add(indicatorPresenter);
			indicatorPresenter.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
			indicatorPresenter.Bind(Layoutable.MarginProperty, new TemplateBinding(TemplatedControl.PaddingProperty));
			// The indicator's look comes from the owner's PopupIndicatorTemplate, and its margin
			// comes from the owner's Padding.
			indicatorPresenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(BarPopupButtonBase.PopupIndicatorTemplateProperty));
			indicatorPresenter.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
			indicatorPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);

			var popup = new ChromedPopup();
			panel.Children.Add(popup);
			popup.Name = "PART_Popup";
			nameScope.Register("PART_Popup", popup);
			popup.SetValue(Popup.InheritsTransformProperty, true, BindingPriority.Template);
			popup.SetValue(Popup.IsLightDismissEnabledProperty, true, BindingPriority.Template);
			// The popup's open state follows the owner's MenuBase.IsOpen, so opening the menu
			// shows this popup.
			popup.Bind(Popup.IsOpenProperty, new TemplateBinding(MenuBase.IsOpenProperty));
			// Goes through SetThemeResource, so the property receives either a binding or a fixed
			// value, depending on what the resource resolves to.
			SetThemeResource(popup, Popup.OverlayDismissEventPassThroughProperty, ThemeResourceKind.PopupOverlayDismissEventPassThrough, serviceProvider);
			popup.SetValue(ChromedPopup.PaddingProperty, new Thickness(0), BindingPriority.Template);
			// With PlacementMode.Bottom on the next line, the popup opens directly below the
			// toggle border.
			popup.PlacementTarget = popupToggle;
			popup.SetValue(Popup.PlacementProperty, PlacementMode.Bottom, BindingPriority.Template);

			var contentHost = new ResizablePopupContentHost();
			popup.ChromeChild = contentHost;
			contentHost.Name = "PART_PopupContentHost";
			nameScope.Register("PART_PopupContentHost", contentHost);
			// Scroll bar visibility is read from ScrollViewer attached properties set on the
			// owning control.
			contentHost.Bind(ScrollViewer.HorizontalScrollBarVisibilityProperty, new TemplateBinding(ScrollViewer.HorizontalScrollBarVisibilityProperty));
			contentHost.Bind(ScrollViewer.VerticalScrollBarVisibilityProperty, new TemplateBinding(ScrollViewer.VerticalScrollBarVisibilityProperty));

			var itemsPresenter = new ItemsPresenter();
			contentHost.Child = itemsPresenter;
			itemsPresenter.Name = "PART_ItemsPresenter";
			nameScope.Register("PART_ItemsPresenter", itemsPresenter);
			SetThemeResource(itemsPresenter, Layoutable.MarginProperty, ThemeResourceKind.MenuPopupItemsPresenterMargin, serviceProvider);
			// Makes the items presenter a shared-size scope, so grids inside the menu items can
			// align columns that use the same SharedSizeGroup.
			itemsPresenter.SetValue(Grid.IsSharedSizeScopeProperty, true, BindingPriority.Template);
			itemsPresenter.Bind(ItemsPresenter.ItemsPanelProperty, new TemplateBinding(ItemsControl.ItemsPanelProperty));
			// KeyboardNavigationMode.Once means Tab enters the item list once and then moves on,
			// instead of stepping through each item.
			itemsPresenter.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Once, BindingPriority.Template);

			return panel;
		}

		/// <summary>Builds the control theme of a <see cref="BarMenuControlWrapper"/>.</summary>
		public static object BuildMenuWrapperTheme(IServiceProvider serviceProvider)
		{
			var theme = new ControlTheme
			{
				TargetType = typeof(BarMenuControlWrapper),
			};

			theme.Setters.Add(new Setter(InputElement.FocusableProperty, false));
			theme.Setters.Add(new Setter(InputElement.IsTabStopProperty, false));
			// Thickness(2, 2, 0, 2) gives 2 on the left, top and bottom, and none on the right.
			theme.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(2, 2, 0, 2)));
			theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new ControlTemplate
			{
				Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(BuildMenuItemLayout, serviceProvider),
			}));

			var headerPresenterStyle = new Style
			{
				Selector = ((Selector?)null).Nesting().Template().OfType<ContentPresenter>().Name("headerPresenter"),
			};
			// With this set, an underscore in the header text marks an access key.
			headerPresenterStyle.Setters.Add(new Setter(ContentPresenter.RecognizesAccessKeyProperty, true));
			theme.Children.Add(headerPresenterStyle);

			return theme;
		}

		private static void SetThemeResource(AvaloniaObject target, AvaloniaProperty property, ThemeResourceKind kind, IServiceProvider serviceProvider)
		{
			object? value = new ThemeResourceExtension(kind).ProvideValue(serviceProvider);
			// A binding result is attached with Bind; any other result, including null, is stored
			// with Template priority.
			if (value is BindingBase binding)
				target.Bind(property, binding);
			else
				target.SetValue(property, value, BindingPriority.Template);
		}
	}
}
