/*
 * Builds a bar popup button whose properties follow a view model, and a data template that matches
 * BarPopupButtonViewModel items. Build_79 creates one button and wires each of its properties to a
 * same-named path with a binding. Build_80 wraps Build_81 in a deferred factory, so the template's
 * content is built when the template is used, with the service provider passed through.
 */
namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm;

using System;
using global::Avalonia.Controls;
using global::Avalonia.Data;
using global::Avalonia.Markup.Xaml.Templates;
using global::Avalonia.Markup.Xaml.XamlIl.Runtime;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;
public partial class BarsMvvmResources : global::Avalonia.Styling.Styles
{
    /// <summary>
    /// Each binding path resolves against the button's data context, so a view model with matching
    /// property names drives the button's label, icons, commands, visibility and items.
    /// </summary>
    private static object Build_79(IServiceProvider serviceProvider)
    {
        var button = new BarPopupButton();
        // BeginInit holds off initialization until the matching EndInit, so every binding is
        // attached before the control counts as initialized.
        button.BeginInit();
        button.Bind(BarPopupButton.CanCloneToRibbonQuickAccessToolBarProperty, new Binding("CanCloneToRibbonQuickAccessToolBar"));
        button.Bind(BarPopupButtonBase.CommandProperty, new Binding("Command"));
        button.Bind(BarPopupButtonBase.CommandParameterProperty, new Binding("CommandParameter"));
        button.Bind(BarPopupButton.InvocationFocusBehaviorProperty, new Binding("InvocationFocusBehavior"));
        button.Bind(global::Avalonia.Visual.IsVisibleProperty, new Binding("IsVisible"));
        button.Bind(ItemsControl.ItemsSourceProperty, new Binding("ItemsSource"));
        button.Bind(BarPopupButton.KeyProperty, new Binding("Key"));
        button.Bind(BarPopupButtonBase.KeyTipTextProperty, new Binding("KeyTipText"));
        button.Bind(BarPopupButtonBase.LabelProperty, new Binding("Label"));
        button.Bind(BarPopupButton.LargeIconProperty, new Binding("LargeIcon"));
        button.Bind(BarPopupButton.MediumIconProperty, new Binding("MediumIcon"));
        button.Bind(BarPopupButtonBase.PopupClosedCommandProperty, new Binding("PopupClosedCommand"));
        button.Bind(BarPopupButtonBase.PopupOpeningCommandProperty, new Binding("PopupOpeningCommand"));
        button.Bind(BarPopupButton.SmallIconProperty, new Binding("SmallIcon"));
        button.Bind(BarPopupButton.TitleProperty, new Binding("Title"));
        button.Bind(Control.TagProperty, new Binding("Tag"));
        button.Bind(BarPopupButton.ToolBarItemCollapseBehaviorProperty, new Binding("ToolBarItemCollapseBehavior"));
        button.Bind(BarPopupButton.ToolBarItemVariantBehaviorProperty, new Binding("ToolBarItemVariantBehavior"));
        // ToolTip.Tip is an attached property, yet it binds the same way as the button's own
        // properties.
        button.Bind(ToolTip.TipProperty, new Binding("Tip"));
        button.EndInit();
        return button;
    }
    private static object Build_80(IServiceProvider serviceProvider)
    {
        // The template applies only to BarPopupButtonViewModel data; its factory calls Build_81
        // with the captured service provider each time content is needed.
        return new DataTemplate
        {
            DataType = typeof(BarPopupButtonViewModel),
            Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(Build_81, serviceProvider),
        };
    }
}
