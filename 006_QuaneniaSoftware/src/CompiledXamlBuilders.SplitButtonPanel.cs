/*
 * Builds in code the visual tree for a split button's template and returns it. The tree is a grid
 * with an Auto row and a Star row and with Star and Auto columns: a content area on the left, a
 * popup toggle on the right, a separator between them, a hidden overlay that copies the content
 * area's placement, and a popup anchored to the toggle. Each element is registered by name when
 * the service provider supplies a name scope, so the templated control can find its PART_
 * elements. Most values are set at Template priority or bound to the templated control with
 * TemplateBinding, so styles and local values on the control can override them. Converters, scaled
 * margins and theme values are resolved through markup extensions with the same service provider,
 * so the resources they name must be reachable from it.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
using QuaneniaSoftware.UI.Avalonia.Themes;

public partial class CompiledXamlBuilders {

	private partial class BarMenuBuilders {

		/// <summary>
		/// Builds the root panel of a split button, with its content area, popup toggle, separator and popup.
		/// </summary>
		public static object BuildRootPanel(IServiceProvider serviceProvider) {
			// The provider may not supply a name scope; every registration below uses ?., so the
			// tree is still built, but no element can then be looked up by name.
			var nameScope = serviceProvider.GetService(typeof(INameScope)) as INameScope;

			// Looks up the static resource by key and casts it. A resource that is not an
			// IValueConverter makes the cast throw while the template is being built.
			IValueConverter FindConverter(string key)
				=> (IValueConverter)new StaticResourceExtension(key).ProvideValue(serviceProvider);

			object ProvideThemeResource(ThemeResourceKind kind)
				=> new ThemeResourceExtension(kind).ProvideValue(serviceProvider);

			// A markup extension can return either a binding or a plain value. A binding is
			// attached with Bind, and any other value is stored at Template priority, so callers
			// need not know which kind the extension returned.
			void SetTemplateValue(AvaloniaObject target, AvaloniaProperty property, object value) {
				if (value is BindingBase binding)
					target.Bind(property, binding);
				else
					target.SetValue(property, value, BindingPriority.Template);
			}

			// Root panel
			var rootPanel = new Grid { Name = "rootPanel" };
			nameScope?.Register("rootPanel", rootPanel);
			// Auto columns size to their content, so the toggle in column 1 takes only the width
			// it needs and the content area in column 0 fills the rest.
			rootPanel.RowDefinitions = new RowDefinitions {
				new RowDefinition(new GridLength(0, GridUnitType.Auto)),
				new RowDefinition(new GridLength(1, GridUnitType.Star)),
			};
			rootPanel.ColumnDefinitions = new ColumnDefinitions {
				new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
				new ColumnDefinition(new GridLength(0, GridUnitType.Auto)),
			};

			// Content area
			var contentArea = new Border { Name = "contentArea" };
			rootPanel.Children.Add(contentArea);
			nameScope?.Register("contentArea", contentArea);
			contentArea.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
			contentArea.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
			contentArea.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
			// The content area and the popup toggle each receive the control's single border
			// thickness and corner radius, passed through the Left converters here and the Right
			// converters on the toggle, so the two halves get separate values.
			contentArea.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty) {
				Converter = FindConverter("LeftThicknessConverter")
			});
			contentArea.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty) {
				Converter = FindConverter("LeftCornerRadiusConverter")
			});
			contentArea.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty));

			var contentPanel = new StackPanel { Name = "contentPanel" };
			contentArea.Child = contentPanel;
			nameScope?.Register("contentPanel", contentPanel);
			contentPanel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);

			// Icon
			var image = new IconPresenter { Name = "image" };
			contentPanel.Children.Add(image);
			nameScope?.Register("image", image);
			image.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
			// The margin comes from the extension's result, which can be a binding or a value, so
			// it goes through SetTemplateValue rather than SetValue.
			SetTemplateValue(image, Layoutable.MarginProperty, new ScaledThicknessExtension("0.25").ProvideValue(serviceProvider));
			image.SetValue(Layoutable.WidthProperty, 16d, BindingPriority.Template);
			image.SetValue(Layoutable.HeightProperty, 16d, BindingPriority.Template);
			image.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
			image.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
			image.Bind(IconPresenter.ValueProperty, new TemplateBinding(BarPopupButton.IconResolvedProperty));
			// These styles live on the presenter and reach the Image or DynamicImage it shows.
			// With Uniform and DownOnly, a large icon shrinks to fit 16 by 16 with its aspect
			// ratio kept, and a small icon is never enlarged.
			image.Styles.Add(new Style(x => x.Is<Image>()) {
				Setters = {
					new Setter(Image.StretchProperty, Stretch.Uniform),
					new Setter(Image.StretchDirectionProperty, StretchDirection.DownOnly),
				}
			});
			image.Styles.Add(new Style(x => x.Is<DynamicImage>()) {
				Setters = {
					new Setter(DynamicImage.DisabledOpacityProperty, 0.4),
				}
			});

			// Medium label
			var layoutTransform = new LayoutTransformControl { Name = "layoutTransform" };
			contentPanel.Children.Add(layoutTransform);
			nameScope?.Register("layoutTransform", layoutTransform);
			// The medium label is hidden only at Template priority, so a style on the control can
			// set IsVisible and show it.
			layoutTransform.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

			var mediumLabel = new TextBlock { Name = "mediumLabel" };
			layoutTransform.Child = mediumLabel;
			nameScope?.Register("mediumLabel", mediumLabel);
			SetTemplateValue(mediumLabel, Layoutable.MarginProperty, new ScaledThicknessExtension("0.5+2,0,0,0").ProvideValue(serviceProvider));
			mediumLabel.Bind(TextBlock.TextProperty, new TemplateBinding(BarPopupButtonBase.LabelProperty));
			mediumLabel.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
			mediumLabel.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);

			// Checked border
			var checkedBorder = new Border { Name = "checkedBorder" };
			rootPanel.Children.Add(checkedBorder);
			nameScope?.Register("checkedBorder", checkedBorder);
			// The overlay takes the content area's row, column, border brush and corner radius
			// through observables, so it keeps covering that cell even when those values change.
			// Only its thickness comes from the theme.
			checkedBorder.Bind(Grid.RowProperty, contentArea.GetObservable(Grid.RowProperty));
			checkedBorder.Bind(Grid.ColumnProperty, contentArea.GetObservable(Grid.ColumnProperty));
			checkedBorder.Bind(Border.BorderBrushProperty, contentArea.GetObservable(Border.BorderBrushProperty));
			SetTemplateValue(checkedBorder, Border.BorderThicknessProperty, ProvideThemeResource(ThemeResourceKind.ButtonBorderThicknessChecked));
			checkedBorder.Bind(Border.CornerRadiusProperty, contentArea.GetObservable(Border.CornerRadiusProperty));
			// The overlay starts hidden, like the medium label, so a style can show it at a higher
			// priority.
			checkedBorder.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

			// Popup toggle
			var popupToggle = new Border { Name = "PART_PopupToggle" };
			// The PART_ name lets the templated control find this element as the toggle for its
			// popup.
			rootPanel.Children.Add(popupToggle);
			nameScope?.Register("PART_PopupToggle", popupToggle);
			popupToggle.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
			popupToggle.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
			popupToggle.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
			popupToggle.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
			popupToggle.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty) {
				Converter = FindConverter("RightThicknessConverter")
			});
			popupToggle.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty) {
				Converter = FindConverter("RightCornerRadiusConverter")
			});

			var label = new TwoLineLabel { Name = "label" };
			popupToggle.Child = label;
			nameScope?.Register("label", label);
			// The label draws only the popup indicator area in single-line mode. Its margin
			// follows the control's PopupIndicatorMargin.
			label.Bind(Layoutable.MarginProperty, new TemplateBinding(BarSplitButton.PopupIndicatorMarginProperty));
			label.SetValue(TwoLineLabel.UseSingleLineProperty, true, BindingPriority.Template);
			label.SetValue(TwoLineLabel.HasPopupProperty, true, BindingPriority.Template);
			label.Bind(TwoLineLabel.PopupIndicatorTemplateProperty, new TemplateBinding(BarPopupButtonBase.PopupIndicatorTemplateProperty));
			label.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);

			// Separator
			var separator = new Rectangle { Name = "separator" };
			// The separator is added after the toggle, so at equal ZIndex it draws on top of the
			// toggle in the same cell. It is one unit wide, aligned to the left edge of column 1,
			// and filled with the control's border brush, so it marks the line between the two
			// halves.
			rootPanel.Children.Add(separator);
			nameScope?.Register("separator", separator);
			separator.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
			separator.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
			separator.SetValue(Layoutable.WidthProperty, 1d, BindingPriority.Template);
			separator.Bind(Shape.FillProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
			separator.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left, BindingPriority.Template);

			// Popup
			var popup = new ChromedPopup { Name = "PART_Popup" };
			rootPanel.Children.Add(popup);
			nameScope?.Register("PART_Popup", popup);
			popup.SetValue(Popup.InheritsTransformProperty, true, BindingPriority.Template);
			// With light dismiss on, a press outside the popup closes it. The pass-through setting
			// below controls whether that press also reaches the element underneath.
			popup.SetValue(Popup.IsLightDismissEnabledProperty, true, BindingPriority.Template);
			popup.Bind(Popup.IsOpenProperty, new TemplateBinding(MenuBase.IsOpenProperty));
			SetTemplateValue(popup, Popup.OverlayDismissEventPassThroughProperty, ProvideThemeResource(ThemeResourceKind.PopupOverlayDismissEventPassThrough));
			popup.SetValue(ChromedPopup.PaddingProperty, new Thickness(0, 0, 0, 0), BindingPriority.Template);
			// The popup is anchored to the toggle rather than the whole grid, so with Bottom
			// placement it opens below the toggle.
			popup.PlacementTarget = popupToggle;
			popup.SetValue(Popup.PlacementProperty, PlacementMode.Bottom, BindingPriority.Template);

			var popupContentHost = new ResizablePopupContentHost { Name = "PART_PopupContentHost" };
			popup.ChromeChild = popupContentHost;
			nameScope?.Register("PART_PopupContentHost", popupContentHost);
			// The scroll bar visibility set on the control through the attached ScrollViewer
			// properties is forwarded to the popup's content host.
			popupContentHost.Bind(ScrollViewer.HorizontalScrollBarVisibilityProperty, new TemplateBinding(ScrollViewer.HorizontalScrollBarVisibilityProperty));
			popupContentHost.Bind(ScrollViewer.VerticalScrollBarVisibilityProperty, new TemplateBinding(ScrollViewer.VerticalScrollBarVisibilityProperty));

			var itemsPresenter = new ItemsPresenter { Name = "PART_ItemsPresenter" };
			popupContentHost.Child = itemsPresenter;
			nameScope?.Register("PART_ItemsPresenter", itemsPresenter);
			SetTemplateValue(itemsPresenter, Layoutable.MarginProperty, ProvideThemeResource(ThemeResourceKind.MenuPopupItemsPresenterMargin));
			// Making the presenter a shared size scope lets grids inside the items that use the
			// same SharedSizeGroup line their columns up across all menu items.
			itemsPresenter.SetValue(Grid.IsSharedSizeScopeProperty, true, BindingPriority.Template);
			itemsPresenter.Bind(ItemsPresenter.ItemsPanelProperty, new TemplateBinding(ItemsControl.ItemsPanelProperty));
			// With Once, Tab moves focus into the item list a single time, and the next Tab leaves
			// the list instead of stepping through every item.
			itemsPresenter.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Once, BindingPriority.Template);

			// The caller gets the grid as the template root; every other element is reachable only
			// through it or through the name scope.
			return rootPanel;
		}
	}
}
