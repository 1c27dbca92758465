/*
 * Creates bar-item controls from view-model data. One factory builds a BarTextBox whose properties
 * are bound by path to its data context. The other returns a data template that produces a control
 * for BarToggleButtonViewModel items by calling Build_99.
 */
using System;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;
namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm
{

	public partial class BarsMvvmResources : Styles {
		private partial class XamlClosure_1
		{
			public static object Build_97(IServiceProvider serviceProvider)
			{
				var obj = new BarTextBox();
				// All bindings are attached between BeginInit and EndInit, so the control finishes
				// initialization only after every property source is set.
				obj.BeginInit();
				obj.Bind(BarTextBox.CanCloneToRibbonQuickAccessToolBarProperty, new Binding("CanCloneToRibbonQuickAccessToolBar"));
				obj.Bind(BarTextBox.CommandProperty, new Binding("Command"));
				obj.Bind(BarTextBox.CommandParameterProperty, new Binding("CommandParameter"));
				obj.Bind(BarTextBox.IsStarSizingAllowedProperty, new Binding("IsStarSizingAllowed"));
				obj.Bind(Visual.IsVisibleProperty, new Binding("IsVisible"));
				obj.Bind(BarTextBox.KeyProperty, new Binding("Key"));
				obj.Bind(BarTextBox.KeyTipTextProperty, new Binding("KeyTipText"));
				obj.Bind(BarTextBox.LabelProperty, new Binding("Label"));
				obj.Bind(TextBox.PlaceholderTextProperty, new Binding("PlaceholderText"));
				obj.Bind(BarTextBox.SmallIconProperty, new Binding("SmallIcon"));
				obj.Bind(Control.TagProperty, new Binding("Tag"));
				// Text is the only binding given an explicit mode; two-way lets typed text flow
				// back into the view model's Text.
				obj.Bind(TextBox.TextProperty, new Binding("Text") {
					Mode = BindingMode.TwoWay,
				});
				obj.Bind(BarTextBox.TitleProperty, new Binding("Title"));
				// The tooltip reads the ToolTipText path, which is named differently from the
				// target property.
				obj.Bind(ToolTip.TipProperty, new Binding("ToolTipText"));
				obj.EndInit();
				return obj;
			}

			public static object Build_98(IServiceProvider serviceProvider)
			{
				// The lambda ignores both viewModel and nameScope. Each use of the template calls
				// Build_99 again with the captured serviceProvider and casts the result to
				// Control.
				var obj = new FuncDataTemplate<BarToggleButtonViewModel>((viewModel, nameScope) => (Control)Build_99(serviceProvider));
				return obj;
			}
		}
	}
}
