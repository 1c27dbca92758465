/*
 * Builds a BarSplitButton and binds 21 of its properties to members of the same name on its data
 * context, so a view model object can describe a split button in a bar. The bindings are applied
 * between BeginInit and EndInit, so the control completes its initialization only after all of
 * them are in place.
 */
using System;
using System.ComponentModel;

using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using global::Avalonia.Data;

namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm {
    public partial class BarsMvvmResources : global::Avalonia.Styling.Styles {
        private class XamlClosure_1 {
            public static object Build_87(IServiceProvider param) {
                // Each call creates a new button, so every data item that uses this builder gets
                // its own control instance.
                var splitButton = new BarSplitButton();
                ((ISupportInitialize)splitButton).BeginInit();
                // These bindings name no source, so each path is resolved against the button's
                // DataContext, and whatever object is set there supplies the values.
                splitButton.Bind(BarPopupButton.CanCloneToRibbonQuickAccessToolBarProperty, new Binding("CanCloneToRibbonQuickAccessToolBar"));
                splitButton.Bind(BarPopupButtonBase.CommandProperty, new Binding("Command"));
                splitButton.Bind(BarPopupButtonBase.CommandParameterProperty, new Binding("CommandParameter"));
                splitButton.Bind(BarPopupButton.InputGestureProperty, new Binding("InputGesture"));
                splitButton.Bind(BarPopupButton.InvocationFocusBehaviorProperty, new Binding("InvocationFocusBehavior"));
                splitButton.Bind(BarPopupButton.IsInputGestureTextVisibleProperty, new Binding("IsInputGestureTextVisible"));
                splitButton.Bind(global::Avalonia.Visual.IsVisibleProperty, new Binding("IsVisible"));
                // Binding ItemsControl.ItemsSource lets the data object supply the collection of
                // items the split button presents.
                splitButton.Bind(global::Avalonia.Controls.ItemsControl.ItemsSourceProperty, new Binding("ItemsSource"));
                splitButton.Bind(BarPopupButton.KeyProperty, new Binding("Key"));
                splitButton.Bind(BarPopupButtonBase.KeyTipTextProperty, new Binding("KeyTipText"));
                splitButton.Bind(BarPopupButtonBase.LabelProperty, new Binding("Label"));
                splitButton.Bind(BarPopupButton.LargeIconProperty, new Binding("LargeIcon"));
                splitButton.Bind(BarPopupButton.MediumIconProperty, new Binding("MediumIcon"));
                splitButton.Bind(BarPopupButtonBase.PopupClosedCommandProperty, new Binding("PopupClosedCommand"));
                splitButton.Bind(BarPopupButtonBase.PopupOpeningCommandProperty, new Binding("PopupOpeningCommand"));
                splitButton.Bind(BarPopupButton.SmallIconProperty, new Binding("SmallIcon"));
                splitButton.Bind(global::Avalonia.Controls.Control.TagProperty, new Binding("Tag"));
                splitButton.Bind(BarPopupButton.TitleProperty, new Binding("Title"));
                splitButton.Bind(BarPopupButton.ToolBarItemCollapseBehaviorProperty, new Binding("ToolBarItemCollapseBehavior"));
                splitButton.Bind(BarPopupButton.ToolBarItemVariantBehaviorProperty, new Binding("ToolBarItemVariantBehavior"));
                // ToolTip.Tip is an attached property, so the tooltip content is taken from the
                // data object's ToolTip member.
                splitButton.Bind(global::Avalonia.Controls.ToolTip.TipProperty, new Binding("ToolTip"));
                ((ISupportInitialize)splitButton).EndInit();
                // The caller receives the button only after EndInit has run.
                return splitButton;
            }
        }
    }
}
