using System.Reflection;

namespace QuaneniaSoftware.Extensions;

/// <summary>
/// Provides small helpers on collections, layout values, themes, assemblies and key gestures.
/// </summary>
public static class ObjectExtensions {

	/// <summary>Adds the items to the list in order.</summary>
	public static void AddRange<T>(this IList<T> list, IEnumerable<T> items) {
		foreach (var item in items)
			list.Add(item);
	}

	/// <summary>Returns whether every corner is zero.</summary>
	public static bool IsZero(this CornerRadius value) => value.TopLeft.IsZero() && value.TopRight.IsZero() && value.BottomRight.IsZero() && value.BottomLeft.IsZero();

	/// <summary>Returns whether every side is zero.</summary>
	public static bool IsZero(this Thickness value) => value.Left.IsZero() && value.Top.IsZero() && value.Right.IsZero() && value.Bottom.IsZero();

	/// <summary>Returns whether the theme variant is dark, or inherits from dark.</summary>
	public static bool IsDark(this ThemeVariant variant) {
		for (ThemeVariant? current = variant; current is not null; current = current.InheritVariant) {
			if (current == ThemeVariant.Dark)
				return true;
		}
		return false;
	}

	/// <summary>Returns the assembly's title.</summary>
	public static string? GetTitleMetadata(this Assembly assembly) => assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title;

	/// <summary>Returns the gesture as the platform displays it.</summary>
	public static string ToPlatformString(this KeyGesture gesture) => gesture.ToString("p", null);

	/// <summary>Returns the bounds of the rectangle transformed by the matrix.</summary>
	public static Rect Transform(this Rect rect, Matrix matrix) => rect.TransformToAABB(matrix);

	/// <summary>Returns <c>null</c> (unset) for a brush that draws nothing visible, else the brush.</summary>
	public static IBrush? ToUnsetBrushIfTransparentBrush(this IBrush? brush) =>
		brush is null || brush.Opacity == 0 || brush is ISolidColorBrush { Color.A: 0 } ? null : brush;

	/// <summary>Returns a sequence holding only the object.</summary>
	public static IEnumerable<AvaloniaObject> Wrap(this AvaloniaObject obj) {
		yield return obj;
	}
}
