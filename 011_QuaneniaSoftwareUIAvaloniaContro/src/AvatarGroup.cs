using QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using static QuaneniaSoftware.Properties.Fundamentals.AssemblyInfo;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Represents a collection of <see cref="Avatar"/> elements.
/// </summary>
/// <remarks>
/// <para>
/// <b>Inheritance Hierarchy</b><br/>
/// <see cref="object">System.Object</see>
/// <br/>&#160;&#160;<see cref="AvaloniaObject">Avalonia.AvaloniaObject</see>
/// <br/>&#160;&#160;&#160;&#160;<see cref="StyledElement">Avalonia.StyledElement</see>
/// <br/>&#160;&#160;&#160;&#160;&#160;&#160;<see cref="InputElement">Avalonia.Input.InputElement</see>
/// <br/>&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;<see cref="Control">Avalonia.Controls.Control</see>
/// <br/>&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;<see cref="TemplatedControl">Avalonia.Controls.Primitives.TemplatedControl</see>
/// <br/>&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;<see cref="ItemsControl">Avalonia.Controls.ItemsControl</see>
/// <br/>&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;<strong>AvatarGroup</strong>
/// </para>
/// </remarks>
[TemplatePart("PART_OverflowButton", typeof(Button))]
[TemplatePart("PART_OverflowPanel", typeof(Panel), IsRequired = true)]
public class AvatarGroup : ItemsControl, IOrientedElement, IOverflowingItemsControl
{
	/// <summary>
	/// Identifies the <see cref="IsOverflowed"/> direct property.
	/// </summary>
	public static readonly DirectProperty<AvatarGroup, bool> IsOverflowedProperty = AvaloniaProperty.RegisterDirect<AvatarGroup, bool>(nameof(IsOverflowed), x => x.IsOverflowed);

	/// <summary>
	/// Identifies the <see cref="ItemLength"/> styled property.
	/// </summary>
	public static readonly StyledProperty<double> ItemLengthProperty = AvaloniaProperty.Register<AvatarGroup, double>(nameof(ItemLength), defaultValue: 40d);

	/// <summary>
	/// Identifies the <see cref="MaxInlineCount"/> styled property.
	/// </summary>
	public static readonly StyledProperty<int> MaxInlineCountProperty = AvaloniaProperty.Register<AvatarGroup, int>(nameof(MaxInlineCount), defaultValue: int.MaxValue);

	/// <summary>
	/// Identifies the <see cref="Orientation"/> styled property.
	/// </summary>
	public static readonly StyledProperty<Orientation> OrientationProperty = AvaloniaProperty.Register<AvatarGroup, Orientation>(nameof(Orientation), defaultValue: Orientation.Horizontal);

	/// <summary>
	/// Identifies the <see cref="OverflowedItemCount"/> styled property.
	/// </summary>
	public static readonly StyledProperty<int> OverflowedItemCountProperty = OverflowingItemsControlPanelBase.OverflowedItemCountProperty.AddOwner<AvatarGroup>();

	/// <summary>
	/// Identifies the <see cref="OverflowKind"/> styled property.
	/// </summary>
	public static readonly StyledProperty<AvatarGroupOverflowKind> OverflowKindProperty = AvaloniaProperty.Register<AvatarGroup, AvatarGroupOverflowKind>(nameof(OverflowKind), defaultValue: AvatarGroupOverflowKind.Popup);

	/// <summary>
	/// Identifies the <see cref="OverflowOrientation"/> styled property.
	/// </summary>
	public static readonly StyledProperty<Orientation> OverflowOrientationProperty = AvaloniaProperty.Register<AvatarGroup, Orientation>(nameof(OverflowOrientation));

	/// <summary>
	/// Identifies the <see cref="OverflowStringFormat"/> styled property.
	/// </summary>
	public static readonly StyledProperty<string> OverflowStringFormatProperty = AvaloniaProperty.Register<AvatarGroup, string>(nameof(OverflowStringFormat), defaultValue: "+{0}");

	/// <summary>
	/// Identifies the <see cref="OverlapPercentage"/> styled property.
	/// </summary>
	public static readonly StyledProperty<double> OverlapPercentageProperty = AvaloniaProperty.Register<AvatarGroup, double>(nameof(OverlapPercentage), defaultValue: 0.20);

	/// <summary>
	/// Overflow is only reported as possible when OverflowKind is not None.
	/// </summary>
	bool IOverflowingItemsControl.CanOverflow
		=> CanOverflow;

	/// <summary>
	/// These members are read by the overflow panel logic; they assume the template has been
	/// applied, since the host and the required overflow panel are null until then.
	/// </summary>
	Panel IOverflowingItemsControl.ItemsHostPanel
		=> ItemsPanelRoot!;

	Panel IOverflowingItemsControl.OverflowPanel
		=> OverflowPanel!;

	bool _isOverflowed;
	private Panel? _overflowPanel;

