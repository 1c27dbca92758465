/*
 * Builds parts of a bars theme: a bordered Border, plus data templates that match the view model
 * types SymbolBarGalleryItemViewModel, TextStyleBarGalleryItemViewModel,
 * RibbonFooterInfoBarContentViewModel and RibbonFooterSimpleContentViewModel to the controls that
 * show them. Every Build method first makes its own context from the given service provider
 * through CreateContext. Each template builder sets DataType and stores a deferred factory
 * pointing at the next Build method, so the control is created later through that factory rather
 * than at once. Control builders keep one order: create the root, BeginInit, PushParent, set
 * values and bindings, PopParent, EndInit. Each markup value is resolved while
 * context.ProvideTargetProperty names the property it feeds, and the field is cleared to null
 * straight after.
 */
namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm {
    public partial class BarsMvvmResources : global::Avalonia.Styling.Styles {
        private partial class XamlClosure_1 {
            /// <summary>
            /// Returns a Border with a margin of 1 on every side and a border thickness of 1 on
            /// every side, whose brush comes from theme resource kind 85.
            /// </summary>
            public static object Build_55(System.IServiceProvider serviceProvider) {
                // Each call gets a fresh context, so parent stack and target property state from
                // one build never leak into another.
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> context = CreateContext(serviceProvider);
                // The new Border is stored on the context before any property is set, so values
                // resolved later through this context can reach the object being built.
                context.IntermediateRoot = new global::Avalonia.Controls.Border();
                object root = context.IntermediateRoot;
                ((System.ComponentModel.ISupportInitialize)root).BeginInit();
                // The typed alias of the same object is used for the property sets below; root
                // stays as object for the init calls and the return value.
                global::Avalonia.Controls.Border border = (global::Avalonia.Controls.Border)root;
                // Pushed so markup extensions resolved below see the Border as their parent; this
                // must be matched by the PopParent before EndInit or the stack stays unbalanced.
                context.PushParent(border);
                ((global::Avalonia.Layout.Layoutable)border).Margin = new global::Avalonia.Thickness(1, 1, 1, 1);
                // initTarget, target and setterTarget all refer to the same Border; they only
                // separate the object used for EndInit from the ones used for property sets.
                object initTarget = root;
                global::Avalonia.Controls.Border target = border;
                global::Avalonia.Controls.Border setterTarget = border;
                // The resource kind is given as a cast integer, so the brush depends on whatever
                // the theme maps to kind 85 at resolution time.
                QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension brushResource = new QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension((QuaneniaSoftware.UI.Avalonia.ThemeResourceKind)85);
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> brushContext = context;
                // The extension is told it feeds BorderBrushProperty before ProvideValue runs, so
                // it can produce a value suited to that property.
                context.ProvideTargetProperty = global::Avalonia.Controls.Border.BorderBrushProperty;
                object brush = brushResource.ProvideValue(brushContext);
                // Cleared right away so the next value resolved through this shared context is not
                // treated as targeting BorderBrushProperty.
                context.ProvideTargetProperty = null;
                // The resolved value is typed object, so it is passed with the Border to
                // XamlDynamicSetters.aqp rather than assigned through a typed property.
                CompiledAvaloniaXaml.XamlDynamicSetters.aqp(setterTarget, brush);
                // Plain constant, set directly with no resolution step, which is why no target
                // property is recorded for it.
                target.BorderThickness = new global::Avalonia.Thickness(1, 1, 1, 1);
                // Popped before EndInit so the parent stack is balanced by the time initialization
                // ends.
                context.PopParent();
                ((System.ComponentModel.ISupportInitialize)initTarget).EndInit();
                // The caller receives the Border as object and must cast it if it needs the
                // control type.
                return root;
            }

            /// <summary>
            /// Marked unsafe only because it takes the address of Build_57 as a function pointer
            /// for the deferred content factory.
            /// </summary>
            public static unsafe object Build_56(System.IServiceProvider serviceProvider) {
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> context = CreateContext(serviceProvider);
                // One DataTemplate is created per call; the two local names refer to the same
                // instance.
                global::Avalonia.Markup.Xaml.Templates.DataTemplate dataTemplate = new global::Avalonia.Markup.Xaml.Templates.DataTemplate();
                global::Avalonia.Markup.Xaml.Templates.DataTemplate template = dataTemplate;
                // The template is the parent while its content factory is set up and while the
                // context is handed to that factory.
                context.PushParent(template);
                // Items whose type is SymbolBarGalleryItemViewModel are matched by this template.
                template.DataType = typeof(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm.SymbolBarGalleryItemViewModel);
                // The pointer to Build_57 is cast to nint and passed with this context as the
                // service provider, so Build_57's CreateContext receives this context when the
                // content is finally built.
                template.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>(
                    (nint)(delegate*<System.IServiceProvider, object>)&Build_57, (System.IServiceProvider)context);
                // Popped after the content factory is stored, leaving the stack as it was at
                // entry.
                context.PopParent();
                // The template is returned without ever calling Build_57; the presenter exists
                // only once the factory runs.
                return dataTemplate;
            }

            /// <summary>
            /// Builds the content for a symbol gallery item: a SymbolPresenter at least 30 by 30,
            /// with a theme-resolved font size and visibility bound to the item.
            /// </summary>
            public static object Build_57(System.IServiceProvider serviceProvider) {
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> context = CreateContext(serviceProvider);
                // A fresh SymbolPresenter every call, so each templated item gets its own control.
                context.IntermediateRoot = new QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm.SymbolPresenter();
                object root = context.IntermediateRoot;
                ((System.ComponentModel.ISupportInitialize)root).BeginInit();
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm.SymbolPresenter presenter = (QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm.SymbolPresenter)root;
                // The presenter becomes the parent for the resource and binding resolutions that
                // follow.
                context.PushParent(presenter);
                ((global::Avalonia.Layout.Layoutable)presenter).MinWidth = 30d;
                ((global::Avalonia.Layout.Layoutable)presenter).MinHeight = 30d;
                // These aliases all point at the presenter; they split the init object from the
                // property targets.
                object initTarget = root;
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm.SymbolPresenter target = presenter;
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm.SymbolPresenter setterTarget = presenter;
                // Font size comes from theme resource kind 13 instead of a fixed number, so it
                // follows the active theme mapping.
                QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension fontSizeResource = new QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension((QuaneniaSoftware.UI.Avalonia.ThemeResourceKind)13);
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> fontSizeContext = context;
                // The target is TextElement.FontSizeProperty, the shared font size property, set
                // on the presenter itself so text inside can pick it up.
                context.ProvideTargetProperty = global::Avalonia.Controls.Documents.TextElement.FontSizeProperty;
                object fontSize = fontSizeResource.ProvideValue(fontSizeContext);
                context.ProvideTargetProperty = null;
                // The font size value is untyped, so it goes through XamlDynamicSetters.aqs
                // together with the presenter.
                CompiledAvaloniaXaml.XamlDynamicSetters.aqs(setterTarget, fontSize);
                // Captured before the binding is built so Bind below receives the exact property
                // the binding was resolved for.
                global::Avalonia.StyledProperty<bool> isVisibleProperty = global::Avalonia.Visual.IsVisibleProperty;
                // Single-step compiled binding: the property info comes from XamlIlHelpers.agu,
                // read through an INotifyPropertyChanged accessor, so change notifications from
                // the data context update the value.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension isVisibleBinding =
                    new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(
                        new global::Avalonia.Data.CompiledBindingPathBuilder().Property(
                            CompiledAvaloniaXaml.XamlIlHelpers.agu(),
                            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor
                        ).Build()
                    );
                // Same shared context, passed under a separate name for this resolution.
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> isVisibleContext = context;
                // Set so the binding extension resolves for IsVisibleProperty, a bool property.
                context.ProvideTargetProperty = global::Avalonia.Visual.IsVisibleProperty;
                // ProvideValue turns the extension into a CompiledBinding ready to attach.
                global::Avalonia.Data.CompiledBinding isVisibleValue = isVisibleBinding.ProvideValue(isVisibleContext);
                // Cleared so no later resolution sees IsVisibleProperty as its target.
                context.ProvideTargetProperty = null;
                // Bind keeps the visibility live: when the bound item property changes, the
                // presenter shows or hides without rebuilding.
                target.Bind(isVisibleProperty, isVisibleValue);
                // Popped before EndInit to keep the parent stack balanced.
                context.PopParent();
                ((System.ComponentModel.ISupportInitialize)initTarget).EndInit();
                // The presenter is returned as object to the deferred factory set in Build_56.
                return root;
            }

            /// <summary>
            /// Marked unsafe because it stores the address of Build_59 as the content factory.
            /// </summary>
            public static unsafe object Build_58(System.IServiceProvider serviceProvider) {
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> context = CreateContext(serviceProvider);
                global::Avalonia.Markup.Xaml.Templates.DataTemplate dataTemplate = new global::Avalonia.Markup.Xaml.Templates.DataTemplate();
                global::Avalonia.Markup.Xaml.Templates.DataTemplate template = dataTemplate;
                context.PushParent(template);
                // Matches items of type TextStyleBarGalleryItemViewModel.
                template.DataType = typeof(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm.TextStyleBarGalleryItemViewModel);
                // Content is deferred to Build_59, with this context passed on as its service
                // provider.
                template.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>(
                    (nint)(delegate*<System.IServiceProvider, object>)&Build_59, (System.IServiceProvider)context);
                // Popped after the factory is stored, restoring the stack.
                context.PopParent();
                // Returns the template; the TextStylePresenter is not created until the factory
                // runs.
                return dataTemplate;
            }

            /// <summary>
            /// Builds a TextStylePresenter with a fixed background brush and visibility bound to
            /// the item.
            /// </summary>
            public static object Build_59(System.IServiceProvider serviceProvider) {
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> context = CreateContext(serviceProvider);
                // Each call creates its own TextStylePresenter.
                context.IntermediateRoot = new QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm.TextStylePresenter();
                object root = context.IntermediateRoot;
                ((System.ComponentModel.ISupportInitialize)root).BeginInit();
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm.TextStylePresenter presenter = (QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm.TextStylePresenter)root;
                // The presenter is pushed so the binding below resolves with it as parent.
                context.PushParent(presenter);
                // The background is a fixed immutable brush built from a packed colour value, not
                // a theme resource, so it does not follow theme changes.
                presenter.Background = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(4294967295u);
                // Only two aliases exist here because no dynamic setter is used in this method.
                object initTarget = root;
                QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm.TextStylePresenter target = presenter;
                // The property is captured ahead of the binding so Bind receives it directly.
                global::Avalonia.StyledProperty<bool> isVisibleProperty = global::Avalonia.Visual.IsVisibleProperty;
                // Binding path is one property from XamlIlHelpers.agx, read through an
                // INotifyPropertyChanged accessor on the data context.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension isVisibleBinding =
                    new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(
                        new global::Avalonia.Data.CompiledBindingPathBuilder().Property(
                            CompiledAvaloniaXaml.XamlIlHelpers.agx(),
                            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor
                        ).Build()
                    );
                // Shared context under a per-value name.
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> isVisibleContext = context;
                // Marks IsVisibleProperty as the target while the binding is resolved.
                context.ProvideTargetProperty = global::Avalonia.Visual.IsVisibleProperty;
                // Produces the CompiledBinding from the extension.
                global::Avalonia.Data.CompiledBinding isVisibleValue = isVisibleBinding.ProvideValue(isVisibleContext);
                // Reset so the next resolution starts without a target.
                context.ProvideTargetProperty = null;
                // Visibility stays tied to the bound item property for the life of the presenter.
                target.Bind(isVisibleProperty, isVisibleValue);
                // Balanced with the PushParent above before EndInit.
                context.PopParent();
                ((System.ComponentModel.ISupportInitialize)initTarget).EndInit();
                // The presenter is handed back to the factory from Build_58.
                return root;
            }

            /// <summary>
            /// Marked unsafe because it takes the address of Build_61.
            /// </summary>
            public static unsafe object Build_60(System.IServiceProvider serviceProvider) {
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> context = CreateContext(serviceProvider);
                global::Avalonia.Markup.Xaml.Templates.DataTemplate dataTemplate = new global::Avalonia.Markup.Xaml.Templates.DataTemplate();
                global::Avalonia.Markup.Xaml.Templates.DataTemplate template = dataTemplate;
                context.PushParent(template);
                // Matches items of type RibbonFooterInfoBarContentViewModel.
                template.DataType = typeof(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm.RibbonFooterInfoBarContentViewModel);
                // The InfoBar content is deferred to Build_61, with this context passed as its
                // service provider.
                template.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>(
                    (nint)(delegate*<System.IServiceProvider, object>)&Build_61, (System.IServiceProvider)context);
                // Popped once the factory is in place.
                context.PopParent();
                // Returns the template without building the InfoBar.
                return dataTemplate;
            }

            /// <summary>
            /// Builds an InfoBar whose action, template, close flag, content, icon, message,
            /// padding, severity and title all come from the footer item, while its close command
            /// comes from the nearest Ribbon ancestor.
            /// </summary>
            public static object Build_61(System.IServiceProvider serviceProvider) {
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> context = CreateContext(serviceProvider);
                // A new InfoBar per call, so each footer item gets its own control.
                context.IntermediateRoot = new QuaneniaSoftware.UI.Avalonia.Controls.InfoBar();
                object root = context.IntermediateRoot;
                ((System.ComponentModel.ISupportInitialize)root).BeginInit();
                QuaneniaSoftware.UI.Avalonia.Controls.InfoBar infoBar = (QuaneniaSoftware.UI.Avalonia.Controls.InfoBar)root;
                // The InfoBar is the parent for every resolution below, up to the PopParent at the
                // end.
                context.PushParent(infoBar);
                // These aliases and the per-property ones below all refer to the same InfoBar.
                object initTarget = root;
                QuaneniaSoftware.UI.Avalonia.Controls.InfoBar target = infoBar;
                QuaneniaSoftware.UI.Avalonia.Controls.InfoBar setterTarget = infoBar;
                // Binding for the action, read from a single property given by XamlIlHelpers.aha
                // through an INotifyPropertyChanged accessor.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension actionBinding =
                    new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(
                        new global::Avalonia.Data.CompiledBindingPathBuilder().Property(
                            CompiledAvaloniaXaml.XamlIlHelpers.aha(),
                            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor
                        ).Build()
                    );
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> actionContext = context;
                // Set so the extension resolves against InfoBar.ActionProperty.
                context.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.InfoBar.ActionProperty;
                // ProvideValue yields the CompiledBinding for the action.
                global::Avalonia.Data.CompiledBinding actionValue = actionBinding.ProvideValue(actionContext);
                // Cleared before the next value is resolved.
                context.ProvideTargetProperty = null;
                // The action binding is handed to XamlDynamicSetters.aqt together with the InfoBar
                // instead of going through Bind, unlike most of the values below.
                CompiledAvaloniaXaml.XamlDynamicSetters.aqt(setterTarget, actionValue);
                QuaneniaSoftware.UI.Avalonia.Controls.InfoBar actionTemplateTarget = target;
                // ActionTemplateProperty holds an IDataTemplate, so the template used to show the
                // action also comes from the item.
                global::Avalonia.StyledProperty<global::Avalonia.Controls.Templates.IDataTemplate> actionTemplateProperty = QuaneniaSoftware.UI.Avalonia.Controls.InfoBar.ActionTemplateProperty;
                // Path is one property from XamlIlHelpers.ahd, read through an
                // INotifyPropertyChanged accessor.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension actionTemplateBinding =
                    new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(
                        new global::Avalonia.Data.CompiledBindingPathBuilder().Property(
                            CompiledAvaloniaXaml.XamlIlHelpers.ahd(),
                            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor
                        ).Build()
                    );
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> actionTemplateContext = context;
                // Target is the action template property while the binding resolves.
                context.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.InfoBar.ActionTemplateProperty;
                global::Avalonia.Data.CompiledBinding actionTemplateValue = actionTemplateBinding.ProvideValue(actionTemplateContext);
                context.ProvideTargetProperty = null;
                // Bind keeps the action template in step with the item.
                actionTemplateTarget.Bind(actionTemplateProperty, actionTemplateValue);
                // Border thickness is fixed to 0 on every side and is not bound to the item.
                target.BorderThickness = new global::Avalonia.Thickness(0, 0, 0, 0);
                QuaneniaSoftware.UI.Avalonia.Controls.InfoBar canCloseTarget = target;
                // CanCloseProperty is a bool, so the item decides whether the close button is
                // offered.
                global::Avalonia.StyledProperty<bool> canCloseProperty = QuaneniaSoftware.UI.Avalonia.Controls.InfoBar.CanCloseProperty;
                // Path is one property from XamlIlHelpers.ahg on the data context.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension canCloseBinding =
                    new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(
                        new global::Avalonia.Data.CompiledBindingPathBuilder().Property(
                            CompiledAvaloniaXaml.XamlIlHelpers.ahg(),
                            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor
                        ).Build()
                    );
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> canCloseContext = context;
                // Marks CanCloseProperty as the current target.
                context.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.InfoBar.CanCloseProperty;
                global::Avalonia.Data.CompiledBinding canCloseValue = canCloseBinding.ProvideValue(canCloseContext);
                context.ProvideTargetProperty = null;
                // The close flag follows the item as it changes.
                canCloseTarget.Bind(canCloseProperty, canCloseValue);
                QuaneniaSoftware.UI.Avalonia.Controls.InfoBar closeCommandTarget = target;
                // The close button command is an ICommand property filled by the binding below.
                global::Avalonia.StyledProperty<System.Windows.Input.ICommand> closeCommandProperty = QuaneniaSoftware.UI.Avalonia.Controls.InfoBar.CloseButtonCommandProperty;
                // Unlike the other bindings this one does not read the data context: it walks to
                // the nearest Ribbon ancestor (level 0) and reads its ClearFooterCommandProperty
                // through an Avalonia property accessor, so it only gets a value once the InfoBar
                // sits under a Ribbon.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension closeCommandBinding =
                    new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(
                        new global::Avalonia.Data.CompiledBindingPathBuilder().Ancestor(typeof(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Ribbon), 0)
                            .Property((global::Avalonia.Data.Core.IPropertyInfo)QuaneniaSoftware.UI.Avalonia.Controls.Bars.Ribbon.ClearFooterCommandProperty,
                            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                            .Build()
                    );
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> closeCommandContext = context;
                // Set so the ancestor binding resolves for CloseButtonCommandProperty.
                context.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.InfoBar.CloseButtonCommandProperty;
                global::Avalonia.Data.CompiledBinding closeCommandValue = closeCommandBinding.ProvideValue(closeCommandContext);
                context.ProvideTargetProperty = null;
                // Closing the bar runs the Ribbon's footer clearing command rather than a command
                // from the item.
                closeCommandTarget.Bind(closeCommandProperty, closeCommandValue);
                QuaneniaSoftware.UI.Avalonia.Controls.InfoBar contentTarget = target;
                // Content comes from one item property given by XamlIlHelpers.ahj.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension contentBinding =
                    new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(
                        new global::Avalonia.Data.CompiledBindingPathBuilder().Property(
                            CompiledAvaloniaXaml.XamlIlHelpers.ahj(),
                            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor
                        ).Build()
                    );
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> contentContext = context;
                // ContentProperty is cast to StyledProperty of object to serve as the target while
                // resolving.
                context.ProvideTargetProperty = (global::Avalonia.StyledProperty<object>)global::Avalonia.Controls.ContentControl.ContentProperty;
                global::Avalonia.Data.CompiledBinding contentValue = contentBinding.ProvideValue(contentContext);
                context.ProvideTargetProperty = null;
                // The content binding goes through XamlDynamicSetters.aqe with the InfoBar instead
                // of Bind.
                CompiledAvaloniaXaml.XamlDynamicSetters.aqe(contentTarget, contentValue);
                QuaneniaSoftware.UI.Avalonia.Controls.InfoBar contentTemplateTarget = target;
                // ContentTemplateProperty decides how the bound content is shown, so both content
                // and its template come from the item.
                global::Avalonia.StyledProperty<global::Avalonia.Controls.Templates.IDataTemplate> contentTemplateProperty = global::Avalonia.Controls.ContentControl.ContentTemplateProperty;
                // Path is one property from XamlIlHelpers.ahm on the data context.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension contentTemplateBinding =
                    new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(
                        new global::Avalonia.Data.CompiledBindingPathBuilder().Property(
                            CompiledAvaloniaXaml.XamlIlHelpers.ahm(),
                            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor
                        ).Build()
                    );
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> contentTemplateContext = context;
                // Target is ContentTemplateProperty while the binding resolves.
                context.ProvideTargetProperty = global::Avalonia.Controls.ContentControl.ContentTemplateProperty;
                global::Avalonia.Data.CompiledBinding contentTemplateValue = contentTemplateBinding.ProvideValue(contentTemplateContext);
                context.ProvideTargetProperty = null;
                // The content template follows the item property.
                contentTemplateTarget.Bind(contentTemplateProperty, contentTemplateValue);
                QuaneniaSoftware.UI.Avalonia.Controls.InfoBar iconTarget = target;
                // Icon comes from one item property given by XamlIlHelpers.ahp.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension iconBinding =
                    new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(
                        new global::Avalonia.Data.CompiledBindingPathBuilder().Property(
                            CompiledAvaloniaXaml.XamlIlHelpers.ahp(),
                            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor
                        ).Build()
                    );
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> iconContext = context;
                // IconProperty is cast to StyledProperty of object for resolution.
                context.ProvideTargetProperty = (global::Avalonia.StyledProperty<object>)QuaneniaSoftware.UI.Avalonia.Controls.InfoBar.IconProperty;
                global::Avalonia.Data.CompiledBinding iconValue = iconBinding.ProvideValue(iconContext);
                context.ProvideTargetProperty = null;
                // The icon binding goes through XamlDynamicSetters.aqu with the InfoBar.
                CompiledAvaloniaXaml.XamlDynamicSetters.aqu(iconTarget, iconValue);
                // Animation is switched off as a fixed value, not taken from the item.
                target.IsAnimationEnabled = false;
                QuaneniaSoftware.UI.Avalonia.Controls.InfoBar isIconVisibleTarget = target;
                // IsIconVisibleProperty is a nullable bool, so the bound item property can leave
                // it as null.
                global::Avalonia.StyledProperty<bool?> isIconVisibleProperty = QuaneniaSoftware.UI.Avalonia.Controls.InfoBar.IsIconVisibleProperty;
                // Path is one property from XamlIlHelpers.ahs on the data context.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension isIconVisibleBinding =
                    new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(
                        new global::Avalonia.Data.CompiledBindingPathBuilder().Property(
                            CompiledAvaloniaXaml.XamlIlHelpers.ahs(),
                            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor
                        ).Build()
                    );
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> isIconVisibleContext = context;
                // Marks IsIconVisibleProperty as the current target.
                context.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.InfoBar.IsIconVisibleProperty;
                global::Avalonia.Data.CompiledBinding isIconVisibleValue = isIconVisibleBinding.ProvideValue(isIconVisibleContext);
                context.ProvideTargetProperty = null;
                // Icon visibility stays bound to the item.
                isIconVisibleTarget.Bind(isIconVisibleProperty, isIconVisibleValue);
                QuaneniaSoftware.UI.Avalonia.Controls.InfoBar messageTarget = target;
                // Message is a string property on the InfoBar.
                global::Avalonia.StyledProperty<string> messageProperty = QuaneniaSoftware.UI.Avalonia.Controls.InfoBar.MessageProperty;
                // Path is one property from XamlIlHelpers.ahv on the data context.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension messageBinding =
                    new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(
                        new global::Avalonia.Data.CompiledBindingPathBuilder().Property(
                            CompiledAvaloniaXaml.XamlIlHelpers.ahv(),
                            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor
                        ).Build()
                    );
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> messageContext = context;
                // Target is MessageProperty while resolving.
                context.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.InfoBar.MessageProperty;
                global::Avalonia.Data.CompiledBinding messageValue = messageBinding.ProvideValue(messageContext);
                context.ProvideTargetProperty = null;
                // The message text follows the item property.
                messageTarget.Bind(messageProperty, messageValue);
                QuaneniaSoftware.UI.Avalonia.Controls.InfoBar paddingTarget = target;
                // Padding is the TemplatedControl Thickness property, here taken from the item
                // instead of being fixed.
                global::Avalonia.StyledProperty<global::Avalonia.Thickness> paddingProperty = global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty;
                // Path is one property from XamlIlHelpers.ahy on the data context.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension paddingBinding =
                    new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(
                        new global::Avalonia.Data.CompiledBindingPathBuilder().Property(
                            CompiledAvaloniaXaml.XamlIlHelpers.ahy(),
                            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor
                        ).Build()
                    );
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> paddingContext = context;
                // Marks PaddingProperty as the current target.
                context.ProvideTargetProperty = global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty;
                global::Avalonia.Data.CompiledBinding paddingValue = paddingBinding.ProvideValue(paddingContext);
                context.ProvideTargetProperty = null;
                // Padding stays bound to the item.
                paddingTarget.Bind(paddingProperty, paddingValue);
                QuaneniaSoftware.UI.Avalonia.Controls.InfoBar severityTarget = target;
                // Severity is an InfoBarSeverity value, so its choices come from that enum.
                global::Avalonia.StyledProperty<QuaneniaSoftware.UI.Avalonia.Controls.InfoBarSeverity> severityProperty = QuaneniaSoftware.UI.Avalonia.Controls.InfoBar.SeverityProperty;
                // Path is one property from XamlIlHelpers.aib on the data context.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension severityBinding =
                    new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(
                        new global::Avalonia.Data.CompiledBindingPathBuilder().Property(
                            CompiledAvaloniaXaml.XamlIlHelpers.aib(),
                            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor
                        ).Build()
                    );
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> severityContext = context;
                // Marks SeverityProperty as the current target.
                context.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.InfoBar.SeverityProperty;
                global::Avalonia.Data.CompiledBinding severityValue = severityBinding.ProvideValue(severityContext);
                context.ProvideTargetProperty = null;
                // Severity follows the item as it changes.
                severityTarget.Bind(severityProperty, severityValue);
                // Title is a string property; the last binding uses target directly with no
                // separate alias.
                global::Avalonia.StyledProperty<string> titleProperty = QuaneniaSoftware.UI.Avalonia.Controls.InfoBar.TitleProperty;
                // Path is one property from XamlIlHelpers.aie on the data context.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension titleBinding =
                    new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(
                        new global::Avalonia.Data.CompiledBindingPathBuilder().Property(
                            CompiledAvaloniaXaml.XamlIlHelpers.aie(),
                            global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor
                        ).Build()
                    );
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> titleContext = context;
                // Marks TitleProperty as the current target.
                context.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.InfoBar.TitleProperty;
                global::Avalonia.Data.CompiledBinding titleValue = titleBinding.ProvideValue(titleContext);
                context.ProvideTargetProperty = null;
                // The title stays bound to the item.
                target.Bind(titleProperty, titleValue);
                // Popped before EndInit, balancing the PushParent near the top of this method.
                context.PopParent();
                ((System.ComponentModel.ISupportInitialize)initTarget).EndInit();
                // The configured InfoBar is returned to the factory stored in Build_60.
                return root;
            }

            /// <summary>
            /// Marked unsafe because it takes the address of Build_63 for the content factory.
            /// </summary>
            public static unsafe object Build_62(System.IServiceProvider serviceProvider) {
                CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> context = CreateContext(serviceProvider);
                global::Avalonia.Markup.Xaml.Templates.DataTemplate dataTemplate = new global::Avalonia.Markup.Xaml.Templates.DataTemplate();
                global::Avalonia.Markup.Xaml.Templates.DataTemplate template = dataTemplate;
                context.PushParent(template);
                // Matches items of type RibbonFooterSimpleContentViewModel.
                template.DataType = typeof(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm.RibbonFooterSimpleContentViewModel);
                // Content is deferred to Build_63, with this context passed as its service
                // provider.
                template.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>(
                    (nint)(delegate*<System.IServiceProvider, object>)&Build_63, (System.IServiceProvider)context);
                // Popped after the factory is stored.
                context.PopParent();
                // Returns the template; Build_63 runs only through the stored factory.
                return dataTemplate;
            }
        }
    }
}
