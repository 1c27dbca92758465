/*
 * Fills a caller-supplied Styles object with a new resource dictionary of 77 lazily built entries
 * for the ribbon, menu, toolbar, gallery and bar controls, then hands that dictionary to the
 * styles. One XamlIlContext is shared by every step: kz sets its roots, pushes the styles and the
 * dictionary as parents, and registers each entry with AddDeferred. Entries are keyed either by a
 * control type or by whatever key object ControlThemeKeyExtension produces for a ControlThemeKind.
 * Each entry's value is built by a static XamlClosure_1 builder reached through a function
 * pointer, and that builder runs later, when the dictionary resolves the key, using this same
 * context. After registration the parents are popped in reverse order, the dictionary is assigned
 * to styles.Resources, and the context's name scope is attached where possible and then completed.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Styling;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Themes;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;

namespace CompiledAvaloniaXaml
{
  [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
  public partial class dw
  {
    /// <summary>
    /// kz reports nothing through a return value; all of its effect is the mutation of styles and
    /// of the context it builds. The unsafe modifier is required because every registration below
    /// takes the address of a static builder method with the &amp; operator to form a delegate*
    /// function pointer, which C# only allows in an unsafe context.
    /// </summary>
    public static unsafe void kz(global::System.IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
    {
      // A single context is created and passed to all 77 factories, so whatever state is left on
      // it (roots, parent stack, ProvideTargetProperty, name scope) is the state each deferred
      // builder inherits when it eventually runs. The caller's serviceProvider is handed in as the
      // provider this context builds on, the middle argument is a one-element object array, and
      // the last argument sets the base URI the context reports.
      XamlIlContext.Context<global::Avalonia.Styling.Styles> context = new XamlIlContext.Context<global::Avalonia.Styling.Styles>(serviceProvider, new object[] {
        ea.Singleton
      }, "avares://QuaneniaSoftware.Avalonia.Bars/Themes/Common.axaml");
      // Root and intermediate root both point at styles, not at the dictionary, so a markup
      // extension or deferred builder that asks this context for its root object receives the
      // Styles instance being filled.
      context.RootObject = styles;
      context.IntermediateRoot = styles;
      // Parent order matters: styles is pushed first and the dictionary second, so while keys are
      // computed below the dictionary is the innermost parent and styles sits just outside it. The
      // two PopParent calls near the end unwind these in reverse, and removing either push without
      // its matching pop would leave the stack unbalanced for the builders that share this
      // context.
      context.PushParent(styles);
      // A fresh dictionary is built rather than filling whatever styles.Resources currently holds;
      // it only becomes visible on styles once it has been fully populated, at the assignment
      // after the first PopParent.
      ResourceDictionary resources = new global::Avalonia.Controls.ResourceDictionary();
      context.PushParent(resources);
      // The reserve matches the number of AddDeferred calls that follow: 59 keyed by typeof and 18
      // keyed through ControlThemeKeyExtension, 77 in all. For a new dictionary Count is 0, so
      // capacity for 77 is requested up front. Adding or removing an entry without changing this
      // number only affects preallocation, not correctness.
      resources.EnsureCapacity(resources.Count + 77);
      // Type-keyed pattern used by 59 entries: the key is the control's Type, and Avalonia
      // resolves a control's default theme by looking up a resource under its style key type.
      // DeferredTransformationFactoryV3 wraps the builder pointer and the shared context into a
      // factory, and AddDeferred stores that factory without invoking it, so building the value is
      // postponed until the key is first resolved.
      resources.AddDeferred(typeof(BarComboBoxDropDownButton), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_1, context));
      resources.AddDeferred(typeof(BarMenuControlWrapper), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_3, context));
      resources.AddDeferred(typeof(BarMenuGalleryFilterButton), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_5, context));
      // Extension-keyed pattern used by 18 entries: an extension is created for a
      // ControlThemeKind, ProvideTargetProperty is set, ProvideValue is called with the context as
      // its service provider, the property is cleared, and the resulting object becomes the
      // dictionary key.
      ControlThemeKeyExtension menuComboBoxItemExtension = new ControlThemeKeyExtension(ControlThemeKind.MenuComboBoxItem);
      // Setting ProvideTargetProperty to "Content" before ProvideValue means the extension sees a
      // target property name when it queries the context, as if it were being evaluated for a
      // property named Content.
      context.ProvideTargetProperty = "Content";
      // The key is whatever object the extension returns; kz does not inspect it, so two kinds
      // only end up as distinct entries if the extension yields distinct keys for them.
      object menuComboBoxItemKey = menuComboBoxItemExtension.ProvideValue(context);
      // Clearing the property right after ProvideValue keeps "Content" from lingering on the
      // shared context. Without this reset, anything that reads the target property later,
      // including the deferred builders registered with this same context, would still see it.
      context.ProvideTargetProperty = null;
      // The computed key is used exactly like a Type key: the entry is registered deferred against
      // the same shared context, with the builder chosen by function pointer.
      resources.AddDeferred(menuComboBoxItemKey, XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_7, context));
      // Builder numbers are not contiguous across entries, and each entry names exactly the
      // builder that produces its value. Changing a pointer here changes what that key resolves
      // to, without any check that the built object matches the key.
      resources.AddDeferred(typeof(ExternalHeaderPresenter), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_9, context));
      resources.AddDeferred(typeof(RibbonBackstageCloseButton), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_11, context));
      resources.AddDeferred(typeof(RibbonBackstageOverlayHost), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_13, context));
      resources.AddDeferred(typeof(RibbonContextualTabGroupItemsControl), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_15, context));
      resources.AddDeferred(typeof(RibbonGalleryCollapsedButton), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_18, context));
      resources.AddDeferred(typeof(RibbonGalleryMoreButton), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_19, context));
      resources.AddDeferred(typeof(RibbonGalleryScrollDownButton), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_20, context));
      resources.AddDeferred(typeof(RibbonGalleryScrollUpButton), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_22, context));
      resources.AddDeferred(typeof(RibbonGroupCollapsedButton), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_24, context));
      resources.AddDeferred(typeof(RibbonGroupOverflowButton), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_26, context));
      resources.AddDeferred(typeof(RibbonOptionsButton), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_28, context));
      resources.AddDeferred(typeof(RibbonQuickAccessToolBarCustomizeButton), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_29, context));
      resources.AddDeferred(typeof(RibbonQuickAccessToolBarOverflowButton), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_31, context));
      resources.AddDeferred(typeof(RibbonTabHeader), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_33, context));
      resources.AddDeferred(typeof(RibbonTabHeaderItemsControl), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_37, context));
      resources.AddDeferred(typeof(RibbonTabItemOverflowButton), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_40, context));
      resources.AddDeferred(typeof(StandaloneToolBarOverflowButton), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_42, context));
      resources.AddDeferred(typeof(TwoLineLabel), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_44, context));
      resources.AddDeferred(typeof(BarCheckBox), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_46, context));
      resources.AddDeferred(typeof(BarMainMenu), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_49, context));
      resources.AddDeferred(typeof(BarMenuHeading), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_50, context));
      resources.AddDeferred(typeof(BarMenuSeparator), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_52, context));
      resources.AddDeferred(typeof(BarSeparator), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_53, context));
      resources.AddDeferred(typeof(BarSizeSelectionMenuGallery), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_55, context));
      resources.AddDeferred(typeof(BarSplitMenuItem), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_58, context));
      resources.AddDeferred(typeof(BarTextBox), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_67, context));
      // Insertion position has no effect on lookup, which is by key. The type-keyed and
      // extension-keyed entries can therefore be interleaved, as they are further down, without
      // changing which builder answers a given key.
      resources.AddDeferred(typeof(KeyTip), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_68, context));
      resources.AddDeferred(typeof(RecentDocumentControl), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_70, context));
      resources.AddDeferred(typeof(Ribbon), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_75, context));
      resources.AddDeferred(typeof(RibbonApplicationButton), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_78, context));
      resources.AddDeferred(typeof(RibbonBackstage), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_82, context));
      resources.AddDeferred(typeof(RibbonBackstageHeaderButton), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_85, context));
      resources.AddDeferred(typeof(RibbonBackstageHeaderSeparator), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_87, context));
      resources.AddDeferred(typeof(RibbonBackstageTabItem), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_89, context));
      resources.AddDeferred(typeof(RibbonContextualTabGroup), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_91, context));
      resources.AddDeferred(typeof(RibbonControlGroup), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_92, context));
      resources.AddDeferred(typeof(RibbonFooterControl), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_95, context));
      resources.AddDeferred(typeof(RibbonGallery), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_97, context));
      resources.AddDeferred(typeof(RibbonGroup), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_102, context));
      resources.AddDeferred(typeof(RibbonGroupLauncherButton), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_105, context));
      resources.AddDeferred(typeof(RibbonMultiRowControlGroup), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_107, context));
      resources.AddDeferred(typeof(RibbonQuickAccessToolBar), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_110, context));
      resources.AddDeferred(typeof(RibbonTabItem), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_113, context));
      resources.AddDeferred(typeof(RibbonTabRowToolBar), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_116, context));
      resources.AddDeferred(typeof(ScreenTip), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_119, context));
      resources.AddDeferred(typeof(StandaloneToolBar), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_121, context));
      resources.AddDeferred(typeof(TaskTabControl), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_124, context));
      resources.AddDeferred(typeof(TaskTabItem), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_127, context));
      // From here on, extension-keyed entries are mixed with type-keyed ones. Each extension-keyed
      // block repeats the same four steps on a new extension instance, so only the
      // ControlThemeKind and the builder pointer differ between blocks.
      ControlThemeKeyExtension buttonExtension = new ControlThemeKeyExtension(ControlThemeKind.Button);
      context.ProvideTargetProperty = "Content";
      object buttonKey = buttonExtension.ProvideValue(context);
      context.ProvideTargetProperty = null;
      // The Button kind's key is registered with its own builder, separate from the
      // typeof(BarButton) entry registered right after it.
      resources.AddDeferred(buttonKey, XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_129, context));
      ControlThemeKeyExtension comboBoxExtension = new ControlThemeKeyExtension(ControlThemeKind.ComboBox);
      context.ProvideTargetProperty = "Content";
      object comboBoxKey = comboBoxExtension.ProvideValue(context);
      context.ProvideTargetProperty = null;
      resources.AddDeferred(comboBoxKey, XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_131, context));
      resources.AddDeferred(typeof(BarButton), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_132, context));
      ControlThemeKeyExtension checkBoxExtension = new ControlThemeKeyExtension(ControlThemeKind.CheckBox);
      context.ProvideTargetProperty = "Content";
      object checkBoxKey = checkBoxExtension.ProvideValue(context);
      context.ProvideTargetProperty = null;
      resources.AddDeferred(checkBoxKey, XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_133, context));
      ControlThemeKeyExtension radioButtonExtension = new ControlThemeKeyExtension(ControlThemeKind.RadioButton);
      context.ProvideTargetProperty = "Content";
      object radioButtonKey = radioButtonExtension.ProvideValue(context);
      context.ProvideTargetProperty = null;
      resources.AddDeferred(radioButtonKey, XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_134, context));
      ControlThemeKeyExtension toggleButtonExtension = new ControlThemeKeyExtension(ControlThemeKind.ToggleButton);
      context.ProvideTargetProperty = "Content";
      object toggleButtonKey = toggleButtonExtension.ProvideValue(context);
      context.ProvideTargetProperty = null;
      resources.AddDeferred(toggleButtonKey, XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_138, context));
      // A type-keyed entry between two extension-keyed blocks; its registration does not touch
      // ProvideTargetProperty, which is already null from the preceding reset.
      resources.AddDeferred(typeof(BarComboBox), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_139, context));
      ControlThemeKeyExtension galleryExtension = new ControlThemeKeyExtension(ControlThemeKind.Gallery);
      context.ProvideTargetProperty = "Content";
      object galleryKey = galleryExtension.ProvideValue(context);
      context.ProvideTargetProperty = null;
      resources.AddDeferred(galleryKey, XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_140, context));
      resources.AddDeferred(typeof(BarGalleryItem), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_142, context));
      ControlThemeKeyExtension galleryItemExtension = new ControlThemeKeyExtension(ControlThemeKind.GalleryItem);
      context.ProvideTargetProperty = "Content";
      object galleryItemKey = galleryItemExtension.ProvideValue(context);
      context.ProvideTargetProperty = null;
      // The GalleryItem kind gets its own key and builder, independent of the Gallery kind above
      // and of the typeof(BarGalleryItem) entry.
      resources.AddDeferred(galleryItemKey, XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_143, context));
      resources.AddDeferred(typeof(BarMenuGallery), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_148, context));
      resources.AddDeferred(typeof(BarMenuItem), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_149, context));
      ControlThemeKeyExtension mainMenuComboBoxItemExtension = new ControlThemeKeyExtension(ControlThemeKind.MainMenuComboBoxItem);
      context.ProvideTargetProperty = "Content";
      object mainMenuComboBoxItemKey = mainMenuComboBoxItemExtension.ProvideValue(context);
      context.ProvideTargetProperty = null;
      resources.AddDeferred(mainMenuComboBoxItemKey, XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_152, context));
      ControlThemeKeyExtension recentDocumentControlExtension = new ControlThemeKeyExtension(ControlThemeKind.RecentDocumentControl);
      context.ProvideTargetProperty = "Content";
      object recentDocumentControlKey = recentDocumentControlExtension.ProvideValue(context);
      context.ProvideTargetProperty = null;
      resources.AddDeferred(recentDocumentControlKey, XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_153, context));
      resources.AddDeferred(typeof(BarPopupButton), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_155, context));
      ControlThemeKeyExtension backstageHeaderButtonExtension = new ControlThemeKeyExtension(ControlThemeKind.RibbonBackstageHeaderButton);
      context.ProvideTargetProperty = "Content";
      object backstageHeaderButtonKey = backstageHeaderButtonExtension.ProvideValue(context);
      context.ProvideTargetProperty = null;
      resources.AddDeferred(backstageHeaderButtonKey, XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_156, context));
      ControlThemeKeyExtension backstageTabItemExtension = new ControlThemeKeyExtension(ControlThemeKind.RibbonBackstageTabItem);
      context.ProvideTargetProperty = "Content";
      object backstageTabItemKey = backstageTabItemExtension.ProvideValue(context);
      context.ProvideTargetProperty = null;
      resources.AddDeferred(backstageTabItemKey, XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_157, context));
      ControlThemeKeyExtension ribbonControlGroupExtension = new ControlThemeKeyExtension(ControlThemeKind.RibbonControlGroup);
      context.ProvideTargetProperty = "Content";
      object ribbonControlGroupKey = ribbonControlGroupExtension.ProvideValue(context);
      context.ProvideTargetProperty = null;
      resources.AddDeferred(ribbonControlGroupKey, XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_167, context));
      resources.AddDeferred(typeof(BarSplitButton), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_168, context));
      // RibbonGallery appears twice: once as typeof(RibbonGallery) with one builder and once
      // through its ControlThemeKind with another. They remain two entries only if the extension's
      // key differs from the Type.
      ControlThemeKeyExtension ribbonGalleryExtension = new ControlThemeKeyExtension(ControlThemeKind.RibbonGallery);
      context.ProvideTargetProperty = "Content";
      object ribbonGalleryKey = ribbonGalleryExtension.ProvideValue(context);
      context.ProvideTargetProperty = null;
      resources.AddDeferred(ribbonGalleryKey, XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_169, context));
      ControlThemeKeyExtension toolBarGroupExtension = new ControlThemeKeyExtension(ControlThemeKind.StandaloneToolBarGroup);
      context.ProvideTargetProperty = "Content";
      object toolBarGroupKey = toolBarGroupExtension.ProvideValue(context);
      context.ProvideTargetProperty = null;
      resources.AddDeferred(toolBarGroupKey, XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_170, context));
      ControlThemeKeyExtension toolBarGroupCollectionExtension = new ControlThemeKeyExtension(ControlThemeKind.StandaloneToolBarGroupCollection);
      context.ProvideTargetProperty = "Content";
      object toolBarGroupCollectionKey = toolBarGroupCollectionExtension.ProvideValue(context);
      context.ProvideTargetProperty = null;
      resources.AddDeferred(toolBarGroupCollectionKey, XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_173, context));
      // StandaloneToolBarGroupCollection2 is a separate ControlThemeKind value with its own
      // extension call and its own builder, distinct from the StandaloneToolBarGroupCollection
      // block just above.
      ControlThemeKeyExtension toolBarGroupCollection2Extension = new ControlThemeKeyExtension(ControlThemeKind.StandaloneToolBarGroupCollection2);
      context.ProvideTargetProperty = "Content";
      object toolBarGroupCollection2Key = toolBarGroupCollection2Extension.ProvideValue(context);
      context.ProvideTargetProperty = null;
      resources.AddDeferred(toolBarGroupCollection2Key, XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_175, context));
      ControlThemeKeyExtension taskTabItemExtension = new ControlThemeKeyExtension(ControlThemeKind.TaskTabItem);
      context.ProvideTargetProperty = "Content";
      object taskTabItemKey = taskTabItemExtension.ProvideValue(context);
      context.ProvideTargetProperty = null;
      resources.AddDeferred(taskTabItemKey, XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_178, context));
      // This is the last of the 77 registrations, bringing the count to the capacity reserved
      // earlier.
      resources.AddDeferred(typeof(RibbonWindow), XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&XamlClosure_1.Build_180, context));
      // The first pop removes the dictionary pushed second, so after this the innermost parent on
      // the context is styles again.
      context.PopParent();
      // The fully populated dictionary replaces the object previously held by styles.Resources, so
      // entries held only by that earlier dictionary are no longer reachable through this
      // property.
      styles.Resources = resources;
      // The second pop removes styles, returning the parent stack to the state it had before kz
      // pushed anything.
      context.PopParent();
      StyledElement element;
      // The name scope is attached only when the root passed in is a StyledElement; for any other
      // root this step is skipped, and the context's name scope remains reachable only through the
      // context.
      if((element = (object)styles as StyledElement) != null)
        global::Avalonia.Controls.NameScope.SetNameScope(element, context.AvaloniaNameScope);
      // Complete is called unconditionally, whether or not the name scope was attached above, and
      // marks the context's name scope as finished. The deferred builders share this context and
      // run later, so they see an already completed scope.
      context.AvaloniaNameScope.Complete();
    }
  }
}
