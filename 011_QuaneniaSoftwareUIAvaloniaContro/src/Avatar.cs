using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Media;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using static QuaneniaSoftware.Properties.Fundamentals.AssemblyInfo;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Represents a visual abstraction of a user (or external resource) and the tasks they can perform.
/// </summary>
/// <remarks>
/// <para>
/// A labeled avatar will appear with colorful, text-based content if no content image
/// is provided. An avatar may also be provided a description, making it suitable for placement
/// in an <see cref="AvatarGroup"/> with an accompanying <see cref="AvatarGroup.OverflowKind"/>.
/// </para>
/// <para>
/// <b>Inheritance Hierarchy</b><br/>
/// <see cref="object">System.Object</see>
/// <br/>&#160;&#160;<see cref="AvaloniaObject">Avalonia.AvaloniaObject</see>
/// <br/>&#160;&#160;&#160;&#160;<see cref="StyledElement">Avalonia.StyledElement</see>
/// <br/>&#160;&#160;&#160;&#160;&#160;&#160;<see cref="InputElement">Avalonia.Input.InputElement</see>
/// <br/>&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;<see cref="Control">Avalonia.Controls.Control</see>
/// <br/>&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;<see cref="TemplatedControl">Avalonia.Controls.Primitives.TemplatedControl</see>
/// <br/>&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;<see cref="ContentControl">Avalonia.Controls.ContentControl</see>
/// <br/>&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;<see cref="ButtonBase">Avalonia.Controls.Primitives.ButtonBase</see>
/// <br/>&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;<see cref="Button">Avalonia.Controls.Button</see>
/// <br/>&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;&#160;<strong>Avatar</strong>
/// </para>
/// </remarks>
[PseudoClasses(":empty")]
public class Avatar : Button
{
	/// <summary>
	/// These characters separate words when looking for a second initial; they are not treated as
	/// initials themselves.
	/// </summary>
	private static readonly char[] CharactersToIgnore = [' ', '.', ','];

	/// <summary>
	/// Identifies the <see cref="Description"/> styled property.
	/// </summary>
	public static readonly StyledProperty<string?> DescriptionProperty = AvaloniaProperty.Register<Avatar, string?>(nameof(Description));

	/// <summary>
	/// Identifies the <see cref="EmptyContentTemplate"/> styled property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> EmptyContentTemplateProperty = AvaloniaProperty.Register<Avatar, IDataTemplate?>(nameof(EmptyContentTemplate));

	/// <summary>
	/// Identifies the <see cref="TextAppearanceKind"/> styled property.
	/// </summary>
	public static readonly StyledProperty<AvatarTextAppearanceKind> TextAppearanceKindProperty = AvaloniaProperty.Register<Avatar, AvatarTextAppearanceKind>(nameof(TextAppearanceKind), defaultValue: AvatarTextAppearanceKind.AutomaticSolid);

