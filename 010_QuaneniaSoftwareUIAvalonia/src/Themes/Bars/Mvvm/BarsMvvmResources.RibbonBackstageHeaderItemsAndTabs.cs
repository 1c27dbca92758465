/*
 * Builds Avalonia controls for ribbon backstage header items. Each control's properties are bound
 * by name to the view model in its DataContext. The data templates match separator and tab view
 * models by type, and call a companion builder each time they are applied. Each builder passes the
 * same service provider along.
 */
using System;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;

namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm {
    public partial class BarsMvvmResources : global::Avalonia.Styling.Styles {
        private partial class XamlClosure_1 {
            public static object Build_12(IServiceProvider serviceProvider)
            {
                var button = new RibbonBackstageHeaderButton();
                // BeginInit defers the control's Initialized event until EndInit, so the control
                // only reports itself initialized after every binding below is attached.
                button.BeginInit();
                // Binding paths are relative to the DataContext, so the view model must expose
                // these property names for the values to flow through.
                button.Bind(global::Avalonia.Controls.Button.CommandProperty, new Binding("Command"));
                button.Bind(global::Avalonia.Controls.Button.CommandParameterProperty, new Binding("CommandParameter"));
                button.Bind(RibbonBackstageHeaderButton.HeaderAlignmentProperty, new Binding("HeaderAlignment"));
                button.Bind(global::Avalonia.Visual.IsVisibleProperty, new Binding("IsVisible"));
                button.Bind(RibbonBackstageHeaderButton.KeyProperty, new Binding("Key"));
                button.Bind(RibbonBackstageHeaderButton.KeyTipTextProperty, new Binding("KeyTipText"));
                button.Bind(RibbonBackstageHeaderButton.LabelProperty, new Binding("Label"));
                button.Bind(RibbonBackstageHeaderButton.SmallIconProperty, new Binding("SmallIcon"));
                button.Bind(Control.TagProperty, new Binding("Tag"));
                button.Bind(RibbonBackstageHeaderButton.TitleProperty, new Binding("Title"));
                button.Bind(ToolTip.TipProperty, new Binding("ToolTip"));
                button.EndInit();
                return button;
            }

            public static object Build_13(IServiceProvider serviceProvider)
            {
                // The template matches any instance of this view model type, including subclasses.
                // The lambda ignores data and nameScope, so the created separator gets its values
                // from the inherited DataContext.
                return new FuncDataTemplate(typeof(RibbonBackstageHeaderSeparatorViewModel), (data, nameScope) => (Control)Build_14(serviceProvider));
            }

            public static object Build_14(IServiceProvider serviceProvider)
            {
                var separator = new RibbonBackstageHeaderSeparator();
                separator.BeginInit();
                separator.Bind(RibbonBackstageHeaderSeparator.HeaderAlignmentProperty, new Binding("HeaderAlignment"));
                separator.Bind(global::Avalonia.Visual.IsVisibleProperty, new Binding("IsVisible"));
                separator.Bind(Control.TagProperty, new Binding("Tag"));
                separator.EndInit();
                return separator;
            }

            public static object Build_15(IServiceProvider serviceProvider)
            {
                // Tab view models are matched here the same way, and a fresh control is built for
                // each one.
                return new FuncDataTemplate(typeof(RibbonBackstageTabViewModel), (data, nameScope) => (Control)Build_16(serviceProvider));
            }
        }
    }
}
