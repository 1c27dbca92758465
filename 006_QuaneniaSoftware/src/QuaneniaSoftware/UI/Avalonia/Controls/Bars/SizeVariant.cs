namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a <see cref="VariantSize"/> variant for an item with a specified target.
/// </summary>
public class SizeVariant : VariantBase, ISizeVariant {

	/// <summary>
	/// Identifies the <see cref="Size"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<VariantSize> SizeProperty =
		AvaloniaProperty.Register<SizeVariant, VariantSize>(nameof(Size), VariantSize.Small);

	/// <summary>
	/// Identifies the <see cref="TargetKey"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string> TargetKeyProperty =
		AvaloniaProperty.Register<SizeVariant, string>(nameof(TargetKey));

	/// <summary>
	/// Initializes a new instance of the <see cref="SizeVariant"/> class.
	/// </summary>
	public SizeVariant() {
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SizeVariant"/> class.
	/// </summary>
	/// <param name="targetKey">The key of the element having its size decorated.</param>
	/// <param name="size">The <see cref="VariantSize"/>.</param>
	public SizeVariant(string targetKey, VariantSize size) : this() {
		// Size's default is Small, so the parameterless constructor gives a Small variant with no
		// target.
		this.TargetKey = targetKey;
		this.Size = size;
	}

	/// <summary>
	/// Gets or sets the <see cref="VariantSize"/>.
	/// </summary>
	/// <value>The <see cref="VariantSize"/>.</value>
	/// <remarks>An element whose <see cref="TargetKey"/> matches the source element's <see cref="BarControlService.KeyProperty"/> will be decorated with this size.</remarks>
	public VariantSize Size {
		get => this.GetValue(SizeProperty);
		set => this.SetValue(SizeProperty, value);
	}

	/// <summary>
	/// Gets or sets the key of the element having its size decorated.
	/// </summary>
	/// <value>The key of the element having its size decorated.</value>
	/// <remarks>An element whose key matches this value will be decorated with the specified <see cref="VariantSize"/>.</remarks>
	public string? TargetKey {
		get => this.GetValue(TargetKeyProperty);
		set => this.SetValue(TargetKeyProperty, value);
	}
}
