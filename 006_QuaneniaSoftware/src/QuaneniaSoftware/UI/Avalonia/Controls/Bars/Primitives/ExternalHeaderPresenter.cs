using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using System;
using System.ComponentModel;
using QuaneniaSoftware.Properties.Bars;
using System.Text;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>Represents an host element for external bar header content.</summary>
[ToolboxItem(false)]
[PseudoClasses(":indented-content")]
public class ExternalHeaderPresenter : TemplatedControl
{
	/// <summary>
	/// This is a floor on the measured size and is combined with the template's size in
	/// MeasureOverride. It starts empty, so until SetRequestedSize is called it has no effect.
	/// </summary>
	private Size requestedSize;

	/// <summary>Identifies the <see cref="CanIndentContent"/> dependency property.</summary>
	public static readonly StyledProperty<bool> CanIndentContentProperty;

	/// <summary>Identifies the <see cref="CanShowImage"/> dependency property.</summary>
	public static readonly StyledProperty<bool> CanShowImageProperty;

	/// <summary>Identifies the <see cref="ExternalHeaderPresenter"/> dependency property.</summary>
	internal static readonly AttachedProperty<ExternalHeaderPresenter?> ExternalHeaderPresenterProperty;

	/// <summary>Identifies the <see cref="HasImage"/> dependency property.</summary>
	public static readonly StyledProperty<bool> HasImageProperty;

	/// <summary>Identifies the <see cref="HasLabel"/> dependency property.</summary>
	public static readonly StyledProperty<bool> HasLabelProperty;

	/// <summary>
	/// Identifies the <see cref="Label"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string> LabelProperty;
	
	/// <summary>Identifies the <see cref="SmallIcon"/> dependency property.</summary>
	public static readonly StyledProperty<object?> SmallIconProperty;

	/// <summary>
	/// Identifies the <see cref="SourceElement"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<Control?> SourceElementProperty;

	/// <summary>Initializes the <see cref="ExternalHeaderPresenter"/> class.</summary>
	static ExternalHeaderPresenter()
	{
		// Register dependency properties
		CanIndentContentProperty = AvaloniaProperty.Register<ExternalHeaderPresenter, bool>(nameof(CanIndentContent), false);
		// This defaults to true, so HasImage depends only on SmallIcon until an image is turned
		// off explicitly.
		CanShowImageProperty = AvaloniaProperty.Register<ExternalHeaderPresenter, bool>(nameof(CanShowImage), true);
		ExternalHeaderPresenterProperty = AvaloniaProperty.RegisterAttached<Visual, ExternalHeaderPresenter>("ExternalHeaderPresenter", typeof(ExternalHeaderPresenter), default, false, global::Avalonia.Data.BindingMode.OneWay, null);
		HasImageProperty = AvaloniaProperty.Register<ExternalHeaderPresenter, bool>(nameof(HasImage), false);
		HasLabelProperty = AvaloniaProperty.Register<ExternalHeaderPresenter, bool>(nameof(HasLabel), false);
		// Label shares the service-level label property but coerces every value into the display
		// format. Label therefore never holds the raw source text once it is non-empty.
		LabelProperty = BarControlService.LabelProperty.AddOwner<ExternalHeaderPresenter>(new StyledPropertyMetadata<string>(coerce: ConvertToDisplayLabelFormat));
		SmallIconProperty = BarControlService.SmallIconProperty.AddOwner<ExternalHeaderPresenter>();
		SourceElementProperty = AvaloniaProperty.Register<ExternalHeaderPresenter, Control?>(nameof(SourceElement), default);

		// Register class handlers
		CanIndentContentProperty.Changed.AddClassHandler<ExternalHeaderPresenter>((x, e) => x.UpdatePseudoClasses());
		// HasImage is derived from both CanShowImage and SmallIcon, so a change to either one
		// recomputes it. A change to HasImage then updates the pseudo-class and the layout.
		CanShowImageProperty.Changed.AddClassHandler<ExternalHeaderPresenter>((x, e) => x.UpdateHasImage());
		HasImageProperty.Changed.AddClassHandler<ExternalHeaderPresenter>((x, e) => x.OnHasImagePropertyChanged());
		HasLabelProperty.Changed.AddClassHandler<ExternalHeaderPresenter>((x, e) => x.UpdatePseudoClasses());
		// A label change recomputes HasLabel before it invalidates the ribbon layout, so the new
		// header size is measured with its current state.
		LabelProperty.Changed.AddClassHandler<ExternalHeaderPresenter>((x, e) => x.OnLabelPropertyChanged());
		SmallIconProperty.Changed.AddClassHandler<ExternalHeaderPresenter>((x, e) => x.UpdateHasImage());
		SourceElementProperty.Changed.AddClassHandler<ExternalHeaderPresenter>((x, e) => x.OnSourceElementPropertyChanged(e));

		// Configure screen tip properties
		ScreenTipService.ConfigureScreenTipProperties<ExternalHeaderPresenter>();
	}

