using QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

/// <summary>
/// Represents the base class for linear barcode symbologies.
/// </summary>
public abstract class LinearBarcodeSymbologyBase : BarcodeSymbologyBase {

	// Define private members
	private double barHeight = 35d;
	private double minHeightToWidthRatio = 0.15;
	private Thickness quietZoneThickness = new Thickness(10d, 0d, 10d, 0d);
	private LinearBarcodeValueAlignment valueAlignment = LinearBarcodeValueAlignment.Center;

	/// <summary>
	/// Initializes a new instance of the <see cref="LinearBarcodeSymbologyBase"/> class.
	/// </summary>
	protected LinearBarcodeSymbologyBase() {
	}

	/// <summary>
	/// Adds the specified instructions to an instruction set.
	/// </summary>
	/// <param name="instructionSet">The instruction set to update.</param>
	/// <param name="instructions">The instructions to add.</param>
	private protected static void AddInstructions(IList<LinearBarcodeSymbologyInstruction> instructionSet, params LinearBarcodeSymbologyInstruction[] instructions)
		=> instructionSet.AddRange(instructions);

	/// <summary>
	/// Creates the <see cref="BarcodeRenderData"/> for the current symbology using the specified data to encode.
	/// </summary>
	/// <param name="request">The encoding request.</param>
	/// <param name="validationResult">The validation result.</param>
	/// <param name="instructionSet">The instruction set to apply to the data.</param>
	/// <param name="displayValue">The display value.</param>
	/// <param name="supplementValue">An optional supplement value.</param>
	private protected BarcodeRenderData CreateRenderDataCore(
		BarcodeEncodingRequest request,
		BarcodeValidationResult validationResult,
		IList<LinearBarcodeSymbologyInstruction> instructionSet,
		string displayValue,
		string? supplementValue = null) {
		// Iterate through the instruction set to build the set of modules
		var margin = GetMargin();
		var x = margin.Left;
		var y = margin.Top;
		var modules = new List<BarcodeModule>();
		var decorations = new List<BarcodeTextDecoration>();
		// Every instruction is summed, but only bar and space kinds have a width. Markers such as
		// GuardStart count as zero.
		var totalBarWidth = instructionSet.Sum(i => this.GetModulesWidth(i));
		var totalBarHeight = this.GetTotalBarHeight(totalBarWidth);
		var hasValue = !string.IsNullOrEmpty(displayValue) && ValueAlignment != LinearBarcodeValueAlignment.None;
		// The EAN/UPC layout is used only when the display value splits into one of the accepted
		// part patterns and the instruction set holds a GuardStart. Otherwise bars keep full
		// height, and CreateDecorationsForEanUpc falls back to the general layout, so both places
		// must run the same check.
		var isUpc = (ValueAlignment == LinearBarcodeValueAlignment.EanUpc && LinearBarcodeSymbologyBase.CheckIfValidUpc(instructionSet, displayValue, out var upcEanParts, out var upcHasSupplement, out var upcHasSupplementParts));
		// This size covers bars and quiet zone only. It is enlarged later if value text is shown.
		var size = new Size(margin.Left + totalBarWidth + margin.Right, margin.Top + totalBarHeight + margin.Bottom);

		var isEncodedCharacter = false;
		var isSupplement = false;
		foreach (var instruction in instructionSet) {
			switch (instruction) {
				case LinearBarcodeSymbologyInstruction.Bar1:
				case LinearBarcodeSymbologyInstruction.Bar2:
				case LinearBarcodeSymbologyInstruction.Bar3:
				case LinearBarcodeSymbologyInstruction.Bar4:
					// Update size
					var moduleWidth = this.GetModulesWidth(instruction);
					// Supplement bars lose one value-font height when text is shown, leaving room
					// above them for the supplement text. Encoded-character bars lose 5 in the
					// EAN/UPC layout, so guard bars, which sit outside character markers, end 5
					// below them. Example: bar height 35 and font size 12 give supplement bars of
					// 23, character bars of 30 and guard bars of 35.
					var z = (isSupplement ? (hasValue ? -request.ValueFontSize : 0d) : (isEncodedCharacter && isUpc ? -5d : 0d));
					// Supplement bars are moved down by the height they lost, so every bar shares
					// the same bottom edge.
					var moduleY = y + (isSupplement ? -z : 0);
					// A font size larger than the bar height would make the height negative, so it
					// is clamped at zero.
					var moduleHeight = (totalBarHeight + z).ClampToNonnegative();

					// Create the module
					modules.Add(new BarcodeModule(
						new Rect(
							x,
							moduleY,
							moduleWidth,
							moduleHeight),
						BarcodeModuleKind.Data)
					);

					x += moduleWidth;
					break;

				case LinearBarcodeSymbologyInstruction.Space1:
				case LinearBarcodeSymbologyInstruction.Space2:
				case LinearBarcodeSymbologyInstruction.Space3:
				case LinearBarcodeSymbologyInstruction.Space4:
					x += this.GetModulesWidth(instruction);
					break;

				case LinearBarcodeSymbologyInstruction.SupplementStart:
					isSupplement = true;
					break;

				case LinearBarcodeSymbologyInstruction.SupplementEnd:
					isSupplement = false;
					break;

				case LinearBarcodeSymbologyInstruction.EncodedCharacterStart:
					isEncodedCharacter = true;
					break;

				case LinearBarcodeSymbologyInstruction.EncodedCharacterEnd:
					isEncodedCharacter = false;
					break;

				case LinearBarcodeSymbologyInstruction.DelimiterStart:
				case LinearBarcodeSymbologyInstruction.DelimiterEnd:
				case LinearBarcodeSymbologyInstruction.GuardStart:
				case LinearBarcodeSymbologyInstruction.GuardEnd:
				case LinearBarcodeSymbologyInstruction.ControlCharacterStart:
				case LinearBarcodeSymbologyInstruction.ControlCharacterEnd:
					// Nothing to draw
					break;

				// Every instruction kind must be handled here. A new kind throws until a case is
				// added for it.
				default:
					throw new InvalidOperationException($"Unsupported instruction {instruction}.");
			}
		}


		if (hasValue) {
			// Decorations are measured from the same left margin as the modules, so both must be
			// built before the shared offset below is applied.
			decorations.AddRange(CreateDecorations(request, instructionSet, totalBarWidth, totalBarHeight, displayValue, supplementValue));

			// Determine ranges of the modules and decorations
			var ranges = new List<Rect>() {new Rect(size)};
			// Text bounds are measured with at least the font size as their height (never below
			// 1), so the computed size keeps room for the glyphs even if the shaped height is
			// smaller.
			ranges.AddRange(decorations.Select(i => new Rect(i.Bounds.Left, i.Bounds.Top, i.Bounds.Width, Math.Max(1, i.FontSize))));
			var minLeft = ranges.Min(r => r.X);
			var minTop = ranges.Min(r => r.Y);
			var maxRight = ranges.Max(r => r.Right);
			var maxBottom = ranges.Max(r => r.Bottom);

			// Update the size to reflect the texts
			size = new Size(
				(maxRight - minLeft).Round(),
				(maxBottom - minTop).Round());

			// Adjust locations
			if (minLeft < 0 || minTop < 0) {
				// Supplement text is placed at y = 0 and the marker characters sit left of the
				// first bar, so text can reach past the top or left edge. Everything is shifted by
				// that overshoot so the smallest coordinate becomes zero. Overflow past the right
				// or bottom only grows the size.
				var leftOffset = (minLeft < 0) ? -minLeft : 0;
				var topOffset = (minTop < 0) ? -minTop : 0;

				// Update module positions
				for (var i = modules.Count -1; i >= 0; i--)
					modules[i] = modules[i].WithLocationOffset(leftOffset, topOffset);

				// Update text positions
				foreach (var decoration in decorations)
					decoration.Bounds = decoration.Bounds.WithX(decoration.Bounds.X + leftOffset).WithY(decoration.Bounds.Y + topOffset);
			}
		}

		// Create the render data
		return new BarcodeRenderData(request) {
			Decorations = decorations.Cast<BarcodeDecorationBase>().ToList(),
			Modules = modules,
			ModuleShapeKind = BarcodeShapeKind.Default,
			Size = size,
			ValidationResult = validationResult,
		};
	}

