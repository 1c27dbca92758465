/*
 * Builds data templates that turn a BarTextBoxViewModel into a BarTextBox control. Build_94
 * creates a template whose content factory calls Build_95 each time the template is applied, and
 * it pairs each new control with a fresh NameScope. Build_95 binds the control's properties to
 * view model properties of the same names. Build_96 creates a second template for the same type,
 * and its content comes from Build_97.
 */
using System;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;

namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm;

public partial class BarsMvvmResources : Styles
{
	private partial class XamlClosure_1
	{
		public static object? Build_94(IServiceProvider? serviceProvider)
		{
			var template = new DataTemplate();
			// Setting DataType means this template matches only BarTextBoxViewModel data items.
			template.DataType = typeof(BarTextBoxViewModel);
			// The factory runs once per instantiation, so each data item gets its own control and
			// name scope instead of sharing one instance.
			template.Content = new Func<IServiceProvider, object>(contentServiceProvider =>
				new TemplateResult<Control>((Control)Build_95(contentServiceProvider)!, new NameScope()));
			return template;
		}

		public static object? Build_95(IServiceProvider? serviceProvider)
		{
			var textBox = new BarTextBox();
			// BeginInit and EndInit bracket all the Bind calls as one initialization batch, so
			// EndInit must come after the last binding.
			textBox.BeginInit();
			textBox.Bind(BarTextBox.CanCloneToRibbonQuickAccessToolBarProperty, new Binding("CanCloneToRibbonQuickAccessToolBar"));
			textBox.Bind(BarTextBox.CommandProperty, new Binding("Command"));
			textBox.Bind(BarTextBox.CommandParameterProperty, new Binding("CommandParameter"));
			textBox.Bind(BarTextBox.InvocationFocusBehaviorProperty, new Binding("InvocationFocusBehavior"));
			textBox.Bind(BarTextBox.IsStarSizingAllowedProperty, new Binding("IsStarSizingAllowed"));
			textBox.Bind(Visual.IsVisibleProperty, new Binding("IsVisible"));
			textBox.Bind(BarTextBox.KeyProperty, new Binding("Key"));
			textBox.Bind(BarTextBox.KeyTipTextProperty, new Binding("KeyTipText"));
			textBox.Bind(BarTextBox.LabelProperty, new Binding("Label"));
			textBox.Bind(TextBox.PlaceholderTextProperty, new Binding("PlaceholderText"));
			textBox.Bind(BarTextBox.RequestedWidthProperty, new Binding("RequestedWidth"));
			textBox.Bind(BarTextBox.SmallIconProperty, new Binding("SmallIcon"));
			textBox.Bind(Control.TagProperty, new Binding("Tag"));
			// Only Text is bound TwoWay, so user edits flow back to the view model; the other
			// bindings keep their default mode.
			textBox.Bind(TextBox.TextProperty, new Binding("Text") { Mode = BindingMode.TwoWay });
			textBox.Bind(BarTextBox.TitleProperty, new Binding("Title"));
			textBox.Bind(BarTextBox.ToolBarItemCollapseBehaviorProperty, new Binding("ToolBarItemCollapseBehavior"));
			textBox.Bind(ToolTip.TipProperty, new Binding("ToolTip"));
			textBox.EndInit();
			return textBox;
		}

		public static object? Build_96(IServiceProvider? serviceProvider)
		{
			var template = new DataTemplate();
			template.DataType = typeof(BarTextBoxViewModel);
			template.Content = new Func<IServiceProvider, object>(contentServiceProvider =>
				new TemplateResult<Control>((Control)Build_97(contentServiceProvider)!, new NameScope()));
			return template;
		}
	}
}
