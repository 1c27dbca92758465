/*
 * Animates a monospaced text display from its old value to its new one whenever Text or Foreground
 * changes. Class handlers route those changes into BeginPresentationTransition. It animates only
 * when the control is loaded, effectively visible and animation-enabled with a positive duration.
 * It builds a TextTransitionLayout from the two endpoints and keeps at most one TextTransition in
 * textTransition. Animation ticks feed UpdateTextTransition and completion runs
 * FinishTextTransition; both ignore any transition that has since been replaced. MeasureOverride
 * and OnDraw read textTransition, laying out the plain Text when it is null and the transition
 * layout at its progress otherwise. CreateTextTransitionParts splits old and new text into text
 * elements and pairs the changed ones between a shared prefix and suffix.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls;

using global::System;
using global::Avalonia;
using global::Avalonia.Animation.Easings;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls.Documents;
using global::Avalonia.Input;
using global::Avalonia.Layout;
using global::Avalonia.Media;
using global::Avalonia.VisualTree;

using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.Properties.Fundamentals;
using QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Rendering;


/// <summary>
/// Represents optimized, monospaced text that animates between old and new values when changed.
/// </summary>
/// <remarks>This control renders its text and optional text transition in <see cref="OnDraw">OnDraw</see>.</remarks>
public partial class AnimatedTextPresenter : CanvasControl {

  /// <summary>
  /// Identifies the <see cref="Culture"/> property.
  /// </summary>
  public static readonly global::Avalonia.StyledProperty<global::System.Globalization.CultureInfo?> CultureProperty =
    AvaloniaProperty.Register<AnimatedTextPresenter, global::System.Globalization.CultureInfo?>(
      name: nameof(Culture));

  /// <summary>
  /// Identifies the <see cref="FontFamily"/> property.
  /// </summary>
  public static readonly global::Avalonia.StyledProperty<FontFamily?> FontFamilyProperty =
    TextElement.FontFamilyProperty.AddOwner<AnimatedTextPresenter>();

  /// <summary>
  /// Identifies the <see cref="FontSize"/> property.
  /// </summary>
  public static readonly global::Avalonia.StyledProperty<double> FontSizeProperty =
    TextElement.FontSizeProperty.AddOwner<AnimatedTextPresenter>();

  /// <summary>
  /// Identifies the <see cref="FontStretch"/> property.
  /// </summary>
  public static readonly global::Avalonia.StyledProperty<FontStretch> FontStretchProperty =
    TextElement.FontStretchProperty.AddOwner<AnimatedTextPresenter>();

  /// <summary>
  /// Identifies the <see cref="FontStyle"/> property.
  /// </summary>
  public static readonly global::Avalonia.StyledProperty<FontStyle> FontStyleProperty =
    TextElement.FontStyleProperty.AddOwner<AnimatedTextPresenter>();

  /// <summary>
  /// Identifies the <see cref="FontWeight"/> property.
  /// </summary>
  public static readonly global::Avalonia.StyledProperty<FontWeight> FontWeightProperty =
    TextElement.FontWeightProperty.AddOwner<AnimatedTextPresenter>();

  /// <summary>
  /// Identifies the <see cref="Foreground"/> property.
  /// </summary>
  public static readonly global::Avalonia.StyledProperty<IBrush?> ForegroundProperty =
    TextElement.ForegroundProperty.AddOwner<AnimatedTextPresenter>();

  /// <summary>
  /// Identifies the <see cref="NumericDecreaseTransitionForeground"/> property.
  /// </summary>
  public static readonly global::Avalonia.StyledProperty<IBrush?> NumericDecreaseTransitionForegroundProperty =
    AvaloniaProperty.Register<AnimatedTextPresenter, IBrush?>(
      name: nameof(NumericDecreaseTransitionForeground));

  /// <summary>
  /// Identifies the <see cref="NumericIncreaseTransitionForeground"/> property.
  /// </summary>
  public static readonly global::Avalonia.StyledProperty<IBrush?> NumericIncreaseTransitionForegroundProperty =
    AvaloniaProperty.Register<AnimatedTextPresenter, IBrush?>(
      name: nameof(NumericIncreaseTransitionForeground));

  /// <summary>
  /// Identifies the <see cref="Text"/> property.
  /// </summary>
  public static readonly global::Avalonia.StyledProperty<string?> TextProperty =
    AvaloniaProperty.Register<AnimatedTextPresenter, string?>(
      name: nameof(Text));

  /// <summary>
  /// Identifies the <see cref="TransitionDirection"/> property.
  /// </summary>
  public static readonly global::Avalonia.StyledProperty<AnimatedTextPresenterTransitionDirection> TransitionDirectionProperty =
    AvaloniaProperty.Register<AnimatedTextPresenter, AnimatedTextPresenterTransitionDirection>(
      name: nameof(TransitionDirection),
      defaultValue: AnimatedTextPresenterTransitionDirection.Auto);

  /// <summary>
  /// Identifies the <see cref="TransitionDuration"/> property.
  /// </summary>
  public static readonly global::Avalonia.StyledProperty<global::System.TimeSpan?> TransitionDurationProperty =
    AvaloniaProperty.Register<AnimatedTextPresenter, global::System.TimeSpan?>(
      name: nameof(TransitionDuration),
      coerce: static (_, duration) => !duration.HasValue || duration.Value >= global::System.TimeSpan.Zero ?
        duration :
        global::System.TimeSpan.Zero);

  /// <summary>
  /// Identifies the <see cref="TransitionEasing"/> property.
  /// </summary>
  public static readonly global::Avalonia.StyledProperty<Easing?> TransitionEasingProperty =
    AvaloniaProperty.Register<AnimatedTextPresenter, Easing?>(
      name: nameof(TransitionEasing));

  /// <summary>
  /// Identifies the <see cref="TransitionForeground"/> property.
  /// </summary>
  public static readonly global::Avalonia.StyledProperty<IBrush?> TransitionForegroundProperty =
    AvaloniaProperty.Register<AnimatedTextPresenter, IBrush?>(
      name: nameof(TransitionForeground));

  /// <summary>
  /// Identifies the <see cref="TransitionMode"/> property.
  /// </summary>
  public static readonly global::Avalonia.StyledProperty<AnimatedTextPresenterTransitionMode> TransitionModeProperty =
    AvaloniaProperty.Register<AnimatedTextPresenter, AnimatedTextPresenterTransitionMode>(
      name: nameof(TransitionMode),
      defaultValue: AnimatedTextPresenterTransitionMode.Roll);

  /// <summary>
  /// Identifies the <see cref="TransitionScope"/> property.
  /// </summary>
  public static readonly global::Avalonia.StyledProperty<AnimatedTextPresenterTransitionScope> TransitionScopeProperty =
    AvaloniaProperty.Register<AnimatedTextPresenter, AnimatedTextPresenterTransitionScope>(
      name: nameof(TransitionScope),
      defaultValue: AnimatedTextPresenterTransitionScope.Character);

  /// <summary>
  /// Both easings are created once in the static constructor and shared by every instance.
  /// </summary>
  private static readonly Easing textTransitionDefaultEasing;
  private static readonly Easing textTransitionOldTextEasing;
  /// <summary>
  /// The single active transition, or null when plain text is shown; code that replaces or clears
  /// it disposes the previous value.
  /// </summary>
  private TextTransition? textTransition;

  static AnimatedTextPresenter() {
    // Foreground and transition brushes are left out of this list, so changing a colour only
    // re-renders and never re-measures.
    AffectsMeasure<AnimatedTextPresenter>([
      CultureProperty,
      FontFamilyProperty, FontSizeProperty, FontStretchProperty, FontStyleProperty, FontWeightProperty,
      FlowDirectionProperty,
      TextProperty]);
    AffectsRender<AnimatedTextPresenter>([
      CultureProperty,
      FontFamilyProperty, FontSizeProperty, FontStretchProperty, FontStyleProperty, FontWeightProperty,
      FlowDirectionProperty,
      ForegroundProperty,
      NumericDecreaseTransitionForegroundProperty,
      NumericIncreaseTransitionForegroundProperty,
      TextProperty,
      TransitionDirectionProperty,
      TransitionEasingProperty,
      TransitionForegroundProperty,
      TransitionModeProperty,
      TransitionScopeProperty
    ]);
    ClipToBoundsProperty.OverrideDefaultValue<AnimatedTextPresenter>(true);
    IsTabStopProperty.OverrideDefaultValue<AnimatedTextPresenter>(false);
    // These class handlers start or cancel transitions; the other layout-affecting properties are
    // handled in OnPropertyChanged by rebuilding the active layout.
    ForegroundProperty.Changed.AddClassHandler<AnimatedTextPresenter>(static (control, change) => control.OnForegroundChanged(change));
    TextProperty.Changed.AddClassHandler<AnimatedTextPresenter>(static (control, change) => control.OnTextChanged(change));
    TransitionDurationProperty.Changed.AddClassHandler<AnimatedTextPresenter>(static (control, _) => control.OnTransitionDurationChanged());
    textTransitionDefaultEasing = new SplineEasing(0.33, 0.11, 0.12, 0.7);
    textTransitionOldTextEasing = new QuadraticEaseOut();
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="AnimatedTextPresenter"/> class.
  /// </summary>
  public AnimatedTextPresenter() {
    AssemblyInfo.Instance.ValidateLicense(this);
  }

  /// <summary>
  /// A snapshot for internal callers, or null when no transition is active; HasCoordinator is true
  /// only when the transition was started with startAnimation set.
  /// </summary>
  internal (string OldText, string NewText, IBrush? OldForeground, IBrush? NewForeground, double Progress, bool HasCoordinator)? ActiveTextTransition {
    get {
      var transition = this.textTransition;
      return transition is null ?
        null :
        (transition.OldText, transition.NewText, transition.OldEndpoint.Foreground, transition.NewEndpoint.Foreground, transition.Progress, transition.AnimationCoordinator is not null);
    }
  }

  internal TextTransitionLayout? ActiveTextTransitionLayout => this.textTransition?.TransitionLayout;

  /// <summary>
  /// Endpoint foregrounds are frozen with CaptureTextTransitionForeground, so later brush mutation
  /// cannot change a running transition. If a transition is already active, the caller's old
  /// endpoint is replaced by that transition's endpoint, so transitions chain from what is on
  /// screen. Any early exit resets to plain text. A failure while building the layout or starting
  /// the animation leaves textTransition null and rethrows.
  /// </summary>
  internal void BeginPresentationTransition(TextTransitionEndpoint oldEndpoint, TextTransitionEndpoint newEndpoint, bool isLoaded = true, bool startAnimation = false) {
    static TextTransitionEndpoint ResolveForeground(TextTransitionEndpoint endpoint) => new(endpoint.Text, CaptureTextTransitionForeground(endpoint.Foreground));
    static void ResolveForegrounds(ref TextTransitionEndpoint oldEndpoint, ref TextTransitionEndpoint newEndpoint) {
      // Identity is tested before capturing because capture may return a new object, which would
      // hide that both endpoints used the same brush; the new endpoint then reuses the old one's
      // captured brush.
      var sharesForeground = ReferenceEquals(oldEndpoint.Foreground, newEndpoint.Foreground);
      oldEndpoint = ResolveForeground(oldEndpoint);
      newEndpoint = sharesForeground ? new TextTransitionEndpoint(newEndpoint.Text, oldEndpoint.Foreground) : ResolveForeground(newEndpoint);
    }
    // A null TransitionDuration falls back to the shared EmphasizedMoveDuration; the coerce
    // callback already turns negative values into zero.
    var duration = this.TransitionDurationOrDefault();
    if (!ShouldUseTextTransition(isLoaded, this.IsEffectivelyVisible, this.IsAnimationEnabled, duration)) {
      this.ResetTextTransition();
      return;
    }

    var replacedTransition = this.textTransition;
    TextTransitionLayout? transitionLayout;
    try {
      if (replacedTransition is not null) {
        // Example: A→B is running at progress 0.4 and C arrives, so the new transition runs B→C.
        // If A→B had not advanced past 0, it runs A→C instead. The old endpoint keeps the brush
        // the running transition already captured.
        oldEndpoint = replacedTransition.Progress <= 0d ? replacedTransition.OldEndpoint : replacedTransition.NewEndpoint;
        newEndpoint = ResolveForeground(newEndpoint);
      } else
        ResolveForegrounds(ref oldEndpoint, ref newEndpoint);

      // Equivalent endpoints leave nothing to animate, so any running transition is dropped as
      // well.
      if (oldEndpoint.IsEquivalentTo(newEndpoint)) {
        this.ResetTextTransition();
        return;
      }

      transitionLayout = this.CreateTextTransitionLayout(oldEndpoint, newEndpoint);
    }
    catch {
      this.ResetTextTransition();
      throw;
    }

    // A null layout means this pair cannot be animated, and the control falls back to plain text.
    if (transitionLayout is null) {
      this.ResetTextTransition();
      return;
    }

    // The replaced transition's size flag counts too: if it was resizing the control, measure must
    // be refreshed even when the new layout keeps a fixed size.
    var sizeChangedDuringTransition = transitionLayout.HasChangingDesiredSize || (replacedTransition?.TransitionLayout.HasChangingDesiredSize ?? false);
    var transition = new TextTransition(oldEndpoint, newEndpoint, transitionLayout);
    // The new transition is installed before the animation starts, so its first callback passes
    // the reference check in UpdateTextTransition.
    this.textTransition = transition;

    if (startAnimation) {
      try {
        // The callbacks capture this exact transition instance, so ticks or completion from a
        // later-replaced animation fail the ReferenceEquals checks and do nothing.
        transition.AnimationCoordinator = this.StartAnimation(
          duration,
          value => this.UpdateTextTransition(value, transition),
          null,
          default,
          () => this.FinishTextTransition(transition));
      }
      catch {
        // On failure both the new and the replaced transition are disposed, because neither is
        // reachable from the field any more.
        this.textTransition = null;
        transition.Dispose();
        replacedTransition?.Dispose();
        throw;
      }
    }

    // The previous transition is disposed only after its successor is in place; its animation
    // callbacks become no-ops through the reference checks.
    replacedTransition?.Dispose();

    if (sizeChangedDuringTransition)
      this.InvalidateMeasure();

    this.InvalidateRender();
  }

  /// <summary>
  /// Both endpoints use the same brush, taken from the running transition's new endpoint or from
  /// Foreground, so only the text differs. Passing loaded or existing-transition status lets a
  /// transition already in flight be chained even before IsLoaded becomes true.
  /// </summary>
  private void Activate(string? oldText) {
    var previousTransition = this.textTransition;
    var foreground = this.GetTextTransitionOldForeground();
    this.BeginPresentationTransition(
      new TextTransitionEndpoint(oldText, foreground),
      new TextTransitionEndpoint(this.Text, foreground),
      this.IsLoaded || previousTransition is not null,
      this.IsLoaded || previousTransition?.AnimationCoordinator is not null);
  }

  /// <summary>
  /// Like Activate, except the caller passes both texts and decides loading and animation start
  /// directly.
  /// </summary>
  internal void BeginTextTransition(string? oldText, string? newText, bool isLoaded = true, bool startAnimation = false) {
    var foreground = this.GetTextTransitionOldForeground();
    this.BeginPresentationTransition(
      new TextTransitionEndpoint(oldText, foreground),
      new TextTransitionEndpoint(newText, foreground),
      isLoaded,
      startAnimation);
  }

  /// <summary>
  /// The field is cleared before disposing, so nothing reaches a disposed transition through it. No
  /// invalidation happens, which suits detaching from the visual tree.
  /// </summary>
  private void ClearTextTransition() {
    var transition = this.textTransition;
    this.textTransition = null;
    transition?.Dispose();
  }

  private void ResetTextTransition() {
    var transition = this.textTransition;
    // The size flag is read before clearing, because the layout is gone afterwards and measure
    // would otherwise keep the in-transition size.
    var sizeChangedDuringTransition = transition?.TransitionLayout.HasChangingDesiredSize == true;
    this.ClearTextTransition();
    if (sizeChangedDuringTransition)
      this.InvalidateMeasure();
    this.InvalidateRender();
  }

  /// <summary>
  /// Only the transition that is still current may finish; a stale completion callback returns
  /// here.
  /// </summary>
  private void FinishTextTransition(TextTransition transition) {
    if (!ReferenceEquals(this.textTransition, transition))
      return;

    var sizeChangedDuringTransition = transition.TransitionLayout.HasChangingDesiredSize;
    this.textTransition = null;
    transition.Dispose();
    if (sizeChangedDuringTransition)
      this.InvalidateMeasure();
    this.InvalidateRender();
  }

  /// <summary>
  /// A new transition starts from the colour the running one is heading to, so a mid-transition
  /// change continues without a jump.
  /// </summary>
  private IBrush? GetTextTransitionOldForeground() => this.textTransition?.NewEndpoint.Foreground ?? this.Foreground;

  private void OnForegroundChanged(global::Avalonia.AvaloniaPropertyChangedEventArgs change) {
    // The text is the same on both sides and only the brush differs; an old value that is not an
    // IBrush becomes a null brush.
    var (oldText, oldEndpoint) = (this.Text, change.OldValue as IBrush);
    var previousTransition = this.textTransition;
    this.BeginPresentationTransition(
      new TextTransitionEndpoint(oldText, oldEndpoint),
      new TextTransitionEndpoint(this.Text, this.Foreground),
      this.IsLoaded || previousTransition is not null,
      this.IsLoaded || previousTransition?.AnimationCoordinator is not null);
  }

  private void OnTextChanged(global::Avalonia.AvaloniaPropertyChangedEventArgs change) {
    this.Activate(change.OldValue as string);
  }

  /// <summary>
  /// Only a change to an effective duration of zero stops a running transition; other durations
  /// leave it running with the timing it started with.
  /// </summary>
  private void OnTransitionDurationChanged() {
    if (this.textTransition is null || this.TransitionDurationOrDefault() != global::System.TimeSpan.Zero)
      return;

    this.ResetTextTransition();
  }

  /// <summary>
  /// Keeps the endpoints and progress of the running transition and swaps in a layout built from
  /// the current font, culture and brush settings; a failure or a null layout falls back to plain
  /// text.
  /// </summary>
  private void RecreateTextTransitionLayout() {
    var transition = this.textTransition;
    if (transition is null)
      return;

    TextTransitionLayout? transitionLayout;
    try {
      transitionLayout = this.CreateTextTransitionLayout(transition.OldEndpoint, transition.NewEndpoint);
    }
    catch {
      this.ResetTextTransition();
      throw;
    }

    if (transitionLayout is null) {
      this.ResetTextTransition();
      return;
    }

    transition.TransitionLayout = transitionLayout;
  }

  /// <summary>
  /// All four conditions must hold; for example, a loaded and visible control with animations
  /// enabled still shows no transition when the duration is zero.
  /// </summary>
  internal static bool ShouldUseTextTransition(bool isLoaded, bool isEffectivelyVisible, bool isAnimationEnabled, global::System.TimeSpan duration) => isLoaded && isEffectivelyVisible && isAnimationEnabled && duration > global::System.TimeSpan.Zero;

  /// <summary>
  /// An entry point for progress driven from outside the animation callbacks. Once the stored
  /// progress, clamped by ClampToPercentage, reaches 1, the transition finishes. With no active
  /// transition, the call only clears.
  /// </summary>
  internal void UpdateTextTransition(double progress) {
    if (this.textTransition is not { } transition) {
      this.ClearTextTransition();
      return;
    }
    this.UpdateTextTransition(progress, transition);
    if (transition.Progress >= 1d)
      this.FinishTextTransition(transition);
  }

  private void UpdateTextTransition(double progress, TextTransition transition) {
    if (!ReferenceEquals(this.textTransition, transition))
      return;

    transition.Progress = progress.ClampToPercentage();

    // Measure is invalidated only while a size-changing layout is mid-transition; at 1 the
    // finishing path invalidates it instead.
    if (transition.Progress < 1d && transition.TransitionLayout.HasChangingDesiredSize)
      this.InvalidateMeasure();
  }

  /// <summary>
  /// Becoming invisible drops the transition, so the text shows its final value when the control
  /// reappears.
  /// </summary>
  internal void UpdateTextTransitionForEffectiveVisibility(bool isEffectivelyVisible) {
    if (!isEffectivelyVisible && this.textTransition is not null)
      this.ResetTextTransition();
  }

  /// <summary>
  /// Gets or sets the culture information used when formatting the text.
  /// </summary>
  public global::System.Globalization.CultureInfo? Culture {
    get => this.GetValue(CultureProperty);
    set => this.SetValue(CultureProperty, value);
  }

  /// <summary>
  /// Opts out of Avalonia's automatic right-to-left mirroring; FlowDirection changes instead
  /// trigger measure, render and a transition-layout rebuild.
  /// </summary>
  protected override bool BypassFlowDirectionPolicies => true;

  /// <summary>
  /// Gets or sets the font family.
  /// </summary>
  public FontFamily? FontFamily {
    get => this.GetValue(FontFamilyProperty);
    set => this.SetValue(FontFamilyProperty, value);
  }

  /// <summary>
  /// Gets or sets the font size, in device-independent pixels.
  /// </summary>
  public double FontSize {
    get => this.GetValue(FontSizeProperty);
    set => this.SetValue(FontSizeProperty, value);
  }

  /// <summary>
  /// Gets or sets the font stretch.
  /// </summary>
  public FontStretch FontStretch {
    get => this.GetValue(FontStretchProperty);
    set => this.SetValue(FontStretchProperty, value);
  }

  /// <summary>
  /// Gets or sets the font style.
  /// </summary>
  public FontStyle FontStyle {
    get => this.GetValue(FontStyleProperty);
    set => this.SetValue(FontStyleProperty, value);
  }

  /// <summary>
  /// Gets or sets the font weight.
  /// </summary>
  public FontWeight FontWeight {
    get => this.GetValue(FontWeightProperty);
    set => this.SetValue(FontWeightProperty, value);
  }

  /// <summary>
  /// Gets or sets the resolved foreground brush used when a text transition is not active.
  /// </summary>
  public IBrush? Foreground {
    get => this.GetValue(ForegroundProperty);
    set => this.SetValue(ForegroundProperty, value);
  }

  /// <summary>
  /// Measures the desired size of the control.
  /// </summary>
  /// <param name="availableSize">The available size that was given by the layout system.</param>
  /// <returns>The desired size of the control.</returns>
  protected override global::Avalonia.Size MeasureOverride(global::Avalonia.Size availableSize) {
    // The available size is ignored; the desired size comes only from the text.
    var textTransition = this.textTransition;
    if (textTransition is null)
      return this.MeasureCurrentText();

    // During a transition the size comes from the layout at the mapped progress, so a change in
    // width can animate rather than jump.
    return textTransition.TransitionLayout.GetDesiredSize(GetLayoutProgress(textTransition.Progress));
  }

  /// <summary>
  /// Gets or sets the foreground used for numeric decrease transitions.
  /// </summary>
  public IBrush? NumericDecreaseTransitionForeground {
    get => this.GetValue(NumericDecreaseTransitionForegroundProperty);
    set => this.SetValue(NumericDecreaseTransitionForegroundProperty, value);
  }

  /// <summary>
  /// Gets or sets the foreground used for numeric increase transitions.
  /// </summary>
  public IBrush? NumericIncreaseTransitionForeground {
    get => this.GetValue(NumericIncreaseTransitionForegroundProperty);
    set => this.SetValue(NumericIncreaseTransitionForegroundProperty, value);
  }

  /// <inheritdoc/>
  protected override global::Avalonia.Automation.Peers.AutomationPeer OnCreateAutomationPeer() => new global::QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers.AnimatedTextPresenterAutomationPeer(this);

  /// <summary>
  /// Called when the canvas draw context is available. Subclasses should render content requiring direct drawing using the provided context.
  /// </summary>
  /// <param name="context">The canvas drawing context.</param>
  protected override void OnDraw(CanvasDrawContext context) {
    base.OnDraw(context);
    // The text is drawn after the base canvas content, so it sits on top.
    this.DrawMonospacedText(context);
  }

  protected override void OnDetachedFromVisualTree(global::Avalonia.VisualTreeAttachmentEventArgs e) {
    // Cleared without invalidation because the control is leaving the tree; a later text change
    // starts fresh.
    this.ClearTextTransition();
    base.OnDetachedFromVisualTree(e);
  }

  protected override void OnEffectiveVisibilityChanged() {
    base.OnEffectiveVisibilityChanged();
    this.UpdateTextTransitionForEffectiveVisibility(this.IsEffectivelyVisible);
  }

  protected override void OnIsAnimationEnabledChanged() {
    base.OnIsAnimationEnabledChanged();
    // Turning animations off jumps straight to the final text.
    if (!this.IsAnimationEnabled)
      this.ResetTextTransition();
  }

  protected override void OnPropertyChanged(global::Avalonia.AvaloniaPropertyChangedEventArgs change) {
    base.OnPropertyChanged(change);
    // Text and Foreground are not in this list because their handlers start a new transition
    // instead. The transition brushes are listed because rebuilding the layout picks up their new
    // values.
    if (IsTextTransitionLayoutProperty(change.Property))
      this.RecreateTextTransitionLayout();
  }

  private static bool IsTextTransitionLayoutProperty(global::Avalonia.AvaloniaProperty property) =>
    ReferenceEquals(property, CultureProperty) ||
    ReferenceEquals(property, FlowDirectionProperty) ||
    ReferenceEquals(property, FontFamilyProperty) ||
    ReferenceEquals(property, FontSizeProperty) ||
    ReferenceEquals(property, FontStretchProperty) ||
    ReferenceEquals(property, FontStyleProperty) ||
    ReferenceEquals(property, FontWeightProperty) ||
    ReferenceEquals(property, NumericDecreaseTransitionForegroundProperty) ||
    ReferenceEquals(property, NumericIncreaseTransitionForegroundProperty) ||
    ReferenceEquals(property, TransitionForegroundProperty) ||
    ReferenceEquals(property, TransitionScopeProperty);

  private void DrawMonospacedText(CanvasDrawContext context) {
    var layoutTransition = this.textTransition;
    // Without a transition, the current text is laid out at progress 0 with the plain Foreground
    // and drawn at the origin.
    if (layoutTransition is not null)
      this.DrawTextTransitionLayout(context, layoutTransition);
    else
      DrawTextLayout(context, this.CreateTextLayout(this.Text, this.ResolveTextTransitionCulture(), this.Foreground, 0d), default, 1d);
  }

  /// <summary>
  /// A null layout, which CreateTextLayout can return, gives a zero desired size.
  /// </summary>
  private Size MeasureCurrentText() => this.CreateTextLayout(this.Text, this.ResolveTextTransitionCulture(), this.Foreground, 0d) is { } layout ? this.MeasureText(layout) : default;

  /// <summary>
  /// Gets or sets the text to present.
  /// </summary>
  public string? Text {
    get => this.GetValue(TextProperty);
    set => this.SetValue(TextProperty, value);
  }

  /// <summary>
  /// Gets or sets the transition direction.
  /// </summary>
  public AnimatedTextPresenterTransitionDirection TransitionDirection {
    get => this.GetValue(TransitionDirectionProperty);
    set => this.SetValue(TransitionDirectionProperty, value);
  }

  private global::System.TimeSpan TransitionDurationOrDefault() => this.TransitionDuration ?? global::QuaneniaSoftware.UI.Avalonia.Animation.AnimationSettings.Instance.EmphasizedMoveDuration;

  /// <summary>
  /// Gets or sets the transition duration. Setting this property to <see langword="null"/> uses <see cref="QuaneniaSoftware.UI.Avalonia.Animation.AnimationSettings.EmphasizedMoveDuration"/>, while setting it to <see cref="global::System.TimeSpan.Zero"/> disables transitions.
  /// </summary>
  public global::System.TimeSpan? TransitionDuration {
    get => this.GetValue(TransitionDurationProperty);
    set => this.SetValue(TransitionDurationProperty, value);
  }

  /// <summary>
  /// Gets or sets the easing used by text transitions.
  /// </summary>
  public Easing? TransitionEasing {
    get => this.GetValue(TransitionEasingProperty);
    set => this.SetValue(TransitionEasingProperty, value);
  }

  /// <summary>
  /// Gets or sets the common foreground used while both text endpoints remain visible during a transition.
  /// </summary>
  /// <remarks>
  /// Setting this property to <see langword="null"/> inherits the resolved <see cref="Foreground"/>, when available. At runtime,
  /// the transition captures this configured value or the current presenter foreground if <see cref="DynamicResourceExtension"/>
  /// setter values are used. Assign a new brush after resource updates to select newly resolved colors.
  /// </remarks>
  public IBrush? TransitionForeground {
    get => this.GetValue(TransitionForegroundProperty);
    set => this.SetValue(TransitionForegroundProperty, value);
  }

  /// <summary>
  /// Gets or sets the text transition mode.
  /// </summary>
  public AnimatedTextPresenterTransitionMode TransitionMode {
    get => this.GetValue(TransitionModeProperty);
    set => this.SetValue(TransitionModeProperty, value);
  }

  /// <summary>
  /// Gets or sets whether a text transition animates individual characters or tuple lines.
  /// </summary>
  public AnimatedTextPresenterTransitionScope TransitionScope {
    get => this.GetValue(TransitionScopeProperty);
    set => this.SetValue(TransitionScopeProperty, value);
  }

  /// <summary>
  /// The frozen copy keeps a running transition's colours stable if the source brush is mutated; an
  /// InvalidCastException falls back to the original brush instance.
  /// </summary>
  internal static IBrush? CaptureTextTransitionForeground(IBrush? foreground) {
    if (foreground is null)
      return null;

    try {
      return foreground.ToImmutable();
    } catch (global::System.InvalidCastException) {
      return foreground;
    }
  }

  private static string[] ConvertTextValue(string text) {
    var combiningCharacterIndices = global::System.Globalization.StringInfo.ParseCombiningCharacters(text);
    if (combiningCharacterIndices.Length == 0)
      return [];

    var textElements = new string[combiningCharacterIndices.Length];
    for (var index = 0; index < combiningCharacterIndices.Length; index++) {
      var start = combiningCharacterIndices[index];
      var end = index + 1 < combiningCharacterIndices.Length ? combiningCharacterIndices[index + 1] : text.Length;
      textElements[index] = text.Substring(start, end - start);
    }
    return textElements;
  }

  /// <summary>
  /// Null texts count as empty, and Line scope yields no parts. Character indices advance by each
  /// fragment's string length, so they are offsets into the old and new strings. Example:
  /// "1299"→"1300" gives prefix 1 and suffix 0, so the parts are the unchanged "1", then (2→3),
  /// (9→0) and (9→0).
  /// </summary>
  internal static TextTransitionPart[] CreateTextTransitionParts(string? oldText, string? newText, AnimatedTextPresenterTransitionScope transitionScope = AnimatedTextPresenterTransitionScope.Character) {
    oldText ??= string.Empty;
    newText ??= string.Empty;

    if (transitionScope == AnimatedTextPresenterTransitionScope.Line)
      return [];

    var oldParts = ConvertToUniformTextValue(oldText, transitionScope);
    var newParts = ConvertToUniformTextValue(newText, transitionScope);

    var prefixLength = 0;
    while (prefixLength < Math.Min(oldParts.Length, newParts.Length) && string.Equals(oldParts[prefixLength], newParts[prefixLength], StringComparison.Ordinal))
      prefixLength++;

    var suffixLength = 0;
    // The suffix search is capped by the shorter length minus the prefix, so prefix and suffix
    // never overlap. Example: "aa"→"aaa" gives prefix 2 and suffix 0, leaving one inserted "a".
    while (suffixLength < Math.Min(oldParts.Length, newParts.Length) - prefixLength &&
      string.Equals(oldParts[oldParts.Length - suffixLength - 1], newParts[newParts.Length - suffixLength - 1], StringComparison.Ordinal))
      suffixLength++;

    var changedOldCount = oldParts.Length - prefixLength - suffixLength;
    var changedNewCount = newParts.Length - prefixLength - suffixLength;
    var changedCount = Math.Max(changedOldCount, changedNewCount);

    // Identical element sequences need no parts.
    if (changedCount == 0)
      return [];

    var unchangedPrefix = GetTextTransitionFragment(newParts, 0, prefixLength);
    var unchangedSuffix = GetTextTransitionFragment(newParts, newParts.Length - suffixLength, suffixLength);

    // One slot for each changed pair, plus one for each non-empty unchanged fragment.
    var parts = new TextTransitionPart[changedCount + (unchangedPrefix.Length > 0 ? 1 : 0) + (unchangedSuffix.Length > 0 ? 1 : 0)];
    var partIndex = 0;
    var oldCharacterIndex = 0;
    var newCharacterIndex = 0;

    if (unchangedPrefix.Length > 0) {
      parts[partIndex++] = new TextTransitionPart(unchangedPrefix, unchangedPrefix, oldCharacterIndex, newCharacterIndex);
      oldCharacterIndex += unchangedPrefix.Length;
      newCharacterIndex += unchangedPrefix.Length;
    }

    // When both changed runs pass this check, they are aligned on their right edges. Example:
    // "99"→"100" pairs (""→"1"), (9→0) and (9→0), so the digits keep their places. Without
    // alignment the pairs would be (9→1), (9→0) and (""→0).
    var alignsFromTrailingEdge = IsNumericDigitValueWithoutSignificantNumericText(oldParts, prefixLength, changedOldCount) && IsNumericDigitValueWithoutSignificantNumericText(newParts, prefixLength, changedNewCount);
    var oldOffset = alignsFromTrailingEdge ? changedCount - changedOldCount : 0;
    var newOffset = alignsFromTrailingEdge ? changedCount - changedNewCount : 0;

    for (var i = 0; i < changedCount; i++) {
      var oldPartIndex = i - oldOffset;
      var newPartIndex = i - newOffset;
      // The shorter side is padded with empty strings, so each pair shows one element appearing,
      // disappearing or changing.
      var oldPart = oldPartIndex >= 0 && oldPartIndex < changedOldCount ? oldParts[prefixLength + oldPartIndex] : string.Empty;
      var newPart = newPartIndex >= 0 && newPartIndex < changedNewCount ? newParts[prefixLength + newPartIndex] : string.Empty;
      parts[partIndex++] = new TextTransitionPart(oldPart, newPart, oldCharacterIndex, newCharacterIndex);
      oldCharacterIndex += oldPart.Length;
      newCharacterIndex += newPart.Length;
    }

    // This is the last slot, so partIndex is not advanced.
    if (unchangedSuffix.Length > 0)
      parts[partIndex] = new TextTransitionPart(unchangedSuffix, unchangedSuffix, oldCharacterIndex, newCharacterIndex);

    return parts;
  }
}
