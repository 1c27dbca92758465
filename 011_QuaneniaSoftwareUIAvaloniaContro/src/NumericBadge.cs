using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;
using System;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Represents a control that indicates notification count or application activity.
/// </summary>
public class NumericBadge : Badge
{
  /// <summary>
  /// Identifies the <see cref="Count"/> property.
  /// </summary>
  public static readonly StyledProperty<int> CountProperty =
    AvaloniaProperty.Register<NumericBadge, int>(nameof(Count), -1);

  /// <summary>
  /// Identifies the <see cref="IsActiveWhenZero"/> property.
  /// </summary>
  public static readonly StyledProperty<bool> IsActiveWhenZeroProperty =
    AvaloniaProperty.Register<NumericBadge, bool>(nameof(IsActiveWhenZero), false);

  /// <summary>
  /// Identifies the <see cref="OverflowCount"/> property.
  /// </summary>
  public static readonly StyledProperty<int> OverflowCountProperty =
    AvaloniaProperty.Register<NumericBadge, int>(nameof(OverflowCount), 99);

  /// <summary>
  /// Identifies the <see cref="OverflowStringFormat"/> property.
  /// </summary>
  public static readonly StyledProperty<string> OverflowStringFormatProperty =
    AvaloniaProperty.Register<NumericBadge, string>(nameof(OverflowStringFormat), "{0}+");

  /// <summary>
  /// Initializes static members of the <see cref="NumericBadge"/> class.
  /// </summary>
  static NumericBadge()
  {
    // Content is always derived from Count, so any value assigned directly to Content is replaced.
    // Example: Count 150 with OverflowCount 99 shows "99+"; Count 5 shows "5"; Count -1 shows an
    // empty string.
    ContentProperty.OverrideMetadata<NumericBadge>(
      new StyledPropertyMetadata<object>(coerce: (obj, val) => {
          if (obj is NumericBadge badge) {
            // An OverflowCount of zero or below turns off the overflow text entirely.
            if ((badge.OverflowCount > 0) && (badge.Count > badge.OverflowCount))
              return badge.OverflowCount.FormatNumber(badge.OverflowStringFormat);
            else if (badge.Count >= 0)
              return badge.Count.ToString();
            else
              return string.Empty;
          }
          return val;
      }));

    // Ensure badge becomes active if the count is set to zero and the IsActiveWhenZero property is true
    IsActiveProperty.OverrideMetadata<NumericBadge>(
      new StyledPropertyMetadata<bool>(
        coerce: (b, isActive) => {
          // Negative counts are never active; zero is active only when IsActiveWhenZero is set.
          if (b is NumericBadge numericBadge)
            return (numericBadge.Count == 0) ? numericBadge.IsActiveWhenZero : numericBadge.Count > 0;
          return isActive;
        }));

    // Coerce Content when relevant properties change
    CountProperty.Changed.AddClassHandler<Badge>((b, _) => b.CoerceValue(ContentProperty));
    // OverflowStringFormat has no handler here, so changing it alone does not refresh the
    // displayed text until another listed property changes.
    OverflowCountProperty.Changed.AddClassHandler<Badge>((b, _) => b.CoerceValue(ContentProperty));

    // Coerce IsActive when relevant properties change
    CountProperty.Changed.AddClassHandler<Badge>((b, _) => b.CoerceValue(IsActiveProperty));
    // Handlers are registered on Badge but fire only for NumericBadge properties, so coercion
    // reaches the overrides above.
    IsActiveWhenZeroProperty.Changed.AddClassHandler<Badge>((b, _) => b.CoerceValue(IsActiveProperty));
  }

  /// <summary>
  /// Gets or sets a value indicating the whole number count to display.
  /// </summary>
  /// <value>
  /// A whole number count to display. The default value is -1, which displays nothing.
  /// </value>
  public int Count
  {
    get => GetValue<int>(CountProperty);
    set => SetValue(CountProperty, value);
  }

  /// <summary>
  /// Gets or sets a value indicating whether the badge should be active when the value of the <see cref="Count"/>
  /// property is zero.
  /// </summary>
  /// <value>
  /// <see langword="true"/> if the badge should be active when the value of the <see cref="Count"/>
  /// property is zero; otherwise, <see langword="false"/>.
  /// </value>
  public bool IsActiveWhenZero
  {
    get => GetValue<bool>(IsActiveWhenZeroProperty);
    set => SetValue<bool>(IsActiveWhenZeroProperty, value);
  }

  /// <inheritdoc/>
  protected override AutomationPeer OnCreateAutomationPeer()
    => new NumericBadgeAutomationPeer(this);

  /// <summary>
  /// Gets or sets the number at which to start displaying an overflow string.
  /// </summary>
  /// <value>
  /// The value <c>99</c> to begin showing '{'Overflow'}+' when the value of the <see cref="Count"/> property
  /// is greater than 99. The default value is 99.
  /// </value>
  public int OverflowCount
  {
    get => GetValue<int>(OverflowCountProperty);
    set => SetValue(OverflowCountProperty, value);
  }

  /// <summary>
  /// Gets or sets the optional string that is used when formatting the overflow string.
  /// </summary>
  /// <value>
  /// A typical value is <c>'{0}+'</c>, which produces an overflow string like <c>99+</c>. The default
  /// value is <c>'{0}+'</c>.
  /// </value>
  public string? OverflowStringFormat
  {
    get => GetValue<string>(OverflowStringFormatProperty);
    set => SetValue(OverflowStringFormatProperty, value);
  }

  /// <inheritdoc/>
  protected override Type StyleKeyOverride => typeof(Badge);

  /// <inheritdoc/>
  protected override void CoerceAllProperties()
  {
    base.CoerceAllProperties();

    // Both coerced values depend only on badge properties, so they are refreshed after the base
    // coercion runs.
    CoerceValue(ContentProperty);
    CoerceValue(IsActiveProperty);
  }

  /// <inheritdoc />
  public override string ToString()
  {
    return $"{GetType().FullName}[Count='{Count}']";
  }
}
