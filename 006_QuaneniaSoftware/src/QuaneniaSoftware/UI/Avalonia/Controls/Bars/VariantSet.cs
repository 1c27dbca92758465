using Avalonia.Metadata;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a set of variants that can be applied together.
/// </summary>
public class VariantSet : VariantBase, IVariantSet {

	/// <summary>
	/// Identifies the <see cref="SizeVariants"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<SizeVariantCollection?> SizeVariantsProperty =
		AvaloniaProperty.Register<VariantSet, SizeVariantCollection?>(nameof(SizeVariants));

	/// <summary>
	/// Initializes a new instance of the <see cref="VariantSet"/> class.
	/// </summary>
	public VariantSet() {
		// Each instance gets its own collection; a shared default value on the styled property
		// would make all sets share one list.
		this.SizeVariants = new SizeVariantCollection();
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="VariantSet"/> class.
	/// </summary>
	/// <param name="variants">The variants.</param>
	public VariantSet(IEnumerable<SizeVariant> variants) : this() {
		// A null sequence leaves the set with its empty collection instead of throwing.
		if (variants != null)
			foreach (var variant in variants)
				this.SizeVariants!.Add(variant);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="VariantSet"/> class.
	/// </summary>
	/// <param name="variants">The variants.</param>
	public VariantSet(params SizeVariant[] variants) : this((IEnumerable<SizeVariant>)variants) {
	}

	/// <summary>
	/// Gets the <see cref="SizeVariants"/>.
	/// </summary>
	/// <value>The <see cref="SizeVariants"/>.</value>
	IEnumerable<ISizeVariant> IVariantSet.SizeVariants => this.SizeVariants!;

	/// <summary>
	/// Gets or sets the <see cref="SizeVariants"/>.
	/// </summary>
	/// <value>The <see cref="SizeVariants"/>.</value>
	[Content]
	public SizeVariantCollection? SizeVariants {
		// Can be set to null after construction, and then the interface getter hands back null
		// despite its non-null type.
		get => this.GetValue(SizeVariantsProperty);
		set => this.SetValue(SizeVariantsProperty, value);
	}
}
