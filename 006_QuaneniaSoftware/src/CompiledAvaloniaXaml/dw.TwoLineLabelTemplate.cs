/*
 * Builds the visual tree for a two-line label template: a vertical stack whose background follows
 * the templated control, a centered first text line, and a centered horizontal row holding the
 * second text and a popup-indicator presenter. Text, indicator content and visibility all come
 * from template bindings to the TwoLineLabel's properties. The three named parts are registered in
 * the name scope so they can be looked up by name once the template is applied.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;

namespace CompiledAvaloniaXaml {

	public partial class dw {

		private partial class XamlClosure_1 {
			public static object Build_45(IServiceProvider b) {
				// When no provider or INameScope service is available, a fresh NameScope is
				// created, so the registrations below land in a scope only this method holds.
				var nameScope = b?.GetService(typeof(INameScope)) as INameScope ?? new NameScope();

				var rootPanel = new StackPanel();
				rootPanel.Bind(Panel.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));

				var line1TextBlock = new TextBlock();
				rootPanel.Children.Add(line1TextBlock);
				line1TextBlock.Name = "line1TextBlock";
				nameScope.Register("line1TextBlock", line1TextBlock);
				// The -1 bottom margin pulls the second row up by one unit, tightening the gap
				// between the two lines.
				line1TextBlock.SetValue(Layoutable.MarginProperty, new Thickness(0, 0, 0, -1), BindingPriority.Template);
				line1TextBlock.Bind(TextBlock.TextProperty, new TemplateBinding(TwoLineLabel.Line1TextProperty));
				line1TextBlock.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);

				var line2Panel = new StackPanel();
				rootPanel.Children.Add(line2Panel);
				// Horizontal orientation places the popup indicator directly to the right of the
				// second text.
				line2Panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
				line2Panel.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);

				var line2TextBlock = new TextBlock();
				line2Panel.Children.Add(line2TextBlock);
				line2TextBlock.Name = "line2TextBlock";
				nameScope.Register("line2TextBlock", line2TextBlock);
				line2TextBlock.Bind(TextBlock.TextProperty, new TemplateBinding(TwoLineLabel.Line2TextProperty));

				var popupIndicatorPresenter = new ContentPresenter();
				line2Panel.Children.Add(popupIndicatorPresenter);
				popupIndicatorPresenter.Name = "popupIndicatorPresenter";
				nameScope.Register("popupIndicatorPresenter", popupIndicatorPresenter);

				// ProvideValue may return either a binding or a plain Thickness, so the branch
				// below binds the first and sets the second; "0.5,0,0,0" gives only a left gap.
				var margin = new ScaledThicknessExtension("0.5,0,0,0").ProvideValue(b);
				if (margin is IBinding marginBinding)
					popupIndicatorPresenter.Bind(Layoutable.MarginProperty, marginBinding);
				else
					popupIndicatorPresenter.SetValue(Layoutable.MarginProperty, margin, BindingPriority.Template);

				popupIndicatorPresenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(TwoLineLabel.PopupIndicatorProperty));
				popupIndicatorPresenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(TwoLineLabel.PopupIndicatorTemplateProperty));
				// The indicator is shown only while HasPopup is true.
				popupIndicatorPresenter.Bind(Visual.IsVisibleProperty, new TemplateBinding(TwoLineLabel.HasPopupProperty));
				popupIndicatorPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);

				return rootPanel;
			}
		}
	}
}
