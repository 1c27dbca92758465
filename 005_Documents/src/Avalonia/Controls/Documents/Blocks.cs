/*
 * Defines the block-level elements of the document model: paragraphs, sections, lists and list
 * items, controls hosted as blocks, and tables with their row groups, rows, cells and columns.
 * Every container element creates its child collection only when that collection is first read.
 * MaterializePendingChildren hands the collection's items to the document through
 * MoveItemsToDocument. GetContentLength reports that collection's text length, or 0 if the
 * collection was never created, while a block that hosts a control counts as 1. TableCell is not a
 * Block, but it reuses several of Block's properties through AddOwner.
 */
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Metadata;

namespace Avalonia.Controls.Documents
{
    /// <summary>
    /// A block-level element of a document: paragraph, section, list, table or UI container.
    /// </summary>
    public abstract class Block : RichTextElement
    {
        /// <summary>
        /// Registered as an attached property with inherits true, so it can be set on any
        /// AvaloniaObject, and a value set on an ancestor reaches every descendant that has no
        /// value of its own.
        /// </summary>
        public static readonly AttachedProperty<TextAlignment> TextAlignmentProperty =
            AvaloniaProperty.RegisterAttached<Block, AvaloniaObject, TextAlignment>(nameof(TextAlignment), inherits: true);

        /// <summary>
        /// Inherited, with a default of double.NaN rather than 0; code that compares this value has
        /// to use double.IsNaN, because NaN never equals itself.
        /// </summary>
        public static readonly StyledProperty<double> LineHeightProperty =
            AvaloniaProperty.Register<Block, double>(nameof(LineHeight), double.NaN, inherits: true);

        /// <summary>
        /// Not inherited, unlike alignment, line height and flow direction, so a margin applies
        /// only to the block it is set on.
        /// </summary>
        public static readonly StyledProperty<Thickness> MarginProperty =
            AvaloniaProperty.Register<Block, Thickness>(nameof(Margin));

        public static readonly StyledProperty<Thickness> PaddingProperty =
            AvaloniaProperty.Register<Block, Thickness>(nameof(Padding));

        /// <summary>
        /// Inherited, so setting it on an outer block changes the direction of every nested block
        /// and cell that does not set its own.
        /// </summary>
        public static readonly StyledProperty<FlowDirection> FlowDirectionProperty =
            AvaloniaProperty.Register<Block, FlowDirection>(nameof(FlowDirection), inherits: true);

        public static readonly StyledProperty<Thickness> BorderThicknessProperty =
            AvaloniaProperty.Register<Block, Thickness>(nameof(BorderThickness));

        /// <summary>
        /// Nullable with no default brush, so a border thickness without a brush leaves the
        /// property at null.
        /// </summary>
        public static readonly StyledProperty<IBrush?> BorderBrushProperty =
            AvaloniaProperty.Register<Block, IBrush?>(nameof(BorderBrush));

        public TextAlignment TextAlignment
        {
            // The wrappers go through GetValue and SetValue, so styles, bindings and inherited
            // values apply to them the same as to the registered property.
            get => GetValue(TextAlignmentProperty);
            set => SetValue(TextAlignmentProperty, value);
        }

        public double LineHeight
        {
            get => GetValue(LineHeightProperty);
            set => SetValue(LineHeightProperty, value);
        }

        public Thickness Margin
        {
            get => GetValue(MarginProperty);
            set => SetValue(MarginProperty, value);
        }

        public Thickness Padding
        {
            get => GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }

        public FlowDirection FlowDirection
        {
            get => GetValue(FlowDirectionProperty);
            set => SetValue(FlowDirectionProperty, value);
        }

        public Thickness BorderThickness
        {
            get => GetValue(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }

        public IBrush? BorderBrush
        {
            get => GetValue(BorderBrushProperty);
            set => SetValue(BorderBrushProperty, value);
        }
    }

    public class Paragraph : Block
    {
        /// <summary>
        /// Stays null until Inlines is first read, so an empty paragraph allocates no collection.
        /// </summary>
        private RichInlineCollection? _inlines;

