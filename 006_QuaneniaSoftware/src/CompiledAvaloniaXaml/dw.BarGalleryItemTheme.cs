/*
 * Builds the control theme for BarGalleryItem and returns it. The theme sets base values for
 * background, border, foreground, padding, a screen-tip header bound to the item's own label, and
 * a control template whose tree is produced by Build_141. It then adds nested styles for the
 * selected, highlighted, pointer-over, pressed and disabled states, and for the
 * UseMenuItemAppearance, UseAccentedBorder and :label-visible cases. Each setter whose value comes
 * from a markup extension is pushed onto the context's parent stack and has ProvideTargetProperty
 * set while its value is resolved. Every push is matched by a pop in reverse order. Styles are
 * appended in a fixed order, and later ones win when several match.
 */
namespace CompiledAvaloniaXaml
{
    public partial class dw
    {
        private partial class XamlClosure_1
        {
            /// <summary>
            /// Takes the service provider handed in by the loader and returns the finished
            /// ControlTheme as a plain object. The caller gets a fully populated theme whose
            /// template is not yet built. Build_141 runs later through the deferred factory
            /// registered below.
            /// </summary>
            public static unsafe global::System.Object Build_140(global::System.IServiceProvider param)
            {
                // The context created here serves two roles. It is passed to every ProvideValue
                // call as the service provider, and it carries the parent stack that PushParent
                // and PopParent maintain. Because one context is reused for the whole method, the
                // ProvideTargetProperty value and the parent stack must be restored after each
                // use.
                var context = CreateContext(param);
                global::Avalonia.Styling.ControlTheme obj21 = new global::Avalonia.Styling.ControlTheme();
                var parent__5 = obj21;
                // The theme is pushed first so that it sits at the bottom of the parent stack
                // while all nested setters and styles are built. The matching PopParent is the
                // last statement before the return, which leaves the stack balanced for the
                // caller.
                context.PushParent(parent__5);
                // TargetType limits the theme to BarGalleryItem. It must be set before any setter
                // is added, because the setters below name properties of TemplatedControl and of
                // BarGalleryItem, and the theme is matched against controls of this type.
                parent__5.TargetType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarGalleryItem);
                // parent__6 and the later parent__19, parent__31, parent__45, parent__79 and the
                // parent__1xx aliases all refer to this same ControlTheme instance. Every Add
                // through them therefore lands in the theme's own setter or child-style list, in
                // the order written.
                var parent__6 = parent__5;
                // Background and BorderBrush get the same fixed colour as an immutable brush.
                // These are plain values with no markup extension, so no context push is needed
                // for them.
                parent__5.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty, Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(16777215u) });
                parent__6.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty, Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(16777215u) });
                // The border thickness is uniform, at one unit on each of the four sides.
                parent__6.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty, Value = new global::Avalonia.Thickness(1d, 1d, 1d, 1d) });
                var parent__19 = parent__6;
                // The Foreground setter is built step by step rather than with an initializer. Its
                // value comes from a ThemeResourceExtension, which has to be resolved while the
                // setter is on the parent stack.
                global::Avalonia.Styling.Setter obj80 = new global::Avalonia.Styling.Setter();
                var parent__9 = obj80;
                // Pushing the setter lets the extension see the chain setter, theme when it
                // inspects its parents during ProvideValue. The setter is popped again right after
                // its Value is assigned.
                context.PushParent(parent__9);
                parent__9.Property = global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty;
                var obj84 = parent__9;
                // The extension is given only a ThemeResourceKind. Whatever object ProvideValue
                // returns is stored in Setter.Value as is, without a cast or check.
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension obj85 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ControlForegroundPrimaryBrush);
                var prov54 = context;
                // The target property is set to Setter.Value only for the duration of this one
                // ProvideValue call. It is cleared on the next line, so that a later extension
                // never sees a stale target left over from this setter.
                context.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
                global::System.Object temp231 = obj85.ProvideValue(prov54);
                context.ProvideTargetProperty = null;
                obj84.Value = temp231;
                context.PopParent();
                // The foreground setter is added to the theme only after its value is resolved and
                // it has been popped. This keeps it after BorderThickness and before Padding in
                // the theme's setter order.
                parent__19.Add(obj80);
                // Padding is zero on all four sides.
                parent__6.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty, Value = new global::Avalonia.Thickness(0d, 0d, 0d, 0d) });
                var parent__31 = parent__6;
                global::Avalonia.Styling.Setter obj110 = new global::Avalonia.Styling.Setter();
                // parent__9 is reused as a scratch variable for the next pushed setter. obj80 has
                // already been popped, so reassigning the variable does not affect it.
                parent__9 = obj110;
                context.PushParent(parent__9);
                // ScreenTipHeader defaults to the item's own Label. The :label-visible style near
                // the end overrides it with an empty string.
                parent__9.Property = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarGalleryItem.ScreenTipHeaderProperty;
                var obj114 = parent__9;
                // The compiled binding path starts at Self, meaning the BarGalleryItem the setter
                // is applied to, and reads LabelProperty through an Avalonia-property accessor.
                // There is no DataContext dependency: the header follows the item's own Label
                // regardless of what data is bound to it.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension obj115 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Self().Property(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarGalleryItem.LabelProperty, new global::System.Func<global::System.WeakReference<global::System.Object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>(global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)).Build());
                // With OneWay binding, a change to Label updates ScreenTipHeader, but writing
                // ScreenTipHeader never writes back into Label.
                obj115.Mode = global::Avalonia.Data.BindingMode.OneWay;
                var prov56 = context;
                context.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
                // A binding extension returns a CompiledBinding rather than a final value. The
                // setter therefore stores a binding, which is applied per control when the theme
                // takes effect.
                global::Avalonia.Data.CompiledBinding temp248 = obj115.ProvideValue(prov56);
                context.ProvideTargetProperty = null;
                obj114.Value = temp248;
                context.PopParent();
                parent__31.Add(obj110);
                // The template's visual tree is not built at this point. The function pointer to
                // Build_141 and the shared context are wrapped in a deferred factory, so the tree
                // is created each time the template is applied to an item. The named parts
                // targeted below (background, border, innerBorder, PART_ContentPresenter) are
                // looked up in that tree.
                parent__6.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty, Value = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate { Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<global::System.IServiceProvider, global::System.Object>)&Build_141, context) } });
                var parent__45 = parent__6;
                global::Avalonia.Styling.Style obj530 = new global::Avalonia.Styling.Style();
                var parent__46 = obj530;
                context.PushParent(parent__46);
                // Nesting with a default selector means "the item this theme applies to". The
                // result is the selector ^:selected, which matches while the item carries the
                // :selected pseudo-class.
                parent__46.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector)), ":selected");
                var parent__48 = parent__46;
                // The same parent__46 variable is reassigned for each nested style. The enclosing
                // style is held in parent__48 so that the child can be added to it after the child
                // is popped.
                global::Avalonia.Styling.Style obj540 = new global::Avalonia.Styling.Style();
                parent__46 = obj540;
                context.PushParent(parent__46);
                // The selector ^ /template/ Border#background reaches into the item's template and
                // matches only a Border named "background". If the template has no such Border,
                // the setter simply matches nothing.
                parent__46.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector))), typeof(global::Avalonia.Controls.Border)), "background");
                var parent__52 = parent__46;
                global::Avalonia.Styling.Setter obj546 = new global::Avalonia.Styling.Setter();
                var parent__54 = obj546;
                context.PushParent(parent__54);
                parent__54.Property = global::Avalonia.Controls.Border.BackgroundProperty;
                var obj548 = parent__54;
                // When selected, the template's background Border takes the accent primary brush.
                // Its named border Border takes the accent primary border brush in the sibling
                // style below.
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension obj549 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.AccentPrimaryBrush);
                var prov60 = context;
                context.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
                global::System.Object temp252 = obj549.ProvideValue(prov60);
                context.ProvideTargetProperty = null;
                obj548.Value = temp252;
                context.PopParent();
                parent__52.Add(obj546);
                // Pops happen innermost first, setter then style, so the stack always mirrors the
                // nesting being built. Only after the child style is popped is it added to the
                // :selected style.
                context.PopParent();
                parent__48.Add(obj540);
                global::Avalonia.Styling.Style obj566 = new global::Avalonia.Styling.Style();
                parent__46 = obj566;
                context.PushParent(parent__46);
                parent__46.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector))), typeof(global::Avalonia.Controls.Border)), "border");
                var parent__67 = parent__46;
                global::Avalonia.Styling.Setter obj572 = new global::Avalonia.Styling.Setter();
                var parent__69 = obj572;
                context.PushParent(parent__69);
                parent__69.Property = global::Avalonia.Controls.Border.BorderBrushProperty;
                var obj574 = parent__69;
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension obj575 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.AccentPrimaryBorderBrush);
                var prov62 = context;
                context.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
                global::System.Object temp255 = obj575.ProvideValue(prov62);
                context.ProvideTargetProperty = null;
                obj574.Value = temp255;
                context.PopParent();
                parent__67.Add(obj572);
                context.PopParent();
                parent__48.Add(obj566);
                context.PopParent();
                // The finished :selected style is added to the theme after the base setters and
                // the Template setter. From here on, state styles are appended one after another.
                parent__45.Add(obj530);
                var parent__79 = parent__45;
                global::Avalonia.Styling.Style obj592 = new global::Avalonia.Styling.Style();
                parent__46 = obj592;
                context.PushParent(parent__46);
                global::Avalonia.Styling.Style obj593 = parent__46;
                // The Or selector lets :highlighted and :pointerover share the same setters. The
                // item matches if either pseudo-class is present.
                parent__46.Selector = global::Avalonia.Styling.Selectors.Or(new global::System.Collections.Generic.List<global::Avalonia.Styling.Selector>{global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector)), ":highlighted"), global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector)), ":pointerover")});
                var parent__80 = parent__46;
                global::Avalonia.Styling.Style obj596 = new global::Avalonia.Styling.Style();
                parent__46 = obj596;
                context.PushParent(parent__46);
                parent__46.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector))), typeof(global::Avalonia.Controls.Border)), "background");
                var parent__84 = parent__46;
                global::Avalonia.Styling.Setter obj602 = new global::Avalonia.Styling.Setter();
                var parent__86 = obj602;
                context.PushParent(parent__86);
                parent__86.Property = global::Avalonia.Controls.Border.BackgroundProperty;
                var obj604 = parent__86;
                // Hover or highlight uses the tertiary accent, giving a lighter look than the
                // primary accent used for :selected.
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension obj605 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.AccentTertiaryBrush);
                var prov64 = context;
                context.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
                global::System.Object temp258 = obj605.ProvideValue(prov64);
                context.ProvideTargetProperty = null;
                obj604.Value = temp258;
                context.PopParent();
                parent__84.Add(obj602);
                context.PopParent();
                parent__80.Add(obj596);
                global::Avalonia.Styling.Style obj623 = new global::Avalonia.Styling.Style();
                parent__46 = obj623;
                context.PushParent(parent__46);
                parent__46.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector))), typeof(global::Avalonia.Controls.Border)), "border");
                var parent__99 = parent__46;
                global::Avalonia.Styling.Setter obj629 = new global::Avalonia.Styling.Setter();
                var parent__101 = obj629;
                context.PushParent(parent__101);
                parent__101.Property = global::Avalonia.Controls.Border.BorderBrushProperty;
                var obj631 = parent__101;
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension obj632 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.AccentTertiaryBorderBrush);
                var prov66 = context;
                context.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
                global::System.Object temp261 = obj632.ProvideValue(prov66);
                context.ProvideTargetProperty = null;
                obj631.Value = temp261;
                context.PopParent();
                parent__99.Add(obj629);
                context.PopParent();
                parent__80.Add(obj623);
                context.PopParent();
                // obj593 and obj592 are the same Style, kept in two variables. Adding obj593 to
                // the theme is adding the Or style built above.
                parent__79.Add(obj593);
                var parent__113 = parent__79;
                global::Avalonia.Styling.Style obj651 = new global::Avalonia.Styling.Style();
                parent__46 = obj651;
                context.PushParent(parent__46);
                // The :pressed style is appended after the hover style. For an item that is both
                // pointer-over and pressed, both match, and the secondary accent set here
                // overrides the tertiary accent for background and border.
                parent__46.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector)), ":pressed");
                var parent__116 = parent__46;
                global::Avalonia.Styling.Style obj655 = new global::Avalonia.Styling.Style();
                parent__46 = obj655;
                context.PushParent(parent__46);
                parent__46.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector))), typeof(global::Avalonia.Controls.Border)), "background");
                var parent__120 = parent__46;
                global::Avalonia.Styling.Setter obj661 = new global::Avalonia.Styling.Setter();
                var parent__122 = obj661;
                context.PushParent(parent__122);
                parent__122.Property = global::Avalonia.Controls.Border.BackgroundProperty;
                var obj663 = parent__122;
                // Pressed uses the secondary accent brush for the background part and the
                // secondary accent border brush for the border part.
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension obj664 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.AccentSecondaryBrush);
                var prov68 = context;
                context.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
                global::System.Object temp264 = obj664.ProvideValue(prov68);
                context.ProvideTargetProperty = null;
                obj663.Value = temp264;
                context.PopParent();
                parent__120.Add(obj661);
                context.PopParent();
                parent__116.Add(obj655);
                global::Avalonia.Styling.Style obj682 = new global::Avalonia.Styling.Style();
                parent__46 = obj682;
                context.PushParent(parent__46);
                parent__46.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector))), typeof(global::Avalonia.Controls.Border)), "border");
                var parent__135 = parent__46;
                global::Avalonia.Styling.Setter obj688 = new global::Avalonia.Styling.Setter();
                var parent__137 = obj688;
                context.PushParent(parent__137);
                parent__137.Property = global::Avalonia.Controls.Border.BorderBrushProperty;
                var obj690 = parent__137;
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension obj691 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.AccentSecondaryBorderBrush);
                var prov70 = context;
                context.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
                global::System.Object temp267 = obj691.ProvideValue(prov70);
                context.ProvideTargetProperty = null;
                obj690.Value = temp267;
                context.PopParent();
                parent__135.Add(obj688);
                context.PopParent();
                parent__116.Add(obj682);
                context.PopParent();
                parent__113.Add(obj651);
                var parent__149 = parent__79;
                global::Avalonia.Styling.Style obj707 = new global::Avalonia.Styling.Style();
                parent__46 = obj707;
                context.PushParent(parent__46);
                // PropertyEquals matches only while UseMenuItemAppearance is exactly true. Items
                // with false or the default value get none of the setters nested here.
                parent__46.Selector = global::Avalonia.Styling.Selectors.PropertyEquals(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector)), global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarGalleryItem.UseMenuItemAppearanceProperty, true);
                var parent__152 = parent__46;
                // parent__153 and parent__154 are further names for the UseMenuItemAppearance
                // style. The CornerRadius setter and the Or style are both added to that same
                // style.
                var parent__153 = parent__152;
                var parent__154 = parent__153;
                global::Avalonia.Styling.Setter obj713 = new global::Avalonia.Styling.Setter();
                var parent__156 = obj713;
                context.PushParent(parent__156);
                // In menu appearance, CornerRadius on the item itself comes from the
                // ControlCornerRadius theme resource. Without this flag the theme sets no corner
                // radius.
                parent__156.Property = global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty;
                var obj715 = parent__156;
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension obj716 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ControlCornerRadius);
                var prov72 = context;
                context.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
                global::System.Object temp270 = obj716.ProvideValue(prov72);
                context.ProvideTargetProperty = null;
                obj715.Value = temp270;
                context.PopParent();
                parent__154.Add(obj713);
                global::Avalonia.Styling.Style obj749 = new global::Avalonia.Styling.Style();
                parent__46 = obj749;
                context.PushParent(parent__46);
                // All four interactive states share one set of menu brushes. Because this style is
                // nested in a style appended after the accent state styles, it wins when both
                // match. For example, a hovered item with UseMenuItemAppearance=true matches the
                // tertiary-accent style and this one, and ends up with the menu selected brushes.
                parent__46.Selector = global::Avalonia.Styling.Selectors.Or(new global::System.Collections.Generic.List<global::Avalonia.Styling.Selector>{global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector)), ":selected"), global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector)), ":highlighted"), global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector)), ":pointerover"), global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector)), ":pressed")});
                var parent__157 = parent__46;
                global::Avalonia.Styling.Style obj771 = new global::Avalonia.Styling.Style();
                parent__46 = obj771;
                context.PushParent(parent__46);
                parent__46.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector))), typeof(global::Avalonia.Controls.Border)), "background");
                var parent__161 = parent__46;
                global::Avalonia.Styling.Setter obj777 = new global::Avalonia.Styling.Setter();
                var parent__163 = obj777;
                context.PushParent(parent__163);
                parent__163.Property = global::Avalonia.Controls.Border.BackgroundProperty;
                var obj779 = parent__163;
                // The background part gets the menu selected background. The sibling styles below
                // give the border part and the content presenter the matching menu border and
                // foreground.
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension obj780 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.Menu_Item_Selected_Background);
                var prov76 = context;
                context.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
                global::System.Object temp275 = obj780.ProvideValue(prov76);
                context.ProvideTargetProperty = null;
                obj779.Value = temp275;
                context.PopParent();
                parent__161.Add(obj777);
                context.PopParent();
                parent__157.Add(obj771);
                global::Avalonia.Styling.Style obj795 = new global::Avalonia.Styling.Style();
                parent__46 = obj795;
                context.PushParent(parent__46);
                parent__46.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector))), typeof(global::Avalonia.Controls.Border)), "border");
                var parent__170 = parent__46;
                global::Avalonia.Styling.Setter obj801 = new global::Avalonia.Styling.Setter();
                var parent__172 = obj801;
                context.PushParent(parent__172);
                parent__172.Property = global::Avalonia.Controls.Border.BorderBrushProperty;
                var obj803 = parent__172;
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension obj804 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.Menu_Item_Selected_Border);
                var prov78 = context;
                context.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
                global::System.Object temp278 = obj804.ProvideValue(prov78);
                context.ProvideTargetProperty = null;
                obj803.Value = temp278;
                context.PopParent();
                parent__170.Add(obj801);
                context.PopParent();
                parent__157.Add(obj795);
                global::Avalonia.Styling.Style obj821 = new global::Avalonia.Styling.Style();
                parent__46 = obj821;
                context.PushParent(parent__46);
                // This selector targets the ContentPresenter named PART_ContentPresenter inside
                // the template. The foreground is changed there rather than on the item, so it
                // overrides what the presenter would otherwise show in these states.
                parent__46.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector))), typeof(global::Avalonia.Controls.Presenters.ContentPresenter)), "PART_ContentPresenter");
                var parent__183 = parent__46;
                global::Avalonia.Styling.Setter obj827 = new global::Avalonia.Styling.Setter();
                var parent__185 = obj827;
                context.PushParent(parent__185);
                parent__185.Property = global::Avalonia.Controls.Presenters.ContentPresenter.ForegroundProperty;
                var obj829 = parent__185;
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension obj830 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.Menu_Item_Selected_Foreground);
                var prov80 = context;
                context.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
                global::System.Object temp281 = obj830.ProvideValue(prov80);
                context.ProvideTargetProperty = null;
                obj829.Value = temp281;
                context.PopParent();
                parent__183.Add(obj827);
                context.PopParent();
                parent__157.Add(obj821);
                context.PopParent();
                // The four-state Or style goes into the UseMenuItemAppearance style after the
                // CornerRadius setter. The UseMenuItemAppearance style is then added to the theme
                // after :pressed.
                parent__152.Add(obj749);
                context.PopParent();
                parent__149.Add(obj707);
                var parent__199 = parent__79;
                global::Avalonia.Styling.Style obj843 = new global::Avalonia.Styling.Style();
                parent__46 = obj843;
                context.PushParent(parent__46);
                // This style applies only while UseAccentedBorder is true. It changes only border
                // brushes, leaving the backgrounds set by the earlier styles untouched.
                parent__46.Selector = global::Avalonia.Styling.Selectors.PropertyEquals(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector)), global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarGalleryItem.UseAccentedBorderProperty, true);
                var parent__202 = parent__46;
                var parent__203 = parent__202;
                var parent__204 = parent__203;
                global::Avalonia.Styling.Style obj852 = new global::Avalonia.Styling.Style();
                parent__46 = obj852;
                context.PushParent(parent__46);
                parent__46.Selector = global::Avalonia.Styling.Selectors.Or(new global::System.Collections.Generic.List<global::Avalonia.Styling.Selector>{global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector)), ":selected"), global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector)), ":highlighted"), global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector)), ":pointerover"), global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector)), ":pressed")});
                var parent__205 = parent__46;
                global::Avalonia.Styling.Style obj868 = new global::Avalonia.Styling.Style();
                parent__46 = obj868;
                context.PushParent(parent__46);
                // In any of the four states, the innerBorder part gets AccentedInnerBorderBrush.
                // This style only colours that part; it does not change the outer border.
                parent__46.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector))), typeof(global::Avalonia.Controls.Border)), "innerBorder");
                var parent__209 = parent__46;
                global::Avalonia.Styling.Setter obj874 = new global::Avalonia.Styling.Setter();
                var parent__211 = obj874;
                context.PushParent(parent__211);
                parent__211.Property = global::Avalonia.Controls.Border.BorderBrushProperty;
                var obj876 = parent__211;
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension obj877 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.AccentedInnerBorderBrush);
                var prov82 = context;
                context.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
                global::System.Object temp284 = obj877.ProvideValue(prov82);
                context.ProvideTargetProperty = null;
                obj876.Value = temp284;
                context.PopParent();
                parent__209.Add(obj874);
                context.PopParent();
                parent__205.Add(obj868);
                context.PopParent();
                parent__204.Add(obj852);
                // parent__220 resolves through parent__203 to the UseAccentedBorder style. The
                // second four-state style below is therefore a sibling of the innerBorder one, not
                // a child.
                var parent__220 = parent__203;
                global::Avalonia.Styling.Style obj892 = new global::Avalonia.Styling.Style();
                parent__46 = obj892;
                context.PushParent(parent__46);
                global::Avalonia.Styling.Style obj893 = parent__46;
                parent__46.Selector = global::Avalonia.Styling.Selectors.Or(new global::System.Collections.Generic.List<global::Avalonia.Styling.Selector>{global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector)), ":selected"), global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector)), ":highlighted"), global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector)), ":pointerover"), global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector)), ":pressed")});
                var parent__221 = parent__46;
                global::Avalonia.Styling.Style obj896 = new global::Avalonia.Styling.Style();
                parent__46 = obj896;
                context.PushParent(parent__46);
                parent__46.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector))), typeof(global::Avalonia.Controls.Border)), "border");
                var parent__225 = parent__46;
                global::Avalonia.Styling.Setter obj902 = new global::Avalonia.Styling.Setter();
                var parent__227 = obj902;
                context.PushParent(parent__227);
                parent__227.Property = global::Avalonia.Controls.Border.BorderBrushProperty;
                var obj904 = parent__227;
                // In any of the four states, the border part gets AccentedBorderBrush. The
                // :pointerover and :pressed styles that follow override it.
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension obj905 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.AccentedBorderBrush);
                var prov84 = context;
                context.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
                global::System.Object temp287 = obj905.ProvideValue(prov84);
                context.ProvideTargetProperty = null;
                obj904.Value = temp287;
                context.PopParent();
                parent__225.Add(obj902);
                context.PopParent();
                parent__221.Add(obj896);
                context.PopParent();
                parent__220.Add(obj893);
                // parent__238 is again the UseAccentedBorder style. The :pointerover style is
                // added after the four-state style, so on hover AccentedBorderBrushPointerOver
                // replaces AccentedBorderBrush on the border part.
                var parent__238 = parent__202;
                global::Avalonia.Styling.Style obj921 = new global::Avalonia.Styling.Style();
                parent__46 = obj921;
                context.PushParent(parent__46);
                parent__46.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector)), ":pointerover");
                var parent__239 = parent__46;
                global::Avalonia.Styling.Style obj925 = new global::Avalonia.Styling.Style();
                parent__46 = obj925;
                context.PushParent(parent__46);
                parent__46.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector))), typeof(global::Avalonia.Controls.Border)), "border");
                var parent__242 = parent__46;
                global::Avalonia.Styling.Setter obj931 = new global::Avalonia.Styling.Setter();
                var parent__244 = obj931;
                context.PushParent(parent__244);
                parent__244.Property = global::Avalonia.Controls.Border.BorderBrushProperty;
                var obj933 = parent__244;
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension obj934 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.AccentedBorderBrushPointerOver);
                var prov86 = context;
                context.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
                global::System.Object temp290 = obj934.ProvideValue(prov86);
                context.ProvideTargetProperty = null;
                obj933.Value = temp290;
                context.PopParent();
                parent__242.Add(obj931);
                context.PopParent();
                parent__239.Add(obj925);
                context.PopParent();
                parent__238.Add(obj921);
                global::Avalonia.Styling.Style obj950 = new global::Avalonia.Styling.Style();
                parent__46 = obj950;
                context.PushParent(parent__46);
                // :pressed is added last inside UseAccentedBorder. For an item that is pressed
                // while hovered, AccentedBorderBrushPressed wins over both the pointer-over and
                // the plain accented border brush.
                parent__46.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector)), ":pressed");
                var parent__255 = parent__46;
                global::Avalonia.Styling.Style obj954 = new global::Avalonia.Styling.Style();
                parent__46 = obj954;
                context.PushParent(parent__46);
                parent__46.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector))), typeof(global::Avalonia.Controls.Border)), "border");
                var parent__258 = parent__46;
                global::Avalonia.Styling.Setter obj960 = new global::Avalonia.Styling.Setter();
                var parent__260 = obj960;
                context.PushParent(parent__260);
                parent__260.Property = global::Avalonia.Controls.Border.BorderBrushProperty;
                var obj962 = parent__260;
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension obj963 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.AccentedBorderBrushPressed);
                var prov88 = context;
                context.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
                global::System.Object temp293 = obj963.ProvideValue(prov88);
                context.ProvideTargetProperty = null;
                obj962.Value = temp293;
                context.PopParent();
                parent__258.Add(obj960);
                context.PopParent();
                parent__255.Add(obj954);
                context.PopParent();
                parent__202.Add(obj950);
                context.PopParent();
                // The UseAccentedBorder style is appended after UseMenuItemAppearance. When both
                // flags are true, its border-part brushes override the menu border brush. The menu
                // background and foreground are not touched.
                parent__199.Add(obj843);
                var parent__270 = parent__79;
                global::Avalonia.Styling.Style obj979 = new global::Avalonia.Styling.Style();
                parent__46 = obj979;
                context.PushParent(parent__46);
                // Here :disabled applies to the item, not the presenter: ^:disabled /template/
                // ContentPresenter#PART_ContentPresenter. The style comes after the menu style, so
                // a disabled item whose state would select the menu selected foreground shows the
                // disabled foreground instead.
                parent__46.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector)), ":disabled")), typeof(global::Avalonia.Controls.Presenters.ContentPresenter)), "PART_ContentPresenter");
                var parent__273 = parent__46;
                global::Avalonia.Styling.Setter obj985 = new global::Avalonia.Styling.Setter();
                var parent__275 = obj985;
                context.PushParent(parent__275);
                parent__275.Property = global::Avalonia.Controls.Presenters.ContentPresenter.ForegroundProperty;
                var obj987 = parent__275;
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension obj988 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.Menu_Item_Disabled_Foreground);
                var prov90 = context;
                context.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
                global::System.Object temp296 = obj988.ProvideValue(prov90);
                context.ProvideTargetProperty = null;
                obj987.Value = temp296;
                context.PopParent();
                parent__273.Add(obj985);
                context.PopParent();
                parent__270.Add(obj979);
                // This style needs no markup extension, so it is built with an initializer and
                // without a context push.
                global::Avalonia.Styling.Style obj1001 = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(default(global::Avalonia.Styling.Selector)), ":label-visible") };
                // While the item has :label-visible, this style's setter replaces the theme-level
                // binding and sets the header to an empty string. For example, an item with Label
                // "Copy" gets a ScreenTipHeader of "Copy" normally, but "" once :label-visible is
                // set.
                obj1001.Add(new global::Avalonia.Styling.Setter { Property = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarGalleryItem.ScreenTipHeaderProperty, Value = "" });
                parent__6.Add(obj1001);
                // This pops the theme pushed at the start, leaving the context's parent stack as
                // it was when the method began.
                context.PopParent();
                return obj21;
            }
        }
    }
}
