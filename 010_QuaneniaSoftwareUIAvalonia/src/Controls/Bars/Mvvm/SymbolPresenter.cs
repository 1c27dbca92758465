using System.ComponentModel;
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Documents;
using global::Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;

#region SymbolPresenter

/// <summary>
/// Represents a presenter that renders the symbol of a <see cref="SymbolBarGalleryItemViewModel"/>.
/// </summary>
[ToolboxItem(false)]
public class SymbolPresenter : Decorator {
	// Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="SymbolPresenter"/> class.
	/// </summary>
	public SymbolPresenter() {
		// Flow direction is pinned to left-to-right, and the formatted text uses it, so the symbol
		// lays out the same under a right-to-left parent.
		FlowDirection = FlowDirection.LeftToRight;
	}

	// Methods

	private FormattedText GetFormattedText(string text) {
		// Font family, size and foreground come from the inherited TextElement attached
		// properties, so the symbol follows the surrounding text settings.
		var typeface = new Typeface(TextElement.GetFontFamily(this));
		var emSize = TextElement.GetFontSize(this);
		var textColor = TextElement.GetForeground(this);
		var formattedText = new FormattedText(
			text,
			System.Globalization.CultureInfo.CurrentCulture,
			this.FlowDirection,
			typeface,
			emSize,
			textColor
		);

		return formattedText;
	}

	/// <summary>
	/// Gets a <see cref="SymbolBarGalleryItemViewModel"/> for the current <see cref="Decorator.DataContext"/>.
	/// </summary>
	private SymbolBarGalleryItemViewModel? DataContextViewModel
		=> this.DataContext as SymbolBarGalleryItemViewModel;

	/// <summary> 
	/// When overridden in a derived class, participates in rendering operations that are directed by the layout system.
	/// </summary> 
	/// <param name="context">The drawing instructions for a specific element. This context is provided to the layout system.</param>
	public override void Render(DrawingContext context) {
		var dataContext = this.DataContextViewModel;
		var text = dataContext?.Value;
		// A null or empty value, or a data context that is not a symbol item, draws nothing.
		if (!string.IsNullOrEmpty(text)) {
			var formattedText = this.GetFormattedText(text);
			// Centred in the bounds. For example, 32x32 bounds and 20x24 text give (6, 4). Text
			// larger than the bounds gets negative offsets and spills evenly past each edge.
			var positionPoint = new Point(
				(Bounds.Width - formattedText.Width) / 2,
				(Bounds.Height - formattedText.Height) / 2
			);
			context.DrawText(formattedText, positionPoint);
		}
	}
}

#endregion
