using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using Avalonia;
using Avalonia.Controls;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Provides a service object that provides badge services for another element.
/// </summary>
public class BadgeService
{
	/// <summary>
	/// Keys are weak, so the map does not keep adorned elements alive, although each adorner refers
	/// to its element; an entry goes away with its element.
	/// </summary>
	private static readonly ConditionalWeakTable<Visual, BadgeAdorner> Adorners = new();
	/// <summary>
	/// A single lock guards every read and write of Adorners.
	/// </summary>
	private static readonly Lock @lock = new();

	/// <summary>
	/// Identifies the <see cref="BadgeProperty"/> attached property.
	/// </summary>
	public static readonly AttachedProperty<Badge?> BadgeProperty =
		AvaloniaProperty.RegisterAttached<Visual, Badge?>(
			"Badge",
			typeof(BadgeService));

	/// <summary>
	/// Identifies the <see cref="HorizontalAlignmentProperty"/> attached property.
	/// </summary>
	public static readonly AttachedProperty<AdornmentHorizontalAlignment> HorizontalAlignmentProperty =
		AvaloniaProperty.RegisterAttached<Visual, AdornmentHorizontalAlignment>(
			"HorizontalAlignment",
			typeof(BadgeService),
			AdornmentHorizontalAlignment.RightOutside);

	/// <summary>
	/// Identifies the <see cref="HorizontalOffsetProperty"/> attached property.
	/// </summary>
	public static readonly AttachedProperty<double> HorizontalOffsetProperty =
		AvaloniaProperty.RegisterAttached<Visual, double>(
			"HorizontalOffset",
			typeof(BadgeService),
			0.0d);

	/// <summary>
	/// Identifies the <see cref="VerticalAlignmentProperty"/> attached property.
	/// </summary>
	public static readonly AttachedProperty<AdornmentVerticalAlignment> VerticalAlignmentProperty =
		AvaloniaProperty.RegisterAttached<Visual, AdornmentVerticalAlignment>(
			"VerticalAlignment",
			typeof(BadgeService),
			AdornmentVerticalAlignment.TopOutside);

	/// <summary>
	/// Identifies the <see cref="VerticalOffsetProperty"/> attached property.
	/// </summary>
	public static readonly AttachedProperty<double> VerticalOffsetProperty =
		AvaloniaProperty.RegisterAttached<Visual, double>(
			"VerticalOffset",
			typeof(BadgeService),
			0.0d);

	/// <summary>
	/// Initializes static members of the <see cref="BadgeService"/> class.
	/// </summary>
	static BadgeService()
	{
		// Any visual can host a badge, so the handlers are registered for Visual rather than a
		// specific control.
		BadgeProperty.Changed.AddClassHandler<Visual>(BadgePropertyChanged);
		HorizontalAlignmentProperty.Changed.AddClassHandler<Visual>(AlignmentOffsetPropertyChanged);
		HorizontalOffsetProperty.Changed.AddClassHandler<Visual>(AlignmentOffsetPropertyChanged);
		VerticalAlignmentProperty.Changed.AddClassHandler<Visual>(AlignmentOffsetPropertyChanged);
		VerticalOffsetProperty.Changed.AddClassHandler<Visual>(AlignmentOffsetPropertyChanged);
	}

	/// <summary>
	/// Prevents a default instance of the <see cref="BadgeService"/> class from being created.
	/// </summary>
	private BadgeService()
	{ }

	/// <summary>
	/// Called when the value of one of the alignment and/or offset properties has changed.
	/// </summary>
	private static void AlignmentOffsetPropertyChanged(AvaloniaObject sender, AvaloniaPropertyChangedEventArgs args)
	{
		// Alignment or offset changes made before a badge is attached find no adorner and are
		// ignored; the adorner reads them when it is created.
		if (sender is Visual visual &&
			TryGetAdorner(visual, out var adorner))
		{
			adorner?.UpdatePosition();
		}
	}

	/// <summary>
	/// Called when the value of the <see cref="BadgeProperty"/> has changed.
	/// </summary>
	private static void BadgePropertyChanged(AvaloniaObject sender, AvaloniaPropertyChangedEventArgs args)
	{
		if (sender is Visual visual)
		{
			// Assigning null over null does nothing, so no lock is taken.
			var (oldValue, newValue) = args.GetOldAndNewValue<Badge?>();
			if ((oldValue is not null) ||
				(newValue is not null))
			{
				using var scope = @lock.EnterScope();

				if ((oldValue is not null) &&
					Adorners.TryGetValue(visual, out var oldAdorner))
				{
					Adorners.Remove(visual);
					// The old adorner is disposed after it leaves the map, so a later
					// lookup can never return a disposed adorner.
					oldAdorner.Dispose();
				}

				if (newValue is not null)
				{
					// Each new badge gets a fresh adorner keyed by the element. This runs
					// after any old entry for the element was removed, so each element has at most
					// one live entry.
					var adorner = new BadgeAdorner(visual, newValue);
					Adorners.AddOrUpdate(visual, adorner);
				}
			}
		}
	}

