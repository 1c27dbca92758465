namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Draws a shadow around its child, whose size and offset follow an elevation; the child is inset by the room the shadow takes.
/// </summary>
public class ShadowChrome : Decorator {

	/// <summary>The angle of the shadow's offset, in degrees counter-clockwise from the right: 270 casts it downwards.</summary>
	private const int ShadowAngle = 270;

	/// <summary>Identifies the <see cref="Elevation"/> property.</summary>
	public static readonly StyledProperty<int> ElevationProperty =
		AvaloniaProperty.Register<ShadowChrome, int>(nameof(Elevation));

	/// <summary>Identifies the <see cref="IsShadowEnabled"/> property.</summary>
	public static readonly StyledProperty<bool> IsShadowEnabledProperty =
		AvaloniaProperty.Register<ShadowChrome, bool>(nameof(IsShadowEnabled), true);

	/// <summary>Identifies the <see cref="ShadowColor"/> property.</summary>
	public static readonly StyledProperty<Color> ShadowColorProperty =
		AvaloniaProperty.Register<ShadowChrome, Color>(nameof(ShadowColor), Colors.Black);

	/// <summary>Identifies the <see cref="ShadowOpacity"/> property.</summary>
	public static readonly StyledProperty<double> ShadowOpacityProperty =
		AvaloniaProperty.Register<ShadowChrome, double>(nameof(ShadowOpacity), 0.25);

	static ShadowChrome() {
		AffectsMeasure<ShadowChrome>(ElevationProperty, IsShadowEnabledProperty);
		AffectsRender<ShadowChrome>(ShadowColorProperty, ShadowOpacityProperty);
	}

	/// <summary>Gets or sets the elevation: how far the child seems lifted, in pixels.</summary>
	public int Elevation {
		get => this.GetValue(ElevationProperty);
		set => this.SetValue(ElevationProperty, value);
	}

	/// <summary>Gets or sets whether the shadow is drawn.</summary>
	public bool IsShadowEnabled {
		get => this.GetValue(IsShadowEnabledProperty);
		set => this.SetValue(IsShadowEnabledProperty, value);
	}

	/// <summary>Gets or sets the shadow's color.</summary>
	public Color ShadowColor {
		get => this.GetValue(ShadowColorProperty);
		set => this.SetValue(ShadowColorProperty, value);
	}

	/// <summary>Gets or sets the shadow's opacity.</summary>
	public double ShadowOpacity {
		get => this.GetValue(ShadowOpacityProperty);
		set => this.SetValue(ShadowOpacityProperty, value);
	}

	/// <summary>
	/// Returns the room a shadow takes around an element: it blurs by the elevation and is offset by half of it along the angle
	/// (degrees counter-clockwise from the right).
	/// </summary>
	public static Thickness GetShadowThickness(int angle, int elevation) {
		if (elevation <= 0)
			return default;
		var (offsetX, offsetY) = GetOffset(angle, elevation);
		return new Thickness(
			Math.Ceiling(Math.Max(0, elevation - offsetX)),
			Math.Ceiling(Math.Max(0, elevation - offsetY)),
			Math.Ceiling(Math.Max(0, elevation + offsetX)),
			Math.Ceiling(Math.Max(0, elevation + offsetY)));
	}

	/// <inheritdoc/>
	public override void Render(DrawingContext context) {
		base.Render(context);
		var elevation = this.Elevation;
		if (!this.IsShadowEnabled || elevation <= 0)
			return;
		var bounds = new Rect(this.Bounds.Size).Deflate(GetShadowThickness(ShadowAngle, elevation));
		if (bounds.Width <= 0 || bounds.Height <= 0)
			return;
		var (offsetX, offsetY) = GetOffset(ShadowAngle, elevation);
		var color = this.ShadowColor;
		var shadow = new BoxShadow {
			OffsetX = offsetX,
			OffsetY = offsetY,
			Blur = elevation,
			Color = Color.FromArgb((byte)Math.Round(color.A * Math.Clamp(this.ShadowOpacity, 0, 1)), color.R, color.G, color.B),
		};
		context.DrawRectangle(Brushes.Transparent, null, new RoundedRect(bounds), new BoxShadows(shadow));
	}

	/// <inheritdoc/>
	protected override Size MeasureOverride(Size availableSize) {
		var thickness = this.GetActualShadowThickness();
		if (this.Child is not { } child)
			return new Size(thickness.Left + thickness.Right, thickness.Top + thickness.Bottom);
		child.Measure(availableSize.Deflate(thickness));
		return child.DesiredSize.Inflate(thickness);
	}

	/// <inheritdoc/>
	protected override Size ArrangeOverride(Size finalSize) {
		this.Child?.Arrange(new Rect(finalSize).Deflate(this.GetActualShadowThickness()));
		return finalSize;
	}

	private Thickness GetActualShadowThickness() => this.IsShadowEnabled ? GetShadowThickness(ShadowAngle, this.Elevation) : default;

	private static (double X, double Y) GetOffset(int angle, int elevation) {
		var radians = angle * Math.PI / 180;
		var distance = elevation / 2d;
		return (Math.Round(Math.Cos(radians) * distance, 6), Math.Round(-Math.Sin(radians) * distance, 6));
	}
}
