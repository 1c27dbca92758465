/*
 * Builds, at run time, the Avalonia objects for a set of bar-menu control themes and their visual
 * trees. These are a layered panel of background, content and border; a BarGalleryItem theme that
 * inherits from another theme; and a BarMenuGallery theme with many setters, nested styles and
 * deferred templates. Each builder makes a context from the given service provider and creates
 * objects top-down. While markup extensions run, it pushes the object being filled as the current
 * parent and pops it afterwards. Template contents are wrapped as deferred factories, so builders
 * such as BuildHeaderDecorator run each time a template is applied, not when the theme is built.
 * Named parts are registered in the context's name scope so the templated control can look them
 * up.
 */
using System;
using Avalonia;
using Avalonia.Metadata;
using Avalonia.Data;
using global::Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Markup.Xaml.XamlIl;
using Avalonia.Styling;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Controls.Converters;
using Avalonia.Controls.Shapes;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.Converters;
using Avalonia.Platform;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml;
using Avalonia.Input;
using Avalonia.Interactivity;
using System.ComponentModel;
using Avalonia.Data.Core;
using Avalonia.Styling.Activators;
using Avalonia.Controls.Selection;
using Avalonia.Media.Transformation;
using Avalonia.Animation.Easings;
using Avalonia.Utilities;
#pragma warning disable 229, 219, 162, 414    
namespace CompiledAvaloniaXaml {
    public partial class CompiledXamlBuilders {
        private partial class BarMenuBuilders {
            /// <summary>
            /// Builds a Panel with three children that share the same layout space, so they stack
            /// in the order they are added. The "background" Border sits lowest and paints the
            /// templated parent's Background and CornerRadius. "PART_ContentPresenter" shows the
            /// parent's Content, and the "border" Border comes last and draws the outline over the
            /// content. Almost every value comes from a TemplateBinding, so this tree only gets its
            /// looks when used as the content of a control template whose templated parent supplies
            /// those properties.
            /// </summary>
            public static object BuildGalleryHostPanel(global::System.IServiceProvider P_0)
            {
                // The context carries the service provider, the parent stack and the name scope
                // that the Register calls below write into.
                var ctx = CreateContext(P_0);
                // The root is recorded on the context before any child exists, so it is already
                // reachable through the context while the children are built.
                ctx.IntermediateRoot = new global::Avalonia.Controls.Panel();
                var __inlineRoot = ctx.IntermediateRoot;
                ((global::System.ComponentModel.ISupportInitialize)__inlineRoot).BeginInit();
                // BeginInit on the root holds back its initialization until the matching EndInit
                // at the very end, after all three children are attached; each child follows the
                // same BeginInit/EndInit pairing around its own setup.
                var __root = __inlineRoot;
                var __parent0 = (global::Avalonia.Controls.Panel)__root;
                global::Avalonia.Controls.Controls __parentProperty0 = __parent0.Children;
                // First child, added first and therefore drawn beneath the presenter and the outer
                // border.
                global::Avalonia.Controls.Border __child1 = new global::Avalonia.Controls.Border();
                var __inlineRoot1 = __child1;
                ((global::System.ComponentModel.ISupportInitialize)__inlineRoot1).BeginInit();
                {
                    ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)__parentProperty0).Add((global::Avalonia.Controls.Control)__child1);
                }
                ((global::Avalonia.StyledElement)__inlineRoot1).Name = "background";
                // Registering the name lets the templated control find this part as "background";
                // names must stay unique within this scope because all parts of one template share
                // it.
                object __n1 = (object)__inlineRoot1;
                ctx.AvaloniaNameScope.Register("background", __n1);
                ((global::Avalonia.AvaloniaObject)__inlineRoot1).Bind(global::Avalonia.Controls.Border.BackgroundProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty).ProvideValue());
                ((global::Avalonia.AvaloniaObject)__inlineRoot1).Bind(global::Avalonia.Controls.Border.CornerRadiusProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty).ProvideValue());
                ((global::System.ComponentModel.ISupportInitialize)__inlineRoot1).EndInit();
                var __parent1 = (global::Avalonia.Controls.Panel)__root;
                global::Avalonia.Controls.Controls __parentProperty1 = __parent1.Children;
                // Second child: the templated parent's Padding becomes this presenter's Margin, so
                // padding insets only the content, while the background and border below and above
                // still fill the whole panel.
                global::Avalonia.Controls.Presenters.ContentPresenter __child2 = new global::Avalonia.Controls.Presenters.ContentPresenter();
                var __inlineRoot2 = __child2;
                ((global::System.ComponentModel.ISupportInitialize)__inlineRoot2).BeginInit();
                {
                    ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)__parentProperty1).Add((global::Avalonia.Controls.Control)__child2);
                }
                ((global::Avalonia.StyledElement)__inlineRoot2).Name = "PART_ContentPresenter";
                object __n2 = (object)__inlineRoot2;
                ctx.AvaloniaNameScope.Register("PART_ContentPresenter", __n2);
                // Content is handed over with an explicit BindingPriority.Template argument rather
                // than through Bind like the other properties of this presenter.
                XamlDynamicSetters.jm(__inlineRoot2, global::Avalonia.Data.BindingPriority.Template, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ContentControl.ContentProperty).ProvideValue());
                ((global::Avalonia.AvaloniaObject)__inlineRoot2).Bind(global::Avalonia.Controls.Presenters.ContentPresenter.ContentTemplateProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ContentControl.ContentTemplateProperty).ProvideValue());
                ((global::Avalonia.AvaloniaObject)__inlineRoot2).Bind(global::Avalonia.Layout.Layoutable.MarginProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty).ProvideValue());
                ((global::System.ComponentModel.ISupportInitialize)__inlineRoot2).EndInit();
                var __parent2 = (global::Avalonia.Controls.Panel)__root;
                global::Avalonia.Controls.Controls __parentProperty2 = __parent2.Children;
                // Third child, drawn last, so its stroke stays visible over the content. It binds
                // brush, thickness and corner radius but no Background, so its interior paints
                // nothing and the layers below show through.
                global::Avalonia.Controls.Border __child3 = new global::Avalonia.Controls.Border();
                var __inlineRoot3 = __child3;
                ((global::System.ComponentModel.ISupportInitialize)__inlineRoot3).BeginInit();
                {
                    ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)__parentProperty2).Add((global::Avalonia.Controls.Control)__child3);
                }
                ((global::Avalonia.StyledElement)__inlineRoot3).Name = "border";
                object __n3 = (object)__inlineRoot3;
                ctx.AvaloniaNameScope.Register("border", __n3);
                ((global::Avalonia.AvaloniaObject)__inlineRoot3).Bind(global::Avalonia.Controls.Border.BorderBrushProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty).ProvideValue());
                ((global::Avalonia.AvaloniaObject)__inlineRoot3).Bind(global::Avalonia.Controls.Border.BorderThicknessProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty).ProvideValue());
                ((global::Avalonia.AvaloniaObject)__inlineRoot3).Bind(global::Avalonia.Controls.Border.CornerRadiusProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty).ProvideValue());
                {
                    var __parent3 = __child3;
                    // "innerBorder" becomes the single Decorator.Child of "border", so it is laid
                    // out inside the outer stroke.
                    global::Avalonia.Controls.Border __child4 = new global::Avalonia.Controls.Border();
                    var __inlineRoot4 = __child4;
                    ((global::System.ComponentModel.ISupportInitialize)__inlineRoot4).BeginInit();
                    {
                        ((global::Avalonia.Controls.Decorator)__parent3).Child = __child4;
                    }
                    ((global::Avalonia.StyledElement)__inlineRoot4).Name = "innerBorder";
                    // It has fixed template-priority values: thickness 1 on all four sides and
                    // opacity 0.8, and it shares the parent's CornerRadius. Because no BorderBrush
                    // is set in this builder, it draws no stroke unless a style supplies one.
                    object __n4 = (object)__inlineRoot4;
                    ctx.AvaloniaNameScope.Register("innerBorder", __n4);
                    ((global::Avalonia.AvaloniaObject)__inlineRoot4).SetValue(global::Avalonia.Controls.Border.BorderThicknessProperty, new global::Avalonia.Thickness(1.0, 1.0, 1.0, 1.0), global::Avalonia.Data.BindingPriority.Template);
                    ((global::Avalonia.AvaloniaObject)__inlineRoot4).Bind(global::Avalonia.Controls.Border.CornerRadiusProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty).ProvideValue());
                    ((global::Avalonia.AvaloniaObject)__inlineRoot4).SetValue(global::Avalonia.Visual.OpacityProperty, 0.8, global::Avalonia.Data.BindingPriority.Template);
                    ((global::System.ComponentModel.ISupportInitialize)__inlineRoot4).EndInit();
                }
                ((global::System.ComponentModel.ISupportInitialize)__inlineRoot3).EndInit();
                ((global::System.ComponentModel.ISupportInitialize)__inlineRoot).EndInit();
                // The root's EndInit has run only after every child finished its own EndInit, so
                // the panel initializes with its complete child list.
                return (object)__inlineRoot;
            }
            /// <summary>
            /// Builds a ControlTheme for BarGalleryItem that adds no setters of its own and takes
            /// every setter and template from the theme returned for
            /// ControlThemeKind.MenuGalleryItem, linked through BasedOn.
            /// </summary>
            public static object BuildBarGalleryItemTheme(global::System.IServiceProvider P_0)
            {
                var ctx = CreateContext(P_0);
                global::Avalonia.Styling.ControlTheme __root = new global::Avalonia.Styling.ControlTheme();
                var __parent0 = __root;
                // The theme is pushed as the current parent so the extension below can see which
                // object it is providing a value for. Every PushParent in this file's builders is
                // matched by a PopParent before the method returns.
                ctx.PushParent(__parent0);
                __parent0.TargetType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarGalleryItem);
                var __parent1 = __parent0;
                XamlIlContext.Context<global::Avalonia.Styling.Styles> parentContext = ctx;
                // ProvideTargetProperty is set only for the duration of one ProvideValue call and
                // cleared right after, so the next extension never sees a target left over from an
                // earlier one.
                ctx.ProvideTargetProperty = XamlIlHelpers.ig();
                object __property0 = (object)new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ControlThemeExtension(
                    global::QuaneniaSoftware.UI.Avalonia.Themes.ControlThemeKind.MenuGalleryItem).ProvideValue((global::System.IServiceProvider)parentContext);
                ctx.ProvideTargetProperty = null;
                // The cast expects the extension to return a ControlTheme; any other object throws
                // InvalidCastException here, while null simply leaves the theme without a base.
                __parent1.BasedOn = (global::Avalonia.Styling.ControlTheme)__property0;
                ctx.PopParent();
                return (object)__root;
            }
            /// <summary>
            /// Builds the BarMenuGallery ControlTheme. Fixed values are added as ready-made Setters
            /// in one statement. Values from markup extensions, nested themes or templates are
            /// built with the Setter pushed as parent so the extensions can resolve against it. The
            /// method is declared unsafe because template contents are passed as function pointers
            /// to deferred factories.
            /// </summary>
            public static unsafe object BuildBarMenuGalleryTheme(global::System.IServiceProvider P_0)
            {
                var ctx = CreateContext(P_0);
                global::Avalonia.Styling.ControlTheme __root = new global::Avalonia.Styling.ControlTheme();
                var __parent0 = __root;
                ctx.PushParent(__parent0);
                __parent0.TargetType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuGallery);
                // Background is a fixed immutable solid brush shared by every gallery that uses
                // this theme, not a theme resource, so it does not change when theme resources
                // change.
                __parent0.Add(new global::Avalonia.Styling.Setter{Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty, Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(16777215u)});
                // The attached CloneToRibbonQuickAccessToolBarStrategy property, owned by
                // BarControlService, is set to Parent for every gallery using this theme.
                __parent0.Add(new global::Avalonia.Styling.Setter{Property = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarControlService.CloneToRibbonQuickAccessToolBarStrategyProperty, Value = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.CloneToRibbonQuickAccessToolBarStrategy.Parent});
                var __parent2 = __parent0;
                // BorderBrush comes from the FluentBrushBottomPaneStroke theme resource; the
                // Setter is pushed while the extension runs and popped before it is added to the
                // theme.
                global::Avalonia.Styling.Setter __node1 = new global::Avalonia.Styling.Setter();
                var __parent3 = __node1;
                ctx.PushParent(__parent3);
                __parent3.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty;
                var __parent4 = __parent3;
                XamlIlContext.Context<global::Avalonia.Styling.Styles> parentContext = ctx;
                ctx.ProvideTargetProperty = XamlIlHelpers.ic();
                object __property0 = (object)new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(
                    global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.FluentBrushBottomPaneStroke).ProvideValue((global::System.IServiceProvider)parentContext);
                ctx.ProvideTargetProperty = null;
                __parent4.Value = __property0;
                ctx.PopParent();
                __parent2.Add(__node1);
                // Zero thickness on all sides means the border brush set above draws nothing
                // unless a style or local value raises BorderThickness.
                __parent0.Add(new global::Avalonia.Styling.Setter{Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty, Value = new global::Avalonia.Thickness(0.0, 0.0, 0.0, 0.0)});
                var __parent5 = __parent0;
                // CategoryContainerTheme receives a whole nested ControlTheme for GroupItem. It is
                // built in place between the following Push and Pop pairs and assigned to this
                // setter only after all of its own setters are in.
                global::Avalonia.Styling.Setter __node2 = new global::Avalonia.Styling.Setter();
                var __parent6 = __node2;
                ctx.PushParent(__parent6);
                __parent6.Property = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuGallery.CategoryContainerThemeProperty;
                var __parent7 = __parent6;
                global::Avalonia.Styling.ControlTheme __node3 = new global::Avalonia.Styling.ControlTheme();
                var __parent8 = __node3;
                ctx.PushParent(__parent8);
                __parent8.TargetType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.GroupItem);
                var __parent10 = __parent8;
                XamlIlContext.Context<global::Avalonia.Styling.Styles> parentContext1 = ctx;
                ctx.ProvideTargetProperty = XamlIlHelpers.ig();
                // The GroupItem theme inherits from the resource keyed by the GroupItem type,
                // looked up with StaticResource, so the base is resolved once while this theme is
                // built and does not follow later resource changes.
                object __property1 = (object)((global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension)new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension{
                    ResourceKey = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.GroupItem)}).ProvideValue((global::System.IServiceProvider)parentContext1);
                ctx.ProvideTargetProperty = null;
                __parent10.BasedOn = (global::Avalonia.Styling.ControlTheme)__property1;
                var __parent11 = __parent8;
                global::Avalonia.Styling.Setter __node4 = new global::Avalonia.Styling.Setter();
                var __parent12 = __node4;
                ctx.PushParent(__parent12);
                __parent12.Property = global::Avalonia.Controls.Primitives.HeaderedItemsControl.HeaderTemplateProperty;
                var __parent13 = __parent12;
                XamlIlContext.Context<global::Avalonia.Styling.Styles> parentContext2 = ctx;
                ctx.ProvideTargetProperty = XamlIlHelpers.ic();
                // Each category's HeaderTemplate is bound to CategoryHeaderTemplate on the nearest
                // BarMenuGallery ancestor; level 0 means the first match found walking up from the
                // category, so nested galleries use their closest owner.
                object __property2 = (object)((global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension)new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension{
                    Path = new global::Avalonia.Data.CompiledBindingPathBuilder().Ancestor(typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuGallery), 0).Property(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuGallery.CategoryHeaderTemplateProperty, global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor).Build()}).ProvideValue((global::System.IServiceProvider)parentContext2);
                ctx.ProvideTargetProperty = null;
                __parent13.Value = __property2;
                ctx.PopParent();
                __parent11.Add(__node4);
                var __parentPadding = __parent8;
                global::Avalonia.Styling.Setter __nodePadding = new global::Avalonia.Styling.Setter();
                var __parentPaddingSetter = __nodePadding;
                ctx.PushParent(__parentPaddingSetter);
                __parentPaddingSetter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty;
                XamlIlContext.Context<global::Avalonia.Styling.Styles> parentContextPadding = ctx;
                ctx.ProvideTargetProperty = XamlIlHelpers.ic();
                // Category padding comes from the PanelPadding theme resource, so it follows the
                // theme rather than the gallery's own Padding.
                object __propertyPadding = (object)new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(
                    global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.PanelPadding).ProvideValue((global::System.IServiceProvider)parentContextPadding);
                ctx.ProvideTargetProperty = null;
                __parentPaddingSetter.Value = __propertyPadding;
                ctx.PopParent();
                __parentPadding.Add(__nodePadding);
                var __parent14 = __parent8;
                global::Avalonia.Styling.Setter __node5 = new global::Avalonia.Styling.Setter();
                var __parent15 = __node5;
                ctx.PushParent(__parent15);
                __parent15.Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty;
                var __parent16 = __parent15;
                global::Avalonia.Markup.Xaml.Templates.ControlTemplate __node6 = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate();
                var __parent17 = __node6;
                ctx.PushParent(__parent17);
                // The template content is a deferred factory: BuildHeaderDecorator is not called
                // now but each time a GroupItem applies this template, and it receives this
                // context as the service provider it builds its own context from.
                __parent17.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<global::System.IServiceProvider, object>)(&BuildHeaderDecorator), (global::System.IServiceProvider)ctx);
                ctx.PopParent();
                __parent16.Value = __node6;
                ctx.PopParent();
                __parent14.Add(__node5);
                ctx.PopParent();
                // Only now, with its BasedOn, HeaderTemplate, Padding and Template setters
                // complete, does the GroupItem theme become the setter's value. The two pops after
                // this close the nested theme and then the CategoryContainerTheme setter.
                __parent7.Value = __node3;
                ctx.PopParent();
                __parent5.Add(__node2);
                var __parent18 = __parent0;
                global::Avalonia.Styling.Setter __node7 = new global::Avalonia.Styling.Setter();
                var __parent19 = __node7;
                ctx.PushParent(__parent19);
                __parent19.Property = global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty;
                var __parent20 = __parent19;
                XamlIlContext.Context<global::Avalonia.Styling.Styles> parentContext3 = ctx;
                ctx.ProvideTargetProperty = XamlIlHelpers.ic();
                // CornerRadius comes from the ControlCornerRadius theme resource, and the
                // template's borders pick it up through their CornerRadius template bindings.
                object __property3 = (object)new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(
                    global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ControlCornerRadius).ProvideValue((global::System.IServiceProvider)parentContext3);
                ctx.ProvideTargetProperty = null;
                __parent20.Value = __property3;
                ctx.PopParent();
                __parent18.Add(__node7);
                var __parent21 = __parent0;
                global::Avalonia.Styling.Setter __node8 = new global::Avalonia.Styling.Setter();
                var __parent22 = __node8;
                ctx.PushParent(__parent22);
                __parent22.Property = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuGallery.DefaultCategoryHeaderTemplateProperty;
                var __parent23 = __parent22;
                // DefaultCategoryHeaderTemplate is a DataTemplate restricted by DataType to string
                // data, so only string headers match it. Its visual is created on demand by
                // BuildTextBlock through a deferred factory.
                global::Avalonia.Markup.Xaml.Templates.DataTemplate __node9 = new global::Avalonia.Markup.Xaml.Templates.DataTemplate();
                var __parent24 = __node9;
                ctx.PushParent(__parent24);
                __parent24.DataType = typeof(string);
                __parent24.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<global::System.IServiceProvider, object>)(&BuildTextBlock), (global::System.IServiceProvider)ctx);
                ctx.PopParent();
                __parent23.Value = __node9;
                ctx.PopParent();
                __parent21.Add(__node8);
                // Focusable and IsTabStop are both false, so the gallery itself never takes focus.
                // The TabNavigation setter below then governs how Tab moves among its items.
                __parent0.Add(new global::Avalonia.Styling.Setter{Property = global::Avalonia.Input.InputElement.FocusableProperty, Value = false});
                var __parent25 = __parent0;
                global::Avalonia.Styling.Setter __node10 = new global::Avalonia.Styling.Setter();
                var __parent26 = __node10;
                ctx.PushParent(__parent26);
                __parent26.Property = global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty;
                var __parent27 = __parent26;
                XamlIlContext.Context<global::Avalonia.Styling.Styles> parentContext4 = ctx;
                ctx.ProvideTargetProperty = XamlIlHelpers.ic();
                // Foreground comes from the FluentBrushToolBarForeground theme resource and is
                // inherited by text inside the gallery that does not set its own.
                object __property4 = (object)new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(
                    global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.FluentBrushToolBarForeground).ProvideValue((global::System.IServiceProvider)parentContext4);
                ctx.ProvideTargetProperty = null;
                __parent27.Value = __property4;
                ctx.PopParent();
                __parent25.Add(__node10);
                __parent0.Add(new global::Avalonia.Styling.Setter{Property = global::Avalonia.Input.InputElement.IsTabStopProperty, Value = false});
                // Items are laid out in the panel produced by BuildBarMenuGalleryPanel, which the
                // ItemsPanelTemplate creates through a deferred factory whenever an items panel is
                // needed.
                __parent0.Add(new global::Avalonia.Styling.Setter{Property = global::Avalonia.Controls.ItemsControl.ItemsPanelProperty, Value = new global::Avalonia.Markup.Xaml.Templates.ItemsPanelTemplate{
                    Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<global::System.IServiceProvider, object>)(&BuildBarMenuGalleryPanel), (global::System.IServiceProvider)ctx)}});
                // With Continue, Tab moves from one item to the next and then out of the gallery
                // at the last one, instead of cycling inside it.
                __parent0.Add(new global::Avalonia.Styling.Setter{Property = global::Avalonia.Input.KeyboardNavigation.TabNavigationProperty, Value = global::Avalonia.Input.KeyboardNavigationMode.Continue});
                // Default padding is 8 at the bottom and 0 on the other sides; the ":no-padding"
                // nested style further down resets all four sides to 0.
                __parent0.Add(new global::Avalonia.Styling.Setter{Property = global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty, Value = new global::Avalonia.Thickness(0.0, 0.0, 0.0, 8.0)});
                // With horizontal scrolling disabled, content is measured to the viewport's width.
                // The vertical bar appears only when content is taller than the viewport.
                __parent0.Add(new global::Avalonia.Styling.Setter{Property = global::Avalonia.Controls.ScrollViewer.HorizontalScrollBarVisibilityProperty, Value = global::Avalonia.Controls.Primitives.ScrollBarVisibility.Disabled});
                __parent0.Add(new global::Avalonia.Styling.Setter{Property = global::Avalonia.Controls.ScrollViewer.VerticalScrollBarVisibilityProperty, Value = global::Avalonia.Controls.Primitives.ScrollBarVisibility.Auto});
                var __parent28 = __parent0;
                global::Avalonia.Styling.Setter __node11 = new global::Avalonia.Styling.Setter();
                var __parent29 = __node11;
                ctx.PushParent(__parent29);
                __parent29.Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty;
                var __parent31 = __parent29;
                global::Avalonia.Markup.Xaml.Templates.ControlTemplate __node12 = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate();
                var __parent32 = __node12;
                ctx.PushParent(__parent32);
                // The gallery's own control template is created by BuildBarMenuGalleryContent each
                // time the template is applied; the named parts the style below selects belong to
                // that tree.
                __parent32.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<global::System.IServiceProvider, object>)(&BuildBarMenuGalleryContent), (global::System.IServiceProvider)ctx);
                ctx.PopParent();
                __parent31.Value = __node12;
                ctx.PopParent();
                __parent28.Add(__node11);
                var __parent33 = __parent0;
                // The nested style matches the gallery itself while it carries the ":no-padding"
                // pseudoclass. While active, its Padding of 0 on every side overrides the 8-pixel
                // bottom padding set above, and it is removed again when the pseudoclass is
                // cleared.
                global::Avalonia.Styling.Style __node14 = new global::Avalonia.Styling.Style(x => x.Nesting().Class(":no-padding"));
                var __parent36 = __node14;
                __parent36.Add(new global::Avalonia.Styling.Setter{Property = global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty, Value = new global::Avalonia.Thickness(0.0, 0.0, 0.0, 0.0)});
                __parent33.Add(__node14);
                var __parent37 = __parent0;
                // While UseMenuItemIndent is true, this style selects, inside the gallery's
                // template, the BarMenuGalleryResizablePanel named "PART_ResizablePanel". It gives
                // that panel a margin of 2 on the left and right and places it in Grid column 1
                // with a span of 1. When the flag turns false these setters drop away and the
                // panel returns to its template values.
                global::Avalonia.Styling.Style __node16 = new global::Avalonia.Styling.Style(x => x.Nesting().PropertyEquals(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuGallery.UseMenuItemIndentProperty, true).Template().OfType(typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarMenuGalleryResizablePanel)).Name("PART_ResizablePanel"));
                var __parent40 = __node16;
                __parent40.Add(new global::Avalonia.Styling.Setter{Property = global::Avalonia.Layout.Layoutable.MarginProperty, Value = new global::Avalonia.Thickness(2.0, 0.0, 2.0, 0.0)});
                __parent40.Add(new global::Avalonia.Styling.Setter{Property = global::Avalonia.Controls.Grid.ColumnProperty, Value = 1});
                __parent40.Add(new global::Avalonia.Styling.Setter{Property = global::Avalonia.Controls.Grid.ColumnSpanProperty, Value = 1});
                __parent37.Add(__node16);
                // Pops the theme pushed at the start, so the parent stack is back at its starting
                // depth when the finished theme is returned.
                ctx.PopParent();
                return (object)__root;
            }
            /// <summary>
            /// Builds the visual tree of each gallery category from the GroupItem template. A
            /// Decorator shows or hides the whole header by HasCategoryHeaders on the nearest
            /// BarMenuGallery and wraps "headerBorder". That border takes the category's
            /// Background, BorderBrush, BorderThickness, CornerRadius and Padding, and holds
            /// "PART_HeaderPresenter", which shows Header through HeaderTemplate.
            /// </summary>
            public static object BuildHeaderDecorator(global::System.IServiceProvider P_0)
            {
                var ctx = CreateContext(P_0);
                ctx.IntermediateRoot = new global::Avalonia.Controls.Decorator();
                var __inlineRoot = ctx.IntermediateRoot;
                ((global::System.ComponentModel.ISupportInitialize)__inlineRoot).BeginInit();
                var __parent0 = (global::Avalonia.Controls.Decorator)__inlineRoot;
                ctx.PushParent(__parent0);
                // The compiled binding is created and resolved while the Decorator is the pushed
                // parent, so the ancestor search for BarMenuGallery starts from this decorator;
                // when HasCategoryHeaders is false the whole decorator is hidden and takes no
                // layout space.
                var __binding0 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension{
                        Path = new global::Avalonia.Data.CompiledBindingPathBuilder().Ancestor(typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuGallery), 0).Property(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuGallery.HasCategoryHeadersProperty, global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor).Build()};
                XamlIlContext.Context<global::Avalonia.Styling.Styles> __ctx = ctx;
                // Here the target property is named directly as IsVisibleProperty and cleared
                // right after ProvideValue, before Bind attaches the result.
                ctx.ProvideTargetProperty = global::Avalonia.Visual.IsVisibleProperty;
                var __property1 = __binding0.ProvideValue((global::System.IServiceProvider)__ctx);
                ctx.ProvideTargetProperty = null;
                ((global::Avalonia.AvaloniaObject)__parent0).Bind(global::Avalonia.Visual.IsVisibleProperty, __property1);
                global::Avalonia.Controls.Border __child1 = new global::Avalonia.Controls.Border();
                var __inlineRoot1 = __child1;
                ((global::System.ComponentModel.ISupportInitialize)__inlineRoot1).BeginInit();
                {
                    ((global::Avalonia.Controls.Decorator)__parent0).Child = __child1;
                }
                ((global::Avalonia.StyledElement)__inlineRoot1).Name = "headerBorder";
                object __n1 = (object)__inlineRoot1;
                ctx.AvaloniaNameScope.Register("headerBorder", __n1);
                // The Padding bound to Decorator.PaddingProperty insets the header presenter
                // within the border, so the category's padding (PanelPadding from the theme)
                // spaces the header text from the stroke.
                global::Avalonia.Controls.Border __parent1 = __inlineRoot1;
                ((global::Avalonia.AvaloniaObject)__inlineRoot1).Bind(global::Avalonia.Controls.Border.BackgroundProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty).ProvideValue());
                ((global::Avalonia.AvaloniaObject)__inlineRoot1).Bind(global::Avalonia.Controls.Border.BorderBrushProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty).ProvideValue());
                ((global::Avalonia.AvaloniaObject)__inlineRoot1).Bind(global::Avalonia.Controls.Border.BorderThicknessProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty).ProvideValue());
                ((global::Avalonia.AvaloniaObject)__inlineRoot1).Bind(global::Avalonia.Controls.Border.CornerRadiusProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty).ProvideValue());
                ((global::Avalonia.AvaloniaObject)__inlineRoot1).Bind(global::Avalonia.Controls.Decorator.PaddingProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty).ProvideValue());
                {
                    var __parent2 = __parent1;
                    global::Avalonia.Controls.Presenters.ContentPresenter __child2 = new global::Avalonia.Controls.Presenters.ContentPresenter();
                    var __inlineRoot2 = __child2;
                    ((global::System.ComponentModel.ISupportInitialize)__inlineRoot2).BeginInit();
                    {
                        ((global::Avalonia.Controls.Decorator)__parent2).Child = __child2;
                    }
                    ((global::Avalonia.StyledElement)__inlineRoot2).Name = "PART_HeaderPresenter";
                    object __n2 = (object)__inlineRoot2;
                    ctx.AvaloniaNameScope.Register("PART_HeaderPresenter", __n2);
                    // The presenter's Content is the category's Header, passed with template
                    // priority. HeaderTemplate, which the GroupItem theme binds to the gallery's
                    // CategoryHeaderTemplate, decides how that header is drawn.
                    XamlDynamicSetters.jm(__inlineRoot2, global::Avalonia.Data.BindingPriority.Template, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.HeaderedItemsControl.HeaderProperty).ProvideValue());
                    ((global::Avalonia.AvaloniaObject)__inlineRoot2).Bind(global::Avalonia.Controls.Presenters.ContentPresenter.ContentTemplateProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.HeaderedItemsControl.HeaderTemplateProperty).ProvideValue());
                    ((global::System.ComponentModel.ISupportInitialize)__inlineRoot2).EndInit();
                }
                ((global::System.ComponentModel.ISupportInitialize)__inlineRoot1).EndInit();
                // Pops the Decorator pushed before the binding was resolved, so the parent stack
                // is back to its starting depth before the root's EndInit and return.
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)__inlineRoot).EndInit();
                return (object)__inlineRoot;
            }
        }
    }
}
