/*
 * Builds the ribbon's control template as a tree of controls. The root grid has three rows: an
 * upper quick access toolbar slot, a tab row and a shadowed content area. The tab row holds the
 * contextual tab groups, the application button, the tab headers and a toolbar. The content area
 * stacks the primary items and options button, a lower quick access toolbar and a footer. Most
 * values are template bindings to the Ribbon or values set at template priority, and two come from
 * theme resources through SetThemeResourceValue.
 */
using System;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Converters;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;

public partial class CompiledXamlBuilders
{
	private partial class BarMenuBuilders
	{
		/// <summary>
		/// Builds the content of the ribbon control template.
		/// </summary>
		/// <param name="serviceProvider">The service provider of the template.</param>
		/// <returns>The root of the template content.</returns>
		public static object BuildTemplate3(IServiceProvider serviceProvider)
		{
			// The as-cast leaves nameScope null when no INameScope is supplied. Every later
			// Register call is then skipped through ?., so parts still get their Name but are not
			// registered for lookup.
			var nameScope = serviceProvider.GetService(typeof(INameScope)) as INameScope;

			// Root
			var rootGrid = new Grid
			{
				RowDefinitions = new RowDefinitions("Auto,Auto,Auto"),
				ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto"),
			};
			// BoolConverters.Not inverts the flag, so the whole template is hidden while the
			// Ribbon is collapsed: IsCollapsed true gives IsVisible false.
			rootGrid.Bind(Visual.IsVisibleProperty, new TemplateBinding(Ribbon.IsCollapsedProperty) { Converter = BoolConverters.Not });

			// Quick access toolbar above
			var qatAbovePresenter = new ContentPresenter();
			// With no row or column set, this presenter sits in row 0, column 0, and the column
			// span set next stretches it across all three columns above the tab row.
			rootGrid.Children.Add(qatAbovePresenter);
			qatAbovePresenter.Name = "PART_QatAbovePresenter";
			nameScope?.Register("PART_QatAbovePresenter", qatAbovePresenter);
			// Template priority lets a local value set later by code take precedence over these
			// template defaults.
			qatAbovePresenter.SetValue(Grid.ColumnSpanProperty, 3, BindingPriority.Template);
			// Starts hidden at template priority, so it shows only if a higher-priority value
			// turns it on.
			qatAbovePresenter.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

			// Contextual tab groups
			var contextualTabGroupItemsControl = new RibbonContextualTabGroupItemsControl();
			rootGrid.Children.Add(contextualTabGroupItemsControl);
			contextualTabGroupItemsControl.Name = "PART_ContextualTabGroupItemsControl";
			nameScope?.Register("PART_ContextualTabGroupItemsControl", contextualTabGroupItemsControl);
			// This shares row 1, column 1 with the tab headers. It is added earlier, so the
			// headers are drawn over it unless a ZIndex changes the order.
			contextualTabGroupItemsControl.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
			contextualTabGroupItemsControl.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
			contextualTabGroupItemsControl.Bind(ItemsControl.ItemsSourceProperty, new TemplateBinding(Ribbon.ContextualTabGroupsProperty));

			// Application button
			var applicationButtonPresenter = new ContentPresenter();
			// Takes row 1 and the default column 0, an Auto column to the left of the tabs. Its
			// visibility follows IsApplicationButtonVisible.
			rootGrid.Children.Add(applicationButtonPresenter);
			applicationButtonPresenter.Name = "PART_ApplicationButtonPresenter";
			nameScope?.Register("PART_ApplicationButtonPresenter", applicationButtonPresenter);
			applicationButtonPresenter.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
			applicationButtonPresenter.Bind(Visual.IsVisibleProperty, new TemplateBinding(Ribbon.IsApplicationButtonVisibleProperty));

			// Tab headers
			var tabHeaderItemsControl = new RibbonTabHeaderItemsControl();
			rootGrid.Children.Add(tabHeaderItemsControl);
			tabHeaderItemsControl.Name = "PART_TabHeaderItemsControl";
			nameScope?.Register("PART_TabHeaderItemsControl", tabHeaderItemsControl);
			tabHeaderItemsControl.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
			tabHeaderItemsControl.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
			// TwoWay lets the popup state flow both ways, so opening or closing it from the
			// headers updates the Ribbon's IsMinimizedPopupOpen.
			tabHeaderItemsControl.Bind(RibbonTabHeaderItemsControl.IsMinimizedPopupOpenProperty, new TemplateBinding(Ribbon.IsMinimizedPopupOpenProperty) { Mode = BindingMode.TwoWay });
			tabHeaderItemsControl.Bind(Visual.IsVisibleProperty, new TemplateBinding(Ribbon.AreTabsVisibleProperty));
			// The minimized popup reuses the Ribbon's background, corner radius and foreground,
			// matching the expanded content area.
			tabHeaderItemsControl.Bind(RibbonTabHeaderItemsControl.MinimizedPopupBackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
			tabHeaderItemsControl.Bind(RibbonTabHeaderItemsControl.MinimizedPopupCornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));
			tabHeaderItemsControl.Bind(RibbonTabHeaderItemsControl.MinimizedPopupForegroundProperty, new TemplateBinding(TemplatedControl.ForegroundProperty));

