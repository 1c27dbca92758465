/*
 * Builds the ribbon's quick access toolbar, tab-row toolbar and tab controls in code, binding each
 * property by name to the same-named property of the control's DataContext. The two template
 * methods wrap their factories in FuncDataTemplate so that a RibbonTabRowToolBarViewModel or
 * RibbonTabViewModel item gets a freshly built control. Each factory sets its bindings between
 * BeginInit and EndInit, so the control finishes initialization with all bindings in place.
 */
namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm;

using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Templates;
using global::Avalonia.Data;
using global::Avalonia.Input;
using global::Avalonia.Styling;

using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;

public partial class BarsMvvmResources : Styles {

    private static Control CreateQuickAccessToolBar()
    {
        var toolBar = new RibbonQuickAccessToolBar();
        toolBar.BeginInit();
        // These paths have no explicit source, so they resolve against whatever DataContext the
        // returned control ends up with; the view model must expose properties with exactly these
        // names.
        toolBar.Bind(RibbonQuickAccessToolBar.CommonItemsProperty, new Binding("CommonItems"));
        toolBar.Bind(RibbonQuickAccessToolBar.IsCustomizeButtonVisibleProperty, new Binding("IsCustomizeButtonVisible"));
        toolBar.Bind(ItemsControl.ItemsSourceProperty, new Binding("Items"));
        toolBar.Bind(Control.TagProperty, new Binding("Tag"));
        toolBar.EndInit();
        return toolBar;
    }

    private static IDataTemplate CreateTabRowToolBarTemplate()
    {
        // Both lambda parameters are discarded, so the control never reads the item directly;
        // every build creates a new toolbar, and its bindings pick up the item through its
        // DataContext.
        return new FuncDataTemplate<RibbonTabRowToolBarViewModel>((_, _) => CreateTabRowToolBar());
    }

    private static Control CreateTabRowToolBar()
    {
        var toolBar = new RibbonTabRowToolBar();
        toolBar.BeginInit();
        toolBar.Bind(Visual.IsVisibleProperty, new Binding("IsVisible"));
        toolBar.Bind(ItemsControl.ItemsSourceProperty, new Binding("Items"));
        toolBar.Bind(Control.TagProperty, new Binding("Tag"));
        toolBar.EndInit();
        return toolBar;
    }

    private static IDataTemplate CreateTabTemplate()
    {
        // A new RibbonTabItem is built per RibbonTabViewModel.
        return new FuncDataTemplate<RibbonTabViewModel>((_, _) => CreateTabItem());
    }

    private static Control CreateTabItem()
    {
        var tabItem = new RibbonTabItem();
        tabItem.BeginInit();
        // The tab's key, labels, variants, state and items all come from the view model, so they
        // are changed there rather than on the control.
        tabItem.Bind(RibbonTabItem.ContextualTabGroupKeyProperty, new Binding("ContextualTabGroupKey"));
        tabItem.Bind(RibbonTabItem.ControlVariantsProperty, new Binding("ControlVariants"));
        tabItem.Bind(RibbonTabItem.GroupVariantsProperty, new Binding("GroupVariants"));
        tabItem.Bind(RibbonTabItem.HeaderToolTipProperty, new Binding("HeaderToolTip"));
        tabItem.Bind(InputElement.IsEnabledProperty, new Binding("IsEnabled"));
        tabItem.Bind(Visual.IsVisibleProperty, new Binding("IsVisible"));
        tabItem.Bind(ItemsControl.ItemsSourceProperty, new Binding("Items"));
        tabItem.Bind(RibbonTabItem.KeyProperty, new Binding("Key"));
        tabItem.Bind(RibbonTabItem.KeyTipTextProperty, new Binding("KeyTipText"));
        tabItem.Bind(RibbonTabItem.LabelProperty, new Binding("Label"));
        tabItem.Bind(Control.TagProperty, new Binding("Tag"));
        tabItem.Bind(RibbonTabItem.TitleProperty, new Binding("Title"));
        tabItem.EndInit();
        return tabItem;
    }
}
