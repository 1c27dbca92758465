/*
 * Builds two data templates that turn bar view models into menu controls: one maps a
 * BarSplitButtonViewModel to a BarSplitMenuItem, and the other maps a
 * BarSplitToggleButtonViewModel to the content produced by Build_91. Each template method sets the
 * view model type the template matches, then stores a deferred factory as its content. The factory
 * builds a new control each time the template is applied, so template instances share no control.
 * Build_89 is the factory for split buttons. It creates the menu item and binds its properties by
 * name to the view model that becomes its data context.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Controls.Platform;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Media;
using Avalonia.Media.Transformation;
using Avalonia.Platform;
using Avalonia.Markup.Xaml;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Avalonia.Markup.Xaml.Templates;

namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm
{
    public partial class BarsMvvmResources : global::Avalonia.Styling.Styles
    {
        partial class XamlClosure_1 {
            /// <summary>
            /// Returns the template that Avalonia's data template lookup uses for
            /// BarSplitButtonViewModel items, for example entries of a bar's ItemsSource.
            /// </summary>
            public static unsafe object Build_88(global::System.IServiceProvider _)
            {
                // The context carries the caller's service provider so that nested build steps can
                // resolve parents and services.
                var __AvaloniaXamlIlContext__ = CreateContext(_);
                var __root = new global::Avalonia.Markup.Xaml.Templates.DataTemplate();
                // Pushing the template keeps it on the parent stack while its properties are set,
                // and the matching pop follows at the end of the method.
                __AvaloniaXamlIlContext__.PushParent(__root);
                __root.DataType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm.BarSplitButtonViewModel);
                // The content is a function pointer to Build_89 wrapped as a deferred factory, so
                // no BarSplitMenuItem exists until the template is applied.
                __root.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<global::System.IServiceProvider, object>)&Build_89, __AvaloniaXamlIlContext__);
                __AvaloniaXamlIlContext__.PopParent();
                return __root;
            }
            /// <summary>
            /// Creates one BarSplitMenuItem per template application. Each string path in the
            /// bindings below resolves against the item's data context, which is the view model the
            /// template was matched to.
            /// </summary>
            public static object Build_89(global::System.IServiceProvider _parent)
            {
                var __AvaloniaXamlIlContext__ = CreateContext(_parent);
                // The item is stored as the intermediate root before any property is set, so that
                // lookups for the root object during construction find this item.
                __AvaloniaXamlIlContext__.IntermediateRoot = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem();
                var sp = (global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem)__AvaloniaXamlIlContext__.IntermediateRoot;
                ((global::System.ComponentModel.ISupportInitialize)sp).BeginInit();
                // Twenty bindings follow. Most connect a view model property to the control
                // property of the same name. Items feeds ItemsSource, which fills the split
                // button's dropdown. Description is bound twice, to DescriptionProperty and to
                // ToolTip.Tip, so the tooltip shows the same text. Because these are bindings and
                // not one-time assignments, later changes to view model properties can reach the
                // control.
                __AvaloniaXamlIlContext__.PushParent(sp);
                ((global::Avalonia.AvaloniaObject)sp).Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.CanCloneToRibbonQuickAccessToolBarProperty, new global::Avalonia.Data.Binding("CanCloneToRibbonQuickAccessToolBar"));
                ((global::Avalonia.AvaloniaObject)sp).Bind(global::Avalonia.Controls.MenuItem.CommandProperty, new global::Avalonia.Data.Binding("Command"));
                ((global::Avalonia.AvaloniaObject)sp).Bind(global::Avalonia.Controls.MenuItem.CommandParameterProperty, new global::Avalonia.Data.Binding("CommandParameter"));
                ((global::Avalonia.AvaloniaObject)sp).Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.DescriptionProperty, new global::Avalonia.Data.Binding("Description"));
                ((global::Avalonia.AvaloniaObject)sp).Bind(global::Avalonia.Controls.MenuItem.InputGestureProperty, new global::Avalonia.Data.Binding("InputGesture"));
                ((global::Avalonia.AvaloniaObject)sp).Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.IsInputGestureTextVisibleProperty, new global::Avalonia.Data.Binding("IsInputGestureTextVisible"));
                ((global::Avalonia.AvaloniaObject)sp).Bind(global::Avalonia.Visual.IsVisibleProperty, new global::Avalonia.Data.Binding("IsVisible"));
                ((global::Avalonia.AvaloniaObject)sp).Bind(global::Avalonia.Controls.ItemsControl.ItemsSourceProperty, new global::Avalonia.Data.Binding("Items"));
                ((global::Avalonia.AvaloniaObject)sp).Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.KeyProperty, new global::Avalonia.Data.Binding("Key"));
                ((global::Avalonia.AvaloniaObject)sp).Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.KeyTipTextProperty, new global::Avalonia.Data.Binding("KeyTipText"));
                ((global::Avalonia.AvaloniaObject)sp).Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.LabelProperty, new global::Avalonia.Data.Binding("Label"));
                ((global::Avalonia.AvaloniaObject)sp).Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.LargeIconProperty, new global::Avalonia.Data.Binding("LargeIcon"));
                ((global::Avalonia.AvaloniaObject)sp).Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.PopupClosedCommandProperty, new global::Avalonia.Data.Binding("PopupClosedCommand"));
                ((global::Avalonia.AvaloniaObject)sp).Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.PopupOpeningCommandProperty, new global::Avalonia.Data.Binding("PopupOpeningCommand"));
                ((global::Avalonia.AvaloniaObject)sp).Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.SmallIconProperty, new global::Avalonia.Data.Binding("SmallIcon"));
                ((global::Avalonia.AvaloniaObject)sp).Bind(global::Avalonia.Controls.MenuItem.StaysOpenOnClickProperty, new global::Avalonia.Data.Binding("StaysOpenOnClick"));
                ((global::Avalonia.AvaloniaObject)sp).Bind(global::Avalonia.Controls.Control.TagProperty, new global::Avalonia.Data.Binding("Tag"));
                ((global::Avalonia.AvaloniaObject)sp).Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.TitleProperty, new global::Avalonia.Data.Binding("Title"));
                ((global::Avalonia.AvaloniaObject)sp).Bind(global::Avalonia.Controls.ToolTip.TipProperty, new global::Avalonia.Data.Binding("Description"));
                ((global::Avalonia.AvaloniaObject)sp).Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.UseLargeSizeProperty, new global::Avalonia.Data.Binding("UseLargeSize"));
                // The parent pop comes before EndInit, so all bindings are in place when the
                // batched initialization started by BeginInit completes.
                __AvaloniaXamlIlContext__.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)sp).EndInit();
                // The caller receives the item typed as object and casts it to Control through the
                // deferred factory's generic argument.
                return sp;
            }
            /// <summary>
            /// Same pattern as Build_88, but for BarSplitToggleButtonViewModel, so split toggle
            /// buttons get their own control through Build_91.
            /// </summary>
            public static unsafe object Build_90(global::System.IServiceProvider _)
            {
                var __AvaloniaXamlIlContext__ = CreateContext(_);
                var __root = new global::Avalonia.Markup.Xaml.Templates.DataTemplate();
                __AvaloniaXamlIlContext__.PushParent(__root);
                // The DataType decides which view models this template matches, so a
                // BarSplitButtonViewModel is handled by the template from Build_88 and not by this
                // one.
                __root.DataType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm.BarSplitToggleButtonViewModel);
                // Build_91 is referenced only as a function pointer and runs once each time this
                // template is applied.
                __root.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<global::System.IServiceProvider, object>)&Build_91, __AvaloniaXamlIlContext__);
                __AvaloniaXamlIlContext__.PopParent();
                return __root;
            }
        }
    }
}
