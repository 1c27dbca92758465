 /*
  * Builds, from code, the ribbon group controls and the data templates that turn ribbon view
  * models into controls. Build_28 and Build_30 each create one control and bind its properties to
  * paths on the data context; Build_29 and Build_31 each create a DataTemplate keyed by a view
  * model type. Those templates hold a deferred factory that calls Build_30 or Build_32 each time
  * the template is applied, so no control exists until then. Every builder takes a context from
  * CreateContext, pushes the object it is filling onto the context's parent stack, and pops it
  * again before returning.
  */
 using System;
using System.ComponentModel;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Controls;
using Avalonia.Data.Core;
using Avalonia.Data;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Styling;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Controls.Templates;
using Avalonia.Data.Core.Plugins;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;
namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm {
    public partial class BarsMvvmResources : Styles {
        private partial class XamlClosure_1 {
            /// <summary>
            /// Creates one RibbonGroup and binds fourteen of its properties, each to its own path.
            /// Each binding block follows the same four steps: build the path, set the target
            /// property on the context, ask the extension for a value, then clear the target and
            /// attach the value. Adding a property means copying a block whole, including the reset
            /// of ProvideTargetProperty.
            /// </summary>
            public static Object Build_28(IServiceProvider serviceProvider) {
                // A fresh context is created per call, so separate groups built from this method
                // share no parent stack or target-property state.
                var context = CreateContext(serviceProvider);
                // The new control is recorded as the context's intermediate root before any
                // binding runs, so markup extensions resolved below can reach the object being
                // built.
                context.IntermediateRoot = new RibbonGroup();
                var instance = context.IntermediateRoot;
                ((ISupportInitialize)instance).BeginInit();
                // The same object is held under its concrete type so the RibbonGroup dependency
                // properties and Bind can be used without further casts.
                var rootInstance = (RibbonGroup)instance;
                // The group stays on the parent stack for all the blocks below and is popped only
                // after the last binding, so each ProvideValue call sees it as the current parent.
                context.PushParent(rootInstance);
                {
                    // The dependency property that receives the value; it is passed to Bind at the
                    // end of the block, separately from the copy assigned to
                    // ProvideTargetProperty.
                    var property = RibbonGroup.CanAutoCollapseProperty;
                    // The binding has no Source or ElementName, so its path is resolved against
                    // the group's DataContext. The INPC accessor factory lets the value follow
                    // later PropertyChanged notifications from the view model instead of being
                    // read once.
                    var target = new CompiledBindingExtension
                                     {
                                         Path = new CompiledBindingPathBuilder()
                                             .Property(CompiledAvaloniaXaml.XamlIlHelpers.RibbonGroupCanAutoCollapseInfo(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                                             .Build()
                                };
                    // ProvideValue reads this to learn which property the value is meant for, so
                    // it must be set before the call and must match the property later given to
                    // Bind.
                    context.ProvideTargetProperty = RibbonGroup.CanAutoCollapseProperty;
                    // Returns the binding object to attach; it is not a snapshot of the current
                    // view model value.
                    var targetValue = target.ProvideValue(context);
                    
                    // Cleared right away so a stale target does not leak into the next block or
                    // into another extension that reads the same context.
                    context.ProvideTargetProperty = null;
                    // Attaches the binding; from here on the group's value tracks the bound path
                    // on whatever DataContext the group has.
                    rootInstance.Bind(property, targetValue);
                }
                {
                    var property = RibbonGroup.CanCloneToRibbonQuickAccessToolBarProperty;
                    var target = new CompiledBindingExtension
                                     {
                                         Path = new CompiledBindingPathBuilder()
                                             .Property(CompiledAvaloniaXaml.XamlIlHelpers.RibbonGroupCanCloneToRibbonQuickAccessToolBarInfo(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                                             .Build()
                                };
                    context.ProvideTargetProperty = RibbonGroup.CanCloneToRibbonQuickAccessToolBarProperty;
                    var targetValue = target.ProvideValue(context);
                    
                    context.ProvideTargetProperty = null;
                    rootInstance.Bind(property, targetValue);
                }
                {
                    var property = RibbonGroup.ChildOverflowTargetProperty;
                    var target = new CompiledBindingExtension
                                     {
                                         Path = new CompiledBindingPathBuilder()
                                             .Property(CompiledAvaloniaXaml.XamlIlHelpers.RibbonGroupChildOverflowTargetInfo(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                                             .Build()
                                };
                    context.ProvideTargetProperty = RibbonGroup.ChildOverflowTargetProperty;
                    var targetValue = target.ProvideValue(context);
                    
                    context.ProvideTargetProperty = null;
                    rootInstance.Bind(property, targetValue);
                }
                {
                    var property = RibbonGroup.CollapsedButtonKeyTipTextProperty;
                    var target = new CompiledBindingExtension
                                     {
                                         Path = new CompiledBindingPathBuilder()
                                             .Property(CompiledAvaloniaXaml.XamlIlHelpers.RibbonGroupCollapsedButtonKeyTipTextInfo(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                                             .Build()
                                };
                    context.ProvideTargetProperty = RibbonGroup.CollapsedButtonKeyTipTextProperty;
                    var targetValue = target.ProvideValue(context);
                    
                    context.ProvideTargetProperty = null;
                    rootInstance.Bind(property, targetValue);
                }
                {
                    var property = RibbonGroup.CollapsedButtonToolTipProperty;
                    var target = new CompiledBindingExtension
                                     {
                                         Path = new CompiledBindingPathBuilder()
                                             .Property(CompiledAvaloniaXaml.XamlIlHelpers.RibbonGroupCollapsedButtonToolTipInfo(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                                             .Build()
                                };
                    context.ProvideTargetProperty = RibbonGroup.CollapsedButtonToolTipProperty;
                    var targetValue = target.ProvideValue(context);
                    
                    context.ProvideTargetProperty = null;
                    rootInstance.Bind(property, targetValue);
                }
                {
                    // IsVisible is declared on Visual, not on RibbonGroup, so this block shows the
                    // pattern also applies to inherited Avalonia properties.
                    var property = global::Avalonia.Visual.IsVisibleProperty;
                    var target = new CompiledBindingExtension
                                     {
                                         Path = new CompiledBindingPathBuilder()
                                             .Property(CompiledAvaloniaXaml.XamlIlHelpers.RibbonGroupIsVisibleInfo(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                                             .Build()
                                };
                    context.ProvideTargetProperty = global::Avalonia.Visual.IsVisibleProperty;
                    var targetValue = target.ProvideValue(context);
                    
                    context.ProvideTargetProperty = null;
                    rootInstance.Bind(property, targetValue);
                }
                {
                    // ItemsSource comes from ItemsControl, so the group's children are produced
                    // from the collection at the bound path rather than declared here.
                    var property = global::Avalonia.Controls.ItemsControl.ItemsSourceProperty;
                    var target = new CompiledBindingExtension
                                     {
                                         Path = new CompiledBindingPathBuilder()
                                             .Property(CompiledAvaloniaXaml.XamlIlHelpers.RibbonGroupItemsInfo(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                                             .Build()
                                };
                    context.ProvideTargetProperty = global::Avalonia.Controls.ItemsControl.ItemsSourceProperty;
                    var targetValue = target.ProvideValue(context);
                    
                    context.ProvideTargetProperty = null;
                    rootInstance.Bind(property, targetValue);
                }
                {
                    // Unlike the other RibbonGroup blocks, this path uses the KeyInfo accessor,
                    // which lacks the RibbonGroup prefix.
                    var property = RibbonGroup.KeyProperty;
                    var target = new CompiledBindingExtension
                                     {
                                         Path = new CompiledBindingPathBuilder()
                                             .Property(CompiledAvaloniaXaml.XamlIlHelpers.KeyInfo(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                                             .Build()
                                };
                    context.ProvideTargetProperty = RibbonGroup.KeyProperty;
                    var targetValue = target.ProvideValue(context);
                    
                    context.ProvideTargetProperty = null;
                    rootInstance.Bind(property, targetValue);
                }
                {
                    var property = RibbonGroup.LabelProperty;
                    var target = new CompiledBindingExtension
                                     {
                                         Path = new CompiledBindingPathBuilder()
                                             .Property(CompiledAvaloniaXaml.XamlIlHelpers.RibbonGroupLabelInfo(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                                             .Build()
                                };
                    context.ProvideTargetProperty = RibbonGroup.LabelProperty;
                    var targetValue = target.ProvideValue(context);
                    
                    context.ProvideTargetProperty = null;
                    rootInstance.Bind(property, targetValue);
                }
                {
                    var property = RibbonGroup.LargeIconProperty;
                    var target = new CompiledBindingExtension
                                     {
                                         Path = new CompiledBindingPathBuilder()
                                             .Property(CompiledAvaloniaXaml.XamlIlHelpers.RibbonGroupLargeIconInfo(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                                             .Build()
                                };
                    context.ProvideTargetProperty = RibbonGroup.LargeIconProperty;
                    var targetValue = target.ProvideValue(context);
                    
                    context.ProvideTargetProperty = null;
                    rootInstance.Bind(property, targetValue);
                }
                {
                    var property = RibbonGroup.LauncherButtonContentProperty;
                    var target = new CompiledBindingExtension
                                     {
                                         Path = new CompiledBindingPathBuilder()
                                             .Property(CompiledAvaloniaXaml.XamlIlHelpers.RibbonGroupLauncherButtonContentInfo(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                                             .Build()
                                };
                    context.ProvideTargetProperty = RibbonGroup.LauncherButtonContentProperty;
                    var targetValue = target.ProvideValue(context);
                    
                    context.ProvideTargetProperty = null;
                    rootInstance.Bind(property, targetValue);
                }
                {
                    var property = RibbonGroup.SmallIconProperty;
                    var target = new CompiledBindingExtension
                                     {
                                         Path = new CompiledBindingPathBuilder()
                                             .Property(CompiledAvaloniaXaml.XamlIlHelpers.RibbonGroupSmallIconInfo(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                                             .Build()
                                };
                    context.ProvideTargetProperty = RibbonGroup.SmallIconProperty;
                    var targetValue = target.ProvideValue(context);
                    
                    context.ProvideTargetProperty = null;
                    rootInstance.Bind(property, targetValue);
                }
                {
                    // Tag is the general-purpose Control property; its path uses TagInfo, which
                    // lacks the RibbonGroup prefix, unlike the Tag block in Build_30.
                    var property = global::Avalonia.Controls.Control.TagProperty;
                    var target = new CompiledBindingExtension
                                     {
                                         Path = new CompiledBindingPathBuilder()
                                             .Property(CompiledAvaloniaXaml.XamlIlHelpers.TagInfo(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                                             .Build()
                                };
                    context.ProvideTargetProperty = global::Avalonia.Controls.Control.TagProperty;
                    var targetValue = target.ProvideValue(context);
                    
                    context.ProvideTargetProperty = null;
                    rootInstance.Bind(property, targetValue);
                }
                {
                    var property = RibbonGroup.TitleProperty;
                    var target = new CompiledBindingExtension
                                     {
                                         Path = new CompiledBindingPathBuilder()
                                             .Property(CompiledAvaloniaXaml.XamlIlHelpers.RibbonGroupTitleInfo(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                                             .Build()
                                };
                    context.ProvideTargetProperty = RibbonGroup.TitleProperty;
                    var targetValue = target.ProvideValue(context);
                    
                    context.ProvideTargetProperty = null;
                    rootInstance.Bind(property, targetValue);
                }
                // Balances the PushParent above; leaving the group on the stack would make it look
                // like the parent of whatever the same context builds next.
                context.PopParent();
                ((ISupportInitialize)instance).EndInit();
                // Returned as Object, so callers must cast to RibbonGroup or Control themselves.
                return instance;
            }
            /// <summary>
            /// Creates a DataTemplate that applies only to RibbonMultiRowControlGroupViewModel
            /// items. The unsafe modifier is needed because the content factory takes the address
            /// of Build_30 as a function pointer.
            /// </summary>
            public static unsafe Object Build_29(IServiceProvider serviceProvider) {
                
                var context = CreateContext(serviceProvider);
                // The template is not a control, so no BeginInit/EndInit pair is used here, unlike
                // the control builders.
                var instance = new DataTemplate();
                var rootInstance = instance;
                context.PushParent(rootInstance);
                // DataType restricts matching: a RibbonMultiRowControlGroupViewModel, or a
                // subclass, gets this template, while any other item type is passed over for other
                // templates.
                rootInstance.DataType = typeof(RibbonMultiRowControlGroupViewModel);
                // The content is a deferred factory, not a built control. Each time the template
                // is applied, the factory runs Build_30 to produce a new
                // RibbonMultiRowControlGroup, so items never share one control instance. The
                // function pointer is cast to nint because that is the form the helper accepts.
                rootInstance.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<IServiceProvider, object>)(&Build_30), context);
                // Pops the template right after wiring it up, since building the content happens
                // later, outside this call.
                context.PopParent();
                return instance;
            }
            /// <summary>
            /// Creates the control used by the template from Build_29 and binds four properties,
            /// following the same four-step block pattern as Build_28. Because the template sets
            /// its content as the data context, these paths resolve against the matched
            /// RibbonMultiRowControlGroupViewModel.
            /// </summary>
            public static Object Build_30(IServiceProvider serviceProvider) {
                var context = CreateContext(serviceProvider);
                // Registered as the intermediate root before binding, as in Build_28, so
                // extensions resolved below can reach the control being built.
                context.IntermediateRoot = new RibbonMultiRowControlGroup();
                var instance = context.IntermediateRoot;
                ((ISupportInitialize)instance).BeginInit();
                var rootInstance = (RibbonMultiRowControlGroup)instance;
                context.PushParent(rootInstance);
                {
                    // Visibility is bound rather than fixed, so the view model can hide this group
                    // without removing it from its parent's items.
                    var property = global::Avalonia.Visual.IsVisibleProperty;
                    var target = new CompiledBindingExtension
                                     {
                                         Path = new CompiledBindingPathBuilder()
                                             .Property(CompiledAvaloniaXaml.XamlIlHelpers.MultiRowControlGroupIsVisibleInfo(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                                             .Build()
                                };
                    context.ProvideTargetProperty = global::Avalonia.Visual.IsVisibleProperty;
                    var targetValue = target.ProvideValue(context);
                    
                    context.ProvideTargetProperty = null;
                    rootInstance.Bind(property, targetValue);
                }
                {
                    // The group's items come from the bound collection, so the rows it shows
                    // change with that collection rather than being fixed here.
                    var property = global::Avalonia.Controls.ItemsControl.ItemsSourceProperty;
                    var target = new CompiledBindingExtension
                                     {
                                         Path = new CompiledBindingPathBuilder()
                                             .Property(CompiledAvaloniaXaml.XamlIlHelpers.MultiRowControlGroupItemsInfo(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                                             .Build()
                                };
                    context.ProvideTargetProperty = global::Avalonia.Controls.ItemsControl.ItemsSourceProperty;
                    var targetValue = target.ProvideValue(context);
                    
                    context.ProvideTargetProperty = null;
                    rootInstance.Bind(property, targetValue);
                }
                {
                    // Uses MultiRowControlGroupTagInfo, not the shared TagInfo used in Build_28,
                    // so each group type reads Tag through its own accessor.
                    var property = global::Avalonia.Controls.Control.TagProperty;
                    var target = new CompiledBindingExtension
                                     {
                                         Path = new CompiledBindingPathBuilder()
                                             .Property(CompiledAvaloniaXaml.XamlIlHelpers.MultiRowControlGroupTagInfo(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                                             .Build()
                                };
                    context.ProvideTargetProperty = global::Avalonia.Controls.Control.TagProperty;
                    var targetValue = target.ProvideValue(context);
                    
                    context.ProvideTargetProperty = null;
                    rootInstance.Bind(property, targetValue);
                }
                {
                    // The only RibbonMultiRowControlGroup-specific property bound here; the other
                    // three blocks bind inherited Avalonia properties.
                    var property = RibbonMultiRowControlGroup.ThreeRowItemSortOrderProperty;
                    var target = new CompiledBindingExtension
                                     {
                                         Path = new CompiledBindingPathBuilder()
                                             .Property(CompiledAvaloniaXaml.XamlIlHelpers.MultiRowControlGroupThreeRowItemSortOrderInfo(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                                             .Build()
                                };
                    context.ProvideTargetProperty = RibbonMultiRowControlGroup.ThreeRowItemSortOrderProperty;
                    var targetValue = target.ProvideValue(context);
                    
                    context.ProvideTargetProperty = null;
                    rootInstance.Bind(property, targetValue);
                }
                // Pops the control before EndInit so the parent stack is balanced before
                // initialization completes.
                context.PopParent();
                ((ISupportInitialize)instance).EndInit();
                // Each call returns a new control, so each application of the Build_29 template
                // gets its own instance.
                return instance;
            }
            /// <summary>
            /// Same shape as Build_29, but the template applies to
            /// RibbonQuickAccessToolBarViewModel items and its deferred content comes from
            /// Build_32.
            /// </summary>
            public static unsafe Object Build_31(IServiceProvider serviceProvider) {
                
                var context = CreateContext(serviceProvider);
                var instance = new DataTemplate();
                var rootInstance = instance;
                context.PushParent(rootInstance);
                // An item whose runtime type is RibbonQuickAccessToolBarViewModel, or derives from
                // it, matches this template.
                rootInstance.DataType = typeof(RibbonQuickAccessToolBarViewModel);
                // The address of Build_32 is stored, not its result, so Build_32 runs only when
                // the template is applied, once per application.
                rootInstance.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<IServiceProvider, object>)(&Build_32), context);
                context.PopParent();
                // The DataTemplate is returned as Object, like the other builders, so whoever
                // loads it decides how to store or register it.
                return instance;
            }
        }
    }
}
