using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Metadata;
using Avalonia.Threading;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

/// <summary>
/// Represents a templated control that presents barcode content with optional header text.
/// </summary>
[TemplatePart(Name = "PART_HeaderPresenter", Type = typeof(ContentPresenter))]
[TemplatePart(Name = "PART_BarcodeHost", Type = typeof(Decorator), IsRequired = true)]
public class BarcodePresenter : TemplatedControl, INotifyDataErrorInfo
{
	private Decorator? hostDecorator;
	private BarcodeRenderer? barcodeControl;
	private string? encodingErrorMessage;
	private EventHandler<DataErrorsChangedEventArgs>? errorsChanged;
	private bool isRefreshPending;
	private CancellationTokenSource? refreshCancellationTokenSource;

	/// <summary>
	/// Identifies the <see cref="Header"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> HeaderProperty =
		AvaloniaProperty.Register<BarcodePresenter, object?>(nameof(Header));

	/// <summary>
	/// Identifies the <see cref="ModuleShapeKind"/> property.
	/// </summary>
	public static readonly StyledProperty<BarcodeShapeKind> ModuleShapeKindProperty =
		AvaloniaProperty.Register<BarcodePresenter, BarcodeShapeKind>(nameof(ModuleShapeKind), BarcodeShapeKind.Default);

	/// <summary>
	/// Identifies the <see cref="PrimaryAccent"/> property.
	/// </summary>
	public static readonly StyledProperty<IBrush?> PrimaryAccentProperty =
		AvaloniaProperty.Register<BarcodePresenter, IBrush?>(nameof(PrimaryAccent));

	/// <summary>
	/// Identifies the <see cref="HeaderTemplate"/> property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> HeaderTemplateProperty =
		AvaloniaProperty.Register<BarcodePresenter, IDataTemplate?>(nameof(HeaderTemplate));

	/// <summary>
	/// Identifies the <see cref="SecondaryAccent"/> property.
	/// </summary>
	public static readonly StyledProperty<IBrush?> SecondaryAccentProperty =
		AvaloniaProperty.Register<BarcodePresenter, IBrush?>(nameof(SecondaryAccent));

	/// <summary>
	/// Identifies the <see cref="SupplementValue"/> property.
	/// </summary>
	public static readonly StyledProperty<string?> SupplementValueProperty =
		AvaloniaProperty.Register<BarcodePresenter, string?>(nameof(SupplementValue));

	/// <summary>
	/// Identifies the <see cref="Symbology"/> property.
	/// </summary>
	public static readonly StyledProperty<BarcodeSymbologyBase?> SymbologyProperty =
		AvaloniaProperty.Register<BarcodePresenter, BarcodeSymbologyBase?>(nameof(Symbology));

	/// <summary>
	/// Identifies the <see cref="UseThemeColors"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> UseThemeColorsProperty =
		AvaloniaProperty.Register<BarcodePresenter, bool>(nameof(UseThemeColors), false);

	/// <summary>
	/// Identifies the <see cref="Value"/> property.
	/// </summary>
	public static readonly StyledProperty<string?> ValueProperty =
		AvaloniaProperty.Register<BarcodePresenter, string?>(nameof(Value));

	/// <summary>
	/// Identifies the <see cref="ValueFontFamily"/> property.
	/// </summary>
	public static readonly StyledProperty<FontFamily> ValueFontFamilyProperty =
		AvaloniaProperty.Register<BarcodePresenter, FontFamily>(
			nameof(ValueFontFamily),
			defaultValue: GetInitialValueFontFamily());

	/// <summary>
	/// Identifies the <see cref="ValueFontSize"/> property.
	/// </summary>
	public static readonly StyledProperty<double> ValueFontSizeProperty =
		AvaloniaProperty.Register<BarcodePresenter, double>(nameof(ValueFontSize), BarcodeEncodingRequest.DefaultValueFontSize);

	/// <summary>
	/// Identifies the <see cref="ValueForeground"/> property.
	/// </summary>
	public static readonly StyledProperty<IBrush?> ValueForegroundProperty =
		AvaloniaProperty.Register<BarcodePresenter, IBrush?>(nameof(ValueForeground));