	/// <summary>
	/// Initializes class-level members of the <see cref="AvatarGroup"/> class.
	/// </summary>
	static AvatarGroup()
	{
		// Each of these properties changes how many items fit inline, so both the inline host and
		// the overflow panel must be measured again.
		ItemLengthProperty.Changed.AddClassHandler<AvatarGroup>((x, e) => x.OnOverflowLayoutPropertyChanged());
		MaxInlineCountProperty.Changed.AddClassHandler<AvatarGroup>((x, e) => x.OnOverflowLayoutPropertyChanged());
		OrientationProperty.Changed.AddClassHandler<AvatarGroup>((x, e) => x.OnOverflowLayoutPropertyChanged());
		// IsOverflowed tracks the count the panel reports, so it is refreshed whenever that count
		// changes.
		OverflowedItemCountProperty.Changed.AddClassHandler<AvatarGroup>((x, e) => x.UpdateIsOverflowed());
		OverflowKindProperty.Changed.AddClassHandler<AvatarGroup>((x, e) => x.OnOverflowKindChanged());
		OverlapPercentageProperty.Changed.AddClassHandler<AvatarGroup>((x, e) => x.OnOverflowLayoutPropertyChanged());
	}

	/// <summary>
	/// Gets whether items can overflow based on the <see cref="OverflowKind"/>.
	/// </summary>
	private bool CanOverflow
		=> OverflowKind != AvatarGroupOverflowKind.None;

	/// <summary>
	/// Called when a property affecting the overflow layout has changed.
	/// </summary>
	private void OnOverflowLayoutPropertyChanged()
	{
		// Either panel may be null before the template is applied; nothing needs remeasuring then.
		ItemsPanelRoot?.InvalidateMeasure();
		OverflowPanel?.InvalidateMeasure();
	}

	/// <summary>
	/// Called when the <see cref="OverflowKind"/> has changed.
	/// </summary>
	private void OnOverflowKindChanged()
	{
		// Changing the kind can switch overflow off, so IsOverflowed is also recomputed even when
		// the count stays the same.
		OnOverflowLayoutPropertyChanged();
		UpdateIsOverflowed();
	}

	/// <summary>
	/// Gets or sets the panel that hosts overflowed items.
	/// </summary>
	private Panel? OverflowPanel
	{
		get => _overflowPanel;
		set => _overflowPanel = value;
	}

	/// <summary>
	/// Updates the <see cref="IsOverflowed"/> value.
	/// </summary>
	private void UpdateIsOverflowed()
	{
		// With OverflowKind None, a leftover nonzero count still reports no overflow.
		IsOverflowed = CanOverflow && OverflowedItemCount > 0;
	}

	/// <summary>
	/// Clears the specified container, bringing it back into a useable state if it was used as an item container.
	/// </summary>
	/// <param name="container">The container to clear.</param>
	protected override void ClearContainerForItemOverride(Control container)
	{
		if (container is Avatar avatar)
		{
			// The size bindings added in prepare are removed so a recycled container does not keep
			// the group's item length.
			avatar.ClearValue(WidthProperty);
			avatar.ClearValue(HeightProperty);
		}

		base.ClearContainerForItemOverride(container);
	}

