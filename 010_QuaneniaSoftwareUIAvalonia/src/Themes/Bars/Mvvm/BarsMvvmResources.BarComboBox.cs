/*
 * Creates a BarComboBox and connects dozens of its properties to matching properties on a binding
 * source through compiled bindings, then returns it as a ready-made resource object. Build_2
 * drives the whole process: it creates the control inside a BeginInit/EndInit pair, pushes it as
 * the current parent on the XAML context, and calls Bind or CreateBinding once per property. Bind
 * attaches a binding made by CreateBinding. CreateBinding builds a one-step property path, applies
 * an explicit mode when one is given, and resolves the extension against the context. One context
 * is shared by all these calls, so its ProvideTargetProperty is set and cleared around each
 * binding.
 */
using global::System;
using global::System.ComponentModel;
using global::QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Data;
using global::Avalonia.Data.Core;
using global::Avalonia.Data.Core.Plugins;
using global::Avalonia.Markup.Xaml.MarkupExtensions;
using global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using global::Avalonia.Styling;
using global::CompiledAvaloniaXaml;

namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm {
    public partial class BarsMvvmResources : Styles {
        private partial class XamlClosure_1
        {
            /// <summary>
            /// Returns a BarComboBox whose properties follow the source object. The serviceProvider
            /// is passed to CreateContext, and the resulting context is threaded through every
            /// binding call, so each one resolves against the same parent stack.
            /// </summary>
            public static object Build_2(IServiceProvider serviceProvider)
            {
                var context = CreateContext(serviceProvider);
                // Stored as IntermediateRoot on the context before any binding is made, so
                // services queried during ProvideValue can reach the object under construction.
                context.IntermediateRoot = new BarComboBox();
                // root and comboBox refer to the same instance; root is kept as object for the
                // ISupportInitialize calls and the return value. BeginInit defers initialization
                // work until EndInit, which runs after every binding is attached.
                object root = context.IntermediateRoot;
                ((ISupportInitialize)root).BeginInit();
                var comboBox = (BarComboBox)root;
                // Makes the combo box the current parent while bindings are created. PopParent
                // near the end must mirror this push, otherwise the context's parent stack would
                // stay one level too deep.
                context.PushParent(comboBox);

                // Each Bind call binds one target property to the source property passed as
                // IPropertyInfo, in default mode unless a mode is given. A target property
                // declared on a base class such as BarMenuGalleryHostBase or ItemsControl is still
                // set on this combo box instance.
                Bind(context, comboBox, BarMenuGalleryHostBase.AboveMenuItemsProperty, XamlIlHelpers.kn());
                Bind(context, comboBox, BarMenuGalleryHostBase.AreSurroundingSeparatorsAllowedOnMenuProperty, XamlIlHelpers.kq());
                Bind(context, comboBox, BarMenuGalleryHostBase.BelowMenuItemsProperty, XamlIlHelpers.ks());
                Bind(context, comboBox, BarMenuGalleryHostBase.CanCategorizeOnMenuProperty, XamlIlHelpers.kv());
                Bind(context, comboBox, BarGalleryBase.CanCloneToRibbonQuickAccessToolBarProperty, XamlIlHelpers.ky());
                Bind(context, comboBox, BarMenuGalleryHostBase.CanFilterOnMenuProperty, XamlIlHelpers.lb());
                Bind(context, comboBox, BarMenuGalleryHostBase.CategoryHeaderTemplateProperty, XamlIlHelpers.le());
                Bind(context, comboBox, BarGalleryBase.CommandProperty, XamlIlHelpers.lh());
                Bind(context, comboBox, BarMenuGalleryHostBase.HasCategoryHeadersOnMenuProperty, XamlIlHelpers.lk());
                // Here the CompiledBinding is not attached with Bind. It is assigned as the
                // property value, so InlineIconMemberBinding holds the binding object itself
                // rather than a bound value.
                comboBox.InlineIconMemberBinding = CreateBinding(context, BarComboBox.InlineIconMemberBindingProperty, XamlIlHelpers.ln());
                Bind(context, comboBox, BarMenuGalleryHostBase.InvocationFocusBehaviorProperty, XamlIlHelpers.lq());
                Bind(context, comboBox, BarComboBox.IsEditableProperty, XamlIlHelpers.lt());
                Bind(context, comboBox, BarComboBox.IsPreviewEnabledWhenPopupClosedProperty, XamlIlHelpers.lw());
                Bind(context, comboBox, BarComboBox.IsReadOnlyProperty, XamlIlHelpers.lz());
                Bind(context, comboBox, BarGalleryBase.IsSelectionSupportedProperty, XamlIlHelpers.mc());
                Bind(context, comboBox, BarComboBox.IsStarSizingAllowedProperty, XamlIlHelpers.mf());
                Bind(context, comboBox, BarComboBox.IsTextCompletionEnabledProperty, XamlIlHelpers.mi());
                Bind(context, comboBox, BarComboBox.IsTextSearchCaseSensitiveProperty, XamlIlHelpers.ml());
                Bind(context, comboBox, SelectingItemsControl.IsTextSearchEnabledProperty, XamlIlHelpers.mo());
                Bind(context, comboBox, BarComboBox.IsUnmatchedTextAllowedProperty, XamlIlHelpers.mr());
                Bind(context, comboBox, Visual.IsVisibleProperty, XamlIlHelpers.mu());
                Bind(context, comboBox, ItemsControl.ItemContainerThemeProperty, XamlIlHelpers.mx());
                Bind(context, comboBox, BarGalleryBase.ItemSpacingProperty, XamlIlHelpers.na());
                Bind(context, comboBox, ItemsControl.ItemsSourceProperty, XamlIlHelpers.nd());
                Bind(context, comboBox, ItemsControl.ItemTemplateProperty, XamlIlHelpers.ng());
                Bind(context, comboBox, BarMenuGalleryHostBase.ItemTemplateSelectorProperty, XamlIlHelpers.nj());
                Bind(context, comboBox, BarGalleryBase.KeyProperty, XamlIlHelpers.nm());
                Bind(context, comboBox, BarComboBox.KeyTipTextProperty, XamlIlHelpers.np());
                Bind(context, comboBox, BarGalleryBase.LabelProperty, XamlIlHelpers.ns());
                Bind(context, comboBox, BarGalleryBase.LargeIconProperty, XamlIlHelpers.nv());
                Bind(context, comboBox, BarMenuGalleryHostBase.MaxMenuColumnCountProperty, XamlIlHelpers.nz());
                Bind(context, comboBox, BarMenuGalleryHostBase.MaxMenuGalleryHeightProperty, XamlIlHelpers.oc());
                Bind(context, comboBox, BarComboBox.MaxPopupHeightProperty, XamlIlHelpers.of());
                Bind(context, comboBox, BarGalleryBase.MediumIconProperty, XamlIlHelpers.oi());
                Bind(context, comboBox, BarMenuGalleryHostBase.MenuResizeModeProperty, XamlIlHelpers.ol());
                Bind(context, comboBox, BarGalleryBase.MinItemHeightProperty, XamlIlHelpers.op());
                Bind(context, comboBox, BarGalleryBase.MinItemWidthProperty, XamlIlHelpers.ot());
                Bind(context, comboBox, BarMenuGalleryHostBase.MinMenuColumnCountProperty, XamlIlHelpers.ow());
                Bind(context, comboBox, BarComboBox.PlaceholderTextProperty, XamlIlHelpers.oz());
                Bind(context, comboBox, BarMenuGalleryHostBase.PopupClosedCommandProperty, XamlIlHelpers.pc());
                Bind(context, comboBox, BarMenuGalleryHostBase.PopupOpeningCommandProperty, XamlIlHelpers.pf());
                Bind(context, comboBox, BarComboBox.RequestedWidthProperty, XamlIlHelpers.pi());
                // TwoWay, so a selection made in the control is written back to the source
                // property, not only read from it.
                Bind(context, comboBox, SelectingItemsControl.SelectedItemProperty, XamlIlHelpers.pl(), BindingMode.TwoWay);
                Bind(context, comboBox, BarGalleryBase.SmallIconProperty, XamlIlHelpers.po());
                Bind(context, comboBox, Control.TagProperty, XamlIlHelpers.pr());
                // TwoWay like SelectedItem, so text entered in the box flows back to the source.
                Bind(context, comboBox, BarComboBox.TextProperty, XamlIlHelpers.pu(), BindingMode.TwoWay);
                // Same pattern as InlineIconMemberBinding: the binding object itself is the value
                // stored in TextMemberBinding.
                comboBox.TextMemberBinding = CreateBinding(context, BarComboBox.TextMemberBindingProperty, XamlIlHelpers.px());
                Bind(context, comboBox, BarGalleryBase.TitleProperty, XamlIlHelpers.qa());
                Bind(context, comboBox, BarComboBox.ToolBarItemCollapseBehaviorProperty, XamlIlHelpers.qd());
                Bind(context, comboBox, BarComboBox.ToolBarItemVariantBehaviorProperty, XamlIlHelpers.qg());
                Bind(context, comboBox, ToolTip.TipProperty, XamlIlHelpers.qk());
                Bind(context, comboBox, BarComboBox.UnmatchedTextCommandProperty, XamlIlHelpers.qn());
                Bind(context, comboBox, BarGalleryBase.UseAccentedItemBorderProperty, XamlIlHelpers.qq());
                Bind(context, comboBox, BarMenuGalleryHostBase.UseMenuItemIndentProperty, XamlIlHelpers.qt());

                // Pops the parent pushed before the bindings. EndInit follows, so the combo box
                // finishes initialization with all its bindings already in place.
                context.PopParent();
                ((ISupportInitialize)root).EndInit();
                // Returns the same instance created at the start, typed as object.
                return root;
            }

            /// <summary>
            /// Creates a binding for targetProperty and attaches it to target at once. With the
            /// default mode, the choice of mode is left to the binding extension.
            /// </summary>
            private static void Bind(XamlIlContext.Context<BarsMvvmResources> context, AvaloniaObject target, AvaloniaProperty targetProperty, IPropertyInfo sourceProperty, BindingMode mode = BindingMode.Default)
            {
                // CreateBinding returns a CompiledBinding, which is cast to BindingBase for
                // AvaloniaObject.Bind.
                var binding = CreateBinding(context, targetProperty, sourceProperty, mode);
                target.Bind(targetProperty, (BindingBase)binding);
            }

            /// <summary>
            /// Builds a compiled binding whose path is a single property step on the source. The
            /// mode is applied only when it differs from Default, and the context's target property
            /// is set only for the ProvideValue call.
            /// </summary>
            private static CompiledBinding CreateBinding(XamlIlContext.Context<BarsMvvmResources> context, AvaloniaProperty targetProperty, IPropertyInfo sourceProperty, BindingMode mode = BindingMode.Default)
            {
                // The path reads the property through an accessor from CreateInpcPropertyAccessor,
                // which receives the source as a WeakReference<object>, so changes raised through
                // INotifyPropertyChanged on the source reach the target.
                var extension = new CompiledBindingExtension(new CompiledBindingPathBuilder().Property(sourceProperty, new Func<WeakReference<object>, IPropertyInfo, IPropertyAccessor>(PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)).Build());
                // For example, SelectedItem passes TwoWay and gets it set here, while most calls
                // pass Default and leave the extension's own mode unchanged.
                if (mode != BindingMode.Default)
                    extension.Mode = mode;
                // ProvideValue reads the target property from the context, so it must be set
                // first. Clearing it afterwards keeps a stale property from leaking into the next
                // binding built on the same shared context.
                context.ProvideTargetProperty = targetProperty;
                var binding = extension.ProvideValue((IServiceProvider)context);
                context.ProvideTargetProperty = null;
                return binding;
            }
        }
    }
}
