/*
 * Builds an Avalonia data template for BarSplitToggleButtonViewModel data, whose visuals come
 * later from a factory delegate.
 */
using System;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;
using global::Avalonia.Markup.Xaml.Templates;

namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm {
    public partial class BarsMvvmResources : global::Avalonia.Styling.Styles {
    private partial class XamlClosure_1 {
        public static object Build_92(IServiceProvider serviceProvider)
        {
        DataTemplate template = new DataTemplate();
        // Only data of this view model type matches the template.
        template.DataType = typeof(BarSplitToggleButtonViewModel);
        // Content holds a delegate rather than built controls, so Build_93 runs later, when the
        // template is used.
        template.Content = new Func<IServiceProvider, object>(Build_93);
        return template;
        }
    }
    }
}
