namespace QuaneniaSoftware.UI.Avalonia.Controls;

using System;
using System.Globalization;
using QuaneniaSoftware.UI.Avalonia.Internal;
using QuaneniaSoftware.UI.Avalonia.Internal.Rendering;
using global::Avalonia;
using global::Avalonia.Media;

/// <summary>
/// Presents animated text.
/// </summary>
public partial class AnimatedTextPresenter
{
	/// <summary>
	/// Represents the layout of a text transition between two endpoints.
	/// </summary>
	internal sealed class TextTransitionLayout : System.IDisposable
	{
		/// <summary>
		/// Both endpoints may hold the same layout instance; Dispose checks reference equality so a
		/// shared layout is released only once.
		/// </summary>
		private readonly TextTransitionEndpointLayout newEndpoint;
		private readonly TextTransitionEndpointLayout oldEndpoint;
		private readonly TextTransitionLayoutMode renderingMode;
		private readonly AnimatedTextPresenterTransitionScope resolvedTransitionScope;
		private readonly TextTransitionLayoutSlot[] slots;
		private readonly TextTransitionSolidForegroundState? solidForegroundState;
		private readonly bool usesTransitionForeground;

		/// <summary>
		/// Initializes a new instance of the <see cref="TextTransitionLayout"/> class.
		/// </summary>
		/// <param name="oldEndpoint">The old text endpoint.</param>
		/// <param name="newEndpoint">The new text endpoint.</param>
		/// <param name="resolvedTransitionScope">The effective transition scope.</param>
		/// <param name="renderingMode">The transition line rendering mode.</param>
		/// <param name="slots">The transition layout slots.</param>
		/// <param name="solidForegroundState">The optional solid-foreground state.</param>
		public TextTransitionLayout(
			TextTransitionEndpointLayout oldEndpoint,
			TextTransitionEndpointLayout newEndpoint,
			AnimatedTextPresenterTransitionScope resolvedTransitionScope,
			TextTransitionLayoutMode renderingMode,
			TextTransitionLayoutSlot[] slots,
			TextTransitionSolidForegroundState? solidForegroundState = null)
		{
			this.oldEndpoint = oldEndpoint;
			this.newEndpoint = newEndpoint;
			this.renderingMode = renderingMode;
			this.resolvedTransitionScope = resolvedTransitionScope;
			this.slots = slots;
			this.solidForegroundState = solidForegroundState;

			// Other renderers use a transition foreground when the old endpoint has one.
			// Transition rendering uses one only when a layout slot carries a transient foreground.
			if (renderingMode != TextTransitionLayoutMode.Transition)
			{
				// Outside transition mode the slots are not inspected, so a transient foreground
				// carried only by a slot does not set this flag.
				usesTransitionForeground = oldEndpoint.TransitionForeground is not null;
				return;
			}

			// Stops at the first slot with a transient foreground; if no slot carries one, the
			// flag keeps its default of false.
			foreach (var slot in slots)
			{
				if (slot.TransitionForeground is not null)
				{
					usesTransitionForeground = true;
					return;
				}
			}
		}

		/// <summary>
		/// Gets the culture used to format the transition text.
		/// </summary>
		public CultureInfo Culture => this.NewEndpoint.Culture;

		/// <summary>
		/// Releases owned layout resources.
		/// </summary>
		public void Dispose()
		{
			// The old endpoint is always disposed; the new one only when it is a different
			// instance, so an aliased layout is never disposed twice.
			this.OldEndpoint.Dispose();

			// Dispose the aliased end layout by reference to transfer ownership exactly once.
			if (!ReferenceEquals(this.OldEndpoint, this.NewEndpoint))
				this.NewEndpoint.Dispose();
		}

		/// <summary>
		/// Returns one animated visual size.
		/// </summary>
		/// <param name="progress">The current transition progress.</param>
		/// <returns>The animated visual size.</returns>
		public Size GetDesiredSize(double progress)
			=> GetTransitionDesiredSize(OldDesiredSize, NewDesiredSize, progress);

		/// <summary>
		/// Gets whether this layout's desired size is animated over progress.
		/// </summary>
		public bool HasChangingDesiredSize => HasDifferentDesiredSize(OldDesiredSize, NewDesiredSize);

		/// <summary>
		/// Gets the final desired size.
		/// </summary>
		public Size NewDesiredSize => this.NewEndpoint.DesiredSize;

		/// <summary>
		/// Gets the immutable new-endpoint layout.
		/// </summary>
		public TextTransitionEndpointLayout NewEndpoint => newEndpoint;

		/// <summary>
		/// Gets the outgoing desired size.
		/// </summary>
		public Size OldDesiredSize => this.OldEndpoint.DesiredSize;

