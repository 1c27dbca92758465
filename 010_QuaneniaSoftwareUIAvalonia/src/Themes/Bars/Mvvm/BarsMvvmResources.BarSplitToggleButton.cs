/*
 * Builds one BarSplitToggleButton and binds 22 of its properties to properties of its data
 * context, then returns the button as an object. Build_91 gets a context from CreateContext and
 * makes the new button both the context's intermediate root and its current parent while the
 * bindings are made. Every binding follows the same steps: choose a target property, build a
 * one-step property path that is read through an INotifyPropertyChanged accessor, put the target
 * into ProvideTargetProperty, let the extension produce a value, apply it, then clear
 * ProvideTargetProperty. Sixteen values are applied with Bind and six go through
 * XamlDynamicSetters helpers. IsChecked is the only binding set to TwoWay, and the whole sequence
 * sits between BeginInit and EndInit.
 */
namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm;

public partial class BarsMvvmResources : global::Avalonia.Styling.Styles
{
    private partial class XamlClosure_1 { public static object Build_91(System.IServiceProvider serviceProvider) {
    // The context comes from CreateContext with the caller's service provider. It holds the
    // intermediate root, the parent stack and the ProvideTargetProperty slot that every later step
    // reads or writes, so it has to exist before the button is created or bound.
    CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> xamlIlContextContext = CreateContext(serviceProvider);
    // The new button becomes IntermediateRoot before any binding is built. Markup extensions
    // resolved through this context while the button is being filled can then reach the object
    // under construction and not an earlier root.
    xamlIlContextContext.IntermediateRoot = new QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitToggleButton();
    // This object-typed reference is the one the method returns at the end. The BeginInit call
    // that follows opens the ISupportInitialize batch that EndInit closes after all 22 bindings,
    // so every binding is attached while the button is still marked as initializing.
    object xamlIlComponentComponent1 = xamlIlContextContext.IntermediateRoot;
    ((System.ComponentModel.ISupportInitialize)xamlIlComponentComponent1).BeginInit();
    

    // The cast only gives the binding calls a typed reference. It cannot fail, because the object
    // was just created as a BarSplitToggleButton and nothing has replaced it.
    QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitToggleButton xamlIlTopDown0_0 = (QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitToggleButton)xamlIlComponentComponent1;
// Pushing the button makes it the current parent for every ProvideValue call that follows.
// PopParent after the last binding undoes this push, which keeps the context's parent stack
// balanced for anything else that uses the same context.
xamlIlContextContext.PushParent(xamlIlTopDown0_0);
    // EndInit is called through this reference. It points to the same button as the returned
    // reference, so BeginInit and EndInit always pair up on one instance.
    object xamlIlComponentComponent0 = xamlIlComponentComponent1;
    QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitToggleButton xamlIlTopDown0_2 = xamlIlTopDown0_0;
    // Each block takes its own setter-target local, but all of them are the same button. The
    // blocks run in alphabetical order of the target property names, from
    // CanCloneToRibbonQuickAccessToolBar to ToolTip.Tip, so their order only decides the order in
    // which bindings are attached.
    QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitToggleButton xamlIlSetterTarget0_0 = xamlIlTopDown0_0;
    // The first target is a bool styled property declared on BarPopupButton. It is held in a local
    // and handed to Bind below, while ProvideTargetProperty receives the same static field.
    global::Avalonia.StyledProperty<bool> xamlIlStyledPropertySetOnlyBindingTargetProperty0_0 = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarPopupButton.CanCloneToRibbonQuickAccessToolBarProperty;
    // The path has a single step. Property receives the property info from alk and a factory, and
    // CreateInpcPropertyAccessor reads that property and follows its INotifyPropertyChanged
    // notifications, so the bound value updates when the source raises PropertyChanged for it. No
    // source is named, so the path starts at the button's data context.
    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension xamlIlCompiledBindingExtensionBuilder0_0 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.alk(), static (reference, info) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(reference, info)).Build());
    // ProvideTargetProperty has to be set before ProvideValue so the extension can see which
    // property it is being applied to. Setting it after the call would leave the extension without
    // that information.
    xamlIlContextContext.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarPopupButton.CanCloneToRibbonQuickAccessToolBarProperty;
    // ProvideValue returns the binding and Bind attaches it to the button. No Mode is set in this
    // block, so the property's own default binding mode applies.
    xamlIlSetterTarget0_0.Bind(xamlIlStyledPropertySetOnlyBindingTargetProperty0_0, xamlIlCompiledBindingExtensionBuilder0_0.ProvideValue(xamlIlContextContext));
    // The slot is cleared after every binding so that a later ProvideValue call, here or elsewhere
    // on this context, cannot pick up this block's target by mistake.
    xamlIlContextContext.ProvideTargetProperty = null;

    QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitToggleButton xamlIlSetterTarget0_1 = xamlIlTopDown0_0;
    // Command is an ICommand styled property declared on BarPopupButtonBase. It is bound before
    // CommandParameter, and both read from the same data context.
    global::Avalonia.StyledProperty<System.Windows.Input.ICommand> xamlIlStyledPropertySetOnlyBindingTargetProperty0_1 = QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.CommandProperty;
    // This path has the same shape as the first one. Only the property info changes, here taken
    // from aln, and the accessor factory is identical in every block of this method.
    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension xamlIlCompiledBindingExtensionBuilder0_1 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.aln(), static (reference, info) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(reference, info)).Build());
    xamlIlContextContext.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.CommandProperty;
    xamlIlSetterTarget0_1.Bind(xamlIlStyledPropertySetOnlyBindingTargetProperty0_1, xamlIlCompiledBindingExtensionBuilder0_1.ProvideValue(xamlIlContextContext));
    xamlIlContextContext.ProvideTargetProperty = null;

    // CommandParameter has no typed property local. Its value goes to XamlDynamicSetters.ard
    // instead of Bind, so any change to how it is applied belongs to that helper and not to this
    // block.
    QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitToggleButton xamlIlSetterTarget0_2 = xamlIlTopDown0_0;
    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension xamlIlCompiledBindingExtensionBuilder0_2 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.alq(), static (reference, info) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(reference, info)).Build());
    // The cast presents CommandParameterProperty to the extension as StyledProperty<object>.
    // LargeIcon, MediumIcon, SmallIcon and Tag follow the same cast-then-helper pattern further
    // down.
    xamlIlContextContext.ProvideTargetProperty = (global::Avalonia.StyledProperty<object>)QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.CommandParameterProperty;
    CompiledAvaloniaXaml.XamlDynamicSetters.ard(xamlIlSetterTarget0_2, xamlIlCompiledBindingExtensionBuilder0_2.ProvideValue(xamlIlContextContext));
    xamlIlContextContext.ProvideTargetProperty = null;

    QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitToggleButton xamlIlSetterTarget0_3 = xamlIlTopDown0_0;
    // InputGesture is a KeyGesture-typed styled property on BarPopupButton. It goes through Bind
    // with no explicit Mode, like most targets here.
    global::Avalonia.StyledProperty<global::Avalonia.Input.KeyGesture> xamlIlStyledPropertySetOnlyBindingTargetProperty0_2 = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarPopupButton.InputGestureProperty;
    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension xamlIlCompiledBindingExtensionBuilder0_3 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.anv(), static (reference, info) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(reference, info)).Build());
    xamlIlContextContext.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarPopupButton.InputGestureProperty;
    xamlIlSetterTarget0_3.Bind(xamlIlStyledPropertySetOnlyBindingTargetProperty0_2, xamlIlCompiledBindingExtensionBuilder0_3.ProvideValue(xamlIlContextContext));
    xamlIlContextContext.ProvideTargetProperty = null;

    QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitToggleButton xamlIlSetterTarget0_4 = xamlIlTopDown0_0;
    // InvocationFocusBehaviorProperty is declared on BarPopupButton and typed
    // InvocationFocusBehavior. It is applied through Bind like the blocks before it.
    global::Avalonia.StyledProperty<QuaneniaSoftware.UI.Avalonia.Controls.Bars.InvocationFocusBehavior> xamlIlStyledPropertySetOnlyBindingTargetProperty0_3 = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarPopupButton.InvocationFocusBehaviorProperty;
    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension xamlIlCompiledBindingExtensionBuilder0_4 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.alt(), static (reference, info) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(reference, info)).Build());
    xamlIlContextContext.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarPopupButton.InvocationFocusBehaviorProperty;
    xamlIlSetterTarget0_4.Bind(xamlIlStyledPropertySetOnlyBindingTargetProperty0_3, xamlIlCompiledBindingExtensionBuilder0_4.ProvideValue(xamlIlContextContext));
    xamlIlContextContext.ProvideTargetProperty = null;

    QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitToggleButton xamlIlSetterTarget0_5 = xamlIlTopDown0_0;
    // IsCheckedProperty is a bool styled property, and it is the only target in this method that
    // is declared on BarSplitToggleButton itself.
    global::Avalonia.StyledProperty<bool> xamlIlDirectPropertyTargetProperty0_0 = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitToggleButton.IsCheckedProperty;
    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension xamlIlCompiledBindingExtensionBuilder0_5 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.aoe(), static (reference, info) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(reference, info)).Build());
    // TwoWay is the only explicit mode in this method. When the button's IsChecked changes from
    // false to true, true is written back to the source property. When the source raises
    // PropertyChanged with false, the button reads false. Without this line the property's default
    // mode would apply, and unless that default is also TwoWay, changes on the button would no
    // longer reach the source.
    xamlIlCompiledBindingExtensionBuilder0_5.Mode = global::Avalonia.Data.BindingMode.TwoWay;
    xamlIlContextContext.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitToggleButton.IsCheckedProperty;
    xamlIlSetterTarget0_5.Bind(xamlIlDirectPropertyTargetProperty0_0, xamlIlCompiledBindingExtensionBuilder0_5.ProvideValue(xamlIlContextContext));
    xamlIlContextContext.ProvideTargetProperty = null;

    QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitToggleButton xamlIlSetterTarget0_6 = xamlIlTopDown0_0;
    // IsInputGestureTextVisible is another bool on BarPopupButton and uses the default mode. It is
    // separate from the InputGesture binding, so the gesture value and its visibility come from
    // two source properties.
    global::Avalonia.StyledProperty<bool> xamlIlStyledPropertySetOnlyBindingTargetProperty0_4 = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarPopupButton.IsInputGestureTextVisibleProperty;
    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension xamlIlCompiledBindingExtensionBuilder0_6 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.any(), static (reference, info) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(reference, info)).Build());
    xamlIlContextContext.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarPopupButton.IsInputGestureTextVisibleProperty;
    xamlIlSetterTarget0_6.Bind(xamlIlStyledPropertySetOnlyBindingTargetProperty0_4, xamlIlCompiledBindingExtensionBuilder0_6.ProvideValue(xamlIlContextContext));
    xamlIlContextContext.ProvideTargetProperty = null;

    QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitToggleButton xamlIlSetterTarget0_7 = xamlIlTopDown0_0;
    // IsVisibleProperty comes from Avalonia's Visual. When the source property reads false, the
    // button is hidden and takes no layout space, and it shows again once the source reads true.
    global::Avalonia.StyledProperty<bool> xamlIlStyledPropertySetOnlyBindingTargetProperty0_5 = global::Avalonia.Visual.IsVisibleProperty;
    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension xamlIlCompiledBindingExtensionBuilder0_7 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.alw(), static (reference, info) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(reference, info)).Build());
    xamlIlContextContext.ProvideTargetProperty = global::Avalonia.Visual.IsVisibleProperty;
    xamlIlSetterTarget0_7.Bind(xamlIlStyledPropertySetOnlyBindingTargetProperty0_5, xamlIlCompiledBindingExtensionBuilder0_7.ProvideValue(xamlIlContextContext));
    xamlIlContextContext.ProvideTargetProperty = null;

    QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitToggleButton xamlIlSetterTarget0_8 = xamlIlTopDown0_0;
    // ItemsSourceProperty is Avalonia's ItemsControl property typed IEnumerable. Any enumerable
    // the source exposes can be bound here, and a null source value leaves ItemsSource null.
    global::Avalonia.StyledProperty<System.Collections.IEnumerable> xamlIlStyledPropertySetOnlyBindingTargetProperty0_6 = global::Avalonia.Controls.ItemsControl.ItemsSourceProperty;
    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension xamlIlCompiledBindingExtensionBuilder0_8 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.aly(), static (reference, info) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(reference, info)).Build());
    xamlIlContextContext.ProvideTargetProperty = global::Avalonia.Controls.ItemsControl.ItemsSourceProperty;
    xamlIlSetterTarget0_8.Bind(xamlIlStyledPropertySetOnlyBindingTargetProperty0_6, xamlIlCompiledBindingExtensionBuilder0_8.ProvideValue(xamlIlContextContext));
    xamlIlContextContext.ProvideTargetProperty = null;

    QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitToggleButton xamlIlSetterTarget0_9 = xamlIlTopDown0_0;
    // Key is a string styled property on BarPopupButton and is bound in the same way as the other
    // string targets.
    global::Avalonia.StyledProperty<string> xamlIlStyledPropertySetOnlyBindingTargetProperty0_7 = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarPopupButton.KeyProperty;
    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension xamlIlCompiledBindingExtensionBuilder0_9 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.nm(), static (reference, info) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(reference, info)).Build());
    xamlIlContextContext.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarPopupButton.KeyProperty;
    xamlIlSetterTarget0_9.Bind(xamlIlStyledPropertySetOnlyBindingTargetProperty0_7, xamlIlCompiledBindingExtensionBuilder0_9.ProvideValue(xamlIlContextContext));
    xamlIlContextContext.ProvideTargetProperty = null;

    QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitToggleButton xamlIlSetterTarget0_10 = xamlIlTopDown0_0;
    // KeyTipText is a string declared on BarPopupButtonBase, not on BarPopupButton. The declaring
    // class differs from Key just above, although both are applied with Bind.
    global::Avalonia.StyledProperty<string> xamlIlStyledPropertySetOnlyBindingTargetProperty0_8 = QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.KeyTipTextProperty;
    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension xamlIlCompiledBindingExtensionBuilder0_10 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.amb(), static (reference, info) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(reference, info)).Build());
    xamlIlContextContext.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.KeyTipTextProperty;
    xamlIlSetterTarget0_10.Bind(xamlIlStyledPropertySetOnlyBindingTargetProperty0_8, xamlIlCompiledBindingExtensionBuilder0_10.ProvideValue(xamlIlContextContext));
    xamlIlContextContext.ProvideTargetProperty = null;

    QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitToggleButton xamlIlSetterTarget0_11 = xamlIlTopDown0_0;
    // Label is also a string on BarPopupButtonBase. It is bound separately from Title, so the two
    // texts can come from different source properties.
    global::Avalonia.StyledProperty<string> xamlIlStyledPropertySetOnlyBindingTargetProperty0_9 = QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.LabelProperty;
    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension xamlIlCompiledBindingExtensionBuilder0_11 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.ame(), static (reference, info) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(reference, info)).Build());
    xamlIlContextContext.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.LabelProperty;
    xamlIlSetterTarget0_11.Bind(xamlIlStyledPropertySetOnlyBindingTargetProperty0_9, xamlIlCompiledBindingExtensionBuilder0_11.ProvideValue(xamlIlContextContext));
    xamlIlContextContext.ProvideTargetProperty = null;

    QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitToggleButton xamlIlSetterTarget0_12 = xamlIlTopDown0_0;
    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension xamlIlCompiledBindingExtensionBuilder0_12 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.amh(), static (reference, info) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(reference, info)).Build());
    // LargeIconProperty is cast to StyledProperty<object> for the extension, and the value is
    // applied by XamlDynamicSetters.are rather than by Bind.
    xamlIlContextContext.ProvideTargetProperty = (global::Avalonia.StyledProperty<object>)QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarPopupButton.LargeIconProperty;
    CompiledAvaloniaXaml.XamlDynamicSetters.are(xamlIlSetterTarget0_12, xamlIlCompiledBindingExtensionBuilder0_12.ProvideValue(xamlIlContextContext));
    xamlIlContextContext.ProvideTargetProperty = null;

    QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitToggleButton xamlIlSetterTarget0_13 = xamlIlTopDown0_0;
    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension xamlIlCompiledBindingExtensionBuilder0_13 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.amk(), static (reference, info) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(reference, info)).Build());
    // MediumIcon follows the LargeIcon pattern: an object-typed target published on the context
    // and applied through XamlDynamicSetters.arf.
    xamlIlContextContext.ProvideTargetProperty = (global::Avalonia.StyledProperty<object>)QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarPopupButton.MediumIconProperty;
    CompiledAvaloniaXaml.XamlDynamicSetters.arf(xamlIlSetterTarget0_13, xamlIlCompiledBindingExtensionBuilder0_13.ProvideValue(xamlIlContextContext));
    xamlIlContextContext.ProvideTargetProperty = null;

    QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitToggleButton xamlIlSetterTarget0_14 = xamlIlTopDown0_0;
    // PopupClosedCommand is an ICommand styled property on BarPopupButtonBase, bound with Bind and
    // the default mode like Command.
    global::Avalonia.StyledProperty<System.Windows.Input.ICommand> xamlIlStyledPropertySetOnlyBindingTargetProperty0_10 = QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.PopupClosedCommandProperty;
    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension xamlIlCompiledBindingExtensionBuilder0_14 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.amn(), static (reference, info) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(reference, info)).Build());
    xamlIlContextContext.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.PopupClosedCommandProperty;
    xamlIlSetterTarget0_14.Bind(xamlIlStyledPropertySetOnlyBindingTargetProperty0_10, xamlIlCompiledBindingExtensionBuilder0_14.ProvideValue(xamlIlContextContext));
    xamlIlContextContext.ProvideTargetProperty = null;

    QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitToggleButton xamlIlSetterTarget0_15 = xamlIlTopDown0_0;
    // PopupOpeningCommand is a second ICommand from BarPopupButtonBase. It is bound independently
    // of PopupClosedCommand, so either one can be null while the other is set.
    global::Avalonia.StyledProperty<System.Windows.Input.ICommand> xamlIlStyledPropertySetOnlyBindingTargetProperty0_11 = QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.PopupOpeningCommandProperty;
    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension xamlIlCompiledBindingExtensionBuilder0_15 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.amq(), static (reference, info) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(reference, info)).Build());
    xamlIlContextContext.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.PopupOpeningCommandProperty;
    xamlIlSetterTarget0_15.Bind(xamlIlStyledPropertySetOnlyBindingTargetProperty0_11, xamlIlCompiledBindingExtensionBuilder0_15.ProvideValue(xamlIlContextContext));
    xamlIlContextContext.ProvideTargetProperty = null;

    QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitToggleButton xamlIlSetterTarget0_16 = xamlIlTopDown0_0;
    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension xamlIlCompiledBindingExtensionBuilder0_16 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.amt(), static (reference, info) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(reference, info)).Build());
    // SmallIcon completes the three icon targets. Each icon is bound through its own
    // XamlDynamicSetters helper, here arg.
    xamlIlContextContext.ProvideTargetProperty = (global::Avalonia.StyledProperty<object>)QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarPopupButton.SmallIconProperty;
    CompiledAvaloniaXaml.XamlDynamicSetters.arg(xamlIlSetterTarget0_16, xamlIlCompiledBindingExtensionBuilder0_16.ProvideValue(xamlIlContextContext));
    xamlIlContextContext.ProvideTargetProperty = null;

    QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitToggleButton xamlIlSetterTarget0_17 = xamlIlTopDown0_0;
    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension xamlIlCompiledBindingExtensionBuilder0_17 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.pr(), static (reference, info) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(reference, info)).Build());
    // Tag is Avalonia's Control.TagProperty, cast to StyledProperty<object> and applied through
    // XamlDynamicSetters.aqc.
    xamlIlContextContext.ProvideTargetProperty = (global::Avalonia.StyledProperty<object>)global::Avalonia.Controls.Control.TagProperty;
    CompiledAvaloniaXaml.XamlDynamicSetters.aqc(xamlIlSetterTarget0_17, xamlIlCompiledBindingExtensionBuilder0_17.ProvideValue(xamlIlContextContext));
    xamlIlContextContext.ProvideTargetProperty = null;

    QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitToggleButton xamlIlSetterTarget0_18 = xamlIlTopDown0_0;
    // Title is a string styled property declared on BarPopupButton and is applied with Bind.
    global::Avalonia.StyledProperty<string> xamlIlStyledPropertySetOnlyBindingTargetProperty0_12 = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarPopupButton.TitleProperty;
    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension xamlIlCompiledBindingExtensionBuilder0_18 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.amw(), static (reference, info) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(reference, info)).Build());
    xamlIlContextContext.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarPopupButton.TitleProperty;
    xamlIlSetterTarget0_18.Bind(xamlIlStyledPropertySetOnlyBindingTargetProperty0_12, xamlIlCompiledBindingExtensionBuilder0_18.ProvideValue(xamlIlContextContext));
    xamlIlContextContext.ProvideTargetProperty = null;

    QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitToggleButton xamlIlSetterTarget0_19 = xamlIlTopDown0_0;
    // ToolBarItemCollapseBehavior is typed ItemCollapseBehavior and declared on BarPopupButton. It
    // is bound with the default mode.
    global::Avalonia.StyledProperty<QuaneniaSoftware.UI.Avalonia.Controls.Bars.ItemCollapseBehavior> xamlIlStyledPropertySetOnlyBindingTargetProperty0_13 = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarPopupButton.ToolBarItemCollapseBehaviorProperty;
    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension xamlIlCompiledBindingExtensionBuilder0_19 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.amz(), static (reference, info) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(reference, info)).Build());
    xamlIlContextContext.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarPopupButton.ToolBarItemCollapseBehaviorProperty;
    xamlIlSetterTarget0_19.Bind(xamlIlStyledPropertySetOnlyBindingTargetProperty0_13, xamlIlCompiledBindingExtensionBuilder0_19.ProvideValue(xamlIlContextContext));
    xamlIlContextContext.ProvideTargetProperty = null;

    QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitToggleButton xamlIlSetterTarget0_20 = xamlIlTopDown0_0;
    // ToolBarItemVariantBehavior is typed ItemVariantBehavior. It is the last target that is
    // applied with Bind.
    global::Avalonia.StyledProperty<QuaneniaSoftware.UI.Avalonia.Controls.Bars.ItemVariantBehavior> xamlIlStyledPropertySetOnlyBindingTargetProperty0_14 = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarPopupButton.ToolBarItemVariantBehaviorProperty;
    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension xamlIlCompiledBindingExtensionBuilder0_20 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.anc(), static (reference, info) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(reference, info)).Build());
    xamlIlContextContext.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarPopupButton.ToolBarItemVariantBehaviorProperty;
    xamlIlSetterTarget0_20.Bind(xamlIlStyledPropertySetOnlyBindingTargetProperty0_14, xamlIlCompiledBindingExtensionBuilder0_20.ProvideValue(xamlIlContextContext));
    xamlIlContextContext.ProvideTargetProperty = null;

    // ToolTip.Tip gets no setter-target local. The helper below receives the button itself,
    // because the tip is an attached property that is stored on the button.
    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension xamlIlCompiledBindingExtensionBuilder0_21 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.ang(), static (reference, info) => global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor(reference, info)).Build());
    // The target is an AttachedProperty<object>, the only attached property among the 22. The
    // other targets are all styled properties.
    xamlIlContextContext.ProvideTargetProperty = (global::Avalonia.AttachedProperty<object>)global::Avalonia.Controls.ToolTip.TipProperty;
    CompiledAvaloniaXaml.XamlDynamicSetters.aqd(xamlIlTopDown0_0, xamlIlCompiledBindingExtensionBuilder0_21.ProvideValue(xamlIlContextContext));
    xamlIlContextContext.ProvideTargetProperty = null;
// PopParent undoes the earlier PushParent. It has to come after the last ProvideValue call so that
// every binding was resolved with the button as the current parent.
xamlIlContextContext.PopParent();
    ((System.ComponentModel.ISupportInitialize)xamlIlComponentComponent0).EndInit();
// The button is returned as an object once EndInit has run, so the caller receives it with the
// initialization batch closed and all bindings attached. Their values follow whatever data context
// the button gets.
return xamlIlComponentComponent1;
} }
}
