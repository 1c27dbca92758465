/*
 * Builds, in code, the pieces used to show bar buttons bound to a view model.
 * BuildIconAndTextPanel pairs an icon with a label in a DockPanel, and BuildBarButtonTemplate
 * wraps Build_65 in a data template for BarButtonViewModel.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;
namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm;

public partial class BarsMvvmResources : Styles
{
    private partial class BarsMvvmTemplateBuilders
    {
        public static object BuildIconAndTextPanel(IServiceProvider serviceProvider)
        {
            var dockPanel = new DockPanel();

            // The fixed 16x16 slot with a 5-unit right gap keeps the space before the label the
            // same even when Icon is null.
            var iconPresenter = new ContentControl
            {
                Margin = new Thickness(0, 0, 5, 0),
                Width = 16,
                Height = 16,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                UseLayoutRounding = true,
            };
            iconPresenter.Classes.Add("theme-icon-presenter");
            DockPanel.SetDock(iconPresenter, Dock.Left);
            iconPresenter.Bind(ContentControl.ContentProperty, new Binding("Icon"));
            dockPanel.Children.Add(iconPresenter);

            // Added last, so with DockPanel's default last-child fill it takes the width left over
            // after the icon and wraps within it.
            var textBlock = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                TextWrapping = TextWrapping.Wrap,
            };
            textBlock.Bind(TextBlock.TextProperty, new Binding("Label"));
            dockPanel.Children.Add(textBlock);

            return dockPanel;
        }

        public static object BuildBarButtonTemplate(IServiceProvider serviceProvider)
        {
            // Each time the template builds, it calls Build_65 with the captured service provider;
            // the item and name scope arguments are ignored here.
            return new FuncDataTemplate<BarButtonViewModel>(
                (viewModel, nameScope) => Build_65(serviceProvider) as Control);
        }
    }
}
