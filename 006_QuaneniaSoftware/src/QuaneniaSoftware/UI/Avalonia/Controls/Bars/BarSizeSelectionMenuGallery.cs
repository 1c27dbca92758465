using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Versioning;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a <see cref="BarMenuGallery"/> that displays a heading as well as a grid of sizes that can be selected.
/// </summary>
/// <remarks>This control is typically used to create a menu gallery that allows users to select a grid size, such as when configuring table layouts or export dimensions. The grid dimensions and heading text can be customized. Grid size values range from a <c>1,1</c> size to the maximum size determined by the <see cref="RowCount"/> and <see cref="ColumnCount"/> properties.</remarks>
[TemplatePart("PART_CellHost", typeof(Control), IsRequired = true)]
[ToolboxItem(false)]
public class BarSizeSelectionMenuGallery : BarMenuGallery {

	private Control? cellHost;

	/// <summary>
	/// Identifies the <see cref="ColumnCount"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<int> ColumnCountProperty = AvaloniaProperty.Register<BarSizeSelectionMenuGallery, int>(
		"ColumnCount",
		10,
		false,
		BindingMode.OneWay,
		Int32Extensions.IsPositive);

	/// <summary>
	/// Identifies the <see cref="DefaultHeadingText"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string?> DefaultHeadingTextProperty = AvaloniaProperty.Register<BarSizeSelectionMenuGallery, string?>(
		"DefaultHeadingText",
		null,
		false,
		BindingMode.OneWay);

	/// <summary>
	/// Identifies the <see cref="HeadingText"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string?> HeadingTextProperty = AvaloniaProperty.Register<BarSizeSelectionMenuGallery, string?>(
		"HeadingText",
		null,
		false,
		BindingMode.OneWay);

	/// <summary>
	/// Identifies the <see cref="SizeHeadingTextFormat"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string?> SizeHeadingTextFormatProperty = AvaloniaProperty.Register<BarSizeSelectionMenuGallery, string?>(
		"SizeHeadingTextFormat",
		null,
		false,
		BindingMode.OneWay);

	/// <summary>
	/// Identifies the <see cref="RowCount"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<int> RowCountProperty = AvaloniaProperty.Register<BarSizeSelectionMenuGallery, int>(
		"RowCount",
		8,
		false,
		BindingMode.OneWay,
		Int32Extensions.IsPositive);

	/// <summary>
	/// Column bounds are coerced to ColumnCount so the gallery always lays items out in exactly
	/// ColumnCount columns; the 10 here only applies before coercion runs.
	/// </summary>
	[SuppressMessage("Performance", "CA1810:Initialize reference type static fields inline", Justification = "Code is cleanest in this situation, so analyzer warning is disabled.")]
	static BarSizeSelectionMenuGallery() {
		// Selection is turned off because highlighting, not selection, drives the heading and the
		// filled cell range.
		BarGalleryBase.IsSelectionSupportedProperty.OverrideDefaultValue<BarSizeSelectionMenuGallery>(false);
		BarGalleryBase.ItemSpacingProperty.OverrideDefaultValue<BarSizeSelectionMenuGallery>(1);
		BarGalleryBase.MinItemHeightProperty.OverrideDefaultValue<BarSizeSelectionMenuGallery>(20);
		BarGalleryBase.MinItemWidthProperty.OverrideDefaultValue<BarSizeSelectionMenuGallery>(20);
		BarGalleryBase.UseAccentedItemBorderProperty.OverrideDefaultValue<BarSizeSelectionMenuGallery>(true);
		BarMenuGallery.MaxColumnCountProperty.OverrideMetadata<BarSizeSelectionMenuGallery>(new StyledPropertyMetadata<int>(
			10,
			BindingMode.Default,
			(x, _) => ((BarSizeSelectionMenuGallery)x).ColumnCount));
		BarMenuGallery.MinColumnCountProperty.OverrideMetadata<BarSizeSelectionMenuGallery>(new StyledPropertyMetadata<int>(
			10,
			BindingMode.Default,
			(x, _) => ((BarSizeSelectionMenuGallery)x).ColumnCount));
		// Min and max columns must be recoerced before items are rebuilt, or the new items would
		// be laid out with the old column width.
		ColumnCountProperty.Changed.AddClassHandler<BarSizeSelectionMenuGallery>((x, _) => {
			x.CoerceValue(MinColumnCountProperty);
			x.CoerceValue(MaxColumnCountProperty);
			x.CreateItems();
		});
		DefaultHeadingTextProperty.Changed.AddClassHandler<BarSizeSelectionMenuGallery>((x, _) => x.UpdateHeadingText());
		RowCountProperty.Changed.AddClassHandler<BarSizeSelectionMenuGallery>((x, _) => x.CreateItems());
		SizeHeadingTextFormatProperty.Changed.AddClassHandler<BarSizeSelectionMenuGallery>((x, _) => x.UpdateHeadingText());
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BarSizeSelectionMenuGallery"/> class.
	/// </summary>
	public BarSizeSelectionMenuGallery() {
		// Coercion callbacks do not run for default values on their own, so both bounds are
		// coerced here to pick up the default ColumnCount.
		this.CoerceValue(MinColumnCountProperty);
		this.CoerceValue(MaxColumnCountProperty);
		this.UpdateHeadingText();
		this.CreateItems();
	}

	/// <summary>
	/// Gets or sets the number of columns to display.
	/// </summary>
	/// <value>The number of columns to display. The default is 10.</value>
	public int ColumnCount {
		get => this.GetValue<int>(ColumnCountProperty);
		set => this.SetValue<int>(ColumnCountProperty, value);
	}

	/// <summary>
	/// Creates a new item that represents the specified row and column for the menu gallery.
	/// </summary>
	/// <remarks>Derived classes can override this method to customize the item creation behavior for the menu
	/// gallery.</remarks>
	/// <param name="rowIndex">The zero-based index of the row for which to create the item.</param>
	/// <param name="columnIndex">The zero-based index of the column for which to create the item.</param>
	/// <returns>An object representing the item for the specified row and column.</returns>
	protected virtual object? CreateItem(int rowIndex, int columnIndex) => new Size(columnIndex + 1, rowIndex + 1);

	/// <summary>
	/// Gets or sets the default heading text.
	/// </summary>
	/// <value>The default heading text. The default is <see langword="null"/>.</value>
	public string? DefaultHeadingText {
		get => this.GetValue<string?>(DefaultHeadingTextProperty);
		set => this.SetValue<string?>(DefaultHeadingTextProperty, value);
	}

	/// <summary>
	/// Gets or sets the heading's text.
	/// </summary>
	/// <value>The text to display in the heading. The default is <see langword="null"/>.</value>
	public string? HeadingText {
		get => this.GetValue<string?>(HeadingTextProperty);
		private set => this.SetValue<string?>(HeadingTextProperty, value);
	}

	/// <inheritdoc />
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);
		// The cell host is required by the template; Get throws if it is missing, so the
		// pointer-exit hook is always attached after templating.
		this.CellHost = e.NameScope.Get<Control>("PART_CellHost");
	}

	/// <inheritdoc />
	protected override void OnHighlightedItemChanged() {
		base.OnHighlightedItemChanged();
		// A null highlight is ignored here; leaving the cell host resets the heading and cells
		// instead, so the last highlighted range stays visible while the pointer moves between
		// cells.
		if (this.HighlightedItem is not null) {
			this.UpdateHeadingText();
			this.UpdateGalleryItems();
		}
	}

	/// <summary>
	/// Gets or sets the number of rows to display.
	/// </summary>
	/// <value>The number of rows to display. The default is 8.</value>
	public int RowCount {
		get => this.GetValue<int>(RowCountProperty);
		set => this.SetValue<int>(RowCountProperty, value);
	}

	/// <summary>
	/// Gets or sets a <c>string.Format(...)</c> pattern used to format the size heading text.
	/// </summary>
	/// <value>A <c>string.Format(...)</c> pattern used to format the size heading text. The default is <see langword="null"/>.</value>
	/// <remarks>Format <c>0</c> represents the numeric size of the width; format <c>1</c> represents the numeric size of the height.</remarks>
	public string? SizeHeadingTextFormat {
		get => this.GetValue<string?>(SizeHeadingTextFormatProperty);
		set => this.SetValue<string?>(SizeHeadingTextFormatProperty, value);
	}

	/// <summary>
	/// Gets the content of the visual that hosts the size cells.
	/// </summary>
	/// <value>The content of the visual that hosts the size cells.</value>
	private Control? CellHost {
		get => this.cellHost;
		// Unhooks the old host before hooking the new one so a re-applied template never leaves a
		// handler on a stale control.
		set {
			if (this.cellHost != value) {
				if (this.cellHost is not null) this.cellHost.PointerExited -= this.OnCellHostPointerExited;
				this.cellHost = value;
				if (this.cellHost is not null) this.cellHost.PointerExited += this.OnCellHostPointerExited;
			}
		}
	}

	/// <summary>
	/// Items are created row-major, so with 8 rows and 10 columns index 23 is row 2, column 3, and
	/// holds Size(4, 3) by default.
	/// </summary>
	private void CreateItems() {
		int rowCount = this.RowCount;
		int columnCount = this.ColumnCount;
		List<object?> items = [];
		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++) {
			for (int columnIndex = 0; columnIndex < columnCount; columnIndex++) {
				items.Add(this.CreateItem(rowIndex, columnIndex));
			}
		}
		// A new list is assigned on every change so the items control rebuilds rather than
		// mutating a shared source.
		this.ItemsSource = items;
	}

	/// <summary>
	/// Once the pointer leaves the grid the heading falls back and the highlighted rectangle clears
	/// if the highlight is gone.
	/// </summary>
	private void OnCellHostPointerExited(object? sender, PointerEventArgs e) {
		this.UpdateHeadingText();
		this.UpdateGalleryItems();
	}

	/// <summary>
	/// The size format is used only when the highlighted item is a Size and the format has visible
	/// text; otherwise the default heading is shown.
	/// </summary>
	private void UpdateHeadingText() {
		if (this.HighlightedItem is Size size) {
			string? format = this.SizeHeadingTextFormat;
			if (string.IsNullOrWhiteSpace(format) == false) {
				// With format "{0} x {1}" and Size(4, 3) the heading reads "4 x 3" (width first,
				// then height).
				this.HeadingText = string.Format(format, size.Width, size.Height);
				return;
			}
		}
		this.HeadingText = this.DefaultHeadingText;
	}

	private void UpdateGalleryItems() {
		// With no Size highlighted the bound is (0, 0), which clears every cell because all sizes
		// are at least 1 by 1.
		Size highlightedSize = this.HighlightedItem is Size size ? size : default;
		BarsHelper.ExecuteOnItemsControlChildren<BarGalleryItem>(this, (galleryItem) => {
			if (galleryItem.DataContext is Size item) {
				// Cells at or above and left of the highlighted one are lit, forming a rectangle
				// from 1,1; a highlight of (4, 3) lights 12 cells.
				galleryItem.IsHighlighted = item.Width <= highlightedSize.Width && item.Height <= highlightedSize.Height;
			}
		});
	}
}
