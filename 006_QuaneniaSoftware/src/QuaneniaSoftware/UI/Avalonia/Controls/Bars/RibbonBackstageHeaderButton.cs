using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using QuaneniaSoftware.Properties.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Metadata;
using global::Avalonia.Media;
using global::Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a header within a <see cref="RibbonBackstage"/>.
/// </summary>
[ToolboxItem(false)]
public class RibbonBackstageHeaderButton : Button, ISupportsCoerceKeyTipText, ISupportsCoerceLabel
{
	/// <summary>
	/// Identifies the <see cref="CanCloseBackstage"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> CanCloseBackstageProperty =
		AvaloniaProperty.Register<RibbonBackstageHeaderButton, bool>(
			nameof(CanCloseBackstage),
			defaultValue: true);

	/// <summary>
	/// Identifies the <see cref="HeaderAlignment"/> property.
	/// </summary>
	public static readonly StyledProperty<RibbonBackstageHeaderAlignment> HeaderAlignmentProperty =
		RibbonBackstage.HeaderAlignmentProperty.AddOwner<RibbonBackstageHeaderButton>();

	/// <summary>
	/// Identifies the <see cref="Key"/> property.
	/// </summary>
	public static readonly StyledProperty<string?> KeyProperty = BarControlService.KeyProperty.AddOwner<RibbonBackstageHeaderButton>();

	/// <summary>
	/// Identifies the <see cref="KeyTipText"/> property.
	/// </summary>
	public static readonly StyledProperty<string?> KeyTipTextProperty = KeyTipService.KeyTipTextProperty.AddOwner<RibbonBackstageHeaderButton>();

	/// <summary>
	/// Identifies the <see cref="Label"/> property.
	/// </summary>
	public static readonly StyledProperty<string?> LabelProperty = BarControlService.LabelProperty.AddOwner<RibbonBackstageHeaderButton>();

	/// <summary>
	/// Identifies the <see cref="ScreenTipFooter"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> ScreenTipFooterProperty = ScreenTipService.ScreenTipFooterProperty.AddOwner<RibbonBackstageHeaderButton>();

	/// <summary>
	/// Identifies the <see cref="ScreenTipHeader"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> ScreenTipHeaderProperty = ScreenTipService.ScreenTipHeaderProperty.AddOwner<RibbonBackstageHeaderButton>();

	/// <summary>
	/// Identifies the <see cref="SmallIcon"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> SmallIconProperty = BarControlService.SmallIconProperty.AddOwner<RibbonBackstageHeaderButton>();

	/// <summary>
	/// Identifies the <see cref="Title"/> property.
	/// </summary>
	public static readonly StyledProperty<string?> TitleProperty = BarControlService.TitleProperty.AddOwner<RibbonBackstageHeaderButton>();