        /// <summary>
        /// Content marks Inlines as the target for child elements written directly inside a
        /// Paragraph in XAML.
        /// </summary>
        [Content]
        public RichInlineCollection Inlines => _inlines ??= new RichInlineCollection(this);

        /// <summary>
        /// The null-conditional call makes this a no-op when no inline was ever added.
        /// </summary>
        protected override void MaterializePendingChildren() => _inlines?.MoveItemsToDocument();

        /// <summary>
        /// Falls back to 0 when the collection was never created, because reading Inlines here
        /// would allocate an empty one.
        /// </summary>
        internal override int GetContentLength() => _inlines?.GetTextLength() ?? 0;
    }

    public class Section : Block
    {
        private BlockCollection? _blocks;

        [Content]
        public BlockCollection Blocks => _blocks ??= new BlockCollection(this);

        protected override void MaterializePendingChildren() => _blocks?.MoveItemsToDocument();

        internal override int GetContentLength() => _blocks?.GetTextLength() ?? 0;
    }

    public class List : Block
    {
        /// <summary>
        /// Defaults to Disc, so a List that sets nothing gets the Disc marker style.
        /// </summary>
        public static readonly StyledProperty<TextMarkerStyle> MarkerStyleProperty =
            AvaloniaProperty.Register<List, TextMarkerStyle>(nameof(MarkerStyle), TextMarkerStyle.Disc);

        /// <summary>
        /// Defaults to 1; the registration has no validation, so 0 or negative start indexes are
        /// accepted.
        /// </summary>
        public static readonly StyledProperty<int> StartIndexProperty =
            AvaloniaProperty.Register<List, int>(nameof(StartIndex), 1);

        /// <summary>
        /// Defaults to double.NaN, the same pattern LineHeight uses.
        /// </summary>
        public static readonly StyledProperty<double> MarkerOffsetProperty =
            AvaloniaProperty.Register<List, double>(nameof(MarkerOffset), double.NaN);

        /// <summary>
        /// Defaults to Right, so markers of different widths, such as "9." and "10.", end at the
        /// same horizontal position.
        /// </summary>
        public static readonly StyledProperty<TextAlignment> MarkerAlignmentProperty =
            AvaloniaProperty.Register<List, TextAlignment>(nameof(MarkerAlignment), TextAlignment.Right);

        /// <summary>
        /// The element type ListItem restricts a list's children to list items, so any other block
        /// has to go inside a ListItem.
        /// </summary>
        private RichTextElementCollection<ListItem>? _listItems;

        public TextMarkerStyle MarkerStyle
        {
            get => GetValue(MarkerStyleProperty);
            set => SetValue(MarkerStyleProperty, value);
        }

        public int StartIndex
        {
            get => GetValue(StartIndexProperty);
            set => SetValue(StartIndexProperty, value);
        }

        public double MarkerOffset
        {
            get => GetValue(MarkerOffsetProperty);
            set => SetValue(MarkerOffsetProperty, value);
        }

        public TextAlignment MarkerAlignment
        {
            get => GetValue(MarkerAlignmentProperty);
            set => SetValue(MarkerAlignmentProperty, value);
        }

        [Content]
        public RichTextElementCollection<ListItem> ListItems => _listItems ??= new RichTextElementCollection<ListItem>(this);

        protected override void MaterializePendingChildren() => _listItems?.MoveItemsToDocument();

        internal override int GetContentLength() => _listItems?.GetTextLength() ?? 0;
    }

    public class ListItem : Block
    {
        private BlockCollection? _blocks;

        /// <summary>
        /// A list item holds blocks, not inlines, so its text sits in a Paragraph and a nested List
        /// sits beside that paragraph in Blocks.
        /// </summary>
        [Content]
        public BlockCollection Blocks => _blocks ??= new BlockCollection(this);

        protected override void MaterializePendingChildren() => _blocks?.MoveItemsToDocument();

        internal override int GetContentLength() => _blocks?.GetTextLength() ?? 0;
    }

