/*
 * Builds two pieces of the ribbon backstage theme as objects. One is a backstage tab item whose
 * properties follow its data context. The other is a data template for `RibbonBackstageViewModel`
 * whose visual tree is built later, by `Build_18`, each time the template is used. Both methods
 * take the service provider of the markup runtime and return the object as `object`.
 */
using System;
using CompiledAvaloniaXaml;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Data;
using Avalonia.Controls.Templates;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Controls;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Media;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;
using Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Navigation;
using Avalonia.Media.Transformation;
using QuaneniaSoftware.UI.Avalonia.Controls.Input;
namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm;

public partial class BarsMvvmResources : global::Avalonia.Styling.Styles
{
    partial class XamlClosure_1
    {
        /// <summary>
        /// Creates one `RibbonBackstageTabItem` and binds its properties to its data context. The
        /// bindings are applied between `BeginInit` and `EndInit`, so the control treats them as
        /// one initialization batch.
        /// </summary>
        public static object Build_16(IServiceProvider serviceProvider)
        {
            var tabItem = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstageTabItem();
            ((global::System.ComponentModel.ISupportInitialize)(tabItem)).BeginInit();
            // A `Binding` built from a path alone resolves against the tab item's `DataContext`.
            // Each tab therefore shows the matching properties of whatever item it is bound to,
            // and a missing property leaves that value unset.
            _ = tabItem.Bind(global::Avalonia.Controls.ContentControl.ContentProperty, new global::Avalonia.Data.Binding("Content"));
            _ = tabItem.Bind(global::Avalonia.Controls.ContentControl.ContentTemplateProperty, new global::Avalonia.Data.Binding("ContentTemplate"));
            _ = tabItem.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstageTabItem.HeaderAlignmentProperty, new global::Avalonia.Data.Binding("HeaderAlignment"));
            _ = tabItem.Bind(global::Avalonia.Input.InputElement.IsEnabledProperty, new global::Avalonia.Data.Binding("IsEnabled"));
            _ = tabItem.Bind(global::Avalonia.Visual.IsVisibleProperty, new global::Avalonia.Data.Binding("IsVisible"));
            _ = tabItem.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstageTabItem.KeyProperty, new global::Avalonia.Data.Binding("Key"));
            _ = tabItem.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstageTabItem.KeyTipTextProperty, new global::Avalonia.Data.Binding("KeyTipText"));
            _ = tabItem.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstageTabItem.LabelProperty, new global::Avalonia.Data.Binding("Label"));
            // Only the two icon bindings use a different name on each side: `LargeIcon` reads
            // `IconLarge` and `SmallIcon` reads `Icon`.
            _ = tabItem.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstageTabItem.LargeIconProperty, new global::Avalonia.Data.Binding("IconLarge"));
            _ = tabItem.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstageTabItem.SmallIconProperty, new global::Avalonia.Data.Binding("Icon"));
            _ = tabItem.Bind(global::Avalonia.Controls.Control.TagProperty, new global::Avalonia.Data.Binding("Tag"));
            _ = tabItem.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstageTabItem.TitleProperty, new global::Avalonia.Data.Binding("Title"));
            _ = tabItem.Bind(global::Avalonia.Controls.ToolTip.TipProperty, new global::Avalonia.Data.Binding("ToolTip"));
            _ = tabItem.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstageTabItem.VariantSizeProperty, new global::Avalonia.Data.Binding("VariantSize"));
            ((global::System.ComponentModel.ISupportInitialize)(tabItem)).EndInit();
            return tabItem;
        }
        /// <summary>
        /// Returns a `DataTemplate` restricted to `RibbonBackstageViewModel` data. It does not
        /// build any controls itself.
        /// </summary>
        public static unsafe object Build_17(IServiceProvider serviceProvider)
        {
            var sourceContext = CreateContext(serviceProvider);
            var template = new global::Avalonia.Markup.Xaml.Templates.DataTemplate();
            // The template is pushed as the current parent before the deferred factory captures
            // `sourceContext`. This lets the later build see the template as its parent, and
            // `PopParent` restores the stack afterwards.
            sourceContext.PushParent(template);
            template.DataType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm.RibbonBackstageViewModel);
            // Passes a function pointer to `Build_18` as a deferred factory rather than built
            // content. Each time the template is applied, the factory runs `Build_18` to make a
            // fresh control tree.
            template.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<IServiceProvider, object>)(&Build_18), sourceContext);
            sourceContext.PopParent();
            return template;
        }
    }
}
