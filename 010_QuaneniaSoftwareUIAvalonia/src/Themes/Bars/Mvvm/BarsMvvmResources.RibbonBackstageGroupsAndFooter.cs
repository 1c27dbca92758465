/*
 * Builds a ribbon backstage and three data templates that turn contextual tab group, control group
 * and footer view models into ribbon controls, with each control property wired to its view model
 * through compiled bindings. Each Build method makes its own XAML context from the service
 * provider it is given and shares no state with the others. Control builders create the root, push
 * it as the current parent, attach the bindings one by one, pop it and end initialization before
 * returning it. Template builders make no control: they set a DataType and wrap a pointer to the
 * matching control builder, so a new control is built each time the template is applied. Every
 * binding follows the same steps: build the path, set ProvideTargetProperty, call ProvideValue,
 * clear ProvideTargetProperty, then attach the result.
 */
using System;

namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm;

public partial class BarsMvvmResources : global::Avalonia.Styling.Styles {
	private partial class XamlClosure_1 {
		/// <summary>
		/// Returns a RibbonBackstage with seven bindings: CanClose, CanSelectFirstTabOnOpen,
		/// ContentTemplate, IsOpen, ItemsSource, SelectedItem and Tag. Only CanClose, IsOpen and
		/// SelectedItem are set to TwoWay. The return type is object, so callers cast it. Nothing
		/// here sets a DataContext, so every path resolves against whatever DataContext the
		/// backstage gets once it is placed in a tree.
		/// </summary>
		public static object Build_18(IServiceProvider serviceProvider) {
			// The context is created per call from the caller's service provider, so parent stacks
			// and target properties never carry over between separate builds.
			global::CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> context = CreateContext(serviceProvider);
			// The backstage is stored as the context's IntermediateRoot before any binding is
			// made, so markup extensions that run during the build can reach the root under
			// construction.
			context.IntermediateRoot = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstage();
			object root = context.IntermediateRoot;
			((global::System.ComponentModel.ISupportInitialize)root).BeginInit();
			// The root is cast back to its concrete type so the typed Bind calls below can reach
			// the control's styled properties.
			global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstage backstage = (global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstage)root;
			// The backstage is pushed as the current parent for the markup extensions evaluated
			// below. This push is matched by the PopParent at the end of the method, and the two
			// must stay paired or later builds on a shared stack would see the wrong parent.
			context.PushParent(backstage);
			object initializable = root;
			// owner and the per-property locals that follow are all the same backstage instance,
			// so every binding in this method lands on that one control.
			global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstage owner = backstage;
			global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstage canCloseOwner = backstage;
			global::Avalonia.StyledProperty<bool> canCloseProperty = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstage.CanCloseProperty;
			// The path has a single property step whose property info comes from
			// XamlIlHelpers.vk(). The accessor comes from CreateInpcPropertyAccessor and gets the
			// source only through a WeakReference, so the binding does not by itself keep the view
			// model alive.
			global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension canCloseExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.vk(), new global::System.Func<global::System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>(global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)).Build());
			// TwoWay lets a change to CanClose made on the control flow back into the source
			// property instead of being overwritten on the next source update.
			canCloseExtension.Mode = global::Avalonia.Data.BindingMode.TwoWay;
			global::CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> canCloseProvider = context;
			// ProvideValue reads the target property from the service provider, so the property
			// must be set before the call.
			context.ProvideTargetProperty = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstage.CanCloseProperty;
			global::Avalonia.Data.CompiledBinding canCloseBinding = canCloseExtension.ProvideValue((global::System.IServiceProvider)canCloseProvider);
			// ProvideTargetProperty is cleared right after use so the next extension evaluated
			// through this context does not pick up a stale target.
			context.ProvideTargetProperty = null;
			// Bind attaches the compiled binding. From here on, source changes reported through
			// PropertyChanged update CanClose.
			canCloseOwner.Bind(canCloseProperty, canCloseBinding);
			global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstage selectFirstTabOwner = owner;
			// This binding sets no Mode, so it runs in the default binding mode of
			// CanSelectFirstTabOnOpenProperty.
			global::Avalonia.StyledProperty<bool> selectFirstTabProperty = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstage.CanSelectFirstTabOnOpenProperty;
			global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension selectFirstTabExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.vo(), new global::System.Func<global::System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>(global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)).Build());
			global::CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> selectFirstTabProvider = context;
			context.ProvideTargetProperty = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstage.CanSelectFirstTabOnOpenProperty;
			global::Avalonia.Data.CompiledBinding selectFirstTabBinding = selectFirstTabExtension.ProvideValue((global::System.IServiceProvider)selectFirstTabProvider);
			context.ProvideTargetProperty = null;
			selectFirstTabOwner.Bind(selectFirstTabProperty, selectFirstTabBinding);
			global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstage contentTemplateOwner = owner;
			// The target is the ContentTemplate property registered on TabControl, so the template
			// used to show each selected item's content comes from the view model rather than
			// being fixed here.
			global::Avalonia.StyledProperty<global::Avalonia.Controls.Templates.IDataTemplate> contentTemplateProperty = global::Avalonia.Controls.TabControl.ContentTemplateProperty;
			global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension contentTemplateExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.vr(), new global::System.Func<global::System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>(global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)).Build());
			global::CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> contentTemplateProvider = context;
			context.ProvideTargetProperty = global::Avalonia.Controls.TabControl.ContentTemplateProperty;
			global::Avalonia.Data.CompiledBinding contentTemplateBinding = contentTemplateExtension.ProvideValue((global::System.IServiceProvider)contentTemplateProvider);
			context.ProvideTargetProperty = null;
			contentTemplateOwner.Bind(contentTemplateProperty, contentTemplateBinding);
			global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstage isOpenOwner = owner;
			global::Avalonia.StyledProperty<bool> isOpenProperty = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstage.IsOpenProperty;
			global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension isOpenExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.vu(), new global::System.Func<global::System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>(global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)).Build());
			// IsOpen is TwoWay, so opening or closing the backstage from the control writes the
			// new state back to the source.
			isOpenExtension.Mode = global::Avalonia.Data.BindingMode.TwoWay;
			global::CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> isOpenProvider = context;
			context.ProvideTargetProperty = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstage.IsOpenProperty;
			global::Avalonia.Data.CompiledBinding isOpenBinding = isOpenExtension.ProvideValue((global::System.IServiceProvider)isOpenProvider);
			context.ProvideTargetProperty = null;
			isOpenOwner.Bind(isOpenProperty, isOpenBinding);
			global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstage itemsSourceOwner = owner;
			// ItemsSource is registered on ItemsControl. This binding uses the default mode, so
			// the view model supplies the backstage items and the control does not write back to
			// it.
			global::Avalonia.StyledProperty<global::System.Collections.IEnumerable> itemsSourceProperty = global::Avalonia.Controls.ItemsControl.ItemsSourceProperty;
			global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension itemsSourceExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.vw(), new global::System.Func<global::System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>(global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)).Build());
			global::CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> itemsSourceProvider = context;
			context.ProvideTargetProperty = global::Avalonia.Controls.ItemsControl.ItemsSourceProperty;
			global::Avalonia.Data.CompiledBinding itemsSourceBinding = itemsSourceExtension.ProvideValue((global::System.IServiceProvider)itemsSourceProvider);
			context.ProvideTargetProperty = null;
			itemsSourceOwner.Bind(itemsSourceProperty, itemsSourceBinding);
			// The SelectedItem binding is built the same way as the others, but it is attached
			// differently below.
			global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstage selectedItemOwner = owner;
			global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension selectedItemExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.vz(), new global::System.Func<global::System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>(global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)).Build());
			// TwoWay keeps the view model's selection and the backstage's selected item in step in
			// both directions.
			selectedItemExtension.Mode = global::Avalonia.Data.BindingMode.TwoWay;
			global::CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> selectedItemProvider = context;
			// The target is SelectingItemsControl.SelectedItemProperty. No typed property local is
			// fetched for this step, because attachment goes through XamlDynamicSetters.aqa rather
			// than Bind.
			context.ProvideTargetProperty = global::Avalonia.Controls.Primitives.SelectingItemsControl.SelectedItemProperty;
			global::Avalonia.Data.CompiledBinding selectedItemBinding = selectedItemExtension.ProvideValue((global::System.IServiceProvider)selectedItemProvider);
			context.ProvideTargetProperty = null;
			// The backstage and the binding are passed to XamlDynamicSetters.aqa instead of
			// calling Bind directly.
			global::CompiledAvaloniaXaml.XamlDynamicSetters.aqa(selectedItemOwner, selectedItemBinding);
			// The Tag binding has no owner alias and no Mode. It is created and attached against
			// owner directly.
			global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension tagExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.wc(), new global::System.Func<global::System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>(global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)).Build());
			global::CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> tagProvider = context;
			// The target is Control.TagProperty. The same target property is used in each control
			// builder here, and all of them attach the binding through XamlDynamicSetters.aqc.
			context.ProvideTargetProperty = global::Avalonia.Controls.Control.TagProperty;
			global::Avalonia.Data.CompiledBinding tagBinding = tagExtension.ProvideValue((global::System.IServiceProvider)tagProvider);
			context.ProvideTargetProperty = null;
			// XamlDynamicSetters.aqc attaches the Tag binding to the backstage.
			global::CompiledAvaloniaXaml.XamlDynamicSetters.aqc(owner, tagBinding);
			// The parent is popped before EndInit, so the context's stack is back to its state
			// before this build when initialization completes.
			context.PopParent();
			((global::System.ComponentModel.ISupportInitialize)initializable).EndInit();
			// The root object itself is returned, now with all seven bindings attached.
			return root;
		}
		
		/// <summary>
		/// Builds a DataTemplate for RibbonContextualTabGroupViewModel. The method is unsafe only
		/// because it takes the address of Build_20 as a function pointer.
		/// </summary>
		public unsafe static object Build_19(IServiceProvider serviceProvider) {
			global::CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> context = CreateContext(serviceProvider);
			// A new DataTemplate is created on each call, so templates returned by separate calls
			// share no instance.
			global::Avalonia.Markup.Xaml.Templates.DataTemplate template = new global::Avalonia.Markup.Xaml.Templates.DataTemplate();
			global::Avalonia.Markup.Xaml.Templates.DataTemplate dataTemplate = template;
			context.PushParent(dataTemplate);
			// DataType limits the template to data that is an instance of
			// RibbonContextualTabGroupViewModel, including derived types, when Avalonia matches
			// data templates.
			dataTemplate.DataType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm.RibbonContextualTabGroupViewModel);
			// Build_20 is not called here. Its address is cast to nint and wrapped with the
			// current context in a deferred factory, and the factory runs Build_20 each time the
			// template builds a control.
			dataTemplate.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<IServiceProvider, object>)&Build_20, context);
			// The template was pushed only so that the DataType and Content assignments happen
			// with it as the parent. It is popped before returning so the stack is left as it was
			// found.
			context.PopParent();
			return template;
		}
		
		/// <summary>
		/// Returns a RibbonContextualTabGroup with four bindings, Key, Label, IsVisible and Tag,
		/// all in their properties' default modes. When the template is applied, these paths
		/// resolve against the contextual tab group view model.
		/// </summary>
		public static object Build_20(IServiceProvider serviceProvider) {
			global::CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> context = CreateContext(serviceProvider);
			// The control is created as IntermediateRoot, the same way as the backstage, and
			// initialization begins before any binding is attached.
			context.IntermediateRoot = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonContextualTabGroup();
			object root = context.IntermediateRoot;
			((global::System.ComponentModel.ISupportInitialize)root).BeginInit();
			global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonContextualTabGroup tabGroup = (global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonContextualTabGroup)root;
			// This push is paired with the PopParent near the end of the method.
			context.PushParent(tabGroup);
			object initializable = root;
			global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonContextualTabGroup owner = tabGroup;
			global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonContextualTabGroup keyOwner = tabGroup;
			// KeyProperty is a string styled property. The path step comes from
			// XamlIlHelpers.nm().
			global::Avalonia.StyledProperty<string> keyProperty = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonContextualTabGroup.KeyProperty;
			global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension keyExtension = new global::Avalonia.
				Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.
				CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.nm(),
				new global::System.Func<global::System.WeakReference<object>,
				global::Avalonia.Data.Core.IPropertyInfo,
				global::Avalonia.Data.Core.Plugins.IPropertyAccessor>(global::Avalonia.Markup.Xaml.MarkupExtensions.
				CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)).Build());
			global::CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> keyProvider = context;
			context.ProvideTargetProperty = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonContextualTabGroup.KeyProperty;
			global::Avalonia.Data.CompiledBinding keyBinding = keyExtension.ProvideValue((global::System.IServiceProvider)keyProvider);
			context.ProvideTargetProperty = null;
			// After this call the control's Key follows the source value whenever PropertyChanged
			// reports a change.
			keyOwner.Bind(keyProperty, keyBinding);
			global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonContextualTabGroup labelOwner = owner;
			global::Avalonia.StyledProperty<string> labelProperty = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonContextualTabGroup.LabelProperty;
			global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension labelExtension = new global::Avalonia.
				Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.
				CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.wf(),
				new global::System.Func<global::System.WeakReference<object>, global::Avalonia.Data.Core.
				IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>(global::Avalonia.Markup.
				Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)).
				Build());
			global::CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> labelProvider = context;
			context.ProvideTargetProperty = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonContextualTabGroup.LabelProperty;
			global::Avalonia.Data.CompiledBinding labelBinding = labelExtension.ProvideValue((global::System.IServiceProvider)labelProvider);
			context.ProvideTargetProperty = null;
			labelOwner.Bind(labelProperty, labelBinding);
			global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonContextualTabGroup isVisibleOwner = owner;
			// IsVisible is the IsVisibleProperty registered on Visual. Binding it lets the view
			// model show or hide the whole contextual group.
			global::Avalonia.StyledProperty<bool> isVisibleProperty = global::Avalonia.Visual.IsVisibleProperty;
			global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension isVisibleExtension = new global::Avalonia.
				Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.
				CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.wi(),
				new global::System.Func<global::System.WeakReference<object>, global::Avalonia.Data.Core.
				IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>(global::Avalonia.Markup.
				Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)).
				Build());
			global::CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> isVisibleProvider = context;
			context.ProvideTargetProperty = global::Avalonia.Visual.IsVisibleProperty;
			global::Avalonia.Data.CompiledBinding isVisibleBinding = isVisibleExtension.ProvideValue((global::System.IServiceProvider)isVisibleProvider);
			context.ProvideTargetProperty = null;
			isVisibleOwner.Bind(isVisibleProperty, isVisibleBinding);
			// Tag is bound last, with the same path and setter pattern as the backstage's Tag but
			// a different path step.
			global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension tagExtension = new global::Avalonia.
				Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.
				CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.pr(),
				new global::System.Func<global::System.WeakReference<object>, global::Avalonia.Data.Core.
				IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>(global::Avalonia.Markup.Xaml.
				MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)).Build());
			global::CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> tagProvider = context;
			context.ProvideTargetProperty = global::Avalonia.Controls.Control.TagProperty;
			global::Avalonia.Data.CompiledBinding tagBinding = tagExtension.ProvideValue((global::System.IServiceProvider)tagProvider);
			context.ProvideTargetProperty = null;
			// As in the backstage builder, Tag is attached through XamlDynamicSetters.aqc instead
			// of Bind.
			global::CompiledAvaloniaXaml.XamlDynamicSetters.aqc(owner, tagBinding);
			// The parent is popped before EndInit so the stack is restored when initialization
			// completes.
			context.PopParent();
			((global::System.ComponentModel.ISupportInitialize)initializable).EndInit();
			// Returns the tab group, which is then used as the content the template builds.
			return root;
		}
		
		/// <summary>
		/// Builds the DataTemplate for RibbonControlGroupViewModel in the same way as Build_19,
		/// pointing at Build_22.
		/// </summary>
		public unsafe static object Build_21(IServiceProvider serviceProvider) {
			global::CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> context = CreateContext(serviceProvider);
			global::Avalonia.Markup.Xaml.Templates.DataTemplate template = new global::Avalonia.Markup.Xaml.Templates.DataTemplate();
			global::Avalonia.Markup.Xaml.Templates.DataTemplate dataTemplate = template;
			context.PushParent(dataTemplate);
			// Only instances of RibbonControlGroupViewModel or derived types match this template.
			dataTemplate.DataType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm.RibbonControlGroupViewModel);
			// Build_22 runs only when the template builds a control, with the context captured
			// here passed to the factory.
			dataTemplate.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<IServiceProvider, object>)&Build_22, context);
			context.PopParent();
			return template;
		}
		
		/// <summary>
		/// Returns a RibbonControlGroup with six bindings: HorizontalContentAlignment, IsVisible,
		/// ItemVariantBehavior, ItemsSource, SeparatorMode and Tag. None sets a Mode, so each runs
		/// in its property's default mode.
		/// </summary>
		public static object Build_22(IServiceProvider serviceProvider) {
			global::CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> context = CreateContext(serviceProvider);
			// The control group is the IntermediateRoot for this build.
			context.IntermediateRoot = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonControlGroup();
			object root = context.IntermediateRoot;
			((global::System.ComponentModel.ISupportInitialize)root).BeginInit();
			global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonControlGroup controlGroup = (global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonControlGroup)root;
			// This push is matched by the PopParent before EndInit.
			context.PushParent(controlGroup);
			object initializable = root;
			global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonControlGroup owner = controlGroup;
			global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonControlGroup alignmentOwner = controlGroup;
			// The alignment target is HorizontalContentAlignmentProperty as exposed through
			// RibbonControlGroup, typed as HorizontalAlignment. The source value must convert to
			// that enum for the binding to apply.
			global::Avalonia.StyledProperty<global::Avalonia.Layout.HorizontalAlignment> alignmentProperty = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonControlGroup.HorizontalContentAlignmentProperty;
			global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension alignmentExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.wl(), new global::System.Func<global::System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>(global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)).Build());
			global::CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> alignmentProvider = context;
			context.ProvideTargetProperty = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonControlGroup.HorizontalContentAlignmentProperty;
			global::Avalonia.Data.CompiledBinding alignmentBinding = alignmentExtension.ProvideValue((global::System.IServiceProvider)alignmentProvider);
			context.ProvideTargetProperty = null;
			alignmentOwner.Bind(alignmentProperty, alignmentBinding);
			global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonControlGroup isVisibleOwner = owner;
			global::Avalonia.StyledProperty<bool> isVisibleProperty = global::Avalonia.Visual.IsVisibleProperty;
			global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension isVisibleExtension = new global::Avalonia.
				Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.
				CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.wo(),
				new global::System.Func<global::System.WeakReference<object>, global::Avalonia.Data.Core.
				IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>(global::Avalonia.Markup.
				Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)).
				Build());
			global::CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> isVisibleProvider = context;
			context.ProvideTargetProperty = global::Avalonia.Visual.IsVisibleProperty;
			global::Avalonia.Data.CompiledBinding isVisibleBinding = isVisibleExtension.ProvideValue((global::System.IServiceProvider)isVisibleProvider);
			context.ProvideTargetProperty = null;
			// The group's visibility follows the view model, just as it does for contextual tab
			// groups.
			isVisibleOwner.Bind(isVisibleProperty, isVisibleBinding);
			global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonControlGroup itemVariantOwner = owner;
			// ItemVariantBehaviorProperty is typed as ItemVariantBehavior, so the bound source is
			// expected to provide that enum.
			global::Avalonia.StyledProperty<global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.ItemVariantBehavior> itemVariantProperty = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonControlGroup.ItemVariantBehaviorProperty;
			global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension itemVariantExtension = new global::Avalonia.
				Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.
				CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.wr(),
				new global::System.Func<global::System.WeakReference<object>, global::Avalonia.Data.Core.
				IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>(global::Avalonia.Markup.
				Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)).
				Build());
			global::CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> itemVariantProvider = context;
			context.ProvideTargetProperty = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonControlGroup.ItemVariantBehaviorProperty;
			global::Avalonia.Data.CompiledBinding itemVariantBinding = itemVariantExtension.ProvideValue((global::System.IServiceProvider)itemVariantProvider);
			context.ProvideTargetProperty = null;
			itemVariantOwner.Bind(itemVariantProperty, itemVariantBinding);
			global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonControlGroup itemsSourceOwner = owner;
			// ItemsSource gives the group its child items from the view model. The group does not
			// create children here.
			global::Avalonia.StyledProperty<global::System.Collections.IEnumerable> itemsSourceProperty = global::Avalonia.Controls.ItemsControl.ItemsSourceProperty;
			global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension itemsSourceExtension = new global::Avalonia.
				Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.
				CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.wt(),
				new global::System.Func<global::System.WeakReference<object>, global::Avalonia.Data.Core.
				IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>(global::Avalonia.Markup.
				Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)).
				Build());
			global::CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> itemsSourceProvider = context;
			context.ProvideTargetProperty = global::Avalonia.Controls.ItemsControl.ItemsSourceProperty;
			global::Avalonia.Data.CompiledBinding itemsSourceBinding = itemsSourceExtension.ProvideValue((global::System.IServiceProvider)itemsSourceProvider);
			context.ProvideTargetProperty = null;
			itemsSourceOwner.Bind(itemsSourceProperty, itemsSourceBinding);
			global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonControlGroup separatorModeOwner = owner;
			// SeparatorModeProperty is typed as RibbonControlGroupSeparatorMode, so how separators
			// are placed in the group is driven by the bound source value.
			global::Avalonia.StyledProperty<global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonControlGroupSeparatorMode> separatorModeProperty = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonControlGroup.SeparatorModeProperty;
			global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension separatorModeExtension = new global::Avalonia.
				Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.
				CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.ww(),
				new global::System.Func<global::System.WeakReference<object>, global::Avalonia.Data.Core.
				IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>(global::Avalonia.Markup.
				Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)).
				Build());
			global::CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> separatorModeProvider = context;
			context.ProvideTargetProperty = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonControlGroup.SeparatorModeProperty;
			global::Avalonia.Data.CompiledBinding separatorModeBinding = separatorModeExtension.ProvideValue((global::System.IServiceProvider)separatorModeProvider);
			context.ProvideTargetProperty = null;
			separatorModeOwner.Bind(separatorModeProperty, separatorModeBinding);
			// The Tag binding follows the same pattern as in the other control builders.
			global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension tagExtension = new global::Avalonia.
				Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.
				CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.wz(),
				new global::System.Func<global::System.WeakReference<object>, global::Avalonia.Data.Core.
				IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>(global::Avalonia.Markup.Xaml.
				MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)).Build());
			global::CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> tagProvider = context;
			context.ProvideTargetProperty = global::Avalonia.Controls.Control.TagProperty;
			global::Avalonia.Data.CompiledBinding tagBinding = tagExtension.ProvideValue((global::System.IServiceProvider)tagProvider);
			context.ProvideTargetProperty = null;
			// XamlDynamicSetters.aqc attaches Tag to the control group.
			global::CompiledAvaloniaXaml.XamlDynamicSetters.aqc(owner, tagBinding);
			// The control group is popped before EndInit, so the context's stack is restored by
			// the time initialization completes.
			context.PopParent();
			((global::System.ComponentModel.ISupportInitialize)initializable).EndInit();
			// The fully bound control group is returned as the template content.
			return root;
		}
		
		/// <summary>
		/// Builds the DataTemplate for RibbonFooterViewModel. The pattern matches the other
		/// template builders, with Build_24 as the deferred content builder.
		/// </summary>
		public unsafe static object Build_23(IServiceProvider serviceProvider) {
			global::CompiledAvaloniaXaml.XamlIlContext.Context<BarsMvvmResources> context = CreateContext(serviceProvider);
			global::Avalonia.Markup.Xaml.Templates.DataTemplate template = new global::Avalonia.Markup.Xaml.Templates.DataTemplate();
			global::Avalonia.Markup.Xaml.Templates.DataTemplate dataTemplate = template;
			context.PushParent(dataTemplate);
			// This template matches only RibbonFooterViewModel instances or derived types.
			dataTemplate.DataType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm.RibbonFooterViewModel);
			// As with the other templates, the footer control is not built here. Build_24 runs
			// each time the template is applied.
			dataTemplate.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<IServiceProvider, object>)&Build_24, context);
			context.PopParent();
			// The template is returned to the caller.
			return template;
		}
	}
}
