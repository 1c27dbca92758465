/*
 * Builds, in code, the visual tree of a gallery control's template and returns its root Grid. The
 * root holds a collapsed popup button and a bordered expanded area; neither sets a row or column,
 * so they overlap in the same cell. The expanded area is a three-row, two-column grid: an items
 * presenter spans every row of the star column, and scroll-up, scroll-down and more buttons stack
 * in the auto column. Template bindings forward the templated parent's properties to these parts,
 * and named parts are registered in the context's name scope. The shared context `that` carries
 * the root under construction and the target property set around each compiled binding's
 * ProvideValue call.
 */
#pragma warning disable

#pragma warning disable 436 // Type conflicts with imported type

namespace CompiledAvaloniaXaml
{
    public partial class CompiledXamlBuilders
    {
        private partial class BarMenuBuilders
        {
            /// <summary>
            /// Returns the same Grid stored as the context's IntermediateRoot, typed as object,
            /// after every child and binding has been attached.
            /// </summary>
            public static object Build_101(System.IServiceProvider b)
            {
                // One context serves the whole build: every name registration, compiled binding
                // and static resource lookup below goes through it.
                XamlIlContext.Context<Avalonia.Styling.Styles> that = CreateContext(b);
                var root = new Avalonia.Controls.Grid();
                that.IntermediateRoot = root;

                // Collapsed button
                var collapsedButton = new QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonGalleryCollapsedButton();
                // No Grid.Row or Grid.Column is set, so this button and the expanded border below
                // both sit in cell 0,0 and overlap.
                root.Children.Add(collapsedButton);
                collapsedButton.Name = "PART_CollapsedButton";
                // The string given to Name and to Register must match, because lookups by name go
                // through this scope.
                that.AvaloniaNameScope.Register("PART_CollapsedButton", collapsedButton);
                // Each TemplateBinding follows the templated parent's property one way; label,
                // title and icons come from BarGalleryBase properties, key tip and tooltip from
                // RibbonGallery properties.
                collapsedButton.Bind(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.LabelProperty, new Avalonia.Data.TemplateBinding(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarGalleryBase.LabelProperty).ProvideValue());
                collapsedButton.Bind(QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarPopupButton.TitleProperty, new Avalonia.Data.TemplateBinding(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarGalleryBase.TitleProperty).ProvideValue());
                collapsedButton.Bind(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.LargeIconProperty, new Avalonia.Data.TemplateBinding(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarGalleryBase.LargeIconProperty).ProvideValue());
                collapsedButton.Bind(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.SmallIconProperty, new Avalonia.Data.TemplateBinding(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarGalleryBase.SmallIconProperty).ProvideValue());
                collapsedButton.Bind(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.KeyTipTextProperty, new Avalonia.Data.TemplateBinding(QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonGallery.KeyTipTextProperty).ProvideValue());
                collapsedButton.Bind(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.ToolTipProperty, new Avalonia.Data.TemplateBinding(QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonGallery.CollapsedButtonToolTipProperty).ProvideValue());
                // The more button binds the same two popup commands, so both popup buttons raise
                // the same parent commands.
                collapsedButton.Bind(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.PopupClosedCommandProperty, new Avalonia.Data.TemplateBinding(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarMenuGalleryHostBase.PopupClosedCommandProperty).ProvideValue());
                collapsedButton.Bind(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.PopupOpeningCommandProperty, new Avalonia.Data.TemplateBinding(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarMenuGalleryHostBase.PopupOpeningCommandProperty).ProvideValue());

                // Expanded element
                var expandedElement = new Avalonia.Controls.Border();
                root.Children.Add(expandedElement);
                expandedElement.Name = "PART_ExpandedElement";
                that.AvaloniaNameScope.Register("PART_ExpandedElement", expandedElement);
                // The expanded border takes its background, brush, thickness and corner radius
                // from the templated parent rather than fixed values.
                expandedElement.Bind(Avalonia.Controls.Border.BackgroundProperty, new Avalonia.Data.TemplateBinding(Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty).ProvideValue());
                expandedElement.Bind(Avalonia.Controls.Border.BorderBrushProperty, new Avalonia.Data.TemplateBinding(Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty).ProvideValue());
                expandedElement.Bind(Avalonia.Controls.Border.BorderThicknessProperty, new Avalonia.Data.TemplateBinding(Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty).ProvideValue());
                expandedElement.Bind(Avalonia.Controls.Border.CornerRadiusProperty, new Avalonia.Data.TemplateBinding(Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty).ProvideValue());
                // Fixed values here are set at Template priority, like the other constant settings
                // in this method, rather than as local values.
                expandedElement.SetValue(Avalonia.Layout.Layoutable.VerticalAlignmentProperty, Avalonia.Layout.VerticalAlignment.Center, Avalonia.Data.BindingPriority.Template);