	/// <summary>
	/// Creates the <see cref="BarcodeRenderData"/> to represent a validation error while encoding.
	/// </summary>
	/// <param name="request">The encoding request.</param>
	/// <param name="validationResult">The validation result.</param>
	private protected BarcodeRenderData CreateRenderDataForValidationError(
		BarcodeEncodingRequest request,
		BarcodeValidationResult validationResult) {
		// Create the error module
		var barHeight = Math.Max(20, this.BarHeight);
		// Validation errors show one error block twice as wide as it is tall, at least 20 high. It
		// is placed by the quiet zone, not by GetMargin.
		var module = new BarcodeModule(
			new Rect(this.QuietZoneThickness.Left, this.QuietZoneThickness.Top, 2 * barHeight, barHeight),
			BarcodeModuleKind.Error);
		var renderData = new BarcodeRenderData(request) {
			ModuleShapeKind = BarcodeShapeKind.Default,
			Modules = new List<BarcodeModule>(1) { module },
			Size = new Size(
				this.QuietZoneThickness.Left + module.Bounds.Width + this.QuietZoneThickness.Right,
				this.QuietZoneThickness.Top + module.Bounds.Height + this.QuietZoneThickness.Bottom),
			ValidationResult = validationResult
		};

		return renderData;
	}

