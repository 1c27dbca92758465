/*
 * Builds the controls that ribbon view models are shown with. The footer and the launcher button
 * are created in code, and each property is bound by name to the matching property of the
 * control's data context. Build_25 and Build_27 wrap builders in typed data templates, so one
 * control is built for each view model item.
 */
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;

namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm;
public partial class BarsMvvmResources : global::Avalonia.Styling.Styles
{
    private partial class XamlClosure_1
    {
        public static object Build_24(IServiceProvider serviceProvider)
        {
            // Each binding has only a path and no source, so it reads from whatever DataContext
            // the footer inherits or is given.
            var footer = new RibbonFooterControl();
            ((ISupportInitialize)footer).BeginInit();
            footer.Bind(ContentControl.ContentProperty, new Binding("Content"));
            footer.Bind(ContentControl.ContentTemplateProperty, new Binding("ContentTemplate"));
            footer.Bind(RibbonFooterControl.KindProperty, new Binding("Kind"));
            footer.Bind(TemplatedControl.PaddingProperty, new Binding("Padding"));
            footer.Bind(Control.TagProperty, new Binding("Tag"));
            ((ISupportInitialize)footer).EndInit();
            return footer;
        }

        public static object Build_25(IServiceProvider serviceProvider)
        {
            // The lambda ignores its viewModel and nameScope arguments and builds a new button
            // each time; the item reaches the button only through the DataContext the template
            // host assigns.
            return new FuncDataTemplate<RibbonGroupLauncherButtonViewModel>((viewModel, nameScope) => (Control)Build_26(serviceProvider));
        }

        public static object Build_26(IServiceProvider serviceProvider)
        {
            var button = new RibbonGroupLauncherButton();
            ((ISupportInitialize)button).BeginInit();
            button.Bind(Button.CommandProperty, new Binding("Command"));
            button.Bind(Button.CommandParameterProperty, new Binding("CommandParameter"));
            button.Bind(Visual.IsVisibleProperty, new Binding("IsVisible"));
            button.Bind(RibbonGroupLauncherButton.KeyProperty, new Binding("Key"));
            button.Bind(RibbonGroupLauncherButton.KeyTipTextProperty, new Binding("KeyTipText"));
            button.Bind(RibbonGroupLauncherButton.LabelProperty, new Binding("Label"));
            button.Bind(RibbonGroupLauncherButton.SmallIconProperty, new Binding("SmallIcon"));
            button.Bind(Control.TagProperty, new Binding("Tag"));
            button.Bind(RibbonGroupLauncherButton.TitleProperty, new Binding("Title"));
            // The tooltip shows the view model's Description, not its Title or Label.
            button.Bind(ToolTip.TipProperty, new Binding("Description"));
            ((ISupportInitialize)button).EndInit();
            return button;
        }

        public static object Build_27(IServiceProvider serviceProvider)
        {
            // Groups follow the same pattern, handing each RibbonGroupViewModel item to Build_28.
            return new FuncDataTemplate<RibbonGroupViewModel>((viewModel, nameScope) => (Control)Build_28(serviceProvider));
        }
    }
}
