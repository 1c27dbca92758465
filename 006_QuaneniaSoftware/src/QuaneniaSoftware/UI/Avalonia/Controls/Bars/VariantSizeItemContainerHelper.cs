using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.Logging;
using Avalonia;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Contains behavior and utility members to support items that are size variant.
/// </summary>
internal class VariantSizeItemContainerHelper {
		
	// Private static members
	private static readonly Logger logger = LoggerFactory.DefaultInstance.CreateLogger<VariantSizeItemContainerHelper>();
	
	// Private members
	private double? lastOverflowExtent;
	/// <summary>
	/// True until the first ApplyVariantSizing call, which then resets the variant index and
	/// reapplies sizes once before measuring.
	/// </summary>
	private bool forceRecalculation;
	/// <summary>
	/// -1 means no variant is applied, so every item gets its largest supported size; higher values
	/// shrink more items.
	/// </summary>
	private int variantIndex;
	private ReadOnlyCollection<SizeVariantInternal> variantsInternal;
	private readonly IVariantSizeItemContainer container;

	/// <summary>
	/// Initializes a new instance.
	/// </summary>
	/// <param name="container">The container whose items are size variant.</param>
	public VariantSizeItemContainerHelper(IVariantSizeItemContainer container) {
		this.forceRecalculation = true;
		this.variantIndex = -1;
		this.container = container ?? throw new ArgumentNullException(nameof(container));
	}

	/// <summary>
	/// Applies the resolved item sizes to the container's items.
	/// </summary>
	internal virtual void ApplyResolvedItemSizes() {
		using (logger?.BeginScope())
		{
			// Works on a snapshot so indexes stay stable while item sizes change.
			List<IVariantSizeItem> itemsCopy = this.Container.Items.ToList();
			if (itemsCopy.Count == 0)
				return;

			// Variants are applied cumulatively: every variant up to the current index counts, and
			// the descending order makes the most recent variant per item win.
			var variantsInternalToApply = this.VariantIndex != -1
				? VariantsInternal.Where(item => item.VariantIndex <= this.VariantIndex).OrderByDescending(item => item.VariantIndex).ToList()
				: null;
			for (int index = itemsCopy.Count - 1; index >= 0; index--) {
				var targetVariant = variantsInternalToApply?.FirstOrDefault(v => v.TargetItemIndex == index);
				IVariantSizeItem item = itemsCopy[index];
				if (targetVariant == null) {
					item.VariantSize = GetMaxVariantSize(this.Container, item);
					// At least one step is assumed, so the last step (the largest within the size)
					// is chosen; with 3 steps the index becomes 2.
					int stepCount = Math.Max(1, item.GetVariantStepCount(item.VariantSize));
					if (stepCount > 0) 
						item.VariantStepIndex = stepCount - 1;
				}
				else {
					item.VariantSize = targetVariant.Size;
					item.VariantStepIndex = targetVariant.StepIndex;
				}
			}

			// Overflow depends on the sizes just assigned, so it must run after the loop.
			this.ApplyOverflowState(itemsCopy);
		}
	}

	/// <summary>
	/// Returns the size the container would be after measuring against the available size.
	/// </summary>
	/// <param name="availableSize">The actual size available for layout purposes.</param>
	/// <returns>A <see cref="Size"/> that lists the container's measured width and height.</returns>
	internal Size BasicMeasure(Size availableSize) {
		double extent = 0f;
		double ascent = 0f;
		foreach (IVariantSizeItem item in this.Container.Items) {
			Size sz = item.MeasureDesiredSize(Container, availableSize);
			extent += Container.GetSizeExtent(sz);
			ascent = Math.Max(ascent, Container.GetSizeAscent(sz));
		}
		return Container.CreateSize(extent, ascent);
	}

	/// <summary>
	/// Gets a value indicating whether sizing variants can move to the next larger item.
	/// </summary>
	internal bool CanMoveToNextLargerVariantItem {
		get {
			if (this.VariantsInternal.Count == 0)
				return false;

			return this.VariantIndex != -1;
		}
	}

