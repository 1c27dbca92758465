using System;
using System.ComponentModel;
using QuaneniaSoftware.Extensions;
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Data;
using global::Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;

#region TextStylePresenter

/// <summary>
/// Represents a presenter that renders a preview of the <see cref="TextStyle"/> of a <see cref="TextStyleBarGalleryItemViewModel"/>.
/// </summary>
[ToolboxItem(false)]
public class TextStylePresenter : Decorator {
	// Fields

	/// <summary>Identifies the <see cref="Background"/> dependency property.</summary>
	public static readonly StyledProperty<IBrush> BackgroundProperty;

	// Constructors

	/// <summary>
	/// Initializes the <see cref="TextStylePresenter"/> class.
	/// </summary>
	static TextStylePresenter() {
		// The default is a white preview background and one-way binding.
		BackgroundProperty = AvaloniaProperty.Register<TextStylePresenter, IBrush>(
			nameof(Background),
			defaultValue: Brushes.White,
			defaultBindingMode: BindingMode.OneWay
		);
		// A Background change only repaints; it does not trigger a new layout pass.
		Visual.AffectsRender<TextStylePresenter>(BackgroundProperty);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="TextStylePresenter"/> class.
	/// </summary>
	public TextStylePresenter() {
		FlowDirection = FlowDirection.LeftToRight;
	}

	// Methods

	private FormattedText GetFormattedText(TextStyleBarGalleryItemViewModel dataContext) {
		// A null style previews with the defaults of a new TextStyle. The text drawn is the item's
		// Label, so an unlabelled item shows only its background.
		var style = dataContext.Value ?? new TextStyle();
		var fontFamily = new FontFamily(style.FontFamilyName);
		var fontStyle = style.Italic ? FontStyle.Italic : FontStyle.Normal;
		var fontWeight = style.Bold ? FontWeight.Bold : FontWeight.Normal;
		var typeface = new Typeface(fontFamily, fontStyle, fontWeight);
		var fontSize = style.FontSize;
		var textColor = new SolidColorBrush(style.TextColor);
		var formattedText = new FormattedText(
			dataContext.Label ?? string.Empty,
			System.Globalization.CultureInfo.CurrentCulture,
			this.FlowDirection,
			typeface,
			fontSize,
			textColor
		);

		return formattedText;
	}

	/// <summary>
	/// Items at least 40 high get 4 pixels of inset on every side, smaller ones 2.
	/// </summary>
	private double GetItemPadding() {
		if (Bounds.Height >= 40)
			return 4;
		return 2;
	}

	/// <summary>
	/// Gets a <see cref="TextStyleBarGalleryItemViewModel"/> for the current <see cref="Decorator.DataContext"/>.
	/// </summary>
	private TextStyleBarGalleryItemViewModel? DataContextViewModel
		=> this.DataContext as TextStyleBarGalleryItemViewModel;

	/// <summary>
	/// Gets or sets the background brush of the text style. This is a dependency property.
	/// </summary>
	public IBrush Background { get => GetValue(BackgroundProperty); set => SetValue(BackgroundProperty, value); }

	/// <summary> 
	/// Provides the behavior for the Measure pass of the Avalonia layout system. 
	/// </summary> 
	/// <param name="constraint">
	/// The available size that was given by the layout system. 
	/// If the element is laid out on a scrolling surface, the available size 
	/// can be described as an infinite size.
	/// </param> 
	/// <returns>The size that the element determines it needs during layout, based on its calculations of child element sizes.</returns>
	protected override Size MeasureOverride(Size constraint) {
		// The width is always 100 and the child is not measured. The height is at most 60, and an
		// infinite constraint gives 60.
		return new Size(100, Math.Min(constraint.Height, 60));
	}

	/// <summary> 
	/// When overridden in a derived class, participates in rendering operations that are directed by the layout system.
	/// </summary> 
	/// <param name="context">The drawing instructions for a specific element. This context is provided to the layout system.</param>
	public override void Render(DrawingContext context) {
		var dataContext = this.DataContextViewModel;
		if (dataContext is not null) {
			// Clear
			var clearRect = new Rect(new Point(), Bounds.Size);
			context.DrawRectangle(Brushes.Transparent, null, clearRect);

			var inflateValue = GetItemPadding();

			// Draw background
			var backgroundRect = clearRect.Inflate(-inflateValue);
			// The background is inset by the item padding: 100x60 bounds give 92x52 at (4, 4). The
			// text area is inset further by Padding, and sizes are clamped at zero so large
			// padding yields an empty area rather than a negative one.
			context.DrawRectangle(this.Background, null, backgroundRect);

			// Draw text
			var textRect =  new Rect(
				backgroundRect.Left + Padding.Left,
				backgroundRect.Top + Padding.Top,
				(backgroundRect.Width - Padding.Left - Padding.Right).ClampToNonnegative(),
				(backgroundRect.Height - Padding.Top - Padding.Bottom).ClampToNonnegative()
			);
			var formattedText = GetFormattedText(dataContext);
			// Text wider than the text area starts at its left edge so its beginning stays
			// visible. Otherwise it is centred on the full bounds, not the text area: 40-wide text
			// in 100 bounds starts at x = 30. Vertical centring always uses the bounds.
			var positionPoint = (formattedText.Width > textRect.Width)
				? new Point(textRect.Left, ((Bounds.Height - formattedText.Height) / 2))
				: new Point(
					(Bounds.Width - formattedText.Width) / 2,
					(Bounds.Height - formattedText.Height) / 2
				); // Center or left aligned
			// The clip keeps overflowing text inside the padded text area, off the background
			// border.
			using (context.PushClip(textRect)) {
				context.DrawText(formattedText, positionPoint);
			}
		}
	}
}

#endregion
