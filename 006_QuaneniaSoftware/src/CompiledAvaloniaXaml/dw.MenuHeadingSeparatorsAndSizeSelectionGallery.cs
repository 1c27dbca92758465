/*
 * Builds Avalonia control themes for a bar menu heading, a bar menu separator, a bar separator and
 * a size-selection menu gallery, plus the template content each one uses. Each Build method
 * creates its own context from the incoming service provider. Theme-level values such as base
 * themes, theme resources and scaled thicknesses come from markup extensions that read that
 * context, so each extension is bracketed by PushParent/PopParent and by setting and clearing
 * ProvideTargetProperty. Control templates and data templates do not build their visuals at once.
 * They store a pointer to a later Build method, which creates a fresh visual tree each time the
 * template is used.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Converters;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Platform;
using Avalonia.Styling;
using Avalonia.Metadata;
using Avalonia.Data;
using Avalonia.Data.Core;
using Avalonia.Data.Core.Plugins;
using Avalonia.Controls.Shapes;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using BindingPriority = Avalonia.Data.BindingPriority;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
using QuaneniaSoftware.UI.Avalonia.Themes;

namespace CompiledAvaloniaXaml
{
    public partial class dw
    {
        private partial class XamlClosure_1
        {
            /// <summary>
            /// Returns a ControlTheme for BarMenuHeading, layered on the BarItem theme. It sets
            /// fixed values for background, border thickness, corner radius and focusability, and
            /// reads font weight, foreground and padding from theme resources. Its template is a
            /// single ContentPresenter produced by Build_51.
            /// </summary>
            public static unsafe object Build_50(IServiceProvider b)
            {
                // Each call gets its own context, so the parent stack and ProvideTargetProperty
                // below belong only to this theme's construction.
                var c = CreateContext(b);
                var g = new global::Avalonia.Styling.ControlTheme(); 
                {
                    var f = g;
                    // Pushing the theme as the current parent lets the ControlThemeExtension below
                    // see which object it is supplying a value for. The PopParent at the end of
                    // the block must balance this push.
                    c.PushParent(f);
                    f.TargetType = typeof(QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuHeading);
                    var h = f;
                    var i = f;
                    var j = new QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ControlThemeExtension(QuaneniaSoftware.UI.Avalonia.Themes.ControlThemeKind.BarItem)
                    {
                    };
                    // ProvideTargetProperty is set only for the duration of the ProvideValue call
                    // and cleared right after, so the next extension never sees a stale target.
                    c.ProvideTargetProperty = XamlIlHelpers.ig();

                    // The extension result is cast directly to ControlTheme. Any other result type
                    // throws InvalidCastException, and the theme is never returned.
                    i.BasedOn = (Avalonia.Styling.ControlTheme)j.ProvideValue(c);
                    c.ProvideTargetProperty = null;
                    // A heading paints its background with this fixed brush no matter what the
                    // BarItem base theme sets, because setters on this theme take precedence over
                    // those in BasedOn.
                    h.Add(new global::Avalonia.Styling.Setter
                    {
                        Property=global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty,
                        Value=new Avalonia.Media.Immutable.ImmutableSolidColorBrush(16777215u),
                    }); 
                    h.Add(new global::Avalonia.Styling.Setter
                    {
                        // Each new Double() is 0.0, so the thickness is 0,0,0,0 and the heading
                        // draws no border even if the base theme gives items one. The corner
                        // radius below is likewise zero on all four corners.
                        Property=global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty,
                        Value=new global::Avalonia.Thickness(new global::System.Double(), new global::System.Double(), new global::System.Double(), new global::System.Double()),
                    }); 
                    h.Add(new global::Avalonia.Styling.Setter
                    {
                        Property=global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty,
                        Value=new global::Avalonia.CornerRadius(new global::System.Double(), new global::System.Double(), new global::System.Double(), new global::System.Double()),
                    }); 
                    // Headings are not focusable, so keyboard focus moves past them to the real
                    // items around them.
                    h.Add(new global::Avalonia.Styling.Setter
                    {
                        Property=global::Avalonia.Input.InputElement.FocusableProperty,
                        Value=false,
                    }); 
                    // The setter is created without a value and pushed as the parent, so the theme
                    // resource extension resolves its value with this setter as the target.
                    var k = new global::Avalonia.Styling.Setter
                    {
                        Property=global::Avalonia.Controls.Primitives.TemplatedControl.FontWeightProperty,
                    };
                    {
                        var n = k;
                        c.PushParent(n);
                        var l = new QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.BarItem_FontWeightKey)
                        {
                        };
                        c.ProvideTargetProperty = XamlIlHelpers.ic();

                        n.Value = l.ProvideValue(c);
                        c.ProvideTargetProperty = null;
                        c.PopParent();
                    }
                    // The setter joins the theme only after its value has been resolved and the
                    // parent stack has been popped back to the theme. The same order repeats for
                    // foreground and padding.
                    h.Add(k); 
                    var o = new global::Avalonia.Styling.Setter
                    {
                        Property=global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty,
                    };
                    {
                        var q = o;
                        c.PushParent(q);
                        var l = new QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.BarItem_ForegroundKey)
                        {
                        };
                        c.ProvideTargetProperty = XamlIlHelpers.ic();

                        q.Value = l.ProvideValue(c);
                        c.ProvideTargetProperty = null;
                        c.PopParent();
                    }
                    h.Add(o); 
                    var r = new global::Avalonia.Styling.Setter
                    {
                        Property=global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty,
                    };
                    {
                        var t = r;
                        c.PushParent(t);
                        var l = new QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.BarItem_PaddingKey)
                        {
                        };
                        c.ProvideTargetProperty = XamlIlHelpers.ic();

                        t.Value = l.ProvideValue(c);
                        c.ProvideTargetProperty = null;
                        c.PopParent();
                    }
                    h.Add(r); 
                    h.Add(new global::Avalonia.Styling.Setter
                    {
                        Property=global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty,
                        Value=new global::Avalonia.Markup.Xaml.Templates.ControlTemplate
                        {
                            // The template keeps a factory that wraps a pointer to Build_51 and
                            // the current context. The ContentPresenter is created each time the
                            // template is applied, not here, which is why the method is unsafe.
                            Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Avalonia.Controls.Control>((IntPtr)(delegate*<IServiceProvider, object>)&Build_51, c)
                        ,}
                        ,}); 
                    c.PopParent();
                }
                return g;
            }

            /// <summary>
            /// Builds the heading's visual tree, a ContentPresenter whose look follows the
            /// templated BarMenuHeading through template bindings.
            /// </summary>
            public static object Build_51(IServiceProvider b)
            {
                var c = CreateContext(b);
                // The presenter is stored as the context's intermediate root before any property
                // is set, so the bindings below are created while it is the object under
                // construction.
                c.IntermediateRoot = new global::Avalonia.Controls.Presenters.ContentPresenter();
                var objectWithProperties = (global::Avalonia.Controls.Presenters.ContentPresenter)c.IntermediateRoot;
                // The properties and bindings are applied between BeginInit and EndInit, so the
                // presenter finishes initialization only once all of them are in place.
                objectWithProperties.BeginInit();
                var outerProperties = objectWithProperties;
                var innerProperties = outerProperties;
                // Each TemplateBinding follows the same-named property on the templated heading. A
                // style that changes the heading's Background therefore repaints this presenter.
                innerProperties.Bind(global::Avalonia.Controls.Presenters.ContentPresenter.BackgroundProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty).ProvideValue());
                innerProperties.Bind(global::Avalonia.Controls.Presenters.ContentPresenter.BorderBrushProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty).ProvideValue());
                innerProperties.Bind(global::Avalonia.Controls.Presenters.ContentPresenter.BorderThicknessProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty).ProvideValue());
                // The presenter's content source is the heading's Label rather than its Content. A
                // template binding to LabelProperty is handed to jm together with Template
                // priority.
                global::CompiledAvaloniaXaml.XamlDynamicSetters.jm(innerProperties, global::Avalonia.Data.BindingPriority.Template, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuHeading.LabelProperty).ProvideValue());
                innerProperties.Bind(global::Avalonia.Controls.Presenters.ContentPresenter.CornerRadiusProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty).ProvideValue());
                innerProperties.Bind(global::Avalonia.Controls.Presenters.ContentPresenter.ForegroundProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty).ProvideValue());
                innerProperties.Bind(global::Avalonia.Controls.Presenters.ContentPresenter.PaddingProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty).ProvideValue());
                // Template priority lets a local value on the presenter override this centering.
                innerProperties.SetValue(global::Avalonia.Controls.Presenters.ContentPresenter.VerticalContentAlignmentProperty, global::Avalonia.Layout.VerticalAlignment.Center, global::Avalonia.Data.BindingPriority.Template);
                objectWithProperties.EndInit();
                return objectWithProperties;
            }

            /// <summary>
            /// Returns a ControlTheme for BarMenuSeparator that only inherits the
            /// PreferredAlignedGutter theme. It adds no setters or template of its own.
            /// </summary>
            public static object Build_52(IServiceProvider b)
            {
                var c = CreateContext(b);
                var g = new global::Avalonia.Styling.ControlTheme(); 
                {
                    var f = g;
                    c.PushParent(f);
                    f.TargetType = typeof(QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuSeparator);
                    var h = f;
                    var i = f;
                    var j = new QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ControlThemeExtension(QuaneniaSoftware.UI.Avalonia.Themes.ControlThemeKind.PreferredAlignedGutter)
                    {
                    };
                    c.ProvideTargetProperty = XamlIlHelpers.ig();

                    i.BasedOn = (Avalonia.Styling.ControlTheme)j.ProvideValue(c);
                    c.ProvideTargetProperty = null;
                    c.PopParent();
                }
                return g;
            }

            /// <summary>
            /// Returns a ControlTheme for BarSeparator. It takes the background from a theme
            /// resource, uses the Rectangle from Build_54 as its template, and has nested styles
            /// that set padding by orientation and hide the line for the :spacer pseudo-class.
            /// </summary>
            public static unsafe object Build_53(IServiceProvider b)
            {
                var c = CreateContext(b);
                var m = new global::Avalonia.Styling.ControlTheme(); 
                {
                    var l = m;
                    c.PushParent(l);
                    l.TargetType = typeof(QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSeparator);
                    var n = l;
                    var o = l;
                    var p = new global::Avalonia.Styling.Setter
                    {
                        Property=global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty,
                    };
                    {
                        var r = p;
                        c.PushParent(r);
                        // The separator's colour comes from this theme resource. Build_54 binds
                        // the rectangle's Fill to Background, so the resource decides the visible
                        // line colour.
                        var q = new QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.Bar_SeparatorBackgroundKey)
                        {
                        };
                        c.ProvideTargetProperty = XamlIlHelpers.ic();

                        r.Value = q.ProvideValue(c);
                        c.ProvideTargetProperty = null;
                        c.PopParent();
                    }
                    o.Add(p); 
                    n.Add(new global::Avalonia.Styling.Setter
                    {
                        Property=global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty,
                        Value=new global::Avalonia.Markup.Xaml.Templates.ControlTemplate
                        {
                            Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Avalonia.Controls.Control>((IntPtr)(delegate*<IServiceProvider, object>)&Build_54, c)
                        ,}
                        ,}); 
                    // Nesting(null) refers to the BarSeparator the theme targets, so this style
                    // matches a separator carrying the :horizontal pseudo-class.
                    var s = new global::Avalonia.Styling.Style
                    {
                        Selector = ((global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting((global::Avalonia.Styling.Selector)null), ":horizontal"))),
                    };
                    {
                        var e = s;
                        c.PushParent(e);
                        var t = new global::Avalonia.Styling.Setter
                        {
                            Property=global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty,
                        };
                        {
                            var v = t;
                            c.PushParent(v);
                            // For a :horizontal separator, padding comes from the scaled thickness
                            // "0.75,0.5". The :vertical style below uses "0.5,0.75", so the two
                            // values trade places when the orientation changes.
                            var u = new QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledThicknessExtension("0.75,0.5")
                            {
                            };
                            c.ProvideTargetProperty = XamlIlHelpers.ic();

                            v.Value = u.ProvideValue(c);
                            c.ProvideTargetProperty = null;
                            c.PopParent();
                        }
                        e.Add(t); 
                        c.PopParent();
                    }
                    n.Add(s); 
                    // The :vertical style is added after the :horizontal one. If both
                    // pseudo-classes were set, this later style's padding would win.
                    var w = new global::Avalonia.Styling.Style
                    {
                        Selector = ((global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting((global::Avalonia.Styling.Selector)null), ":vertical"))),
                    };
                    {
                        var j = w;
                        c.PushParent(j);
                        var x = new global::Avalonia.Styling.Setter
                        {
                            Property=global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty,
                        };
                        {
                            var z = x;
                            c.PushParent(z);
                            var y = new QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledThicknessExtension("0.5,0.75")
                            {
                            };
                            c.ProvideTargetProperty = XamlIlHelpers.ic();

                            z.Value = y.ProvideValue(c);
                            c.ProvideTargetProperty = null;
                            c.PopParent();
                        }
                        j.Add(x); 
                        c.PopParent();
                    }
                    n.Add(w); 
                    var aa = new global::Avalonia.Styling.Style
                    {
                        // The selector reads as a nested :spacer separator, then into its
                        // template, then a Rectangle named "background". It relies on Build_54
                        // giving the rectangle exactly that name.
                        Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting((global::Avalonia.Styling.Selector)null), ":spacer")), typeof(global::Avalonia.Controls.Shapes.Rectangle)), "background"),
                    };
                    aa.Add(new global::Avalonia.Styling.Setter
                    {
                        // Opacity 0.0 hides the line. The rectangle still takes part in layout, so
                        // a spacer keeps the same size and margins as a visible separator.
                        Property=global::Avalonia.Visual.OpacityProperty,
                        Value=new global::System.Double(),
                    }); 
                    n.Add(aa); 
                    c.PopParent();
                }
                return m;
            }

            /// <summary>
            /// Builds the separator's visual tree, one Rectangle whose margin and fill follow the
            /// templated control's Padding and Background.
            /// </summary>
            public static object Build_54(IServiceProvider b)
            {
                var c = CreateContext(b);
                c.IntermediateRoot = new global::Avalonia.Controls.Shapes.Rectangle();
                var objectWithProperties = (global::Avalonia.Controls.Shapes.Rectangle)c.IntermediateRoot;
                objectWithProperties.BeginInit();
                // The name "background" is what the :spacer style in Build_53 matches. It is also
                // registered in the template's name scope, so the part can be looked up by that
                // name.
                objectWithProperties.Name = "background";
                var shape = objectWithProperties;
                c.AvaloniaNameScope.Register("background", (object)shape);
                // A minimum width and height of 1.0 keep the rectangle at least one unit in each
                // direction, so the line does not collapse when the control is not stretched.
                objectWithProperties.SetValue(global::Avalonia.Layout.Layoutable.MinWidthProperty, (global::System.Double)1f, global::Avalonia.Data.BindingPriority.Template);
                objectWithProperties.SetValue(global::Avalonia.Layout.Layoutable.MinHeightProperty, (global::System.Double)1f, global::Avalonia.Data.BindingPriority.Template);
                var allowedTargets = objectWithProperties;
                var processedTargets = allowedTargets;
                // Padding is bound to the rectangle's Margin, not to an inner padding. With the
                // :horizontal value "0.75,0.5", that thickness becomes empty space around the
                // drawn line.
                processedTargets.Bind(global::Avalonia.Layout.Layoutable.MarginProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty).ProvideValue());
                processedTargets.Bind(global::Avalonia.Controls.Shapes.Shape.FillProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty).ProvideValue());
                allowedTargets.EndInit();
                return objectWithProperties;
            }

            /// <summary>
            /// Returns a ControlTheme for BarSizeSelectionMenuGallery, based on the BarMenuListItem
            /// theme. Its item template comes from Build_56 and its control template from Build_57.
            /// </summary>
            public static unsafe object Build_55(IServiceProvider b)
            {
                var c = CreateContext(b);
                var o = new global::Avalonia.Styling.ControlTheme(); 
                {
                    var n = o;
                    c.PushParent(n);
                    n.TargetType = typeof(QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSizeSelectionMenuGallery);
                    var p = n;
                    var q = n;
                    var r = new QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ControlThemeExtension(QuaneniaSoftware.UI.Avalonia.Themes.ControlThemeKind.BarMenuListItem)
                    {
                    };
                    c.ProvideTargetProperty = XamlIlHelpers.ig();

                    q.BasedOn = (Avalonia.Styling.ControlTheme)r.ProvideValue(c);
                    c.ProvideTargetProperty = null;
                    var s = new global::Avalonia.Styling.Setter
                    {
                        Property=global::Avalonia.Controls.ItemsControl.ItemTemplateProperty,
                    };
                    {
                        var u = s;
                        c.PushParent(u);
                        // The DataTemplate is pushed as the parent while its content factory is
                        // attached, then popped before it becomes the setter's value. Each item
                        // gets a fresh visual from Build_56 when it is realized.
                        var v = new global::Avalonia.Markup.Xaml.Templates.DataTemplate();
                        c.PushParent(v);
                        v.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Avalonia.Controls.Control>((IntPtr)(delegate*<IServiceProvider, object>)&Build_56, c);
                        c.PopParent();
                        u.Value = v;
                        c.PopParent();
                    }
                    p.Add(s); 
                    var w = new global::Avalonia.Styling.Setter
                    {
                        Property=global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty,
                    };
                    {
                        var y = w;
                        c.PushParent(y);
                        // As with the item template, the control template holds only a deferred
                        // factory for Build_57. The gallery's visual tree is built when the
                        // template is applied to a control.
                        var z = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate();
                        c.PushParent(z);
                        z.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Avalonia.Controls.Control>((IntPtr)(delegate*<IServiceProvider, object>)&Build_57, c);
                        c.PopParent();
                        y.Value = z;
                        c.PopParent();
                    }
                    p.Add(w); 
                    c.PopParent();
                }
                return o;
            }

            /// <summary>
            /// Builds the visual for one gallery item, a Border with a one-unit margin and a
            /// one-unit outline coloured by a theme resource.
            /// </summary>
            public static object Build_56(IServiceProvider b)
            {
                var c = CreateContext(b);
                c.IntermediateRoot = new global::Avalonia.Controls.Border();
                var objectWithProperties = (global::Avalonia.Controls.Border)c.IntermediateRoot;
                objectWithProperties.BeginInit();
                var outerProperties = (global::Avalonia.Controls.Border)objectWithProperties;
                c.PushParent(outerProperties);
                // A margin of 1 on every side leaves a gap between neighbouring item borders.
                outerProperties.Margin=new global::Avalonia.Thickness(1f, 1f, 1f, 1f);
                var f = objectWithProperties;
                {
                    var g = (global::Avalonia.Controls.Border)f;
                    var e = new QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.BarMenu_ColumnDividerKey)
                    {
                    };
                    // Here the target property is given directly as Border.BorderBrushProperty. It
                    // is set before the resource is resolved and cleared immediately after.
                    c.ProvideTargetProperty = global::Avalonia.Controls.Border.BorderBrushProperty;

                    // The resolved column divider resource is passed to jz with this Border as the
                    // object.
                    global::CompiledAvaloniaXaml.XamlDynamicSetters.jz(g, e.ProvideValue(c));
                    c.ProvideTargetProperty = null;
                }
                // A border thickness of 1 on all four sides makes the divider brush visible as an
                // outline. At zero the brush set above would not show.
                outerProperties.BorderThickness=new global::Avalonia.Thickness(1f, 1f, 1f, 1f);
                c.PopParent();
                objectWithProperties.EndInit();
                return objectWithProperties;
            }
        }
    }
}