	/// <summary>
	/// Gets a value indicating whether sizing variants can move to the next smaller item.
	/// </summary>
	internal bool CanMoveToNextSmallerVariantItem {
		get {
			if (this.VariantsInternal.Count == 0)
				return false;

			var index = this.VariantIndex;
			// -1 can always shrink to variant 0; otherwise shrinking stops at MaxVariantIndex.
			return index == -1 || (0 <= index && index < this.MaxVariantIndex);
		}
	}

	internal virtual IVariantSizeItemContainer Container => this.container;

	/// <summary>
	/// Returns the <see cref="SizeVariantInternal"></see> instances for rendering.
	/// </summary>
	internal virtual ReadOnlyCollection<SizeVariantInternal> CreateVariantsInternal() {
		// Variant order defines the shrinking sequence: each new VariantIndex shrinks one more
		// item or step, walking items from last to first.
		var splitItemVariants = new List<SizeVariantInternal>();
		List<IVariantSizeItem> itemsCopy = this.Container.Items.ToList();
		
		var lastVariantIndex = 0;
		// Find the max size of all of the default items
		Dictionary<int, VariantSize> initialItemVariantSize = new();
		Dictionary<int, HashSet<string>> indexToSubContainerGroups = new();
		HashSet<string> nonSubContainerGroups = new();
		for (int index = itemsCopy.Count - 1; index >= 0; index--) {
			IVariantSizeItem item = itemsCopy[index];
			VariantSize maxSize = GetMaxVariantSize(Container, item);
			var stepCount = Math.Max(1, item.GetVariantStepCount(maxSize));
			initialItemVariantSize[index] = maxSize;
			// Steps below the largest one come first, starting at stepCount - 2 because step
			// stepCount - 1 is the default; with 3 steps this adds steps 1 then 0.
			for (int i = stepCount - 2; i >= 0; i--)
				splitItemVariants.Add(new SizeVariantInternal(lastVariantIndex++, maxSize, i, index, item.Key));

			// A sub-container closes the set of collapsible group keys gathered from the items
			// after it; it is registered only if it can itself collapse, and a fresh set starts
			// for the items before it.
			if (item is ISubContainerVariantSizeItem)
			{
				if (item.IsVariantSizeSupported(Container, VariantSize.Collapsed))
					indexToSubContainerGroups[index] = nonSubContainerGroups;
				nonSubContainerGroups = new HashSet<string>();
			}
			else if (maxSize > VariantSize.Collapsed && item.Key != null)
				nonSubContainerGroups.Add(item.Key);

		}

		var splitItemVariantCount = splitItemVariants.Count;
		var variants = Container.Variants?.ToArray();
		if (variants is not null)
			foreach (var variant in variants)
				switch (variant)
				{
					case ISizeVariant { TargetKey: not null } item:
						// Variants whose target key matches no item are skipped.
						var targetIndex = itemsCopy.FindIndex(x => x.Key == item.TargetKey);
						if (targetIndex < 0)
							continue;

						var targetItem = itemsCopy[targetIndex];
						var stepCount = Math.Max(1, targetItem.GetVariantStepCount(item.Size));
						for (int i = stepCount - 1; i >= 0; i--)
							splitItemVariants.Add(new SizeVariantInternal(lastVariantIndex++, item.Size, i, targetIndex, item.TargetKey));
						break;
					case IVariantSet variantSet:
						int? consecutiveVariantIndex = null;

						List<ISizeVariant> itemsWithSteps = null;
						foreach (var groupVariant in variantSet.SizeVariants)
						{
							switch (groupVariant)
							{
								case { } childItem:
									var indexOfSetVariant = itemsCopy.FindIndex(x => x.Key == childItem.TargetKey);
									if (indexOfSetVariant >= 0)
									{
										var setItem = itemsCopy[indexOfSetVariant];
										var stepCountOfSetVariant = Math.Max(1, setItem.GetVariantStepCount(childItem.Size));
										// Set members start at their largest step; the smaller
										// steps are added after the whole set.
										var stepIndex = (stepCountOfSetVariant - 1).ClampToNonnegative();
										if (stepCountOfSetVariant > 1)
										{
											itemsWithSteps ??= new List<ISizeVariant>();
											itemsWithSteps.Add(childItem);
										}

										// All members of a set share one VariantIndex so they
										// change size together in a single move.
										consecutiveVariantIndex ??= lastVariantIndex++;
										splitItemVariants.Add(new SizeVariantInternal(consecutiveVariantIndex.Value, childItem.Size, stepIndex, indexOfSetVariant, childItem.TargetKey));
									}

									break;
								default:
									logger?.LogWarning("{0} defines unsupported child {1} and will be ignored.", variantSet.GetType().Name, groupVariant.GetType().Name);
									break;
							}
						}
						
						if (itemsWithSteps != null)
							foreach (var itemWithSteps in itemsWithSteps)
							{
								var itemIndex = itemsCopy.FindIndex(x => x.Key == itemWithSteps.TargetKey);
								var item = itemsCopy[itemIndex];
								var stepCountOfSetVariant = Math.Max(1, item.GetVariantStepCount(itemWithSteps.Size));
								for (int i = stepCountOfSetVariant - 2; i >= 0; i--)
									splitItemVariants.Add(new SizeVariantInternal(lastVariantIndex++, itemWithSteps.Size, i, itemIndex, itemWithSteps.TargetKey));
							}
						break;
				}
		VariantSize[] conversionSizes;
		bool splitItemsExist;
		// When the container defines explicit variants, only the automatic collapse pass runs, and
		// it skips items that already have an explicit collapse variant.
		if (splitItemVariants.Count > splitItemVariantCount)
		{
			conversionSizes = new[] { VariantSize.Collapsed };
			splitItemsExist = true;
		}
		else
		{
			conversionSizes = new[] { VariantSize.Medium, VariantSize.Small, VariantSize.Collapsed };
			splitItemsExist = false;
		}

		foreach (var varSize in conversionSizes)
			// Find the items that can be converted to the size variant size
			for (int index = itemsCopy.Count - 1; index >= 0; index--)
				if ((itemsCopy[index] is not ISubContainerVariantSizeItem subContainer || !subContainer.IsSubContainer) && itemsCopy[index].IsVariantSizeSupported(Container, varSize) && varSize < initialItemVariantSize[index] && 
				    (!splitItemsExist || !splitItemVariants.Any(v => v.TargetItemIndex == index && v.Size == varSize))) {
					int stepCount = Math.Max(1, itemsCopy[index].GetVariantStepCount(varSize));
					for (int i = stepCount - 1; i >= 0; i--)
						splitItemVariants.Add(new SizeVariantInternal(lastVariantIndex++, varSize, i, index, itemsCopy[index].Key));
				}

		// Runs last so that every collapse variant exists before sub-container collapses are
		// inserted after them.
		InsertSubContainerCollapseVariants(splitItemVariants, itemsCopy, indexToSubContainerGroups);

		return splitItemVariants.AsReadOnly();
	}