	/// <summary>
	/// Initializes class-level members of the <see cref="Avatar"/> class.
	/// </summary>
	static Avatar()
	{
		// Background, foreground and content are coerced rather than set, so a value the caller
		// assigns is kept as the base value and comes back whenever the derived value no longer
		// applies, for example after switching to Manual.
		BackgroundProperty.OverrideMetadata<Avatar>(new StyledPropertyMetadata<IBrush?>(coerce: (_, v) => ((Avatar)_).CoerceBackground(v)));
		ContentProperty.OverrideMetadata<Avatar>(new StyledPropertyMetadata<object?>(coerce: (_, v) => ((Avatar)_).CoerceContent(v)));
		FocusableProperty.OverrideDefaultValue<Avatar>(false);
		ForegroundProperty.OverrideMetadata<Avatar>(new StyledPropertyMetadata<IBrush?>(coerce: (_, v) => ((Avatar)_).CoerceForeground(v)));

		// A content change must recoerce both brushes because the colors are derived from the
		// content string, and must refresh the :empty pseudo-class.
		ContentProperty.Changed.AddClassHandler<Avatar>((x, e) => x.UpdateContent());
		// Description feeds the initials, which become content when no content is assigned, so
		// content is recoerced before the brushes that depend on it.
		DescriptionProperty.Changed.AddClassHandler<Avatar>((x, e) => x.RestyleColoredForeground());
		TextAppearanceKindProperty.Changed.AddClassHandler<Avatar>((x, e) => x.RestyleColoredBackground());
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="Avatar"/> class.
	/// </summary>
	public Avatar()
	{
		// The :empty pseudo-class is set once here because no content change fires for the initial
		// null content.
		Instance.ValidateLicense(this);
		RestyleEmpty();
	}

	/// <summary>
	/// Creates the automation peer instance for this control.
	/// </summary>
	/// <returns>
	/// The automation peer instance for this control.
	/// </returns>
	protected override AutomationPeer OnCreateAutomationPeer()
		=> new AvatarAutomationPeer(this);

	/// <summary>
	/// Coerces the background brush based on the <see cref="TextAppearanceKind"/>.
	/// </summary>
	/// <param name="b">The background brush.</param>
	/// <returns>
	/// The background brush to use.
	/// </returns>
	private IBrush? CoerceBackground(IBrush? b)
	{
		// Manual leaves the assigned brush untouched; the automatic kinds replace it only when the
		// content is a non-empty string.
		var textAppearanceKind = TextAppearanceKind;
		if (textAppearanceKind != AvatarTextAppearanceKind.Manual)
			if (TryGetAppearanceColors(textAppearanceKind, out var backgroundColor, out _))
				return new SolidColorBrush(backgroundColor.Value);
		return b;
	}

	/// <summary>
	/// Coerces the content, using initials from the <see cref="Description"/> when no content is provided.
	/// </summary>
	/// <param name="content">The content.</param>
	/// <returns>
	/// The content to use.
	/// </returns>
	private object? CoerceContent(object? content)
	{
		// Only null content is replaced with initials; an empty string is kept as is and leaves
		// the avatar styled as empty.
		if (content is null)
		{
			// Try to use initials as content
			if (Description is { } description)
				if (GetInitialsFromNameString(description) is { } s)
					return s;
		}

		return content;
	}

	/// <summary>
	/// Coerces the foreground brush based on the <see cref="TextAppearanceKind"/>.
	/// </summary>
	/// <param name="b">The foreground brush.</param>
	/// <returns>
	/// The foreground brush to use.
	/// </returns>
	private IBrush? CoerceForeground(IBrush? b)
	{
		var textAppearanceKind = TextAppearanceKind;
		if (textAppearanceKind != AvatarTextAppearanceKind.Manual)
			if (TryGetAppearanceColors(textAppearanceKind, out _, out var foregroundColor))
				return new SolidColorBrush(foregroundColor.Value);
		return b;
	}

	/// <summary>
	/// Gets whether the actual theme variant is dark.
	/// </summary>
	private bool IsDarkThemeVariant
		=> ActualThemeVariant.IsDark();

	/// <summary>
	/// Gets the background and foreground colors to use for the specified
	/// <see cref="AvatarTextAppearanceKind"/> based on the <see cref="Avalonia.Controls.ContentControl.Content"/>.
	/// </summary>
	/// <param name="kind">The appearance kind.</param>
	/// <param name="backgroundColor">The background color to use.</param>
	/// <param name="foregroundColor">The foreground color to use.</param>
	/// <returns>
	/// <c>true</c> if colors were detected; otherwise, <c>false</c>.
	/// </returns>
	private bool TryGetAppearanceColors(AvatarTextAppearanceKind kind, [NotNullWhen(true)] out Color? backgroundColor, [NotNullWhen(true)] out Color? foregroundColor)
	{
		// Colors are derived only from string content, so an image or other object keeps the
		// assigned brushes. The hue comes from the text, so the same initials always get the same
		// hue.
		if (Content is string s && !string.IsNullOrEmpty(s))
		{
			var hue = UIColor.GetHueFromString(s);
			var uiIsDark = IsDarkThemeVariant;
			UIColor backgroundUIColor, foregroundUIColor;
			if (kind == AvatarTextAppearanceKind.AutomaticSolid)
			{
				// AutomaticSolid yields a tinted background with a same-hue foreground; the dark
				// variant darkens the background to 55% of its HSL lightness so the brighter
				// foreground stands out.
				if (uiIsDark)
				{
					backgroundUIColor = UIColor.FromOklch(0.60, 0.085, hue);
					backgroundUIColor.HslLightness *= 0.55;
					foregroundUIColor = UIColor.FromOklch(0.80, 0.10, hue);
				}
				else
				{
					backgroundUIColor = UIColor.FromOklch(0.80, 0.085, hue);
					// In light themes the background is moved 40% of the way toward white, e.g.
					// lightness 0.70 becomes 0.70 + 0.4 * 0.30 = 0.82, and the foreground is
					// darkened to 60% for contrast.
					var increasedLightnessBy = 0.40 * (1 - backgroundUIColor.HslLightness);
					backgroundUIColor.HslLightness = backgroundUIColor.HslLightness + increasedLightnessBy;
					foregroundUIColor = UIColor.FromOklch(0.60, 0.10, hue);
					foregroundUIColor.HslLightness *= 0.60;
				}
			}
			else
			{
				// Every other non-Manual kind uses a stronger background with white text; the
				// light variant darkens it slightly to 90% lightness.
				if (uiIsDark)
				{
					backgroundUIColor = UIColor.FromOklch(0.60, 0.10, hue);
					foregroundUIColor = Colors.White;
				}
				else
				{
					backgroundUIColor = UIColor.FromOklch(0.60, 0.10, hue);
					backgroundUIColor.HslLightness *= 0.90;
					foregroundUIColor = Colors.White;
				}
			}

			backgroundColor = backgroundUIColor;
			foregroundColor = foregroundUIColor;
			return true;
		}
		else
		{
			backgroundColor = null;
			foregroundColor = null;
			return false;
		}
	}

	/// <summary>
	/// Returns the initials text string for the specified name.
	/// </summary>
	/// <param name="name">The name as a string.</param>
	/// <returns>
	/// The initials text string for the specified name.
	/// </returns>
	private static string? GetInitialsFromNameString(string? name)
	{
		// Trimming first means whitespace-only input yields null instead of a blank initial.
		var s = name?.Trim();
		if (!string.IsNullOrEmpty(s))
		{
			// Handle email addresses
			var atIndex = s.IndexOf('@');
			// Only the local part before '@' is used; an address starting with '@' is kept whole
			// because the index must be above zero.
			if (atIndex > 0)
				s = s.Substring(0, atIndex);

			// Try to use the first letter or digit encountered as intial
			var ch = s.FirstOrDefault(ch => char.IsLetterOrDigit(ch));
			// FirstOrDefault returns '\0' when no letter or digit exists, which is the signal for
			// the symbol-only fallback below.
			if (ch != '\0')
			{
				// The first occurrence of that character is its own position, since it was the
				// first letter or digit found.
				var chIndex = s.IndexOf(ch);

				// There can be a second initial in a later word, searching backward from the last word, that appears after the first encountered letter or digit
				var lastDestructorIndex = s.LastIndexOfAny(CharactersToIgnore);
				// Separators are scanned from the end backward, and only those after the first
				// initial count, so "Mary Ann Smith" gives "MS" while "Jo" or ".Jo" gives just
				// "J".
				while (chIndex < lastDestructorIndex)
				{
					var secondChar = s.Substring(lastDestructorIndex + 1).FirstOrDefault(ch => char.IsLetterOrDigit(ch));
					if (secondChar != '\0')
						return $"{ch}{secondChar}".ToUpperInvariant();

					// A trailing separator with nothing usable after it is skipped by searching
					// again before it; when none remain the result is -1, which ends the loop.
					lastDestructorIndex = s.LastIndexOfAny(CharactersToIgnore, lastDestructorIndex - 1);
				}


				// Only use one letter or digit if we get here
				return ch.ToString().ToUpperInvariant();
			}
			else
			{
				// Use the first character as it is a letter or symbol we want to display
				return s.First().ToString().ToUpperInvariant();
			}
		}

		return null;
	}

	/// <summary>
	/// Updates the colors and visual style based on <see cref="ContentControl.Content"/> changes.
	/// </summary>
	private void UpdateContent()
	{
		// Both brushes are recoerced because their derived colors depend on the new content.
		CoerceValue(BackgroundProperty);
		CoerceValue(ForegroundProperty);

		// Update visual style
		RestyleEmpty();
	}

	/// <summary>
	/// Restyles as needed based on colored <see cref="TextAppearanceKind"/> changes.
	/// </summary>
	private void RestyleColoredBackground()
	{
		CoerceValue(BackgroundProperty);
		CoerceValue(ForegroundProperty);
	}

	/// <summary>
	/// Recoerces the content and colors as needed based on <see cref="Description"/> changes.
	/// </summary>
	private void RestyleColoredForeground()
	{
		CoerceValue(ContentProperty);
		CoerceValue(BackgroundProperty);
		CoerceValue(ForegroundProperty);
	}

	/// <summary>
	/// Restyles as needed based on empty <see cref="ContentControl.Content"/> changes.
	/// </summary>
	private void RestyleEmpty()
	{
		// An empty string counts as empty too, matching the measure rule that falls back to a
		// square size.
		var isEmpty = Content is null || string.Empty.Equals(Content);
		PseudoClasses.Set(":empty", isEmpty);
	}

	/// <summary>
	/// Arranges the element within a square based on the smaller final size dimension.
	/// </summary>
	/// <param name="finalSize">The final size.</param>
	/// <returns>
	/// The actual size used.
	/// </returns>
	protected override Size ArrangeOverride(Size finalSize)
	{
		// Always use the smaller of the final size dimensions
		var length = Math.Min(finalSize.Width, finalSize.Height);
		// A square arrange rect keeps the badge round even when the slot is wider than it is tall.
		var measuredSize = new Size(length, length);

		return base.ArrangeOverride(measuredSize);
	}

	/// <summary>
	/// Gets or sets a description which is most commonly used when the <see cref="AvatarGroup.OverflowKindProperty"/> is set to
	/// <see cref="AvatarGroupOverflowKind.Inline"/> in an <see cref="AvatarGroup"/>.
	/// </summary>
	/// <value>
	/// A description for the avatar, which is most commonly a full name or email address.
	/// </value>
	/// <remarks>
	/// The description, typically an email address or full name, is most commonly used when the <see cref="AvatarGroup.OverflowKindProperty"/> is set to
	/// <see cref="AvatarGroupOverflowKind.Inline"/> in an <see cref="AvatarGroup"/>. When the overflow kind is set to that value, further overflow avatars
	/// are displayed with initials based on this value.
	/// </remarks>
	public string? Description
	{
		get => GetValue(DescriptionProperty);
		set => SetValue(DescriptionProperty, value);
	}

	/// <summary>
	/// Gets or sets the template for the empty content.
	/// </summary>
	/// <value>
	/// The data template for the empty content.
	/// </value>
	/// <remarks>
	/// 	<para>
	/// The empty content template is only used when no content is provided to the control.
	/// </para>
	/// </remarks>
	public IDataTemplate? EmptyContentTemplate
	{
		get => GetValue(EmptyContentTemplateProperty);
		set => SetValue(EmptyContentTemplateProperty, value);
	}

	/// <summary>
	/// Gets or sets an appearance kind to customize the text appearance.
	/// </summary>
	/// <value>
	/// An <see cref="AvatarTextAppearanceKind"/> value specifying the appearance kind.
	/// </value>
	/// <remarks>
	/// This is most often used when labeling the avatar with <see cref="Avalonia.Controls.ContentControl.Content"/> ("A", "B", "C", etc)
	/// not in any <see cref="AvatarGroup"/>. This adds stylistic flare and makes it easy to visually tell different avatars apart.
	/// However, the <see cref="AvatarGroup"/> style already usually provides its own colors; any colors defined by this styled property
	/// could possibly conflict with the style set on the group panel.
	/// </remarks>
	public AvatarTextAppearanceKind TextAppearanceKind
	{
		get => GetValue(TextAppearanceKindProperty);
		set => SetValue(TextAppearanceKindProperty, value);
	}

	/// <summary>
	/// Provides custom measuring for the element.
	/// </summary>
	/// <param name="availableSize">The available size that was given by the layout system.</param>
	/// <returns>
	/// The desired size of the element.
	/// </returns>
	protected override Size MeasureOverride(Size availableSize)
	{
		var desiredSize = base.MeasureOverride(availableSize);

		// When width and height are both auto, the following conditions indicate whether presenter content is empty:
		// - An empty string result in desiredSize.Width = globalPadding.Left + globalPadding.Right
		// - Null content results in a desired size width equal to globalPadding.Left + width from base measurement of other content + globalPadding.Right
		// We also check height for possible extreme edge cases
		var globalBorderThickness = BorderThickness;
		var globalPadding = Padding;
		// A desired size no larger than border plus padding means the presenter measured nothing,
		// so a square size is forced instead of collapsing to the padding.
		if (desiredSize.Width.IsLessThanOrCloseTo(globalBorderThickness.Left + globalPadding.Left + globalPadding.Right + globalBorderThickness.Right)
			&& desiredSize.Height.IsLessThanOrCloseTo(globalBorderThickness.Top + globalPadding.Top + globalPadding.Bottom + globalBorderThickness.Bottom))
		{
			// Force a square size based on the assigned width or height
			var lengthFromWidthOrHeight = Math.Min(availableSize.Width, availableSize.Height);

			// With unconstrained space on both axes there is no length to copy, so the group's
			// default item length of 40 is used.
			if (double.IsPositiveInfinity(lengthFromWidthOrHeight))
			{
				// Use the default ItemLength value as a fallback square size
				var defaultItemLength = AvatarGroup.ItemLengthProperty.GetDefaultValue(typeof(AvatarGroup));
				desiredSize = new Size(defaultItemLength, defaultItemLength);
			}
			else
			{
				desiredSize = new Size(lengthFromWidthOrHeight, lengthFromWidthOrHeight);
			}
		}

		return desiredSize;
	}

	/// <summary>
	/// Returns a <see cref="global::System.String"/> that represents the current <see cref="global::System.Object"/>.
	/// </summary>
	/// <returns>
	/// A <see cref="global::System.String"/> that represents the current <see cref="global::System.Object"/>.
	/// </returns>
	public override string ToString()
		=> $"{GetType().FullName}[{nameof(Description)}='{Description}']";
}