	/// <summary>
	/// Gets the total height of the bars within the barcode when encoding is performed.
	/// </summary>
	/// <param name="totalBarWidth">The total width of the bars.</param>
	private double GetTotalBarHeight(
		double totalBarWidth)
		=> Math.Max(this.BarHeight, totalBarWidth * this.MinHeightToWidthRatio);

	/// <summary>
	/// Gets the width of the modules represented by the specified instruction.
	/// </summary>
	/// <param name="instruction">The instruction.</param>
	private double GetModulesWidth(
		LinearBarcodeSymbologyInstruction instruction) {
		var instructionFactor = instruction switch {
			LinearBarcodeSymbologyInstruction.Bar1 or LinearBarcodeSymbologyInstruction.Space1 => 1,
			LinearBarcodeSymbologyInstruction.Bar2 or LinearBarcodeSymbologyInstruction.Space2 => 2,
			LinearBarcodeSymbologyInstruction.Bar3 or LinearBarcodeSymbologyInstruction.Space3 => 3,
			LinearBarcodeSymbologyInstruction.Bar4 or LinearBarcodeSymbologyInstruction.Space4 => 4,
			_ => 0,
		};

		return this.GetModulesWidth(instructionFactor);
	}

	/// <summary>
	/// Creates the collection of decorations based on current settings.
	/// </summary>
	/// <param name="request">The encoding request.</param>
	/// <param name="instructionSet">The instruction set.</param>
	/// <param name="totalBarWidth">The total width of the bars.</param>
	/// <param name="totalBarHeight">The total height of the bars.</param>
	/// <param name="displayValue">The display value.</param>
	/// <param name="supplementValue">The supplement value.</param>
	private IEnumerable<BarcodeTextDecoration> CreateDecorations(BarcodeEncodingRequest request, IList<LinearBarcodeSymbologyInstruction> instructionSet, double totalBarWidth, double totalBarHeight, string displayValue, string? supplementValue)
		=> ValueAlignment switch {
			LinearBarcodeValueAlignment.CharactersAlignedWithBars => this.CreateDecorationsForCharactersAlignedWithBars(request, instructionSet, totalBarHeight, displayValue, supplementValue),
			LinearBarcodeValueAlignment.EanUpc => this.CreateDecorationsForEanUpc(request, instructionSet, totalBarWidth, totalBarHeight, displayValue, supplementValue),
			_ => this.CreateDecorationsGeneral(request, totalBarWidth, totalBarHeight, displayValue, supplementValue),
		};

