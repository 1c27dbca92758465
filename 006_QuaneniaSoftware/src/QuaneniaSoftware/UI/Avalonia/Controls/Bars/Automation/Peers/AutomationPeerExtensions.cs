using System;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Shared name and id resolution for the bar automation peers, in which empty strings count as
/// unset so they fall through "??" chains.
/// </summary>
internal static class AutomationPeerExtensions
{
	private static string? NullIfEmpty(this string? value)
	{
		if (String.IsNullOrEmpty(value))
			return null;
		else
			return value;
	}

	/// <summary>
	/// Gets the string value of the specified property on the <see cref="AutomationPeer.Owner"/>.
	/// </summary>
	/// <param name="elementPeer">The <see cref="AutomationPeer" />.</param>
	/// <param name="property">The property to retrieve.</param>
	/// <returns>A <see cref="string"/> value.</returns>
	public static string? GetStringPropertyValue(this ControlAutomationPeer? elementPeer, AvaloniaProperty property)
	{
		var value = elementPeer?.Owner?.GetValue(property) as string;
		if (value is null)
			return null;
		else
			return value.NullIfEmpty();  // Convert empty string to null so that we can chain "??"
	}

	/// <summary>
	/// Gets the <see cref="AutomationProperties.AutomationIdProperty" /> value on the <see cref="AutomationPeer.Owner"/>,
	/// passing a fallback to the specified <paramref name="defaultFunc"/>.
	/// </summary>
	/// <param name="elementPeer">The <see cref="AutomationPeer" />.</param>
	/// <param name="defaultFunc">The <see cref="Func{TResult}" /> callback that invokes the <see cref="AutomationPeer" />'s <c>base.GetAutomationIdCore</c>.</param>
	/// <returns>A <see cref="string"/> value.</returns>
	public static string ResolveAutomationId(this ControlAutomationPeer? elementPeer, Func<string?>? defaultFunc)
	{
		string? automationId = null;

		// Id order: explicit automation id, then element name, then a key that differs from the
		// default key, then the base peer's id. An owner that is not a StyledElement gets only the
		// empty string.
		if (elementPeer?.Owner is StyledElement owner)
			automationId = (AutomationProperties.GetAutomationId(owner)?.NullIfEmpty()
				?? owner.Name?.NullIfEmpty()
				?? GetNonDefaultKey(owner)
				?? defaultFunc?.Invoke());

		// Never returns null; an element with no id gives an empty string.
		return automationId ?? String.Empty;
	}

	/// <summary>
	/// Gets the <see cref="BarControlService.LabelProperty" /> value on the <see cref="AutomationPeer.Owner"/>,
	/// passing a fallback to the specified <paramref name="defaultFunc"/>.
	/// </summary>
	/// <param name="elementPeer">The <see cref="AutomationPeer" />.</param>
	/// <param name="defaultFunc">The <see cref="Func{TResult}" /> callback that invokes the <see cref="AutomationPeer" />'s <c>base.GetNameCore</c>.</param>
	/// <returns>A <see cref="string"/> value.</returns>
	public static string? ResolveName(this ControlAutomationPeer? elementPeer, Func<string?>? defaultFunc)
	{
		string? name = null;

		// Name order: explicit automation name, then the bar label, then the base peer's name. The
		// result may be null.
		if (elementPeer?.Owner is StyledElement owner)
			name = (AutomationProperties.GetName(owner)?.NullIfEmpty()
				?? BarControlService.GetLabel(owner)?.NullIfEmpty()
				?? defaultFunc?.Invoke());

		return name;
	}

	/// <summary>
	/// Gets the key assigned to the specified element, unless it is empty or matches the element's default key.
	/// </summary>
	/// <param name="owner">The element to examine.</param>
	/// <returns>A <see cref="string"/> value, or <c>null</c>.</returns>
	internal static string? GetNonDefaultKey(AvaloniaObject owner)
	{
		// A key equal to the element's default key carries no extra identity, so it is left out as
		// an id source.
		var key = BarControlService.GetKey(owner)?.NullIfEmpty();
		if ((key is not null) && (key == BarControlService.GetDefaultKey(owner)))
			return null;
		else
			return key;
	}
}
