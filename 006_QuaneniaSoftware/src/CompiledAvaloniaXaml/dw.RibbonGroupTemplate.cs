/*
 * Builds the visual tree of a ribbon group template: a root Grid with a star column and an auto
 * column, where the star column holds a collapsed button (hidden at first) and an inline content
 * host in the same cell, and the auto column holds a one-pixel separator. Build_104 works through
 * the tree depth first. Each element is created, gets BeginInit, is added to its parent, has
 * values set at Template priority or bound to the templated parent, and gets EndInit once its
 * subtree is done. A shared context carries the name scope, a stack of parents pushed on entering
 * and popped on leaving several elements, and the target property that markup extensions read
 * while producing values. The local function SetOrBind accepts theme resource results that may be
 * either bindings or plain values.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Animators;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Media.Transformation;
using Avalonia.Platform;
using Avalonia.Styling;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Metadata;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives.PopupPositioning;
using QuaneniaSoftware;

// Disable warnings for obsolete members and hidden virtual members.
#pragma warning disable CS0618, CS0114

namespace CompiledAvaloniaXaml
{
    public partial class dw
    {
        private partial class XamlClosure_1
        {
            /// <summary>
            /// Returns the root Grid as an object, after its whole subtree has been built, named
            /// and bound. The service provider p is handed only to CreateContext. Everything after
            /// that goes through the resulting context: its name scope, its parent stack and its
            /// ProvideTargetProperty slot.
            /// </summary>
            public static object Build_104(global::System.IServiceProvider p)
            {
                // The context is the single source of the name scope and the parent stack used
                // below. Every Register, PushParent, PopParent and ProvideValue(context) call in
                // this method relies on this one instance.
                var context = CreateContext(p);
			// The Grid is stored as IntermediateRoot before any child exists, so the context
			// already knows the root while markup extensions and name lookups run deeper in the
			// tree.
			context.IntermediateRoot = new global::Avalonia.Controls.Grid();
			var const_result = context.IntermediateRoot;
			((global::System.ComponentModel.ISupportInitialize)(const_result)).BeginInit();
			// const_result and @const are the same Grid. const_result is the one that gets EndInit
			// and is returned at the end, so both calls act on this instance.
			var @const = (global::Avalonia.Controls.Grid)const_result;
			// Pushing the root first puts it at the bottom of the parent stack. The matching
			// PopParent runs only after the separator is added, so every nested push and pop pairs
			// up inside it.
			context.PushParent(@const);{
				var var_selfResult = @const;
				var self = (global::Avalonia.Controls.Grid)var_selfResult;
				((global::Avalonia.StyledElement)self).Name = "rootGrid";
				// var_0 is reused as a temporary object for every later name registration. It
				// holds whichever element was registered last and has no meaning beyond each
				// Register call.
				object var_0 = self;
				// rootGrid must be registered before the popup border's MinHeight binding. That
				// binding locates the grid by this name in the same name scope.
				context.AvaloniaNameScope.Register("rootGrid", var_0);
				{
					// The root grid gets two columns in this order, so index 0 is the star column
					// and index 1 is the auto column. The separator's Grid.Column of 1 depends on
					// that order.
					var const_children = self.ColumnDefinitions;
					{
						var const_expanded = new global::Avalonia.Controls.ColumnDefinition();
						// A 1-star width gives column 0 all the width that column 1 does not take.
						// For example, with a 200 pixel wide root and a 1 pixel separator, column
						// 0 gets 199 pixels.
						var const_expanded_Width = new global::Avalonia.Controls.GridLength(1.000000, global::Avalonia.Controls.GridUnitType.Star);
						((global::Avalonia.AvaloniaObject)const_expanded).SetValue<global::Avalonia.Controls.GridLength>(global::Avalonia.Controls.ColumnDefinition.WidthProperty, const_expanded_Width, global::Avalonia.Data.BindingPriority.Template);
						((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.ColumnDefinition>)const_children).Add(const_expanded);
					}
					{
						var const_collapsed = new global::Avalonia.Controls.ColumnDefinition();
						// For Auto the numeric value 0 is ignored, and the column is as wide as
						// its content wants. Only the separator sits here: Width 1 plus zero
						// horizontal margin makes the column 1 pixel wide.
						var const_collapsed_Width = new global::Avalonia.Controls.GridLength(0.000000, global::Avalonia.Controls.GridUnitType.Auto);
						((global::Avalonia.AvaloniaObject)const_collapsed).SetValue<global::Avalonia.Controls.GridLength>(global::Avalonia.Controls.ColumnDefinition.WidthProperty, const_collapsed_Width, global::Avalonia.Data.BindingPriority.Template);
						((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.ColumnDefinition>)const_children).Add(const_collapsed);
					}
				}
				{
					// Children are added in order: collapsed button, inline host, separator. The
					// first two set no Grid.Column or Grid.Row, so both sit in cell 0,0 and
					// overlap, and the inline host is drawn above the button.
					var const_children = ((global::Avalonia.Controls.Panel)self).Children;
					{
						// BeginInit comes before Add, so the button is not treated as initialized
						// while its properties and flyout are still being set. The matching
						// EndInit runs only after the flyout has been attached.
						var const_children_Item1 = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonGroupCollapsedButton();
						((global::System.ComponentModel.ISupportInitialize)const_children_Item1).BeginInit();
						((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)const_children).Add(const_children_Item1);
						{
							var var_children_Item1Result = const_children_Item1;
							var self_2 = (global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonGroupCollapsedButton)var_children_Item1Result;
							// This push makes the button the current parent for the flyout and
							// theme extensions below. The PopParent comes only after the button's
							// Flyout property has been set.
							context.PushParent(self_2); {
								var var_expandedResult = self_2;
								// Despite the name, expanded holds the collapsed button.
								// collapsedButton, declared further down, refers to the same
								// instance.
								var expanded = (global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonGroupCollapsedButton)var_expandedResult;
								((global::Avalonia.StyledElement)expanded).Name = "PART_CollapsedButton";
								var_0 = expanded;
								context.AvaloniaNameScope.Register("PART_CollapsedButton", var_0);
								((global::Avalonia.AvaloniaObject)expanded).Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonGroupCollapsedButton.IsPopupOpenProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonGroup.IsPopupOpenProperty)
									{
										// TwoWay carries changes both ways: if the button opens or
										// closes its popup, RibbonGroup.IsPopupOpen on the
										// templated parent changes too, and setting that property
										// moves the button.
										Mode = global::Avalonia.Data.BindingMode.TwoWay
									}
									.ProvideValue());
								((global::Avalonia.AvaloniaObject)expanded).SetValue<global::System.Boolean>(global::Avalonia.Visual.IsVisibleProperty, false, global::Avalonia.Data.BindingPriority.Template);
								// Thickness takes left, top, right, bottom, so the button gets 4
								// pixels above and below and none at the sides. Its cell needs 8
								// pixels more height than the button itself.
								var const_expanded_4 = new global::Avalonia.Thickness(0.000000, 4.000000, 0.000000, 4.000000);
								((global::Avalonia.AvaloniaObject)expanded).SetValue<global::Avalonia.Thickness>(global::Avalonia.Layout.Layoutable.MarginProperty, const_expanded_4, global::Avalonia.Data.BindingPriority.Template);
								((global::Avalonia.AvaloniaObject)expanded).Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarButton.KeyTipTextProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonGroup.CollapsedButtonKeyTipTextProperty)
									.ProvideValue());
								((global::Avalonia.AvaloniaObject)expanded).Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarButton.LabelProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonGroup.LabelProperty)
									.ProvideValue());
								// The icons go through SetOrBind rather than a direct Bind, so the
								// value from TemplateBinding.ProvideValue is bound if it is a
								// BindingBase and otherwise stored at Template priority.
								SetOrBind(expanded, global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarButton.LargeIconProperty, global::Avalonia.Data.BindingPriority.Template, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonGroup.LargeIconProperty)
									.ProvideValue());
								SetOrBind(expanded, global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarButton.SmallIconProperty, global::Avalonia.Data.BindingPriority.Template, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonGroup.SmallIconProperty)
									.ProvideValue());
								((global::Avalonia.AvaloniaObject)expanded).Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarButton.TitleProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonGroup.TitleProperty)
									.ProvideValue());
								// The collapsed button's tooltip comes from
								// CollapsedButtonToolTip, not from a general tooltip property, so
								// each of the two buttons in this template has its own tooltip
								// source.
								SetOrBind(expanded, global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarButton.ToolTipProperty, global::Avalonia.Data.BindingPriority.Template, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonGroup.CollapsedButtonToolTipProperty)
									.ProvideValue());
								// Because the size is set at Template priority, a local value set
								// on the button in code takes precedence over Large.
								var const_expanded_ButtonSize = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.VariantSize.Large;
								((global::Avalonia.AvaloniaObject)expanded).SetValue<global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.VariantSize>(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarButton.VariantSizeProperty, const_expanded_ButtonSize, global::Avalonia.Data.BindingPriority.Template);
								// collapsedButton is held as a separate name so that the Flyout
								// can be assigned after the flyout's whole content tree has been
								// built and its parent popped.
								global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonGroupCollapsedButton collapsedButton = expanded;
								{
									// The flyout is pushed as a parent while its content is built.
									// Markup extensions evaluated inside then see the flyout above
									// the button on the stack.
									var const_expanded_Flyout = new global::Avalonia.Controls.Flyout();
									context.PushParent(const_expanded_Flyout); {
										var var_expanded_FlyoutResult = const_expanded_Flyout;
										var self_10 = (global::Avalonia.Controls.Flyout)var_expanded_FlyoutResult;
										// ShowMode is set on the flyout object itself before its
										// content exists, at Template priority like the other
										// values in this template.
										var const_expanded_Flyout_ShowMode = global::Avalonia.Controls.FlyoutShowMode.Transient;
										((global::Avalonia.AvaloniaObject)self_10).SetValue<global::Avalonia.Controls.FlyoutShowMode>(global::Avalonia.Controls.Primitives.PopupFlyoutBase.ShowModeProperty, const_expanded_Flyout_ShowMode, global::Avalonia.Data.BindingPriority.Template);
										// ProvideTargetProperty is set just before the extension
										// call and cleared just after, so it names the property
										// currently being given a value and no stale target is
										// left behind.
										context.ProvideTargetProperty = global::Avalonia.Controls.Primitives.PopupFlyoutBase.OverlayDismissEventPassThroughProperty;
										// ShouldProvideOption returns true only when the running
										// form factor is Desktop. On a desktop, the pointer press
										// that dismisses the flyout is then passed through to the
										// element under the overlay. Elsewhere it is consumed.
										var const_expanded_Flyout_OverlayDismissEventPassThrough = global::Avalonia.Markup.Xaml.MarkupExtensions.OnFormFactorExtension.ShouldProvideOption(context, global::Avalonia.Platform.FormFactorType.Desktop);
										// Cleared at once, so the next extension call does not see
										// OverlayDismissEventPassThrough as its target.
										context.ProvideTargetProperty = null;
										((global::Avalonia.AvaloniaObject)self_10).SetValue<global::System.Boolean>(global::Avalonia.Controls.Primitives.PopupFlyoutBase.OverlayDismissEventPassThroughProperty, const_expanded_Flyout_OverlayDismissEventPassThrough, global::Avalonia.Data.BindingPriority.Template);
										// The flyout's content is a keyboard navigation container.
										// BeginInit runs before the assignment, so it starts
										// initializing before it is attached.
										var const_expanded_Flyout_Content = new global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.CustomKeyboardNavigationContainer();
										((global::System.ComponentModel.ISupportInitialize)const_expanded_Flyout_Content).BeginInit();
										// The content is attached before its own properties are
										// set. Values applied next are therefore set while the
										// container already belongs to the flyout.
										self_10.Content = const_expanded_Flyout_Content;
										{
											var var_expanded_Flyout_ContentResult = const_expanded_Flyout_Content;
											var self_11 = (global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.CustomKeyboardNavigationContainer)var_expanded_Flyout_ContentResult;
											// The container is pushed as parent for the Border and
											// the theme resources inside it.
											context.PushParent(self_11); {
												var var_expanded_Flyout_ContentResult_2 = self_11;
												var expanded_2 = (global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.CustomKeyboardNavigationContainer)var_expanded_Flyout_ContentResult_2;
												((global::Avalonia.StyledElement)expanded_2).Name = "PART_PopupContentHost";
												var_0 = expanded_2;
												context.AvaloniaNameScope.Register("PART_PopupContentHost", var_0);
												((global::Avalonia.AvaloniaObject)expanded_2).SetValue<global::System.Boolean>(global::Avalonia.Input.InputElement.FocusableProperty, true, global::Avalonia.Data.BindingPriority.Template);
												// The container is made Focusable just above, so it
												// can take keyboard focus itself when the popup
												// opens. popupContentHost names the same instance
												// for the Child assignment below.
												global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.CustomKeyboardNavigationContainer popupContentHost = expanded_2;
												// The Border is the single Child of the container
												// and holds the popup's visual styling. Its own
												// content is not set here.
												var const_expanded_Flyout_ContentHost = new global::Avalonia.Controls.Border();
												((global::System.ComponentModel.ISupportInitialize)const_expanded_Flyout_ContentHost).BeginInit();
												((global::Avalonia.Controls.Decorator)popupContentHost).Child = const_expanded_Flyout_ContentHost;
												{
													var var_expanded_Flyout_ContentHostResult = const_expanded_Flyout_ContentHost;
													var self_12 = (global::Avalonia.Controls.Border)var_expanded_Flyout_ContentHostResult;
													context.PushParent(self_12); {
														var var_expanded_Flyout_ContentHostResult_2 = self_12;
														var expanded_3 = (global::Avalonia.Controls.Border)var_expanded_Flyout_ContentHostResult_2;
														// Each theme value is requested with the target
														// property set, then passed to SetOrBind.
														// ProvideValue may return either a binding or a
														// fixed value, and SetOrBind handles both.
														context.ProvideTargetProperty = global::Avalonia.Controls.Border.BackgroundProperty;
														var const_expanded_3_Background = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.Brush_Ribbon_PopupBackground_Normal_B1).ProvideValue(context);
														context.ProvideTargetProperty = null;
														SetOrBind(expanded_3, global::Avalonia.Controls.Border.BackgroundProperty, global::Avalonia.Data.BindingPriority.Template, const_expanded_3_Background);
														// The corner radius comes from a theme resource kind
														// that names a thickness. SetOrBind stores whatever
														// ProvideValue returns against CornerRadiusProperty.
														context.ProvideTargetProperty = global::Avalonia.Controls.Border.CornerRadiusProperty;
														var const_expanded_3_CornerRadius = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.Thickness_Ribbon_PopupBackground_CornerRadius_B1).ProvideValue(context);
														context.ProvideTargetProperty = null;
														SetOrBind(expanded_3, global::Avalonia.Controls.Border.CornerRadiusProperty, global::Avalonia.Data.BindingPriority.Template, const_expanded_3_CornerRadius);
														// The popup's MinHeight is bound to
														// rootGrid.Bounds.Height, found by name: the Bounds
														// rectangle is read and then its Height. For
														// example, when the inline ribbon group is 92 pixels
														// tall, the popup is at least 92 pixels tall. If the
														// group resizes, the binding updates it.
														context.ProvideTargetProperty = global::Avalonia.Layout.Layoutable.MinHeightProperty;
														var const_expanded_3_MinHeight = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder()
																.ElementName(context.AvaloniaNameScope, "rootGrid")
																.Property(global::Avalonia.Visual.BoundsProperty, global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
																.Property(new global::Avalonia.Data.Core.ClrPropertyInfo("Height", target => ((global::Avalonia.Rect)target).Height, null, typeof(double)), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
																.Build())
															.ProvideValue(context);
														// After this reset, the Border's TabNavigation is
														// set to Cycle, so Tab from the last focusable
														// element inside the popup wraps back to the first.
														// Its TextElement.Foreground is template bound to
														// the templated parent's Foreground, and text inside
														// inherits that.
														context.ProvideTargetProperty = null;
														((global::Avalonia.AvaloniaObject)expanded_3).Bind(global::Avalonia.Layout.Layoutable.MinHeightProperty, const_expanded_3_MinHeight);
														((global::Avalonia.AvaloniaObject)expanded_3).SetValue<global::Avalonia.Input.KeyboardNavigationMode>(global::Avalonia.Input.KeyboardNavigation.TabNavigationProperty, global::Avalonia.Input.KeyboardNavigationMode.Cycle, global::Avalonia.Data.BindingPriority.Template);
														((global::Avalonia.AvaloniaObject)expanded_3).Bind(global::Avalonia.Controls.Documents.TextElement.ForegroundProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty)
															.ProvideValue());
													} context.PopParent();
													((global::System.ComponentModel.ISupportInitialize)const_expanded_Flyout_ContentHost).EndInit();
												}
											} context.PopParent();
											((global::System.ComponentModel.ISupportInitialize)const_expanded_Flyout_Content).EndInit();
										}
									} context.PopParent();
									((global::Avalonia.AvaloniaObject)collapsedButton).SetValue<global::Avalonia.Controls.Primitives.FlyoutBase>(global::Avalonia.Controls.Button.FlyoutProperty, const_expanded_Flyout, global::Avalonia.Data.BindingPriority.Template);
								}
							} context.PopParent();
							((global::System.ComponentModel.ISupportInitialize)const_children_Item1).EndInit();
						}
					}
					{
						// This Border is the inline content host. It shares cell 0,0 with the
						// collapsed button and is added after it, so it is drawn above it.
						var const_children_Item3 = new global::Avalonia.Controls.Border();
						((global::System.ComponentModel.ISupportInitialize)const_children_Item3).BeginInit();
						((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)const_children).Add(const_children_Item3);
						{
							var var_children_Item3Result = const_children_Item3;
							var self_13 = (global::Avalonia.Controls.Border)var_children_Item3Result;
							// Pushed as parent only for its own subtree. The matching PopParent
							// runs after the whole expanded grid, label row included, has been
							// built.
							context.PushParent(self_13); {
								var var_collapsedResult = self_13;
								// Despite the name, collapsed holds the inline host. Its
								// background, border brush, border thickness and corner radius are
								// all template bound to the same properties on the templated
								// parent, so the group's own styling shows here.
								var collapsed = (global::Avalonia.Controls.Border)var_collapsedResult;
								((global::Avalonia.StyledElement)collapsed).Name = "PART_InlineContentHost";
								var_0 = collapsed;
								context.AvaloniaNameScope.Register("PART_InlineContentHost", var_0);
								((global::Avalonia.AvaloniaObject)collapsed).Bind(global::Avalonia.Controls.Border.BackgroundProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty)
									.ProvideValue());
								((global::Avalonia.AvaloniaObject)collapsed).Bind(global::Avalonia.Controls.Border.BorderBrushProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty)
									.ProvideValue());
								((global::Avalonia.AvaloniaObject)collapsed).Bind(global::Avalonia.Controls.Border.BorderThicknessProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty)
									.ProvideValue());
								((global::Avalonia.AvaloniaObject)collapsed).Bind(global::Avalonia.Controls.Border.CornerRadiusProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty)
									.ProvideValue());
								// inlineContentHost refers to the same Border. The Grid built next
								// becomes its only Child.
								global::Avalonia.Controls.Border inlineContentHost = collapsed;
								var const_collapsed_Content = new global::Avalonia.Controls.Grid();
								((global::System.ComponentModel.ISupportInitialize)const_collapsed_Content).BeginInit();
								((global::Avalonia.Controls.Decorator)inlineContentHost).Child = const_collapsed_Content;
								{
									var var_collapsed_ContentResult = const_collapsed_Content;
									var self_15 = (global::Avalonia.Controls.Grid)var_collapsed_ContentResult;
									context.PushParent(self_15); {
										var var_headerResult = self_15;
										// header holds the Grid registered as
										// PART_ExpandedControl. It splits the inline host into an
										// item row and a label row.
										var header = (global::Avalonia.Controls.Grid)var_headerResult;
										((global::Avalonia.StyledElement)header).Name = "PART_ExpandedControl";
										var_0 = header;
										context.AvaloniaNameScope.Register("PART_ExpandedControl", var_0);
										{
											// Row 0 is star sized and row 1 is auto sized. The
											// label row keeps its natural height and row 0 gets
											// the remaining height of the host.
											var const_rowDefinitions = header.RowDefinitions;
											var const_header_RowDefinitions_Item0 = new global::Avalonia.Controls.RowDefinition();
											var const_header_RowDefinitions_Item0_Height = new global::Avalonia.Controls.GridLength(1.000000, global::Avalonia.Controls.GridUnitType.Star);
											((global::Avalonia.AvaloniaObject)const_header_RowDefinitions_Item0).SetValue<global::Avalonia.Controls.GridLength>(global::Avalonia.Controls.RowDefinition.HeightProperty, const_header_RowDefinitions_Item0_Height, global::Avalonia.Data.BindingPriority.Template);
											((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.RowDefinition>)const_rowDefinitions).Add(const_header_RowDefinitions_Item0);
											var const_header_RowDefinitions_Item1 = new global::Avalonia.Controls.RowDefinition();
											// An auto row sized by the label panel. With MinHeight
											// 16 and margins of -2 and 2 that add to zero, this
											// row is at least 16 pixels tall.
											var const_header_RowDefinitions_Item1_Height = new global::Avalonia.Controls.GridLength(0.000000, global::Avalonia.Controls.GridUnitType.Auto);
											((global::Avalonia.AvaloniaObject)const_header_RowDefinitions_Item1).SetValue<global::Avalonia.Controls.GridLength>(global::Avalonia.Controls.RowDefinition.HeightProperty, const_header_RowDefinitions_Item1_Height, global::Avalonia.Data.BindingPriority.Template);
											((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.RowDefinition>)const_rowDefinitions).Add(const_header_RowDefinitions_Item1);
										}
										{
											// Two columns, star then auto. Neither child added
											// below sets Grid.Column, so both sit in column 0.
											var const_columnDefinitions = header.ColumnDefinitions;
											var const_header_ColumnDefinitions_Item0 = new global::Avalonia.Controls.ColumnDefinition();
											var const_header_ColumnDefinitions_Item0_Width = new global::Avalonia.Controls.GridLength(1.000000, global::Avalonia.Controls.GridUnitType.Star);
											((global::Avalonia.AvaloniaObject)const_header_ColumnDefinitions_Item0).SetValue<global::Avalonia.Controls.GridLength>(global::Avalonia.Controls.ColumnDefinition.WidthProperty, const_header_ColumnDefinitions_Item0_Width, global::Avalonia.Data.BindingPriority.Template);
											((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.ColumnDefinition>)const_columnDefinitions).Add(const_header_ColumnDefinitions_Item0);
											var const_header_ColumnDefinitions_Item1 = new global::Avalonia.Controls.ColumnDefinition();
											var const_header_ColumnDefinitions_Item1_Width = new global::Avalonia.Controls.GridLength(0.000000, global::Avalonia.Controls.GridUnitType.Auto);
											((global::Avalonia.AvaloniaObject)const_header_ColumnDefinitions_Item1).SetValue<global::Avalonia.Controls.GridLength>(global::Avalonia.Controls.ColumnDefinition.WidthProperty, const_header_ColumnDefinitions_Item1_Width, global::Avalonia.Data.BindingPriority.Template);
											((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.ColumnDefinition>)const_columnDefinitions).Add(const_header_ColumnDefinitions_Item1);
										}
										{
											// The overflow presenter goes into row 0 and the label
											// DockPanel into row 1. Only the DockPanel sets
											// Grid.Row.
											var const_headerChildren = ((global::Avalonia.Controls.Panel)header).Children;
											{
												// The overflow presenter is not pushed as a parent.
												// None of its values or descendants use a
												// context-based markup extension.
												var const_children_Item0 = new global::QuaneniaSoftware.UI.Avalonia.Controls.ScrollableOverflowPresenter();
												((global::System.ComponentModel.ISupportInitialize)const_children_Item0).BeginInit();
												((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)const_headerChildren).Add(const_children_Item0);
												{
													var var_children_Item0Result = const_children_Item0;
													var self_16 = (global::QuaneniaSoftware.UI.Avalonia.Controls.ScrollableOverflowPresenter)var_children_Item0Result;
													// The presenter's Margin is bound to the templated
													// parent's Padding. The group's padding therefore
													// insets the item area inside the inline host.
													global::QuaneniaSoftware.UI.Avalonia.Controls.ScrollableOverflowPresenter overflowPresenter = self_16;
													((global::Avalonia.AvaloniaObject)overflowPresenter).Bind(global::Avalonia.Layout.Layoutable.MarginProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty)
														.ProvideValue());
													((global::Avalonia.AvaloniaObject)overflowPresenter).SetValue<global::Avalonia.Layout.HorizontalAlignment>(global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, global::Avalonia.Layout.HorizontalAlignment.Center, global::Avalonia.Data.BindingPriority.Template);
													((global::Avalonia.AvaloniaObject)overflowPresenter).Bind(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeProperties.IsAnimationEnabledProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonGroup.IsPopupPresenterAnimationEnabledProperty)
														.ProvideValue());
													// A horizontal StackPanel is the presenter's only
													// Child and places the items presenter and the
													// overflow button side by side.
													var const_children_Item0_Child = new global::Avalonia.Controls.StackPanel();
													((global::System.ComponentModel.ISupportInitialize)const_children_Item0_Child).BeginInit();
													overflowPresenter.Child = const_children_Item0_Child;
													{
														var var_children_Item0_ChildResult = const_children_Item0_Child;
														var self_17 = (global::Avalonia.Controls.StackPanel)var_children_Item0_ChildResult;
														var const_self_Orientation = global::Avalonia.Layout.Orientation.Horizontal;
														((global::Avalonia.AvaloniaObject)self_17).SetValue<global::Avalonia.Layout.Orientation>(global::Avalonia.Controls.StackPanel.OrientationProperty, const_self_Orientation, global::Avalonia.Data.BindingPriority.Template);
														// A spacing of 2 separates each pair of adjacent
														// children. For example, items 150 pixels wide and
														// an overflow button 20 pixels wide take 150 + 2 +
														// 20 = 172 pixels.
														var const_self_Spacing = 2.000000;
														((global::Avalonia.AvaloniaObject)self_17).SetValue<global::System.Double>(global::Avalonia.Controls.StackPanel.SpacingProperty, const_self_Spacing, global::Avalonia.Data.BindingPriority.Template);
														var const_stackChildren = ((global::Avalonia.Controls.Panel)self_17).Children;
														{
															// The items presenter comes first, so the overflow
															// button is placed to its right.
															var const_children_Item1 = new global::Avalonia.Controls.Presenters.ItemsPresenter();
															((global::System.ComponentModel.ISupportInitialize)const_children_Item1).BeginInit();
															((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)const_stackChildren).Add(const_children_Item1);
															{
																var var_children_Item1Result = const_children_Item1;
																// Its ItemsPanel follows the templated parent's
																// ItemsControl.ItemsPanel, and its
																// IsAnimationEnabled follows the templated parent's
																// value of that same theme property.
																var items = (global::Avalonia.Controls.Presenters.ItemsPresenter)var_children_Item1Result;
																((global::Avalonia.StyledElement)items).Name = "PART_ItemsPresenter";
																var_0 = items;
																context.AvaloniaNameScope.Register("PART_ItemsPresenter", var_0);
																((global::Avalonia.AvaloniaObject)items).Bind(global::Avalonia.Controls.Presenters.ItemsPresenter.ItemsPanelProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ItemsControl.ItemsPanelProperty)
																	.ProvideValue());
																((global::Avalonia.AvaloniaObject)items).Bind(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeProperties.IsAnimationEnabledProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeProperties.IsAnimationEnabledProperty)
																	.ProvideValue());
															}
															((global::System.ComponentModel.ISupportInitialize)const_children_Item1).EndInit();
														}
														{
															// The overflow button is the second StackPanel
															// child. Its visibility is bound rather than fixed,
															// so its slot and the 2 pixel gap depend on
															// RibbonGroup.IsOverflowButtonVisible.
															var const_children_Item1 = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonGroupOverflowButton();
															((global::System.ComponentModel.ISupportInitialize)const_children_Item1).BeginInit();
															((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)const_stackChildren).Add(const_children_Item1);
															{
																var var_children_Item1Result = const_children_Item1;
																// Its KeyTipText is taken from the same
																// CollapsedButtonKeyTipText source as the collapsed
																// button's key tip.
																var self_18 = (global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonGroupOverflowButton)var_children_Item1Result;
																((global::Avalonia.StyledElement)self_18).Name = "overflowButton";
																var_0 = self_18;
																context.AvaloniaNameScope.Register("overflowButton", var_0);
																((global::Avalonia.AvaloniaObject)self_18).Bind(global::Avalonia.Visual.IsVisibleProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonGroup.IsOverflowButtonVisibleProperty)
																	.ProvideValue());
																((global::Avalonia.AvaloniaObject)self_18).Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.KeyTipTextProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonGroup.CollapsedButtonKeyTipTextProperty)
																	.ProvideValue());
																// The tooltip comes through SetOrBind from
																// OverflowButtonToolTip, separate from the collapsed
																// button's tooltip source.
																SetOrBind(self_18, global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarButton.ToolTipProperty, global::Avalonia.Data.BindingPriority.Template, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonGroup.OverflowButtonToolTipProperty)
																	.ProvideValue());
																((global::Avalonia.AvaloniaObject)self_18).Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarControlService.RootBarControlProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarControlService.RootBarControlProperty)
																	.ProvideValue());
															}
															((global::System.ComponentModel.ISupportInitialize)const_children_Item1).EndInit();
														}
													}
													((global::System.ComponentModel.ISupportInitialize)const_children_Item0_Child).EndInit();
												}
												((global::System.ComponentModel.ISupportInitialize)const_children_Item0).EndInit();
											}
											{
												// The label row is a DockPanel in row 1 of the
												// expanded grid. It is pushed as parent because its
												// descendants use theme resource extensions.
												var const_children_Item1 = new global::Avalonia.Controls.DockPanel();
												((global::System.ComponentModel.ISupportInitialize)const_children_Item1).BeginInit();
												((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)const_headerChildren).Add(const_children_Item1);
												{
													var var_children_Item1Result = const_children_Item1;
													var self_27 = (global::Avalonia.Controls.DockPanel)var_children_Item1Result;
													context.PushParent(self_27); {
														var var_header_LauncherButtonPanelResult = self_27;
														// A margin of 0,-2,0,2 shifts the panel up by 2
														// pixels and keeps 2 pixels free below. The total
														// vertical margin is zero, so the row's height does
														// not change.
														var header_LauncherButtonPanel = (global::Avalonia.Controls.DockPanel)var_header_LauncherButtonPanelResult;
														((global::Avalonia.StyledElement)header_LauncherButtonPanel).Name = "labelRowPanel";
														var_0 = header_LauncherButtonPanel;
														context.AvaloniaNameScope.Register("labelRowPanel", var_0);
														((global::Avalonia.AvaloniaObject)header_LauncherButtonPanel).SetValue<global::System.Int32>(global::Avalonia.Controls.Grid.RowProperty, 1, global::Avalonia.Data.BindingPriority.Template);
														((global::Avalonia.AvaloniaObject)header_LauncherButtonPanel).SetValue<global::Avalonia.Thickness>(global::Avalonia.Layout.Layoutable.MarginProperty, new global::Avalonia.Thickness(0.000000, -2.000000, 0.000000, 2.000000), global::Avalonia.Data.BindingPriority.Template);
														((global::Avalonia.AvaloniaObject)header_LauncherButtonPanel).SetValue<global::System.Double>(global::Avalonia.Layout.Layoutable.MinHeightProperty, 16.000000, global::Avalonia.Data.BindingPriority.Template);
														{
															// The launcher presenter is added before the label.
															// A DockPanel fills its remaining space with the
															// last child, so the label gets whatever space the
															// right-docked presenter leaves.
															var const_labelRowChildren = ((global::Avalonia.Controls.Panel)header_LauncherButtonPanel).Children;
															{
																// PART_LauncherButtonPresenter is docked right and
																// has 3 pixels of right margin. It is centered
																// vertically within the label row.
																var const_header_LauncherButtonPanel_Item0 = new global::Avalonia.Controls.Presenters.ContentPresenter();
																((global::System.ComponentModel.ISupportInitialize)const_header_LauncherButtonPanel_Item0).BeginInit();
																((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)const_labelRowChildren).Add(const_header_LauncherButtonPanel_Item0);
																{
																	var var_header_LauncherButtonPanel_Item0Result = const_header_LauncherButtonPanel_Item0;
																	var self_29 = (global::Avalonia.Controls.Presenters.ContentPresenter)var_header_LauncherButtonPanel_Item0Result;
																	((global::Avalonia.StyledElement)self_29).Name = "PART_LauncherButtonPresenter";
																	var_0 = self_29;
																	context.AvaloniaNameScope.Register("PART_LauncherButtonPresenter", var_0);
																	((global::Avalonia.AvaloniaObject)self_29).SetValue<global::Avalonia.Controls.Dock>(global::Avalonia.Controls.DockPanel.DockProperty, global::Avalonia.Controls.Dock.Right, global::Avalonia.Data.BindingPriority.Template);
																	((global::Avalonia.AvaloniaObject)self_29).SetValue<global::Avalonia.Thickness>(global::Avalonia.Layout.Layoutable.MarginProperty, new global::Avalonia.Thickness(0.000000, 0.000000, 3.000000, 0.000000), global::Avalonia.Data.BindingPriority.Template);
																	((global::Avalonia.AvaloniaObject)self_29).SetValue<global::Avalonia.Layout.VerticalAlignment>(global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, global::Avalonia.Layout.VerticalAlignment.Center, global::Avalonia.Data.BindingPriority.Template);
																}
																((global::System.ComponentModel.ISupportInitialize)const_header_LauncherButtonPanel_Item0).EndInit();
															}
														}
														{
															var const_labelRowChildren = ((global::Avalonia.Controls.Panel)header_LauncherButtonPanel).Children;
															{
																// The MeasureAdjuster is the last DockPanel child
																// and fills the space left of the launcher
																// presenter. It wraps the label as its Child.
																var const_header_LauncherButtonPanel_Item1 = new global::QuaneniaSoftware.UI.Avalonia.Controls.MeasureAdjuster();
																((global::System.ComponentModel.ISupportInitialize)const_header_LauncherButtonPanel_Item1).BeginInit();
																((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)const_labelRowChildren).Add(const_header_LauncherButtonPanel_Item1);
																{
																	var var_header_LauncherButtonPanel_Item1Result = const_header_LauncherButtonPanel_Item1;
																	var self_33 = (global::QuaneniaSoftware.UI.Avalonia.Controls.MeasureAdjuster)var_header_LauncherButtonPanel_Item1Result;
																	context.PushParent(self_33); {
																		var var_measureAdjusterResult = self_33;
																		// VerticalRoundMode is set to RoundMode.Up at
																		// Template priority before the label child is
																		// attached.
																		var measureAdjuster = (global::QuaneniaSoftware.UI.Avalonia.Controls.MeasureAdjuster)var_measureAdjusterResult;
																		((global::Avalonia.AvaloniaObject)measureAdjuster).SetValue<global::QuaneniaSoftware.RoundMode>(global::QuaneniaSoftware.UI.Avalonia.Controls.MeasureAdjuster.VerticalRoundModeProperty, global::QuaneniaSoftware.RoundMode.Up, global::Avalonia.Data.BindingPriority.Template);
																		// The label is pushed as parent so that the theme
																		// resource extensions for its font size and
																		// foreground run with it as the current parent.
																		var const_header_Content = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.TwoLineLabel();
																		((global::System.ComponentModel.ISupportInitialize)const_header_Content).BeginInit();
																		((global::Avalonia.Controls.Decorator)measureAdjuster).Child = const_header_Content;
																		{
																			var var_header_ContentResult = const_header_Content;
																			var self_34 = (global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.TwoLineLabel)var_header_ContentResult;
																			context.PushParent(self_34); {
																				var var_header_FullLabelResult = self_34;
																				var header_FullLabel = (global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.TwoLineLabel)var_header_FullLabelResult;
																				((global::Avalonia.StyledElement)header_FullLabel).Name = "expandedLabel";
																				var_0 = header_FullLabel;
																				context.AvaloniaNameScope.Register("expandedLabel", var_0);
																				((global::Avalonia.AvaloniaObject)header_FullLabel).SetValue<global::Avalonia.Thickness>(global::Avalonia.Layout.Layoutable.MarginProperty, new global::Avalonia.Thickness(4.000000, 0.000000, 4.000000, 0.000000), global::Avalonia.Data.BindingPriority.Template);
																				((global::Avalonia.AvaloniaObject)header_FullLabel).Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.TwoLineLabel.TextProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonGroup.LabelProperty)
																					.ProvideValue());
																				// The font size comes from the title style theme
																				// resource and goes through SetOrBind, so a binding
																				// result stays live and a plain value is fixed at
																				// Template priority.
																				context.ProvideTargetProperty = global::Avalonia.Controls.Primitives.TemplatedControl.FontSizeProperty;
																				var const_header_FullLabel_FontSize = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.FontSize_TitleStyle).ProvideValue(context);
																				context.ProvideTargetProperty = null;
																				SetOrBind(header_FullLabel, global::Avalonia.Controls.Primitives.TemplatedControl.FontSizeProperty, global::Avalonia.Data.BindingPriority.Template, const_header_FullLabel_FontSize);
																				// The label's foreground comes from a theme brush
																				// and is not template bound to the group's
																				// Foreground, unlike the popup border.
																				context.ProvideTargetProperty = global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty;
																				var const_header_FullLabel_Foreground = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.Brush_Ribbon_GroupHeader_Normal_B1).ProvideValue(context);
																				context.ProvideTargetProperty = null;
																				// After the foreground, the label is set to
																				// UseSingleLine true and centered vertically within
																				// the label row.
																				SetOrBind(header_FullLabel, global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty, global::Avalonia.Data.BindingPriority.Template, const_header_FullLabel_Foreground);
																				((global::Avalonia.AvaloniaObject)header_FullLabel).SetValue<global::System.Boolean>(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.TwoLineLabel.UseSingleLineProperty, true, global::Avalonia.Data.BindingPriority.Template);
																				((global::Avalonia.AvaloniaObject)header_FullLabel).SetValue<global::Avalonia.Layout.VerticalAlignment>(global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, global::Avalonia.Layout.VerticalAlignment.Center, global::Avalonia.Data.BindingPriority.Template);
																			} context.PopParent();
																			((global::System.ComponentModel.ISupportInitialize)const_header_Content).EndInit();
																		}
																	} context.PopParent();
																	((global::System.ComponentModel.ISupportInitialize)const_header_LauncherButtonPanel_Item1).EndInit();
																}
															}
														}
													} context.PopParent();
													((global::System.ComponentModel.ISupportInitialize)const_children_Item1).EndInit();
												}
											}
										}
									} context.PopParent();
									((global::System.ComponentModel.ISupportInitialize)const_collapsed_Content).EndInit();
								}
							} context.PopParent();
							((global::System.ComponentModel.ISupportInitialize)const_children_Item3).EndInit();
						}
					}
					{
						// The separator is the root grid's third child. It is added at the root
						// level, so it is outside both the inline host and the popup.
						var const_children_Item4 = new global::Avalonia.Controls.Shapes.Rectangle();
						((global::System.ComponentModel.ISupportInitialize)const_children_Item4).BeginInit();
						((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)const_children).Add(const_children_Item4);
						{
							var var_children_Item4Result = const_children_Item4;
							var self_38 = (global::Avalonia.Controls.Shapes.Rectangle)var_children_Item4Result;
							// The separator is placed in column 1 with Width 1 and 5 pixels of
							// margin at top and bottom. If the root grid is 92 pixels tall, the
							// visible line is 82 pixels. Its Fill is template bound to
							// RibbonGroup.SeparatorBrush.
							var var_separatorResult = self_38;
							var separator = (global::Avalonia.Controls.Shapes.Rectangle)var_separatorResult;
							((global::Avalonia.StyledElement)separator).Name = "separator";
							var_0 = separator;
							context.AvaloniaNameScope.Register("separator", var_0);
							((global::Avalonia.AvaloniaObject)separator).SetValue<global::System.Int32>(global::Avalonia.Controls.Grid.ColumnProperty, 1, global::Avalonia.Data.BindingPriority.Template);
							((global::Avalonia.AvaloniaObject)separator).SetValue<global::Avalonia.Thickness>(global::Avalonia.Layout.Layoutable.MarginProperty, new global::Avalonia.Thickness(0.000000, 5.000000, 0.000000, 5.000000), global::Avalonia.Data.BindingPriority.Template);
							((global::Avalonia.AvaloniaObject)separator).SetValue<global::System.Double>(global::Avalonia.Layout.Layoutable.WidthProperty, 1.000000, global::Avalonia.Data.BindingPriority.Template);
							((global::Avalonia.AvaloniaObject)separator).Bind(global::Avalonia.Controls.Shapes.Shape.FillProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonGroup.SeparatorBrushProperty)
								.ProvideValue());
						}
						((global::System.ComponentModel.ISupportInitialize)const_children_Item4).EndInit();
					}
				}
			} context.PopParent();
			((global::System.ComponentModel.ISupportInitialize)const_result).EndInit();
			// Returned after the root's EndInit, so the caller receives a Grid whose whole subtree
			// has finished initialization.
			return const_result;

			// Static local helper shared by every SetOrBind call above. It captures nothing and
			// needs the target, the property, the priority to use for plain values, and the value
			// itself.
			static void SetOrBind(global::Avalonia.AvaloniaObject target, global::Avalonia.AvaloniaProperty property, global::Avalonia.Data.BindingPriority priority, object value)
			{
				// A BindingBase value is bound, and the priority argument is not passed in that
				// case. Any other value, null included, is stored with SetValue at the given
				// priority.
				if (value is global::Avalonia.Data.BindingBase binding)
					target.Bind(property, binding);
				else
					target.SetValue(property, value, priority);
			}
            }
        }
    }
}