	/// <summary>
	/// Returns a value indicating whether an adorner exists.
	/// </summary>
	private static bool TryGetAdorner(Visual visual, [NotNullWhen(true)] out BadgeAdorner? adorner)
	{
		using var scope = @lock.EnterScope();

		return Adorners.TryGetValue(visual, out adorner);
	}

	/// <summary>
	/// Gets the value of the <see cref="BadgeProperty"/> attached property for a specified object.
	/// </summary>
	/// <param name="obj">The object from which the attached property value is read.</param>
	/// <returns>
	/// The badge.
	/// </returns>
	public static Badge? GetBadge(AvaloniaObject obj)
		=> obj.GetValue(BadgeProperty);

	/// <summary>
	/// Sets the value of the <see cref="BadgeProperty"/> attached property for a specified object.
	/// </summary>
	/// <param name="obj">The object to which the attached property value is written.</param>
	/// <param name="value">The badge.</param>
	public static void SetBadge(AvaloniaObject obj, Badge? value)
	{
		if (value is null)
		{
			obj.SetValue(BadgeProperty, value);
			return;
		}

		// Allow caller to set attached properties on the instance before the instance is set as the badge content
		var cachedIsActive = value.IsActive;
		// IsActive is cleared only when it was true, so an inactive badge stays inactive and never
		// animates here.
		if (cachedIsActive)
			value.IsActive = false;

		// The badge is attached while inactive, so the adorner is created with it hidden.
		// Restoring IsActive afterwards fires the change handler, which coerces visibility and
		// plays the fade-in.
		obj.SetValue(BadgeProperty, value);

		value.IsActive = cachedIsActive;
	}

	/// <summary>
	/// Gets the value of the <see cref="HorizontalAlignmentProperty"/> attached property for a specified object.
	/// </summary>
	/// <param name="obj">The object from which the attached property value is read.</param>
	/// <returns>
	/// The desired horizontal alignment.
	/// </returns>
	public static AdornmentHorizontalAlignment GetHorizontalAlignment(AvaloniaObject obj)
		=> obj.GetValue(HorizontalAlignmentProperty);

	/// <summary>
	/// Sets the value of the <see cref="HorizontalAlignmentProperty"/> attached property for a specified object.
	/// </summary>
	/// <param name="obj">The object to which the attached property value is written.</param>
	/// <param name="value">The desired horizontal alignment.</param>
	public static void SetHorizontalAlignment(AvaloniaObject obj, AdornmentHorizontalAlignment value)
		=> obj.SetValue(HorizontalAlignmentProperty, value);

	/// <summary>
	/// Gets the value of the <see cref="HorizontalOffsetProperty"/> attached property for a specified object.
	/// </summary>
	/// <param name="obj">The object from which the attached property value is read.</param>
	/// <returns>
	/// The desired horizontal offset.
	/// </returns>
	public static double GetHorizontalOffset(AvaloniaObject obj)
		=> obj.GetValue(HorizontalOffsetProperty);

	/// <summary>
	/// Sets the value of the <see cref="HorizontalOffsetProperty"/> attached property for a specified object.
	/// </summary>
	/// <param name="obj">The object to which the attached property value is written.</param>
	/// <param name="value">The desired horizontal offset.</param>
	public static void SetHorizontalOffset(AvaloniaObject obj, double value)
		=> obj.SetValue(HorizontalOffsetProperty, value);

	/// <summary>
	/// Gets the value of the <see cref="VerticalAlignmentProperty"/> attached property for a specified object.
	/// </summary>
	/// <param name="obj">The object from which the attached property value is read.</param>
	/// <returns>
	/// The desired vertical alignment.
	/// </returns>
	public static AdornmentVerticalAlignment GetVerticalAlignment(AvaloniaObject obj)
		=> obj.GetValue(VerticalAlignmentProperty);

	/// <summary>
	/// Sets the value of the <see cref="VerticalAlignmentProperty"/> attached property for a specified object.
	/// </summary>
	/// <param name="obj">The object to which the attached property value is written.</param>
	/// <param name="value">The desired vertical alignment.</param>
	public static void SetVerticalAlignment(AvaloniaObject obj, AdornmentVerticalAlignment value)
		=> obj.SetValue(VerticalAlignmentProperty, value);

	/// <summary>
	/// Gets the value of the <see cref="VerticalOffsetProperty"/> attached property for a specified object.
	/// </summary>
	/// <param name="obj">The object from which the attached property value is read.</param>
	/// <returns>
	/// The desired vertical offset.
	/// </returns>
	public static double GetVerticalOffset(AvaloniaObject obj)
		=> obj.GetValue(VerticalOffsetProperty);

	/// <summary>
	/// Sets the value of the <see cref="VerticalOffsetProperty"/> attached property for a specified object.
	/// </summary>
	/// <param name="obj">The object to which the attached property value is written.</param>
	/// <param name="value">The desired vertical offset.</param>
	public static void SetVerticalOffset(AvaloniaObject obj, double value)
		=> obj.SetValue(VerticalOffsetProperty, value);
}