	/// <summary>
	/// Creates a collection of decorations when aligned with bars.
	/// </summary>
	/// <param name="request">The encoding request.</param>
	/// <param name="instructionSet">The instruction set.</param>
	/// <param name="totalBarHeight">The total height of the bars.</param>
	/// <param name="displayValue">The display value.</param>
	/// <param name="supplementValue">The supplement value.</param>
	private IEnumerable<BarcodeTextDecoration> CreateDecorationsForCharactersAlignedWithBars(BarcodeEncodingRequest request, IList<LinearBarcodeSymbologyInstruction> instructionSet, double totalBarHeight, string displayValue, string? supplementValue) {
		var margin = this.GetMargin();
		var fontFamily = BarcodeTextDecoration.ResolveFontFamily(request.ValueFontFamily);
		var fontSize = request.ValueFontSize;
		var foreground = request.ValueForeground;
		// Supplement characters follow the display characters with no separator, so they line up
		// with the encoded characters that come after the main value.
		displayValue += supplementValue;

		var currentIndex = 0;
		var lastIndex = displayValue.Length;
		double? currentCharacterStartingX = null;
		var valueY = margin.Top + totalBarHeight + margin.Bottom;

		var x = margin.Left;
		foreach (var instruction in instructionSet) {
			switch (instruction) {
				case LinearBarcodeSymbologyInstruction.EncodedCharacterStart:
					// Encoded characters beyond the text length are left without a label, because
					// no start is recorded for them.
					if (currentIndex < lastIndex)
						currentCharacterStartingX = x;
					break;

				case LinearBarcodeSymbologyInstruction.EncodedCharacterEnd:
					if (!currentCharacterStartingX.HasValue)
						break;

					// Create a decoration for the text
					var character = displayValue[currentIndex];
					var text = character.ToString();
					var shapedTextRun = BarcodeTextDecoration.CreateShapedTextRun(fontFamily, fontSize, text, foreground ?? request.Foreground);
					yield return new BarcodeTextDecoration() {
						Bounds = new Rect(
							currentCharacterStartingX.Value,
							valueY,
							x - currentCharacterStartingX.Value,
							shapedTextRun.Size.Height),
						Text = text,
						FontFamily = fontFamily,
						FontSize = fontSize,
						Brush = foreground,
					};

					// Reset for the next character
					currentCharacterStartingX = null;
					currentIndex++;
					break;

				default:
					// Increase the x position
					x += this.GetModulesWidth(instruction);
					break;
			}
		}
	}

