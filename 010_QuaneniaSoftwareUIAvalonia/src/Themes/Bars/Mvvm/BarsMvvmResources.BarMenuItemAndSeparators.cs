/*
 * Builds the visuals that show bar view models: a BarMenuItem bound to its data context, and data
 * templates that turn a BarSeparatorViewModel into a BarSeparator. Each builder gets its own
 * context from CreateContext, creates one element, and binds its properties with compiled bindings
 * that read the data context through INotifyPropertyChanged accessors, so later changes flow into
 * the control. Every binding follows the same order: set ProvideTargetProperty, call ProvideValue,
 * clear ProvideTargetProperty, then attach the result. The template builders do not create a
 * separator at once; they store a factory that calls the separator builder each time the template
 * is applied.
 */
namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm {
    using global::System;
    using global::Avalonia;
    using global::Avalonia.Controls;
    using global::Avalonia.Media;
    using global::Avalonia.Media.Imaging;
    using global::Avalonia.Platform;
    using global::Avalonia.Styling;
    using global::Avalonia.Controls.Metadata;
    using global::Avalonia.Controls.Primitives;
    using global::Avalonia.Markup.Xaml;
    using global::Avalonia.Markup.Xaml.XamlIl.Runtime;
    
    
    public partial class BarsMvvmResources : global::Avalonia.Styling.Styles {
        
        private partial class XamlClosure_1 {
            
            /// <summary>
            /// Returns a fully bound BarMenuItem. It binds 16 properties: 12 through
            /// AvaloniaObject.Bind and 4 (CommandParameter, LargeIcon, SmallIcon, Tag) by passing
            /// the item and the binding to XamlDynamicSetters helpers. Every binding path is
            /// relative to the item's DataContext, so it resolves only once a view model is
            /// assigned to it or inherited from an ancestor.
            /// </summary>
            public static object Build_81(System.IServiceProvider provider) {
                // A fresh context per call keeps the parent stack and target property of one build
                // apart from any other build that uses the same provider.
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> context = CreateContext(provider);
                // Storing the item as IntermediateRoot before any binding is created lets services
                // resolved through the context reach the object under construction.
                context.IntermediateRoot = new QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem();
                // obj5, obj8, obj11, obj13, obj15 and every later objNN in this method are the
                // same BarMenuItem instance under different static types; no copy is made.
                object obj5 = context.IntermediateRoot;
                ((System.ComponentModel.ISupportInitialize)(obj5)).BeginInit();
                // BeginInit runs before any property is bound and EndInit only after the last one,
                // so the item sees its bindings as one batch instead of reacting to each in turn.
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem obj8 = ((QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem)(obj5));
                // Keeps the item on the context's parent stack for the whole binding phase, so
                // lookups that walk that stack during ProvideValue find the menu item; it is
                // popped again just before EndInit.
                context.PushParent(obj8);
                object obj11 = obj5;
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem obj13 = obj8;
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem obj15 = obj8;
                // Each property below is handled in four steps: build a one-segment compiled path
                // from a XamlIlHelpers member, announce the target property, call ProvideValue,
                // then reset the target and attach the binding.
                global::Avalonia.StyledProperty<bool> property17 = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.CanCloneToRibbonQuickAccessToolBarProperty;
                // The INPC property accessor listens for PropertyChanged on the source, so a view
                // model change to this value updates the item without the binding being rebuilt.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension binding19 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.alk(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> bindingContext19 = context;
                // ProvideValue may inspect the target property to decide the binding's shape, so
                // it has to be set before the call that follows.
                context.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.CanCloneToRibbonQuickAccessToolBarProperty;
                global::Avalonia.Data.CompiledBinding obj22 = (global::Avalonia.Data.CompiledBinding)(binding19.ProvideValue(((System.IServiceProvider)(bindingContext19))));
                // Reset straight after use so the next markup extension cannot pick up this stale
                // target; each later block repeats the same set, provide and reset pattern.
                context.ProvideTargetProperty = default;
                ((global::Avalonia.AvaloniaObject)(obj15)).Bind(property17, obj22);
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem obj25 = obj13;
                // Command is a MenuItem property, so activation of the item invokes the bound
                // ICommand taken from the view model.
                global::Avalonia.StyledProperty<global::System.Windows.Input.ICommand> property27 = global::Avalonia.Controls.MenuItem.CommandProperty;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension binding29 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.aln(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> bindingContext29 = context;
                context.ProvideTargetProperty = global::Avalonia.Controls.MenuItem.CommandProperty;
                global::Avalonia.Data.CompiledBinding obj32 = (global::Avalonia.Data.CompiledBinding)(binding29.ProvideValue(((System.IServiceProvider)(bindingContext29))));
                context.ProvideTargetProperty = default;
                ((global::Avalonia.AvaloniaObject)(obj25)).Bind(property27, obj32);
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem obj35 = obj13;
                // CommandParameter has no local StyledProperty variable here; after the binding is
                // provided, the item and binding go to XamlDynamicSetters.aqy rather than to Bind.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension instance37 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.alq(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> bindingContext37 = context;
                // The target property is still announced for CommandParameter even though the
                // binding is applied through a helper instead of Bind.
                context.ProvideTargetProperty = global::Avalonia.Controls.MenuItem.CommandParameterProperty;
                global::Avalonia.Data.CompiledBinding obj40 = (global::Avalonia.Data.CompiledBinding)(instance37.ProvideValue(((System.IServiceProvider)(bindingContext37))));
                context.ProvideTargetProperty = default;
                CompiledAvaloniaXaml.XamlDynamicSetters.aqy(obj35, obj40);
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem obj43 = obj13;
                global::Avalonia.StyledProperty<string> property45 = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.DescriptionProperty;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension binding47 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.ang(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> bindingContext47 = context;
                context.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.DescriptionProperty;
                global::Avalonia.Data.CompiledBinding obj50 = (global::Avalonia.Data.CompiledBinding)(binding47.ProvideValue(((System.IServiceProvider)(bindingContext47))));
                context.ProvideTargetProperty = default;
                ((global::Avalonia.AvaloniaObject)(obj43)).Bind(property45, obj50);
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem obj53 = obj13;
                // IsVisible is inherited from Visual, so the view model can hide this item while
                // it stays in its parent's item list.
                global::Avalonia.StyledProperty<bool> property55 = global::Avalonia.Visual.IsVisibleProperty;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension binding57 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.alw(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> bindingContext57 = context;
                context.ProvideTargetProperty = global::Avalonia.Visual.IsVisibleProperty;
                global::Avalonia.Data.CompiledBinding obj60 = (global::Avalonia.Data.CompiledBinding)(binding57.ProvideValue(((System.IServiceProvider)(bindingContext57))));
                context.ProvideTargetProperty = default;
                ((global::Avalonia.AvaloniaObject)(obj53)).Bind(property55, obj60);
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem obj63 = obj13;
                // Binding ItemsSource lets the view model supply a collection of child entries;
                // the item shows whatever the bound enumerable yields, and nothing when it is
                // null.
                global::Avalonia.StyledProperty<global::System.Collections.IEnumerable> property65 = global::Avalonia.Controls.ItemsControl.ItemsSourceProperty;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension binding67 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.aly(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> bindingContext67 = context;
                context.ProvideTargetProperty = global::Avalonia.Controls.ItemsControl.ItemsSourceProperty;
                global::Avalonia.Data.CompiledBinding obj70 = (global::Avalonia.Data.CompiledBinding)(binding67.ProvideValue(((System.IServiceProvider)(bindingContext67))));
                context.ProvideTargetProperty = default;
                ((global::Avalonia.AvaloniaObject)(obj63)).Bind(property65, obj70);
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem obj73 = obj13;
                // Key, KeyTipText, Label, Description and Title are string properties, each bound
                // to its own path with the same provide-and-reset sequence.
                global::Avalonia.StyledProperty<string> property75 = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.KeyProperty;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension binding77 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.nm(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> bindingContext77 = context;
                context.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.KeyProperty;
                global::Avalonia.Data.CompiledBinding obj80 = (global::Avalonia.Data.CompiledBinding)(binding77.ProvideValue(((System.IServiceProvider)(bindingContext77))));
                context.ProvideTargetProperty = default;
                ((global::Avalonia.AvaloniaObject)(obj73)).Bind(property75, obj80);
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem obj83 = obj13;
                global::Avalonia.StyledProperty<string> property85 = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.KeyTipTextProperty;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension binding87 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.amb(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> bindingContext87 = context;
                context.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.KeyTipTextProperty;
                global::Avalonia.Data.CompiledBinding obj90 = (global::Avalonia.Data.CompiledBinding)(binding87.ProvideValue(((System.IServiceProvider)(bindingContext87))));
                context.ProvideTargetProperty = default;
                ((global::Avalonia.AvaloniaObject)(obj83)).Bind(property85, obj90);
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem obj93 = obj13;
                global::Avalonia.StyledProperty<string> property95 = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.LabelProperty;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension binding97 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.ame(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> bindingContext97 = context;
                context.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.LabelProperty;
                global::Avalonia.Data.CompiledBinding obj100 = (global::Avalonia.Data.CompiledBinding)(binding97.ProvideValue(((System.IServiceProvider)(bindingContext97))));
                context.ProvideTargetProperty = default;
                ((global::Avalonia.AvaloniaObject)(obj93)).Bind(property95, obj100);
                // LargeIcon follows the CommandParameter pattern: there is no StyledProperty
                // variable, and XamlDynamicSetters.aqz receives the item with the provided
                // binding.
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem obj103 = obj13;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension instance105 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.amh(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> bindingContext105 = context;
                context.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.LargeIconProperty;
                global::Avalonia.Data.CompiledBinding obj108 = (global::Avalonia.Data.CompiledBinding)(instance105.ProvideValue(((System.IServiceProvider)(bindingContext105))));
                context.ProvideTargetProperty = default;
                CompiledAvaloniaXaml.XamlDynamicSetters.aqz(obj103, obj108);
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem obj111 = obj13;
                // PopupClosedCommand and PopupOpeningCommand are separate ICommand properties, so
                // the view model can react to each of the two popup events independently.
                global::Avalonia.StyledProperty<global::System.Windows.Input.ICommand> property113 = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.PopupClosedCommandProperty;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension binding115 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.amn(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> bindingContext115 = context;
                context.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.PopupClosedCommandProperty;
                global::Avalonia.Data.CompiledBinding obj118 = (global::Avalonia.Data.CompiledBinding)(binding115.ProvideValue(((System.IServiceProvider)(bindingContext115))));
                context.ProvideTargetProperty = default;
                ((global::Avalonia.AvaloniaObject)(obj111)).Bind(property113, obj118);
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem obj121 = obj13;
                global::Avalonia.StyledProperty<global::System.Windows.Input.ICommand> property123 = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.PopupOpeningCommandProperty;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension binding125 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.amq(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> bindingContext125 = context;
                context.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.PopupOpeningCommandProperty;
                global::Avalonia.Data.CompiledBinding obj128 = (global::Avalonia.Data.CompiledBinding)(binding125.ProvideValue(((System.IServiceProvider)(bindingContext125))));
                context.ProvideTargetProperty = default;
                ((global::Avalonia.AvaloniaObject)(obj121)).Bind(property123, obj128);
                // SmallIcon is applied through XamlDynamicSetters.ara in the same way as
                // LargeIcon, each bound to a different path.
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem obj131 = obj13;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension instance133 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.amt(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> bindingContext133 = context;
                context.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.SmallIconProperty;
                global::Avalonia.Data.CompiledBinding obj136 = (global::Avalonia.Data.CompiledBinding)(instance133.ProvideValue(((System.IServiceProvider)(bindingContext133))));
                context.ProvideTargetProperty = default;
                CompiledAvaloniaXaml.XamlDynamicSetters.ara(obj131, obj136);
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem obj139 = obj13;
                // Tag, a Control property of type object, is bound from the data context and
                // applied through XamlDynamicSetters.aqc.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension instance141 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.pr(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> bindingContext141 = context;
                context.ProvideTargetProperty = global::Avalonia.Controls.Control.TagProperty;
                global::Avalonia.Data.CompiledBinding obj144 = (global::Avalonia.Data.CompiledBinding)(instance141.ProvideValue(((System.IServiceProvider)(bindingContext141))));
                context.ProvideTargetProperty = default;
                CompiledAvaloniaXaml.XamlDynamicSetters.aqc(obj139, obj144);
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem obj147 = obj13;
                global::Avalonia.StyledProperty<string> property149 = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.TitleProperty;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension binding151 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.amw(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> bindingContext151 = context;
                context.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.TitleProperty;
                global::Avalonia.Data.CompiledBinding obj154 = (global::Avalonia.Data.CompiledBinding)(binding151.ProvideValue(((System.IServiceProvider)(bindingContext151))));
                context.ProvideTargetProperty = default;
                ((global::Avalonia.AvaloniaObject)(obj147)).Bind(property149, obj154);
                // UseLargeSize is bound directly on obj13 without a further alias; it is the last
                // binding before the item leaves the parent stack.
                global::Avalonia.StyledProperty<bool> property157 = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.UseLargeSizeProperty;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension binding159 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.anj(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> bindingContext159 = context;
                context.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.UseLargeSizeProperty;
                global::Avalonia.Data.CompiledBinding obj162 = (global::Avalonia.Data.CompiledBinding)(binding159.ProvideValue(((System.IServiceProvider)(bindingContext159))));
                context.ProvideTargetProperty = default;
                ((global::Avalonia.AvaloniaObject)(obj13)).Bind(property157, obj162);
                // The pop matches the push made before binding began; leaving the item on the
                // stack would make it look like the parent for whatever the shared context builds
                // next.
                context.PopParent();
                ((System.ComponentModel.ISupportInitialize)(obj5)).EndInit();
                // Returns obj8, the same instance that was stored as IntermediateRoot and then
                // initialized and bound above.
                return obj8;
            }
            
            /// <summary>
            /// Returns a DataTemplate whose DataType is BarSeparatorViewModel, so the template
            /// matches only data items of that type. Its content is a deferred factory, so no
            /// separator exists until the template is applied; each application then calls Build_83
            /// and gets a new BarSeparator. The method is unsafe because it takes the address of
            /// Build_83 as a function pointer.
            /// </summary>
            public static unsafe object Build_82(System.IServiceProvider provider) {
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> context = CreateContext(provider);
                // The template is pushed as parent only while its DataType and Content are set,
                // and popped before it is returned.
                global::Avalonia.Markup.Xaml.Templates.DataTemplate obj9 = new global::Avalonia.Markup.Xaml.Templates.DataTemplate();
                global::Avalonia.Markup.Xaml.Templates.DataTemplate obj10 = obj9;
                context.PushParent(obj10);
                // Avalonia's DataTemplate matching compares the data item's type with DataType, so
                // items of other types fall through to other templates.
                obj10.DataType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm.BarSeparatorViewModel);
                // The raw function pointer to Build_83 and the current context go to
                // DeferredTransformationFactoryV3; the context passed here serves as the parent
                // service provider when the separator is built later.
                obj10.Content = ((global::System.Object)(global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<System.IServiceProvider, object>)&Build_83, ((System.IServiceProvider)(context)))));
                context.PopParent();
                return ((object)(obj9));
            }
            
            /// <summary>
            /// Returns a BarSeparator whose visibility and standalone toolbar mode are bound to the
            /// data context, using the same init, parent-stack and target-property sequence as the
            /// menu item builder.
            /// </summary>
            public static object Build_83(System.IServiceProvider provider) {
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> context = CreateContext(provider);
                // As in Build_81, the new separator becomes IntermediateRoot and is cast to its
                // concrete type; obj2, obj12, obj15, obj17 and obj19 all refer to this one
                // instance.
                context.IntermediateRoot = new QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSeparator();
                object obj2 = context.IntermediateRoot;
                ((System.ComponentModel.ISupportInitialize)(obj2)).BeginInit();
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSeparator obj12 = ((QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSeparator)(obj2));
                context.PushParent(obj12);
                object obj15 = obj2;
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSeparator obj17 = obj12;
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSeparator obj19 = obj12;
                // IsVisible is bound first so that the view model controls whether the separator
                // takes any space at all.
                global::Avalonia.StyledProperty<bool> property21 = global::Avalonia.Visual.IsVisibleProperty;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension binding23 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.anm(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> bindingContext23 = context;
                context.ProvideTargetProperty = global::Avalonia.Visual.IsVisibleProperty;
                global::Avalonia.Data.CompiledBinding obj26 = (global::Avalonia.Data.CompiledBinding)(binding23.ProvideValue(((System.IServiceProvider)(bindingContext23))));
                context.ProvideTargetProperty = default;
                ((global::Avalonia.AvaloniaObject)(obj19)).Bind(property21, obj26);
                // StandaloneToolBarSeparatorMode is an enum-typed property bound from the view
                // model; the compiled binding delivers the source value to this typed property.
                global::Avalonia.StyledProperty<QuaneniaSoftware.UI.Avalonia.Controls.Bars.StandaloneToolBarSeparatorMode> property31 = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSeparator.StandaloneToolBarSeparatorModeProperty;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension binding33 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.anp(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> bindingContext33 = context;
                context.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSeparator.StandaloneToolBarSeparatorModeProperty;
                global::Avalonia.Data.CompiledBinding obj36 = (global::Avalonia.Data.CompiledBinding)(binding33.ProvideValue(((System.IServiceProvider)(bindingContext33))));
                context.ProvideTargetProperty = default;
                ((global::Avalonia.AvaloniaObject)(obj17)).Bind(property31, obj36);
                // The separator leaves the parent stack before EndInit, in the same order the menu
                // item builder uses.
                context.PopParent();
                ((System.ComponentModel.ISupportInitialize)(obj2)).EndInit();
                return obj12;
            }
            
            /// <summary>
            /// Builds a second DataTemplate for the same BarSeparatorViewModel type with the same
            /// structure as Build_82; the only difference is that its deferred content is produced
            /// by Build_85 instead of Build_83.
            /// </summary>
            public static unsafe object Build_84(System.IServiceProvider provider) {
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> context = CreateContext(provider);
                global::Avalonia.Markup.Xaml.Templates.DataTemplate obj9 = new global::Avalonia.Markup.Xaml.Templates.DataTemplate();
                global::Avalonia.Markup.Xaml.Templates.DataTemplate obj10 = obj9;
                context.PushParent(obj10);
                // Which of the two templates with this DataType handles a given item depends on
                // where each one is placed and in what order lookup reaches it.
                obj10.DataType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm.BarSeparatorViewModel);
                // As in Build_82, the function pointer and the context are captured now, and the
                // content builder runs only when the template is applied.
                obj10.Content = ((global::System.Object)(global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<System.IServiceProvider, object>)&Build_85, ((System.IServiceProvider)(context)))));
                context.PopParent();
                // The template is returned once its DataType and deferred Content are set and it
                // has been popped from the parent stack.
                return ((object)(obj9));
            }
        }
    }
}
