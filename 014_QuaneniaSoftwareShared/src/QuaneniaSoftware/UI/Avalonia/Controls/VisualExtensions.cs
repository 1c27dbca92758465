using System.Threading.Tasks;
using global::Avalonia.Data.Converters;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Helpers on visuals: focus, pointer, layout invalidation and screen units.
/// </summary>
public static class VisualExtensions {

	/// <summary>Returns the first visual descendant that can take focus.</summary>
	public static InputElement? GetFirstFocusableVisualDescendant(this Visual visual) =>
		visual.GetVisualDescendants().OfType<InputElement>().FirstOrDefault(x => x.Focusable && x.IsEffectivelyEnabled && x.IsEffectivelyVisible);

	/// <summary>Returns the first visual descendant that can take focus and is a tab stop.</summary>
	public static InputElement? GetFirstTabStopVisualDescendant(this Visual visual) =>
		visual.GetVisualDescendants().OfType<InputElement>().FirstOrDefault(x => x.Focusable && x.IsEffectivelyEnabled && x.IsEffectivelyVisible && KeyboardNavigation.GetIsTabStop(x));

	/// <summary>Returns whether the pointer of the event lies within the visual's bounds.</summary>
	public static bool IsPointerOver(this PointerEventArgs e, Visual visual) => new Rect(visual.Bounds.Size).Contains(e.GetPosition(visual));

	/// <summary>Returns whether the focused element is the visual or one of its descendants.</summary>
	public static bool IsFocusWithin(this Visual visual) =>
		TopLevel.GetTopLevel(visual)?.FocusManager?.GetFocusedElement() is Visual focused && (focused == visual || visual.IsVisualAncestorOf(focused));

	/// <summary>
	/// Invalidates the measure of every visual ancestor up to and including the first of type <typeparamref name="T"/> (which may be an interface); optionally of the visual too.
	/// </summary>
	public static void InvalidateMeasureForVisualAncestorPath<T>(this Visual visual, bool invalidateSelf = false) {
		if (invalidateSelf && visual is Layoutable self)
			self.InvalidateMeasure();
		foreach (var ancestor in visual.GetVisualAncestors()) {
			if (ancestor is Layoutable layoutable)
				layoutable.InvalidateMeasure();
			if (ancestor is T)
				break;
		}
	}

	/// <summary>Invalidates the measure of the visual's templated parent and of every visual that template created.</summary>
	public static void InvalidateMeasureForAllVisualsInSameTemplate(this Visual visual) {
		var templatedParent = (visual as StyledElement)?.TemplatedParent as Visual ?? visual;
		(templatedParent as Layoutable)?.InvalidateMeasure();
		foreach (var descendant in templatedParent.GetVisualDescendants()) {
			if (descendant is Layoutable layoutable && (descendant as StyledElement)?.TemplatedParent == templatedParent)
				layoutable.InvalidateMeasure();
		}
	}

	/// <summary>Converts a size in device-independent units to screen pixels at the visual's scaling.</summary>
	public static PixelSize SizeToScreen(this Visual visual, Size size) => PixelSize.FromSize(size, GetScaling(visual));

	/// <summary>Converts a vector in device-independent units to screen pixels at the visual's scaling.</summary>
	public static PixelVector VectorToScreen(this Visual visual, Vector vector) {
		var scaling = GetScaling(visual);
		return new PixelVector((int)Math.Round(vector.X * scaling), (int)Math.Round(vector.Y * scaling));
	}

	/// <summary>
	/// Binds the target property to the source's property; returns the binding to dispose, or <c>null</c> when there is no source.
	/// </summary>
	public static IDisposable? BindToProperty(this AvaloniaObject target, AvaloniaProperty targetProperty, object? source, AvaloniaProperty sourceProperty,
			BindingMode mode = BindingMode.OneWay, IValueConverter? converter = null, object? converterParameter = null) {
		if (source is null)
			return null;

		var binding = new ReflectionBinding(sourceProperty.IsAttached ? $"({sourceProperty.OwnerType.Name}.{sourceProperty.Name})" : sourceProperty.Name) {
			Source = source,
			Mode = mode,
			Converter = converter,
			ConverterParameter = converterParameter,
			TypeResolver = (_, name) => name == sourceProperty.OwnerType.Name ? sourceProperty.OwnerType : throw new InvalidOperationException($"Unknown type '{name}'."),
		};
		return target.Bind(targetProperty, binding);
	}

	/// <summary>Sets the control's logical parent.</summary>
	public static void SetParent(this Control control, Control? parent) => ((ISetLogicalParent)control).SetParent(parent);

	private static double GetScaling(Visual visual) => TopLevel.GetTopLevel(visual)?.RenderScaling ?? 1d;
}

/// <summary>
/// Reads the focus of a top level.
/// </summary>
public static class TopLevelExtensions {

	/// <summary>Returns the focused element of the top level.</summary>
	public static IInputElement? GetFocusedElement(TopLevel? topLevel) => topLevel?.FocusManager?.GetFocusedElement();

	/// <summary>Returns the focused element of the top level once pending input has been handled.</summary>
	public static async Task<IInputElement?> GetFocusedElementAsync(TopLevel? topLevel) {
		await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Input);
		return GetFocusedElement(topLevel);
	}
}