    /// <summary>
    /// A block that holds one control.
    /// </summary>
    public class BlockUIContainer : Block
    {
        public static readonly StyledProperty<Control?> ChildProperty =
            AvaloniaProperty.Register<BlockUIContainer, Control?>(nameof(Child));

        public BlockUIContainer()
        {
        }

        public BlockUIContainer(Control child)
        {
            // Goes through the styled Child property, not a field, so it behaves the same as
            // assigning Child later.
            Child = child;
        }

        [Content]
        public Control? Child
        {
            get => GetValue(ChildProperty);
            set => SetValue(ChildProperty, value);
        }

        /// <summary>
        /// Counts as one unit of content whatever Child holds, including null.
        /// </summary>
        internal override int GetContentLength() => 1;
    }

    public class Table : Block
    {
        public static readonly StyledProperty<double> InsideBorderThicknessProperty =
            AvaloniaProperty.Register<Table, double>(nameof(InsideBorderThickness));

        public static readonly StyledProperty<IBrush?> InsideBorderBrushProperty =
            AvaloniaProperty.Register<Table, IBrush?>(nameof(InsideBorderBrush));

        /// <summary>
        /// Columns is not the Content property, so XAML children of a Table go to RowGroups and
        /// columns have to be added through Columns.
        /// </summary>
        private TableColumnCollection? _columns;
        private RichTextElementCollection<TableRowGroup>? _rowGroups;

        /// <summary>
        /// Created on first read, like RowGroups.
        /// </summary>
        public TableColumnCollection Columns => _columns ??= new TableColumnCollection(this);

        [Content]
        public RichTextElementCollection<TableRowGroup> RowGroups => _rowGroups ??= new RichTextElementCollection<TableRowGroup>(this);

        public double InsideBorderThickness
        {
            get => GetValue(InsideBorderThicknessProperty);
            set => SetValue(InsideBorderThicknessProperty, value);
        }

        public IBrush? InsideBorderBrush
        {
            get => GetValue(InsideBorderBrushProperty);
            set => SetValue(InsideBorderBrushProperty, value);
        }

        /// <summary>
        /// Only row groups are materialized; columns are StyledElement objects, not RichTextElement
        /// objects, and are never moved into the document.
        /// </summary>
        protected override void MaterializePendingChildren() => _rowGroups?.MoveItemsToDocument();

        /// <summary>
        /// Content length comes from the row groups alone; columns add nothing.
        /// </summary>
        internal override int GetContentLength() => _rowGroups?.GetTextLength() ?? 0;
    }

    /// <summary>
    /// Derives from RichTextElement, not Block, so a row group has no margin, padding or border
    /// properties.
    /// </summary>
    public class TableRowGroup : RichTextElement
    {
        private RichTextElementCollection<TableRow>? _rows;

        [Content]
        public RichTextElementCollection<TableRow> Rows => _rows ??= new RichTextElementCollection<TableRow>(this);

        protected override void MaterializePendingChildren() => _rows?.MoveItemsToDocument();

        internal override int GetContentLength() => _rows?.GetTextLength() ?? 0;
    }

    public class TableRow : RichTextElement
    {
        public static readonly StyledProperty<double> HeightProperty =
            AvaloniaProperty.Register<TableRow, double>(nameof(Height), double.NaN);

        private RichTextElementCollection<TableCell>? _cells;

        public double Height
        {
            get => GetValue(HeightProperty);
            set => SetValue(HeightProperty, value);
        }

        [Content]
        public RichTextElementCollection<TableCell> Cells => _cells ??= new RichTextElementCollection<TableCell>(this);

        protected override void MaterializePendingChildren() => _cells?.MoveItemsToDocument();

        internal override int GetContentLength() => _cells?.GetTextLength() ?? 0;
    }

    public class TableCell : RichTextElement
    {
        /// <summary>
        /// AddOwner shares Block's property rather than registering a new one, so an inherited
        /// TextAlignment set on a Block or any other ancestor reaches cells through the same
        /// property.
        /// </summary>
        public static readonly StyledProperty<TextAlignment> TextAlignmentProperty =
            Block.TextAlignmentProperty.AddOwner<TableCell>();

