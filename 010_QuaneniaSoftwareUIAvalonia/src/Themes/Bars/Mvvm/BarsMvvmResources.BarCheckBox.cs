/*
 * Builds a bar check box whose properties are bound by name to its data context, and supplies a
 * data template for BarCheckBoxViewModel items. The factory creates and wires the control, while
 * the template's build delegate ignores its arguments and delegates to Build_71 with the captured
 * service provider.
 */
using System;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Styling;

namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm;

public partial class BarsMvvmResources : Styles
{
	/// <summary>
	/// Each binding gives only a path and no source, so it resolves against the check box's
	/// DataContext once one is assigned. A path the context lacks leaves that property at its
	/// default rather than throwing.
	/// </summary>
	private static object CreateBarCheckBox(IServiceProvider? serviceProvider)
	{
		var checkBox = new BarCheckBox();

		checkBox.Bind(BarButton.CanCloneToRibbonQuickAccessToolBarProperty, new Binding("CanCloneToRibbonQuickAccessToolBar"));
		checkBox.Bind(Button.CommandProperty, new Binding("Command"));
		checkBox.Bind(Button.CommandParameterProperty, new Binding("CommandParameter"));
		checkBox.Bind(BarButton.InputGestureProperty, new Binding("InputGesture"));
		checkBox.Bind(BarButton.InvocationFocusBehaviorProperty, new Binding("InvocationFocusBehavior"));
		// This is the only binding set to TwoWay, so a user toggle writes back to the context's
		// IsChecked. Without it, the view model would not see the new state.
		checkBox.Bind(BarToggleButton.IsCheckedProperty, new Binding("IsChecked") { Mode = BindingMode.TwoWay });
		checkBox.Bind(BarButton.IsInputGestureTextVisibleProperty, new Binding("IsInputGestureTextVisible"));
		checkBox.Bind(Visual.IsVisibleProperty, new Binding("IsVisible"));
		checkBox.Bind(BarButton.KeyProperty, new Binding("Key"));
		checkBox.Bind(BarButton.KeyTipTextProperty, new Binding("KeyTipText"));
		checkBox.Bind(BarButton.LabelProperty, new Binding("Label"));
		checkBox.Bind(Control.TagProperty, new Binding("Tag"));
		checkBox.Bind(BarButton.TitleProperty, new Binding("Title"));
		checkBox.Bind(BarButton.ToolBarItemCollapseBehaviorProperty, new Binding("ToolBarItemCollapseBehavior"));
		checkBox.Bind(BarButton.ToolBarItemVariantBehaviorProperty, new Binding("ToolBarItemVariantBehavior"));
		checkBox.Bind(ToolTip.TipProperty, new Binding("ToolTip"));

		return checkBox;
	}

	private static object CreateBarCheckBoxTemplate(IServiceProvider? serviceProvider)
	{
		// Both lambda arguments are discarded, so the built control never reads the item or
		// namespace scope here.
		return new FuncDataTemplate<BarCheckBoxViewModel>((_, _) => (Control)Build_71(serviceProvider));
	}
}