	/// <summary>
	/// Returns the max variant size.
	/// </summary>
	/// <param name="container">The container to measure.</param>
	/// <param name="item">The item.</param>
	internal static VariantSize GetMaxVariantSize(IVariantSizeItemContainer container, IVariantSizeItem item) {
		if (item != null)
		{
			if (item.IsVariantSizeSupported(container, VariantSize.Large))
				return VariantSize.Large;
			if (item.IsVariantSizeSupported(container, VariantSize.Medium))
				return VariantSize.Medium;
			if (item.IsVariantSizeSupported(container, VariantSize.Small))
				return VariantSize.Small;
		}

		return VariantSize.Collapsed;
	}
	
	/// <summary>
	/// Applies subcontainer overflows. After a collapsed variant size, sub containers should overflow.
	/// </summary>
	private void ApplyOverflowState(List<IVariantSizeItem> itemsCopy) {
		bool subContainerOverflows = false;
		var shouldOverflowSubContainer = false;
		if (itemsCopy != null)
			for (int index = itemsCopy.Count - 1; index >= 0; index--) {
				IVariantSizeItem item = itemsCopy[index];
				if (item is ISubContainerVariantSizeItem subContainer) {
					// A sub-container that overflows to itself shows its own overflow; otherwise
					// the overflow is reported on the container.
					if (shouldOverflowSubContainer)
						if (subContainer.OverflowsToSelf)
							subContainer.HasOverflowedItems = true;
						else {
							subContainer.HasOverflowedItems = false;
							subContainerOverflows = true;
						}
					else
						subContainer.HasOverflowedItems = false;

					shouldOverflowSubContainer = false;
				}
				else
					switch (item.VariantSize) {
						case VariantSize.Collapsed:
							shouldOverflowSubContainer = true;
							break;
					}
			}

		Container.HasOverflowedItems = subContainerOverflows;
	}

