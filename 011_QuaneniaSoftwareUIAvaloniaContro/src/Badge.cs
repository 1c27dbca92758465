using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.Properties.Fundamentals;
using QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using System;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Represents a small label, such as for showing a count of unread messages.
/// </summary>
[PseudoClasses(":hide", ":show")]
[TemplatePart("PART_RootContent", typeof(Visual), IsRequired = true)]
[PseudoClasses(":dot")]
public class Badge : ContentControl
{
	/// <summary>
	/// Null means the badge is not attached to an element that reports visibility; the coercion
	/// treats null as visible, so the badge alone decides.
	/// </summary>
	private bool? isAdornedElementVisible;
	private Visual? rootContent;

	/// <summary>
	/// Identifies the <see cref="DotLength"/> styled property.
	/// </summary>
	public static readonly StyledProperty<double> DotLengthProperty =
		AvaloniaProperty.Register<Badge, double>(
			nameof(DotLength),
			defaultValue: 8.0d);

	/// <summary>
	/// Identifies the <see cref="IsActive"/> styled property.
	/// </summary>
	public static readonly StyledProperty<bool> IsActiveProperty =
		AvaloniaProperty.Register<Badge, bool>(
			nameof(IsActive),
			defaultValue: true);

	/// <summary>
	/// Identifies the <see cref="IsAnimationEnabled"/> styled property.
	/// </summary>
	public static readonly StyledProperty<bool> IsAnimationEnabledProperty =
		ThemeProperties.IsAnimationEnabledProperty.AddOwner<Badge>();

	/// <summary>
	/// Identifies the <see cref="Kind"/> styled property.
	/// </summary>
	public static readonly StyledProperty<BadgeKind> KindProperty =
		AvaloniaProperty.Register<Badge, BadgeKind>(
			nameof(Kind),
			BadgeKind.Default);

