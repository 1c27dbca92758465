namespace QuaneniaSoftware.UI.Avalonia.Media;

/// <summary>
/// How <see cref="UIColor.FromMix"/> mixes two colors.
/// </summary>
public enum ColorInterpolationMode {
	/// <summary>Mixes the red, green, blue and alpha channels linearly.</summary>
	Alpha,
}

/// <summary>
/// A color with channels as fractions, convertible to and from RGB, HSL and OKLCH.
/// </summary>
public struct UIColor {

	private double red, green, blue, alpha;

	private UIColor(double red, double green, double blue, double alpha) {
		this.red = Clamp(red);
		this.green = Clamp(green);
		this.blue = Clamp(blue);
		this.alpha = Clamp(alpha);
	}

	/// <summary>Gets whether the color is light, judged by its perceived brightness.</summary>
	public readonly bool IsLight => (0.299 * this.red) + (0.587 * this.green) + (0.114 * this.blue) > 0.5;

	/// <summary>Gets or sets the alpha channel as a byte.</summary>
	public byte RgbAlpha {
		readonly get => ToByte(this.alpha);
		set => this.alpha = value / 255d;
	}

	/// <summary>Gets or sets the lightness of the color in the HSL model, from 0 to 1.</summary>
	public double HslLightness {
		readonly get {
			var (_, _, lightness) = this.ToHsl();
			return lightness;
		}
		set {
			var (hue, saturation, _) = this.ToHsl();
			this = FromHsl(hue, saturation, Clamp(value), this.alpha);
		}
	}

	/// <summary>Creates a color from an RGB color.</summary>
	public static UIColor FromRgb(Color color) => new(color.R / 255d, color.G / 255d, color.B / 255d, color.A / 255d);

	/// <summary>Creates an opaque color from OKLCH lightness (0-1), chroma and hue (degrees); out-of-gamut channels are clamped.</summary>
	public static UIColor FromOklch(double l, double c, double h) {
		var hueRadians = h * Math.PI / 180;
		var a = c * Math.Cos(hueRadians);
		var b = c * Math.Sin(hueRadians);

		var l1 = Math.Pow(l + (0.3963377774 * a) + (0.2158037573 * b), 3);
		var m1 = Math.Pow(l - (0.1055613458 * a) - (0.0638541728 * b), 3);
		var s1 = Math.Pow(l - (0.0894841775 * a) - (1.2914855480 * b), 3);

		return new UIColor(
			ToGamma((4.0767416621 * l1) - (3.3077115913 * m1) + (0.2309699292 * s1)),
			ToGamma((-1.2684380046 * l1) + (2.6097574011 * m1) - (0.3413193965 * s1)),
			ToGamma((-0.0041960863 * l1) - (0.7034186147 * m1) + (1.7076147010 * s1)),
			1);
	}

	/// <summary>Mixes two colors: an amount of 0 gives the first, 1 the second.</summary>
	public static UIColor FromMix(UIColor first, UIColor second, double amount, ColorInterpolationMode mode) {
		amount = Clamp(amount);
		return new UIColor(
			first.red + ((second.red - first.red) * amount),
			first.green + ((second.green - first.green) * amount),
			first.blue + ((second.blue - first.blue) * amount),
			first.alpha + ((second.alpha - first.alpha) * amount));
	}

	/// <summary>Returns a hue from 0 to 360 that depends only on the text, the same in every run.</summary>
	public static double GetHueFromString(string text) {
		var hash = 2166136261u;
		foreach (var ch in text) {
			hash ^= ch;
			hash *= 16777619u;
		}
		return hash % 360;
	}

	/// <summary>Returns the RGB color.</summary>
	public readonly Color ToRgb() => Color.FromArgb(ToByte(this.alpha), ToByte(this.red), ToByte(this.green), ToByte(this.blue));

	/// <summary>Returns this color tinted by another: the tint's hue and saturation with this color's lightness and alpha.</summary>
	public readonly UIColor Tint(UIColor tint) {
		var (hue, saturation, _) = tint.ToHsl();
		return FromHsl(hue, saturation, this.HslLightness, this.alpha);
	}

	/// <summary>Converts an RGB color.</summary>
	public static implicit operator UIColor(Color color) => FromRgb(color);

	/// <summary>Converts to an RGB color.</summary>
	public static implicit operator Color(UIColor color) => color.ToRgb();

	private readonly (double Hue, double Saturation, double Lightness) ToHsl() {
		var max = Math.Max(this.red, Math.Max(this.green, this.blue));
		var min = Math.Min(this.red, Math.Min(this.green, this.blue));
		var lightness = (max + min) / 2;
		var delta = max - min;
		if (delta == 0)
			return (0, 0, lightness);

		var saturation = delta / (1 - Math.Abs((2 * lightness) - 1));
		double hue;
		if (max == this.red)
			hue = ((this.green - this.blue) / delta) % 6;
		else if (max == this.green)
			hue = ((this.blue - this.red) / delta) + 2;
		else
			hue = ((this.red - this.green) / delta) + 4;
		hue *= 60;
		return (hue < 0 ? hue + 360 : hue, saturation, lightness);
	}

	private static UIColor FromHsl(double hue, double saturation, double lightness, double alpha) {
		var chroma = (1 - Math.Abs((2 * lightness) - 1)) * saturation;
		var sector = hue / 60;
		var x = chroma * (1 - Math.Abs((sector % 2) - 1));
		var (r, g, b) = sector switch {
			< 1 => (chroma, x, 0d),
			< 2 => (x, chroma, 0d),
			< 3 => (0d, chroma, x),
			< 4 => (0d, x, chroma),
			< 5 => (x, 0d, chroma),
			_ => (chroma, 0d, x),
		};
		var m = lightness - (chroma / 2);
		return new UIColor(r + m, g + m, b + m, alpha);
	}

	private static double ToGamma(double linear) =>
		linear <= 0.0031308 ? 12.92 * linear : (1.055 * Math.Pow(linear, 1 / 2.4)) - 0.055;

	private static double Clamp(double value) => double.IsNaN(value) ? 0 : Math.Clamp(value, 0, 1);

	private static byte ToByte(double value) => (byte)Math.Round(value * 255);
}

/// <summary>
/// Converts colors to <see cref="UIColor"/>.
/// </summary>
public static class ColorExtensions {

	/// <summary>Returns the color as a <see cref="UIColor"/>.</summary>
	public static UIColor ToUIColor(this Color color) => UIColor.FromRgb(color);
}