	/// <summary>
	/// Attaches the presenter to the specified source element.
	/// </summary>
	/// <param name="hostPanel">The <see cref="Panel"/> control that is hosting the presenter.</param>
	/// <param name="sourceElement">The <see cref="Control"/> to which this instance is being attached.</param>
	/// <exception cref="ArgumentNullException"></exception>
	internal void Attach(Panel hostPanel, Control sourceElement)
	{
		// Both arguments are checked before any change is made, so a failed call never leaves the
		// presenter half added to a panel.
		ArgumentNullException.ThrowIfNull(hostPanel, nameof(hostPanel));
		ArgumentNullException.ThrowIfNull(sourceElement, nameof(sourceElement));

		// The presenter is added to the host panel before SourceElement is set, so the
		// property-change handler runs once the presenter is already in the tree.
		hostPanel.Children.Add(this);
		SourceElement = sourceElement;
	}

	private static string ConvertToDisplayLabelFormat(AvaloniaObject obj, string value)
	{
		// Null and empty values skip formatting and pass through unchanged. The format is applied
		// only to real text, which keeps HasLabel false for a missing label.
		if (value?.Length > 0)
		{
			var textFormatted = value;
			return SR.GetString(SRName.UIExternalHeaderFormatText, textFormatted);
		}

		return value;
	}

	/// <summary>
	/// Detaches the presenter from the current source element.
	/// </summary>
	internal void Detach()
	{
		// No visual parent means the presenter was never hosted, or it has already been removed.
		// Clearing SourceElement still unbinds it from the old source element.
		var hostPanel = this.GetVisualParent<Panel>();
		if (hostPanel is not null)
			hostPanel.Children.Remove(this);

		SourceElement = null;
	}

	private void InvalidateRibbonExternalHeaderMeasureOrLayout()
	{
		// No RibbonControlGroup ancestor means there is nothing to relayout, and the call does
		// nothing.
		var bar = this.FindAncestorOfType<RibbonControlGroup>();
		if (bar is not null)
		{
			// The header measures of the group are invalidated together, not just this one,
			// because sibling headers can receive requested sizes derived from each other.
			bar.InvalidateAllExternalHeaderMeasure();
			bar.InvalidateItemsHostPanelLayout();
		}
	}

	private void OnHasImagePropertyChanged()
	{
		UpdatePseudoClasses();
		this.InvalidateRibbonExternalHeaderMeasureOrLayout();
	}

	private void OnLabelPropertyChanged()
	{
		UpdateHasLabel();
		this.InvalidateRibbonExternalHeaderMeasureOrLayout();
	}

	private void OnSourceElementPropertyChanged(AvaloniaPropertyChangedEventArgs e)
	{
		// The old element is unbound before the new one is bound. Otherwise the shared bindings
		// would keep following the previous source, and that source would keep pointing back at
		// this presenter.
		var oldValue = e.OldValue as Control;
		if (oldValue is not null)
		{
			// This property list must stay identical to the one bound below, or some bindings
			// would outlive a detach.
			BarsHelper.ClearParentElementPropertyBindings(
				this,
				BarControlService.LabelProperty,
				BarControlService.RootBarControlProperty,
				BarControlService.SmallIconProperty,
				StyledElement.DataContextProperty,
				InputElement.IsEnabledProperty,
				Visual.IsVisibleProperty,
				ToolTip.ServiceEnabledProperty,
				ToolTip.TipProperty
			);

			// Clear the ExternalHeaderPresenter property
			oldValue.ClearValue(ExternalHeaderPresenterProperty);
		}

		var newValue = e.NewValue as Control;
		if (newValue is not null)
		{
			// Set the ExternalHeaderPresenter property
			SetExternalHeaderPresenter(newValue, this);
			
			// Bind to the source element's properties
			BarsHelper.BindToPropertiesFromParentElement(
				this,
				newValue,
				BarControlService.LabelProperty,
				BarControlService.RootBarControlProperty,
				BarControlService.SmallIconProperty,
				StyledElement.DataContextProperty,
				InputElement.IsEnabledProperty,
				Visual.IsVisibleProperty,
				ToolTip.ServiceEnabledProperty,
				ToolTip.TipProperty
			);
		}
	}

	/// <summary>
	/// Sets the minimum size the presenter will request when it is measured.
	/// </summary>
	/// <param name="newRequestedSize">The requested size.</param>
	internal void SetRequestedSize(Size newRequestedSize)
	{
		// An equal size is ignored so that repeated calls during a layout pass do not trigger a
		// remeasure loop.
		if (this.requestedSize != newRequestedSize)
		{
			this.requestedSize = newRequestedSize;

			this.InvalidateMeasure();
		}
	}