	/// <summary>
	/// Initializes the class.
	/// </summary>
	static RibbonBackstageHeaderButton()
	{
		ScreenTipService.ConfigureScreenTipProperties<RibbonBackstageHeaderButton>();

		KeyTipService.KeyTipInvokedEvent.AddClassHandler<RibbonBackstageHeaderButton>((x, e) => x.OnKeyTipInvoked(e));
		KeyTipService.KeyTipOpeningEvent.AddClassHandler<RibbonBackstageHeaderButton>((x, e) => x.OnKeyTipOpening(e));
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonBackstageHeaderButton"/> class.
	/// </summary>
	public RibbonBackstageHeaderButton()
	{
		// Coercing in the constructor gives Key its coerced value before anything reads it.
		CoerceValue(KeyProperty);
	}

	private RibbonBackstage? Backstage => this.FindAncestorOfType<RibbonBackstage>();

	/// <summary>
	/// Gets or sets whether closing the backstage is allowed by the <see cref="RibbonBackstage"/>.
	/// </summary>
	public bool CanCloseBackstage
	{
		get => GetValue(CanCloseBackstageProperty);
		set => SetValue(CanCloseBackstageProperty, value);
	}

	/// <summary>
	/// Gets or sets the alignment of the header content.
	/// </summary>
	public RibbonBackstageHeaderAlignment HeaderAlignment
	{
		get => GetValue(HeaderAlignmentProperty);
		set => SetValue(HeaderAlignmentProperty, value);
	}

	/// <summary>
	/// Gets or sets the key used to identify the instance.
	/// </summary>
	public string? Key
	{
		get => GetValue(KeyProperty);
		set => SetValue(KeyProperty, value);
	}

	/// <summary>
	/// Gets or sets the text to display within the object's KeyTip.
	/// </summary>
	public string? KeyTipText
	{
		get => GetValue(KeyTipTextProperty);
		set => SetValue(KeyTipTextProperty, value);
	}

	/// <summary>
	/// Gets or sets the label to display to the user.
	/// </summary>
	public string? Label
	{
		get => GetValue(LabelProperty);
		set => SetValue(LabelProperty, value);
	}

	/// <inheritdoc />
	protected override void OnClick()
	{
		// Closing needs both this button and the backstage to allow it; the Click event is raised
		// whether or not it closes.
		if (CanCloseBackstage)
		{
			var backstage = Backstage;
			// With no backstage ancestor the button just behaves as a plain button.
			if (backstage?.CanClose == true)
				backstage.IsOpen = false;
		}
		
		base.OnClick();
	}

	/// <inheritdoc />
	protected override AutomationPeer OnCreateAutomationPeer()
	{
		return new RibbonBackstageHeaderButtonAutomationPeer(this);
	}

	/// <summary>
	/// Raised when a key tip associated with the instance is invoked.
	/// </summary>
	protected virtual void OnKeyTipInvoked(KeyTipInvokedEventArgs e)
	{
		if (e.Source == this)
		{
			// Marked handled so no other handler runs the same command again, and focus can return
			// to where it was before the key tips.
			e.Handled = true;
			e.CanRestoreFocus = true;
			OnClick();
		}
	}

	/// <summary>
	/// Raised when a key tip associated with the instance is about to be opened.
	/// </summary>
	protected virtual void OnKeyTipOpening(KeyTipOpeningEventArgs e)
	{
		if (e.Source == this)
		{
			// The key tip sits to the left of the button, moved 38 units right and 2 down so it
			// lands over the header's icon area.
			e.HorizontalAlignment = KeyTipHorizontalAlignment.KeyTipRightAtTargetLeft;
			e.HorizontalOffset = 38;
			e.VerticalAlignment = KeyTipVerticalAlignment.KeyTipTopAtTargetTop;
			e.VerticalOffset = 2;
		}
	}


	/// <summary>
	/// Gets or sets a value that supplies content to be displayed in the footer of a ScreenTip.
	/// </summary>
	public object? ScreenTipFooter
	{
		get => GetValue(ScreenTipFooterProperty);
		set => SetValue(ScreenTipFooterProperty, value);
	}

	/// <summary>
	/// Gets or sets a value that supplies content to be displayed in the header of a ScreenTip.
	/// </summary>
	public object? ScreenTipHeader
	{
		get => GetValue(ScreenTipHeaderProperty);
		set => SetValue(ScreenTipHeaderProperty, value);
	}

	/// <summary>
	/// Gets or sets the small icon to display to the user.
	/// </summary>
	public object? SmallIcon
	{
		get => GetValue(SmallIconProperty);
		set => SetValue(SmallIconProperty, value);
	}

	/// <summary>
	/// Gets or sets the title to display to the user.
	/// </summary>
	public string? Title
	{
		get => GetValue(TitleProperty);
		set => SetValue(TitleProperty, value);
	}

	/// <summary>
	/// Returns a <see cref="string"/> that represents the instance.
	/// </summary>
	/// <returns>A <see cref="string"/> that represents the instance.</returns>
	public override string ToString()
	{
		return GetType().FullName + "[Label='" + Label + "']";
	}
}
