/*
 * Builds the visuals for bar button view models. One factory creates a BarButton whose properties
 * are bound to same-named paths on its data context. Another returns a DataTemplate, limited to
 * BarButtonViewModel, whose content comes from Build_67. The bindings name no source, so they
 * resolve against whatever DataContext the button is given.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Markup.Xaml.Templates;
using System;
using System.ComponentModel;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;
#pragma warning disable 1591

namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm
{
    public partial class BarsMvvmResources : global::Avalonia.Styling.Styles
    {
        private partial class XamlClosure_1
        {
            /// <summary>
            /// The result is returned as object to fit the generic builder shape, and the service
            /// provider argument is not used.
            /// </summary>
            public static object Build_65(IServiceProvider param)
            {
                var button = new BarButton();
                ((ISupportInitialize)button).BeginInit();
                // Bindings are attached between BeginInit and EndInit, so initialization finishes
                // only after every value source is in place.
                button.Bind(BarButton.CanCloneToRibbonQuickAccessToolBarProperty, new Binding("CanCloneToRibbonQuickAccessToolBar"));
                button.Bind(Button.CommandProperty, new Binding("Command"));
                button.Bind(Button.CommandParameterProperty, new Binding("CommandParameter"));
                button.Bind(BarButton.InputGestureProperty, new Binding("InputGesture"));
                button.Bind(BarButton.InvocationFocusBehaviorProperty, new Binding("InvocationFocusBehavior"));
                button.Bind(BarButton.IsInputGestureTextVisibleProperty, new Binding("IsInputGestureTextVisible"));
                button.Bind(Visual.IsVisibleProperty, new Binding("IsVisible"));
                button.Bind(BarButton.KeyProperty, new Binding("Key"));
                button.Bind(BarButton.KeyTipTextProperty, new Binding("KeyTipText"));
                button.Bind(BarButton.LabelProperty, new Binding("Label"));
                button.Bind(BarButton.LargeIconProperty, new Binding("LargeIcon"));
                button.Bind(BarButton.MediumIconProperty, new Binding("MediumIcon"));
                button.Bind(BarButton.SmallIconProperty, new Binding("SmallIcon"));
                button.Bind(Control.TagProperty, new Binding("Tag"));
                button.Bind(BarButton.TitleProperty, new Binding("Title"));
                button.Bind(BarButton.ToolBarItemCollapseBehaviorProperty, new Binding("ToolBarItemCollapseBehavior"));
                button.Bind(BarButton.ToolBarItemVariantBehaviorProperty, new Binding("ToolBarItemVariantBehavior"));
                // ToolTip.Tip is an attached property, so the view model's ToolTip value is
                // applied through the ToolTip class rather than through a BarButton member.
                button.Bind(ToolTip.TipProperty, new Binding("ToolTip"));
                ((ISupportInitialize)button).EndInit();
                return button;
            }

            public static object Build_66(IServiceProvider param)
            {
                var template = new DataTemplate();
                // Setting DataType makes the template match only data items of type
                // BarButtonViewModel.
                template.DataType = typeof(BarButtonViewModel);
                // Content is a factory, so each use of the template calls Build_67 for a new
                // control instead of sharing one instance.
                template.Content = new Func<IServiceProvider, object>(_ => Build_67(param));
                return template;
            }
        }
    }
}
