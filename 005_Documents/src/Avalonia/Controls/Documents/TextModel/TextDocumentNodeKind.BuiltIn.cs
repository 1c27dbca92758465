/*
 * Registers the built-in node kinds. Each is a static field that calls Register with a name, its
 * flags, the element type that maps to it and its handler. Register gives each kind the next index
 * in the registry, so within this part the kinds take ids in the order listed. The element types
 * given here are what TryGetKindForElementType looks up, and that lookup walks base types, so a
 * subclass of a listed type resolves to that type's kind unless the subclass is registered itself.
 */
using Avalonia.Controls.Documents.TextModel.Handlers;

namespace Avalonia.Controls.Documents.TextModel;

/// <summary>
/// The built-in kinds of the document model.
/// </summary>
public readonly partial struct TextDocumentNodeKind
{
    /// <summary>
    /// The root kind maps FlowDocument. It is the one block kind that GetSelectableAncestor skips,
    /// so a position never selects the whole document as a block.
    /// </summary>
    public static readonly TextDocumentNodeKind Document = Register("Document", NodeKindFlags.Block | NodeKindFlags.BlockContainer | NodeKindFlags.Container, typeof(FlowDocument), new DocumentNodeKindHandler());
    public static readonly TextDocumentNodeKind Paragraph = Register("Paragraph", NodeKindFlags.Block | NodeKindFlags.InlineContainer | NodeKindFlags.Formatted, typeof(Documents.Paragraph), ParagraphNodeKindHandler.Instance);
    public static readonly TextDocumentNodeKind Section = Register("Section", NodeKindFlags.Block | NodeKindFlags.BlockContainer | NodeKindFlags.Container | NodeKindFlags.Section | NodeKindFlags.Formatted, typeof(Documents.Section), SectionNodeKindHandler.Instance);
    /// <summary>
    /// List is a Container but not a BlockContainer, unlike ListItem below. It shares
    /// RemoveWhenChildless with Table, TableRowGroup and TableRow.
    /// </summary>
    public static readonly TextDocumentNodeKind List = Register("List", NodeKindFlags.Block | NodeKindFlags.Container | NodeKindFlags.RemoveWhenChildless | NodeKindFlags.Formatted, typeof(Documents.List), ListNodeKindHandler.Instance);
    public static readonly TextDocumentNodeKind ListItem = Register("ListItem", NodeKindFlags.Block | NodeKindFlags.BlockContainer | NodeKindFlags.Container | NodeKindFlags.Formatted, typeof(Documents.ListItem), ListItemNodeKindHandler.Instance);
    /// <summary>
    /// All four table kinds carry TableStructure. Only TableCell is also a BlockContainer, and
    /// TableRowGroup is the one among them without Formatted.
    /// </summary>
    public static readonly TextDocumentNodeKind Table = Register("Table", NodeKindFlags.Block | NodeKindFlags.Container | NodeKindFlags.TableStructure | NodeKindFlags.RemoveWhenChildless | NodeKindFlags.Formatted, typeof(Documents.Table), TableNodeKindHandler.Instance);
    public static readonly TextDocumentNodeKind TableRowGroup = Register("TableRowGroup", NodeKindFlags.Block | NodeKindFlags.Container | NodeKindFlags.TableStructure | NodeKindFlags.RemoveWhenChildless, typeof(Documents.TableRowGroup), TableRowGroupNodeKindHandler.Instance);
    public static readonly TextDocumentNodeKind TableRow = Register("TableRow", NodeKindFlags.Block | NodeKindFlags.Container | NodeKindFlags.TableStructure | NodeKindFlags.RemoveWhenChildless | NodeKindFlags.Formatted, typeof(Documents.TableRow), TableRowNodeKindHandler.Instance);
    public static readonly TextDocumentNodeKind TableCell = Register("TableCell", NodeKindFlags.Block | NodeKindFlags.BlockContainer | NodeKindFlags.Container | NodeKindFlags.TableStructure | NodeKindFlags.Formatted, typeof(Documents.TableCell), TableCellNodeKindHandler.Instance);
    /// <summary>
    /// BlockUIContainer is a block leaf, and it gets its own new handler instead of a shared
    /// Instance.
    /// </summary>
    public static readonly TextDocumentNodeKind BlockUIContainer = Register("BlockUIContainer", NodeKindFlags.Block | NodeKindFlags.Leaf, typeof(Documents.BlockUIContainer), new BlockUIContainerNodeKindHandler());
    /// <summary>
    /// Run is an inline leaf that maps RichRun. Image below is the only other leaf here with
    /// Formatted.
    /// </summary>
    public static readonly TextDocumentNodeKind Run = Register("Run", NodeKindFlags.Inline | NodeKindFlags.Leaf | NodeKindFlags.Formatted, typeof(RichRun), RunNodeKindHandler.Instance);
    /// <summary>
    /// Span through Hyperlink carry identical flags and differ only in name, element type and
    /// handler.
    /// </summary>
    public static readonly TextDocumentNodeKind Span = Register("Span", NodeKindFlags.Inline | NodeKindFlags.InlineContainer | NodeKindFlags.Formatted, typeof(RichSpan), SpanNodeKindHandler.Instance);
    public static readonly TextDocumentNodeKind Bold = Register("Bold", NodeKindFlags.Inline | NodeKindFlags.InlineContainer | NodeKindFlags.Formatted, typeof(RichBold), BoldNodeKindHandler.Instance);
    public static readonly TextDocumentNodeKind Italic = Register("Italic", NodeKindFlags.Inline | NodeKindFlags.InlineContainer | NodeKindFlags.Formatted, typeof(RichItalic), ItalicNodeKindHandler.Instance);
    public static readonly TextDocumentNodeKind Underline = Register("Underline", NodeKindFlags.Inline | NodeKindFlags.InlineContainer | NodeKindFlags.Formatted, typeof(RichUnderline), UnderlineNodeKindHandler.Instance);
    public static readonly TextDocumentNodeKind Subscript = Register("Subscript", NodeKindFlags.Inline | NodeKindFlags.InlineContainer | NodeKindFlags.Formatted, typeof(RichSubscript), SubscriptNodeKindHandler.Instance);
    public static readonly TextDocumentNodeKind Superscript = Register("Superscript", NodeKindFlags.Inline | NodeKindFlags.InlineContainer | NodeKindFlags.Formatted, typeof(RichSuperscript), SuperscriptNodeKindHandler.Instance);
    public static readonly TextDocumentNodeKind Hyperlink = Register("Hyperlink", NodeKindFlags.Inline | NodeKindFlags.InlineContainer | NodeKindFlags.Formatted, typeof(RichHyperlink), HyperlinkNodeKindHandler.Instance);
    /// <summary>
    /// LineBreak and InlineUIContainer are inline leaves without Formatted.
    /// </summary>
    public static readonly TextDocumentNodeKind LineBreak = Register("LineBreak", NodeKindFlags.Inline | NodeKindFlags.Leaf, typeof(RichLineBreak), LineBreakNodeKindHandler.Instance);
    public static readonly TextDocumentNodeKind InlineUIContainer = Register("InlineUIContainer", NodeKindFlags.Inline | NodeKindFlags.Leaf, typeof(RichInlineUIContainer), new InlineUIContainerNodeKindHandler());
    public static readonly TextDocumentNodeKind Image = Register("Image", NodeKindFlags.Inline | NodeKindFlags.Leaf | NodeKindFlags.Formatted, typeof(RichImage), ImageNodeKindHandler.Instance);
}