	/// <summary>
	/// Creates a collection of decorations when aligned per the EAN/UPC standard.
	/// </summary>
	/// <param name="request">The encoding request.</param>
	/// <param name="instructionSet">The instruction set.</param>
	/// <param name="totalBarWidth">The total width of the bars.</param>
	/// <param name="totalBarHeight">The total height of the bars.</param>
	/// <param name="displayValue">The display value.</param>
	/// <param name="supplementValue">The supplement value.</param>
	private IEnumerable<BarcodeTextDecoration> CreateDecorationsForEanUpc(BarcodeEncodingRequest request, IList<LinearBarcodeSymbologyInstruction> instructionSet, double totalBarWidth, double totalBarHeight, string displayValue, string? supplementValue) {
		if (!LinearBarcodeSymbologyBase.CheckIfValidUpc(instructionSet, displayValue, out var parts, out var hasSupplement, out var hasSupplementParts)) {
			// Fallback to general
			foreach (var decoration in this.CreateDecorationsGeneral(request, totalBarWidth, totalBarHeight, displayValue, supplementValue))
				yield return decoration;

			yield break;
		}

		var margin = this.GetMargin();
		var barNudgeDistance = -5d;
		var x = margin.Left;
		// The text starts 5 units above the full bar bottom, matching the shortened character
		// bars, so it tucks under them between the guard bars.
		var valueY = margin.Top + totalBarHeight + barNudgeDistance + margin.Bottom;
		var fontFamily = BarcodeTextDecoration.ResolveFontFamily(request.ValueFontFamily);
		var fontSize = request.ValueFontSize;
		var foreground = request.ValueForeground;
		// Markers use three-quarters of the value font size, rounded. Example: 12 gives 9.
		var valueMarkerFontSize = (fontSize * 0.75).Round();
		var valueMarkerBaseline = BarcodeTextDecoration.CreateShapedTextRun(fontFamily, fontSize, "1", foreground ?? request.Foreground).Baseline;

		var currentIndex = 0;
		var groupCharacterCount = 0;
		double? startingX = null;
		double? supplementStartingX = null;
		foreach (var instruction in instructionSet) {
			switch (instruction) {
				case LinearBarcodeSymbologyInstruction.EncodedCharacterEnd:
					// The first EncodedCharacterEnd produces the leading character, drawn smaller
					// and right-aligned 2 units left of the first bar. It uses parts[0] and not its
					// own bar span.
					if (currentIndex == 0 && hasSupplement) {
						// UPC extension code 1
						var upcText2 = parts.First();
						var shapedTextRunUpc2 = BarcodeTextDecoration.CreateShapedTextRun(fontFamily, valueMarkerFontSize, upcText2, foreground ?? request.Foreground);
						yield return new BarcodeTextDecoration() {
							Bounds = new Rect(
								margin.Left - shapedTextRunUpc2.Size.Width - 2, // Move left 2 to not be touching the bar
								(valueY + valueMarkerBaseline - shapedTextRunUpc2.Baseline),
								shapedTextRunUpc2.Size.Width,
								shapedTextRunUpc2.Size.Height),
							Text = upcText2,
							FontFamily = fontFamily,
							FontSize = valueMarkerFontSize,
							Brush = foreground,
						};
						currentIndex++;
						startingX = null;
					} else if (startingX.HasValue && currentIndex < parts.Count - (hasSupplementParts ? 1 : 0) && ++groupCharacterCount == parts[currentIndex].Length) {
						// UPC build-up: one text part centered under all the characters of its group
						var totalPartWidth = x - startingX.Value;
						var text = parts[currentIndex++];
						var shapedTextRun = BarcodeTextDecoration.CreateShapedTextRun(fontFamily, fontSize, text, foreground ?? request.Foreground);
						yield return new BarcodeTextDecoration() {
							Bounds = new Rect(
								startingX.Value + (totalPartWidth - shapedTextRun.Size.Width) / 2d,
								valueY,
								shapedTextRun.Size.Width,
								shapedTextRun.Size.Height),
							Text = text,
							FontFamily = fontFamily,
							FontSize = fontSize,
							Brush = foreground,
						};

						// Reset for the next group
						groupCharacterCount = 0;
						startingX = null;
					}
					break;

				case LinearBarcodeSymbologyInstruction.GuardEnd:
					// The trailing character is drawn only once all other parts are used and the
					// pattern has a single-character last part. It goes 2 units to the right of
					// the guard that follows.
					if (!(currentIndex == parts.Count - 1 && hasSupplementParts))
						break;

					// UPC trailing character
					var upcText3 = parts.Last();
					var shapedTextRunUpc3 = BarcodeTextDecoration.CreateShapedTextRun(fontFamily, valueMarkerFontSize, upcText3, foreground ?? request.Foreground);
					yield return new BarcodeTextDecoration() {
						Bounds = new Rect(
							x + 2, // Move right 2 to not be touching the bar
							(valueY + valueMarkerBaseline - shapedTextRunUpc3.Baseline),
							shapedTextRunUpc3.Size.Width,
							shapedTextRunUpc3.Size.Height),
						Text = upcText3,
						FontFamily = fontFamily,
						FontSize = valueMarkerFontSize,
						Brush = foreground,
					};
					break;

				case LinearBarcodeSymbologyInstruction.SupplementStart:
					supplementStartingX = x;
					break;

				case LinearBarcodeSymbologyInstruction.SupplementEnd:
					// The supplement text needs both a recorded start and a non-empty supplement
					// value.
					if (!supplementStartingX.HasValue || String.IsNullOrEmpty(supplementValue))
						break;

					// UPC extension code 2
					var totalSupplementWidth = x - supplementStartingX.Value;
					var upcText = supplementValue;
					var shapedTextRunUpc = BarcodeTextDecoration.CreateShapedTextRun(fontFamily, fontSize, upcText, foreground ?? request.Foreground);
					yield return new BarcodeTextDecoration() {
						Bounds = new Rect(
							supplementStartingX.Value + (totalSupplementWidth - shapedTextRunUpc.Size.Width) / 2d,
							0,
							shapedTextRunUpc.Size.Width,
							shapedTextRunUpc.Size.Height),
						Text = upcText,
						FontFamily = fontFamily,
						FontSize = fontSize,
						Brush = foreground,
					};

					// Reset for the next time
					supplementStartingX = null;
					break;

				case LinearBarcodeSymbologyInstruction.EncodedCharacterStart:
					// Only the first start after a reset is kept, so nested or repeated starts do
					// not narrow the span.
					startingX ??= x;
					break;

				default:
					// Increase the x position
					x += this.GetModulesWidth(instruction);
					break;
			}
		}
	}