	/// <summary>
	/// Returns a value indicating if a presenter should be attached to the specified source element.
	/// </summary>
	/// <param name="sourceElement">The control to be examined.</param>
	/// <returns>
	/// <see langword="true"/> if a presenter should be attached to the source element; otherwise, <see langword="false"/>.
	/// </returns>
	internal static bool ShouldAttachPresenter(Control sourceElement)
	{
		return BarControlService.GetHasExternalHeader(sourceElement);
	}

	private void UpdateHasImage()
	{
		HasImage = (CanShowImage) && (this.SmallIcon is not null);
	}

	private void UpdateHasLabel()
	{
		HasLabel = !string.IsNullOrEmpty(Label);
	}

	private void UpdatePseudoClasses()
	{
		// The content is indented only when there is something to indent past, meaning an image or
		// a label.
		PseudoClasses.Set(":indented-content", CanIndentContent && (HasImage || HasLabel));
	}

	/// <summary>
	/// Gets or sets a value indicating if the content of the header should be indented.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if the content of the header should be
	/// indented; otherwise, <see langword="false"/>.
	/// </value>
	public bool CanIndentContent
	{
		get => GetValue(CanIndentContentProperty);
		set => SetValue(CanIndentContentProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating if the header can show an image.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if the header can show an image; otherwise, <see langword="false"/>.
	/// </value>
	public bool CanShowImage
	{
		get => GetValue(CanShowImageProperty);
		set => SetValue(CanShowImageProperty, value);
	}

	/// <summary>
	/// Gets the value of the <see cref="ExternalHeaderPresenterProperty"/> dependency property.
	/// </summary>
	/// <param name="obj">The object from which the property value is read.</param>
	/// <returns>
	/// The <see cref="ExternalHeaderPresenter"/>.
	/// </returns>
	public static ExternalHeaderPresenter? GetExternalHeaderPresenter(AvaloniaObject obj)
	{
		return obj.GetValue(ExternalHeaderPresenterProperty);
	}

	/// <summary>
	/// Sets the value of the <see cref="ExternalHeaderPresenterProperty"/> dependency property.
	/// </summary>
	/// <param name="obj">The object to which the property value is written.</param>
	/// <param name="value">The <see cref="ExternalHeaderPresenter"/>.</param>
	public static void SetExternalHeaderPresenter(AvaloniaObject obj, ExternalHeaderPresenter? value)
	{
		obj.SetValue(ExternalHeaderPresenterProperty, value);
	}

	/// <summary>
	/// Gets a value indicating if an image is available for display.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if an image is available for display; otherwise, <see langword="false"/>.
	/// </value>
	public bool HasImage
	{
		get => GetValue(HasImageProperty);
		private set => SetValue(HasImageProperty, value);
	}

	/// <summary>
	/// Gets a value indicating if the header can show a label.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if the header can show a label; otherwise, <see langword="false"/>.
	/// </value>
	public bool HasLabel
	{
		get => GetValue(HasLabelProperty);
		private set => SetValue(HasLabelProperty, value);
	}

	/// <summary>
	/// Gets the label.
	/// </summary>
	/// <value>
	/// A <see cref="string"/> containing the label.
	/// </value>
	public string? Label
	{
		get => GetValue(LabelProperty);
		set => SetValue(LabelProperty, value);
	}

	/// <summary>
	/// Measures the user interface (UI) for this instance and returns its desired size.
	/// </summary>
	/// <param name="constraint">The available size.</param>
	/// <returns>The <see cref="Size"/>.</returns>
	protected override Size MeasureOverride(Size constraint)
	{
		var desiredSize = base.MeasureOverride(constraint);

		// Each dimension grows separately up to the requested size and is never shrunk below what
		// the template needs. A desired 40x20 with a request of 60x10 gives 60x20.
		desiredSize = new Size(Math.Max(desiredSize.Width, this.requestedSize.Width), Math.Max(desiredSize.Height, this.requestedSize.Height));

		return desiredSize;
	}

	/// <summary>
	/// Gets the icon to display in-place of the label.
	/// </summary>
	/// <value>
	/// An <see cref="Object"/> that specifies the icon to display in-place
	/// of the label.
	/// </value>
	public object? SmallIcon
	{
		get => GetValue(SmallIconProperty);
		set => SetValue(SmallIconProperty, value);
	}

	/// <summary>
	/// Gets or sets the <see cref="Control"/> element with which the presenter is associated.
	/// </summary>
	/// <value>
	/// The source <see cref="Control"/>.
	/// </value>
	public Control? SourceElement
	{
		get => GetValue(SourceElementProperty);
		set => SetValue(SourceElementProperty, value);
	}
}