	private static void InsertSubContainerCollapseVariants(List<SizeVariantInternal> addedItemVariants, List<IVariantSizeItem> itemsCopy, Dictionary<int, HashSet<string>> indexToSubContainerGroups)
	{
		if (indexToSubContainerGroups.Count == 0)
			return;

		for (int i = 0; i < addedItemVariants.Count; i++)
		{
			var item = addedItemVariants[i];
			if (item.Size != VariantSize.Collapsed)
				continue;
			
			// The group sets are emptied as items collapse, so this relies on
			// CreateVariantsInternal building fresh dictionaries each time.
			foreach (KeyValuePair<int, HashSet<string>> pair in indexToSubContainerGroups)
			{
				var groups = pair.Value;
				// Remove the item from the list of groups
				if (item.TargetKey != null && groups.Contains(item.TargetKey))
				{
					groups.Remove(item.TargetKey);
					// The subcontainer won't collapse until all items collapse.
					if (groups.Count > 0)
						break;
					
					
					var targetIndex = pair.Key;
					// Add the item that caused the subcontainer to collapse after the current item
					addedItemVariants.Insert(++i, new SizeVariantInternal(item.VariantIndex, VariantSize.Collapsed, 0, targetIndex, itemsCopy[targetIndex].Key));
					break;
				}
			}
		}
	}

	/// <summary>
	/// Several variants may share an index, so this is the largest index rather than Count - 1; -1
	/// when there are no variants.
	/// </summary>
	internal virtual int MaxVariantIndex => this.VariantsInternal.Count > 0 ? this.VariantsInternal.Max(x => x.VariantIndex) : -1;

