/*
 * Builds the control theme for BarSplitButton from a service provider and returns it as an object.
 * The theme inherits from the Basic control theme, then sets a fixed Background and BorderBrush
 * and a themed Foreground on the button itself. After that it adds one nested style per
 * interaction state: checked, focus, hover, hover indicator, pressed, open flyout, command or
 * popup unavailable, and disabled. Each state restyles up to three named template parts: the
 * Border "contentArea", the Rectangle "separator" and the Border "PART_PopupToggle". A single
 * context is shared by the whole build. Its parent stack is pushed before each object is
 * configured and popped before that object is attached, and its ProvideTargetProperty is set only
 * for the duration of each markup-extension call.
 */
#pragma warning disable 105
#pragma warning disable 1591
#pragma warning disable 169
#pragma warning disable 414

namespace CompiledAvaloniaXaml
{
	using global::System;

	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
	public partial class dw
	{



		partial class XamlClosure_1
		{
			/// <summary>
			/// Returns a fully populated ControlTheme typed as object, so callers must cast it.
			/// Every style and setter is attached before the return, so the caller gets a complete
			/// theme. If any ProvideValue call throws, the exception escapes and no partial theme
			/// is returned.
			/// </summary>
			public static object Build_167(global::System.IServiceProvider prov)
			{
				// The context created here is the one object threaded through the whole method. It
				// is cast to IServiceProvider for every ProvideValue call below, and its parent
				// stack is what those extensions can inspect while a value is being resolved.
				var __parentContext = CreateContext(prov);
				// The root theme. Every top-level state style below is added directly to this
				// object, and it is the value returned at the end.
				var __root = new global::Avalonia.Styling.ControlTheme();
				// Pushes the root first so it sits at the bottom of the parent stack for the
				// entire build. The matching PopParent is the last statement before the return, so
				// each inner push must be balanced by its own pop.
				__parentContext.PushParent (__root);
				// The target type is set before any style is added, so nested selectors that start
				// from Nesting(null) resolve against BarSplitButton.
				__root.TargetType =
					typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitButton);
				// Both aliases refer to the same root object. p_0421 is used only to assign
				// BasedOn. p_0420 is the handle through which every top-level setter and state
				// style is added, via the o_03xx copies made before each block.
				var p_0420 = __root;
				var p_0421 = __root;
				// Creates the markup extension that supplies the base theme, using the Basic theme
				// kind. It is only constructed here; the value is obtained inside the block below,
				// once the target property has been announced.
				var marj_0421 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ControlThemeExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ControlThemeKind.@Basic))
					;
						// The context is aliased rather than re-created, so the extension sees the
						// same parent stack, which currently holds only the root theme.
						var reg_0411 =  __parentContext;
				object val_0421;
				{
					// Announces ControlTheme.BasedOn as the property being filled, so the
					// extension knows what kind of value is requested. It is cleared right after
					// the call so that no later extension sees a stale target.
					__parentContext.ProvideTargetProperty = XamlIlHelpers.ControlThemeBasedOnProperty();
					// The result is stored as object and cast to ControlTheme only on assignment.
					// A non-theme result would make that cast throw, while a null result passes
					// through and leaves BasedOn unset.
					val_0421 = marj_0421 . ProvideValue((global::System.IServiceProvider) reg_0411)
					;
					__parentContext.ProvideTargetProperty = null;
				}
				// With BasedOn set, any property this theme sets overrides the value inherited
				// from the Basic theme. The two setters that follow give the button's own
				// Background and BorderBrush one fixed brush value from the same constant,
				// independent of any theme resource.
				p_0421 . BasedOn =
					(global::Avalonia.Styling.ControlTheme) val_0421;
				((global::Avalonia.Styling.StyleBase)p_0420).Add ((new global::Avalonia.Styling.Setter(){Property = global::Avalonia.Controls.Primitives.TemplatedControl
					.BackgroundProperty,Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(16777215u)}))
					;
				((global::Avalonia.Styling.StyleBase)p_0420).Add ((new global::Avalonia.Styling.Setter(){Property = global::Avalonia.Controls.Primitives.TemplatedControl
					.BorderBrushProperty,Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(16777215u)}))
					;
				// Starts the button-level Foreground setter. Unlike the two fixed brushes above,
				// its value comes from a theme resource, so it follows whatever that resource
				// currently provides.
				var o_0388 = p_0420;
				var marj_0422 = (new global::Avalonia.Styling.Setter())
					;
				var s_0422 = marj_0422;
				// The setter is pushed as the nearest parent while its value is resolved, so the
				// resource extension below sees this Setter above the root theme on the stack.
				__parentContext.PushParent (marj_0422);
				s_0422 . Property =
					global::Avalonia.Controls.Primitives.TemplatedControl .ForegroundProperty;
				var s_0423 = marj_0422;
				// Requests the TextControlForeground theme resource. The value it returns is what
				// the button's Foreground becomes unless a later state style overrides it.
				var marj_0423 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.@TextControlForeground))
					;
						var reg_0413 =  __parentContext;
				{
					// Announces Setter.Value as the target property, so the extension supplies a
					// value suitable for a setter rather than for a control property directly.
					__parentContext.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
					s_0423 . Value =
						marj_0423 . ProvideValue((global::System.IServiceProvider) reg_0413);
					__parentContext.ProvideTargetProperty = null;
				}
				// The pop happens before the Add so the stack is back to just the root when the
				// next block starts. Skipping it would leave this Setter as the apparent parent
				// for every later extension.
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)o_0388).Add (marj_0422)
					;
				var o_0389 = p_0420;
				// The first nested state style. Like every block below, it is pushed while built,
				// receives its own setters, is popped, and only then is added to the root.
				var marj_0424 = (new global::Avalonia.Styling.Style())
					;
				var s_0424 = marj_0424;
				__parentContext.PushParent (marj_0424);
				// Matches the template's Border named contentArea while the button carries the
				// :checked pseudo-class. Reading inside out: Nesting is the themed button, Class
				// adds :checked, Template steps into its template, OfType picks Border, and Name
				// requires contentArea.
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . Name (global::Avalonia.Styling.Selectors . OfType (global::Avalonia.Styling.Selectors . Template (global::Avalonia.Styling.Selectors . Class (global::Avalonia.Styling.Selectors . Nesting (null), ":checked")), typeof (global::Avalonia.Controls.Border)), "contentArea")
					;
				var s_0425 = marj_0424;
				var marj_0425 = (new global::Avalonia.Styling.Setter())
					;
				// s_0422 is reused as a scratch handle for each new setter; only its latest
				// assignment matters. marj_0425 is the setter that gets added to the checked style
				// a few lines below.
				s_0422 = marj_0425;
				__parentContext.PushParent (marj_0425);
				// While checked, the contentArea border uses the ControlBorder resource. This
				// setter writes Border.BorderBrushProperty on the template part, not the button's
				// own BorderBrush set earlier.
				s_0422 . Property =
					global::Avalonia.Controls.Border . BorderBrushProperty;
				var s_0426 = marj_0425;
				var marj_0426 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.@ControlBorder))
					;
						var reg_0415 =  __parentContext;
				{
					__parentContext.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
					s_0426 . Value =
						marj_0426 . ProvideValue((global::System.IServiceProvider) reg_0415);
					__parentContext.ProvideTargetProperty = null;
				}
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0425).Add (marj_0425)
					;
				// Pops the checked style itself before attaching it to the root. Each style is
				// therefore popped after all of its children and before its own Add, which keeps
				// the stack nested correctly.
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)o_0389).Add (marj_0424)
					;
				var o_0390 = p_0420;
				var marj_0427 = (new global::Avalonia.Styling.Style())
					;
				s_0424 = marj_0427;
				__parentContext.PushParent (marj_0427);
				// Not(previous, argument) keeps the previous selector and excludes the argument,
				// so this matches "focus-within and not pointerover". While that holds,
				// contentArea gets the ControlBackground brush; hovering removes this style and
				// hands the background to the hover styles.
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . Name (global::Avalonia.Styling.Selectors . OfType (global::Avalonia.Styling.Selectors . Template (global::Avalonia.Styling.Selectors .
																												 Not (global::Avalonia.Styling.Selectors . Class (global::Avalonia.Styling.Selectors . Nesting (null), ":focus-within"), global::Avalonia.Styling.Selectors . Class (null, ":pointerover"))), typeof (global::Avalonia.Controls.Border)), "contentArea")
					;
				// s_0425 now refers to the focus-within style, so the Add at the end of this block
				// attaches the background setter to that style rather than to the checked style it
				// pointed to before.
				s_0425 = marj_0427;
				var marj_0428 = (new global::Avalonia.Styling.Setter())
					;
				s_0422 = marj_0428;
				__parentContext.PushParent (marj_0428);
				s_0422 . Property = 
					global::Avalonia.Controls.Border . BackgroundProperty;
				var s_0427 = marj_0428;
				var marj_0429 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.@ControlBackground))
					;
						var reg_0417 =  __parentContext;
				{
					__parentContext.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
					s_0427 . Value =
						marj_0429 . ProvideValue((global::System.IServiceProvider) reg_0417);
					__parentContext.ProvideTargetProperty = null;
				}
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0425).Add (marj_0428)
					;
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)o_0390).Add (marj_0427)
					;
				var o_0391 = p_0420;
				var marj_0430 = (new global::Avalonia.Styling.Style())
					;
				s_0424 = marj_0430;
				__parentContext.PushParent (marj_0430);
				// Unlike the previous block, this one tests :focus-visible rather than
				// :focus-within. It targets the Rectangle named separator and sets Shape.Fill
				// rather than a Border property, so focus is shown on the separator only while the
				// pointer is not over the button.
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . Name (global::Avalonia.Styling.Selectors . OfType (global::Avalonia.Styling.Selectors . Template (global::Avalonia.Styling.Selectors .
																												 Not (global::Avalonia.Styling.Selectors . Class (global::Avalonia.Styling.Selectors . Nesting (null), ":focus-visible"), global::Avalonia.Styling.Selectors . Class (null, ":pointerover"))), typeof (global::Avalonia.Controls.Shapes.Rectangle)), "separator")
					;
				s_0425 = marj_0430;
				var marj_0431 = (new global::Avalonia.Styling.Setter())
					;
				s_0422 = marj_0431;
				__parentContext.PushParent (marj_0431);
				s_0422 . Property =
					global::Avalonia.Controls.Shapes.Shape . FillProperty;
				var s_0428 = marj_0431;
				var marj_0432 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.@ControlBorder))
					;
						var reg_0419 =  __parentContext;
				{
					__parentContext.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
					s_0428 . Value =
						marj_0432 . ProvideValue((global::System.IServiceProvider) reg_0419);
					__parentContext.ProvideTargetProperty = null;
				}
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0425).Add (marj_0431)
					;
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)o_0391).Add (marj_0430)
					;
				var o_0392 = p_0420;
				// This outer style holds three child styles. Their selectors each begin with
				// Nesting, which resolves to this style's own selector, so the children apply only
				// while the outer condition holds.
				var marj_0433 = (new global::Avalonia.Styling.Style())
					;
				s_0424 = marj_0433;
				__parentContext.PushParent (marj_0433);
				// Matches a hovered button that does not also carry :pointerover-indicator.
				// Hovering alone restyles the whole button here, while the indicator variant is
				// handled separately two blocks below.
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . Not (global::Avalonia.Styling.Selectors . Class (global::Avalonia.Styling.Selectors . Nesting (null), ":pointerover"), global::Avalonia.Styling.Selectors . Class (null, ":pointerover-indicator"))
					;
				var s_0429 = marj_0433;
				var marj_0434 = (new global::Avalonia.Styling.Style())
					;
				s_0424 = marj_0434;
				__parentContext.PushParent (marj_0434);
				// The child selector begins from Nesting with no extra class, so the only
				// requirement beyond the parent's hover condition is the template path to the
				// contentArea Border.
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . Name (global::Avalonia.Styling.Selectors . OfType (global::Avalonia.Styling.Selectors . Template (global::Avalonia.Styling.Selectors . Nesting (null)), typeof (global::Avalonia.Controls.Border)), "contentArea")
					;
				var s_0430 = marj_0434;
				var marj_0435 = (new global::Avalonia.Styling.Setter())
					;
				s_0422 = marj_0435;
				__parentContext.PushParent (marj_0435);
				s_0422 . Property =
					global::Avalonia.Controls.Border . BackgroundProperty;
				var s_0431 = marj_0435;
				// While hovered, contentArea's Background comes from ControlBackground; the setter
				// after this one gives its border the ControlFillHover resource.
				var marj_0436 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.@ControlBackground))
					;
						var reg_0421 =  __parentContext;
				{
					__parentContext.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
					s_0431 . Value =
						marj_0436 . ProvideValue((global::System.IServiceProvider) reg_0421);
					__parentContext.ProvideTargetProperty = null;
				}
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0430).Add (marj_0435)
					;
				var s_0432 = marj_0434;
				var marj_0437 = (new global::Avalonia.Styling.Setter())
					;
				s_0422 = marj_0437;
				__parentContext.PushParent (marj_0437);
				s_0422 . Property =
					global::Avalonia.Controls.Border . BorderBrushProperty;
				var s_0433 = marj_0437;
				var marj_0438 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.@ControlFillHover))
					;
						var reg_0423 =  __parentContext;
				{
					__parentContext.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
					s_0433 . Value =
						marj_0438 . ProvideValue((global::System.IServiceProvider) reg_0423);
					__parentContext.ProvideTargetProperty = null;
				}
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0432).Add (marj_0437)
					;
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0429).Add (marj_0434)
					;
				var s_0434 = marj_0433;
				var marj_0439 = (new global::Avalonia.Styling.Style())
					;
				s_0424 = marj_0439;
				__parentContext.PushParent (marj_0439);
				// The separator keeps the ControlBorder fill during plain hover, so it stays
				// visible between contentArea and the popup toggle.
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . Name (global::Avalonia.Styling.Selectors . OfType (global::Avalonia.Styling.Selectors . Template (global::Avalonia.Styling.Selectors . Nesting (null)), typeof (global::Avalonia.Controls.Shapes.Rectangle)), "separator")
					;
				s_0425 = marj_0439;
				var marj_0440 = (new global::Avalonia.Styling.Setter())
					;
				s_0422 = marj_0440;
				__parentContext.PushParent (marj_0440);
				s_0422 . Property =
					global::Avalonia.Controls.Shapes.Shape . FillProperty;
				var s_0435 = marj_0440;
				var marj_0441 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.@ControlBorder))
					;
						var reg_0425 =  __parentContext;
				{
					__parentContext.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
					s_0435 . Value =
						marj_0441 . ProvideValue((global::System.IServiceProvider) reg_0425);
					__parentContext.ProvideTargetProperty = null;
				}
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0425).Add (marj_0440)
					;
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0434).Add (marj_0439)
					;
				var s_0436 = marj_0433;
				var marj_0442 = (new global::Avalonia.Styling.Style())
					;
				s_0424 = marj_0442;
				__parentContext.PushParent (marj_0442);
				// During plain hover the popup toggle's border also uses ControlBorder. Its
				// background is left unchanged here, unlike in the indicator variant, which also
				// paints it.
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . Name (global::Avalonia.Styling.Selectors . OfType (global::Avalonia.Styling.Selectors . Template (global::Avalonia.Styling.Selectors . Nesting (null)), typeof (global::Avalonia.Controls.Border)), "PART_PopupToggle")
					;
				s_0425 = marj_0442;
				var marj_0443 = (new global::Avalonia.Styling.Setter())
					;
				s_0422 = marj_0443;
				__parentContext.PushParent (marj_0443);
				s_0422 . Property =
					global::Avalonia.Controls.Border . BorderBrushProperty;
				var s_0437 = marj_0443;
				var marj_0444 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.@ControlBorder))
					;
						var reg_0427 =  __parentContext;
				{
					__parentContext.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
					s_0437 . Value =
						marj_0444 . ProvideValue((global::System.IServiceProvider) reg_0427);
					__parentContext.ProvideTargetProperty = null;
				}
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0425).Add (marj_0443)
					;
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0436).Add (marj_0442)
					;
				// Only after all three children are attached is the outer hover style popped and
				// added to the root. Attaching it earlier would not lose the children, but it
				// would break the push and pop balance that each extension call relies on.
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)o_0392).Add (marj_0433)
					;
				var o_0393 = p_0420;
				var marj_0445 = (new global::Avalonia.Styling.Style())
					;
				s_0424 = marj_0445;
				__parentContext.PushParent (marj_0445);
				// Matches whenever :pointerover-indicator is present, with no :pointerover test.
				// Compared with plain hover, the emphasis moves: contentArea gets only a
				// ControlBorder border, while PART_PopupToggle receives the ControlBackground
				// background and the ControlFillHover border.
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . Class (global::Avalonia.Styling.Selectors . Nesting (null), ":pointerover-indicator")
					;
				var s_0438 = marj_0445;
				var marj_0446 = (new global::Avalonia.Styling.Style())
					;
				s_0424 = marj_0446;
				__parentContext.PushParent (marj_0446);
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . Name (global::Avalonia.Styling.Selectors . OfType (global::Avalonia.Styling.Selectors . Template (global::Avalonia.Styling.Selectors . Nesting (null)), typeof (global::Avalonia.Controls.Border)), "contentArea")
					;
				var s_0439 = marj_0446;
				var marj_0447 = (new global::Avalonia.Styling.Setter())
					;
				s_0422 = marj_0447;
				__parentContext.PushParent (marj_0447);
				s_0422 . Property =
					global::Avalonia.Controls.Border . BorderBrushProperty;
				var s_0440 = marj_0447;
				var marj_0448 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.@ControlBorder))
					;
						var reg_0429 =  __parentContext;
				{
					__parentContext.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
					s_0440 . Value =
						marj_0448 . ProvideValue((global::System.IServiceProvider) reg_0429);
					__parentContext.ProvideTargetProperty = null;
				}
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0439).Add (marj_0447)
					;
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0438).Add (marj_0446)
					;
				var s_0441 = marj_0445;
				var marj_0449 = (new global::Avalonia.Styling.Style())
					;
				s_0424 = marj_0449;
				__parentContext.PushParent (marj_0449);
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . Name (global::Avalonia.Styling.Selectors . OfType (global::Avalonia.Styling.Selectors . Template (global::Avalonia.Styling.Selectors . Nesting (null)), typeof (global::Avalonia.Controls.Shapes.Rectangle)), "separator")
					;
				s_0425 = marj_0449;
				var marj_0450 = (new global::Avalonia.Styling.Setter())
					;
				s_0422 = marj_0450;
				__parentContext.PushParent (marj_0450);
				s_0422 . Property =
					global::Avalonia.Controls.Shapes.Shape . FillProperty;
				var s_0442 = marj_0450;
				var marj_0451 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.@ControlBorder))
					;
						var reg_0431 =  __parentContext;
				{
					__parentContext.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
					s_0442 . Value =
						marj_0451 . ProvideValue((global::System.IServiceProvider) reg_0431);
					__parentContext.ProvideTargetProperty = null;
				}
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0425).Add (marj_0450)
					;
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0441).Add (marj_0449)
					;
				// Third child of the indicator style. It is the only child here with two setters,
				// first Background and then BorderBrush, each resolved with the setter as the
				// nearest parent and the style one level below it.
				var s_0443 = marj_0445;
				var marj_0452 = (new global::Avalonia.Styling.Style())
					;
				s_0424 = marj_0452;
				__parentContext.PushParent (marj_0452);
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . Name (global::Avalonia.Styling.Selectors . OfType (global::Avalonia.Styling.Selectors . Template (global::Avalonia.Styling.Selectors . Nesting (null)), typeof (global::Avalonia.Controls.Border)), "PART_PopupToggle")
					;
				var s_0444 = marj_0452;
				var marj_0453 = (new global::Avalonia.Styling.Setter())
					;
				s_0422 = marj_0453;
				__parentContext.PushParent (marj_0453);
				s_0422 . Property = 
					global::Avalonia.Controls.Border . BackgroundProperty;
				var s_0445 = marj_0453;
				var marj_0454 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.@ControlBackground))
					;
						var reg_0433 =  __parentContext;
				{
					__parentContext.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
					s_0445 . Value =
						marj_0454 . ProvideValue((global::System.IServiceProvider) reg_0433);
					__parentContext.ProvideTargetProperty = null;
				}
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0444).Add (marj_0453)
					;
				var s_0446 = marj_0452;
				var marj_0455 = (new global::Avalonia.Styling.Setter())
					;
				s_0422 = marj_0455;
				__parentContext.PushParent (marj_0455);
				s_0422 . Property =
					global::Avalonia.Controls.Border . BorderBrushProperty;
				var s_0447 = marj_0455;
				var marj_0456 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.@ControlFillHover))
					;
						var reg_0435 =  __parentContext;
				{
					__parentContext.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
					s_0447 . Value =
						marj_0456 . ProvideValue((global::System.IServiceProvider) reg_0435);
					__parentContext.ProvideTargetProperty = null;
				}
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0446).Add (marj_0455)
					;
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0443).Add (marj_0452)
					;
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)o_0393).Add (marj_0445)
					;
				// Styles added later to the same theme take precedence when several match and set
				// the same property. So this pressed block overrides the hover block that precedes
				// it: for a button that is both hovered and pressed, contentArea's Background is
				// set first to ControlBackground, then to ControlBackgroundPressed, and the latter
				// shows.
				var o_0394 = p_0420;
				var marj_0457 = (new global::Avalonia.Styling.Style())
					;
				s_0424 = marj_0457;
				__parentContext.PushParent (marj_0457);
				// While pressed, contentArea and PART_PopupToggle both get the pressed background
				// and the ControlFillPressed border, so the whole split button looks pressed
				// together, and the separator keeps its ControlBorder fill.
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . Class (global::Avalonia.Styling.Selectors . Nesting (null), ":pressed")
					;
				var s_0448 = marj_0457;
				var marj_0458 = (new global::Avalonia.Styling.Style())
					;
				s_0424 = marj_0458;
				__parentContext.PushParent (marj_0458);
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . Name (global::Avalonia.Styling.Selectors . OfType (global::Avalonia.Styling.Selectors . Template (global::Avalonia.Styling.Selectors . Nesting (null)), typeof (global::Avalonia.Controls.Border)), "contentArea")
					;
				var s_0449 = marj_0458;
				var marj_0459 = (new global::Avalonia.Styling.Setter())
					;
				s_0422 = marj_0459;
				__parentContext.PushParent (marj_0459);
				s_0422 . Property = 
					global::Avalonia.Controls.Border . BackgroundProperty;
				var s_0450 = marj_0459;
				var marj_0460 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.@ControlBackgroundPressed))
					;
						var reg_0437 =  __parentContext;
				{
					__parentContext.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
					s_0450 . Value =
						marj_0460 . ProvideValue((global::System.IServiceProvider) reg_0437);
					__parentContext.ProvideTargetProperty = null;
				}
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0449).Add (marj_0459)
					;
				var s_0451 = marj_0458;
				var marj_0461 = (new global::Avalonia.Styling.Setter())
					;
				s_0422 = marj_0461;
				__parentContext.PushParent (marj_0461);
				s_0422 . Property =
					global::Avalonia.Controls.Border . BorderBrushProperty;
				var s_0452 = marj_0461;
				var marj_0462 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.@ControlFillPressed))
					;
						var reg_0439 =  __parentContext;
				{
					__parentContext.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
					s_0452 . Value =
						marj_0462 . ProvideValue((global::System.IServiceProvider) reg_0439);
					__parentContext.ProvideTargetProperty = null;
				}
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0451).Add (marj_0461)
					;
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0448).Add (marj_0458)
					;
				var s_0453 = marj_0457;
				var marj_0463 = (new global::Avalonia.Styling.Style())
					;
				s_0424 = marj_0463;
				__parentContext.PushParent (marj_0463);
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . Name (global::Avalonia.Styling.Selectors . OfType (global::Avalonia.Styling.Selectors . Template (global::Avalonia.Styling.Selectors . Nesting (null)), typeof (global::Avalonia.Controls.Shapes.Rectangle)), "separator")
					;
				s_0425 = marj_0463;
				var marj_0464 = (new global::Avalonia.Styling.Setter())
					;
				s_0422 = marj_0464;
				__parentContext.PushParent (marj_0464);
				s_0422 . Property =
					global::Avalonia.Controls.Shapes.Shape . FillProperty;
				var s_0454 = marj_0464;
				var marj_0465 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.@ControlBorder))
					;
						var reg_0441 =  __parentContext;
				{
					__parentContext.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
					s_0454 . Value =
						marj_0465 . ProvideValue((global::System.IServiceProvider) reg_0441);
					__parentContext.ProvideTargetProperty = null;
				}
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0425).Add (marj_0464)
					;
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0453).Add (marj_0463)
					;
				var s_0455 = marj_0457;
				var marj_0466 = (new global::Avalonia.Styling.Style())
					;
				s_0424 = marj_0466;
				__parentContext.PushParent (marj_0466);
				// The popup toggle gets the same pressed background and border as contentArea,
				// repeated here because each named part needs its own selector.
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . Name (global::Avalonia.Styling.Selectors . OfType (global::Avalonia.Styling.Selectors . Template (global::Avalonia.Styling.Selectors . Nesting (null)), typeof (global::Avalonia.Controls.Border)), "PART_PopupToggle")
					;
				s_0425 = marj_0466;
				var marj_0467 = (new global::Avalonia.Styling.Setter())
					;
				s_0422 = marj_0467;
				__parentContext.PushParent (marj_0467);
				s_0422 . Property = 
					global::Avalonia.Controls.Border . BackgroundProperty;
				var s_0456 = marj_0467;
				var marj_0468 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.@ControlBackgroundPressed))
					;
						var reg_0443 =  __parentContext;
				{
					__parentContext.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
					s_0456 . Value =
						marj_0468 . ProvideValue((global::System.IServiceProvider) reg_0443);
					__parentContext.ProvideTargetProperty = null;
				}
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0425).Add (marj_0467)
					;
				var s_0457 = marj_0466;
				var marj_0469 = (new global::Avalonia.Styling.Setter())
					;
				s_0422 = marj_0469;
				__parentContext.PushParent (marj_0469);
				s_0422 . Property =
					global::Avalonia.Controls.Border . BorderBrushProperty;
				var s_0458 = marj_0469;
				var marj_0470 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.@ControlFillPressed))
					;
						var reg_0445 =  __parentContext;
				{
					__parentContext.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
					s_0458 . Value =
						marj_0470 . ProvideValue((global::System.IServiceProvider) reg_0445);
					__parentContext.ProvideTargetProperty = null;
				}
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0457).Add (marj_0469)
					;
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0455).Add (marj_0466)
					;
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)o_0394).Add (marj_0457)
					;
				// The flyout-open block comes after pressed, so where both match, its setters for
				// the same template parts take precedence.
				var o_0395 = p_0420;
				var marj_0471 = (new global::Avalonia.Styling.Style())
					;
				s_0424 = marj_0471;
				__parentContext.PushParent (marj_0471);
				// While the flyout is open, contentArea falls back to a plain ControlBorder
				// border, and PART_PopupToggle takes the pressed background and border. This marks
				// the toggle as the active half.
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . Class (global::Avalonia.Styling.Selectors . Nesting (null), ":flyout-open")
					;
				var s_0459 = marj_0471;
				var marj_0472 = (new global::Avalonia.Styling.Style())
					;
				s_0424 = marj_0472;
				__parentContext.PushParent (marj_0472);
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . Name (global::Avalonia.Styling.Selectors . OfType (global::Avalonia.Styling.Selectors . Template (global::Avalonia.Styling.Selectors . Nesting (null)), typeof (global::Avalonia.Controls.Border)), "contentArea")
					;
				var s_0460 = marj_0472;
				var marj_0473 = (new global::Avalonia.Styling.Setter())
					;
				s_0422 = marj_0473;
				__parentContext.PushParent (marj_0473);
				s_0422 . Property =
					global::Avalonia.Controls.Border . BorderBrushProperty;
				var s_0461 = marj_0473;
				var marj_0474 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.@ControlBorder))
					;
						var reg_0447 =  __parentContext;
				{
					__parentContext.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
					s_0461 . Value =
						marj_0474 . ProvideValue((global::System.IServiceProvider) reg_0447);
					__parentContext.ProvideTargetProperty = null;
				}
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0460).Add (marj_0473)
					;
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0459).Add (marj_0472)
					;
				var s_0462 = marj_0471;
				var marj_0475 = (new global::Avalonia.Styling.Style())
					;
				s_0424 = marj_0475;
				__parentContext.PushParent (marj_0475);
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . Name (global::Avalonia.Styling.Selectors . OfType (global::Avalonia.Styling.Selectors . Template (global::Avalonia.Styling.Selectors . Nesting (null)), typeof (global::Avalonia.Controls.Shapes.Rectangle)), "separator")
					;
				s_0425 = marj_0475;
				var marj_0476 = (new global::Avalonia.Styling.Setter())
					;
				s_0422 = marj_0476;
				__parentContext.PushParent (marj_0476);
				s_0422 . Property =
					global::Avalonia.Controls.Shapes.Shape . FillProperty;
				var s_0463 = marj_0476;
				var marj_0477 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.@ControlBorder))
					;
						var reg_0449 =  __parentContext;
				{
					__parentContext.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
					s_0463 . Value =
						marj_0477 . ProvideValue((global::System.IServiceProvider) reg_0449);
					__parentContext.ProvideTargetProperty = null;
				}
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0425).Add (marj_0476)
					;
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0462).Add (marj_0475)
					;
				var s_0464 = marj_0471;
				var marj_0478 = (new global::Avalonia.Styling.Style())
					;
				s_0424 = marj_0478;
				__parentContext.PushParent (marj_0478);
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . Name (global::Avalonia.Styling.Selectors . OfType (global::Avalonia.Styling.Selectors . Template (global::Avalonia.Styling.Selectors . Nesting (null)), typeof (global::Avalonia.Controls.Border)), "PART_PopupToggle")
					;
				// s_0425 still points at this PART_PopupToggle style for both of its setters. The
				// second setter below is added through the same handle, so both land in the
				// open-flyout toggle style.
				s_0425 = marj_0478;
				var marj_0502 = (new global::Avalonia.Styling.Setter())
					;
				s_0422 = marj_0502;
				__parentContext.PushParent (marj_0502);
				s_0422 . Property =
					global::Avalonia.Controls.Border . BackgroundProperty;
				var s_0486 = marj_0502;
				var marj_0503 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.@ControlBackgroundPressed))
					;
						var reg_0464 =  __parentContext;
				{
					__parentContext.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
					s_0486 . Value =
						marj_0503 . ProvideValue((global::System.IServiceProvider) reg_0464);
					__parentContext.ProvideTargetProperty = null;
				}
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0425).Add (marj_0502)
					;
				// Second setter of the open-flyout toggle style. It has no separate style alias
				// and is attached through s_0425, which still refers to the same style.
				var marj_0479 = (new global::Avalonia.Styling.Setter())
					;
				s_0422 = marj_0479;
				__parentContext.PushParent (marj_0479);
				s_0422 . Property =
					global::Avalonia.Controls.Border . BorderBrushProperty;
				var s_0465 = marj_0479;
				var marj_0480 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.@ControlFillPressed))
					;
						var reg_0451 =  __parentContext;
				{
					__parentContext.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
					s_0465 . Value =
						marj_0480 . ProvideValue((global::System.IServiceProvider) reg_0451);
					__parentContext.ProvideTargetProperty = null;
				}
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0425).Add (marj_0479)
					;
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0464).Add (marj_0478)
					;
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)o_0395).Add (marj_0471)
					;
				var o_0396 = p_0420;
				var marj_0481 = (new global::Avalonia.Styling.Style())
					;
				s_0424 = marj_0481;
				__parentContext.PushParent (marj_0481);
				// Matches when the button's CanEffectivelyExecuteProperty equals false. It sits
				// after the state styles, so its contentArea background overrides their hover and
				// pressed backgrounds whenever the command half cannot run.
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . PropertyEquals (global::Avalonia.Styling.Selectors . Nesting (null), global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase
																		 .CanEffectivelyExecuteProperty, false)
					;
				var s_0466 = marj_0481;
				var marj_0482 = (new global::Avalonia.Styling.Style())
					;
				s_0424 = marj_0482;
				__parentContext.PushParent (marj_0482);
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . Name (global::Avalonia.Styling.Selectors . OfType (global::Avalonia.Styling.Selectors . Template (global::Avalonia.Styling.Selectors . Nesting (null)), typeof (global::Avalonia.Controls.Border)), "contentArea")
					;
				// contentArea's Background is forced to the same fixed brush constant used for the
				// button's own brushes, which replaces any themed background from earlier styles.
				var s_0467 = marj_0482;
				((global::Avalonia.Styling.StyleBase)s_0467).Add ((new global::Avalonia.Styling.Setter(){Property = global::Avalonia.Controls.Border .BackgroundProperty,Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(16777215u)}))
					;
				var s_0468 = marj_0482;
				var marj_0483 = (new global::Avalonia.Styling.Setter())
					;
				s_0422 = marj_0483;
				__parentContext.PushParent (marj_0483);
				// TextElement.Foreground is an inherited attached property, so setting it on the
				// Border recolors text inside contentArea with ControlForegroundDisabled without
				// touching the button's own Foreground.
				s_0422 . Property =
					global::Avalonia.Controls.Documents.TextElement . ForegroundProperty;
				var s_0469 = marj_0483;
				var marj_0484 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.@ControlForegroundDisabled))
					;
						var reg_0453 =  __parentContext;
				{
					__parentContext.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
					s_0469 . Value =
						marj_0484 . ProvideValue((global::System.IServiceProvider) reg_0453);
					__parentContext.ProvideTargetProperty = null;
				}
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0468).Add (marj_0483)
					;
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0466).Add (marj_0482)
					;
				var s_0470 = marj_0481;
				var marj_0485 = (new global::Avalonia.Styling.Style())
					;
				s_0424 = marj_0485;
				__parentContext.PushParent (marj_0485);
				var s_0471 = marj_0485;
				// Or matches if either listed selector matches. Both alternatives start from
				// Nesting, so they are still confined to the parent's condition. Example: with the
				// command unavailable and the pointer over the button, the first alternative
				// matches and contentArea's border becomes ControlFillHigh; an open flyout matches
				// the second alternative and gives the same result.
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . Or (new global::System.Collections.Generic.List<global::Avalonia.Styling.Selector>(){global::Avalonia.Styling.Selectors .Name (global::Avalonia.Styling.Selectors .OfType (global::Avalonia.Styling.Selectors . Template (global::Avalonia.Styling.Selectors . Class (global::Avalonia.Styling.Selectors . Nesting (null), ":pointerover")), typeof (global::Avalonia.Controls.Border)), "contentArea"), global::Avalonia.Styling.Selectors .Name (global::Avalonia.Styling.Selectors . OfType (global::Avalonia.Styling.Selectors . Template (global::Avalonia.Styling.Selectors . Class (global::Avalonia.Styling.Selectors . Nesting (null), ":flyout-open")), typeof (global::Avalonia.Controls.Border)), "contentArea")})
					;
				var marj_0486 = (new global::Avalonia.Styling.Setter())
					;
				s_0422 = marj_0486;
				__parentContext.PushParent (marj_0486);
				s_0422 . Property =
					global::Avalonia.Controls.Border . BorderBrushProperty;
				var s_0472 = marj_0486;
				var marj_0487 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.@ControlFillHigh))
					;
						var reg_0455 =  __parentContext;
				{
					__parentContext.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
					s_0472 . Value =
						marj_0487 . ProvideValue((global::System.IServiceProvider) reg_0455);
					__parentContext.ProvideTargetProperty = null;
				}
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0471).Add (marj_0486)
					;
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0470).Add (marj_0485)
					;
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)o_0396).Add (marj_0481)
					;
				var o_0397 = p_0420;
				var marj_0488 = (new global::Avalonia.Styling.Style())
					;
				s_0424 = marj_0488;
				__parentContext.PushParent (marj_0488);
				// Mirrors the previous block for the popup half. When
				// CanEffectivelyOpenPopupProperty is false, PART_PopupToggle gets the fixed
				// background and disabled text color, while contentArea is left alone.
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . PropertyEquals (global::Avalonia.Styling.Selectors . Nesting (null), global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase
																		 .CanEffectivelyOpenPopupProperty, false)
					;
				var s_0473 = marj_0488;
				var marj_0489 = (new global::Avalonia.Styling.Style())
					;
				s_0424 = marj_0489;
				__parentContext.PushParent (marj_0489);
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . Name (global::Avalonia.Styling.Selectors . OfType (global::Avalonia.Styling.Selectors . Template (global::Avalonia.Styling.Selectors . Nesting (null)), typeof (global::Avalonia.Controls.Border)), "PART_PopupToggle")
					;
				var s_0474 = marj_0489;
				((global::Avalonia.Styling.StyleBase)s_0474).Add ((new global::Avalonia.Styling.Setter(){Property = global::Avalonia.Controls.Border .BackgroundProperty,Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(16777215u)}))
					;
				var s_0475 = marj_0489;
				var marj_0490 = (new global::Avalonia.Styling.Setter())
					;
				s_0422 = marj_0490;
				__parentContext.PushParent (marj_0490);
				s_0422 . Property =
					global::Avalonia.Controls.Documents.TextElement . ForegroundProperty;
				var s_0476 = marj_0490;
				var marj_0491 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.@ControlForegroundDisabled))
					;
						var reg_0457 =  __parentContext;
				{
					__parentContext.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
					s_0476 . Value =
						marj_0491 . ProvideValue((global::System.IServiceProvider) reg_0457);
					__parentContext.ProvideTargetProperty = null;
				}
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0475).Add (marj_0490)
					;
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0473).Add (marj_0489)
					;
				var s_0477 = marj_0488;
				var marj_0492 = (new global::Avalonia.Styling.Style())
					;
				s_0424 = marj_0492;
				__parentContext.PushParent (marj_0492);
				var s_0478 = marj_0492;
				// Here the Or alternatives are pointerover and pressed rather than pointerover and
				// flyout-open. So an unusable popup toggle still shows a ControlFillHigh border
				// when hovered or pressed.
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . Or (new global::System.Collections.Generic.List<global::Avalonia.Styling.Selector>(){global::Avalonia.Styling.Selectors .Name (global::Avalonia.Styling.Selectors .OfType (global::Avalonia.Styling.Selectors . Template (global::Avalonia.Styling.Selectors . Class (global::Avalonia.Styling.Selectors . Nesting (null), ":pointerover")), typeof (global::Avalonia.Controls.Border)), "PART_PopupToggle"), global::Avalonia.Styling.Selectors .Name (global::Avalonia.Styling.Selectors . OfType (global::Avalonia.Styling.Selectors . Template (global::Avalonia.Styling.Selectors . Class (global::Avalonia.Styling.Selectors . Nesting (null), ":pressed")), typeof (global::Avalonia.Controls.Border)), "PART_PopupToggle")})
					;
				var marj_0493 = (new global::Avalonia.Styling.Setter())
					;
				s_0422 = marj_0493;
				__parentContext.PushParent (marj_0493);
				s_0422 . Property =
					global::Avalonia.Controls.Border . BorderBrushProperty;
				var s_0479 = marj_0493;
				var marj_0494 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.@ControlFillHigh))
					;
						var reg_0459 =  __parentContext;
				{
					__parentContext.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
					s_0479 . Value =
						marj_0494 . ProvideValue((global::System.IServiceProvider) reg_0459);
					__parentContext.ProvideTargetProperty = null;
				}
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0478).Add (marj_0493)
					;
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0477).Add (marj_0492)
					;
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)o_0397).Add (marj_0488)
					;
				// The :disabled block is added last, so its Foreground values take precedence over
				// any earlier style that sets TextElement.Foreground on the same two parts.
				var o_0398 = p_0420;
				var marj_0495 = (new global::Avalonia.Styling.Style())
					;
				s_0424 = marj_0495;
				__parentContext.PushParent (marj_0495);
				// Only foreground is changed when disabled. Backgrounds and borders keep whatever
				// the earlier matching styles or the base theme supply.
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . Class (global::Avalonia.Styling.Selectors . Nesting (null), ":disabled")
					;
				var s_0480 = marj_0495;
				var marj_0496 = (new global::Avalonia.Styling.Style())
					;
				s_0424 = marj_0496;
				__parentContext.PushParent (marj_0496);
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . Name (global::Avalonia.Styling.Selectors . OfType (global::Avalonia.Styling.Selectors . Template (global::Avalonia.Styling.Selectors . Nesting (null)), typeof (global::Avalonia.Controls.Border)), "contentArea")
					;
				var s_0481 = marj_0496;
				var marj_0497 = (new global::Avalonia.Styling.Setter())
					;
				s_0422 = marj_0497;
				__parentContext.PushParent (marj_0497);
				s_0422 . Property =
					global::Avalonia.Controls.Documents.TextElement . ForegroundProperty;
				var s_0482 = marj_0497;
				var marj_0498 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.@ControlForegroundDisabled))
					;
						var reg_0461 =  __parentContext;
				{
					__parentContext.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
					s_0482 . Value =
						marj_0498 . ProvideValue((global::System.IServiceProvider) reg_0461);
					__parentContext.ProvideTargetProperty = null;
				}
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0481).Add (marj_0497)
					;
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0480).Add (marj_0496)
					;
				var s_0483 = marj_0495;
				var marj_0499 = (new global::Avalonia.Styling.Style())
					;
				s_0424 = marj_0499;
				__parentContext.PushParent (marj_0499);
				// The same disabled foreground is applied to the popup toggle through its own
				// selector. A disabled button therefore dims both halves even when only one of the
				// two "effectively" properties is false.
				s_0424 . Selector =
					global::Avalonia.Styling.Selectors . Name (global::Avalonia.Styling.Selectors . OfType (global::Avalonia.Styling.Selectors . Template (global::Avalonia.Styling.Selectors . Nesting (null)), typeof (global::Avalonia.Controls.Border)), "PART_PopupToggle")
					;
				var s_0484 = marj_0499;
				var marj_0500 = (new global::Avalonia.Styling.Setter())
					;
				s_0422 = marj_0500;
				__parentContext.PushParent (marj_0500);
				s_0422 . Property =
					global::Avalonia.Controls.Documents.TextElement . ForegroundProperty;
				var s_0485 = marj_0500;
				var marj_0501 = (new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.@ControlForegroundDisabled))
					;
						var reg_0463 =  __parentContext;
				{
					__parentContext.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
					s_0485 . Value =
						marj_0501 . ProvideValue((global::System.IServiceProvider) reg_0463);
					__parentContext.ProvideTargetProperty = null;
				}
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0484).Add (marj_0500)
					;
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)s_0483).Add (marj_0499)
					;
				__parentContext.PopParent();
				((global::Avalonia.Styling.StyleBase)o_0398).Add (marj_0495)
					;
				// This final pop balances the push of the root at the start, leaving the context's
				// parent stack as it was before this method ran. The theme is then returned with
				// every state style attached.
				__parentContext.PopParent();
				return __root;
			}
		}
	}
}
