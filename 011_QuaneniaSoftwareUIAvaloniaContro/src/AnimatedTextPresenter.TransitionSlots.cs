/*
 * Builds and draws the per-part slots that animate text from an old endpoint to a new one.
 * TrySliceTextTransition checks the parts against both texts and then picks one of two models. The
 * endpoint-slice model places each part from highlight geometry only. The shared model also builds
 * formatted text per part and caches digit glyph sets per numeric group. Static helpers
 * interpolate slot width, x and opacities from progress. Endpoint layouts start with formatted
 * text, and EnsureTextTransitionDrawingLayouts can later attach TextLayout resources, which
 * drawing then prefers; disposal follows the same reference sharing used when the resources were
 * created.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.TextFormatting;
using Avalonia.Metadata;
using Avalonia.Threading;
using Avalonia.Utilities;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Controls.Rendering;
using static QuaneniaSoftware.UI.Avalonia.Controls.AnimatedTextPresenter.NumericTransitionModel;
using FormattedText = Avalonia.Media.FormattedText;
using GenericTextRunProperties = Avalonia.Media.TextFormatting.GenericTextRunProperties;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>Presents text with optional animation on text changes.</summary>
public partial class AnimatedTextPresenter : CanvasControl {

	/// <summary>Gets the old and new foreground opacities of a transition slot at the specified progress.</summary>
	internal static TextTransitionOpacity GetTransitionSlotOpacity(TextTransitionLayoutSlot slot, AnimatedTextPresenterTransitionMode transitionMode, Double progress) {
		// In Fade mode every slot crossfades; otherwise only removed slots fade their old text out
		// and only inserted slots fade new text in. For example, at progress 0.25 in Fade mode the
		// result is old 0.75 and new 0.25, while an unchanged slot outside Fade mode stays at 1
		// and 1.
		Double oldOpacity = (transitionMode == AnimatedTextPresenterTransitionMode.Fade || slot.IsRemoved) ? 1d - progress : 1d;
		Double newOpacity = (transitionMode == AnimatedTextPresenterTransitionMode.Fade || slot.IsInserted) ? progress : 1d;
		return new TextTransitionOpacity(oldOpacity, newOpacity);
	}

	/// <summary>Gets the interpolated width of a transition slot.</summary>
	internal static Double GetTransitionSlotWidth(TextTransitionLayoutSlot slot, Double progress)
		=> slot.OldWidth + (slot.NewWidth - slot.OldWidth) * progress;

	/// <summary>Gets the interpolated x-position of a transition slot.</summary>
	internal static Double GetTransitionSlotX(TextTransitionLayoutSlot slot, Double x, Double progress)
		=> x + slot.OldX + (slot.NewX - slot.OldX) * progress;

	/// <summary>Determines whether two desired sizes differ.</summary>
	internal static Boolean HasDifferentDesiredSize(Size oldSize, Size newSize)
		=> oldSize.Width != newSize.Width || oldSize.Height != newSize.Height;

	/// <summary>Determines whether a value is neither NaN nor infinite.</summary>
	private static Boolean IsTextTransitionFiniteDouble(Double value)
		=> !Double.IsNaN(value) && !Double.IsInfinity(value);

	/// <summary>Determines whether an endpoint layout has a usable size and consistent formatted text resources.</summary>
	private static Boolean IsValidTextTransitionEndpointLayout(TextTransitionEndpointLayout endpoint) {
		// The comparisons are negated so that NaN fails them, because any comparison with NaN is
		// false; infinities pass >= 0 and are caught by the finite checks.
		if (!(endpoint.DesiredSize.Width >= 0d)
			|| !(endpoint.DesiredSize.Height >= 0d)
			|| !IsTextTransitionFiniteDouble(endpoint.DesiredSize.Width)
			|| !IsTextTransitionFiniteDouble(endpoint.DesiredSize.Height)) {
			return false;
		}

		// The resources must match the text: non-empty text needs both old and new formatted text,
		// and empty text must have neither.
		TextTransitionForegroundResources<FormattedText> resources = endpoint.FormattedTextResources;
		if (endpoint.Text.Length != 0) {
			return resources.OldForegroundResource is not null && resources.NewForegroundResource is not null;
		}
		return resources.OldForegroundResource is null && resources.NewForegroundResource is null;
	}

	/// <summary>Determines whether characters of the specified category may border a fragment boundary.</summary>
	private static Boolean IsTextTransitionBoundaryCategory(UnicodeCategory category)
		=> category is (>= UnicodeCategory.DecimalDigitNumber and <= UnicodeCategory.Control)
			or (>= UnicodeCategory.ConnectorPunctuation and <= UnicodeCategory.OtherSymbol);

	/// <summary>Determines whether the text may be split into fragments at the specified index.</summary>
	internal static Boolean IsTextTransitionFragmentBoundarySafe(String text, Int32 index) {
		// Null text is an error here rather than being treated as empty.
		if (text is null) {
			throw new ArgumentNullException(nameof(text));
		}
		if (index < 0 || index > text.Length) {
			throw new ArgumentOutOfRangeException(nameof(index));
		}
		// The start and end of the string are always valid split points, including on an empty
		// string where both are 0.
		if (index == 0 || index == text.Length) {
			return true;
		}
		// A split between the high and low halves of a surrogate pair would break one code point,
		// so it is refused.
		if (Char.IsHighSurrogate(text[index - 1]) && Char.IsLowSurrogate(text[index])) {
			return false;
		}

		// When the preceding character is the low half of a pair, stepping back two lets the
		// category be read from the whole code point. For example, in a string with a letter, an
		// emoji pair and a letter, index 3 yields previousIndex 1.
		Int32 previousIndex = (index >= 2 && Char.IsSurrogatePair(text[index - 2], text[index - 1])) ? index - 2 : index - 1;
		// The boundary is safe when either neighbour is a digit, number, separator, control,
		// punctuation or symbol character. Between two letters or marks it is not: "ab" at index 1
		// gives false, and "a1" at index 1 gives true.
		return IsTextTransitionBoundaryCategory(Char.GetUnicodeCategory(text, previousIndex))
			|| IsTextTransitionBoundaryCategory(Char.GetUnicodeCategory(text, index));
	}

	/// <summary>Determines whether the rendering mode requires drawing layouts for the endpoints.</summary>
	internal static Boolean RequiresTextTransitionEndpointDrawingLayouts(TextTransitionLayoutMode renderingMode)
		=> renderingMode is TextTransitionLayoutMode.EndpointSlice or TextTransitionLayoutMode.EndpointDrawing;

	/// <summary>Creates the formatted text for each of the ten numeric digit glyphs.</summary>
	private Boolean TryCreateNumericGlyphs(IReadOnlyList<String> glyphTexts, CultureInfo culture, IBrush? foreground, out FormattedText[] numericGlyphs) {
		// Exactly ten texts are required because the created array is later indexed by digit value
		// 0 through 9.
		if (glyphTexts.Count != 10) {
			numericGlyphs = Array.Empty<FormattedText>();
			return false;
		}

		// The glyphs are built into a local array so that a failure part way through never hands
		// back a partial set.
		FormattedText[] createdNumericGlyphs = new FormattedText[10];
		for (Int32 i = 0; i < createdNumericGlyphs.Length; i++) {
			FormattedText? formattedText = CreateFormattedText(glyphTexts[i], culture, foreground);
			// CreateFormattedText returns null for empty text, so any empty glyph text fails the
			// whole set.
			if (formattedText is null) {
				numericGlyphs = Array.Empty<FormattedText>();
				return false;
			}
			createdNumericGlyphs[i] = formattedText;
		}
		numericGlyphs = createdNumericGlyphs;
		return true;
	}

	/// <summary>Creates an endpoint slice layout slot for a transition part.</summary>
	private Boolean TryCreateTextTransitionEndpointSliceLayoutSlot(TextTransitionEndpointLayout firstEndpoint, TextTransitionEndpointLayout secondEndpoint, in TextTransitionPart part, out TextTransitionLayoutSlot layoutSlot) {
		// A side with empty text has no range, and its bound stays null.
		Rect? oldBounds = default(Rect?);
		Rect? newBounds = default(Rect?);
		if (part.OldText.Length > 0) {
			// The part's character range must yield one untransformed rectangle with a positive,
			// finite size, or this part and the whole slice model are rejected.
			if (!TryGetTextTransitionRangeBounds(firstEndpoint.BuildHighlightGeometry(part.OldTextStartIndex, part.OldText.Length), out Rect bounds)) {
				layoutSlot = default(TextTransitionLayoutSlot);
				return false;
			}
			// Right-to-left endpoints are mirrored so that X is measured from the left edge.
			oldBounds = GetTextTransitionRangeVisualBounds(firstEndpoint, bounds);
		}
		if (part.NewText.Length > 0) {
			if (!TryGetTextTransitionRangeBounds(secondEndpoint.BuildHighlightGeometry(part.NewTextStartIndex, part.NewText.Length), out Rect bounds2)) {
				layoutSlot = default(TextTransitionLayoutSlot);
				return false;
			}
			newBounds = GetTextTransitionRangeVisualBounds(secondEndpoint, bounds2);
		}
		// A part with no text on either side cannot be placed.
		if (!oldBounds.HasValue && !newBounds.HasValue) {
			layoutSlot = default(TextTransitionLayoutSlot);
			return false;
		}
		// Slice slots carry no formatted resources. A missing side takes the other side's X with
		// zero width, so an inserted part at new X 40 and width 12 gets OldX 40 and OldWidth 0,
		// and its width interpolates to 6 at progress 0.5.
		layoutSlot = new TextTransitionLayoutSlot(
			in part,
			default(TextTransitionForegroundResources<FormattedText>),
			default(TextTransitionForegroundResources<FormattedText>),
			oldBounds.HasValue ? oldBounds.GetValueOrDefault().X : newBounds!.Value.X,
			newBounds.HasValue ? newBounds.GetValueOrDefault().X : oldBounds!.Value.X,
			oldBounds.HasValue ? oldBounds.GetValueOrDefault().Width : 0.0,
			newBounds.HasValue ? newBounds.GetValueOrDefault().Width : 0.0,
			null,
			null,
			null,
			null);
		return true;
	}

	/// <summary>Creates endpoint slice layout slots for all transition parts.</summary>
	private Boolean TryCreateTextTransitionEndpointSliceLayoutSlots(TextTransitionEndpointLayout firstEndpoint, TextTransitionEndpointLayout secondEndpoint, TextTransitionPart[] transitionParts, out TextTransitionLayoutSlot[] layoutSlots) {
		// There is one slot per part, in the same order as transitionParts.
		TextTransitionLayoutSlot[] result = new TextTransitionLayoutSlot[transitionParts.Length];
		for (Int32 i = 0; i < result.Length; i++) {
			if (!TryCreateTextTransitionEndpointSliceLayoutSlot(firstEndpoint, secondEndpoint, in transitionParts[i], out result[i])) {
				layoutSlots = Array.Empty<TextTransitionLayoutSlot>();
				return false;
			}
		}
		// The finished slots are checked against the first endpoint's width and then the second's;
		// if either check fails, no slots are returned.
		if (!AreTextTransitionEndpointSliceSlotsComplete(firstEndpoint.DesiredSize.Width, result, false)
			|| !AreTextTransitionEndpointSliceSlotsComplete(secondEndpoint.DesiredSize.Width, result, true)) {
			layoutSlots = Array.Empty<TextTransitionLayoutSlot>();
			return false;
		}
		layoutSlots = result;
		return true;
	}

	/// <summary>Builds the shared integer width-change model, including optional numeric groups.</summary>
	private Boolean TryCreateTextTransitionSharedLayoutSlots(TextTransitionEndpointLayout firstEndpoint, TextTransitionEndpointLayout secondEndpoint, TextTransitionPart[] transitionParts, CultureInfo culture, IBrush? oldForeground, IBrush? newForeground, IBrush? transitionForeground, IBrush? numericDecreaseTransitionForeground, IBrush? numericIncreaseTransitionForeground, out TextTransitionLayoutSlot[] layoutSlots) {
		// With no parts there is nothing to animate, so the model is refused.
		if (transitionParts.Length == 0) {
			layoutSlots = Array.Empty<TextTransitionLayoutSlot>();
			return false;
		}

		Dictionary<Int32, TextTransitionForegroundResources<FormattedText[]>> numericGlyphs;
		TextTransitionLayoutSlot[] result;
		HashSet<Int32>? numericGroupsWithChangedParts = null;
		// Numeric groups are collected only when some transition brush is set, and only from
		// groups containing at least one changed part. Membership is then passed as
		// usesSameForegroundForNumericGroup to GetTextTransitionForeground.
		if (transitionForeground is not null
			|| numericDecreaseTransitionForeground is not null
			|| numericIncreaseTransitionForeground is not null) {
			numericGroupsWithChangedParts = new HashSet<Int32>();
			foreach (TextTransitionPart transitionPart in transitionParts) {
				if (!transitionPart.IsChanged) {
					continue;
				}
				Int32? numericGroupId = transitionPart.NumericGroupId;
				if (numericGroupId is Int32 numericGroupIdValueToAdd) {
					numericGroupsWithChangedParts.Add(numericGroupIdValueToAdd);
				}
			}
		}
		// Digit glyph sets are cached by numeric group id, so each group creates them once. Later
		// parts of the same group reuse the cached set, including transition glyphs built from the
		// brush of the group's first changed part.
		numericGlyphs = new Dictionary<Int32, TextTransitionForegroundResources<FormattedText[]>>();
		result = new TextTransitionLayoutSlot[transitionParts.Length];
		for (Int32 i = 0; i < result.Length; i++) {
			ref TextTransitionPart currentPart = ref transitionParts[i];
			Int32? numericGroupId = currentPart.NumericGroupId;
			Boolean usesSameForegroundForNumericGroup = numericGroupId is Int32 numericGroupIdValue
				&& numericGroupsWithChangedParts?.Contains(numericGroupIdValue) == true;
			IBrush? partTransitionForeground = GetTextTransitionForeground(
				in currentPart,
				usesSameForegroundForNumericGroup,
				transitionForeground,
				numericDecreaseTransitionForeground,
				numericIncreaseTransitionForeground);
			FormattedText[]? oldGlyphs = null;
			FormattedText[]? newGlyphs = null;
			FormattedText[]? transitionGlyphs = null;
			// Only changed parts that belong to a numeric group and provide digit glyph texts get
			// glyph arrays; all other parts pass null and are built from their own text.
			if (currentPart.IsChanged) {
				if (currentPart.NumericGroupId is Int32 numericGroupIdValue2) {
					IReadOnlyList<String>? numericGlyphTexts = currentPart.NumericDigitGlyphs;
					if (numericGlyphTexts is not null) {
						if (!numericGlyphs.TryGetValue(numericGroupIdValue2, out TextTransitionForegroundResources<FormattedText[]> resources)) {
							// Old glyphs are always created first; on failure the whole shared
							// model fails.
							if (!TryCreateNumericGlyphs(numericGlyphTexts, culture, oldForeground, out oldGlyphs)) {
								layoutSlots = Array.Empty<TextTransitionLayoutSlot>();
								return false;
							}
							// Brushes are compared by reference, not equality, so only the
							// identical brush object shares the old glyph array.
							if (ReferenceEquals(oldForeground, newForeground)) {
								newGlyphs = oldGlyphs;
							}
							else if (!TryCreateNumericGlyphs(numericGlyphTexts, culture, newForeground, out newGlyphs)) {
								layoutSlots = Array.Empty<TextTransitionLayoutSlot>();
								return false;
							}
							// With no transition brush the transition glyphs stay null; a brush
							// identical to the old or new brush reuses that array instead of
							// building a third set.
							if (partTransitionForeground is not null) {
								if (ReferenceEquals(partTransitionForeground, oldForeground)) {
									transitionGlyphs = oldGlyphs;
								}
								else if (ReferenceEquals(partTransitionForeground, newForeground)) {
									transitionGlyphs = newGlyphs;
								}
								else if (!TryCreateNumericGlyphs(numericGlyphTexts, culture, partTransitionForeground, out transitionGlyphs)) {
									layoutSlots = Array.Empty<TextTransitionLayoutSlot>();
									return false;
								}
							}
							resources = new TextTransitionForegroundResources<FormattedText[]>(oldGlyphs, newGlyphs, transitionGlyphs);
							numericGlyphs.Add(numericGroupIdValue2, resources);
						}
						// Whether freshly created or taken from the cache, the group's arrays are
						// read back from the cache entry so every part in the group uses the same
						// arrays.
						oldGlyphs = resources.OldForegroundResource;
						newGlyphs = resources.NewForegroundResource;
						transitionGlyphs = resources.TransitionForegroundResource;
					}
				}
			}
			// If any part's slot cannot be built, all slots are discarded.
			if (!TryCreateTextTransitionLayoutSlot(firstEndpoint, secondEndpoint, in currentPart, culture, oldForeground, newForeground, partTransitionForeground, oldGlyphs, newGlyphs, transitionGlyphs, out result[i])) {
				layoutSlots = Array.Empty<TextTransitionLayoutSlot>();
				return false;
			}
		}
		// In a second pass, once every slot exists, numeric-group slots that are inserted lack an
		// old position and removed ones lack a new position. GetTextTransitionSlotMissingEndpointX
		// derives the missing X from the other slots. A slot is rewritten through WithPositions
		// only when a value actually changed.
		for (Int32 i = 0; i < result.Length; i++) {
			if (result[i].NumericGroupId is not null) {
				TextTransitionLayoutSlot resultSlot = result[i];
				Double oldX2 = resultSlot.IsInserted
					? GetTextTransitionSlotMissingEndpointX(resultSlot, result, true)
					: resultSlot.OldX;
				Double newX = resultSlot.IsRemoved
					? GetTextTransitionSlotMissingEndpointX(resultSlot, result, false)
					: resultSlot.NewX;
				if (oldX2 != resultSlot.OldX || newX != resultSlot.NewX) {
					result[i] = resultSlot.WithPositions(oldX2, newX);
				}
			}
		}
		layoutSlots = result;
		return true;
	}

	/// <summary>Creates the layout slot for a transition part, using numeric digit resources when available.</summary>
	private Boolean TryCreateTextTransitionLayoutSlot(TextTransitionEndpointLayout firstEndpoint, TextTransitionEndpointLayout secondEndpoint, in TextTransitionPart part, CultureInfo culture, IBrush? oldForeground, IBrush? newForeground, IBrush? transitionForeground, FormattedText[]? oldNumericGlyphs, FormattedText[]? newNumericGlyphs, FormattedText[]? transitionNumericGlyphs, out TextTransitionLayoutSlot layoutSlot) {
		// The digit path supplies the old and new digit values used as indexes into the ten-entry
		// glyph arrays.
		NumericTextDigitPath? digitPath = part.NumericDigitPath;
		Int32? oldDigitValue = digitPath?.OldDigitValue;
		Int32? newDigitValue = digitPath?.NewDigitValue;
		// Old-side resources use the old digit's glyph from the old, new and transition arrays
		// when both arrays and an old digit value exist; otherwise they are built from OldText.
		TextTransitionForegroundResources<FormattedText> textTransitionForegroundResources = ((oldNumericGlyphs != null
		&& newNumericGlyphs != null
		&& oldDigitValue.HasValue) ? new TextTransitionForegroundResources<FormattedText>(oldNumericGlyphs[oldDigitValue.Value],
			newNumericGlyphs[oldDigitValue.Value],
			(transitionNumericGlyphs != null) ? transitionNumericGlyphs[oldDigitValue.Value] : null) : CreateTextTransitionForegroundResources(part.OldText, culture,
				oldForeground,
				newForeground,
				transitionForeground));
		// Changed parts use the new digit's glyph, or resources built from NewText; unchanged
		// parts reuse the old-side resources for the new side as well.
		TextTransitionForegroundResources<FormattedText> resources = (part.IsChanged
			? ((newNumericGlyphs != null && newDigitValue.HasValue)
			? new TextTransitionForegroundResources<FormattedText>(oldNumericGlyphs![newDigitValue.Value],
				newNumericGlyphs[newDigitValue.Value],
				(transitionNumericGlyphs != null) ? transitionNumericGlyphs[newDigitValue.Value] : null)
			: CreateTextTransitionForegroundResources(part.NewText, culture, oldForeground, newForeground, transitionForeground)) : textTransitionForegroundResources);
		// Sizes come from the old-foreground resource and serve only to check the measured
		// geometry widths below.
		Size oldSize = GetTextTransitionResourceSize(textTransitionForegroundResources.OldForegroundResource);
		Size size = part.IsChanged ? GetTextTransitionResourceSize(resources.OldForegroundResource) : oldSize;
		Rect? range2 = default(Rect?);
		Rect? range3 = default(Rect?);
		if (part.OldText.Length > 0) {
			// The range width from the endpoint must match the resource's own width according to
			// AreTextTransitionRangeWidthsEquivalent; a mismatch rejects this slot and with it the
			// whole shared model.
			if (!TryGetTextTransitionRangeBounds(firstEndpoint.BuildHighlightGeometry(part.OldTextStartIndex, part.OldText.Length), out Rect bounds) || !AreTextTransitionRangeWidthsEquivalent(bounds.Width, oldSize.Width)) {
				layoutSlot = default(TextTransitionLayoutSlot);
				return false;
			}
			// The bounds are mirrored for right-to-left endpoints, as in the slice model.
			range2 = GetTextTransitionRangeVisualBounds(firstEndpoint, bounds);
		}
		if (part.NewText.Length > 0) {
			if (!TryGetTextTransitionRangeBounds(secondEndpoint.BuildHighlightGeometry(part.NewTextStartIndex, part.NewText.Length), out Rect bounds2) || !AreTextTransitionRangeWidthsEquivalent(bounds2.Width, size.Width)) {
				layoutSlot = default(TextTransitionLayoutSlot);
				return false;
			}
			range3 = GetTextTransitionRangeVisualBounds(secondEndpoint, bounds2);
		}
		// As in the slice model, a part with no text on either side cannot be placed.
		if (!range2.HasValue && !range3.HasValue) {
			layoutSlot = default(TextTransitionLayoutSlot);
			return false;
		}
		// The same fallback as the slice model applies: a missing side borrows the other side's X
		// and gets zero width.
		layoutSlot = new TextTransitionLayoutSlot(in part,
			textTransitionForegroundResources,
			resources,
			range2.HasValue ? range2.GetValueOrDefault().X : range3!.Value.X,
			range3.HasValue ? range3.GetValueOrDefault().X : range2!.Value.X,
			range2.HasValue ? range2.GetValueOrDefault().Width : 0.0,
			range3.HasValue ? range3.GetValueOrDefault().Width : 0.0,
			oldNumericGlyphs,
			newNumericGlyphs,
			transitionForeground,
			transitionNumericGlyphs);
		return true;
	}

	/// <summary>Creates the layout slots for all transition parts.</summary>
	private Boolean TrySliceTextTransition(TextTransitionEndpointLayout firstEndpoint, TextTransitionEndpointLayout secondEndpoint, TextTransitionPart[] transitionParts, TextTransitionLayoutMode renderingMode, CultureInfo culture, IBrush? oldForeground, IBrush? newForeground, IBrush? transitionForeground, IBrush? numericDecreaseTransitionForeground, IBrush? numericIncreaseTransitionForeground, out TextTransitionLayoutSlot[] layoutSlots) {
		// The parts must cover both endpoint texts according to
		// AreTextTransitionPartRangesComplete before either model is tried.
		if (transitionParts.Length == 0 || !AreTextTransitionPartRangesComplete(firstEndpoint.Text, secondEndpoint.Text, transitionParts)) {
			layoutSlots = Array.Empty<TextTransitionLayoutSlot>();
			return false;
		}

		// Use the endpoint slice layout when requested, otherwise the shared-string boundary-safe model.
		if (renderingMode == TextTransitionLayoutMode.EndpointSlice) {
			return TryCreateTextTransitionEndpointSliceLayoutSlots(firstEndpoint, secondEndpoint, transitionParts, out layoutSlots);
		}
		// Only the shared model requires every part boundary to pass the boundary-safety check;
		// the slice model skips it.
		if (!AreTextTransitionPartBoundariesSafe(firstEndpoint.Text, secondEndpoint.Text, transitionParts)) {
			layoutSlots = Array.Empty<TextTransitionLayoutSlot>();
			return false;
		}

		return TryCreateTextTransitionSharedLayoutSlots(firstEndpoint, secondEndpoint, transitionParts, culture, oldForeground, newForeground, transitionForeground, numericDecreaseTransitionForeground, numericIncreaseTransitionForeground, out layoutSlots);
	}

	/// <summary>Gets the interpolated frame for the numeric digit pipeline when explicit old/new numeric resources are available.</summary>
	/// <returns><c>true</c> when an explicit numeric digit-path frame was produced.</returns>
	internal static Boolean TryGetNumericTextDigitPathFrame(
		TextTransitionLayoutSlot slot,
		AnimatedTextPresenterTransitionMode transitionMode,
		AnimatedTextPresenterTransitionDirection direction,
		Double progress,
		out NumericTextDigitPathFrame digitPathFrame) {
		// A frame is produced only in the mode's default value, and only when the slot has both
		// old and new digit texts and a digit path; otherwise callers get false and a default
		// frame.
		if (transitionMode == default(AnimatedTextPresenterTransitionMode)
			&& slot.OldNumericDigitTexts is not null
			&& slot.NewNumericDigitTexts is not null
			&& slot.NumericDigitPath is NumericTextDigitPath digitPath) {
			digitPathFrame = digitPath.GetFrame(direction, progress);
			return true;
		}

		digitPathFrame = default(NumericTextDigitPathFrame);
		return false;
	}

	/// <summary>Creates the formatted text for the specified text and foreground.</summary>
	private FormattedText? CreateFormattedText(String? text, CultureInfo culture, IBrush? foreground) {
		// Null or empty text yields null, which the callers treat as an absent resource.
		if (String.IsNullOrEmpty(text)) {
			return null;
		}
		// The typeface is rebuilt from the presenter's current font properties on every call, so
		// the result reflects the settings at creation time.
		Typeface typeface = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
		return new FormattedText(text, culture, FlowDirection, typeface, FontSize, foreground);
	}

	/// <summary>Creates the text layout for the specified text and foreground.</summary>
	private TextLayout? CreateTextLayout(String? segment, CultureInfo culture, IBrush? foreground, Double wrappingMinimumWidth) {
		if (String.IsNullOrEmpty(segment)) {
			return null;
		}
		Typeface typeface = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
		GenericTextRunProperties runProperties = new GenericTextRunProperties(typeface, FontSize, null, foreground, null, BaselineAlignment.Baseline, culture, null);
		// Wrapping is off, and the maximum width is the given width when positive or infinity
		// otherwise. A single run of runProperties spans the whole segment so that the culture
		// applies to all of it.
		return new TextLayout(segment, typeface, FontSize, foreground, TextAlignment.Left, TextWrapping.NoWrap, null, null, FlowDirection, wrappingMinimumWidth > 0 ? wrappingMinimumWidth : Double.PositiveInfinity, Double.PositiveInfinity, Double.NaN, 0, 0, null, new ValueSpan<TextRunProperties>[1] { new ValueSpan<TextRunProperties>(0, segment.Length, runProperties) }, null);
	}

	/// <summary>Creates the text layout resources for the old, new and transition foregrounds.</summary>
	private TextTransitionForegroundResources<TextLayout> CreateTextTransitionTextLayoutResources(string text, CultureInfo culture, IBrush? oldForeground, IBrush? newForeground, IBrush? transitionForeground, Double wrappingMinimumWidth)
		{
		TextLayout oldTextLayout = CreateTextLayout(text, culture, oldForeground, wrappingMinimumWidth)!;
		// When the new brush is the old brush object, the new layout shares the old layout;
		// DisposeTextTransitionTextLayoutResources depends on this sharing to avoid double
		// disposal.
		TextLayout? newTextLayout = ReferenceEquals(oldForeground, newForeground) ? oldTextLayout : CreateTextLayout(text, culture, newForeground, wrappingMinimumWidth);
		// With no transition brush there is no transition layout; a brush identical to the old or
		// new brush reuses that layout instead of creating a third.
		TextLayout? transitionTextLayout = (transitionForeground is null) ? null : ReferenceEquals(transitionForeground, oldForeground) ? oldTextLayout : ReferenceEquals(transitionForeground, newForeground) ? newTextLayout : CreateTextLayout(text, culture, transitionForeground, wrappingMinimumWidth);
		return new TextTransitionForegroundResources<TextLayout>(oldTextLayout, newTextLayout, transitionTextLayout);
	}

	/// <summary>Creates the layout data for a text transition endpoint.</summary>
	private TextTransitionEndpointLayout CreateTextTransitionEndpointLayout(TextTransitionEndpoint endpoint, CultureInfo culture, IBrush? oldForeground, IBrush? newForeground, IBrush? transitionForeground) {
		// The transition brush is passed as null here, so endpoint formatted resources never
		// include a transition resource; the brush is stored separately on the layout.
		TextTransitionForegroundResources<FormattedText> textTransitionForegroundResources = CreateTextTransitionForegroundResources(endpoint.Text, culture, oldForeground, newForeground, null);
		FormattedText? formattedText = textTransitionForegroundResources.OldForegroundResource;
		Size desiredSize = GetTextTransitionResourceSize(formattedText);
		// Let Avalonia apply its hanging wrap allowance, otherwise the resource can report a wider desired size than its measured width.
		if (formattedText is not null && desiredSize.Width > 0) {
			// The new-foreground resource gets the same width limit only when it is a separate
			// object, and the size is then read again after the limit is set.
			formattedText.MaxTextWidth = desiredSize.Width;
			if (!textTransitionForegroundResources.UsesSharedResource) {
				FormattedText? newForegroundResource = textTransitionForegroundResources.NewForegroundResource;
				if (newForegroundResource is not null) {
					newForegroundResource.MaxTextWidth = desiredSize.Width;
				}
			}
			desiredSize = GetTextTransitionResourceSize(formattedText);
		}
		// Null endpoint text is stored as empty so later length checks and layout creation never
		// see null.
		return new TextTransitionEndpointLayout(endpoint.Text ?? String.Empty, culture, FlowDirection, endpoint.Foreground, textTransitionForegroundResources, desiredSize, transitionForeground);
	}

	/// <summary>Creates the endpoint layout data for the current presenter settings.</summary>
	internal virtual TextTransitionLayout CreateTextTransitionLayout(
		TextTransitionEndpoint oldValue,
		TextTransitionEndpoint newValue) => CreateDefaultTextTransitionLayout(oldValue, newValue);

	/// <summary>Disposes the text layout resources.</summary>
	private static void DisposeTextTransitionTextLayoutResources(
		TextTransitionForegroundResources<TextLayout> resources) {
		// The old layout is always disposed, the new one only when it is not shared, and the
		// transition one only when it is distinct from both, matching the sharing done at
		// creation.
		resources.OldForegroundResource?.Dispose();

		if (!resources.UsesSharedResource) {
			resources.NewForegroundResource?.Dispose();
		}

		if (!ReferenceEquals(resources.TransitionForegroundResource,
			resources.OldForegroundResource)
			&& !ReferenceEquals(resources.TransitionForegroundResource,
				resources.NewForegroundResource)) {
			resources.TransitionForegroundResource?.Dispose();
		}
	}

	/// <summary>Draws the formatted text if it is present.</summary>
	private static void DrawFormattedText(CanvasDrawContext drawContext, FormattedText? formattedText, Point origin) {
			// Absent text, such as from empty input, is skipped without drawing.
			if (formattedText is not null) {
				drawContext.DrawText(formattedText, origin);
			}
	}

	/// <summary>Draws the formatted text with the specified opacity.</summary>
	private static void DrawTextTransitionForegroundResource(CanvasDrawContext drawContext, FormattedText? formattedText, Point origin, Double opacity) {
		// Zero or negative opacity draws nothing; the value is clamped, and full opacity skips
		// pushing an opacity state. The using block pops the state right after the draw.
		if (formattedText is null || opacity <= 0) {
			return;
		}

		opacity = opacity.ClampToPercentage();
		if (opacity >= 1d) {
			drawContext.DrawText(formattedText, origin);
		} else {
			using DrawingContext.PushedState opacityState = drawContext.PushOpacity(opacity);
			drawContext.DrawText(formattedText, origin);
		}
	}

	/// <summary>Draws the text layout with the specified opacity.</summary>
	private static void DrawTextLayout(CanvasDrawContext drawContext, TextLayout? textLayout, Point origin, Double opacity) {
		// This follows the same rules as DrawTextTransitionForegroundResource, but for a
		// TextLayout.
		if (textLayout is null || opacity <= 0) {
			return;
		}
		opacity = opacity.ClampToPercentage();
		if (opacity >= 1d) {
			drawContext.DrawText(textLayout, origin);
		}
		else {
			using DrawingContext.PushedState opacityState = drawContext.PushOpacity(opacity);
			drawContext.DrawText(textLayout, origin);
		}
	}

	/// <summary>Draws the active text layouts for the current opacity stage.</summary>
	private void DrawTextTransitionTextLayoutResources(
		CanvasDrawContext drawContext,
		TextTransitionForegroundResources<TextLayout> resources,
		Point origin,
		Double oldForegroundOpacity,
		Double newForegroundOpacity,
		Double transitionForegroundOpacity) {
		if (resources.UsesSharedResource
			&& ReferenceEquals(
				resources.TransitionForegroundResource,
				resources.OldForegroundResource)) {
			// Draw the shared layout once when the transition foreground reuses it.
			DrawTextLayout(drawContext, resources.OldForegroundResource, origin, oldForegroundOpacity);
			return;
		}

		// Without a transition layout its opacity is forced to 0 before the opacities are
		// adjusted, so the old layout is not dimmed for a layer that is never drawn.
		transitionForegroundOpacity = resources.TransitionForegroundResource is null
			? 0
			: transitionForegroundOpacity.ClampToPercentage();
		// The adjusted old opacity applies to the old layout, and the adjusted new opacity is used
		// for the transition layout drawn last.
		var (adjustedOldOpacity, adjustedNewOpacity) = GetTextTransitionTemporaryForegroundOpacities(oldForegroundOpacity, transitionForegroundOpacity);
		if (resources.UsesSharedResource) {
			DrawTextLayout(drawContext, resources.OldForegroundResource, origin, adjustedOldOpacity);
		}
		else {
			// Separate old and new layouts have their opacities normalized together before both
			// are drawn beneath the transition layout.
			var (normalizedOldOpacity, normalizedNewOpacity) = GetTextTransitionForegroundOpacities(adjustedOldOpacity, newForegroundOpacity);
			DrawTextLayout(drawContext, resources.OldForegroundResource, origin, normalizedOldOpacity);
			DrawTextLayout(drawContext, resources.NewForegroundResource, origin, normalizedNewOpacity);
		}
		DrawTextLayout(drawContext, resources.TransitionForegroundResource, origin, adjustedNewOpacity);
	}

	/// <summary>Draws a text transition endpoint, preferring cached text layout resources.</summary>
	private void DrawTextTransitionEndpoint(
		CanvasDrawContext drawContext,
		TextTransitionEndpointLayout resources,
		Point origin,
		Double oldForegroundOpacity,
		Double newForegroundOpacity,
		Double transitionForegroundOpacity) {
		// The text layouts are only present after EnsureTextTransitionDrawingLayouts.
		// Until then the formatted text resources are drawn.
		TextTransitionForegroundResources<TextLayout> textLayoutResources = resources.TextLayoutResources;
		// Use cached text-layout resources when they have been initialized.
		if (textLayoutResources.OldForegroundResource is not null
			|| textLayoutResources.NewForegroundResource is not null) {
			DrawTextTransitionTextLayoutResources(
				drawContext,
				textLayoutResources,
				origin,
				oldForegroundOpacity,
				newForegroundOpacity,
				transitionForegroundOpacity);
			// Returning here keeps the formatted text from being drawn on top of the layouts.
			return;
		}
		// This fallback is used until drawing layouts have been attached.
		DrawTextTransitionForegroundResourcesInClip(drawContext, resources.FormattedTextResources, origin,
			oldForegroundOpacity,
			newForegroundOpacity,
			transitionForegroundOpacity);
	}

	/// <summary>Gets the size of the formatted text resource, including trailing whitespace.</summary>
	private static Size GetTextTransitionResourceSize(FormattedText? resource)
							=> resource is null
				? default(Size)
				: new Size(resource.WidthIncludingTrailingWhitespace, resource.Height);

	/// <summary>Gets the clip rectangle for text-transition range visuals.</summary>
	private static Rect CreateRectangleClip(Rect bounds) => bounds;

	/// <summary>Gets the visual bounds for a text transition range, mirrored for right-to-left endpoints.</summary>
	internal static Rect GetTextTransitionRangeVisualBounds(TextTransitionEndpointLayout endpoint, Rect bounds) {
		// Left-to-right bounds are used unchanged.
		if (endpoint.FlowDirection != FlowDirection.RightToLeft) {
			return bounds;
		}
		// Mirroring uses the endpoint's full width: with width 100 and bounds X 10, width 20
		// (right 30), the new X is 70.
		return bounds.WithX(endpoint.DesiredSize.Width - bounds.Right);
	}

	/// <summary>Initializes the text transition layout resources.</summary>
	private void EnsureTextTransitionDrawingLayouts(
		TextTransitionEndpointLayout oldEndpoint,
		TextTransitionEndpointLayout newEndpoint,
		IBrush? foreground,
		IBrush? contrastForeground,
		IBrush? transitionForeground) {
		// Starting from default means the finally block disposes nothing for resources that were
		// never created.
		TextTransitionForegroundResources<TextLayout> oldTextLayoutResources = default;
		TextTransitionForegroundResources<TextLayout> newTextLayoutResources = default;
		try {
			oldTextLayoutResources = CreateTextTransitionTextLayoutResources(
				oldEndpoint.Text,
				oldEndpoint.Culture,
				foreground,
				contrastForeground,
				transitionForeground,
				oldEndpoint.DesiredSize.Width);
			newTextLayoutResources = CreateTextTransitionTextLayoutResources(
				newEndpoint.Text,
				newEndpoint.Culture,
				foreground,
				contrastForeground,
				transitionForeground,
				newEndpoint.DesiredSize.Width);
			// Transfer ownership only after both resource objects were created successfully.
			oldEndpoint.InitializeTextLayoutResources(oldTextLayoutResources);
			// Each local is cleared right after its endpoint takes ownership, so the finally block
			// disposes only resources no endpoint owns. If creating the new resources throws, the
			// old ones are disposed.
			oldTextLayoutResources = default;
			newEndpoint.InitializeTextLayoutResources(newTextLayoutResources);
			newTextLayoutResources = default;
		}
		finally {
			DisposeTextTransitionTextLayoutResources(oldTextLayoutResources);
			DisposeTextTransitionTextLayoutResources(newTextLayoutResources);
		}
	}

	/// <summary>Gets the usable bounds of an untransformed rectangle geometry.</summary>
	internal static Boolean TryGetTextTransitionRangeBounds(Geometry? geometry, out Rect bounds) {
		// Only an untransformed RectangleGeometry is accepted; any other geometry gives an empty
		// rect, which fails the width check.
		bounds = (geometry is RectangleGeometry rectangleGeometry && geometry.Transform is null)
			? rectangleGeometry.Rect
			: default(Rect);
		return bounds.Width > 0d
			&& bounds.Height > 0d
			&& IsTextTransitionFiniteDouble(bounds.X)
			&& IsTextTransitionFiniteDouble(bounds.Y)
			&& IsTextTransitionFiniteDouble(bounds.Width)
			&& IsTextTransitionFiniteDouble(bounds.Height);
	}

	/// <summary>Appends the active buffered part text as one immutable string.</summary>
	private static void FlushBufferedPartText(ref TextTransitionPartBuffer buffer) {
		// Pending texts are joined into one string and the buffer is cleared; when nothing is
		// pending, no empty part is added.
		if (buffer.PendingTexts.Count > 0) {
			buffer.Parts.Add(String.Concat(buffer.PendingTexts));
			buffer.PendingTexts.Clear();
		}
	}

}