	/// <summary>
	/// Sets the <see cref="VariantIndex"></see> 1 level larger.
	/// </summary>
	/// <returns>true, if the item variant size adjusted; otherwise, false.</returns>
	internal bool MoveToNextLargerGroupVariant() {
		if (this.CanMoveToNextLargerVariantItem) {
			this.VariantIndex--;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Sets the <see cref="VariantIndex"></see> 1 level smaller.
	/// </summary>
	/// <returns>true, if the item variant size adjusted; otherwise, false.</returns>
	internal bool MoveToNextSmallerGroupVariant() {
		if (this.CanMoveToNextSmallerVariantItem)
		{
			this.VariantIndex++;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Occurs when the container to which the helper is associated becomes loaded.
	/// </summary>
	private void ContainerLoaded() {
		this.ApplyResolvedItemSizes();
	}

	/// <summary>
	/// Occurs when the container to which the helper is associated becomes unloaded.
	/// </summary>
	private void ContainerUnloaded() {
		// Setting VariantIndex already reapplies sizes, so applying them directly is only needed
		// when the index is unchanged.
		if (this.VariantIndex != -1)
			this.VariantIndex = -1;
		else
			this.ApplyResolvedItemSizes();
	}

	/// <summary>
	/// Gets a value indicating whether to force a recalculation of the sizing items and pass back into the cache.
	/// </summary>
	private bool ForceRecalculation {
		get => this.forceRecalculation;
		set => this.forceRecalculation = value;
	}

	internal virtual ReadOnlyCollection<SizeVariantInternal> VariantsInternal {
		get
		{
			// Built lazily and cached until InvalidateCache clears it.
			this.variantsInternal ??= this.CreateVariantsInternal();

			return this.variantsInternal;
		}
	}

	/// <summary>
	/// Applies the resolved item sizes to the container's items.
	/// </summary>
	/// <param name="availableSize">The size available for the container.</param>
	/// <returns>The container's ideal size after layout.</returns>
	public Size ApplyVariantSizing(Size availableSize) {
		// Throws only when both dimensions are non-positive; one positive dimension is enough.
		if (availableSize.Height <= 0 && availableSize.Width <= 0)
			throw new ArgumentException("Available size must define a positive non-zero height and width.", nameof(availableSize));

		if (this.ForceRecalculation) {
			this.ForceRecalculation = false;
			this.ContainerUnloaded();
		}

		var sz = this.BasicMeasure(availableSize);
		if (this.Container.GetSizeExtent(sz) > this.Container.GetSizeExtent(availableSize))
			while (this.Container.GetSizeExtent(sz) > this.Container.GetSizeExtent(availableSize))
			{
				using (logger?.BeginScope())
				{
					if (!this.MoveToNextSmallerGroupVariant())
						// Nothing left to do
						break;

					// Remembers the extent that overflowed so that later growth is skipped while
					// the available extent is still smaller than it.
					this.lastOverflowExtent = this.Container.GetSizeExtent(sz);
					sz = this.BasicMeasure(availableSize);
				}
			}
		else if (this.Container.GetSizeExtent(sz) < this.Container.GetSizeExtent(availableSize))
		{
			// Prevents swinging back and forth: growing is tried only when the space has reached
			// the size that last overflowed.
			if (!this.lastOverflowExtent.HasValue || this.lastOverflowExtent.Value <= this.Container.GetSizeExtent(availableSize))
			{
				while (this.Container.GetSizeExtent(sz) < this.Container.GetSizeExtent(availableSize))
					using (logger?.BeginScope())
					{
						if (!this.MoveToNextLargerGroupVariant())
							break;
	
						this.lastOverflowExtent = null;
						sz = this.BasicMeasure(availableSize);
					}

				// It was too large
				if (this.Container.GetSizeExtent(sz) > this.Container.GetSizeExtent(availableSize))
				{
					using var _ = logger?.BeginScope();
					// Growing overshot, so step back one variant to fit again.
					if (this.MoveToNextSmallerGroupVariant())
					{
						this.lastOverflowExtent = this.Container.GetSizeExtent(sz);
						sz = this.BasicMeasure(availableSize);
					}
				}
			}
		}

		return sz;
	}

	public virtual void InvalidateCache() {
		this.ForceRecalculation = true;
		this.lastOverflowExtent = null;
		this.variantsInternal = null;
		// Setting the index reapplies item sizes, and the forced recalculation makes the next
		// measure apply them again.
		this.VariantIndex = -1;
	}

	/// <summary>
	/// Gets or sets the item variant index to lock items to rather than automatically resolve the best matching size.
	/// </summary>
	public virtual int VariantIndex {
		get => this.variantIndex;
		set
		{
			if (value == this.variantIndex)
				return;

			// Reading MaxVariantIndex may build the variant list; an out-of-range index throws.
			if (value == -1 || value.IsBetween(0, this.MaxVariantIndex, true))
			{
				this.variantIndex = value;
				this.ContainerLoaded();
			}
			else
				throw new ArgumentOutOfRangeException(nameof(value));
		}
	}

	/// <summary>
	/// Specifies a size variant that can be applied to the associated container's items.
	/// </summary>
	internal class SizeVariantInternal : ISizeVariant, IVariant
	{
		private readonly VariantSize size;
		private readonly int stepIndex;
		private readonly int targetItemIndex;
		private readonly string targetKey;
		private readonly int variantIndex;

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="variantIndex">The index of the variant to render.</param>
		/// <param name="size">The variant size.</param>
		/// <param name="stepIndex">The variant size step.</param>
		/// <param name="targetItemIndex">The matching item's index.</param>
		/// <param name="targetKey">The matching item's key.</param>
		public SizeVariantInternal(int variantIndex, VariantSize size, int stepIndex, int targetItemIndex, string targetKey = null) {
			this.size = size;
			this.stepIndex = stepIndex;
			this.targetItemIndex = targetItemIndex;
			this.targetKey = targetKey;
			this.variantIndex = variantIndex;
		}

		/// <summary>
		/// Gets the variant size.
		/// </summary>
		public VariantSize Size => this.size;

		/// <summary>
		/// Gets the variant size step.
		/// </summary>
		public int StepIndex => this.stepIndex;

		/// <summary>
		/// Gets the index of the item affected by the variant.
		/// </summary>
		public int TargetItemIndex => this.targetItemIndex;

		/// <summary>
		/// Gets the key of the item affected by the variant.
		/// </summary>
		public string TargetKey => this.targetKey;
		
		public int VariantIndex => this.variantIndex;
	}
}