		/// <summary>
		/// Gets the immutable old-endpoint layout.
		/// </summary>
		public TextTransitionEndpointLayout OldEndpoint => oldEndpoint;

		/// <summary>
		/// Gets the actual renderer that owns the layout.
		/// </summary>
		public TextTransitionLayoutMode RenderingMode => renderingMode;

		/// <summary>
		/// Gets the effective transition scope captured for the endpoint pair.
		/// </summary>
		public AnimatedTextPresenterTransitionScope ResolvedTransitionScope => resolvedTransitionScope;

		/// <summary>
		/// Gets the per-effective-line layouts.
		/// </summary>
		public TextTransitionLayoutSlot[] Slots => slots;

		/// <summary>
		/// Gets the optional solid-foreground state.
		/// </summary>
		public TextTransitionSolidForegroundState? SolidForegroundState => solidForegroundState;

		/// <summary>
		/// Synchronizes one animation progress value with owned foreground state.
		/// </summary>
		/// <param name="progress">The progress value.</param>
		public void UpdateForeground(double progress) => this.SolidForegroundState?.Update(progress);

		/// <summary>
		/// Gets whether the transition renderer owns at least one transient foreground.
		/// </summary>
		public bool UsesTransitionForeground => usesTransitionForeground;

		/// <summary>
		/// Gets whether this layout is the whole-line renderer's transition layout.
		/// </summary>
		public bool UsesWholeLineTransition => this.RenderingMode == TextTransitionLayoutMode.WholeLine;
	}

	/// <summary>
	/// Represents one logical-line layout slot.
	/// </summary>
	internal readonly partial struct TextTransitionLayoutSlot
	{
		/// <summary>
		/// Copied from the part at construction; the slot keeps no reference to the part, so later
		/// changes to it do not reach the slot.
		/// </summary>
		private readonly bool isChanged;
		private readonly bool isInserted;
		private readonly bool isRemoved;
		private readonly FormattedText[]? newNumericDigitTexts;
		private readonly int newTextStartIndex;
		private readonly TextTransitionForegroundResources<FormattedText> newTextResources;
		private readonly double newWidth;
		private readonly double newX;
		/// <summary>
		/// Set by the part and null unless the aligned pair was digits on both sides, as the
		/// part-pair constructor shows.
		/// </summary>
		private readonly NumericTransitionModel.NumericTextDigitPath? numericDigitPath;
		private readonly int? numericGroupId;
		private readonly AnimatedTextPresenterTransitionDirection? numericTransitionDirection;
		private readonly NumericTransitionModel.NumericTextValueTrend? numericValueTrend;
		private readonly FormattedText[]? oldNumericDigitTexts;
		private readonly int oldTextStartIndex;
		private readonly TextTransitionForegroundResources<FormattedText> oldTextResources;
		private readonly double oldWidth;
		private readonly double oldX;
		private readonly IBrush? transitionForeground;
		private readonly FormattedText[]? transitionNumericDigitTexts;

		/// <summary>
		/// Initializes a new instance of the <see cref="TextTransitionLayoutSlot"/> struct.
		/// </summary>
		public TextTransitionLayoutSlot(
			in TextTransitionPart part,
			TextTransitionForegroundResources<FormattedText> oldTextResources,
			TextTransitionForegroundResources<FormattedText> newTextResources,
			double oldX,
			double newX,
			double oldWidth,
			double newWidth,
			FormattedText[]? oldNumericDigitTexts = null,
			FormattedText[]? newNumericDigitTexts = null,
			IBrush? transitionForeground = null,
			FormattedText[]? transitionNumericDigitTexts = null)
		{
			this.isChanged = part.IsChanged;
			this.isInserted = part.IsInserted;
			this.isRemoved = part.IsRemoved;
			this.newNumericDigitTexts = newNumericDigitTexts;
			this.newTextStartIndex = part.NewTextStartIndex;
			this.newTextResources = newTextResources;
			this.newWidth = newWidth;
			this.newX = newX;
			this.numericDigitPath = part.NumericDigitPath;
			this.numericGroupId = part.NumericGroupId;
			this.numericTransitionDirection = part.NumericTransitionDirection;
			this.numericValueTrend = part.NumericValueTrend;
			this.oldNumericDigitTexts = oldNumericDigitTexts;
			this.oldTextStartIndex = part.OldTextStartIndex;
			this.oldTextResources = oldTextResources;
			this.oldWidth = oldWidth;
			this.oldX = oldX;
			this.transitionForeground = transitionForeground;
			this.transitionNumericDigitTexts = transitionNumericDigitTexts;
		}
	}

