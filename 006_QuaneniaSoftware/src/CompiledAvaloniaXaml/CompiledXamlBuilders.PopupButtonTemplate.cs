/*
 * Builds the visual tree for a popup button template and returns its root Panel. The Panel holds
 * two children: a Border toggle and a ChromedPopup. The toggle is a horizontal StackPanel with a
 * label TextBlock and a ContentPresenter for the popup indicator. The popup sits below the toggle
 * and wraps a resizable host around an ItemsPresenter. Every element follows the same order:
 * BeginInit, attach to its parent, PushParent, set names and properties, PopParent, then EndInit.
 * The shared context supplies the parent stack, the name scope that the PART_ names go into, and
 * the target property that markup extensions read.
 */
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Platform;
using Avalonia.Styling;
using Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml.PathMarkup;
using QuaneniaSoftware.UI.Avalonia.Themes;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
namespace CompiledAvaloniaXaml {
#pragma warning disable 1591
    public partial class CompiledXamlBuilders {
        
        private partial class BarMenuBuilders {
            /// <summary>
            /// Takes the service provider given by the template loader. Returns the Panel as an
            /// object after the whole tree has finished EndInit.
            /// </summary>
            public static object BuildTemplate2(IServiceProvider param) {
                // The context carries state shared across the whole build. Its parent stack must
                // stay balanced, with every PushParent matched by a PopParent. Its name scope must
                // already hold an element before any binding looks that element up by name.
                XamlIlContext.Context<Avalonia.Styling.Styles> context = CreateContext(param);
                // The root Panel is stored as the context's IntermediateRoot before its children
                // exist, so the context can reach the root while the rest of the tree is being
                // built.
                context.IntermediateRoot = new Avalonia.Controls.Panel();
                var xaml_0023 = context.IntermediateRoot;
                ((System.ComponentModel.ISupportInitialize)(xaml_0023)).BeginInit();
                Avalonia.Controls.Panel xaml_0024 = ((Avalonia.Controls.Panel)xaml_0023);
                // The Panel stays on the parent stack until the final PopParent, just before the
                // root's EndInit and the return.
                context.PushParent(xaml_0024);
                var xaml_0025 = ((Avalonia.Controls.Panel)xaml_0023);
                Avalonia.Controls.Panel xaml_0026 = ((Avalonia.Controls.Panel)xaml_0025);
                Avalonia.Controls.Panel xaml_0027 = ((Avalonia.Controls.Panel)xaml_0026);
                Avalonia.Controls.Controls xaml_0028 = ((Avalonia.Controls.Controls)xaml_0027.Children);
                // The Border is added to the Panel's Children first, so it comes before the popup
                // in child order. It is then configured while its BeginInit is still open.
                Avalonia.Controls.Border xaml_002B = new Avalonia.Controls.Border();
                Avalonia.Controls.Border xaml_0029 = (xaml_002B);
                ((System.ComponentModel.ISupportInitialize)(xaml_002B)).BeginInit();
                ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>)(xaml_0028)).Add(((Avalonia.Controls.Control)xaml_002B));
                var xaml_002C = ((Avalonia.Controls.Border)xaml_0029);
                Avalonia.Controls.Border xaml_002D = ((Avalonia.Controls.Border)xaml_002C);
                context.PushParent(xaml_002D);
                var xaml_002E = ((Avalonia.Controls.Border)xaml_002C);
                ((Avalonia.Controls.Border)xaml_002E).Name = "PART_PopupToggle";
                object temp_002E;
                temp_002E = ((object)xaml_002E);
                // The toggle Border is registered under PART_PopupToggle. The popup's
                // PlacementTarget binding further down looks it up by this name, so this
                // registration has to happen first.
                context.AvaloniaNameScope.Register("PART_PopupToggle", temp_002E);
                // The following TemplateBindings pass the templated control's Background,
                // BorderBrush, BorderThickness, CornerRadius and Padding straight through to the
                // Border, so setting them on the button restyles the toggle.
                var xaml_002F = (Avalonia.Controls.Border)(xaml_002E);
                ((Avalonia.AvaloniaObject)xaml_002F).Bind(Avalonia.Controls.Border.BackgroundProperty, new Avalonia.Data.TemplateBinding(Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty).ProvideValue());
                ((Avalonia.AvaloniaObject)xaml_002F).Bind(Avalonia.Controls.Border.BorderBrushProperty, new Avalonia.Data.TemplateBinding(Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty).ProvideValue());
                ((Avalonia.AvaloniaObject)xaml_002F).Bind(Avalonia.Controls.Border.BorderThicknessProperty, new Avalonia.Data.TemplateBinding(Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty).ProvideValue());
                ((Avalonia.AvaloniaObject)xaml_002F).Bind(Avalonia.Controls.Border.CornerRadiusProperty, new Avalonia.Data.TemplateBinding(Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty).ProvideValue());
                ((Avalonia.AvaloniaObject)xaml_002F).Bind(Avalonia.Controls.Decorator.PaddingProperty, new Avalonia.Data.TemplateBinding(Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty).ProvideValue());
                // The StackPanel becomes the Border's single Child. It is given horizontal
                // orientation, so the label and indicator sit side by side.
                var xaml_0031 = (Avalonia.Controls.Border)(xaml_002F);
                Avalonia.Controls.StackPanel xaml_0032 = new Avalonia.Controls.StackPanel();
                Avalonia.Controls.StackPanel xaml_0030 = (xaml_0032);
                ((System.ComponentModel.ISupportInitialize)(xaml_0032)).BeginInit();
                ((Avalonia.Controls.Decorator)xaml_0031).Child = ((Avalonia.Controls.Control)xaml_0032);
                var xaml_0033 = ((Avalonia.Controls.StackPanel)xaml_0030);
                Avalonia.Controls.StackPanel xaml_0034 = ((Avalonia.Controls.StackPanel)xaml_0033);
                context.PushParent(xaml_0034);
                var xaml_0035 = ((Avalonia.Controls.StackPanel)xaml_0033);
                ((Avalonia.AvaloniaObject)xaml_0035).SetValue(Avalonia.Controls.StackPanel.OrientationProperty, Avalonia.Layout.Orientation.Horizontal, Avalonia.Data.BindingPriority.Template);
                var xaml_0036 = ((Avalonia.Controls.StackPanel)xaml_0035);
                Avalonia.Controls.Controls xaml_0037 = ((Avalonia.Controls.Controls)xaml_0036.Children);
                // The label TextBlock is the StackPanel's first child, so it renders to the left
                // of the indicator.
                Avalonia.Controls.TextBlock xaml_003A = new Avalonia.Controls.TextBlock();
                Avalonia.Controls.TextBlock xaml_0038 = (xaml_003A);
                ((System.ComponentModel.ISupportInitialize)(xaml_003A)).BeginInit();
                ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>)(xaml_0037)).Add(((Avalonia.Controls.Control)xaml_003A));
                var xaml_003B = ((Avalonia.Controls.TextBlock)xaml_0038);
                Avalonia.Controls.TextBlock xaml_003C = ((Avalonia.Controls.TextBlock)xaml_003B);
                context.PushParent(xaml_003C);
                var xaml_003D = ((Avalonia.Controls.TextBlock)xaml_003B);
                var xaml_003E = (Avalonia.Controls.TextBlock)(xaml_003D);
                // Markup extensions can read the target property from the context, so it is set to
                // MarginProperty only while this ProvideValue runs. It is reset to null right
                // after, so later extensions don't see a stale target.
                context.ProvideTargetProperty = Avalonia.Layout.Layoutable.MarginProperty;
                // The thickness string uses Avalonia's left,top,right,bottom order, so only the
                // right side is nonzero in the input. The extension's ProvideValue decides the
                // final value.
                object xaml_0039 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledThicknessExtension("0,0,1,0").ProvideValue(context);
                context.ProvideTargetProperty = null;
                // The provided value goes to XamlDynamicSetters.jj at Template priority, rather
                // than to a direct typed assignment.
                XamlDynamicSetters.jj(xaml_003D, Avalonia.Data.BindingPriority.Template, xaml_0039);
                ((Avalonia.AvaloniaObject)xaml_003E).Bind(Avalonia.Controls.TextBlock.TextProperty, new Avalonia.Data.TemplateBinding(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.LabelProperty).ProvideValue());
                ((Avalonia.AvaloniaObject)xaml_003E).SetValue(Avalonia.Layout.Layoutable.VerticalAlignmentProperty, Avalonia.Layout.VerticalAlignment.Center, Avalonia.Data.BindingPriority.Template);
                // The TextBlock is popped before its EndInit. That leaves the StackPanel back on
                // top of the stack for the ContentPresenter that follows.
                context.PopParent();
                ((System.ComponentModel.ISupportInitialize)(xaml_003A)).EndInit();
                var xaml_003F = ((Avalonia.Controls.StackPanel)xaml_0033);
                Avalonia.Controls.Controls xaml_0040 = ((Avalonia.Controls.Controls)xaml_003F.Children);
                // The indicator presenter is the StackPanel's second child. Its ContentTemplate
                // comes from the templated parent's PopupIndicatorTemplateProperty, so it shows
                // whatever template the button supplies.
                Avalonia.Controls.Presenters.ContentPresenter xaml_0043 = new Avalonia.Controls.Presenters.ContentPresenter();
                Avalonia.Controls.Presenters.ContentPresenter xaml_0041 = (xaml_0043);
                ((System.ComponentModel.ISupportInitialize)(xaml_0043)).BeginInit();
                ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>)(xaml_0040)).Add(((Avalonia.Controls.Control)xaml_0043));
                var xaml_0044 = ((Avalonia.Controls.Presenters.ContentPresenter)xaml_0041);
                var xaml_0045 = (Avalonia.Controls.Presenters.ContentPresenter)(xaml_0044);
                ((Avalonia.AvaloniaObject)(xaml_0044)).Bind(Avalonia.Controls.Presenters.ContentPresenter.ContentTemplateProperty, new Avalonia.Data.TemplateBinding(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.PopupIndicatorTemplateProperty).ProvideValue());
                ((Avalonia.AvaloniaObject)xaml_0045).SetValue(Avalonia.Layout.Layoutable.VerticalAlignmentProperty, Avalonia.Layout.VerticalAlignment.Center, Avalonia.Data.BindingPriority.Template);
                ((System.ComponentModel.ISupportInitialize)(xaml_0043)).EndInit();
                // These two pops close the StackPanel and the Border, in reverse order of their
                // pushes. After them the root Panel is on top again for the popup.
                context.PopParent();
                ((System.ComponentModel.ISupportInitialize)(xaml_0032)).EndInit();
                context.PopParent();
                ((System.ComponentModel.ISupportInitialize)(xaml_002C)).EndInit();
                var xaml_0046 = ((Avalonia.Controls.Panel)xaml_0025);
                Avalonia.Controls.Controls xaml_0047 = ((Avalonia.Controls.Controls)xaml_0046.Children);
                // The ChromedPopup is added to the Panel's Children after the Border. Both are
                // children of the same root Panel.
                QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup xaml_004A = new QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup();
                QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup xaml_0048 = (xaml_004A);
                ((System.ComponentModel.ISupportInitialize)(xaml_004A)).BeginInit();
                ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>)(xaml_0047)).Add(((Avalonia.Controls.Control)xaml_004A));
                var xaml_004B = ((QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup)xaml_0048);
                QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup xaml_004C = ((QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup)xaml_004B);
                context.PushParent(xaml_004C);
                var xaml_004D = ((QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup)xaml_004B);
                ((Avalonia.Controls.Primitives.Popup)xaml_004D).Name = "PART_Popup";
                // The holder variable from the toggle's registration is reused here. Each Register
                // call receives the element assigned just before it.
                temp_002E = ((object)xaml_004D);
                context.AvaloniaNameScope.Register("PART_Popup", temp_002E);
                // The popup applies the target's transform and closes when the user clicks outside
                // it. Its IsOpen follows the templated control's MenuBase.IsOpenProperty through a
                // TemplateBinding.
                var xaml_004E = ((Avalonia.Controls.Primitives.Popup)xaml_004D);
                ((Avalonia.Controls.Primitives.Popup)(xaml_004E)).SetValue(Avalonia.Controls.Primitives.Popup.InheritsTransformProperty, true, Avalonia.Data.BindingPriority.Template);
                ((Avalonia.Controls.Primitives.Popup)(xaml_004E)).SetValue(Avalonia.Controls.Primitives.Popup.IsLightDismissEnabledProperty, true, Avalonia.Data.BindingPriority.Template);
                ((Avalonia.AvaloniaObject)(xaml_004E)).Bind(Avalonia.Controls.Primitives.Popup.IsOpenProperty, new Avalonia.Data.TemplateBinding(Avalonia.Controls.MenuBase.IsOpenProperty).ProvideValue());
                var xaml_004F = ((QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup)(xaml_004E));
                // OverlayDismissEventPassThrough takes a theme resource value, through the same
                // pattern: set the target property, call ProvideValue, then clear the target. The
                // result is passed to XamlDynamicSetters.ji.
                context.ProvideTargetProperty = Avalonia.Controls.Primitives.Popup.OverlayDismissEventPassThroughProperty;
                object xaml_0051 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.PopupOverlayDismissEventPassThrough).ProvideValue(context);
                context.ProvideTargetProperty = null;
                XamlDynamicSetters.ji(xaml_004F, Avalonia.Data.BindingPriority.Template, xaml_0051);
                // The popup's own padding is fixed at zero on all four sides at Template priority.
                // Any spacing inside it then comes from the items presenter's margin below.
                var xaml_0050 = ((QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup)(xaml_004F));
                ((QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup)(xaml_0050)).SetValue(QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup.PaddingProperty, new Avalonia.Thickness(0, 0, 0, 0), Avalonia.Data.BindingPriority.Template);
                var xaml_0052 = (QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup)(xaml_0050);
                // PlacementTarget is bound by element name to PART_PopupToggle in the current name
                // scope. Together with Bottom placement, this opens the popup directly under the
                // toggle Border.
                Avalonia.StyledProperty<Avalonia.Controls.Control?> xaml_0053 = (Avalonia.Controls.Primitives.Popup.PlacementTargetProperty);
                Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension xaml_0054 = new Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder()
                    .ElementName(context.AvaloniaNameScope, "PART_PopupToggle")
                    .Build());
                // The compiled binding reads the target property from the context as it builds its
                // value. So the property is set just for this call and cleared before Bind
                // attaches the result.
                context.ProvideTargetProperty = Avalonia.Controls.Primitives.Popup.PlacementTargetProperty;
                var xaml_0055 = xaml_0054.ProvideValue(context);
                context.ProvideTargetProperty = null;
                ((Avalonia.AvaloniaObject)xaml_0052).Bind(xaml_0053, xaml_0055);
                ((Avalonia.Controls.Primitives.Popup)(xaml_0050)).SetValue(Avalonia.Controls.Primitives.Popup.PlacementProperty, Avalonia.Controls.PlacementMode.Bottom, Avalonia.Data.BindingPriority.Template);
                var xaml_0056 = ((QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup)(xaml_0050));
                var xaml_0057 = ((Avalonia.AvaloniaObject)xaml_0056);
                // The resizable host is assigned as the popup's ChromeChild rather than added to a
                // Children list. It becomes the single element the chrome wraps.
                QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ResizablePopupContentHost xaml_005A = new QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ResizablePopupContentHost();
                QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ResizablePopupContentHost xaml_0058 = (xaml_005A);
                ((System.ComponentModel.ISupportInitialize)(xaml_005A)).BeginInit();
                ((QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup)xaml_0057).ChromeChild = ((Avalonia.Controls.Control)xaml_005A);
                var xaml_005B = ((QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ResizablePopupContentHost)xaml_0058);
                QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ResizablePopupContentHost xaml_005C = ((QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ResizablePopupContentHost)xaml_005B);
                context.PushParent(xaml_005C);
                var xaml_005D = ((QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ResizablePopupContentHost)xaml_005B);
                // The host is registered as PART_PopupContentHost, so code that looks up template
                // parts by that name can find it after the template is applied.
                var xaml_005E = (QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ResizablePopupContentHost)(xaml_005D);
                ((Avalonia.StyledElement)(xaml_005D)).Name = "PART_PopupContentHost";
                temp_002E = ((object)xaml_005D);
                context.AvaloniaNameScope.Register("PART_PopupContentHost", temp_002E);
                // The ItemsPresenter is the host's Child and is registered as PART_ItemsPresenter.
                // It displays the templated ItemsControl's items inside the popup.
                Avalonia.Controls.Presenters.ItemsPresenter xaml_0061 = new Avalonia.Controls.Presenters.ItemsPresenter();
                Avalonia.Controls.Presenters.ItemsPresenter xaml_005F = (xaml_0061);
                ((System.ComponentModel.ISupportInitialize)(xaml_0061)).BeginInit();
                ((QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ResizablePopupContentHost)xaml_005E).Child = ((Avalonia.Controls.Control)xaml_0061);
                var xaml_0062 = ((Avalonia.Controls.Presenters.ItemsPresenter)xaml_005F);
                Avalonia.Controls.Presenters.ItemsPresenter xaml_0063 = ((Avalonia.Controls.Presenters.ItemsPresenter)xaml_0062);
                context.PushParent(xaml_0063);
                var xaml_0064 = ((Avalonia.Controls.Presenters.ItemsPresenter)xaml_0062);
                var xaml_0065 = (Avalonia.Controls.Presenters.ItemsPresenter)(xaml_0064);
                ((Avalonia.StyledElement)(xaml_0064)).Name = "PART_ItemsPresenter";
                temp_002E = ((object)xaml_0064);
                context.AvaloniaNameScope.Register("PART_ItemsPresenter", temp_002E);
                // The presenter's margin comes from the MenuPopupPadding theme resource. It is
                // resolved with MarginProperty as the target property and then passed to
                // XamlDynamicSetters.jj.
                context.ProvideTargetProperty = Avalonia.Layout.Layoutable.MarginProperty;
                object xaml_0066 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.MenuPopupPadding).ProvideValue(context);
                context.ProvideTargetProperty = null;
                // Next, the presenter is made a shared size scope, so Grid columns with the same
                // SharedSizeGroup align across the items. Its ItemsPanel follows the templated
                // control's ItemsPanel, and Tab navigation cycles within the items instead of
                // leaving the popup.
                XamlDynamicSetters.jj(xaml_0064, Avalonia.Data.BindingPriority.Template, xaml_0066);
                ((Avalonia.AvaloniaObject)(xaml_0064)).SetValue(Avalonia.Controls.Grid.IsSharedSizeScopeProperty, true, Avalonia.Data.BindingPriority.Template);
                ((Avalonia.AvaloniaObject)xaml_0065).Bind(Avalonia.Controls.Presenters.ItemsPresenter.ItemsPanelProperty, new Avalonia.Data.TemplateBinding(Avalonia.Controls.ItemsControl.ItemsPanelProperty).ProvideValue());
                ((Avalonia.AvaloniaObject)(xaml_0064)).SetValue(Avalonia.Input.KeyboardNavigation.TabNavigationProperty, Avalonia.Input.KeyboardNavigationMode.Cycle, Avalonia.Data.BindingPriority.Template);
                // The four pops unwind the ItemsPresenter, the host, the popup and the Panel, in
                // reverse order of their pushes. Each pop comes before the matching EndInit, so
                // when the root ends initialisation the stack is back where it started.
                context.PopParent();
                ((System.ComponentModel.ISupportInitialize)(xaml_0061)).EndInit();
                context.PopParent();
                ((System.ComponentModel.ISupportInitialize)(xaml_005A)).EndInit();
                context.PopParent();
                ((System.ComponentModel.ISupportInitialize)(xaml_004A)).EndInit();
                context.PopParent();
                ((System.ComponentModel.ISupportInitialize)(xaml_0023)).EndInit();
                // The same Panel set as IntermediateRoot is returned once its EndInit is done,
                // with every descendant already initialised.
                return xaml_0023;
            }
        }
    }
#pragma warning restore 1591
}
