/*
 * Holds the per-part data that an animated text change is built from and drawn with. A part pairs
 * an old and a new text with their start indices, and optionally numeric-digit details. A layout
 * slot carries a part's resources, widths and x positions, and is re-positioned only by copying. A
 * solid-colour state blends one brush from the old foreground to the new as progress advances. An
 * endpoint layout keeps one side's text, culture, brushes and formatted text; its text layouts are
 * set once and disposed so that a layout shared between roles is released once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using QuaneniaSoftware.UI.Avalonia.Controls.Rendering;
using QuaneniaSoftware.UI.Avalonia.Controls.Utility;
using Avalonia;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.Media.TextFormatting;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Renders text within an animated effect as the text changes.
/// </summary>
public partial class AnimatedTextPresenter : CanvasControl {
	internal readonly partial struct TextTransitionLayoutSlot {
		/// <summary>
		/// Copies every field of the given slot except the two x positions, which come from the
		/// arguments. A field added to the struct must also be copied here, or WithPositions will
		/// reset it to its default.
		/// </summary>
		private TextTransitionLayoutSlot(TextTransitionLayoutSlot slot, double oldX, double newX) {
			this.isChanged = slot.IsChanged;
			this.isInserted = slot.IsInserted;
			this.isRemoved = slot.IsRemoved;
			this.newNumericDigitTexts = slot.NewNumericDigitTexts;
			this.newTextStartIndex = slot.NewTextStartIndex;
			this.newTextResources = slot.NewTextResources;
			this.newWidth = slot.NewWidth;
			this.newX = newX;
			this.numericDigitPath = slot.NumericDigitPath;
			this.numericGroupId = slot.NumericGroupId;
			this.numericTransitionDirection = slot.NumericTransitionDirection;
			this.numericValueTrend = slot.NumericValueTrend;
			this.oldNumericDigitTexts = slot.OldNumericDigitTexts;
			this.oldTextStartIndex = slot.OldTextStartIndex;
			this.oldTextResources = slot.OldTextResources;
			this.oldWidth = slot.OldWidth;
			this.oldX = oldX;
			this.transitionForeground = slot.TransitionForeground;
			this.transitionNumericDigitTexts = slot.TransitionNumericDigitTexts;
		}

		public bool IsChanged => this.isChanged;
		public bool IsInserted => this.isInserted;
		public bool IsRemoved => this.isRemoved;
		public FormattedText[]? NewNumericDigitTexts => this.newNumericDigitTexts;
		public int NewTextStartIndex => this.newTextStartIndex;
		public TextTransitionForegroundResources<FormattedText> NewTextResources => this.newTextResources;
		public double NewWidth => this.newWidth;
		public double NewX => this.newX;
		public NumericTransitionModel.NumericTextDigitPath? NumericDigitPath => this.numericDigitPath;
		public int? NumericGroupId => this.numericGroupId;
		public AnimatedTextPresenterTransitionDirection? NumericTransitionDirection => this.numericTransitionDirection;
		public NumericTransitionModel.NumericTextValueTrend? NumericValueTrend => this.numericValueTrend;
		public FormattedText[]? OldNumericDigitTexts => this.oldNumericDigitTexts;
		public int OldTextStartIndex => this.oldTextStartIndex;
		public TextTransitionForegroundResources<FormattedText> OldTextResources => this.oldTextResources;
		public double OldWidth => this.oldWidth;
		public double OldX => this.oldX;
		public IBrush? TransitionForeground => this.transitionForeground;
		public FormattedText[]? TransitionNumericDigitTexts => this.transitionNumericDigitTexts;

		/// <summary>
		/// The struct is readonly, so moving a slot means building a copy through the private
		/// constructor rather than setting positions in place.
		/// </summary>
		public TextTransitionLayoutSlot WithPositions(double oldX, double newX) => new TextTransitionLayoutSlot(this, oldX, newX);
	}

	internal readonly struct TextTransitionPart {
			/// <summary>
			/// Builds a non-numeric part. Negative start indices throw. The numeric fields stay
			/// null except the direction, which is worked out from the two texts with a null text
			/// read as empty.
			/// </summary>
			public TextTransitionPart(string? oldText, string? newText, int oldTextStartIndex, int newTextStartIndex) {
				if (oldTextStartIndex < 0)
					throw new ArgumentOutOfRangeException(nameof(oldTextStartIndex));
				if (newTextStartIndex < 0)
					throw new ArgumentOutOfRangeException(nameof(newTextStartIndex));

				this.NewText = newText!;
				this.NewTextStartIndex = newTextStartIndex;
				this.NumericDigitGlyphs = default;
				this.NumericDigitPath = default;
				this.NumericDigitPlace = default;
				this.NumericGroupId = default;
				this.NumericPartKind = default;
				this.NumericTransitionDirection = GetNumericDigitTransitionDirection(oldText ?? string.Empty, newText ?? string.Empty);
				this.NumericValueTrend = default;
				this.OldText = oldText!;
				this.OldTextStartIndex = oldTextStartIndex;
			}

			/// <summary>
			/// Builds one part of a numeric token pair. When one side of the part pair is missing,
			/// that side's text becomes empty and its start index falls back to the whole token's
			/// start. For example, a removed digit gives NewText "" and NewTextStartIndex equal to
			/// NewToken.StartIndex.
			/// </summary>
			public TextTransitionPart(int numericGroupId, NumericTransitionModel.NumericTextTokenPair numericTokenPair, NumericTransitionModel.NumericTextTokenPartPair numericTokenPartPair) {
				var oldPart = numericTokenPartPair.OldPart;
				var newPart = numericTokenPartPair.NewPart;
				this.NewText = newPart?.Text ?? string.Empty;
				this.NewTextStartIndex = newPart?.StartIndex ?? numericTokenPair.NewToken.StartIndex;
				// Only parts with a digit path carry the token's digit glyphs; other numeric parts
				// get null.
				this.NumericDigitGlyphs = numericTokenPartPair.DigitPath.HasValue
					? numericTokenPair.DigitGlyphs
					: null;
				this.NumericDigitPath = numericTokenPartPair.DigitPath;
				this.NumericDigitPlace = numericTokenPartPair.DigitPlace;
				this.NumericGroupId = numericGroupId;
				this.NumericPartKind = numericTokenPartPair.Kind;
				// The direction is resolved from the token pair with Auto as the requested
				// direction.
				this.NumericTransitionDirection = numericTokenPair.GetTransitionDirection(AnimatedTextPresenterTransitionDirection.Auto);
				this.NumericValueTrend = numericTokenPair.ValueTrend;
				this.OldText = oldPart?.Text ?? string.Empty;
				this.OldTextStartIndex = oldPart?.StartIndex ?? numericTokenPair.OldToken.StartIndex;
			}

		/// <summary>
		/// The comparison is ordinal, so texts that differ in any code unit count as changed even
		/// if a culture would treat them as equal.
		/// </summary>
		public bool IsChanged => !StringComparer.Ordinal.Equals(this.OldText, this.NewText);

		public bool IsInserted {
			// An empty old text and a non-empty new one count as inserted, so "" to "5" is an
			// insert. When both texts are empty the part is neither inserted nor removed, and it
			// is also unchanged.
			get => (this.OldText.Length == 0) && (this.NewText.Length > 0);
		}

		public bool IsRemoved {
			get => (this.OldText.Length > 0) && (this.NewText.Length == 0);
		}

		public string NewText { get; }

		public int NewTextStartIndex { get; }

		public IReadOnlyList<string>? NumericDigitGlyphs { get; }

		public NumericTransitionModel.NumericTextDigitPath? NumericDigitPath { get; }

		public int? NumericDigitPlace { get; }

		public int? NumericGroupId { get; }

		public NumericTransitionModel.NumericTextTokenPartKind? NumericPartKind { get; }

		public AnimatedTextPresenterTransitionDirection? NumericTransitionDirection { get; }

		public NumericTransitionModel.NumericTextValueTrend? NumericValueTrend { get; }

		public string OldText { get; }

		public int OldTextStartIndex { get; }
	}

	/// <summary>
	/// Blends one brush from the old solid colour and opacity to the new ones, so a single brush
	/// can be drawn through a whole transition.
	/// </summary>
	internal sealed class TextTransitionSolidForegroundState {
		private readonly SolidColorBrush brush;
		private readonly Color endColor;
		private readonly double endOpacity;
		private readonly Color startColor;
		private readonly double startOpacity;

		private TextTransitionSolidForegroundState(ISolidColorBrush oldForeground, ISolidColorBrush newForeground) {
			this.endColor = newForeground.Color;
			this.endOpacity = newForeground.Opacity;
			this.startColor = oldForeground.Color;
			this.startOpacity = oldForeground.Opacity;
			// The brush starts at the old colour and opacity, so a draw made before the first
			// Update shows the old foreground.
			this.brush = new SolidColorBrush(this.startColor, 1) { Opacity = this.startOpacity };
		}

		/// <summary>
		/// Interpolates linearly and rounds. For example, start 0, end 255 and progress 0.5 give
		/// 127.5, which rounds to 128. Because progress is clamped, the result lies between start
		/// and end and fits in a byte.
		/// </summary>
		private static byte GetComponent(byte start, byte end, double progress) => (byte)Math.Round(start + ((end - start) * progress));

		public SolidColorBrush Brush => this.brush;

		/// <summary>
		/// Moves the blend brush from the old colour and opacity to the new ones.
		/// </summary>
		public void Update(double progress) {
			// The clamp holds progress outside 0–1 at the end colour, so no colour component goes
			// past its end value.
			progress = Math.Clamp(progress, 0d, 1d);
			this.brush.Color = Color.FromArgb(
				GetComponent(this.startColor.A, this.endColor.A, progress),
				GetComponent(this.startColor.R, this.endColor.R, progress),
				GetComponent(this.startColor.G, this.endColor.G, progress),
				GetComponent(this.startColor.B, this.endColor.B, progress));
			// Opacity is interpolated linearly without rounding. For example, going from 1 to 0.5
			// gives 0.875 at progress 0.25.
			this.brush.Opacity = this.startOpacity + ((this.endOpacity - this.startOpacity) * progress);
		}

		/// <summary>
		/// Returns null when both arguments are the same instance or either is not a solid-colour
		/// brush, so callers must handle a missing state. Two different instances with equal
		/// colours still get a state.
		/// </summary>
		public static TextTransitionSolidForegroundState? TryCreate(IBrush? oldForeground, IBrush? newForeground) {
			if (ReferenceEquals(oldForeground, newForeground))
				return null;

			if (oldForeground is not ISolidColorBrush oldSolidBrush || newForeground is not ISolidColorBrush newSolidBrush)
				return null;

			return new TextTransitionSolidForegroundState(oldSolidBrush, newSolidBrush);
		}
	}

	/// <summary>
	/// Describes one endpoint of a transition: its text, formatting inputs and formatted text, plus
	/// text layouts that are given later.
	/// </summary>
	internal sealed class TextTransitionEndpointLayout : IDisposable {
		private readonly CultureInfo culture;
		private readonly Size desiredSize;
		private readonly FlowDirection flowDirection;
		private readonly IBrush foreground;
		private readonly TextTransitionForegroundResources<FormattedText> formattedTextResources;
		private readonly string text;
		private readonly IBrush? transitionForeground;
		private bool isInitialized;
		private TextTransitionForegroundResources<TextLayout> textLayoutResources;

		public TextTransitionEndpointLayout(string text, CultureInfo culture, FlowDirection flowDirection, IBrush foreground, TextTransitionForegroundResources<FormattedText> formattedTextResources, Size desiredSize, IBrush? transitionForeground = null) {
			this.culture = culture;
			this.desiredSize = desiredSize;
			this.flowDirection = flowDirection;
			this.foreground = foreground;
			this.formattedTextResources = formattedTextResources;
			this.text = text;
			this.transitionForeground = transitionForeground;
		}

		/// <summary>
		/// The range is checked against Text. startIndex may equal the text length only with a
		/// count of zero, and that case returns null. The geometry comes from the old-foreground
		/// formatted text and is placed at the origin.
		/// </summary>
		public Geometry? BuildHighlightGeometry(int startIndex, int count) {
			ArgumentOutOfRangeException.ThrowIfNegative(startIndex);
			ArgumentOutOfRangeException.ThrowIfGreaterThan(startIndex, this.Text.Length);
			ArgumentOutOfRangeException.ThrowIfNegative(count);
			ArgumentOutOfRangeException.ThrowIfGreaterThan(count, this.Text.Length - startIndex);

			var formattedText = this.FormattedTextResources.OldForegroundResource;
			if (formattedText is null || count <= 0)
				return null;

			return formattedText.BuildHighlightGeometry(new Point(), startIndex, count);
		}

		public CultureInfo Culture => this.culture;

		public Size DesiredSize => this.desiredSize;

		/// <summary>
		/// The field is reset before anything is disposed, so a second Dispose finds only empty
		/// resources.
		/// </summary>
		public void Dispose() {
			var resources = this.textLayoutResources;
			this.textLayoutResources = default;

			resources.OldForegroundResource?.Dispose();

			// When the new foreground shares the old layout, that layout was already disposed
			// above and is skipped here.
			if (!resources.UsesSharedResource)
				resources.NewForegroundResource?.Dispose();

			// The transition layout is disposed only when it is a separate object from both the
			// old and the new layouts, so no layout is disposed twice.
			if (!ReferenceEquals(resources.TransitionForegroundResource, resources.OldForegroundResource)
				&& !ReferenceEquals(resources.TransitionForegroundResource, resources.NewForegroundResource))
				resources.TransitionForegroundResource?.Dispose();
}

		public FlowDirection FlowDirection => this.flowDirection;

		public IBrush Foreground => this.foreground;

		public TextTransitionForegroundResources<FormattedText> FormattedTextResources => this.formattedTextResources;

		/// <summary>
		/// May be called only once, and a second call throws. Dispose does not clear the flag, so a
		/// disposed endpoint cannot be initialized again.
		/// </summary>
		public void InitializeTextLayoutResources(TextTransitionForegroundResources<TextLayout> textLayoutResources) {
			if (this.isInitialized)
				throw new InvalidOperationException("The endpoint text layout has already been initialized.");

			this.isInitialized = true;
			this.textLayoutResources = textLayoutResources;
		}

		public string Text => this.text;

		public TextTransitionForegroundResources<TextLayout> TextLayoutResources => this.textLayoutResources;

		public IBrush? TransitionForeground => this.transitionForeground;
	}

	/// <summary>
	/// Collects the texts of the parts being built and the pieces of the part in progress.
	/// </summary>
	private readonly struct TextTransitionPartBuffer {
		/// <summary>
		/// The explicit constructor makes the property initializers run, so new
		/// TextTransitionPartBuffer() has both lists. A default instance of the struct still has
		/// null lists.
		/// </summary>
		public TextTransitionPartBuffer() {
		}

		public List<string> Parts { get; } = [];

		public List<string> PendingTexts { get; } = [];
	}

	/// <summary>
	/// Fragment is 0, EndpointSlice is 1 and WholeLine is 2. Transition and EndpointDrawing share
	/// the values of Fragment and EndpointSlice, so a switch cannot list an alias and its partner
	/// as separate cases, and formatting a value may print either name.
	/// </summary>
	internal enum TextTransitionLayoutMode {
		Fragment,
		EndpointSlice,
		WholeLine,
		// The names the other half of the merged code uses for the same two modes.
		Transition = Fragment,
		EndpointDrawing = EndpointSlice,
	}
}