        public static readonly StyledProperty<double> LineHeightProperty =
            Block.LineHeightProperty.AddOwner<TableCell>();

        /// <summary>
        /// Shares Block's property, which is registered without inheritance, so a cell's padding
        /// comes only from the cell itself or a style.
        /// </summary>
        public static readonly StyledProperty<Thickness> PaddingProperty =
            Block.PaddingProperty.AddOwner<TableCell>();

        public static readonly StyledProperty<FlowDirection> FlowDirectionProperty =
            Block.FlowDirectionProperty.AddOwner<TableCell>();

        public static readonly StyledProperty<Thickness> BorderThicknessProperty =
            Block.BorderThicknessProperty.AddOwner<TableCell>();

        public static readonly StyledProperty<IBrush?> BorderBrushProperty =
            Block.BorderBrushProperty.AddOwner<TableCell>();

        public static readonly StyledProperty<VerticalAlignment> VerticalAlignmentProperty =
            AvaloniaProperty.Register<TableCell, VerticalAlignment>(nameof(VerticalAlignment));

        /// <summary>
        /// Defaults to 1; there is no validation, so 0 or negative spans pass through unchanged.
        /// </summary>
        public static readonly StyledProperty<int> ColumnSpanProperty =
            AvaloniaProperty.Register<TableCell, int>(nameof(ColumnSpan), 1);

        public static readonly StyledProperty<int> RowSpanProperty =
            AvaloniaProperty.Register<TableCell, int>(nameof(RowSpan), 1);

        private BlockCollection? _blocks;

        /// <summary>
        /// A cell holds blocks, so its text sits in a Paragraph inside Blocks.
        /// </summary>
        [Content]
        public BlockCollection Blocks => _blocks ??= new BlockCollection(this);

        public TextAlignment TextAlignment
        {
            get => GetValue(TextAlignmentProperty);
            set => SetValue(TextAlignmentProperty, value);
        }

        public double LineHeight
        {
            get => GetValue(LineHeightProperty);
            set => SetValue(LineHeightProperty, value);
        }

        public Thickness Padding
        {
            get => GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }

        public FlowDirection FlowDirection
        {
            get => GetValue(FlowDirectionProperty);
            set => SetValue(FlowDirectionProperty, value);
        }

        public Thickness BorderThickness
        {
            get => GetValue(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }

        public IBrush? BorderBrush
        {
            get => GetValue(BorderBrushProperty);
            set => SetValue(BorderBrushProperty, value);
        }

        public VerticalAlignment VerticalAlignment
        {
            get => GetValue(VerticalAlignmentProperty);
            set => SetValue(VerticalAlignmentProperty, value);
        }

        public int ColumnSpan
        {
            get => GetValue(ColumnSpanProperty);
            set => SetValue(ColumnSpanProperty, value);
        }

        public int RowSpan
        {
            get => GetValue(RowSpanProperty);
            set => SetValue(RowSpanProperty, value);
        }

        /// <summary>
        /// The same lazy pattern as the other containers: nothing is moved and length is 0 while
        /// Blocks has never been read.
        /// </summary>
        protected override void MaterializePendingChildren() => _blocks?.MoveItemsToDocument();

        internal override int GetContentLength() => _blocks?.GetTextLength() ?? 0;
    }

    /// <summary>
    /// A column of a table: its width.
    /// </summary>
    public class TableColumn : StyledElement
    {
        /// <summary>
        /// Defaults to GridLength.Auto, so a column without an explicit width uses Auto sizing.
        /// </summary>
        public static readonly StyledProperty<GridLength> WidthProperty =
            AvaloniaProperty.Register<TableColumn, GridLength>(nameof(Width), GridLength.Auto);

        public GridLength Width
        {
            get => GetValue(WidthProperty);
            set => SetValue(WidthProperty, value);
        }
    }
}
