/*
 * Builds a bar toggle button whose properties are bound to members of its data context, and a data
 * template that supplies controls for BarToggleButtonViewModel items. Build_99 creates and binds
 * the button, and Build_100 wraps the call to Build_101 in a template typed to that view model.
 */
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Styling;
namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm
{
    /// <summary>
    /// Provides a <see cref="Styles"/> dictionary resource of common styles and templates for the <b>QuaneniaSoftware.Avalonia.Bars.Mvvm</b> assembly.
    /// </summary>
    public partial class BarsMvvmResources : global::Avalonia.Styling.Styles
    {
        private partial class XamlClosure_1
        {
            /// <summary>
            /// The serviceProvider is not used here. Every binding uses a path and no source, so
            /// each one resolves against the button's DataContext once one is set.
            /// </summary>
            public static object Build_99(global::System.IServiceProvider serviceProvider)
            {
                // The bindings sit between BeginInit and EndInit, so the control receives them as
                // a single initialization batch.
                var button = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarToggleButton();
                ((global::System.ComponentModel.ISupportInitialize)button).BeginInit();
                // The path does not match the property name: CanCloneToRibbonQuickAccessToolBar
                // reads IsCloneToRibbonQuickAccessToolBarButtonEnabled.
                button.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarButton.CanCloneToRibbonQuickAccessToolBarProperty, new global::Avalonia.Data.Binding("IsCloneToRibbonQuickAccessToolBarButtonEnabled"));
                button.Bind(global::Avalonia.Controls.Button.CommandProperty, new global::Avalonia.Data.Binding("Command"));
                button.Bind(global::Avalonia.Controls.Button.CommandParameterProperty, new global::Avalonia.Data.Binding("CommandParameter"));
                button.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarButton.InputGestureProperty, new global::Avalonia.Data.Binding("InputGesture"));
                button.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarButton.InvocationFocusBehaviorProperty, new global::Avalonia.Data.Binding("InvocationFocusBehavior"));
                // IsChecked is the only TwoWay binding, so a user toggle writes back to the
                // source. The other bindings use BindingMode.Default, which applies each
                // property's own default mode.
                button.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarToggleButton.IsCheckedProperty, new global::Avalonia.Data.Binding("IsChecked") { Mode = global::Avalonia.Data.BindingMode.TwoWay });
                button.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarButton.IsInputGestureTextVisibleProperty, new global::Avalonia.Data.Binding("IsInputGestureTextVisible"));
                // IsItemVisible drives the visual IsVisible property, so a false value hides the
                // button and removes it from layout.
                button.Bind(global::Avalonia.Visual.IsVisibleProperty, new global::Avalonia.Data.Binding("IsItemVisible"));
                button.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarButton.KeyProperty, new global::Avalonia.Data.Binding("Key"));
                button.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarButton.KeyTipTextProperty, new global::Avalonia.Data.Binding("KeyTipText"));
                button.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarButton.LabelProperty, new global::Avalonia.Data.Binding("Label"));
                button.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarButton.LargeIconProperty, new global::Avalonia.Data.Binding("LargeIcon"));
                button.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarButton.MediumIconProperty, new global::Avalonia.Data.Binding("MediumIcon"));
                button.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarButton.SmallIconProperty, new global::Avalonia.Data.Binding("SmallIcon"));
                button.Bind(global::Avalonia.Controls.Control.TagProperty, new global::Avalonia.Data.Binding("Tag"));
                button.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarButton.TitleProperty, new global::Avalonia.Data.Binding("Title"));
                button.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarButton.ToolBarItemCollapseBehaviorProperty, new global::Avalonia.Data.Binding("ToolBarItemCollapseBehavior"));
                button.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarButton.ToolBarItemVariantBehaviorProperty, new global::Avalonia.Data.Binding("ToolBarItemVariantBehavior"));
                // ToolTip.Tip is an attached property, so the tooltip content is bound on the
                // button itself.
                button.Bind(global::Avalonia.Controls.ToolTip.TipProperty, new global::Avalonia.Data.Binding("ToolTip"));
                ((global::System.ComponentModel.ISupportInitialize)button).EndInit();
                // The button is returned as object, so callers must cast it to the type they need.
                return button;
            }
            /// <summary>
            /// The template only matches data of type BarToggleButtonViewModel. Each build ignores
            /// both lambda arguments and calls Build_101 with the captured serviceProvider.
            /// </summary>
            public static object Build_100(global::System.IServiceProvider serviceProvider)
            {
                // The result of Build_101 is cast to Control, so a value of any other type throws
                // an invalid cast exception when the template builds.
                return new global::Avalonia.Controls.Templates.FuncDataTemplate<global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm.BarToggleButtonViewModel>(
                    (_, _) => (global::Avalonia.Controls.Control)Build_101(serviceProvider));
            }
        }
    }
}
