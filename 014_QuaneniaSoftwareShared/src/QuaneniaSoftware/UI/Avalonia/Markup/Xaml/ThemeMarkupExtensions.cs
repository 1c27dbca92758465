using System.Globalization;
using global::Avalonia.Markup.Xaml;
using global::Avalonia.Markup.Xaml.MarkupExtensions;
using QuaneniaSoftware.UI.Avalonia.Themes;

namespace QuaneniaSoftware.UI.Avalonia.Markup.Xaml;

/// <summary>
/// Refers to a theme resource dynamically, so the value follows the theme.
/// </summary>
public class ThemeResourceExtension : MarkupExtension {

	/// <summary>Initializes a new instance of the <see cref="ThemeResourceExtension"/> class.</summary>
	public ThemeResourceExtension(ThemeResourceKind kind) {
		this.Kind = kind;
	}

	/// <summary>Gets the theme resource.</summary>
	public ThemeResourceKind Kind { get; }

	/// <summary>Returns a dynamic resource reference on the resource's key.</summary>
	public override object ProvideValue(IServiceProvider serviceProvider) => new DynamicResourceExtension(this.Kind.ToResourceKey()).ProvideValue(serviceProvider);
}

/// <summary>
/// Provides the control theme the current <see cref="ModernTheme"/> holds for a kind.
/// </summary>
public class ControlThemeExtension : MarkupExtension {

	/// <summary>Initializes a new instance of the <see cref="ControlThemeExtension"/> class.</summary>
	public ControlThemeExtension(ControlThemeKind kind) {
		this.Kind = kind;
	}

	/// <summary>Gets the kind of control theme.</summary>
	public ControlThemeKind Kind { get; }

	/// <summary>Returns the control theme, or <c>null</c> when the theme holds none.</summary>
	public override object? ProvideValue(IServiceProvider serviceProvider) =>
		ModernTheme.TryGetCurrent(out var theme) && theme.TryGetControlTheme(this.Kind, out var controlTheme) ? controlTheme : null;
}

/// <summary>
/// Provides a length given in scale units, optionally plus pixels ("4+80" is four scale units and 80 pixels).
/// </summary>
public class ScaledDoubleExtension : MarkupExtension {

	/// <summary>Initializes a new instance of the <see cref="ScaledDoubleExtension"/> class.</summary>
	public ScaledDoubleExtension(string value) {
		this.Value = value;
	}

	/// <summary>Gets the scaled length text.</summary>
	public string Value { get; }

	/// <inheritdoc/>
	public override object ProvideValue(IServiceProvider serviceProvider) => Scale(this.Value);

	/// <summary>Returns the length of a text of scale units with an optional "+pixels" part.</summary>
	internal static double Scale(string text) {
		var parts = text.Split('+');
		var result = LayoutSettings.Instance.ScaleDouble(double.Parse(parts[0], CultureInfo.InvariantCulture));
		for (var i = 1; i < parts.Length; i++)
			result += double.Parse(parts[i], CultureInfo.InvariantCulture);
		return result;
	}
}

/// <summary>
/// Provides a uniform thickness given in scale units, optionally plus pixels.
/// </summary>
public class ScaledThicknessExtension : MarkupExtension {

	/// <summary>Initializes a new instance of the <see cref="ScaledThicknessExtension"/> class.</summary>
	public ScaledThicknessExtension(string value) {
		this.Value = value;
	}

	/// <summary>Gets the scaled length text.</summary>
	public string Value { get; }

	/// <inheritdoc/>
	public override object ProvideValue(IServiceProvider serviceProvider) => new Thickness(ScaledDoubleExtension.Scale(this.Value));
}

/// <summary>
/// Provides a uniform corner radius given in scale units, optionally plus pixels.
/// </summary>
public class ScaledCornerRadiusExtension : MarkupExtension {

	/// <summary>Initializes a new instance of the <see cref="ScaledCornerRadiusExtension"/> class.</summary>
	public ScaledCornerRadiusExtension(string value) {
		this.Value = value;
	}

	/// <summary>Gets the scaled length text.</summary>
	public string Value { get; }

	/// <inheritdoc/>
	public override object ProvideValue(IServiceProvider serviceProvider) => new CornerRadius(ScaledDoubleExtension.Scale(this.Value));
}
