namespace QuaneniaSoftware.UI.Avalonia.Themes;

/// <summary>
/// Attached properties that theme and control code share.
/// </summary>
public static class ThemeProperties {

	/// <summary>Identifies whether animations are enabled for an element and its descendants.</summary>
	public static readonly AttachedProperty<bool> IsAnimationEnabledProperty =
		AvaloniaProperty.RegisterAttached<AvaloniaObject, bool>("IsAnimationEnabled", typeof(ThemeProperties), defaultValue: true, inherits: true);

	/// <summary>Identifies whether the element's window or container is active.</summary>
	public static readonly AttachedProperty<bool> IsActiveProperty =
		AvaloniaProperty.RegisterAttached<AvaloniaObject, bool>("IsActive", typeof(ThemeProperties), inherits: true);

	/// <summary>Identifies whether the element is shown in an overflow area.</summary>
	public static readonly AttachedProperty<bool> IsOverflowedProperty =
		AvaloniaProperty.RegisterAttached<AvaloniaObject, bool>("IsOverflowed", typeof(ThemeProperties));

	/// <summary>Identifies the element whose style classes the element copies.</summary>
	public static readonly AttachedProperty<StyledElement?> CopyClassesFromProperty =
		AvaloniaProperty.RegisterAttached<StyledElement, StyledElement?>("CopyClassesFrom", typeof(ThemeProperties));

	/// <summary>Returns whether animations are enabled for the object.</summary>
	public static bool GetIsAnimationEnabled(AvaloniaObject obj) => obj.GetValue(IsAnimationEnabledProperty);

	/// <summary>Sets whether animations are enabled for the object.</summary>
	public static void SetIsAnimationEnabled(AvaloniaObject obj, bool value) => obj.SetValue(IsAnimationEnabledProperty, value);

	/// <summary>Coerces an IsAnimationEnabled value; there is no global switch, so the value stands.</summary>
	public static bool CoerceIsAnimationEnabled(AvaloniaObject obj, bool value) => value;

	/// <summary>Sets whether the object is active.</summary>
	public static void SetIsActive(AvaloniaObject obj, bool value) => obj.SetValue(IsActiveProperty, value);
}