	/// <summary>
	/// Creates a collection of decorations for general purposes.
	/// </summary>
	/// <param name="request">The encoding request.</param>
	/// <param name="totalBarWidth">The total width of the bars.</param>
	/// <param name="totalBarHeight">The total height of the bars.</param>
	/// <param name="displayValue">The display value.</param>
	/// <param name="supplementValue">The supplement value.</param>
	private IEnumerable<BarcodeTextDecoration> CreateDecorationsGeneral(BarcodeEncodingRequest request, double totalBarWidth, double totalBarHeight, string displayValue, string? supplementValue) {
		// Create the text for the display value
		var margin = this.GetMargin();
		var fontFamily = BarcodeTextDecoration.ResolveFontFamily(request.ValueFontFamily);
		var fontSize = request.ValueFontSize;
		var foreground = request.ValueForeground;
		if (!String.IsNullOrEmpty(supplementValue))
			displayValue += " " + supplementValue;
		var shapedTextRun = BarcodeTextDecoration.CreateShapedTextRun(fontFamily, fontSize, displayValue, foreground ?? request.Foreground);

		var x = this.ValueAlignment switch {
			LinearBarcodeValueAlignment.Left => margin.Left,
			LinearBarcodeValueAlignment.Right => margin.Left + (totalBarWidth - shapedTextRun.Size.Width),
			_ => margin.Left + (totalBarWidth - shapedTextRun.Size.Width) / 2d,
		};
		var y = margin.Top + totalBarHeight + margin.Bottom;

		// Draw the text
		yield return new BarcodeTextDecoration() {
			Bounds = new Rect(
				x,
				y,
				shapedTextRun.Size.Width,
				shapedTextRun.Size.Height),
			Text = displayValue,
			FontFamily = fontFamily,
			FontSize = fontSize,
			Brush = foreground,
		};
	}

	/// <summary>
	/// Gets the margin of the barcode when encoding is performed.
	/// </summary>
	public virtual Thickness GetMargin()
		=> this.QuietZoneThickness;