	/// <summary>
	/// Initializes static members of the <see cref="Badge"/> class.
	/// </summary>
	static Badge()
	{
		// Override metadata
		IsVisibleProperty.OverrideMetadata<Badge>(
			new StyledPropertyMetadata<bool>(coerce: (obj, value) => (obj is Badge badge) ? CoerceIsVisible(badge, value) : value));

		// Class property change handlers
		KindProperty.Changed.AddClassHandler<Badge>(RefreshAppearanceAndIsVisibleCoersion);
		// Content and template changes also refresh the dot state, because a Default kind badge
		// becomes a dot only when both are null.
		ContentProperty.Changed.AddClassHandler<Badge>(RefreshAppearanceAndIsVisibleCoersion);
		ContentTemplateProperty.Changed.AddClassHandler<Badge>(RefreshAppearanceAndIsVisibleCoersion);
		// Only IsActive drives the fade pseudo-classes; the other handlers refresh appearance
		// without animating.
		IsActiveProperty.Changed.AddClassHandler<Badge>(OnIsActiveChanged);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="Badge"/> class.
	/// </summary>
	public Badge()
	{
		// License validation runs before any state is set up.
		AssemblyInfo.Instance.ValidateLicense(this);

		// The dot pseudo-class is set here so a badge with no content appears as a dot before any
		// template is applied.
		RefreshAppearance();
	}

	/// <summary>
	/// Gets or sets a value indicating whether the adorned element is visible.
	/// </summary>
	internal bool? IsAdornedElementVisible
	{
		get => this.isAdornedElementVisible;
		set
		{
			// The value is coerced only on a real change, so repeated assignments of the same
			// state do not trigger coercion.
			if (this.isAdornedElementVisible != value)
			{
				this.isAdornedElementVisible = value;
				// The adorned element's visibility feeds CoerceIsVisible, so IsVisible must be
				// coerced again whenever it changes.
				this.CoerceValue(IsVisibleProperty);
			}
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether the badge is dot-sized.
	/// </summary>
	private bool IsDot
	{
		// The dot state lives only in the pseudo-class, so styles and MeasureOverride read the
		// same flag.
		get => this.PseudoClasses.Contains(":dot");
		set => this.PseudoClasses.Set(":dot", value);
	}

	/// <summary>
	/// Called when a change has occurred to the 'Kind', 'Content', or 'ContentTemplate' property.
	/// </summary>
	private static void RefreshAppearanceAndIsVisibleCoersion(AvaloniaObject obj, AvaloniaPropertyChangedEventArgs args)
		=> (obj as Badge)?.RefreshAppearance();

	/// <summary>
	/// Called when the value of the <see cref="IsActiveProperty"/> has changed.
	/// </summary>
	private static void OnIsActiveChanged(AvaloniaObject sender, AvaloniaPropertyChangedEventArgs args)
	{
		if (sender is Badge badge)
		{
			// On activation, IsVisible is coerced first so the badge can become visible before the
			// fade-in starts. On deactivation only the fade-out pseudo-class is set;
			// CoerceIsVisible still folds IsActive into IsVisible.
			if (args.GetNewValue<bool>())
			{
				badge.CoerceValue(IsVisibleProperty);
				badge.InvokeFadeInAnimation();
			}
			else
				badge.InvokeFadeOutAnimation();
		}
	}

	/// <summary>
	/// Called when a property value changes on the root content element.
	/// </summary>
	private void OnAdornedElementPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs args)
	{
		// Only visibility changes on the watched element matter; all other property changes are
		// ignored.
		if (args.Property == IsVisibleProperty)
			this.CoerceValue(IsVisibleProperty);
	}

	/// <summary>
	/// Gets or sets the root content element of the badge.
	/// </summary>
	private Visual? RootContent
	{
		get => this.rootContent;
		set
		{
			// The handler is detached from the previous element before swapping, so a re-applied
			// template does not leave an old element still driving coercion.
			if (this.rootContent is not null)
				this.rootContent.PropertyChanged -= this.OnAdornedElementPropertyChanged;

			this.rootContent = value;

			if (this.rootContent is not null)
				this.rootContent.PropertyChanged += this.OnAdornedElementPropertyChanged;
		}
	}

	/// <summary>
	/// Invokes the animation to show the badge.
	/// </summary>
	private void InvokeFadeInAnimation()
	{
		// Set :show before clearing :hide so the two classes are never both off during the swap.
		this.PseudoClasses.Set(":show", true);
		this.PseudoClasses.Set(":hide", false);
	}

	/// <summary>
	/// Invokes the animation to hide the badge.
	/// </summary>
	private void InvokeFadeOutAnimation()
	{
		// Set :hide before clearing :show, mirroring the fade-in order.
		this.PseudoClasses.Set(":hide", true);
		this.PseudoClasses.Set(":show", false);
	}

	/// <summary>
	/// Refreshes the appearance of the badge.
	/// </summary>
	private void RefreshAppearance()
	{
		// Content forces a pill shape and Dot forces a dot, even when content is present. Default
		// is a dot only when there is neither content nor a template.
		this.IsDot = this.Kind switch
		{
			BadgeKind.Content => false,
			BadgeKind.Dot => true,
			_ => (this.Content is null) && (this.ContentTemplate is null),
		};
	}

	/// <summary>
	/// Coerces the values of all coerced properties.
	/// </summary>
	protected virtual void CoerceAllProperties()
		=> this.CoerceValue(IsVisibleProperty);

	/// <summary>
	/// Gets or sets the length of the dot.
	/// </summary>
	/// <remarks>
	/// The supplied value is used as both the minimum height and width.
	/// </remarks>
	public double DotLength
	{
		get => GetValue(DotLengthProperty);
		set => SetValue(DotLengthProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the badge is active.
	/// </summary>
	public bool IsActive
	{
		get => GetValue(IsActiveProperty);
		set => SetValue(IsActiveProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether animation is enabled.
	/// </summary>
	public bool IsAnimationEnabled
	{
		get => GetValue(IsAnimationEnabledProperty);
		set => SetValue(IsAnimationEnabledProperty, value);
	}

	/// <summary>
	/// Gets or sets the kind.
	/// </summary>
	public BadgeKind Kind
	{
		get => GetValue(KindProperty);
		set => SetValue(KindProperty, value);
	}

	/// <summary>
	/// Creates the <see cref="AutomationPeer"/> for this <see cref="Badge"/>
	/// (<see href="https://github.com/AvaloniaUI/Avalonia/wiki/Accessibility-implementation-guide">Automation peers overview</see>).
	/// </summary>
	/// <returns>
	/// The automation peer.
	/// </returns>
	protected override AutomationPeer OnCreateAutomationPeer()
		=> new BadgeAutomationPeer(this);

	/// <summary>
	/// Measures the control in preparation for arranging it during the <see cref="Layoutable.ArrangeOverride"/> pass, either by a parent panel or the internal layout system.
	/// </summary>
	/// <param name="availableSize">The available size that parent elements can give to the child elements.</param>
	/// <returns>
	/// The desired size of the control, in resolution independent "device-independent pixels" (dips).
	/// </returns>
	protected override Size MeasureOverride(Size availableSize)
	{
		// The base measure gives the content size; only the content shape is adjusted.
		var desiredSize = base.MeasureOverride(availableSize);

		// Do not size the dot
		if (this.IsDot)
			return desiredSize;

		// If the width is less than the height, align the dimensions
		return desiredSize.Width.IsLessThan(desiredSize.Height)
			? desiredSize.WithWidth(desiredSize.Height)
			: desiredSize;
	}

	/// <summary>
	/// Invoked whenever application code or internal processes (such as a rebuilding layout pass)
	/// call <see cref="TemplatedControl.ApplyTemplate" />. In simplest terms, this means the method is called just before a UI element
	/// displays in an application.
	/// </summary>
	/// <param name="e">The event args.</param>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
	{
		base.OnApplyTemplate(e);

		// IsVisible is coerced again once the template exists, so the current IsActive and adorned
		// visibility apply.
		this.CoerceAllProperties();

		// The part is required; Get throws if the template lacks PART_RootContent.
		this.RootContent = e.NameScope.Get<Visual>("PART_RootContent");

		// Appearance is refreshed last so the dot pseudo-class matches the current Kind and
		// Content after templating.
		this.RefreshAppearance();
	}

	/// <summary>
	/// Returns a string that represents the current object.
	/// </summary>
	/// <returns>
	/// A string that represents the current object.
	/// </returns>
	public override string ToString()
		=> $"{this.GetType().FullName}[Kind='{this.Kind}']";

	/// <summary>
	/// Coerces the value of the <see cref="Visual.IsVisible"/> styled property.
	/// </summary>
	internal static bool CoerceIsVisible(Badge badge, bool value)
		=> badge.IsAdornedElementVisible.GetValueOrDefault(true) && value && badge.IsActive;
}