                var expandedGrid = new Avalonia.Controls.Grid();
                expandedElement.Child = expandedGrid;
                // The -1 margin pushes the grid one unit outward on every side. With a border
                // thickness of 1, the grid's outer edge lands on the border's outer edge, so the
                // right-hand buttons cover the border's right, top and bottom edges.
                expandedGrid.SetValue(Avalonia.Layout.Layoutable.MarginProperty, new Avalonia.Thickness(-1d, -1d, -1d, -1d), Avalonia.Data.BindingPriority.Template);
                // Three equal star rows split the height. A grid 60 high gives rows of 20, holding
                // scroll up in row 0, scroll down in row 1 and more in row 2.
                expandedGrid.RowDefinitions = new Avalonia.Controls.RowDefinitions
                {
                    new Avalonia.Controls.RowDefinition(new Avalonia.Controls.GridLength(1.0, Avalonia.Controls.GridUnitType.Star)),
                    new Avalonia.Controls.RowDefinition(new Avalonia.Controls.GridLength(1.0, Avalonia.Controls.GridUnitType.Star)),
                    new Avalonia.Controls.RowDefinition(new Avalonia.Controls.GridLength(1.0, Avalonia.Controls.GridUnitType.Star))
                };
                // Column 1 is Auto-sized to its widest button; column 0 takes all remaining width
                // for the items.
                expandedGrid.ColumnDefinitions = new Avalonia.Controls.ColumnDefinitions
                {
                    new Avalonia.Controls.ColumnDefinition(new Avalonia.Controls.GridLength(1.0, Avalonia.Controls.GridUnitType.Star)),
                    new Avalonia.Controls.ColumnDefinition(new Avalonia.Controls.GridLength(0.0, Avalonia.Controls.GridUnitType.Auto))
                };

                // Items
                var itemsBorder = new Avalonia.Controls.Border();
                expandedGrid.Children.Add(itemsBorder);
                // The 1,1,0,1 margin undoes the grid's -1 offset on left, top and bottom, keeping
                // the items inside the border. The right side is left at 0 so the items meet the
                // button column.
                itemsBorder.SetValue(Avalonia.Layout.Layoutable.MarginProperty, new Avalonia.Thickness(1d, 1d, 0d, 1d), Avalonia.Data.BindingPriority.Template);
                // Spanning all three rows in column 0 gives the items the full height.
                // ClipToBounds hides items that lie outside this border.
                itemsBorder.SetValue(Avalonia.Controls.Grid.RowSpanProperty, 3, Avalonia.Data.BindingPriority.Template);
                itemsBorder.SetValue(Avalonia.Visual.ClipToBoundsProperty, true, Avalonia.Data.BindingPriority.Template);

                var itemsPresenter = new Avalonia.Controls.Presenters.ItemsPresenter();
                itemsBorder.Child = itemsPresenter;
                itemsPresenter.Name = "itemsPresenter";
                that.AvaloniaNameScope.Register("itemsPresenter", itemsPresenter);
                // The presenter uses the parent's ItemsPanel, and the parent's Padding becomes the
                // presenter's Margin.
                itemsPresenter.Bind(Avalonia.Controls.Presenters.ItemsPresenter.ItemsPanelProperty, new Avalonia.Data.TemplateBinding(Avalonia.Controls.ItemsControl.ItemsPanelProperty).ProvideValue());
                itemsPresenter.Bind(Avalonia.Layout.Layoutable.MarginProperty, new Avalonia.Data.TemplateBinding(Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty).ProvideValue());
                // MaxHeight is taken from the parent's MaxItemsPresenterHeight, which caps how
                // tall the visible item area can grow.
                itemsPresenter.Bind(Avalonia.Layout.Layoutable.MaxHeightProperty, new Avalonia.Data.TemplateBinding(QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonGallery.MaxItemsPresenterHeightProperty).ProvideValue());
                // Tab navigation is set to Local on the presenter.
                itemsPresenter.SetValue(Avalonia.Input.KeyboardNavigation.TabNavigationProperty, Avalonia.Input.KeyboardNavigationMode.Local, Avalonia.Data.BindingPriority.Template);
                // The theme's animation flag is switched off on the presenter at Template
                // priority.
                itemsPresenter.SetValue(QuaneniaSoftware.UI.Avalonia.Themes.ThemeProperties.IsAnimationEnabledProperty, false, Avalonia.Data.BindingPriority.Template);