	/// <summary>
	/// Represents a line's opacity pair.
	/// </summary>
	/// <param name="oldOpacity">The outgoing line opacity.</param>
	/// <param name="newOpacity">The incoming line opacity.</param>
	internal readonly struct TextTransitionOpacity(double oldOpacity, double newOpacity)
	{
		public void Deconstruct(out double oldValue, out double newValue)
		{
			oldValue = oldOpacity;
			newValue = newOpacity;
		}
	}

	/// <summary>
	/// Represents the immutable value of a transition endpoint.
	/// </summary>
	/// <param name="text">The transition text value.</param>
	/// <param name="foreground">The optional transition foreground value.</param>
	internal readonly struct TextTransitionEndpoint(string text, IBrush? foreground)
	{
		/// <summary>
		/// Gets the optional capture-time foreground value.
		/// </summary>
		public IBrush? Foreground => foreground;

		/// <summary>
		/// Compares the equivalence criteria shared with text-content hashing.
		/// </summary>
		/// <param name="other">The endpoint to compare.</param>
		/// <returns><see langword="true"/> when this endpoint and <paramref name="other"/> are equivalent.</returns>
		public bool IsEquivalentTo(TextTransitionEndpoint other)
			=> StringComparer.Ordinal.Equals(this.Text, other.Text) &&
				ReferenceEquals(this.Foreground, other.Foreground);

		/// <summary>
		/// Gets the transition text value.
		/// </summary>
		public string Text => text;
	}

	/// <summary>
	/// Tracks an active text transition and the resources it owns.
	/// </summary>
	private sealed class TextTransition : System.IDisposable
	{
		private IDisposable? animationHandle;
		private bool isDisposed;
		private TextTransitionLayout layout;
		private TextTransitionEndpoint newEndpoint;
		private TextTransitionEndpoint oldEndpoint;
		private double progress;

		/// <summary>
		/// Initializes a new instance of the <see cref="TextTransition"/> class.
		/// </summary>
		/// <param name="oldEndpoint">The outgoing endpoint.</param>
		/// <param name="newEndpoint">The incoming endpoint.</param>
		/// <param name="layout">The owned transition layout.</param>
		public TextTransition(TextTransitionEndpoint oldEndpoint, TextTransitionEndpoint newEndpoint, TextTransitionLayout layout)
		{
			this.layout = layout;
			this.newEndpoint = newEndpoint;
			this.oldEndpoint = oldEndpoint;
		}

		/// <summary>
		/// Gets or sets the handle of the running animation.
		/// </summary>
		public IDisposable? AnimationCoordinator
		{
			get => animationHandle;
			set => animationHandle = value;
		}

		/// <summary>
		/// Stops the animation and releases the owned layout.
		/// </summary>
		public void Dispose()
		{
			// Dispose may run more than once, for example after a layout swap and again on
			// teardown; later calls do nothing.
			if (isDisposed)
				return;

			isDisposed = true;

			// The handle is cleared before it is disposed, so any code reached from the handle's
			// Dispose reads a null handle rather than a stopped one.
			var handle = this.AnimationCoordinator;
			this.AnimationCoordinator = null;
			handle?.Dispose();

			// The state owns its current layout, and only that one is released here; layouts
			// replaced through the setter were already disposed.
			layout.Dispose();
			// The endpoints are reset to default so brushes and text are no longer held; after
			// this their Text is null.
			newEndpoint = default;
			oldEndpoint = default;
		}

		/// <summary>
		/// Gets or sets the owned transition layout, disposing a replaced layout.
		/// </summary>
		public TextTransitionLayout TransitionLayout
		{
			get => layout;
			set
			{
				// The layout is not nullable; a null value throws before the current layout is
				// touched.
				ArgumentNullException.ThrowIfNull(value);

				// Setting the same instance must return early, otherwise the layout still in use
				// would be disposed.
				if (ReferenceEquals(layout, value))
					return;

				// The new layout is stored before the old one is disposed, so the field never
				// points at a disposed layout.
				var oldLayout = layout;
				layout = value;
				oldLayout.Dispose();
			}
		}

		/// <summary>
		/// Gets the incoming endpoint.
		/// </summary>
		public TextTransitionEndpoint NewEndpoint => newEndpoint;

		/// <summary>
		/// Gets the incoming text.
		/// </summary>
		public string NewText => this.NewEndpoint.Text;

		/// <summary>
		/// Gets the outgoing endpoint.
		/// </summary>
		public TextTransitionEndpoint OldEndpoint => oldEndpoint;

		/// <summary>
		/// Gets the outgoing text.
		/// </summary>
		public string OldText => this.OldEndpoint.Text;

		/// <summary>
		/// Gets or sets the current transition progress.
		/// </summary>
		public double Progress
		{
			get => progress;
			set => progress = value;
		}
	}
}