	/// <summary>
	/// Creates or prepares an element to act as an item container.
	/// </summary>
	/// <param name="item">The item that will be contained.</param>
	/// <param name="index">The index of the item.</param>
	/// <param name="recycleKey">The recycle key.</param>
	/// <returns>
	/// The item container <see cref="Control"/>.
	/// </returns>
	protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey)
	{
		// Every generated container is an Avatar, so the sizing and prepare logic can rely on that
		// type.
		return new Avatar();
	}

	/// <summary>
	/// Gets whether there are hidden overflowed items.
	/// </summary>
	/// <value>
	/// <c>true</c> if there are hidden overflowed items; otherwise, <c>false</c>.
	/// </value>
	public bool IsOverflowed { get => _isOverflowed; private set => SetAndRaise(IsOverflowedProperty, ref _isOverflowed, value); }

	/// <summary>
	/// Gets or sets the length of items.
	/// </summary>
	/// <value>
	/// The length of the items.
	/// </value>
	/// <remarks>
	/// <para>
	/// The length is the specific width and height set on each item. This means that the <see cref="AvatarGroup"/> need not have discrete
	/// width and height values, since each item will end up with the same fixed width and height values set to the value of <see cref="ItemLength"/>.
	/// </para>
	/// </remarks>
	public double ItemLength
	{
		get => GetValue(ItemLengthProperty);
		set => SetValue(ItemLengthProperty, value);
	}

	/// <summary>
	/// Gets or sets the maximum inline count of items.
	/// </summary>
	/// <value>
	/// The maximum inline count.
	/// </value>
	/// <remarks>
	/// 	<para>
	/// The maximum inline count is only applicable when <see cref="OverflowKind"/> is <see cref="AvatarGroupOverflowKind.Inline"/> or <see cref="AvatarGroupOverflowKind.InlineWithOverlap"/>.
	/// </para>
	/// </remarks>
	public int MaxInlineCount
	{
		get => GetValue(MaxInlineCountProperty);
		set => SetValue(MaxInlineCountProperty, value);
	}

	/// <summary>
	/// When implemented in a derived class, returns class-specific container overrides.
	/// </summary>
	/// <param name="item">The item to check.</param>
	/// <param name="index">The index of the item.</param>
	/// <param name="recycleKey">The recycle key of the item.</param>
	/// <returns>
	/// <c>true</c> if the container is its own container; otherwise, <c>false</c>.
	/// </returns>
	protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey)
	{
		// Items that are already Avatars are used directly as their own containers.
		return NeedsContainer<Avatar>(item, out recycleKey);
	}

	/// <summary>
	/// Invoked when the parent's template is applied.
	/// </summary>
	/// <param name="e">The event arguments.</param>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
	{
		base.OnApplyTemplate(e);

		// Get throws if the required part is missing, which matches the IsRequired template part.
		OverflowPanel = e.NameScope.Get<Panel>("PART_OverflowPanel");
	}

	/// <summary>
	/// Creates the automation peer instance for this control.
	/// </summary>
	/// <returns>
	/// The automation peer instance for this control.
	/// </returns>
	protected override AutomationPeer OnCreateAutomationPeer()
		=> new AvatarGroupAutomationPeer(this);

	/// <summary>
	/// Gets or sets the orientation.
	/// </summary>
	/// <value>
	/// The orientation.
	/// </value>
	public Orientation Orientation
	{
		get => GetValue(OrientationProperty);
		set => SetValue(OrientationProperty, value);
	}

	/// <summary>
	/// Gets the number of items that are overflowed.
	/// </summary>
	/// <value>
	/// The number of items that are overflowed.
	/// </value>
	public int OverflowedItemCount
	{
		get => GetValue(OverflowedItemCountProperty);
		private set => SetValue(OverflowedItemCountProperty, value);
	}

	/// <summary>
	/// Gets or sets an overflow kind.
	/// </summary>
	/// <value>
	/// The overflow kind.
	/// </value>
	/// <remarks>
	/// 	<para>
	/// <see cref="AvatarGroupOverflowKind"/> can be used to determine how overflowed items appear.
	/// </para>
	/// </remarks>
	public AvatarGroupOverflowKind OverflowKind
	{
		get => GetValue(OverflowKindProperty);
		set => SetValue(OverflowKindProperty, value);
	}

	/// <summary>
	/// Gets or sets the orientation of items within the overflow panel.
	/// </summary>
	/// <value>
	/// One of the <see cref="Orientation"/> values.
	/// </value>
	/// <remarks>
	/// 	<para>
	/// This is only used when <see cref="AvatarGroup.OverflowKind"/> is <see cref="AvatarGroupOverflowKind.Popup"/>.
	/// </para>
	/// </remarks>
	public Orientation OverflowOrientation
	{
		get => GetValue(OverflowOrientationProperty);
		set => SetValue(OverflowOrientationProperty, value);
	}

	/// <summary>
	/// Gets or sets a format string to use for creating a custom <see cref="Avalonia.Controls.ContentControl.Content"/> when the <see cref="OverflowKind"/> is <see cref="AvatarGroupOverflowKind.Inline"/>.
	/// </summary>
	/// <value>
	/// A format string to use for creating a custom <see cref="Avalonia.Controls.ContentControl.Content"/> when the <see cref="OverflowKind"/> is <see cref="AvatarGroupOverflowKind.Inline"/>.
	/// </value>
	/// <remarks>
	/// <para>
	/// The format is specified using the composite format as specified in the .NET <c>String.Format</c> method and supports <see cref="int"/>.
	/// </para>
	/// </remarks>
	public string OverflowStringFormat
	{
		get => GetValue(OverflowStringFormatProperty);
		set => SetValue(OverflowStringFormatProperty, value);
	}

	/// <summary>
	/// Gets or sets a percentage by which to overlap items; should be a decimal value between 0 and 1.
	/// </summary>
	/// <value>
	/// The percentage by which to overlap items, specified as a decimal between 0 and 1.
	/// </value>
	public double OverlapPercentage
	{
		get => GetValue(OverlapPercentageProperty);
		set => SetValue(OverlapPercentageProperty, value);
	}

	/// <summary>
	/// When implemented in a derived class, is called when a container is being prepared to display the specified item.
	/// </summary>
	/// <param name="container">The element that is used to display the given item.</param>
	/// <param name="item">The item to be displayed.</param>
	/// <param name="index">The index of the item.</param>
	protected override void PrepareContainerForItemOverride(Control container, object? item, int index)
	{
		if (container is Avatar avatar)
		{
			// Both width and height follow ItemLength so every item is the same fixed square
			// regardless of the group's own size.
			avatar.BindToProperty(WidthProperty, this, ItemLengthProperty);
			avatar.BindToProperty(HeightProperty, this, ItemLengthProperty);
		}

		base.PrepareContainerForItemOverride(container, item, index);
	}
}
