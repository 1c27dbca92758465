/*
 * Builds the control trees and the control theme that give a ribbon window its look and layout,
 * and the host for its quick access toolbar. Build_179 wraps a RibbonQuickAccessToolBarHost in an
 * OverlayInputFilter inside a MeasureAdjuster that rounds its vertical measure. Build_180 makes a
 * ControlTheme for RibbonWindow on top of a default theme, setting the background, the title bar
 * theme and a template whose tree Build_181 builds on demand. Each Build method creates its own
 * context from the given service provider and pops every parent it pushes, in reverse order, so
 * markup extensions resolve against the object being built.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using QuaneniaSoftware;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
using QuaneniaSoftware.UI.Avalonia.Themes;

namespace CompiledAvaloniaXaml
{
    public partial class dw
    {
        private partial class XamlClosure_1
        {
            public static object Build_179(IServiceProvider serviceProvider)
            {
                var context = CreateContext(serviceProvider);
                var measureAdjuster = new MeasureAdjuster();
                // Marks the MeasureAdjuster as the root of the tree being built, so the context
                // can report it while child objects are still being filled in.
                context.IntermediateRoot = measureAdjuster;
                // This push and the one for the filter below are undone by the two PopParent calls
                // before the return, innermost first.
                context.PushParent(measureAdjuster);
                measureAdjuster.VerticalRoundMode = RoundMode.Round;

                var overlayInputFilter = new OverlayInputFilter();
                measureAdjuster.Child = overlayInputFilter;
                context.PushParent(overlayInputFilter);

                // The target property is set only while the extension runs, so it knows it is
                // producing a MinHeight value, and is cleared afterwards so later extensions do
                // not see a stale target.
                context.ProvideTargetProperty = Layoutable.MinHeightProperty;
                var minHeight = new ScaledDoubleExtension("2.5+20").ProvideValue(context);
                context.ProvideTargetProperty = null;
                // The extension may return a binding or a plain value, so the result is either
                // bound to MinHeight or set directly.
                if (minHeight is IBinding minHeightBinding)
                    overlayInputFilter.Bind(Layoutable.MinHeightProperty, minHeightBinding);
                else
                    overlayInputFilter.SetValue(Layoutable.MinHeightProperty, minHeight);

                overlayInputFilter.Child = new RibbonQuickAccessToolBarHost();
                context.PopParent();
                context.PopParent();
                return measureAdjuster;
            }

            public static unsafe object Build_180(IServiceProvider serviceProvider)
            {
                var context = CreateContext(serviceProvider);
                var controlTheme = new ControlTheme();
                context.PushParent(controlTheme);
                controlTheme.TargetType = typeof(RibbonWindow);
                // The theme inherits every setter of the default ribbon window theme; the setters
                // added below override it for these properties.
                controlTheme.BasedOn = (ControlTheme)new ControlThemeExtension(ControlThemeKind.ControlThemeDefaultRibbonWindow).ProvideValue(context);

                var backgroundSetter = new Setter();
                context.PushParent(backgroundSetter);
                backgroundSetter.Property = TemplatedControl.BackgroundProperty;
                backgroundSetter.Value = new ThemeResourceExtension(ThemeResourceKind.ControlThemeWindowBackgroundBrush).ProvideValue(context);
                context.PopParent();
                controlTheme.Add(backgroundSetter);

                var titleBarThemeSetter = new Setter();
                context.PushParent(titleBarThemeSetter);
                titleBarThemeSetter.Property = RibbonWindow.TitleBarThemeProperty;
                // The resolved theme is stored in TitleBarTheme, which Build_181 binds to the
                // title bar's Theme property.
                titleBarThemeSetter.Value = new ControlThemeExtension(ControlThemeKind.ControlThemeWindowTitleBar).ProvideValue(context);
                context.PopParent();
                controlTheme.Add(titleBarThemeSetter);

                // The template content is a deferred factory pointing at Build_181 with this
                // context, so a fresh visual tree is built each time the template is applied
                // rather than once here.
                controlTheme.Add(new Setter
                {
                    Property = TemplatedControl.TemplateProperty,
                    Value = new ControlTemplate
                    {
                        TargetType = typeof(RibbonWindow),
                        Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&Build_181, context)
                    }
                });
                // Matches the PushParent made just after the theme was created.
                context.PopParent();
                return controlTheme;
            }

            public static object Build_181(IServiceProvider serviceProvider)
            {
                var context = CreateContext(serviceProvider);
                var root = new Panel();
                context.IntermediateRoot = root;
                // Template bindings read properties of the RibbonWindow the template is applied
                // to; here the root's margin follows the window's Padding.
                root.Bind(Layoutable.MarginProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());

                var transparencyFallback = new Border();
                root.Children.Add(transparencyFallback);
                transparencyFallback.Name = "PART_TransparencyFallback";
                // The name set on the control and the one registered in the scope are the same
                // string, so the window can find the part by its PART_ name.
                context.AvaloniaNameScope.Register("PART_TransparencyFallback", transparencyFallback);
                // The fallback border and the background border ignore hit testing, so pointer
                // input passes through them to the later children.
                transparencyFallback.SetValue(InputElement.IsHitTestVisibleProperty, false, BindingPriority.Template);

                var background = new Border();
                root.Children.Add(background);
                background.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                background.SetValue(InputElement.IsHitTestVisibleProperty, false, BindingPriority.Template);

                var decorationPanel = new Panel();
                root.Children.Add(decorationPanel);
                // Gives the decoration panel a fully transparent, non-null brush; its margin
                // follows the window's decoration margin.
                decorationPanel.SetValue<IBrush?>(Panel.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu), BindingPriority.Template);
                decorationPanel.Bind(Layoutable.MarginProperty, new TemplateBinding(Window.WindowDecorationMarginProperty).ProvideValue());

                var visualLayerManager = new VisualLayerManager();
                root.Children.Add(visualLayerManager);
                visualLayerManager.Name = "PART_VisualLayerManager";
                context.AvaloniaNameScope.Register("PART_VisualLayerManager", visualLayerManager);

                var grid = new Grid();
                visualLayerManager.Child = grid;
                // Row 0 sizes to the title bar, and row 1 takes all the remaining height for the
                // content.
                grid.RowDefinitions = new RowDefinitions
                {
                    new RowDefinition(new GridLength(0, GridUnitType.Auto)),
                    new RowDefinition(new GridLength(1, GridUnitType.Star))
                };

                var titleBar = new WindowTitleBar();
                grid.Children.Add(titleBar);
                titleBar.SetValue(Grid.RowProperty, 0, BindingPriority.Template);
                titleBar.Bind(WindowTitleBar.TitleProperty, new TemplateBinding(Window.TitleProperty).ProvideValue());
                titleBar.Bind(StyledElement.ThemeProperty, new TemplateBinding(RibbonWindow.TitleBarThemeProperty).ProvideValue());
                // The title bar shows only while the window is extended into its decorations;
                // otherwise the Auto row shrinks and the content fills the grid.
                titleBar.Bind(Visual.IsVisibleProperty, new TemplateBinding(Window.IsExtendedIntoWindowDecorationsProperty).ProvideValue());

                var overlayInputFilter = new OverlayInputFilter();
                grid.Children.Add(overlayInputFilter);
                overlayInputFilter.SetValue(Grid.RowProperty, 1, BindingPriority.Template);

                // Forwards the window's Content, ContentTemplate and both content alignments to
                // the presenter, which sits inside an input filter in row 1.
                var contentPresenter = new ContentPresenter();
                overlayInputFilter.Child = contentPresenter;
                contentPresenter.Name = "PART_ContentPresenter";
                context.AvaloniaNameScope.Register("PART_ContentPresenter", contentPresenter);
                contentPresenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty).ProvideValue());
                contentPresenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty).ProvideValue());
                contentPresenter.Bind(ContentPresenter.HorizontalContentAlignmentProperty, new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty).ProvideValue());
                contentPresenter.Bind(ContentPresenter.VerticalContentAlignmentProperty, new TemplateBinding(ContentControl.VerticalContentAlignmentProperty).ProvideValue());

                // No parent was pushed in this method, so the finished panel is returned without
                // any PopParent calls.
                return root;
            }
        }
    }
}