	/// <summary>
	/// Identifies the <see cref="ZoomLevel"/> property.
	/// </summary>
	public static readonly StyledProperty<double> ZoomLevelProperty =
		AvaloniaProperty.Register<BarcodePresenter, double>(nameof(ZoomLevel), 1d, validate: DoubleExtensions.IsNonnegative);

	/// <summary>
	/// Initializes static members of the <see cref="BarcodePresenter"/> class.
	/// </summary>
	static BarcodePresenter() {
		// Value, supplement and symbology both resize and redraw the control, because the
		// renderer's measured size comes from the render data.
		Layoutable.AffectsMeasure<BarcodePresenter>(SupplementValueProperty, SymbologyProperty, ValueProperty);
		Visual.AffectsRender<BarcodePresenter>(SupplementValueProperty, SymbologyProperty, ValueProperty);

		ForegroundProperty.Changed.AddClassHandler<BarcodePresenter>((x, _) => x.RefreshRenderData());
		HeaderProperty.Changed.AddClassHandler<BarcodePresenter>((x, e) => x.OnHeaderPropertyChanged(e));
		ModuleShapeKindProperty.Changed.AddClassHandler<BarcodePresenter>((x, _) => x.RequestRefreshRenderData());
		PrimaryAccentProperty.Changed.AddClassHandler<BarcodePresenter>((x, _) => x.RequestRefreshRenderData());
		SecondaryAccentProperty.Changed.AddClassHandler<BarcodePresenter>((x, _) => x.RequestRefreshRenderData());
		SupplementValueProperty.Changed.AddClassHandler<BarcodePresenter>((x, _) => x.RequestRefreshRenderData());
		SymbologyProperty.Changed.AddClassHandler<BarcodePresenter>((x, e) => x.OnSymbologyPropertyChanged(e));
		UseThemeColorsProperty.Changed.AddClassHandler<BarcodePresenter>((x, _) => x.RequestRefreshRenderData());
		ValueProperty.Changed.AddClassHandler<BarcodePresenter>((x, _) => x.RequestRefreshRenderData());
		ValueFontFamilyProperty.Changed.AddClassHandler<BarcodePresenter>((x, _) => x.RequestRefreshRenderData());
		ValueFontSizeProperty.Changed.AddClassHandler<BarcodePresenter>((x, _) => x.RequestRefreshRenderData());
		ValueForegroundProperty.Changed.AddClassHandler<BarcodePresenter>((x, _) => x.RequestRefreshRenderData());
	}

	/// <summary>
	/// Gets or sets optional header content.
	/// </summary>
	public object? Header {
		get => GetValue(HeaderProperty);
		set => SetValue(HeaderProperty, value);
	}

	/// <summary>
	/// Gets or sets the default module shape when a module does not provide its own override.
	/// </summary>
	public BarcodeShapeKind ModuleShapeKind {
		get => GetValue(ModuleShapeKindProperty);
		set => SetValue(ModuleShapeKindProperty, value);
	}

	/// <summary>
	/// Gets or sets the data template used to present header content.
	/// </summary>
	public IDataTemplate? HeaderTemplate {
		get => GetValue(HeaderTemplateProperty);
		set => SetValue(HeaderTemplateProperty, value);
	}

	/// <summary>
	/// Gets or sets a symbology-specific primary accent role brush.
	/// </summary>
	public IBrush? PrimaryAccent {
		get => GetValue(PrimaryAccentProperty);
		set => SetValue(PrimaryAccentProperty, value);
	}

	/// <summary>
	/// Occurs when binding validation errors change.
	/// </summary>
	event EventHandler<DataErrorsChangedEventArgs>? INotifyDataErrorInfo.ErrorsChanged {
		add => this.errorsChanged += value;
		remove => this.errorsChanged -= value;
	}

	/// <summary>
	/// Gets a value indicating whether the instance currently has validation errors.
	/// </summary>
	bool INotifyDataErrorInfo.HasErrors => !string.IsNullOrEmpty(this.encodingErrorMessage);