			// Tab row toolbar
			var tabRowToolBarPresenter = new ContentPresenter();
			rootGrid.Children.Add(tabRowToolBarPresenter);
			tabRowToolBarPresenter.Name = "PART_TabRowToolBarPresenter";
			nameScope?.Register("PART_TabRowToolBarPresenter", tabRowToolBarPresenter);
			tabRowToolBarPresenter.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
			// Column 2 is Auto, so this toolbar sits right of the tabs, with 3 units of margin
			// above and below.
			tabRowToolBarPresenter.SetValue(Grid.ColumnProperty, 2, BindingPriority.Template);
			tabRowToolBarPresenter.SetValue(Layoutable.MarginProperty, new Thickness(0, 3, 0, 3), BindingPriority.Template);

			// Content container shadow
			var expandedShadow = new ShadowChrome();
			rootGrid.Children.Add(expandedShadow);
			expandedShadow.Name = "expandedShadow";
			nameScope?.Register("expandedShadow", expandedShadow);
			// The shadow fills row 2 across all three columns at elevation 3, and it wraps the
			// whole content area.
			expandedShadow.SetValue(Grid.RowProperty, 2, BindingPriority.Template);
			expandedShadow.SetValue(Grid.ColumnSpanProperty, 3, BindingPriority.Template);
			expandedShadow.SetValue(ShadowChrome.ElevationProperty, 3, BindingPriority.Template);
			// Hiding the shadow hides its child border and everything in it as well.
			expandedShadow.Bind(Visual.IsVisibleProperty, new TemplateBinding(Ribbon.IsContentContainerVisibleProperty));
			SetThemeResourceValue(serviceProvider, expandedShadow, ShadowChrome.ShadowOpacityProperty, ThemeResourceKind.RibbonShadowOpacity);

			// Content container
			var contentBorder = new Border();
			expandedShadow.Child = contentBorder;
			contentBorder.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
			contentBorder.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
			contentBorder.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
			contentBorder.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));

			// The stack panel orders its children top to bottom: primary content, quick access
			// separator, lower quick access toolbar, footer separator, footer.
			var contentStackPanel = new StackPanel();
			contentBorder.Child = contentStackPanel;
			contentStackPanel.SetValue(BorderChildClipConverter.ClipToContainingBorderProperty, true, BindingPriority.Template);

			// Primary content
			var primaryContentHost = new Decorator();
			// The Decorator host and the keyboard navigation container inside it are registered
			// separately, so each can be found by name on its own.
			contentStackPanel.Children.Add(primaryContentHost);
			primaryContentHost.Name = "PART_PrimaryContentHost";
			nameScope?.Register("PART_PrimaryContentHost", primaryContentHost);

			var primaryContent = new CustomKeyboardNavigationContainer();
			primaryContentHost.Child = primaryContent;
			primaryContent.Name = "PART_PrimaryContent";
			nameScope?.Register("PART_PrimaryContent", primaryContent);

			// The star column gives the items all remaining width, and the Auto column fits the
			// options button. The Ribbon's Padding becomes this grid's margin.
			var primaryContentGrid = new Grid
			{
				ColumnDefinitions = new ColumnDefinitions("*,Auto"),
			};
			primaryContent.Child = primaryContentGrid;
			primaryContentGrid.Bind(Layoutable.MarginProperty, new TemplateBinding(TemplatedControl.PaddingProperty));

			var itemsPresenter = new ItemsPresenter();
			primaryContentGrid.Children.Add(itemsPresenter);
			itemsPresenter.Name = "PART_ItemsPresenter";
			nameScope?.Register("PART_ItemsPresenter", itemsPresenter);
			// The panel used to lay out the items comes from the Ribbon's ItemsPanel.
			itemsPresenter.Bind(ItemsPresenter.ItemsPanelProperty, new TemplateBinding(ItemsControl.ItemsPanelProperty));

