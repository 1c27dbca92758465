/*
 * Builds and draws the animated change from an old text value to a new one.
 * CreateDefaultTextTransitionLayout lays out both endpoints and then tries several ways to split
 * the change into per-part slots: numeric parts, character parts drawn as fragments or as clipped
 * slices of the whole line, and finally word parts. It records the first rendering mode that
 * succeeds and otherwise falls back to a whole-line transition. DrawTextTransitionLayout turns one
 * raw progress value into layout, opacity, foreground and movement progress, then sends the
 * drawing to the fragment, endpoint-slice or static drawer for that mode; each drawer pushes
 * rectangle clips and, in slide modes, offsets old and new text vertically. Static helpers check
 * part ranges, boundaries and slice coverage, and compute the eased progress curves and opacity
 * splits.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Avalonia;
using Avalonia.Animation.Easings;
using Avalonia.Media;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Controls.Rendering;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Presents text with fade and directional slide transitions.
/// </summary>
public partial class AnimatedTextPresenter : Rendering.CanvasControl
{
	/// <summary>
	/// Picks the roll direction for a single-digit change by the shorter way around a 0 to 9 wheel.
	/// It returns null when either text is not one ASCII digit, when the digits are equal, or when
	/// both ways are the same length. Example: 9 to 1 gives forward (1 - 9 + 10) % 10 = 2 and
	/// backward 8, so Up; 2 to 7 gives 5 and 5, so null.
	/// </summary>
	private static AnimatedTextPresenterTransitionDirection? GetNumericDigitTransitionDirection(string oldText, string newText)
	{
		if (!TryGetNumericDigitValue(oldText, out int oldValue) ||
			!TryGetNumericDigitValue(newText, out int newValue) ||
			oldValue == newValue)
			return null;

		// Adding 10 keeps the dividend non-negative, because C# % keeps the sign of its left
		// operand and a negative result would break the comparison below.
		int forwardDistance = (newValue - oldValue + 10) % 10;
		int backwardDistance = (oldValue - newValue + 10) % 10;
		if (forwardDistance == backwardDistance)
			return null;

		return forwardDistance < backwardDistance
			? AnimatedTextPresenterTransitionDirection.Up
			: AnimatedTextPresenterTransitionDirection.Down;
	}

	/// <summary>
	/// Word scope groups the elements from ConvertTextValue into runs; every other scope keeps them
	/// one per element.
	/// </summary>
	private static string[] ConvertToUniformTextValue(string value, AnimatedTextPresenterTransitionScope scope)
	{
		return scope == AnimatedTextPresenterTransitionScope.Word
			? ConvertToWordTextValue(value)
			: ConvertTextValue(value);
	}

	/// <summary>
	/// Groups the elements from ConvertTextValue into maximal runs that agree on IsTextCharacter.
	/// For example, the elements a, b, comma, space, c, d give "ab", ", " and "cd", so punctuation
	/// and spaces become their own terms between words.
	/// </summary>
	private static string[] ConvertToWordTextValue(string value)
	{
		string[] characters = ConvertTextValue(value);
		// Returning early keeps the final commit from adding one empty term for empty input.
		if (characters.Length == 0)
			return [];

		List<string> terms = [];
		List<string> currentTerm = [];
		// Null before the first element, so the first element can never trigger a commit of an
		// empty run.
		bool? currentTermIsText = null;
		foreach (string character in characters)
		{
			bool characterIsText = IsTextCharacter(character);
			// A run is committed only when the class flips and the run already holds something.
			if (currentTerm.Count > 0 && currentTermIsText != characterIsText)
				CommitWordTransitionTerm();

			currentTerm.Add(character);
			currentTermIsText = characterIsText;
		}

		// Flushes the last run; characters is non-empty here, so the run always holds at least one
		// element.
		CommitWordTransitionTerm();
		return [.. terms];

		// Local function that shares terms and currentTerm with the loop; clearing the list lets
		// the same buffer collect the next run.
		void CommitWordTransitionTerm()
		{
			terms.Add(string.Concat(currentTerm));
			currentTerm.Clear();
		}
	}

	/// <summary>
	/// True only when the range is non-empty and each element in it is a single ASCII digit. There
	/// is no bounds check, so offset and length must lie inside textElements.
	/// </summary>
	private static bool IsNumericDigitValueWithoutSignificantNumericText(string[] textElements, int offset, int length)
	{
		if (length == 0)
			return false;

		for (int i = offset; i < offset + length; i++)
		{
			if (!IsNumericDigitValue(textElements[i]))
				return false;
		}

		return true;
	}

	private static bool IsNumericDigitValue(string value)
	{
		// Only ASCII 0 to 9 count; other Unicode digits and multi-character elements fail.
		return value.Length == 1 && value[0] is >= '0' and <= '9';
	}

	private static bool TryGetNumericDigitValue(string value, out int digitValue)
	{
		if (value.Length == 1 && value[0] is >= '0' and <= '9')
		{
			// Subtracting '0' maps the character code to 0 to 9, so '7' gives 7.
			digitValue = value[0] - '0';
			return true;
		}

		// The out value must be assigned even on failure; 0 carries no meaning when false is
		// returned.
		digitValue = 0;
		return false;
	}

	private static bool IsTextCharacter(string character)
	{
		// Letters, combining marks, decimal digits, letter numbers and connector punctuation such
		// as underscore count as word text; whitespace, other punctuation and symbols split words.
		// The element must be non-empty, since index 0 is read.
		UnicodeCategory category = char.GetUnicodeCategory(character, 0);
		return category is
			UnicodeCategory.UppercaseLetter or
			UnicodeCategory.LowercaseLetter or
			UnicodeCategory.TitlecaseLetter or
			UnicodeCategory.ModifierLetter or
			UnicodeCategory.OtherLetter or
			UnicodeCategory.NonSpacingMark or
			UnicodeCategory.SpacingCombiningMark or
			UnicodeCategory.DecimalDigitNumber or
			UnicodeCategory.LetterNumber or
			UnicodeCategory.ConnectorPunctuation;
	}

	/// <summary>
	/// Concatenates the elements in [offset, offset + length); the 0 and 1 cases skip the LINQ and
	/// Concat allocation.
	/// </summary>
	private static string GetTextTransitionFragment(string[] textElements, int offset, int length)
	{
		return length == 0
			? string.Empty
			: length == 1
			? textElements[offset]
			: string.Concat(textElements.Skip(offset).Take(length));
	}

	/// <summary>
	/// Checks that one endpoint's slot ranges tile [0, endpointWidth] with no gaps or overlaps,
	/// within a 0.01 tolerance. Slots with zero or negative width on that endpoint are ignored.
	/// Example: width 30 with ranges 0 to 10 and 10 to 30 passes; ranges 0 to 10 and 12 to 30 fail
	/// at the second range, because the expected start is 10.
	/// </summary>
	internal static bool AreTextTransitionEndpointSliceSlotsComplete(
		double endpointWidth,
		TextTransitionLayoutSlot[] slots,
		bool useNewEndpoint)
	{
		var ranges = new List<Rect>(slots.Length);
		foreach (TextTransitionLayoutSlot slot in slots)
		{
			double width = useNewEndpoint ? slot.NewWidth : slot.OldWidth;
			if (width <= 0)
				continue;

			// Y and height are fixed placeholders; only X and Width are read later.
			ranges.Add(new Rect(useNewEndpoint ? slot.NewX : slot.OldX, 0d, width, 1d));
		}

		// A zero-width endpoint counts as complete only when no slot has width on it.
		if (endpointWidth <= 0)
			return ranges.Count == 0;
		if (ranges.Count == 0)
			return false;

		// Sorting by X makes the order of the slots irrelevant to the check.
		ranges.Sort(static (left, right) => left.X.CompareTo(right.X));
		double expectedX = 0d;
		foreach (Rect range in ranges)
		{
			// Each range must start where the previous one ended, so both gaps and overlaps fail
			// here.
			if (!AreTextTransitionRangeWidthsEquivalent(expectedX, range.X))
				return false;

			expectedX = range.X + range.Width;
		}

		// The last range must end at the full endpoint width.
		return AreTextTransitionRangeWidthsEquivalent(endpointWidth, expectedX);
	}

	/// <summary>
	/// Every part's old and new fragments must start and end at positions that
	/// IsTextTransitionFragmentBoundarySafe accepts; the first failing part rejects the whole set.
	/// </summary>
	internal static bool AreTextTransitionPartBoundariesSafe(
		string oldText,
		string newText,
		TextTransitionPart[] parts)
	{
		for (int i = 0; i < parts.Length; i++)
		{
			ref readonly TextTransitionPart part = ref parts[i];
			if (!FragmentBoundariesAreSafe(
				oldText,
				part.OldTextStartIndex,
				part.OldText.Length) ||
				!FragmentBoundariesAreSafe(
				newText,
				part.NewTextStartIndex,
				part.NewText.Length))
				return false;
		}

		return true;
	}

	/// <summary>
	/// Empty fragments pass at any index; otherwise both the start and the end index (startIndex +
	/// length) are checked.
	/// </summary>
	private static bool FragmentBoundariesAreSafe(
		string text,
		int startIndex,
		int length) => length == 0 ||
			(IsTextTransitionFragmentBoundarySafe(text, startIndex) &&
			IsTextTransitionFragmentBoundarySafe(text, startIndex + length));

	/// <summary>
	/// Both texts must be exactly partitioned by the parts: each character index covered once, with
	/// none left over.
	/// </summary>
	internal static bool AreTextTransitionPartRangesComplete(
		string oldText,
		string newText,
		TextTransitionPart[] parts) => TextHasCompleteRanges(oldText, parts, false) &&
			TextHasCompleteRanges(newText, parts, true);

	/// <summary>
	/// Marks each character index a part covers. It fails on a negative or out-of-range start or
	/// length, or on any index covered twice, and finally requires every index to be covered.
	/// Example: text "abc" with parts (0, 2) and (2, 1) passes; (0, 2) and (1, 2) fail at index 1.
	/// </summary>
	private static bool TextHasCompleteRanges(
		string text,
		TextTransitionPart[] parts,
		bool isNewText)
	{
		bool[] coveredIndices = new bool[text.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			ref readonly TextTransitionPart part = ref parts[i];
			int startIndex = isNewText ? part.NewTextStartIndex : part.OldTextStartIndex;
			int length = isNewText ? part.NewText.Length : part.OldText.Length;
			// Writing the bound as length > text.Length - startIndex avoids int overflow from
			// startIndex + length.
			if (startIndex < 0 ||
				startIndex > text.Length ||
				length < 0 ||
				length > text.Length - startIndex)
				return false;

			for (int index = startIndex; index < startIndex + length; index++)
			{
				if (coveredIndices[index])
					return false;

				coveredIndices[index] = true;
			}
		}

		// For empty text the array is empty and All returns true, so only the range checks above
		// can fail.
		return coveredIndices.All(static isCovered => isCovered);
	}

	/// <summary>
	/// Both values must be finite and differ by at most 0.01.
	/// </summary>
	internal static bool AreTextTransitionRangeWidthsEquivalent(double rangeWidth, double fragmentWidth)
		=> IsTextTransitionFiniteDouble(rangeWidth) &&
			IsTextTransitionFiniteDouble(fragmentWidth) &&
			Math.Abs(rangeWidth - fragmentWidth) <= 0.01;

	internal static bool CanUseWholeLineTextTransition(
		TextTransitionEndpointLayout oldEndpoint,
		TextTransitionEndpointLayout newEndpoint)
	{
		// Culture and flow direction must match on both ends, and both endpoints must have valid
		// geometry. When this fails, CreateDefaultTextTransitionLayout returns null.
		return Equals(oldEndpoint.Culture, newEndpoint.Culture) &&
			oldEndpoint.FlowDirection == newEndpoint.FlowDirection &&
			IsValidTextTransitionEndpointLayout(oldEndpoint) &&
			IsValidTextTransitionEndpointLayout(newEndpoint);
	}

	/// <summary>
	/// Builds up to three formatted texts for one string: old foreground, new foreground and an
	/// optional transition foreground. Brushes that are the same reference share one FormattedText.
	/// Example: when the old and new brushes are the same object and transitionForeground is null,
	/// one FormattedText fills both the old and new slots and the third is null. The comparison is
	/// by reference, not by brush value.
	/// </summary>
	private TextTransitionForegroundResources<FormattedText> CreateTextTransitionForegroundResources(
		string text,
		CultureInfo culture,
		IBrush foregroundBrush,
		IBrush formattedTextForeground,
		IBrush? transitionForeground = null)
	{
		FormattedText? oldForegroundResource = CreateFormattedText(
			text,
			culture,
			foregroundBrush);
		FormattedText? newForegroundResource = ReferenceEquals(foregroundBrush, formattedTextForeground)
			? oldForegroundResource
			: CreateFormattedText(
			text,
			culture,
			formattedTextForeground);
		// The transition resource reuses whichever existing resource has the same brush reference
		// and is built only when it matches neither.
		FormattedText? transitionForegroundResource = transitionForeground is null
			? null
			: ReferenceEquals(transitionForeground, foregroundBrush)
			? oldForegroundResource
			: ReferenceEquals(transitionForeground, formattedTextForeground)
			? newForegroundResource
			: CreateFormattedText(text, culture, transitionForeground);
		return new TextTransitionForegroundResources<FormattedText>(
			oldForegroundResource,
			newForegroundResource,
			transitionForegroundResource);
	}

	/// <summary>
	/// Creates both endpoint layouts and picks how the change will be drawn. It returns null, after
	/// disposing both layouts, when they cannot share a whole-line transition. In Character scope
	/// it tries numeric parts as fragments, then character parts as fragments, then character parts
	/// as endpoint slices; in any scope other than Line it then tries word parts as fragments;
	/// otherwise it keeps WholeLine with no slots. On success the returned TextTransitionLayout
	/// holds both endpoint layouts; on an exception they are disposed and the exception is
	/// rethrown.
	/// </summary>
	private TextTransitionLayout? CreateDefaultTextTransitionLayout(
		TextTransitionEndpoint oldEndpoint,
		TextTransitionEndpoint newEndpoint)
	{
		CultureInfo culture = ResolveTextTransitionCulture();
		// Ordinal comparison; when the texts are equal, no transition or numeric brushes are used,
		// so unchanged text only blends its foreground.
		bool textChanged = !StringComparer.Ordinal.Equals(oldEndpoint.Text, newEndpoint.Text);
		IBrush? configuredForeground = textChanged ? TransitionForeground : null;
		IBrush? decreaseTransitionForeground = textChanged ? NumericDecreaseTransitionForeground : null;
		IBrush? increaseTransitionForeground = textChanged ? NumericIncreaseTransitionForeground : null;
		// Each configured brush is captured once; when a numeric brush is the same reference as an
		// earlier one, the earlier captured result is reused instead of capturing again.
		IBrush? capturedForeground = CaptureTextTransitionForeground(configuredForeground);
		IBrush? capturedDecreaseTransitionForeground =
			ReferenceEquals(decreaseTransitionForeground, configuredForeground)
			? capturedForeground
			: CaptureTextTransitionForeground(decreaseTransitionForeground);
		IBrush? capturedIncreaseTransitionForeground =
			ReferenceEquals(increaseTransitionForeground, configuredForeground)
			? capturedForeground
			: ReferenceEquals(increaseTransitionForeground, decreaseTransitionForeground)
			? capturedDecreaseTransitionForeground
			: CaptureTextTransitionForeground(increaseTransitionForeground);
		// When a solid state is created, its Brush replaces both endpoint foregrounds for
		// formatting; otherwise each endpoint keeps its own foreground.
		TextTransitionSolidForegroundState? solidForegroundState =
			TextTransitionSolidForegroundState.TryCreate(oldEndpoint.Foreground, newEndpoint.Foreground);
		IBrush oldFormattedTextForeground = solidForegroundState?.Brush ?? oldEndpoint.Foreground;
		IBrush newFormattedTextForeground = solidForegroundState?.Brush ?? newEndpoint.Foreground;
		TextTransitionEndpointLayout oldEndpointLayout = CreateTextTransitionEndpointLayout(
			oldEndpoint,
			culture,
			oldFormattedTextForeground,
			newFormattedTextForeground,
			capturedForeground);
		TextTransitionEndpointLayout newEndpointLayout = CreateTextTransitionEndpointLayout(
			newEndpoint,
			culture,
			oldFormattedTextForeground,
			newFormattedTextForeground,
			capturedForeground);
		// Both layouts are still owned here, so they must be disposed before returning null.
		if (!CanUseWholeLineTextTransition(oldEndpointLayout, newEndpointLayout))
		{
			oldEndpointLayout.Dispose();
			newEndpointLayout.Dispose();
			return null;
		}

		try
		{
			// Starts empty and is overwritten by each TrySliceTextTransition call through its out
			// parameter, including calls that fail.
			TextTransitionLayoutSlot[] layoutSlots = [];
			TextTransitionLayoutMode renderingMode = TextTransitionLayoutMode.WholeLine;
			AnimatedTextPresenterTransitionScope resolvedScope = AnimatedTextPresenterTransitionScope.Line;
			bool textTransitionResolved = false;
			// The numeric attempt runs only in Character scope, and slicing is tried only if
			// numeric parts could be created, because of short-circuit evaluation.
			if (TransitionScope == AnimatedTextPresenterTransitionScope.Character &&
				AnimatedTextPresenter.NumericTransitionModel.TryCreateNumericTextTransitionParts(
					oldEndpointLayout.Text,
					newEndpointLayout.Text,
					culture,
					out TextTransitionPart[] numericTextParts) &&
				TrySliceTextTransition(
					oldEndpointLayout,
					newEndpointLayout,
					numericTextParts,
					TextTransitionLayoutMode.Fragment,
					culture,
					oldFormattedTextForeground,
					newFormattedTextForeground,
					capturedForeground,
					capturedDecreaseTransitionForeground,
					capturedIncreaseTransitionForeground,
					out layoutSlots))
			{
				renderingMode = TextTransitionLayoutMode.Fragment;
				resolvedScope = AnimatedTextPresenterTransitionScope.Character;
				textTransitionResolved = true;
			}

			if (!textTransitionResolved && TransitionScope == AnimatedTextPresenterTransitionScope.Character)
			{
				TextTransitionPart[] textParts = CreateTextTransitionParts(
					oldEndpointLayout.Text,
					newEndpointLayout.Text,
					AnimatedTextPresenterTransitionScope.Character);
				// Fragment mode is tried first with the character parts, then EndpointSlice with
				// the same parts.
				if (TrySliceTextTransition(
					oldEndpointLayout,
					newEndpointLayout,
					textParts,
					TextTransitionLayoutMode.Fragment,
					culture,
					oldFormattedTextForeground,
					newFormattedTextForeground,
					capturedForeground,
					capturedDecreaseTransitionForeground,
					capturedIncreaseTransitionForeground,
					out layoutSlots))
				{
					renderingMode = TextTransitionLayoutMode.Fragment;
					resolvedScope = AnimatedTextPresenterTransitionScope.Character;
					textTransitionResolved = true;
				}
				else if (TrySliceTextTransition(
					oldEndpointLayout,
					newEndpointLayout,
					textParts,
					TextTransitionLayoutMode.EndpointSlice,
					culture,
					oldFormattedTextForeground,
					newFormattedTextForeground,
					capturedForeground,
					capturedDecreaseTransitionForeground,
					capturedIncreaseTransitionForeground,
					out layoutSlots))
				{
					renderingMode = TextTransitionLayoutMode.EndpointSlice;
					resolvedScope = AnimatedTextPresenterTransitionScope.Character;
					textTransitionResolved = true;
				}
			}

			// Word parts are the last split attempt; if slicing fails here, the mode stays
			// WholeLine.
			if (!textTransitionResolved && TransitionScope != AnimatedTextPresenterTransitionScope.Line)
			{
				TextTransitionPart[] textParts = CreateTextTransitionParts(
					oldEndpointLayout.Text,
					newEndpointLayout.Text,
					AnimatedTextPresenterTransitionScope.Word);
				if (TrySliceTextTransition(
					oldEndpointLayout,
					newEndpointLayout,
					textParts,
					TextTransitionLayoutMode.Fragment,
					culture,
					oldFormattedTextForeground,
					newFormattedTextForeground,
					capturedForeground,
					capturedDecreaseTransitionForeground,
					capturedIncreaseTransitionForeground,
					out layoutSlots))
				{
					renderingMode = TextTransitionLayoutMode.Fragment;
					resolvedScope = AnimatedTextPresenterTransitionScope.Word;
				}
			}

			// Endpoint drawing layouts are built only when
			// RequiresTextTransitionEndpointDrawingLayouts says the chosen mode needs them.
			if (RequiresTextTransitionEndpointDrawingLayouts(renderingMode))
				EnsureTextTransitionDrawingLayouts(
					oldEndpointLayout,
					newEndpointLayout,
					oldFormattedTextForeground,
					newFormattedTextForeground,
					capturedForeground);

			// Slots are dropped for WholeLine because failed slicing attempts may still have
			// assigned layoutSlots.
			return new TextTransitionLayout(
				oldEndpointLayout,
				newEndpointLayout,
				resolvedScope,
				renderingMode,
				renderingMode == TextTransitionLayoutMode.WholeLine ? [] : layoutSlots,
				solidForegroundState);
		}
		catch
		{
			// Disposes both layouts on failure, then rethrows with the original stack trace.
			oldEndpointLayout.Dispose();
			newEndpointLayout.Dispose();
			throw;
		}
	}

	/// <summary>
	/// Draws one set of resources at origin. It first splits contentOpacity between the default and
	/// the temporary transition foreground by transitionForegroundOpacity, then splits the default
	/// share between old and new by foregroundProgress when the resources are separate. Example:
	/// content 1, transition 0.25, foregroundProgress 0.5 with separate resources gives transition
	/// 0.25, old 0.375 and new 0.375.
	/// </summary>
	private static void DrawTextTransitionForegroundResourcesInClip(
		CanvasDrawContext drawingContext,
		TextTransitionForegroundResources<FormattedText> resources,
		Point origin,
		double contentOpacity,
		double foregroundProgress,
		double transitionForegroundOpacity)
	{
		// When the resources are shared and the transition resource is that same object, one draw
		// at full content opacity gives the same result as the blend.
		if (resources.UsesSharedResource &&
			ReferenceEquals(resources.TransitionForegroundResource, resources.OldForegroundResource))
		{
			DrawTextTransitionForegroundResource(
				drawingContext,
				resources.OldForegroundResource!,
				origin,
				contentOpacity);
			return;
		}

		// Without a transition resource, all of the opacity goes to the default foreground.
		transitionForegroundOpacity = resources.TransitionForegroundResource is null
			? 0d
			: transitionForegroundOpacity.ClampToPercentage();
		(double defaultForegroundOpacity, double temporaryForegroundOpacity) =
			GetTextTransitionTemporaryForegroundOpacities(
				contentOpacity,
				transitionForegroundOpacity);
		if (resources.UsesSharedResource)
		{
			DrawTextTransitionForegroundResource(
				drawingContext,
				resources.OldForegroundResource!,
				origin,
				defaultForegroundOpacity);
		}
		else
		{
			(double oldForegroundOpacity, double newForegroundOpacity) =
				GetTextTransitionForegroundOpacities(defaultForegroundOpacity, foregroundProgress);
			DrawTextTransitionForegroundResource(
				drawingContext,
				resources.OldForegroundResource!,
				origin,
				oldForegroundOpacity);
			DrawTextTransitionForegroundResource(
				drawingContext,
				resources.NewForegroundResource!,
				origin,
				newForegroundOpacity);
		}

		// The transition resource is drawn last, so it sits on top of the default foreground.
		DrawTextTransitionForegroundResource(
			drawingContext,
			resources.TransitionForegroundResource!,
			origin,
			temporaryForegroundOpacity);
	}

	/// <summary>
	/// Derives every progress value from the single raw progress. Layout and foreground use the
	/// default easing, opacity uses the doubled, eased curve, and the transition foreground follows
	/// the rise-and-fall curve only when the layout uses it. Movement uses raw progress for Fade
	/// and TransitionEasing, or the default easing, for other modes. The foreground is updated
	/// before the mode dispatch.
	/// </summary>
	private void DrawTextTransitionLayout(CanvasDrawContext drawingContext, TextTransition activeTransition)
	{
		TextTransitionLayout textTransition = activeTransition.TransitionLayout;
		double progress = activeTransition.Progress;
		double layoutProgress = GetLayoutProgress(progress);
		double opacityProgress = GetOpacityProgress(progress);
		double foregroundProgress = GetForegroundTransitionProgress(progress);
		double transitionForegroundOpacity = textTransition.UsesTransitionForeground
			? GetTransitionForegroundOpacity(progress)
			: 0d;
		AnimatedTextPresenterTransitionMode oldMode = TransitionMode;
		double modeProgress = oldMode == AnimatedTextPresenterTransitionMode.Fade
			? progress
			: ResolveTransitionEasing().Ease(progress);
		textTransition.UpdateForeground(foregroundProgress);

		// Any mode other than Fragment or EndpointSlice, including WholeLine, draws the line as a
		// whole.
		switch (textTransition.RenderingMode)
		{
			case TextTransitionLayoutMode.Fragment:
				DrawSlicedTextTransition(
					drawingContext,
					textTransition.Slots,
					oldMode,
					modeProgress,
					layoutProgress,
					opacityProgress,
					foregroundProgress,
					transitionForegroundOpacity);
				break;
			case TextTransitionLayoutMode.EndpointSlice:
				DrawTextTransition(
					drawingContext,
					textTransition,
					oldMode,
					modeProgress,
					layoutProgress,
					opacityProgress,
					foregroundProgress,
					transitionForegroundOpacity);
				break;
			default:
				DrawStaticTextTransition(
					drawingContext,
					textTransition,
					oldMode,
					modeProgress,
					layoutProgress,
					opacityProgress,
					foregroundProgress,
					transitionForegroundOpacity);
				break;
		}
	}

	/// <summary>
	/// Fragment mode: each slot is drawn at its interpolated x and width. Changed slots animate
	/// from old to new text in their own clip and direction; unchanged slots draw their new text at
	/// full content opacity.
	/// </summary>
	private void DrawSlicedTextTransition(
		CanvasDrawContext drawingContext,
		TextTransitionLayoutSlot[] slots,
		AnimatedTextPresenterTransitionMode mode,
		double modeProgress,
		double progress,
		double opacityProgress,
		double foregroundProgress,
		double transitionForegroundOpacity)
	{
		for (int i = 0; i < slots.Length; i++)
		{
			TextTransitionLayoutSlot slot = slots[i];
			double slotX = GetTransitionSlotX(slot, 0, progress);
			double slotWidth = GetTransitionSlotWidth(slot, progress);
			if (slot.IsChanged)
			{
				AnimatedTextPresenterTransitionDirection direction = GetTextTransitionSlotDirection(
					slot,
					TransitionDirection);
				TextTransitionForegroundResources<FormattedText> oldResources = slot.OldTextResources;
				TextTransitionForegroundResources<FormattedText> newResources = slot.NewTextResources;
				double numericGlyphProgress = modeProgress;
				// When a digit path frame exists, the per-digit texts for the frame's from and to
				// digits replace the slot's endpoint resources, and the frame's own progress
				// drives the movement.
				if (TryGetNumericTextDigitPathFrame(
					slot,
					mode,
					direction,
					modeProgress,
					out AnimatedTextPresenter.NumericTransitionModel.NumericTextDigitPathFrame pathFrame))
				{
					oldResources = new TextTransitionForegroundResources<FormattedText>(
						slot.OldNumericDigitTexts![pathFrame.FromDigitValue],
						slot.NewNumericDigitTexts![pathFrame.FromDigitValue],
						slot.TransitionNumericDigitTexts?[pathFrame.FromDigitValue]);
					newResources = new TextTransitionForegroundResources<FormattedText>(
						slot.OldNumericDigitTexts[pathFrame.ToDigitValue],
						slot.NewNumericDigitTexts[pathFrame.ToDigitValue],
						slot.TransitionNumericDigitTexts?[pathFrame.ToDigitValue]);
					numericGlyphProgress = pathFrame.Progress;
				}

				(double oldTextOpacity, double newTextOpacity) = GetTransitionSlotOpacity(
					slot,
					mode,
					opacityProgress);
				DrawTextTransitionForegroundResources(
					drawingContext,
					oldResources,
					newResources,
					new Point(slotX, 0),
					mode,
					direction,
					numericGlyphProgress,
					foregroundProgress,
					transitionForegroundOpacity,
					slotWidth,
					oldTextOpacity,
					newTextOpacity);
			}
			else
			{
				// Unchanged slots pass content opacity 1, so only the foreground blend and
				// transition tint are visible.
				DrawTextTransitionForegroundResourcesInClip(
					drawingContext,
					slot.NewTextResources,
					new Point(slotX, 0),
					1d,
					foregroundProgress,
					transitionForegroundOpacity);
			}
		}
	}

	/// <summary>
	/// Whole-line drawing. Identical texts are drawn once at full opacity. Otherwise the clip width
	/// is interpolated by layoutProgress: old width 40 and new width 60 at 0.5 give 50. The
	/// direction falls back to Up through ResolveTransitionDirection.
	/// </summary>
	private void DrawStaticTextTransition(
		CanvasDrawContext drawingContext,
		TextTransitionLayout textTransition,
		AnimatedTextPresenterTransitionMode mode,
		double modeProgress,
		double layoutProgress,
		double opacityProgress,
		double foregroundProgress,
		double transitionForegroundOpacity)
	{
		if (string.Equals(
			textTransition.OldEndpoint.Text,
			textTransition.NewEndpoint.Text,
			StringComparison.Ordinal))
		{
			// Transition foreground opacity is 0 because the text did not change.
			DrawTextTransitionEndpoint(
				drawingContext,
				textTransition.NewEndpoint,
				new Point(),
				1d,
				foregroundProgress,
				0d);
			return;
		}

		double fixedWidth =
			textTransition.OldDesiredSize.Width +
			(textTransition.NewDesiredSize.Width - textTransition.OldDesiredSize.Width) * layoutProgress;

		DrawTextTransition(
			drawingContext,
			textTransition.OldEndpoint,
			textTransition.NewEndpoint,
			new Point(),
			mode,
			AnimatedTextPresenter.NumericTransitionModel.ResolveTransitionDirection(
				TransitionDirection,
				AnimatedTextPresenterTransitionDirection.Up),
			modeProgress,
			foregroundProgress,
			transitionForegroundOpacity,
			fixedWidth,
			1d - opacityProgress,
			opacityProgress);
	}

	/// <summary>
	/// Draws both endpoints inside one clip of the given width and line height. Fade draws both at
	/// origin. Slide moves the old text by lineHeight * progress and brings the new text in from
	/// one line away on the opposite side. Example: Up (multiplier -1), lineHeight 20, progress
	/// 0.25 gives old y -5 and new y +15.
	/// </summary>
	private void DrawTextTransition(
		CanvasDrawContext drawingContext,
		TextTransitionEndpointLayout oldEndpoint,
		TextTransitionEndpointLayout newEndpoint,
		Point origin,
		AnimatedTextPresenterTransitionMode mode,
		AnimatedTextPresenterTransitionDirection direction,
		double progress,
		double foregroundProgress,
		double transitionForegroundOpacity,
		double width,
		double oldTextOpacity = 1d,
		double newTextOpacity = 1d)
	{
		// Zero or negative width draws nothing and pushes no clip.
		if (width <= 0)
			return;

		// The line height is at least the drawing bounds height, so a full slide moves text clear
		// of the visible area.
		double lineHeight = Math.Max(
			drawingContext.Bounds.Height,
			Math.Max(oldEndpoint.DesiredSize.Height, newEndpoint.DesiredSize.Height));
		var clipBounds = new Rect(origin, new Size(width, lineHeight));

		using (drawingContext.PushClip(CreateRectangleClip(clipBounds)))
		{
			if (mode == AnimatedTextPresenterTransitionMode.Fade)
			{
				DrawTextTransitionEndpoint(
					drawingContext,
					oldEndpoint,
					origin,
					oldTextOpacity,
					foregroundProgress,
					transitionForegroundOpacity);
				DrawTextTransitionEndpoint(
					drawingContext,
					newEndpoint,
					origin,
					newTextOpacity,
					foregroundProgress,
					transitionForegroundOpacity);
			}
			else
			{
				double directionMultiplier = direction == AnimatedTextPresenterTransitionDirection.Down
					? 1d
					: -1d;
				DrawTextTransitionEndpoint(
					drawingContext,
					oldEndpoint,
					new Point(
						origin.X,
						origin.Y +
							lineHeight * progress * directionMultiplier),
					oldTextOpacity,
					foregroundProgress,
					transitionForegroundOpacity);
				DrawTextTransitionEndpoint(
					drawingContext,
					newEndpoint,
					new Point(
						origin.X,
						origin.Y -
							lineHeight * (1d - progress) * directionMultiplier),
					newTextOpacity,
					foregroundProgress,
					transitionForegroundOpacity);
			}
		}
	}

	/// <summary>
	/// EndpointSlice mode: each slot clips a piece of the fully laid-out endpoint text and shifts
	/// it so the slot's source range lands at the slot's current x. Inserted slots draw no old
	/// slice and removed slots no new slice. Unchanged slots crossfade old and new by
	/// opacityProgress with no movement or transition tint.
	/// </summary>
	private void DrawTextTransition(
		CanvasDrawContext drawingContext,
		TextTransitionLayout textTransition,
		AnimatedTextPresenterTransitionMode mode,
		double modeProgress,
		double progress,
		double opacityProgress,
		double foregroundProgress,
		double transitionForegroundOpacity)
	{
		TextTransitionEndpointLayout oldEndpoint = textTransition.OldEndpoint;
		TextTransitionEndpointLayout newEndpoint = textTransition.NewEndpoint;
		double maximumHeight = Math.Max(
			drawingContext.Bounds.Height,
			Math.Max(oldEndpoint.DesiredSize.Height, newEndpoint.DesiredSize.Height));
		foreach (TextTransitionLayoutSlot slot in textTransition.Slots)
		{
			double slotX = GetTransitionSlotX(slot, 0d, progress);
			double slotWidth = GetTransitionSlotWidth(slot, progress);
			// The source origins place each endpoint so that its OldX or NewX lines up with slotX.
			double oldSourceX = GetTextTransitionEndpointSliceOriginX(slot, false, progress);
			double newSourceX = GetTextTransitionEndpointSliceOriginX(slot, true, progress);
			if (slot.IsChanged)
			{
				double drawDirection = GetTextTransitionSlotDirection(slot, TransitionDirection) ==
					AnimatedTextPresenterTransitionDirection.Down
					? 1d
					: -1d;
				(double oldTextOpacity, double newTextOpacity) =
					GetTransitionSlotOpacity(slot, mode, opacityProgress);
				// The same slide geometry as the whole-line drawer, but it uses maximumHeight and
				// the slot's own direction.
				double oldMovementOffset = mode == AnimatedTextPresenterTransitionMode.Fade
					? 0d
					: maximumHeight * modeProgress * drawDirection;
				double newMovementOffset = mode == AnimatedTextPresenterTransitionMode.Fade
					? 0d
					: -maximumHeight * (1d - modeProgress) * drawDirection;
				if (!slot.IsInserted)
				{
					DrawTextTransitionEndpointSlice(
						drawingContext,
						oldEndpoint,
						oldSourceX,
						slot.OldWidth,
						slotX,
						slotWidth,
						oldMovementOffset,
						oldTextOpacity,
						foregroundProgress,
						transitionForegroundOpacity,
						maximumHeight);
				}

				if (!slot.IsRemoved)
				{
					DrawTextTransitionEndpointSlice(
						drawingContext,
						newEndpoint,
						newSourceX,
						slot.NewWidth,
						slotX,
						slotWidth,
						newMovementOffset,
						newTextOpacity,
						foregroundProgress,
						transitionForegroundOpacity,
						maximumHeight);
				}
			}
			else
			{
				DrawTextTransitionEndpointSlice(
					drawingContext,
					oldEndpoint,
					oldSourceX,
					slot.OldWidth,
					slotX,
					slotWidth,
					0d,
					1d - opacityProgress,
					foregroundProgress,
					0d,
					maximumHeight);
				DrawTextTransitionEndpointSlice(
					drawingContext,
					newEndpoint,
					newSourceX,
					slot.NewWidth,
					slotX,
					slotWidth,
					0d,
					opacityProgress,
					foregroundProgress,
					0d,
					maximumHeight);
			}
		}
	}

	/// <summary>
	/// The same fade and slide geometry as the endpoint overload, applied to FormattedText resource
	/// sets, with line height measured from those resources.
	/// </summary>
	private void DrawTextTransitionForegroundResources(
		CanvasDrawContext drawingContext,
		TextTransitionForegroundResources<FormattedText> oldTextResources,
		TextTransitionForegroundResources<FormattedText> newTextResources,
		Point origin,
		AnimatedTextPresenterTransitionMode mode,
		AnimatedTextPresenterTransitionDirection direction,
		double progress,
		double foregroundProgress,
		double transitionForegroundOpacity,
		double width,
		double oldTextOpacity = 1d,
		double newTextOpacity = 1d)
	{
		if (width <= 0)
			return;

		// Measurement falls back to the new foreground resource when the old one is null.
		FormattedText oldMeasurement = oldTextResources.OldForegroundResource ??
			oldTextResources.NewForegroundResource!;
		FormattedText newMeasurement = newTextResources.OldForegroundResource ??
			newTextResources.NewForegroundResource!;
		double lineHeight = Math.Max(
			drawingContext.Bounds.Height,
			Math.Max(GetTextTransitionResourceSize(oldMeasurement).Height, GetTextTransitionResourceSize(newMeasurement).Height));
		var clipBounds = new Rect(origin, new Size(width, lineHeight));

		using (drawingContext.PushClip(CreateRectangleClip(clipBounds)))
		{
			if (mode == AnimatedTextPresenterTransitionMode.Fade)
			{
				DrawTextTransitionForegroundResourcesInClip(
					drawingContext,
					oldTextResources,
					origin,
					oldTextOpacity,
					foregroundProgress,
					transitionForegroundOpacity);
				DrawTextTransitionForegroundResourcesInClip(
					drawingContext,
					newTextResources,
					origin,
					newTextOpacity,
					foregroundProgress,
					transitionForegroundOpacity);
			}
			else
			{
				double directionMultiplier = direction == AnimatedTextPresenterTransitionDirection.Down
					? 1d
					: -1d;
				DrawTextTransitionForegroundResourcesInClip(
					drawingContext,
					oldTextResources,
					new Point(
						origin.X,
						origin.Y +
							lineHeight * progress * directionMultiplier),
					oldTextOpacity,
					foregroundProgress,
					transitionForegroundOpacity);
				DrawTextTransitionForegroundResourcesInClip(
					drawingContext,
					newTextResources,
					new Point(
						origin.X,
						origin.Y -
							lineHeight * (1d - progress) * directionMultiplier),
					newTextOpacity,
					foregroundProgress,
					transitionForegroundOpacity);
			}
		}
	}

	/// <summary>
	/// The clip width is min(sourceWidth, width), so a slice never shows past its own fragment or
	/// the interpolated slot. Empty or fully transparent slices are skipped.
	/// </summary>
	private void DrawTextTransitionEndpointSlice(
		CanvasDrawContext drawingContext,
		TextTransitionEndpointLayout endpoint,
		double sourceX,
		double sourceWidth,
		double x,
		double width,
		double y,
		double opacity,
		double foregroundProgress,
		double transitionForegroundOpacity,
		double lineHeight)
	{
		double visibleWidth = Math.Min(sourceWidth, width);
		if (visibleWidth <= 0 || opacity <= 0)
			return;

		var clipBounds = new Rect(x, 0, visibleWidth, lineHeight);
		using (drawingContext.PushClip(CreateRectangleClip(clipBounds)))
		{
			DrawTextTransitionEndpoint(
				drawingContext,
				endpoint,
				new Point(sourceX, y),
				opacity,
				foregroundProgress,
				transitionForegroundOpacity);
		}
	}

	/// <summary>
	/// The control's Culture when set, otherwise the current thread culture.
	/// </summary>
	private CultureInfo ResolveTextTransitionCulture() => Culture ?? CultureInfo.CurrentCulture;

	/// <summary>
	/// Returns the x at which to draw the whole endpoint so that its slice starts at the slot's
	/// current x. Example: slot at 12 and source NewX 20 give -8.
	/// </summary>
	internal static double GetTextTransitionEndpointSliceOriginX(
		TextTransitionLayoutSlot slot,
		bool useNewEndpoint,
		double progress)
	{
		double currentX = GetTransitionSlotX(slot, 0, progress);
		double sourceX = useNewEndpoint ? slot.NewX : slot.OldX;
		return currentX - sourceX;
	}

	/// <summary>
	/// Resolves the foreground brush a text fragment uses while advancing its transition progress.
	/// </summary>
	internal static IBrush? GetTextTransitionForeground(
		in TextTransitionPart part,
		bool isNumericGroupChanged,
		IBrush? transitionForeground,
		IBrush? numericDecreaseTransitionForeground,
		IBrush? numericIncreaseTransitionForeground)
	{
		// Parts in a numeric group get no tint when the group is unchanged. Currency, percent and
		// whitespace parts are tinted only if they changed themselves. Other parts use the
		// decrease or increase brush for their trend, falling back to the general brush.
		if (part.NumericGroupId.HasValue)
		{
			if (!isNumericGroupChanged)
				return null;

			return part.NumericPartKind is
				AnimatedTextPresenter.NumericTransitionModel.NumericTextTokenPartKind.CurrencySymbol or
				AnimatedTextPresenter.NumericTransitionModel.NumericTextTokenPartKind.PercentSymbol or
				AnimatedTextPresenter.NumericTransitionModel.NumericTextTokenPartKind.Whitespace
				? part.IsChanged ? transitionForeground : null
				: part.NumericValueTrend switch
				{
					AnimatedTextPresenter.NumericTransitionModel.NumericTextValueTrend.Decreasing =>
						numericDecreaseTransitionForeground ?? transitionForeground,
					AnimatedTextPresenter.NumericTransitionModel.NumericTextValueTrend.Increasing =>
						numericIncreaseTransitionForeground ?? transitionForeground,
					_ => transitionForeground,
				};
		}

		// Parts outside numeric groups are tinted only when they changed.
		return part.IsChanged ? transitionForeground : null;
	}

	/// <summary>
	/// Splits the clamped content opacity between old and new by progress: 0.8 and 0.25 give 0.6
	/// and 0.2.
	/// </summary>
	internal static TextTransitionOpacity GetTextTransitionForegroundOpacities(
		double contentOpacity,
		double foregroundProgress)
	{
		contentOpacity = contentOpacity.ClampToPercentage();
		foregroundProgress = foregroundProgress.ClampToPercentage();
		return new TextTransitionOpacity(
			contentOpacity * (1d - foregroundProgress),
			contentOpacity * foregroundProgress);
	}

	/// <summary>
	/// A slot without its own numeric direction resolves against Up.
	/// </summary>
	internal static AnimatedTextPresenterTransitionDirection GetTextTransitionSlotDirection(
		TextTransitionLayoutSlot slot,
		AnimatedTextPresenterTransitionDirection direction)
	{
		return AnimatedTextPresenter.NumericTransitionModel.ResolveTransitionDirection(
			direction,
			slot.NumericTransitionDirection ?? AnimatedTextPresenterTransitionDirection.Up);
	}

	/// <summary>
	/// Estimates the stable side of a numeric slice that has no fragment on its own endpoint.
	/// </summary>
	internal static double GetTextTransitionSlotMissingEndpointX(
		TextTransitionLayoutSlot slot,
		TextTransitionLayoutSlot[] slots,
		bool isOldEndpointMissing)
	{
		// Looks for slots in the same numeric group that have width on both endpoints and picks
		// the one with the smallest gap on the present endpoint. It returns that slot's start edge
		// on the missing endpoint if the source lies before it, its end edge if the source lies
		// after, or the nearer edge on overlap. Example: old missing, source new range 30 to 40,
		// candidate new 40 to 50 and old 20 to 30 give gap 0 and result 20.
		int? groupId = slot.NumericGroupId;
		// Slots outside a numeric group, or with no candidate found, keep their own coordinate on
		// the missing endpoint.
		double fallbackX = isOldEndpointMissing ? slot.OldX : slot.NewX;
		if (!groupId.HasValue)
			return fallbackX;

		double sourceStartX = isOldEndpointMissing ? slot.NewX : slot.OldX;
		double sourceWidth = isOldEndpointMissing ? slot.NewWidth : slot.OldWidth;
		double sourceEndX = sourceStartX + sourceWidth;
		double bestFirstDistance = double.PositiveInfinity;
		double bestStableX = fallbackX;
		foreach (TextTransitionLayoutSlot candidate in slots)
		{
			if (candidate.NumericGroupId != groupId || candidate.OldWidth <= 0 || candidate.NewWidth <= 0)
				continue;

			double stableX = isOldEndpointMissing ? candidate.NewX : candidate.OldX;
			double stableWidth = isOldEndpointMissing ? candidate.NewWidth : candidate.OldWidth;
			double stableEndX = stableX + stableWidth;
			double firstDistance;
			bool placeAtStart;
			if (sourceEndX <= stableX)
			{
				firstDistance = stableX - sourceEndX;
				placeAtStart = true;
			}
			else if (sourceStartX >= stableEndX)
			{
				firstDistance = sourceStartX - stableEndX;
				placeAtStart = false;
			}
			else
			{
				double startOverlapDistance = Math.Abs(sourceStartX - stableX);
				double endOverlapDistance = Math.Abs(sourceEndX - stableEndX);
				firstDistance = 0d;
				placeAtStart = startOverlapDistance <= endOverlapDistance;
			}

			// A strict comparison, so on equal gaps the earliest candidate wins.
			if (firstDistance >= bestFirstDistance)
				continue;

			double stableStartX = isOldEndpointMissing ? candidate.OldX : candidate.NewX;
			double stableEndpointWidth = isOldEndpointMissing ? candidate.OldWidth : candidate.NewWidth;
			bestFirstDistance = firstDistance;
			bestStableX = placeAtStart ? stableStartX : stableStartX + stableEndpointWidth;
		}

		return bestStableX;
	}

	/// <summary>
	/// Same split as the foreground opacities: 1 and 0.25 give 0.75 for the default foreground and
	/// 0.25 for the transition foreground.
	/// </summary>
	internal static TextTransitionOpacity GetTextTransitionTemporaryForegroundOpacities(
		double contentOpacity,
		double transitionForegroundOpacity)
	{
		contentOpacity = contentOpacity.ClampToPercentage();
		transitionForegroundOpacity = transitionForegroundOpacity.ClampToPercentage();
		return new TextTransitionOpacity(
			contentOpacity * (1d - transitionForegroundOpacity),
			contentOpacity * transitionForegroundOpacity);
	}

	/// <summary>
	/// Linear interpolation with clamped progress: 40x20 to 60x24 at 0.5 gives 50x22.
	/// </summary>
	internal static Size GetTransitionDesiredSize(Size oldSize, Size newSize, double progress)
	{
		progress = progress.ClampToPercentage();
		return new Size(
			oldSize.Width + (newSize.Width - oldSize.Width) * progress,
			oldSize.Height + (newSize.Height - oldSize.Height) * progress);
	}

	/// <summary>
	/// Falls back to the shared default easing when TransitionEasing is unset.
	/// </summary>
	private Easing ResolveTransitionEasing() => TransitionEasing ?? textTransitionDefaultEasing;

	/// <summary>
	/// The foreground blend follows the same eased curve as the layout.
	/// </summary>
	internal static double GetForegroundTransitionProgress(double progress)
		=> GetLayoutProgress(progress);

	internal static double GetLayoutProgress(double progress)
	{
		progress = progress.ClampToPercentage();
		return textTransitionDefaultEasing.Ease(progress).ClampToPercentage();
	}

	/// <summary>
	/// Doubling makes the opacity curve finish in the first half: raw 0.3 eases from 0.6, and any
	/// raw value of 0.5 or more is eased from 1.
	/// </summary>
	internal static double GetOpacityProgress(double progress)
	{
		progress = (progress * 2d).ClampToPercentage();
		return textTransitionOldTextEasing.Ease(progress).ClampToPercentage();
	}

	/// <summary>
	/// Gets the opacity of the temporary transition foreground, which rises linearly until 40% progress and then falls linearly.
	/// </summary>
	internal static double GetTransitionForegroundOpacity(double progress)
	{
		// Examples: 0.2 gives 0.5, 0.4 gives 1, 0.7 gives 0.5 and 1 gives 0.
		progress = progress.ClampToPercentage();
		return progress <= 0.4
			? progress / 0.4
			: (1d - progress) / 0.6;
	}
}