	/// <summary>
	/// Gets the current validation errors for the specified property path.
	/// </summary>
	/// <param name="propertyName">The property path to query.</param>
	/// <returns>The current validation errors.</returns>
	IEnumerable INotifyDataErrorInfo.GetErrors(string? propertyName) {
		// The && binds tighter than the pattern, so errors are reported only for Value, an empty
		// name or null (whole object), and only while a message is set.
		if (propertyName is nameof(Value) or "" or null && !string.IsNullOrEmpty(this.encodingErrorMessage)) {
			return new[] { this.encodingErrorMessage };
		}

		return Array.Empty<string>();
	}

	/// <summary>
	/// Applies a style or template to the control.
	/// </summary>
	/// <param name="e">Template application arguments.</param>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);

		// Get throws when the required host part is missing from the template.
		this.HostDecorator = e.NameScope.Get<Decorator>("PART_BarcodeHost");
	}

	/// <summary>
	/// Gets an <see cref="AutomationPeer"/> for this instance.
	/// </summary>
	/// <returns>A peer object for this instance.</returns>
	protected override AutomationPeer OnCreateAutomationPeer() {
		return new BarcodePresenterAutomationPeer(this);
	}

	/// <summary>
	/// Gets or sets a symbology-specific secondary accent role brush.
	/// </summary>
	public IBrush? SecondaryAccent {
		get => GetValue(SecondaryAccentProperty);
		set => SetValue(SecondaryAccentProperty, value);
	}

	/// <summary>
	/// Gets or sets an optional supplement value rendered adjacent to the primary barcode payload.
	/// </summary>
	public string? SupplementValue {
		get => GetValue(SupplementValueProperty);
		set => SetValue(SupplementValueProperty, value);
	}

	/// <summary>
	/// Gets or sets the barcode symbology implementation.
	/// </summary>
	[Content]
	public BarcodeSymbologyBase? Symbology {
		get => GetValue(SymbologyProperty);
		set => SetValue(SymbologyProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether theme colors should be used explicitly for barcode rendering instead of the presenter foreground.
	/// </summary>
	public bool UseThemeColors {
		get => GetValue(UseThemeColorsProperty);
		set => SetValue(UseThemeColorsProperty, value);
	}

	/// <summary>
	/// Gets or sets the barcode data to encode and render.
	/// </summary>
	public string? Value {
		get => GetValue(ValueProperty);
		set => SetValue(ValueProperty, value);
	}

	/// <summary>
	/// Gets or sets the font family used to render value text.
	/// </summary>
	public FontFamily ValueFontFamily {
		get => GetValue(ValueFontFamilyProperty);
		set => SetValue(ValueFontFamilyProperty, value);
	}

	/// <summary>
	/// Gets or sets the font size used to render value text.
	/// </summary>
	public double ValueFontSize {
		get => GetValue(ValueFontSizeProperty);
		set => SetValue(ValueFontSizeProperty, value);
	}

	/// <summary>
	/// Gets or sets the brush used to render value text.
	/// </summary>
	public IBrush? ValueForeground {
		get => GetValue(ValueForegroundProperty);
		set => SetValue(ValueForegroundProperty, value);
	}

	/// <summary>
	/// Gets or sets the zoom multiplier applied to the barcode render size.
	/// </summary>
	/// <remarks>A value of <c>1.0</c> preserves the resolved barcode size. Values below <c>1.0</c> reduce the size while values above <c>1.0</c> enlarge it.</remarks>
	public double ZoomLevel {
		get => GetValue(ZoomLevelProperty);
		set => SetValue(ZoomLevelProperty, value);
	}

	/// <summary>
	/// Gets the current host decorator.
	/// </summary>
	private Decorator? HostDecorator {
		get => this.hostDecorator;
		set {
			// The renderer is created once and moved between template hosts; detaching it from the
			// old decorator first keeps it from having two visual parents when the template is
			// reapplied.
			if (!ReferenceEquals(this.hostDecorator, value)) {
				if (this.hostDecorator is not null) {
					this.hostDecorator.Child = null;
				}

				this.hostDecorator = value;

				if (this.hostDecorator is not null) {
					this.hostDecorator.Child = this.BarcodeControl;
				}
			}
		}
	}

	/// <summary>
	/// Creates a new <see cref="BarcodeEncodingRequest"/>.
	/// </summary>
	/// <param name="value">The primary barcode value.</param>
	/// <param name="supplementValue">The optional supplement value.</param>
	/// <returns>The configured encoding request.</returns>
	private BarcodeEncodingRequest CreateEncodingRequest(string? value, string? supplementValue = null) {
		// A null value is encoded as an empty string, and a missing Foreground falls back to black
		// so the modules always have a brush.
		return new BarcodeEncodingRequest(value ?? string.Empty) {
			Foreground = this.Foreground ?? Brushes.Black,
			Background = Brushes.Transparent,
			ModuleShapeKind = this.ModuleShapeKind,
			PrimaryAccent = this.PrimaryAccent,
			SecondaryAccent = this.SecondaryAccent,
			SupplementValue = supplementValue,
			ValueFontFamily = this.ValueFontFamily,
			ValueFontSize = this.ValueFontSize,
			ValueForeground = this.ValueForeground,
		};
	}

	/// <summary>
	/// Gets the initial value font family from the current theme.
	/// </summary>
	/// <returns>The initial value font family, or <c>null</c> when the current theme provides none.</returns>
	private static FontFamily GetInitialValueFontFamily() {
		// Returns null when no theme is current, even though the property type is non-nullable;
		// consumers of ValueFontFamily must tolerate that.
		return
			ModernTheme.TryGetCurrent(out var theme) &&
			theme.Definition?.BarcodeFontFamily is FontFamily barcodeFontFamily
			? barcodeFontFamily
			: null!;
	}

	/// <summary>
	/// Raises an asynchronous encoding refresh.
	/// </summary>
	private async void RaiseRefreshRenderData() {
		// The flag is cleared before the refresh runs, so property changes made while this encode
		// is awaited post a new refresh instead of being dropped.
		this.isRefreshPending = false;

		await this.RefreshRenderDataAsync();
	}

	/// <summary>
	/// Resolves the validation message for the rendered barcode data.
	/// </summary>
	/// <param name="renderData">The current render data.</param>
	/// <returns>The validation message, or <c>null</c> when the barcode is valid.</returns>
	private static string? ResolveValidationMessage(BarcodeRenderData? renderData) {
		return renderData?.ValidationResult?.IsValid == false
			? renderData.ValidationResult.ErrorMessage
			: null;
	}

	/// <summary>
	/// Requests a refresh when render data already exists.
	/// </summary>
	private void RefreshRenderData() {
		// Foreground changes only trigger a refresh once render data exists; before the first
		// encode, the pending initial refresh will already read the current Foreground.
		if (this.BarcodeControl.RenderData is not null) {
			// Query new render data
			this.RequestRefreshRenderData();
		}
	}

	/// <summary>
	/// Handles a change to the <see cref="Header"/> property.
	/// </summary>
	/// <param name="e">The property change data.</param>
	private void OnHeaderPropertyChanged(AvaloniaPropertyChangedEventArgs e) {
		// A header that is itself a logical element is attached as a logical child, so it inherits
		// resources and data context; the old one is removed so only the current header stays
		// attached.
		if (e.OldValue is ILogical oldLogicalHeader) {
			this.LogicalChildren.Remove(oldLogicalHeader);
		}

		if (e.NewValue is ILogical newLogicalHeader) {
			this.LogicalChildren.Add(newLogicalHeader);
		}
	}

	/// <summary>
	/// Handles a change to the nested <see cref="Symbology"/> property graph.
	/// </summary>
	/// <param name="sender">The object that raised the event.</param>
	/// <param name="e">The property change data.</param>
	private void OnSymbologyCustomizablePropertyChanged(object? sender, PropertyChangedEventArgs e) {
		this.RequestRefreshRenderData();
	}

	/// <summary>
	/// Handles a change to the <see cref="Symbology"/> property.
	/// </summary>
	/// <param name="e">The property change data.</param>
	private void OnSymbologyPropertyChanged(AvaloniaPropertyChangedEventArgs e) {
		// Unsubscribing from the old symbology keeps a detached symbology from holding this
		// presenter alive and from triggering refreshes on it.
		if (e.OldValue is BarcodeSymbologyBase oldSymbology) {
			oldSymbology.PropertyChanged -= this.OnSymbologyCustomizablePropertyChanged;
		}
		
		if (e.NewValue is BarcodeSymbologyBase newSymbology) {
			newSymbology.PropertyChanged += this.OnSymbologyCustomizablePropertyChanged;
		}

		this.RequestRefreshRenderData();
	}

	/// <summary>
	/// Requests a barcode encoding refresh.
	/// </summary>
	private void RequestRefreshRenderData() {
		// Coalesces bursts of property changes into a single posted refresh; for example, setting
		// Value, SupplementValue and Symbology in one pass queues only one encode.
		if (this.isRefreshPending) {
			return;
		}

		this.isRefreshPending = true;

		// Posting defers encoding until the current batch of property sets finishes, so the encode
		// sees all of them together rather than a half-updated state.
		Dispatcher.UIThread.Post(
			this.RaiseRefreshRenderData,
			DispatcherPriority.Normal);
	}

	/// <summary>
	/// Raises the <see cref="errorsChanged"/> event.
	/// </summary>
	/// <param name="propertyName">The property whose errors changed.</param>
	private void RaiseErrorsChanged(string propertyName) {
		this.errorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
	}

	/// <summary>
	/// Refreshes the render data used by the barcode control.
	/// </summary>
	private async Task RefreshRenderDataAsync() {
		// Cancelling the previous source makes an in-flight CreateRenderDataAsync from an older
		// request throw OperationCanceledException, so a slow encode of a stale value can never
		// overwrite newer render data. The old source is replaced rather than reused because a
		// cancelled token cannot be reset.
		this.refreshCancellationTokenSource?.Cancel();
		this.refreshCancellationTokenSource = new CancellationTokenSource();

		try {
			if (this.Symbology is BarcodeSymbologyBase symbology) {
				// Synchronous render data for an empty value gives the renderer a size and
				// background at once, while the real value is still being encoded asynchronously.
				if (this.BarcodeControl.RenderData is null) {
					// Establish initial render data without blocking
					var initialRenderData = symbology.CreateRenderData(CreateEncodingRequest(null));
					this.SetRenderData(initialRenderData);
				}

				// A null Value leaves whatever render data is already present, which is either the
				// empty-value data from above or the last successful encode.
				if (this.Value is string value) {
					// Encode value and push to control
					var encodingRequest = CreateEncodingRequest(value, this.SupplementValue);
					var renderData = await symbology.CreateRenderDataAsync(encodingRequest, this.refreshCancellationTokenSource.Token);

					this.SetRenderData(renderData);
				}
			}
			else {
				this.SetRenderData(null);
			}
		}
		catch (OperationCanceledException) {
			// Ignore
		}
	}

	/// <summary>
	/// Updates the current render data and synchronizes validation state.
	/// </summary>
	/// <param name="renderData">The render data to assign.</param>
	private void SetRenderData(BarcodeRenderData? renderData) {
		this.BarcodeControl.RenderData = renderData;

		// Update validation errors
		var newMessage = ResolveValidationMessage(renderData);

		// ErrorsChanged is raised only when the message actually changes, with an empty name
		// meaning all properties, which matches the names GetErrors answers for.
		if (this.encodingErrorMessage != newMessage) {
			this.encodingErrorMessage = newMessage;
			this.RaiseErrorsChanged(string.Empty);
		}

		// Check if tooltip needs to be updated and default to no tooltip when missing
		if (this.barcodeControl is not null) {
			if (!string.IsNullOrEmpty(newMessage)) {
				ToolTip.SetTip(this, newMessage);
			}
			else {
				this.ClearValue(ToolTip.TipProperty);
			}
		}
	}

	/// <summary>
	/// Gets the current barcode control instance.
	/// </summary>
	private BarcodeRenderer BarcodeControl => this.barcodeControl ??= new BarcodeRenderer();

	/// <summary>
	/// Renders barcode visuals rapidly.
	/// </summary>
	private class BarcodeRenderer : Control
	{
		private BarcodeRenderData? renderData;

		/// <summary>
		/// Draws a crossed-out error module.
		/// </summary>
		/// <param name="drawingContext">The <see cref="DrawingContext"/> to use.</param>
		/// <param name="module">The module to draw.</param>
		/// <param name="foreground">The foreground brush to use.</param>
		private static void DrawCrossedOutErrorModule(
			DrawingContext drawingContext,
			BarcodeModule module,
			IBrush foreground) {
			// Draw diagonal lines through modules with an error kind
			using (drawingContext.PushOpacity(0.4)) {
				var moduleBounds = module.Bounds;
				// A half-unit inset keeps the one-unit pen stroke inside the module bounds; for
				// example, a module at 0..10 is outlined from 0.5 to 9.5.
				var startPoint = new Point(moduleBounds.Left + 0.5, moduleBounds.Top + 0.5);
				var endPoint = new Point(moduleBounds.Right - 0.5, moduleBounds.Bottom - 0.5);

				var errorModulePen = new Pen(foreground);
				drawingContext.DrawRectangle(errorModulePen, new Rect(startPoint, endPoint));

				drawingContext.DrawLine(errorModulePen, startPoint, endPoint);
				drawingContext.DrawLine(errorModulePen, new Point(startPoint.X, endPoint.Y), new Point(endPoint.X, startPoint.Y));
			}
		}

		/// <summary>
		/// Draws a shape decoration.
		/// </summary>
		/// <param name="drawingContext">The <see cref="DrawingContext"/> to use.</param>
		/// <param name="decoration">The decoration to draw.</param>
		private static void DrawShapeDecoration(
			DrawingContext drawingContext,
			BarcodeShapeDecoration decoration) {
			var decorationBrush = decoration.Brush;

			if (decorationBrush is null) {
				return;
			}

			var decorationBounds = decoration.Bounds;
			var strokeThickness = decoration.StrokeThickness;
			Pen? decorationPen = null;

			// A stroked decoration draws only its outline with the brush, with no fill, and is
			// deflated by half the stroke so that the outer edge of the stroke lies on the
			// original bounds; for example, a thickness of 2 insets each side by 1.
			if (strokeThickness > 0) {
				decorationPen = new Pen(decorationBrush, strokeThickness);
				decorationBrush = null;

				var inset = strokeThickness / 2;
				decorationBounds = decorationBounds.Inflate(-inset);
			}

			var streamGeometry = new StreamGeometry();
			using (var streamGeometryContext = streamGeometry.Open()) {
				// Draw single shape
				BarcodeShapeHelper.AddShapeToGeometry(
					streamGeometryContext,
					decorationBounds,
					decoration.ShapeKind,
					0);
			}

			drawingContext.DrawGeometry(decorationBrush, decorationPen, streamGeometry);
		}

		/// <summary>
		/// Draws a text decoration.
		/// </summary>
		/// <param name="drawingContext">The <see cref="DrawingContext"/> to use.</param>
		/// <param name="decoration">The decoration to draw.</param>
		/// <param name="foreground">The foreground brush to use.</param>
		private static void DrawTextDecoration(
			DrawingContext drawingContext,
			BarcodeTextDecoration decoration,
			IBrush foreground) {
			if (!string.IsNullOrEmpty(decoration.Text)) {
				// Resolve shaped text run
				var shapedTextRun = decoration.CreateShapedTextRun(foreground);
				// Centres the shaped text within the decoration bounds in both directions; text
				// wider than its bounds gives a negative offset and spills out equally on both
				// sides.
				var left = decoration.Bounds.X + (decoration.Bounds.Width - shapedTextRun.Size.Width) / 2;
				var top = decoration.Bounds.Y + (decoration.Bounds.Height - shapedTextRun.Size.Height) / 2;

				// Draw
				shapedTextRun.Draw(drawingContext, new Point(left, top));
			}
		}

		/// <summary>
		/// Measures the control.
		/// </summary>
		/// <param name="availableSize">The available size.</param>
		/// <returns>A <see cref="Size"/> representing the measured size.</returns>
		protected override Size MeasureOverride(Size availableSize) {
			// Report the render data size when available
			return this.renderData?.Size ?? base.MeasureOverride(availableSize);
		}

		/// <summary>
		/// Renders visuals.
		/// </summary>
		/// <param name="context">The draw context used during rendering.</param>
		public override void Render(DrawingContext context) {
			if (this.renderData is null) {
				return;
			}

			// Every non-error module and every unbrushed shape decoration share one geometry, so
			// the barcode body is filled with a single DrawGeometry call.
			StreamGeometry? modulesGeometry = null;
			StreamGeometryContext? modulesGeometryContext = null;

			// Draw background
			context.DrawRectangle(this.renderData.Background, pen: null, new Rect(this.Bounds.Size));

			// Draw barcode modules
			if (this.renderData.Modules.Count > 0) {
				var defaultShapeKind = this.renderData.ModuleShapeKind;
				List<BarcodeModule>? roundedRectangleModules = null;

				try {
					foreach (var module in this.renderData.Modules) {
						if (module.Kind == BarcodeModuleKind.Error) {
							// Draw diagonal lines through modules with an error kind
							DrawCrossedOutErrorModule(
								context,
								module,
								this.renderData.Foreground);
						}
						else {
							// Resolve shape kind
							var moduleShapeKind = BarcodeShapeHelper.ResolveModuleShapeKind(module, defaultShapeKind);

							// Rounded-rectangle modules are collected and added together, because
							// the helper takes the whole list at once rather than one module at a
							// time.
							if (moduleShapeKind == BarcodeShapeKind.RoundedRectangle) {
								// Batch rounded rectangle modules
								roundedRectangleModules ??= [];
								roundedRectangleModules.Add(module);
							}
							else {
								// Ensure module geometry and context exists
								modulesGeometry ??= new StreamGeometry();
								modulesGeometryContext ??= modulesGeometry.Open();

								// Add shape to module geometry
								BarcodeShapeHelper.AddShapeToGeometry(
									modulesGeometryContext,
									module.Bounds,
									moduleShapeKind,
									0);
							}
						}
					}

					if (roundedRectangleModules?.Count > 0) {
						modulesGeometry ??= new StreamGeometry();
						modulesGeometryContext ??= modulesGeometry.Open();

						BarcodeShapeHelper.AddRoundedRectangleModulesToGeometry(modulesGeometryContext, roundedRectangleModules);
					}

					// Add shape decorations without their own brush to module geometry
					foreach (var decoration in this.renderData.Decorations.OfType<BarcodeShapeDecoration>().Where(static d => d.Brush is null)) {
						modulesGeometry ??= new StreamGeometry();
						modulesGeometryContext ??= modulesGeometry.Open();

						// Add shape to module geometry
						BarcodeShapeHelper.AddShapeToGeometry(
							modulesGeometryContext,
							decoration.Bounds,
							decoration.ShapeKind,
							decoration.StrokeThickness);
					}
				}
				finally {
					// The geometry context must be closed before the geometry is drawn; closing it
					// in finally also closes it if adding shapes throws.
					modulesGeometryContext?.Dispose();
				}
			}

			// Draw decorations
			foreach (var decoration in this.renderData.Decorations) {
				if (decoration is BarcodeShapeDecoration shapeDecoration) {
					if (shapeDecoration.Brush is not null) {
						// Drawing will open separate shape's geometry context to draw alone
						DrawShapeDecoration(context, shapeDecoration);
					}
				}
				else if (decoration is BarcodeTextDecoration textDecoration) {
					DrawTextDecoration(
						context,
						textDecoration,
						this.renderData.Foreground);
				}
			}

			// Draw module geometry
			if (modulesGeometry is not null) {
				// Module geometry is drawn last, on top of the background, the error crosses and
				// the decorations.
				context.DrawGeometry(this.renderData.Foreground, pen: null, modulesGeometry);
			}
		}

		/// <summary>
		/// Gets or sets the render data to draw.
		/// </summary>
		public BarcodeRenderData? RenderData {
			get => this.renderData;
			set {
				// Reassigning the same instance does nothing; a new instance always triggers both
				// a re-measure and a redraw, since its size may differ.
				if (!ReferenceEquals(this.renderData, value)) {
					this.renderData = value;
					this.InvalidateMeasure();
					this.InvalidateVisual();
				}
			}
		}
	}
}
