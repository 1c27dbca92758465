/*
 * Builds one split menu item for a view model and wires it to that view model: it creates the
 * item, binds 21 of its properties to source properties through compiled bindings, and fixes its
 * toggle type to check box. All bindings are written between BeginInit and EndInit, and the item
 * stays pushed as the current parent on the context's stack while they are resolved. Twenty of the
 * bindings read the same-named property of the data context. ToolTip.Tip reuses the Description
 * path. IsChecked is the only binding that writes back to the source.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Selection;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Avalonia.Media.TextFormatting;
using Avalonia.Controls.Shapes;
using Avalonia.Metadata;
using Avalonia.Controls.Diagnostics;
using Avalonia.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
#pragma warning disable 0105
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.ComponentModel.DataAnnotations;
using Avalonia.Styling;
using Avalonia.Animation;
using Avalonia.Controls.Metadata;
using Avalonia.Data.Converters;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Avalonia.Media.TextFormatting.Unicode;
using Avalonia.Controls.Shapes;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
#pragma warning restore 0105
namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm
{
    public partial class BarsMvvmResources : global::Avalonia.Styling.Styles
    {
        private partial class XamlClosure_1
        {
            /// <summary>
            /// Returns a new, fully bound BarSplitMenuItem on each call, so every use gets its own
            /// instance and no state is shared between calls except what the service provider
            /// supplies. The result is typed as object, so the caller must cast it.
            /// </summary>
            public static object Build_93(System.IServiceProvider param)
            {
                // The context carries the service provider, the intermediate root and the parent
                // stack that every ProvideValue call below reads. It must exist before the item is
                // created so the item can be recorded as the root.
                CompiledAvaloniaXaml.XamlIlContext.Context<QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm.BarsMvvmResources> context = CreateContext(param);
                // Storing the new item as IntermediateRoot lets the markup extensions below
                // resolve against this item while it is still being set up.
                context.IntermediateRoot = new QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem();
                System.ComponentModel.ISupportInitialize @__supportInitialize = (System.ComponentModel.ISupportInitialize)context.IntermediateRoot;
                // Opens an initialization scope on the item. Everything up to the EndInit call at
                // the end counts as one batch of setup. The item finishes initializing only when
                // that scope closes, so the two calls must stay paired.
                @__supportInitialize.BeginInit();
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem __Styles_93;
                __Styles_93 = (QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem)(context.IntermediateRoot);
                // Pushes the item as the current parent so each ProvideValue call sees it as the
                // target. It is popped near the end, and the push and pop must stay balanced or
                // later builds would see a stale parent.
                context.PushParent(__Styles_93);
                // Keeps the same ISupportInitialize reference for the EndInit call, so the scope
                // is closed on the object it was opened on.
                System.ComponentModel.ISupportInitialize @__supportInitializeEnd = @__supportInitialize;
                // This local and every similar local below refer to the same item. Each only names
                // the target for one property assignment.
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem B1 = __Styles_93;
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem B2 = __Styles_93;
                // With no explicit source, a compiled binding resolves its path against the item's
                // DataContext. Until a DataContext is set, this and the other bindings have
                // nothing to read.
                B2.Bind(QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.CanCloneToRibbonQuickAccessToolBarProperty, new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.CanCloneToRibbonQuickAccessToolBarPropertyInfo(), (System.Func<System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>)global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build()).ProvideValue(context));
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem B182 = __Styles_93;
                // MenuItem runs the bound command when the item is clicked. If the command's
                // CanExecute returns false, MenuItem disables the item, so this binding also
                // controls whether the item is enabled.
                B182.Bind(global::Avalonia.Controls.MenuItem.CommandProperty, new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.CommandPropertyInfo(), (System.Func<System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>)global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build()).ProvideValue(context));
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem B370 = __Styles_93;
                // CommandParameter is passed to the command bound above, both for execution and
                // for CanExecute. It goes through a setter helper that receives the binding object
                // as its value, instead of a direct Bind call.
                CompiledAvaloniaXaml.XamlDynamicSetters.AvaloniaObjectSetter_object_Avalonia_Controls_MenuItem_CommandParameterProperty_Implicit(B370, new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.CommandParameterPropertyInfo(), (System.Func<System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>)global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build()).ProvideValue(context));
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem B442 = __Styles_93;
                // Binds Description. The ToolTip.Tip assignment further down binds to the same
                // source property, so the tooltip always shows whatever Description holds.
                B442.Bind(QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.DescriptionProperty, new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.DescriptionPropertyInfo(), (System.Func<System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>)global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build()).ProvideValue(context));
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem B685 = __Styles_93;
                // InputGesture supplies the shortcut text that MenuItem can display. Whether that
                // text is shown is bound separately below through IsInputGestureTextVisible.
                B685.Bind(global::Avalonia.Controls.MenuItem.InputGestureProperty, new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.InputGesturePropertyInfo(), (System.Func<System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>)global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build()).ProvideValue(context));
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem B738 = __Styles_93;
                // This extension is built without calling ProvideValue right away, so its Mode can
                // be changed before it is turned into a binding.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension __AvaloniaXaml_ext_82 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.IsCheckedPropertyInfo(), (System.Func<System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>)global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                // Two-way mode pushes the checked state back to the source when the user toggles
                // the item. Every other binding here uses its target property's own default mode.
                __AvaloniaXaml_ext_82.Mode = global::Avalonia.Data.BindingMode.TwoWay;
                // ProvideValue is called only now, after the mode is set. If the mode were set
                // after this call, it would have no effect on the binding already handed to Bind.
                B738.Bind(global::Avalonia.Controls.MenuItem.IsCheckedProperty, __AvaloniaXaml_ext_82.ProvideValue(context));
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem B829 = __Styles_93;
                // Decides whether the gesture text bound above is shown. The gesture itself stays
                // set either way.
                B829.Bind(QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.IsInputGestureTextVisibleProperty, new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.IsInputGestureTextVisiblePropertyInfo(), (System.Func<System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>)global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build()).ProvideValue(context));
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem B925 = __Styles_93;
                // A false source value hides the item. A hidden item takes no space in its
                // parent's layout.
                B925.Bind(global::Avalonia.Visual.IsVisibleProperty, new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.IsVisiblePropertyInfo(), (System.Func<System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>)global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build()).ProvideValue(context));
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem B1015 = __Styles_93;
                // Supplies the child items of the item's submenu from the source collection. When
                // the source value is null, the item has no child items.
                B1015.Bind(global::Avalonia.Controls.ItemsControl.ItemsSourceProperty, new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.ItemsSourcePropertyInfo(), (System.Func<System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>)global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build()).ProvideValue(context));
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem B1111 = __Styles_93;
                // Binds Key, a property defined on BarMenuItem, from the same-named source
                // property.
                B1111.Bind(QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.KeyProperty, new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.KeyPropertyInfo(), (System.Func<System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>)global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build()).ProvideValue(context));
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem B1210 = __Styles_93;
                // Binds KeyTipText, a BarMenuItem property, from the same-named source property.
                B1210.Bind(QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.KeyTipTextProperty, new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.KeyTipTextPropertyInfo(), (System.Func<System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>)global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build()).ProvideValue(context));
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem B1306 = __Styles_93;
                // Binds Label from the source. This is separate from Title, which is bound further
                // down.
                B1306.Bind(QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.LabelProperty, new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.LabelPropertyInfo(), (System.Func<System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>)global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build()).ProvideValue(context));
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem B1387 = __Styles_93;
                // LargeIcon is set through a setter helper instead of Bind, like the other
                // helper-based assignments here. The binding object is passed in as the value.
                CompiledAvaloniaXaml.XamlDynamicSetters.AvaloniaObjectSetter_object_QuaneniaSoftware_UI_Avalonia_Controls_Bars_BarMenuItem_LargeIconProperty_Implicit(B1387, new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.LargeIconPropertyInfo(), (System.Func<System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>)global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build()).ProvideValue(context));
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem B1448 = __Styles_93;
                // Binds PopupClosedCommand, a BarMenuItem property, from the same-named source
                // command.
                B1448.Bind(QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.PopupClosedCommandProperty, new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.PopupClosedCommandPropertyInfo(), (System.Func<System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>)global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build()).ProvideValue(context));
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem B1550 = __Styles_93;
                // Binds PopupOpeningCommand from the source. It is paired with the
                // PopupClosedCommand binding above.
                B1550.Bind(QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.PopupOpeningCommandProperty, new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.PopupOpeningCommandPropertyInfo(), (System.Func<System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>)global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build()).ProvideValue(context));
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem B1640 = __Styles_93;
                // SmallIcon uses the same setter-helper route as LargeIcon. Both icons are bound
                // from separate source properties.
                CompiledAvaloniaXaml.XamlDynamicSetters.AvaloniaObjectSetter_object_QuaneniaSoftware_UI_Avalonia_Controls_Bars_BarMenuItem_SmallIconProperty_Implicit(B1640, new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.SmallIconPropertyInfo(), (System.Func<System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>)global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build()).ProvideValue(context));
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem B1707 = __Styles_93;
                // When true, MenuItem keeps its menu open after the item is clicked instead of
                // closing it.
                B1707.Bind(global::Avalonia.Controls.MenuItem.StaysOpenOnClickProperty, new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.StaysOpenOnClickPropertyInfo(), (System.Func<System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>)global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build()).ProvideValue(context));
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem B1811 = __Styles_93;
                // Tag takes whatever object the source exposes, and nothing else here reads it.
                CompiledAvaloniaXaml.XamlDynamicSetters.AvaloniaObjectSetter_object_Avalonia_Controls_Control_TagProperty_Implicit(B1811, new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.TagPropertyInfo(), (System.Func<System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>)global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build()).ProvideValue(context));
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem B1875 = __Styles_93;
                // Binds Title, a BarMenuItem property, from the same-named source property.
                B1875.Bind(QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.TitleProperty, new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.TitlePropertyInfo(), (System.Func<System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>)global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build()).ProvideValue(context));
                ((global::Avalonia.Controls.MenuItem) (B1875)).ToggleType = global::Avalonia.Controls.MenuItemToggleType.CheckBox;
                // The toggle type assigned just above is a fixed value rather than a binding. It
                // makes the item behave as a check box, so the two-way IsChecked binding has a
                // state to carry back to the source.
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem B2034 = __Styles_93;
                // Attaches a tooltip whose content comes from the source's Description property,
                // not from a separate tooltip property. Changing Description therefore updates
                // both the tooltip and the description.
                CompiledAvaloniaXaml.XamlDynamicSetters.AvaloniaObjectSetter_object_Avalonia_Controls_ToolTip_TipProperty_Implicit(B2034, new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.DescriptionPropertyInfo(), (System.Func<System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>)global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build()).ProvideValue(context));
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem B1982 = __Styles_93;
                // Binds UseLargeSize from the source. This is the last property assignment before
                // the parent scope closes.
                B1982.Bind(QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.UseLargeSizeProperty, new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.UseLargeSizePropertyInfo(), (System.Func<System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>)global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build()).ProvideValue(context));
                // Pops the item pushed earlier, leaving the context's parent stack as it was
                // before this build. Every ProvideValue call above has already run by this point.
                context.PopParent();
                // Closes the initialization scope opened by BeginInit, after all bindings and the
                // toggle type are in place, so the item finishes initializing with its full
                // configuration.
                @__supportInitializeEnd.EndInit();
                // The returned item is fully bound, but its values only resolve once it gets a
                // DataContext.
                return __Styles_93;
            }
        }
    }
}
