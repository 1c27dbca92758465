/*
 * Builds two pieces of the Bars MVVM theme: a menu separator that takes its visibility and tag
 * from its data context, and a data template that supplies split-button content for
 * BarSplitButtonViewModel items.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;

namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm;
#nullable disable

public partial class BarsMvvmResources : Styles
{
  private static BarMenuSeparator CreateMenuSeparator()
  {
    BarMenuSeparator separator = new BarMenuSeparator();
    // These bindings have no explicit source, so they read from the separator's DataContext.
    separator.Bind(Visual.IsVisibleProperty, new Binding("IsVisible"));
    separator.Bind(Control.TagProperty, new Binding("Tag"));
    return separator;
  }

  private static FuncDataTemplate CreateSplitButtonTemplate()
  {
    // The view model and name scope are ignored. The final true allows Avalonia to recycle built
    // content.
    return new FuncDataTemplate(typeof(BarSplitButtonViewModel), (viewModel, nameScope) => CreateSplitButtonContent(), true);
  }
}
