/*
 * Builds a bar menu item whose properties all bind by name to its data context, and a data
 * template that matches BarCheckBoxViewModel. The template does not build its controls right away.
 * It hands a deferred factory, Build_69, the same service provider, and that factory produces the
 * content when the template is applied.
 */
using Avalonia;
using BarCheckBoxViewModel = QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm.BarCheckBoxViewModel;
using BarMenuItem = QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem;
using Binding = Avalonia.Data.Binding;
using Control = Avalonia.Controls.Control;
using DataTemplate = Avalonia.Markup.Xaml.Templates.DataTemplate;
using MenuItem = Avalonia.Controls.MenuItem;
using Visual = Avalonia.Visual;
using XamlIlRuntimeHelpers = Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers;

namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm
{
	public partial class BarsMvvmResources : global::Avalonia.Styling.Styles
	{
		private partial class XamlClosure_1
		{
			public static object Build_67(global::System.IServiceProvider serviceProvider)
			{
				var menuItem = new BarMenuItem();
				((global::System.ComponentModel.ISupportInitialize)menuItem).BeginInit();
				// Each path is resolved against whatever data context the item receives, so the
				// view model needs a property with this exact name.
				menuItem.Bind(BarMenuItem.CanCloneToRibbonQuickAccessToolBarProperty, new Binding("CanCloneToRibbonQuickAccessToolBar"));
				menuItem.Bind(MenuItem.CommandProperty, new Binding("Command"));
				menuItem.Bind(MenuItem.CommandParameterProperty, new Binding("CommandParameter"));
				menuItem.Bind(BarMenuItem.DescriptionProperty, new Binding("Description"));
				menuItem.Bind(MenuItem.InputGestureProperty, new Binding("InputGesture"));
				menuItem.Bind(BarMenuItem.IsInputGestureTextVisibleProperty, new Binding("IsInputGestureTextVisible"));
				menuItem.Bind(Visual.IsVisibleProperty, new Binding("IsVisible"));
				menuItem.Bind(BarMenuItem.KeyProperty, new Binding("Key"));
				menuItem.Bind(BarMenuItem.KeyTipTextProperty, new Binding("KeyTipText"));
				menuItem.Bind(BarMenuItem.LabelProperty, new Binding("Label"));
				menuItem.Bind(BarMenuItem.LargeIconProperty, new Binding("LargeIcon"));
				menuItem.Bind(BarMenuItem.SmallIconProperty, new Binding("SmallIcon"));
				menuItem.Bind(MenuItem.StaysOpenOnClickProperty, new Binding("StaysOpenOnClick"));
				menuItem.Bind(Control.TagProperty, new Binding("Tag"));
				menuItem.Bind(BarMenuItem.TitleProperty, new Binding("Title"));
				menuItem.Bind(BarMenuItem.UseLargeSizeProperty, new Binding("UseLargeSize"));
				((global::System.ComponentModel.ISupportInitialize)menuItem).EndInit();
				return menuItem;
			}

			public static object Build_68(global::System.IServiceProvider serviceProvider)
			{
				// DataType limits this template to BarCheckBoxViewModel data. Content builds its
				// control through the deferred factory rather than once here.
				return new DataTemplate
				{
					DataType = typeof(BarCheckBoxViewModel),
					Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(Build_69, serviceProvider),
				};
			}
		}
	}
}