                // Scroll up button
                var scrollUpButton = new QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonGalleryScrollUpButton();
                expandedGrid.Children.Add(scrollUpButton);
                scrollUpButton.Name = "scrollUpButton";
                that.AvaloniaNameScope.Register("scrollUpButton", scrollUpButton);
                // Row is left at its default of 0, so this button sits top-right.
                scrollUpButton.SetValue(Avalonia.Controls.Grid.ColumnProperty, 1, Avalonia.Data.BindingPriority.Template);
                // The path starts at the templated parent and reads ScrollUpCommand. The getter
                // casts the parent to RibbonGallery, so a parent of another type throws
                // InvalidCastException. A null setter makes the property read-only. The INPC
                // accessor follows PropertyChanged notifications.
                var scrollUpCommandBinding = new Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().TemplatedParent().Property(new Avalonia.Data.Core.ClrPropertyInfo(nameof(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarGalleryBase.ScrollUpCommand), static o => ((QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonGallery)o).ScrollUpCommand, null, typeof(System.Windows.Input.ICommand)), Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                // The target property is set only around this ProvideValue call and reset to null
                // right after, so later providers do not see a stale target.
                that.ProvideTargetProperty = Avalonia.Controls.Button.CommandProperty;
                var scrollUpCommand = scrollUpCommandBinding.ProvideValue(that);
                that.ProvideTargetProperty = null;
                scrollUpButton.Bind(Avalonia.Controls.Button.CommandProperty, scrollUpCommand);
                var scrollUpCornerRadius = new Avalonia.Data.TemplateBinding(Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty);
                // The converter is found by resource key and cast to IValueConverter, so a missing
                // resource or one of another type fails here. The button's corner radius then
                // follows the parent's radius through that converter.
                scrollUpCornerRadius.Converter = (Avalonia.Data.Converters.IValueConverter)new Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension("TopRightCornerRadiusConverter").ProvideValue(that);
                scrollUpButton.Bind(Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty, scrollUpCornerRadius.ProvideValue());

                // Scroll down button
                var scrollDownButton = new QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonGalleryScrollDownButton();
                expandedGrid.Children.Add(scrollDownButton);
                scrollDownButton.Name = "scrollDownButton";
                that.AvaloniaNameScope.Register("scrollDownButton", scrollDownButton);
                // Row 1, column 1 puts this button in the middle of the button column. Unlike the
                // other two buttons, it binds no corner radius.
                scrollDownButton.SetValue(Avalonia.Controls.Grid.RowProperty, 1, Avalonia.Data.BindingPriority.Template);
                scrollDownButton.SetValue(Avalonia.Controls.Grid.ColumnProperty, 1, Avalonia.Data.BindingPriority.Template);
                // This binding follows the same pattern as the scroll-up command, but reads
                // ScrollDownCommand instead.
                var scrollDownCommandBinding = new Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().TemplatedParent().Property(new Avalonia.Data.Core.ClrPropertyInfo(nameof(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarGalleryBase.ScrollDownCommand), static o => ((QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonGallery)o).ScrollDownCommand, null, typeof(System.Windows.Input.ICommand)), Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                that.ProvideTargetProperty = Avalonia.Controls.Button.CommandProperty;
                var scrollDownCommand = scrollDownCommandBinding.ProvideValue(that);
                that.ProvideTargetProperty = null;
                scrollDownButton.Bind(Avalonia.Controls.Button.CommandProperty, scrollDownCommand);

                // More button
                var moreButton = new QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonGalleryMoreButton();
                expandedGrid.Children.Add(moreButton);
                moreButton.Name = "PART_MoreButton";
                that.AvaloniaNameScope.Register("PART_MoreButton", moreButton);
                // Row 2, column 1 puts this button bottom-right.
                moreButton.SetValue(Avalonia.Controls.Grid.RowProperty, 2, Avalonia.Data.BindingPriority.Template);
                moreButton.SetValue(Avalonia.Controls.Grid.ColumnProperty, 1, Avalonia.Data.BindingPriority.Template);
                var moreCornerRadius = new Avalonia.Data.TemplateBinding(Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty);
                // This converter is resolved by key in the same way as the scroll-up button's, but
                // uses a different resource.
                moreCornerRadius.Converter = (Avalonia.Data.Converters.IValueConverter)new Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension("BottomRightCornerRadiusConverter").ProvideValue(that);
                moreButton.Bind(Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty, moreCornerRadius.ProvideValue());
                // This button takes the same key tip text as the collapsed button.
                moreButton.Bind(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.KeyTipTextProperty, new Avalonia.Data.TemplateBinding(QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonGallery.KeyTipTextProperty).ProvideValue());
                moreButton.Bind(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.PopupClosedCommandProperty, new Avalonia.Data.TemplateBinding(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarMenuGalleryHostBase.PopupClosedCommandProperty).ProvideValue());
                moreButton.Bind(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.PopupOpeningCommandProperty, new Avalonia.Data.TemplateBinding(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarMenuGalleryHostBase.PopupOpeningCommandProperty).ProvideValue());

                // The root Grid itself is returned, not a wrapper, with all parts registered in
                // the context's name scope.
                return that.IntermediateRoot;
            }
        }
    }
}
