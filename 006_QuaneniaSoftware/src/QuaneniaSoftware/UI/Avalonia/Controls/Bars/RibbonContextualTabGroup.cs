namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

using System.Collections.Generic;

using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

using global::Avalonia;
using global::Avalonia.Controls;

/// <summary>
/// Represents a group of <see cref="RibbonContextualTabItem"/> controls that can be shown or hidden.
/// </summary>
public class RibbonContextualTabGroup : ContentControl, ISupportsCoerceLabel {
	/// <summary>
	/// Identifies the <see cref="Key"/> attached property.
	/// </summary>
	public static readonly StyledProperty<string?> KeyProperty =
		BarControlService.KeyProperty.AddOwner<RibbonContextualTabGroup>();

	/// <summary>
	/// Identifies the <see cref="Label"/> attached property.
	/// </summary>
	public static readonly StyledProperty<string?> LabelProperty =
		BarControlService.LabelProperty.AddOwner<RibbonContextualTabGroup>();

	/// <summary>
	/// Identifies the <see cref="Title"/> attached property.
	/// </summary>
	public static readonly StyledProperty<string?> TitleProperty =
		BarControlService.TitleProperty.AddOwner<RibbonContextualTabGroup>();

	/// <summary>
	/// Initializes the <see cref="RibbonContextualTabGroup"/> class.
	/// </summary>
	static RibbonContextualTabGroup() {
		// Contextual groups are hidden until a value is set explicitly, so their tabs start out
		// hidden as well.
		IsVisibleProperty.OverrideDefaultValue<RibbonContextualTabGroup>(false);
		// A change of Key can change which tabs belong to the group, so the ribbon is asked to
		// rebuild its groups rather than just re-coerce.
		KeyProperty.Changed.AddClassHandler<RibbonContextualTabGroup>((x, _) => x.OnKeyChanged());
		// Visibility is coerced for the tabs, so a tab's visible state follows its group.
		IsVisibleProperty.Changed.AddClassHandler<RibbonContextualTabGroup>((x, _) => x.OnIsVisibleChanged());
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonContextualTabGroup"/> class.
	/// </summary>
	public RibbonContextualTabGroup() {
		// Coerces Key at construction so coercion applies even before Key is ever set.
		this.CoerceValue(KeyProperty);
	}

	private void CoerceRibbonTabItemsVisibility() {
		// Every RibbonTabItem in the ribbon is coerced, not only this group's tabs, since
		// membership is decided by their own coercion.
		foreach (var ribbonTabItem in this.GetRibbonTabItems())
			ribbonTabItem.CoerceValue(IsVisibleProperty);
	}

	/// <summary>
	/// Gets the <see cref="RibbonTabItem"/> controls.
	/// </summary>
	private IEnumerable<RibbonTabItem> GetRibbonTabItems() {
		var ribbon = this.Ribbon;
		if (ribbon == null)
			yield break;

		// The HashSet drops duplicate tabs that the walk may report more than once, so each one is
		// coerced only a single time.
		var hashSet = new HashSet<RibbonTabItem>();
		// The tabs are collected in full before they are yielded, so coercion during the iteration
		// cannot change the traversal.
		BarsHelper.ExecuteOnItemsControlChildren<RibbonTabItem>(ribbon, e => hashSet.Add(e));
		foreach (var item in hashSet)
			yield return item;
	}

	/// <summary>
	/// Notifies the parent that associated <see cref="RibbonTabItem"/> controls need an update to their visibility sate.
	/// </summary>
	private void NotifyRibbonTabItemsVisibility() {
		this.Ribbon?.RequestUpdateContextualTabGroups();
	}

	/// <summary>
	/// This is null when the root bar control is not a Ribbon; the callers then do nothing.
	/// </summary>
	private Ribbon? Ribbon => BarControlService.GetRootBarControl(this) as Ribbon;

	/// <summary>
	/// Gets or sets the key.
	/// </summary>
	public string? Key {
		get => this.GetValue(KeyProperty);
		set => this.SetValue(KeyProperty, value);
	}

	/// <summary>
	/// Gets or sets the label text.
	/// </summary>
	public string? Label {
		get => this.GetValue(LabelProperty);
		set => this.SetValue(LabelProperty, value);
	}

	/// <summary>
	/// Called when the key has changed.
	/// </summary>
	private void OnKeyChanged() {
		this.NotifyRibbonTabItemsVisibility();
	}

	/// <summary>
	/// Called when the visibility has changed.
	/// </summary>
	private void OnIsVisibleChanged() {
		CoerceRibbonTabItemsVisibility();
	}

	/// <summary>
	/// Gets or sets the title.
	/// </summary>
	public string? Title {
		get => this.GetValue(TitleProperty);
		set => this.SetValue(TitleProperty, value);
	}
}