	/// <summary>
	/// Determines if the structure is a valid UPC prefix.
	/// </summary>
	/// <param name="instructionSet">The instruction set to apply to the data.</param>
	/// <param name="displayValue">The display value.</param>
	/// <param name="parts">An out parameter indicating the instruction parts.</param>
	/// <param name="hasSupplement">An out parameter indicating whether the structure has a supplement.</param>
	/// <param name="hasSupplementParts">An out parameter indicating whether the structure has supplement parts.</param>
	private static bool CheckIfValidUpc(IList<LinearBarcodeSymbologyInstruction> instructionSet, string displayValue, out IList<string> parts, out bool hasSupplement, out bool hasSupplementParts) {
		var result = false;
		hasSupplement = false;
		hasSupplementParts = false;

		// Split on single spaces with no trimming, so a double space makes an empty part and fails
		// every length check. Counts other than 2, 3 or 4 return false.
		parts = displayValue.Split(' ');
		switch (parts.Count) {
			case 2: // Two parts, no leading character, no trailing character
				// Two parts, each four characters long.
				result = (parts[0].Length == 4 && parts[1].Length == 4);
				break;
			case 3: // Two parts, one with leading (guard) and/or trailing (supplement start) character
				// Three parts: one leading character, six characters, then either six more or a
				// single trailing character. A single trailing character sets hasSupplementParts.
				result = ((parts[0].Length == 1 && parts[1].Length == 6 && parts[2].Length == 6) ||
						  (parts[0].Length == 1 && parts[1].Length == 6 && parts[2].Length == 1));
				hasSupplement = true;
				hasSupplementParts = (parts[2].Length == 1);
				break;
			case 4: // Four parts, one with leading and one with trailing character such as (1) N0 UPC number (2) supplement
				// Four parts: one leading character, two five-character groups, and one trailing
				// character.
				result = (parts[0].Length == 1 && parts[1].Length == 5 && parts[2].Length == 5 && parts[3].Length == 1);
				hasSupplement = true;
				hasSupplementParts = true;
				break;
		}

		// A matching text shape is not enough. The instruction set must also contain a guard.
		if (result)
			result &= instructionSet.Any(i => i == LinearBarcodeSymbologyInstruction.GuardStart);

		return result;
	}

	/// <summary>
	/// Gets or sets the height of bars within a barcode.
	/// </summary>
	public double BarHeight {
		get => this.barHeight;
		set => this.SetProperty(ref this.barHeight, value);
	}

	/// <summary>
	/// Gets or sets the height to width ratio of barcode rendering.
	/// </summary>
	public double MinHeightToWidthRatio {
		get => this.minHeightToWidthRatio;
		set {
			// Values outside 0.0 to 1.0 throw, and the stored value stays unchanged.
			if (value.IsPercentage())
				this.SetProperty(ref this.minHeightToWidthRatio, value);
			else
				throw new ArgumentOutOfRangeException(nameof(value), "The value must be a percentage value (between 0.0 and 1.0).");
		}
	}

	/// <summary>
	/// Gets or sets the thickness of the "quiet zone", or margin, applied around the barcode.
	/// </summary>
	public override Thickness QuietZoneThickness {
		get => this.quietZoneThickness;
		set => this.SetProperty(ref this.quietZoneThickness, value);
	}

	/// <summary>
	/// Gets or sets the alignment of the barcode value.
	/// </summary>
	public LinearBarcodeValueAlignment ValueAlignment {
		get => this.valueAlignment;
		set => this.SetProperty(ref this.valueAlignment, value);
	}

	/// <summary>
	/// Gets the number of pixel rows required to represent the specified number of modules.
	/// By default, 1 module = 1 pixel.
	/// </summary>
	/// <param name="moduleCount">The number of modules to render.</param>
	protected virtual double GetModulesWidth(int moduleCount)
		=> moduleCount;
}
