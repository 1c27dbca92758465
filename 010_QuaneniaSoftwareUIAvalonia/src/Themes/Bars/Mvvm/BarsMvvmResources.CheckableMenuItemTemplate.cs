/*
 * Creates menu items that toggle as check boxes, with almost every setting bound by property name
 * to the item's view model. Build opens an initialization batch on a new BarMenuItem, attaches one
 * binding per setting, fixes the toggle type directly, then closes the batch and returns the item.
 * Only the checked state is bound two-way, so the check box is the one setting that writes back to
 * the view model.
 */
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Media;
using Avalonia.Metadata;
using Avalonia.Platform;
using Avalonia.Styling;
using Avalonia.Threading;
using QuaneniaSoftware.UI;
using QuaneniaSoftware.UI.Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;

namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm {
    /// <summary>
    /// Contains the resources for the Bars for Avalonia UI MVVM theme.
    /// </summary> 
    public partial class BarsMvvmResources : global::Avalonia.Styling.Styles {
        
        /// <summary>
        /// Builds a checkable menu item whose settings are bound to its view model.
        /// </summary>
        private class CheckableMenuItemTemplate {
            
            /// <summary>
            /// The service provider is not used, and each call returns a new, separate menu item.
            /// </summary>
            public static object Build(IServiceProvider serviceProvider) {
                var menuItem = new BarMenuItem();
                ((ISupportInitialize)menuItem).BeginInit();
                
                // These bindings name no source, so each path is looked up on the menu item's data
                // context, which is expected to be the view model.
                menuItem.Bind(BarMenuItem.CanCloneToRibbonQuickAccessToolBarProperty, new Binding("CanCloneToRibbonQuickAccessToolBar"));
                menuItem.Bind(MenuItem.CommandProperty, new Binding("Command"));
                menuItem.Bind(MenuItem.CommandParameterProperty, new Binding("CommandParameter"));
                menuItem.Bind(BarMenuItem.DescriptionProperty, new Binding("Description"));
                menuItem.Bind(MenuItem.InputGestureProperty, new Binding("InputGesture"));
                // TwoWay lets a user's click on the check box update the view model's IsChecked,
                // not only display it.
                menuItem.Bind(MenuItem.IsCheckedProperty, new Binding("IsChecked") { Mode = BindingMode.TwoWay });
                menuItem.Bind(BarMenuItem.IsInputGestureTextVisibleProperty, new Binding("IsInputGestureTextVisible"));
                menuItem.Bind(Visual.IsVisibleProperty, new Binding("IsVisible"));
                menuItem.Bind(BarMenuItem.KeyProperty, new Binding("Key"));
                menuItem.Bind(BarMenuItem.KeyTipTextProperty, new Binding("KeyTipText"));
                menuItem.Bind(BarMenuItem.LabelProperty, new Binding("Label"));
                menuItem.Bind(BarMenuItem.LargeIconProperty, new Binding("LargeIcon"));
                menuItem.Bind(BarMenuItem.SmallIconProperty, new Binding("SmallIcon"));
                menuItem.Bind(MenuItem.StaysOpenOnClickProperty, new Binding("StaysOpenOnClick"));
                menuItem.Bind(Control.TagProperty, new Binding("Tag"));
                menuItem.Bind(BarMenuItem.TitleProperty, new Binding("Title"));
                // The toggle type is set, not bound, so every item built here is a check box
                // whatever the view model holds.
                menuItem.ToggleType = MenuItemToggleType.CheckBox;
                menuItem.Bind(BarMenuItem.UseLargeSizeProperty, new Binding("UseLargeSize"));
                
                ((ISupportInitialize)menuItem).EndInit();
                // The item is returned only after EndInit, so callers never receive it with
                // initialization still open.
                return menuItem;
            }
        }
    }
}
