namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a size variant item for a wrapper control that wraps another element.
/// </summary>
internal class ControlWrapperVariantSizeItem : IVariantSizeItem {

	private VariantSize variantSize;
	private Layoutable wrappedElement;

	/// <summary>
	/// Initializes a new instance of the <see cref="ControlWrapperVariantSizeItem"/> class.
	/// </summary>
	/// <param name="wrappedElement">The <see cref="Layoutable"/> wrapped by the element having a <see cref="SizeVariant"/>.</param>
	public ControlWrapperVariantSizeItem(Layoutable wrappedElement) {
		// Small is the only size this item reports as supported, so it starts there.
		this.variantSize = VariantSize.Small;
		this.WrappedElement = wrappedElement ?? throw new ArgumentNullException(nameof(wrappedElement));
	}

	/// <summary>
	/// Returns the number of steps between <see cref="VariantSize.Smallest"/> and the specified variant size this item,
	/// depending on its capabilities, supports.
	/// </summary>
	/// <param name="variantSize">The variant size to get the number of steps for.</param>
	/// <returns>
	/// The number of steps between <see cref="VariantSize.Smallest"/> and the specified variant size
	/// this item supports.
	/// </returns>
	int IVariantSizeItem.GetVariantStepCount(VariantSize variantSize) {
		// Always one step whatever size is asked for: the wrapped control has a single fixed
		// layout.
		return 1;
	}

	/// <summary>
	/// Determines if the specified variant size is supported.
	/// </summary>
	/// <param name="container">The owner container element.</param>
	/// <param name="variantSize">The size to check.</param>
	/// <returns>
	/// <see langword="true"/> if the size is supported; otherwise, <see langword="false"/>.
	/// </returns>
	bool IVariantSizeItem.IsVariantSizeSupported(IVariantSizeItemContainer container, VariantSize variantSize) {
		// The root size is supported
		return (variantSize == VariantSize.Small);
	}

	/// <summary>
	/// Gets the key for the item.
	/// </summary>
	/// <value>The key.</value>
	string IVariantSizeItem.Key => BarControlService.GetKey(this.WrappedElement);

	/// <summary>
	/// When implemented in a derived class, measures and returns the desired size for the specified variant size.
	/// </summary>
	/// <param name="availableSize">The available size that the object can give to child objects.</param>
	/// <returns>The desired size.</returns>
	Size IVariantSizeItem.MeasureDesiredSize(IVariantSizeItemContainer container, Size availableSize) {
		ArgumentNullException.ThrowIfNull(container);

		// Width is unbounded so the control takes its natural width; only the container's ascent
		// of the available size limits it.
		this.WrappedElement.Measure(container.CreateSize(double.PositiveInfinity, container.GetSizeAscent(availableSize)));
		return this.WrappedElement.DesiredSize;
	}

	/// <summary>
	/// Gets the current variant size of the item.
	/// </summary>
	VariantSize IVariantSizeItem.VariantSize { get { return this.variantSize; } set { this.variantSize = value; } }

	/// <summary>
	/// Gets the current number of linear variant size that have been applied to the item above the minimum.
	/// </summary>
	int IVariantSizeItem.VariantStepIndex { get { return 0; } set { } }

	/// <summary>
	/// Gets whether a control is supported to be wrapped in this type of item.
	/// </summary>
	/// <param name="element">The element in question.</param>
	/// <returns><see langword="true"/> if the element is supported; otherwise, <see langword="false"/>.</returns>
	public static bool IsSupported(Layoutable element) {
		// Separators and control groups are excluded so they are not wrapped as a single
		// fixed-size item; null is never supported.
		return (element != null &&
			element is not Separator &&
			element is not RibbonControlGroup &&
			element is not RibbonMultiRowControlGroup);
	}

	/// <summary>
	/// Gets or sets the <see cref="Layoutable"/> wrapped by the element having a <see cref="SizeVariant"/>.
	/// </summary>
	/// <value>The wrapped <see cref="Layoutable"/>.</value>
	public Layoutable WrappedElement {
		get { return this.wrappedElement; }
		private set { this.wrappedElement = value!; }
	}
}