			// Options button
			var optionsButton = new RibbonOptionsButton();
			primaryContentGrid.Children.Add(optionsButton);
			optionsButton.Name = "optionsButton";
			nameScope?.Register("optionsButton", optionsButton);
			optionsButton.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
			// Sits in the Auto column, aligned to the bottom, with 3 units of margin on the left
			// and bottom.
			optionsButton.SetValue(Layoutable.MarginProperty, new Thickness(3, 0, 0, 3), BindingPriority.Template);
			optionsButton.Bind(Visual.IsVisibleProperty, new TemplateBinding(Ribbon.IsOptionsButtonVisibleProperty));
			optionsButton.Bind(BarPopupButtonBase.KeyTipTextProperty, new TemplateBinding(Ribbon.OptionsButtonKeyTipTextProperty));
			optionsButton.Bind(BarPopupButtonBase.LabelProperty, new TemplateBinding(Ribbon.OptionsButtonLabelProperty));
			optionsButton.Bind(ToolTip.TipProperty, new TemplateBinding(Ribbon.OptionsButtonToolTipProperty));
			optionsButton.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Bottom, BindingPriority.Template);
			// A RelativeSource binding to the templated parent with no path yields the Ribbon
			// itself, which becomes the options button's root bar control.
			optionsButton.Bind(BarControlService.RootBarControlProperty, new ReflectionBinding
			{
				RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent),
			});

			// Quick access toolbar below
			var qatBelowSeparator = new Rectangle();
			contentStackPanel.Children.Add(qatBelowSeparator);
			qatBelowSeparator.Name = "qatBelowSeparator";
			nameScope?.Register("qatBelowSeparator", qatBelowSeparator);
			// A 1-unit-high rectangle filled with the border brush forms the line. It shows only
			// when IsQuickAccessToolBarSeparatorVisible is true.
			qatBelowSeparator.SetValue(Layoutable.HeightProperty, 1d, BindingPriority.Template);
			qatBelowSeparator.Bind(Shape.FillProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
			qatBelowSeparator.Bind(Visual.IsVisibleProperty, new TemplateBinding(Ribbon.IsQuickAccessToolBarSeparatorVisibleProperty));

			var qatBelowPresenter = new ContentPresenter();
			contentStackPanel.Children.Add(qatBelowPresenter);
			qatBelowPresenter.Name = "PART_QatBelowPresenter";
			nameScope?.Register("PART_QatBelowPresenter", qatBelowPresenter);
			// Like the upper slot, this starts hidden at template priority.
			qatBelowPresenter.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

			// Footer
			var footerSeparator = new Rectangle();
			contentStackPanel.Children.Add(footerSeparator);
			footerSeparator.Name = "footerSeparator";
			nameScope?.Register("footerSeparator", footerSeparator);
			// The footer separator is also 1 unit high, filled with the border brush and shown
			// only when IsFooterSeparatorVisible is true.
			footerSeparator.SetValue(Layoutable.HeightProperty, 1d, BindingPriority.Template);
			footerSeparator.Bind(Shape.FillProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
			footerSeparator.Bind(Visual.IsVisibleProperty, new TemplateBinding(Ribbon.IsFooterSeparatorVisibleProperty));

			var footerBorder = new Border();
			contentStackPanel.Children.Add(footerBorder);
			// The footer background comes from a theme resource, not from the Ribbon. Its
			// visibility follows IsFooterVisible.
			SetThemeResourceValue(serviceProvider, footerBorder, Border.BackgroundProperty, ThemeResourceKind.RibbonFooterBackgroundBrush);
			footerBorder.Bind(Visual.IsVisibleProperty, new TemplateBinding(Ribbon.IsFooterVisibleProperty));

			var footerPresenter = new ContentPresenter();
			footerBorder.Child = footerPresenter;
			footerPresenter.Name = "PART_FooterPresenter";
			nameScope?.Register("PART_FooterPresenter", footerPresenter);

			// Only the root grid is returned. Every other element is reachable through it, and the
			// named parts are also reachable through the name scope.
			return rootGrid;
		}

		/// <summary>
		/// Applies a theme resource to a property of the specified target.
		/// </summary>
		/// <param name="serviceProvider">The service provider of the template.</param>
		/// <param name="target">The target object.</param>
		/// <param name="property">The target property.</param>
		/// <param name="kind">The theme resource kind.</param>
		private static void SetThemeResourceValue(IServiceProvider serviceProvider, AvaloniaObject target, AvaloniaProperty property, ThemeResourceKind kind)
		{
			// The extension gets a provider that answers IProvideValueTarget with this target and
			// property and passes every other request to the template's provider.
			var value = new ThemeResourceExtension(kind).ProvideValue(new ProvideValueTargetServiceProvider(serviceProvider, target, property));
			// If the result is a binding, Bind attaches it to the property. Any other value is
			// stored directly at template priority.
			if (value is BindingBase binding)
				target.Bind(property, binding);
			else
				target.SetValue(property, value, BindingPriority.Template);
		}

		/// <summary>
		/// Provides the target of a markup extension value.
		/// </summary>
		private sealed class ProvideValueTargetServiceProvider : IServiceProvider, IProvideValueTarget
		{
			/// <summary>
			/// The template's own provider, which answers every service except IProvideValueTarget.
			/// </summary>
			private readonly IServiceProvider parent;

			public ProvideValueTargetServiceProvider(IServiceProvider parent, object targetObject, object targetProperty)
			{
				this.parent = parent;
				this.TargetObject = targetObject;
				this.TargetProperty = targetProperty;
			}

			public object TargetObject { get; }

			public object TargetProperty { get; }

			/// <summary>
			/// Returns itself for IProvideValueTarget, so the extension can read TargetObject and
			/// TargetProperty. Any other request goes to the parent, which may return null.
			/// </summary>
			public object? GetService(Type serviceType)
				=> serviceType == typeof(IProvideValueTarget) ? this : parent.GetService(serviceType);
		}
	}
}
