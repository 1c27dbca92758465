/*
 * Serializes a DocumentSnapshot to RTF in two passes. A collection pass walks every node to fill
 * the font, color and list tables and to stamp index metadata onto nodes. The header, font, color
 * and list tables and the page setup are then written from those tables, table widths are
 * measured, and the body is written. Body writing recurses from sections to blocks, lists, tables,
 * paragraphs and runs. One RtfRunState and one isFirstParagraph flag are threaded through by
 * reference, so each run writes only the character control words that changed and each block knows
 * whether a \par separator is due. Optional academic metadata is written as ignorable \*
 * destination groups.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.Serialization;
using Avalonia.Controls.Documents.Serialization.Rtf;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.Layout;
using Avalonia.Media;

internal sealed partial class RtfWriter
{
    private const int StreamWriterBufferSize = 8192;
    /// <summary>
    /// Number of image bytes per output line in WriteImageBytes; each byte becomes two hex digits,
    /// so a full line holds 128 characters.
    /// </summary>
    private const int HexLineLength = 64;
    /// <summary>
    /// Width of an A4 page in DIPs: 210 mm / 25.4 * 96 = 793.70. It caps page widths that are not
    /// fixed and stands in as the page width when none is set.
    /// </summary>
    private const double A4PageWidthDip = 793.7007874015749;
    /// <summary>
    /// 192 DIPs narrower than A4PageWidthDip; GetDocumentContentWidth falls back to it when no page
    /// padding yields a usable content width.
    /// </summary>
    private const double A4ContentWidthDip = 601.7007874015749;

    /// <summary>
    /// Maps a nibble value 0–15 to its lowercase hex digit for WriteImageBytes, so byte 0xA5 is
    /// written as 'a' then '5'.
    /// </summary>
    private static readonly char[] HexDigits = "0123456789abcdef".ToCharArray();

    private readonly StreamWriter _writer;
    private readonly bool _leaveOpen;
    /// <summary>
    /// Maps a family name to its position in _fonts. RegisterFont always grows both together and
    /// CollectFormattingInfo clears both together, so a name's value here is also its \fN number.
    /// </summary>
    private readonly Dictionary<string, int> _fontTable;
    /// <summary>
    /// Color indexes are 1-based because WriteColorTable writes an empty entry 0, so _colors[i] is
    /// color index i + 1. RegisterColorIndex can add padding slots that have no reverse entry here,
    /// and it can move entries.
    /// </summary>
    private readonly Dictionary<uint, int> _colorTable; // Maps ARGB to color index
    private readonly List<string> _fonts;
    private readonly List<uint> _colors; // Stores ARGB colors
    /// <summary>
    /// List definitions in registration order. A definition's TemplateId is its position plus one,
    /// and FindListDefinition relies on this to look it up from ListFormatMetadata.ListNumber.
    /// </summary>
    private readonly List<ListDefinition> _listDefinitions;
    private readonly IRtfTraceSink? _diagnostics;
    private readonly DocumentSerializerOptions _options;
    /// <summary>
    /// Batches runs of plain ASCII text between escapes, with _bufferLength as its fill level.
    /// WriteEscapedText empties it through FlushBuffer before every direct write and again at its
    /// end, so the buffer is empty whenever other methods write.
    /// </summary>
    private readonly char[] _textBuffer = new char[256];
    /// <summary>
    /// Scratch space for WriteInt. Its 16 chars exceed the 11 that int.MinValue (-2147483648)
    /// needs.
    /// </summary>
    private readonly char[] _intBuffer = new char[16];
    /// <summary>
    /// Available width in DIPs for each table node. CalculateTableWidths fills it before the body
    /// is written and ResolveNodeAvailableWidth reads it. It is null until the first WriteDocument
    /// call.
    /// </summary>
    private Dictionary<SnapshotNode, double>? _tableWidths;

    /// <summary>
    /// Index of the font named by \deff. CollectFormattingInfo chooses it, and every paragraph's
    /// run state resets its FontIndex to it.
    /// </summary>
    private int _defaultFontIndex;
    private int _bufferLength;

    public RtfWriter(
        Stream stream,
        bool leaveOpen = false,
        IRtfTraceSink? diagnostics = null,
        DocumentSerializerOptions? options = null)
    {
        // The stream is owned by this writer unless leaveOpen is true. The flag is passed to the
        // StreamWriter, so disposing that writer closes the stream or leaves it open accordingly.
        _writer = new StreamWriter(
            stream,
            Encoding.ASCII,
            StreamWriterBufferSize,
            leaveOpen);
        _leaveOpen = leaveOpen;
        _fontTable = new Dictionary<string, int>();
        _colorTable = new Dictionary<uint, int>();
        _fonts = new List<string>();
        _colors = new List<uint>();
        _listDefinitions = new List<ListDefinition>();
        _diagnostics = diagnostics;
        // A null options argument means defaults, so _options is never null after construction.
        _options = options ?? new DocumentSerializerOptions();
    }

    /// <summary>
    /// The calls must stay in this order. The font, color and list tables are written from what
    /// CollectFormattingInfo registered, and every \fN, \cfN and \lsN written later is an index
    /// into those already-written tables. CalculateTableWidths must run before SerializeContent
    /// because column widths read _tableWidths. Cancellation throws from inside SerializeContent,
    /// before the closing brace and the Flush.
    /// </summary>
    public void WriteDocument(DocumentSnapshot snapshot, CancellationToken cancellationToken = default)
    {
        // Collect formatting information and build tables
        CollectFormattingInfo(snapshot);

        // Write RTF document start
        WriteHeader();

        // Write font table
        WriteFontTable();

        // Write color table
        WriteColorTable();

        // Write list table
        WriteListTable();

        // Write document properties (page setup)
        WriteDocumentProperties(snapshot);

        // Measure the width available to each table
        CalculateTableWidths(snapshot);

        // Serialize content with formatting
        SerializeContent(snapshot, cancellationToken);

        // Write RTF footer
        _writer.Write('}');
        // Flush pushes buffered characters to the stream. A caller that leaves the stream open and
        // never disposes this writer could otherwise see a truncated document.
        _writer.Flush();
    }

    /// <summary>
    /// Rebuilds every lookup table from empty, so a second WriteDocument on the same writer starts
    /// its indexes afresh. Besides registering fonts and colors, the pass writes index metadata
    /// onto nodes with SetFormatMetadata, and the writing pass reads it back later.
    /// </summary>
    private void CollectFormattingInfo(DocumentSnapshot snapshot)
    {
        _fonts.Clear();
        _fontTable.Clear();
        _colors.Clear();
        _colorTable.Clear();
        _listDefinitions.Clear();
        _defaultFontIndex = 0;

        // Walk the snapshot tree and collect formatting information
        foreach (var node in snapshot.EnumerateNodes())
        {
            // Collect font information
            if (node is InlineSnapshotNode inlineNode)
            {
                CollectFontInfo(node, inlineNode.InlineFormatting);
            }

            // Collect block formatting
            if (node is BlockSnapshotNode blockNode)
            {
                CollectBlockFormatting(node, blockNode.BlockFormatting);
            }

            // Collect list information
            if (node is ListSnapshotNode listNode)
            {
                // Every list node gets its definition here, in EnumerateNodes order. The list
                // table written before the body therefore already contains it, and SerializeList
                // finds it through FindListDefinition.
                CollectListDefinition(node, listNode);
            }
        }

        // Ensure we have at least a basic font
        if (_fonts.Count == 0)
        {
            // With no fonts registered at all, Arial becomes font 0 and the default.
            _defaultFontIndex = RegisterFont("Arial");
        }
        else
        {
            // The default is the first registered family that is not Symbol, compared
            // case-insensitively, so the bullet font registered for lists is not chosen as \deff.
            // A table whose first entry is Symbol and whose second is another family gives default
            // 1. If every entry is Symbol, Arial is appended and chosen.
            for (var i = 0; i < _fonts.Count; i++)
            {
                if (!string.Equals(_fonts[i], "Symbol", StringComparison.OrdinalIgnoreCase))
                {
                    _defaultFontIndex = i;
                    return;
                }
            }
            _defaultFontIndex = RegisterFont("Arial");
        }
    }

    /// <summary>
    /// Registers the node's own font and colors and records their indexes in RunFormatMetadata on
    /// the node. An index registered here wins over one already carried in the node's metadata.
    /// When the node sets no font and no colors, its metadata is left untouched.
    /// </summary>
    private void CollectFontInfo(SnapshotNode node, InlineFormatting formatting)
    {
        var inferredFont = default(int?);
        var inferredFore = default(int?);
        var inferredBack = default(int?);

        var tef = node.TextElementFormatting;
        if (!string.IsNullOrEmpty(tef.FontFamily))
        {
            inferredFont = RegisterFont(tef.FontFamily!);
        }
        if (tef.ForegroundArgb.HasValue)
        {
            inferredFore = RegisterColor(tef.ForegroundArgb.Value);
        }
        if (tef.BackgroundArgb.HasValue)
        {
            inferredBack = RegisterColor(tef.BackgroundArgb.Value);
        }

        if (inferredFont.HasValue || inferredFore.HasValue || inferredBack.HasValue)
        {
            var metadata = node.GetFormatMetadata<RunFormatMetadata>();
            node.SetFormatMetadata(new RunFormatMetadata
            {
                AsciiFontIndex = inferredFont ?? metadata?.AsciiFontIndex,
                ForeColorIndex = inferredFore ?? metadata?.ForeColorIndex,
                BackColorIndex = inferredBack ?? metadata?.BackColorIndex
            });
        }
    }

    /// <summary>
    /// Registers every color and font that paragraph writing may reference for a block. With
    /// ParagraphFormatMetadata, each carried border color index is pinned to the block's border
    /// brush, so a \brdrcfN taken from metadata resolves to that brush. Without metadata, the brush
    /// gets an ordinary index.
    /// </summary>
    private void CollectBlockFormatting(SnapshotNode node, BlockFormatting formatting)
    {
        _diagnostics?.Emit("CollectFormatting.Enter", "Block", metadata: node.FormatMetadata);
        var borderMetadata = node.GetFormatMetadata<ParagraphFormatMetadata>();
        if (borderMetadata is not null)
        {
            RegisterBorderColor(borderMetadata.TopBorder, formatting.BorderBrushArgb);
            RegisterBorderColor(borderMetadata.LeftBorder, formatting.BorderBrushArgb);
            RegisterBorderColor(borderMetadata.RightBorder, formatting.BorderBrushArgb);
            RegisterBorderColor(borderMetadata.BottomBorder, formatting.BorderBrushArgb);
        }
        else if (formatting.BorderBrushArgb is { } brushArgb && brushArgb != 0)
        {
            // A zero ARGB brush is not registered here; the semantic border writer likewise skips
            // \brdrcf for a zero brush.
            RegisterColor(brushArgb);
        }

        // The block's font and foreground are merged into its runs when they are written
        if (!string.IsNullOrEmpty(node.TextElementFormatting.FontFamily))
        {
            RegisterFont(node.TextElementFormatting.FontFamily!);
        }
        if (node.TextElementFormatting.ForegroundArgb.HasValue)
        {
            RegisterColor(node.TextElementFormatting.ForegroundArgb.Value);
        }

        // Register block background color
        if (node.TextElementFormatting.BackgroundArgb.HasValue)
        {
            var bgIndex = RegisterColor(node.TextElementFormatting.BackgroundArgb.Value);
            _diagnostics?.Emit("BeforeMetadataUpdate", "Block", metadata: borderMetadata);
            // The metadata object is rebuilt field by field so that an existing shading background
            // index wins and the block background is only a fallback. Every field is copied.
            if (borderMetadata is not null)
            {
                node.SetFormatMetadata(new ParagraphFormatMetadata
                {
                    TabStops = borderMetadata.TabStops,
                    TopBorder = borderMetadata.TopBorder,
                    LeftBorder = borderMetadata.LeftBorder,
                    RightBorder = borderMetadata.RightBorder,
                    BottomBorder = borderMetadata.BottomBorder,
                    ShadingPercent = borderMetadata.ShadingPercent,
                    ShadingForegroundColorIndex = borderMetadata.ShadingForegroundColorIndex,
                    ShadingBackgroundColorIndex = borderMetadata.ShadingBackgroundColorIndex ?? bgIndex,
                    LineSpacingTwips = borderMetadata.LineSpacingTwips,
                    LineSpacingRule = borderMetadata.LineSpacingRule,
                    FirstLineIndentTwips = borderMetadata.FirstLineIndentTwips,
                    LeftIndentTwips = borderMetadata.LeftIndentTwips,
                    RightIndentTwips = borderMetadata.RightIndentTwips,
                    SpaceBeforeTwips = borderMetadata.SpaceBeforeTwips,
                    SpaceAfterTwips = borderMetadata.SpaceAfterTwips,
                    Key = borderMetadata.Key,
                    Alignment = borderMetadata.Alignment,
                    OutlineLevel = borderMetadata.OutlineLevel,
                    ListId = borderMetadata.ListId,
                    ListLevel = borderMetadata.ListLevel,
                    StyleIndex = borderMetadata.StyleIndex,
                    ContextId = borderMetadata.ContextId,
                    KeepTogether = borderMetadata.KeepTogether,
                    KeepWithNext = borderMetadata.KeepWithNext,
                    PageBreakBefore = borderMetadata.PageBreakBefore,
                    WidowOrphanControl = borderMetadata.WidowOrphanControl,
                    ListLeftIndentTwips = borderMetadata.ListLeftIndentTwips,
                    ListFirstLineIndentTwips = borderMetadata.ListFirstLineIndentTwips
                });
                _diagnostics?.Emit("AfterMetadataUpdate.Preserved", "Block", metadata: node.FormatMetadata);
            }
            else
            {
                // Without paragraph metadata there is nothing to rebuild.
                // WriteSemanticControlWords finds the color registered above through RegisterColor
                // when it writes \cbpat.
                _diagnostics?.Emit("CollectFormatting.BackgroundOnly.NoMetadata", "Block");
            }
        }
    }

    /// <summary>
    /// The brush is forced into the slot only when the border carries a color index and the block
    /// has a brush. A border without an index writes no \brdrcf in WriteBorderControlWord, and a
    /// border with an index but no brush writes that index unchanged.
    /// </summary>
    private void RegisterBorderColor(RtfBorderMetadata? border, uint? borderBrushArgb)
    {
        if (border == null)
            return;

        if (border.Value.ColorIndex.HasValue && borderBrushArgb.HasValue)
        {
            RegisterColorIndex(border.Value.ColorIndex.Value, borderBrushArgb.Value);
        }
    }

    private void WriteHeader()
    {
        _writer.Write(@"{\rtf1\ansi\ansicpg1252\deff");
        WriteInt(_defaultFontIndex);
        _writer.Write(@"\uc1");
    }

    /// <summary>
    /// Writes one \fN entry per registered font, with N being its list position. \fnil\fcharset0
    /// declares no font family class and the ANSI character set. Names are written exactly as
    /// registered.
    /// </summary>
    private void WriteFontTable()
    {
        _writer.Write(@"{\fonttbl");
        for (var i = 0; i < _fonts.Count; i++)
        {
            _writer.Write(@"{\f");
            WriteInt(i);
            _writer.Write(@"\fnil\fcharset0 ");
            _writer.Write(_fonts[i]);
            _writer.Write(";}");
        }
        _writer.Write('}');
    }

    /// <summary>
    /// Paper size is written only when a page dimension is both set and fixed. Margins are written
    /// whenever padding exists, with all four sides together. Values go through ConvertDipToTwips,
    /// so a 96 DIP margin becomes \margl1440. Nothing is written for an unset page.
    /// </summary>
    private void WriteDocumentProperties(DocumentSnapshot snapshot)
    {
        var docFmt = snapshot.DocumentFormatting;

        // Page width and height
        if (docFmt.PageWidth.HasValue && docFmt.IsPageWidthFixed)
        {
            _writer.Write(@"\paperw");
            WriteInt(ConvertDipToTwips(docFmt.PageWidth.Value));
        }

        if (docFmt.PageHeight.HasValue && docFmt.IsPageHeightFixed)
        {
            _writer.Write(@"\paperh");
            WriteInt(ConvertDipToTwips(docFmt.PageHeight.Value));
        }

        // Page margins
        if (docFmt.PagePadding.HasValue)
        {
            var padding = docFmt.PagePadding.Value;
            _writer.Write(@"\margl");
            WriteInt(ConvertDipToTwips(padding.Left));
            _writer.Write(@"\margr");
            WriteInt(ConvertDipToTwips(padding.Right));
            _writer.Write(@"\margt");
            WriteInt(ConvertDipToTwips(padding.Top));
            _writer.Write(@"\margb");
            WriteInt(ConvertDipToTwips(padding.Bottom));
        }
    }

    /// <summary>
    /// Picks one of three layouts when the root has any Section child. In academic mode each
    /// section is bracketed by acdsect groups. If the root holds only sections, each section starts
    /// with \sect. With sections mixed among other blocks, sections flow inline with no break.
    /// Section formatting is passed as fallback only in the two non-academic branches. Without
    /// sections, the root's visible blocks are written directly and a trailing \par closes a final
    /// paragraph.
    /// </summary>
    private void SerializeContent(DocumentSnapshot snapshot, CancellationToken cancellationToken)
    {
        // These two values are shared by reference across the whole body, so run deduplication and
        // \par separators carry across section and block boundaries.
        var previousRunStyle = new RtfRunState();
        var isFirstParagraph = true;

        if (HasSectionChildren(snapshot.Root))
        {
            var rootHasDirectChildren = RootHasDirectChildren(snapshot.Root);

            foreach (var child in snapshot.Root.Children)
            {
                cancellationToken.ThrowIfCancellationRequested();

                if (child.Kind == TextDocumentNodeKind.Section)
                {
                    var sectionNode = child as BlockSnapshotNode;
                    var sectionFormatting = sectionNode?.BlockFormatting;
                    var sectionTextFormatting = child.TextElementFormatting;

                    if (_options.EmitAcademicDocumentMetadata)
                    {
                        // In academic mode the section's margins, padding and borders travel in
                        // the acdsect group rather than being folded into paragraph indents. For
                        // that reason no section fallback formatting is passed here.
                        WriteAcadSectBegin(sectionFormatting, sectionTextFormatting);
                        SerializeSectionBlocks(
                            snapshot,
                            child,
                            cancellationToken,
                            ref previousRunStyle,
                            ref isFirstParagraph);
                        WriteAcadSectEnd();
                    }
                    else if (!rootHasDirectChildren)
                    {
                        // \sect opens the section and ends the paragraph before it, so the section's
                        // first paragraph takes no \par separator.
                        _writer.Write(@"\sect ");
                        isFirstParagraph = true;
                        SerializeSectionBlocks(
                            snapshot,
                            child,
                            cancellationToken,
                            ref previousRunStyle,
                            ref isFirstParagraph,
                            sectionFormatting);
                    }
                    else
                    {
                        SerializeSectionBlocks(
                            snapshot,
                            child,
                            cancellationToken,
                            ref previousRunStyle,
                            ref isFirstParagraph,
                            sectionFormatting);
                    }
                }
                else
                {
                    // Non-section children of a mixed root are written without section fallback
                    // formatting.
                    SerializeBlock(
                        snapshot,
                        child,
                        cancellationToken,
                        ref previousRunStyle,
                        ref isFirstParagraph);
                }
            }
            // The section path stops here without the trailing \par that the sectionless path
            // writes below.
            return;
        }

        SerializeSectionBlocks(
            snapshot,
            snapshot.Root,
            cancellationToken,
            ref previousRunStyle,
            ref isFirstParagraph);

        // Close the trailing paragraph when the document ends with one
        if (HasParagraphChildren(snapshot.Root))
        {
            // Only a final paragraph is closed here; a final table has already ended with \row.
            _writer.Write(@"\par ");
        }
    }

    /// <summary>
    /// Looks only at the last visible block, flattening non-block containers. Children [Paragraph,
    /// Table] give false, [Table, Paragraph] give true, and a node with no visible blocks gives
    /// false.
    /// </summary>
    private static bool HasParagraphChildren(SnapshotNode node)
    {
        SnapshotNode? lastChild = null;
        foreach (var child in EnumerateVisibleBlockChildren(node))
        {
            lastChild = child;
        }

        return lastChild?.Kind == TextDocumentNodeKind.Paragraph;
    }

    /// <summary>
    /// Writes every visible block under the node in document order, checking cancellation before
    /// each one. sectionFormatting is handed down as the fallback for paragraph indents and the
    /// left border.
    /// </summary>
    private void SerializeSectionBlocks(
        DocumentSnapshot snapshot,
        SnapshotNode sectionNode,
        CancellationToken cancellationToken,
        ref RtfRunState previousRunStyle,
        ref bool isFirstParagraph,
        BlockFormatting? sectionFormatting = null)
    {
        foreach (var child in EnumerateVisibleBlockChildren(sectionNode))
        {
            cancellationToken.ThrowIfCancellationRequested();

            SerializeBlock(
                snapshot,
                child,
                cancellationToken,
                ref previousRunStyle,
                ref isFirstParagraph,
                sectionFormatting);
        }
    }

    /// <summary>
    /// Dispatches one block. Lists start at level 0, and tables take no fallback formatting. The
    /// default branch flattens any other container to its Paragraph descendants through every child
    /// kind, so paragraphs found under a nested list or table are written as plain paragraphs
    /// there.
    /// </summary>
    private void SerializeBlock(
        DocumentSnapshot snapshot,
        SnapshotNode node,
        CancellationToken cancellationToken,
        ref RtfRunState previousRunStyle,
        ref bool isFirstParagraph,
        BlockFormatting? fallbackBlockFormatting = null)
    {
        switch (node.Kind)
        {
            case var kind when kind == TextDocumentNodeKind.List:
                SerializeList(
                    snapshot,
                    node,
                    0,
                    ref previousRunStyle,
                    ref isFirstParagraph);
                break;

            case var kind when kind == TextDocumentNodeKind.Table:
                SerializeTable(snapshot, node, ref previousRunStyle, ref isFirstParagraph);
                break;

            case var kind when kind == TextDocumentNodeKind.Paragraph:
                SerializeParagraph(
                    snapshot,
                    node,
                    ref previousRunStyle,
                    ref isFirstParagraph,
                    fallbackBlockFormatting);
                break;

            default:
                // Handle sections and other containers
                foreach (var child in EnumerateParagraphs(node))
                {
                    SerializeParagraph(
                        snapshot,
                        child,
                        ref previousRunStyle,
                        ref isFirstParagraph,
                        fallbackBlockFormatting);
                }
                break;
        }
    }

    /// <summary>
    /// Yields Paragraph, List and Table children and looks through any other node kind to its
    /// descendants. Block children are not descended into, so a paragraph inside a list is not
    /// yielded on its own, and sections reached this way are flattened.
    /// </summary>
    private static IEnumerable<SnapshotNode> EnumerateVisibleBlockChildren(SnapshotNode node)
    {
        foreach (var child in node.Children)
        {
            if (IsBlockKind(child.Kind))
            {
                yield return child;
            }
            else
            {
                foreach (var nested in EnumerateVisibleBlockChildren(child))
                {
                    yield return nested;
                }
            }
        }
    }

    private static bool IsBlockKind(TextDocumentNodeKind kind)
    {
        return kind == TextDocumentNodeKind.Paragraph ||
               kind == TextDocumentNodeKind.List ||
               kind == TextDocumentNodeKind.Table;
    }

    /// <summary>
    /// True when any direct child is a Section; deeper sections are not considered.
    /// </summary>
    private static bool HasSectionChildren(SnapshotNode node)
    {
        for (var i = 0; i < node.Children.Count; i++)
        {
            if (node.Children[i].Kind == TextDocumentNodeKind.Section)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when at least one direct child is not a Section, meaning the root mixes sections with
    /// other content. A root with no children gives false.
    /// </summary>
    private static bool RootHasDirectChildren(SnapshotNode node)
    {
        for (var i = 0; i < node.Children.Count; i++)
        {
            if (node.Children[i].Kind != TextDocumentNodeKind.Section)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Depth-first search that stops at each Paragraph, so a paragraph's own children are never
    /// searched.
    /// </summary>
    private static IEnumerable<SnapshotNode> EnumerateParagraphs(SnapshotNode block)
    {
        if (block.Kind == TextDocumentNodeKind.Paragraph)
        {
            yield return block;
            yield break;
        }

        foreach (var child in block.Children)
        {
            foreach (var paragraph in EnumerateParagraphs(child))
            {
                yield return paragraph;
            }
        }
    }

    /// <summary>
    /// Writes one paragraph: the separator, the paragraph properties, then the runs. The \par goes
    /// before every paragraph except the first, so paragraphs are separated rather than terminated
    /// and the caller closes the last one.
    /// </summary>
    private void SerializeParagraph(
        DocumentSnapshot snapshot,
        SnapshotNode node,
        ref RtfRunState previousRunStyle,
        ref bool isFirstParagraph,
        BlockFormatting? fallbackBlockFormatting = null)
    {
        // Add paragraph break unless this is the first paragraph
        if (!isFirstParagraph)
        {
            _writer.Write(@"\par ");
        }
        isFirstParagraph = false;

        // Write paragraph formatting
        if (node is BlockSnapshotNode blockNode)
        {
            WriteParagraphFormatting(node, blockNode.BlockFormatting, fallbackBlockFormatting);
            // \pard\plain has just reset character formatting in the reader, so the tracked state
            // is reset to match. FontIndex is the default font, but HasFontIndex stays false, so
            // the first run that names any font writes \f even when that font is the default.
            previousRunStyle = new RtfRunState
            {
                FontIndex = _defaultFontIndex
            };
        }

        // Write content from snapshot nodes in tree order.
        WriteContentNodesWithFormatting(snapshot, node, ref previousRunStyle);

        // An empty paragraph writes no runs, so its own formatting is written here and its size,
        // font and colors still appear before its \par. InlineFormatting.Default contributes no
        // underline, strike or baseline change.
        if (node.Length == 0)
        {
            var paragraphFormatting = InlineFormatting.Default;
            WriteTextElementFormattingChanges(node.TextElementFormatting, paragraphFormatting, ref previousRunStyle);
        }
    }

    /// <summary>
    /// Writes \pard\plain, then paragraph properties from one of two sources.
    /// ParagraphFormatMetadata carried on the node supplies twips values used as they are;
    /// otherwise the semantic BlockFormatting supplies DIPs that are converted. When metadata is
    /// present, the section's fallbackBlockFormatting is not applied.
    /// </summary>
    private void WriteParagraphFormatting(
        SnapshotNode node,
        BlockFormatting formatting,
        BlockFormatting? fallbackBlockFormatting = null)
    {
        _diagnostics?.Emit("WriteFormatting.Enter", "Paragraph", metadata: node.FormatMetadata);
        _writer.Write(@"\pard\plain");

        if (node.FormatMetadata is ParagraphFormatMetadata meta)
        {
            _diagnostics?.Emit("UsingMetadata", "Paragraph", metadata: meta);
            WriteMetadataControlWords(meta, formatting, node);
            _diagnostics?.Emit("WriteFormatting.Exit.FromMetadata", "Paragraph", metadata: meta);
            return;
        }

        _diagnostics?.Emit("UsingSemanticModel", "Paragraph");
        WriteSemanticControlWords(formatting, node, fallbackBlockFormatting);
        _diagnostics?.Emit("WriteFormatting.Exit.FromSemanticModel", "Paragraph");
    }

    /// <summary>
    /// Alignment and flow direction still come from BlockFormatting. Tab stops, borders, shading,
    /// indents, spacing, style and pagination flags come from metadata in twips. Left alignment
    /// writes nothing because \pard has already reset it, and zero-valued indents and spacings are
    /// skipped. The trailing space ends the last control word before the text begins.
    /// </summary>
    private void WriteMetadataControlWords(
        ParagraphFormatMetadata meta,
        BlockFormatting formatting,
        SnapshotNode content)
    {
        if (formatting.TextAlignment is { } paragraphAlignment)
        {
            switch (paragraphAlignment)
            {
                case TextAlignment.Center:
                    _writer.Write(@"\qc");
                    break;
                case TextAlignment.Right:
                    _writer.Write(@"\qr");
                    break;
                case TextAlignment.Justify:
                    _writer.Write(@"\qj");
                    break;
            }
        }

        if (formatting.FlowDirection is { } paragraphFlow && paragraphFlow == FlowDirection.RightToLeft)
        {
            _writer.Write(@"\rtlpar");
        }

        // Each tab stop writes its alignment keyword, its leader keyword and its \txN position.
        // tql, the left tab, is omitted because it is the default kind. Keywords are written after
        // a backslash exactly as carried.
        if (meta.TabStops?.Length > 0)
        {
            foreach (var ts in meta.TabStops)
            {
                if (!string.IsNullOrEmpty(ts.Alignment) && ts.Alignment != "tql")
                {
                    _writer.Write('\\');
                    _writer.Write(ts.Alignment);
                }

                if (!string.IsNullOrEmpty(ts.Leader))
                {
                    _writer.Write('\\');
                    _writer.Write(ts.Leader);
                }

                _writer.Write(@"\tx");
                WriteInt(ts.PositionTwips);
            }
        }

        if (meta.TopBorder is { } top)
        {
            WriteBorderControlWord("brdrt", top);
        }

        if (meta.LeftBorder is { } left)
        {
            WriteBorderControlWord("brdrl", left);
        }

        if (meta.RightBorder is { } right)
        {
            WriteBorderControlWord("brdrr", right);
        }

        if (meta.BottomBorder is { } bottom)
        {
            WriteBorderControlWord("brdrb", bottom);
        }

        // Shading is written only with a nonzero percentage, and \cfpat/\cbpat are written only
        // inside that branch. A carried background index without a shading percentage therefore
        // writes no \cbpat here. When metadata gives no background index, the node's own
        // background color is registered and used instead.
        if (meta.ShadingPercent is { } shading && shading != 0)
        {
            _diagnostics?.Emit("EmitControlWord.shading", text: $"\\shading{shading}");
            _writer.Write(@"\shading");
            WriteInt(shading);

            if (meta.ShadingForegroundColorIndex is { } cfpat)
            {
                _diagnostics?.Emit("EmitControlWord.cfpat", text: $"\\cfpat{cfpat}");
                _writer.Write(@"\cfpat");
                WriteInt(cfpat);
            }

            if (meta.ShadingBackgroundColorIndex is { } cbpat)
            {
                _diagnostics?.Emit("EmitControlWord.cbpat", text: $"\\cbpat{cbpat}");
                _writer.Write(@"\cbpat");
                WriteInt(cbpat);
            }
            else if (content.TextElementFormatting.BackgroundArgb is { } bgArgb && bgArgb != 0)
            {
                var bgIdx = RegisterColor(bgArgb);
                _diagnostics?.Emit("EmitControlWord.cbpat.Fallback", text: $"\\cbpat{bgIdx}");
                _writer.Write(@"\cbpat");
                WriteInt(bgIdx);
            }
        }

        if (meta.FirstLineIndentTwips is { } fi && fi != 0)
        {
            _writer.Write(@"\fi");
            WriteInt(fi);
        }

        if (meta.LeftIndentTwips is { } li && li != 0)
        {
            _writer.Write(@"\li");
            WriteInt(li);
        }

        if (meta.RightIndentTwips is { } ri && ri != 0)
        {
            _writer.Write(@"\ri");
            WriteInt(ri);
        }

        if (meta.SpaceBeforeTwips is { } sb && sb != 0)
        {
            _writer.Write(@"\sb");
            WriteInt(sb);
        }

        if (meta.SpaceAfterTwips is { } sa && sa != 0)
        {
            _writer.Write(@"\sa");
            WriteInt(sa);
        }

        if (meta.LineSpacingTwips is { } ls && ls != 0)
        {
            _writer.Write(@"\sl");
            WriteInt(ls);

            // \slmult1 is added only for rule value 2; any other rule writes \sl alone.
            if (meta.LineSpacingRule is { } rule && rule == 2)
            {
                _writer.Write(@"\slmult1");
            }
        }

        if (meta.StyleIndex is { } si && si != 0)
        {
            _writer.Write(@"\s");
            WriteInt(si);
        }

        if (meta.KeepWithNext == true)
        {
            _writer.Write(@"\keepn");
        }

        if (meta.KeepTogether == true)
        {
            _writer.Write(@"\keep");
        }

        if (meta.PageBreakBefore == true)
        {
            _writer.Write(@"\pagebb");
        }

        // Widow and orphan control is written only when it is explicitly disabled; true and null
        // both write nothing.
        if (meta.WidowOrphanControl == false)
        {
            _writer.Write(@"\nowidctlpar");
        }

        WriteParagraphPaddingControl(formatting);

        _writer.Write(" ");
    }

    /// <summary>
    /// Writes one side's border as \brdrX\type\brdrwN, with optional \brdrcfN and \brspN. In
    /// Word-compatible mode, a side with no width but positive spacing is dropped entirely, because
    /// it carried only spacing.
    /// </summary>
    private void WriteBorderControlWord(string name, RtfBorderMetadata border)
    {
        if (_options.EmitWordCompatibleBorders && border.WidthTwips <= 0 && border.SpaceTwips > 0)
        {
            return;
        }

        _writer.Write('\\');
        _writer.Write(name);
        _writer.Write('\\');
        _writer.Write(border.Type);
        _writer.Write(@"\brdrw");
        WriteInt(border.WidthTwips);

        if (border.ColorIndex.HasValue)
        {
            _writer.Write(@"\brdrcf");
            WriteInt(border.ColorIndex.Value);
        }

        if (border.SpaceTwips != 0)
        {
            _writer.Write(@"\brsp");
            WriteInt(border.SpaceTwips);
        }
    }

    /// <summary>
    /// Semantic path: DIP values are converted with ConvertDipToTwips at 15 twips per DIP. Each
    /// bordered side writes a single solid line of the side's thickness in the block brush, with
    /// the side's padding as \brsp. A 2 DIP left border with Padding.Left 4 gives
    /// \brdrl\brdrs\brdrw30\brsp60.
    /// </summary>
    private void WriteSemanticControlWords(
        BlockFormatting formatting,
        SnapshotNode content,
        BlockFormatting? fallbackBlockFormatting = null)
    {
        if (formatting.TextAlignment.HasValue)
        {
            switch (formatting.TextAlignment.Value)
            {
                case TextAlignment.Left:
                    break;
                case TextAlignment.Center:
                    _writer.Write(@"\qc");
                    break;
                case TextAlignment.Right:
                    _writer.Write(@"\qr");
                    break;
                case TextAlignment.Justify:
                    _writer.Write(@"\qj");
                    break;
            }
        }

        if (formatting.TabStopPositions?.Length > 0)
        {
            foreach (var pos in formatting.TabStopPositions)
            {
                _writer.Write(@"\tx");
                WriteInt(ConvertDipToTwips(pos));
            }
        }

        // Paragraph borders
        var hasLeftBorder = formatting.BorderThickness is { Left: > 0 };

        if (formatting.BorderThickness is { } border)
        {
            var padding = formatting.Padding ?? default;

            if (border.Top > 0)
            {
                _writer.Write(@"\brdrt\brdrs\brdrw");
                WriteInt(ConvertDipToTwips(border.Top));
                if (formatting.BorderBrushArgb is { } brush && brush != 0)
                {
                    _writer.Write(@"\brdrcf");
                    WriteInt(RegisterColor(brush));
                }
                if (padding.Top > 0)
                {
                    _writer.Write(@"\brsp");
                    WriteInt(ConvertDipToTwips(padding.Top));
                }
            }

            if (border.Left > 0)
            {
                _writer.Write(@"\brdrl\brdrs\brdrw");
                WriteInt(ConvertDipToTwips(border.Left));
                if (formatting.BorderBrushArgb is { } brush && brush != 0)
                {
                    _writer.Write(@"\brdrcf");
                    WriteInt(RegisterColor(brush));
                }
                if (padding.Left > 0)
                {
                    _writer.Write(@"\brsp");
                    WriteInt(ConvertDipToTwips(padding.Left));
                }
            }

            if (border.Right > 0)
            {
                _writer.Write(@"\brdrr\brdrs\brdrw");
                WriteInt(ConvertDipToTwips(border.Right));
                if (formatting.BorderBrushArgb is { } brush && brush != 0)
                {
                    _writer.Write(@"\brdrcf");
                    WriteInt(RegisterColor(brush));
                }
                if (padding.Right > 0)
                {
                    _writer.Write(@"\brsp");
                    WriteInt(ConvertDipToTwips(padding.Right));
                }
            }

            if (border.Bottom > 0)
            {
                _writer.Write(@"\brdrb\brdrs\brdrw");
                WriteInt(ConvertDipToTwips(border.Bottom));
                if (formatting.BorderBrushArgb is { } brush && brush != 0)
                {
                    _writer.Write(@"\brdrcf");
                    WriteInt(RegisterColor(brush));
                }
                if (padding.Bottom > 0)
                {
                    _writer.Write(@"\brsp");
                    WriteInt(ConvertDipToTwips(padding.Bottom));
                }
            }
        }

        // A paragraph with no left border of its own takes the enclosing section's left border, so
        // a section's left rule appears beside each of its paragraphs. Only the left side is
        // inherited, and no \brsp is written for it.
        if (!hasLeftBorder && fallbackBlockFormatting is { BorderThickness: { Left: > 0 } fallbackBorder } blockBorder)
        {
            _writer.Write(@"\brdrl\brdrs\brdrw");
            WriteInt(ConvertDipToTwips(fallbackBorder.Left));
            if (blockBorder.BorderBrushArgb is { } fallbackBrush && fallbackBrush != 0)
            {
                _writer.Write(@"\brdrcf");
                WriteInt(RegisterColor(fallbackBrush));
            }
        }

        // Paragraph shading/background color output using \cbpat control word
        if (content.TextElementFormatting.BackgroundArgb is { } bgArgb)
        {
            // Any background, including ARGB 0, writes \cbpat here. RegisterColor returns the
            // index collected earlier for the same value.
            var bgIndex = RegisterColor(bgArgb);

            // Paragraph shading (background color applies to entire paragraph)
            _writer.Write(@"\cbpat");
            WriteInt(bgIndex);
        }

        // Write indentation
        if (formatting.TextIndent.HasValue && formatting.TextIndent.Value != 0)
        {
            _writer.Write(@"\fi");
            WriteInt(ConvertDipToTwips(formatting.TextIndent.Value));
        }

        // The left indentation includes the enclosing section's left margin and padding
        var sectionLeftInset = 0d;
        // Paragraph Margin.Left 10 with section Margin.Left 20 and section Padding.Left 6 gives 36
        // DIP, written as \li540. Only the left side combines with the section; right, top and
        // bottom come from the paragraph's margin alone.
        if (fallbackBlockFormatting is { } sectionFormatting)
        {
            if (sectionFormatting.Margin is { } sectionMargin)
            {
                sectionLeftInset += sectionMargin.Left;
            }

            if (sectionFormatting.Padding is { } sectionPadding)
            {
                sectionLeftInset += sectionPadding.Left;
            }
        }

        var totalLeftMargin = (formatting.Margin.HasValue ? formatting.Margin.Value.Left : 0d) + sectionLeftInset;

        // The block runs when the paragraph has a margin or the section adds a positive inset.
        // Negative left and right margins are not written, while negative top and bottom margins
        // are written as \sb and \sa.
        if (formatting.Margin is { } || sectionLeftInset > 0)
        {
            var margin = formatting.Margin ?? default;
            if (totalLeftMargin > 0)
            {
                _writer.Write(@"\li");
                WriteInt(ConvertDipToTwips(totalLeftMargin));
            }

            if (margin.Right > 0)
            {
                _writer.Write(@"\ri");
                WriteInt(ConvertDipToTwips(margin.Right));
            }

            if (margin.Top != 0)
            {
                _writer.Write(@"\sb");
                WriteInt(ConvertDipToTwips(margin.Top));
            }

            if (margin.Bottom != 0)
            {
                _writer.Write(@"\sa");
                WriteInt(ConvertDipToTwips(margin.Bottom));
            }
        }

        // A negative \sl value with \slmult0 asks for an exact line height. Math.Max keeps at
        // least 1 twip, so 0.05 DIP, which truncates to 0, is written as \sl-1.
        if (formatting.LineHeight.HasValue && formatting.LineHeight.Value > 0)
        {
            var lineHeightTwips = Math.Max(1, ConvertDipToTwips(formatting.LineHeight.Value));
            _writer.Write(@"\sl-");
            WriteInt(lineHeightTwips);
            _writer.Write(@"\slmult0");
        }

        if (formatting.FlowDirection.HasValue)
        {
            if (formatting.FlowDirection.Value == FlowDirection.RightToLeft)
            {
                _writer.Write(@"\rtlpar");
            }
        }

        WriteParagraphPaddingControl(formatting);

        _writer.Write(" ");
    }

    /// <summary>
    /// Records padding as an ignorable {\*\acdpad l:N;t:N;r:N;b:N;} group. It is written only when
    /// Word-compatible borders and academic metadata are both on and at least one side has padding
    /// but no border on that side. All four sides are written, with negatives clamped to 0. Padding
    /// (8,0,8,0) with no border gives {\*\acdpad l:120;t:0;r:120;b:0;}.
    /// </summary>
    private void WriteParagraphPaddingControl(BlockFormatting formatting)
    {
        if (!_options.EmitWordCompatibleBorders || !_options.EmitAcademicDocumentMetadata ||
            !formatting.Padding.HasValue)
        {
            return;
        }

        var padding = formatting.Padding.Value;
        var border = formatting.BorderThickness ?? default;
        var hasUnborderedPadding =
            (padding.Top > 0 && border.Top <= 0) ||
            (padding.Left > 0 && border.Left <= 0) ||
            (padding.Right > 0 && border.Right <= 0) ||
            (padding.Bottom > 0 && border.Bottom <= 0);

        if (!hasUnborderedPadding)
        {
            return;
        }

        _writer.Write(@"{\*\acdpad ");
        _writer.Write("l:");
        WriteInt(ConvertDipToTwips(Math.Max(0, padding.Left)));
        _writer.Write(";t:");
        WriteInt(ConvertDipToTwips(Math.Max(0, padding.Top)));
        _writer.Write(";r:");
        WriteInt(ConvertDipToTwips(Math.Max(0, padding.Right)));
        _writer.Write(";b:");
        WriteInt(ConvertDipToTwips(Math.Max(0, padding.Bottom)));
        _writer.Write(";}");
    }

    /// <summary>
    /// Opens a section with an ignorable {\*\acdsect begin;...} group of key:value; pairs. Margins
    /// (m*), padding (p*) and borders (b*) are in twips, and zero sides are omitted. bc and bg are
    /// raw ARGB numbers in decimal, not color-table indexes, so opaque red 0xFFFF0000 is written as
    /// bc:4294901760;. Alignment is a single letter, and only right-to-left flow is recorded.
    /// </summary>
    private void WriteAcadSectBegin(BlockFormatting? formatting, TextElementFormatting textElementFormatting)
    {
        _writer.Write(@"{\*\acdsect begin;");

        if (formatting is { } sectionFormatting)
        {
            if (sectionFormatting.Margin is { } margin)
            {
                if (margin.Left != 0)
                {
                    _writer.Write("ml:");
                    WriteInt(ConvertDipToTwips(margin.Left));
                    _writer.Write(';');
                }
                if (margin.Top != 0)
                {
                    _writer.Write("mt:");
                    WriteInt(ConvertDipToTwips(margin.Top));
                    _writer.Write(';');
                }
                if (margin.Right != 0)
                {
                    _writer.Write("mr:");
                    WriteInt(ConvertDipToTwips(margin.Right));
                    _writer.Write(';');
                }
                if (margin.Bottom != 0)
                {
                    _writer.Write("mb:");
                    WriteInt(ConvertDipToTwips(margin.Bottom));
                    _writer.Write(';');
                }
            }

            if (sectionFormatting.Padding is { } padding)
            {
                if (padding.Left != 0)
                {
                    _writer.Write("pl:");
                    WriteInt(ConvertDipToTwips(padding.Left));
                    _writer.Write(';');
                }
                if (padding.Top != 0)
                {
                    _writer.Write("pt:");
                    WriteInt(ConvertDipToTwips(padding.Top));
                    _writer.Write(';');
                }
                if (padding.Right != 0)
                {
                    _writer.Write("pr:");
                    WriteInt(ConvertDipToTwips(padding.Right));
                    _writer.Write(';');
                }
                if (padding.Bottom != 0)
                {
                    _writer.Write("pb:");
                    WriteInt(ConvertDipToTwips(padding.Bottom));
                    _writer.Write(';');
                }
            }

            if (sectionFormatting.BorderThickness is { } borders)
            {
                if (borders.Left != 0)
                {
                    _writer.Write("bl:");
                    WriteInt(ConvertDipToTwips(borders.Left));
                    _writer.Write(';');
                }
                if (borders.Top != 0)
                {
                    _writer.Write("bt:");
                    WriteInt(ConvertDipToTwips(borders.Top));
                    _writer.Write(';');
                }
                if (borders.Right != 0)
                {
                    _writer.Write("br:");
                    WriteInt(ConvertDipToTwips(borders.Right));
                    _writer.Write(';');
                }
                if (borders.Bottom != 0)
                {
                    _writer.Write("bb:");
                    WriteInt(ConvertDipToTwips(borders.Bottom));
                    _writer.Write(';');
                }
            }

            if (sectionFormatting.BorderBrushArgb is { } borderColor && borderColor != 0)
            {
                _writer.Write("bc:");
                _writer.Write(borderColor);
                _writer.Write(';');
            }

            if (sectionFormatting.TextAlignment is { } alignment)
            {
                _writer.Write("ta:");
                _writer.Write(alignment switch
                {
                    TextAlignment.Left => "l",
                    TextAlignment.Center => "c",
                    TextAlignment.Right => "r",
                    TextAlignment.Justify => "j",
                    _ => "l"
                });
                _writer.Write(';');
            }

            if (sectionFormatting.FlowDirection is { } flowDirection &&
                flowDirection == FlowDirection.RightToLeft)
            {
                _writer.Write("fd:rtl;");
            }
        }

        if (textElementFormatting.BackgroundArgb is { } sectionBg && sectionBg != 0)
        {
            _writer.Write("bg:");
            _writer.Write(sectionBg);
            _writer.Write(';');
        }

        _writer.Write('}');
    }

    /// <summary>
    /// Closes the group opened by WriteAcadSectBegin; the section's blocks sit between the two
    /// groups.
    /// </summary>
    private void WriteAcadSectEnd()
    {
        _writer.Write(@"{\*\acdsect end;}");
    }

    /// <summary>
    /// Starts the run walk with empty inherited formatting. The paragraph's own inline and element
    /// formatting become the first level merged in WriteChildContentWithFormatting.
    /// </summary>
    private void WriteContentNodesWithFormatting(
        DocumentSnapshot snapshot,
        SnapshotNode node,
        ref RtfRunState previousRunStyle)
    {
        WriteChildContentWithFormatting(
            snapshot,
            node,
            InlineFormatting.Default,
            default,
            ref previousRunStyle);
    }

    /// <summary>
    /// Walks the node's children in tree order and carries formatting down. Each level merges its
    /// own inline and element formatting over what it inherited, and an underline keyword from
    /// RunFormatMetadata overrides the inherited one. Hyperlinks, images and line breaks are
    /// written directly. Non-empty runs write the formatting difference and then their text, while
    /// runs of length zero write neither. Any other child is recursed into with the merged
    /// formatting.
    /// </summary>
    private void WriteChildContentWithFormatting(
        DocumentSnapshot snapshot,
        SnapshotNode node,
        InlineFormatting inheritedInline,
        TextElementFormatting inheritedTef,
        ref RtfRunState previousRunStyle,
        string? inheritedUnderlineStyle = null)
    {
        var inline = node is InlineSnapshotNode inlineNode ? inlineNode.InlineFormatting : InlineFormatting.Default;
        var effectiveInline = MergeInline(inline, inheritedInline);
        var tef = MergeTef(node.TextElementFormatting, inheritedTef);
        var underlineStyle = node.GetFormatMetadata<RunFormatMetadata>()?.UnderlineKeyword ?? inheritedUnderlineStyle;

        foreach (var child in node.Children)
        {
            if (child is HyperlinkSnapshotNode hyperlink)
            {
                WriteHyperlinkField(snapshot, hyperlink, effectiveInline, tef, ref previousRunStyle);
            }
            else if (child is ImageSnapshotNode image)
            {
                WriteImageContent(image);
            }
            else if (child.Kind == TextDocumentNodeKind.LineBreak)
            {
                _writer.Write(@"\line ");
            }
            else if (child.Kind == TextDocumentNodeKind.Run && child.Length > 0)
            {
                var childInline = child is InlineSnapshotNode inl ? inl.InlineFormatting : InlineFormatting.Default;
                var childEffInline = MergeInline(childInline, effectiveInline);
                var childTef = MergeTef(child.TextElementFormatting, tef);
                var childUnderlineStyle = child.GetFormatMetadata<RunFormatMetadata>()?.UnderlineKeyword ?? underlineStyle;
                // A run's own formatting is merged once more here because runs are handled in this
                // branch and never reach the merge at the top of the method as the node.
                WriteRunFormatting(childTef, childEffInline, childUnderlineStyle, ref previousRunStyle);

                WriteChildTextContentWithFormatting(snapshot, child);
            }
            else
            {
                WriteChildContentWithFormatting(
                    snapshot,
                    child,
                    effectiveInline,
                    tef,
                    ref previousRunStyle,
                    underlineStyle);
            }
        }
    }

    /// <summary>
    /// Writes a HYPERLINK field, with the escaped URI in \fldinst and the link's content in
    /// \fldrslt. The run state is saved before the group and restored after it, because the reader
    /// drops formatting set inside the group when the braces close, and the tracked state must
    /// match what applies outside.
    /// </summary>
    private void WriteHyperlinkField(
        DocumentSnapshot snapshot,
        HyperlinkSnapshotNode hyperlink,
        InlineFormatting inheritedInline,
        TextElementFormatting inheritedTef,
        ref RtfRunState previousRunStyle)
    {
        var savedState = previousRunStyle;
        _writer.Write(@"{\field{\*\fldinst HYPERLINK """);
        WriteControlWordString(hyperlink.HyperlinkUri);
        _writer.Write(@"""}{\fldrslt ");

        WriteChildContentWithFormatting(
            snapshot,
            hyperlink,
            inheritedInline,
            inheritedTef,
            ref previousRunStyle);

        _writer.Write(@"}}");
        previousRunStyle = savedState;
    }

    /// <summary>
    /// Merges inline formatting with the child winning. Decorations combine, so a parent underline
    /// and a child strikethrough give both. Baseline comes from the child if set, else from the
    /// parent, and an explicit baseline forces the flags: a Subscript child under a superscript
    /// parent ends up subscript only. When the child sets neither a baseline nor flags, the
    /// parent's flags apply. All other fields are the child's.
    /// </summary>
    private static InlineFormatting MergeInline(InlineFormatting child, InlineFormatting parent)
    {
        TextDecorationFlags? dec = child.TextDecorations;
        if (parent.TextDecorations is { } parentDec)
        {
            dec = dec is { } d ? d | parentDec : parentDec;
        }

        var baseline = child.BaselineAlignment ?? parent.BaselineAlignment;

        var hasInlineBaseline = child.BaselineAlignment.HasValue ||
                                child.IsSuperscript || child.IsSubscript;
        var isSuperscript = hasInlineBaseline ? child.IsSuperscript : parent.IsSuperscript;
        var isSubscript = hasInlineBaseline ? child.IsSubscript : parent.IsSubscript;

        if (baseline == BaselineAlignment.Superscript)
        {
            isSuperscript = true;
            isSubscript = false;
        }
        else if (baseline == BaselineAlignment.Subscript)
        {
            isSubscript = true;
            isSuperscript = false;
        }

        var merged = child;
        merged.TextDecorations = dec;
        merged.BaselineAlignment = baseline;
        merged.IsSuperscript = isSuperscript;
        merged.IsSubscript = isSubscript;
        return merged;
    }

    /// <summary>
    /// Each listed field takes the child's value and falls back to the parent's when null; unlisted
    /// fields keep the child's value. An empty-string font family is not null and so does not fall
    /// back.
    /// </summary>
    private static TextElementFormatting MergeTef(TextElementFormatting child, TextElementFormatting parent)
    {
        var merged = child;
        merged.FontWeight = child.FontWeight ?? parent.FontWeight;
        merged.FontStyle = child.FontStyle ?? parent.FontStyle;
        merged.FontStretch = child.FontStretch ?? parent.FontStretch;
        merged.FontSize = child.FontSize ?? parent.FontSize;
        merged.FontFamily = child.FontFamily ?? parent.FontFamily;
        merged.ForegroundArgb = child.ForegroundArgb ?? parent.ForegroundArgb;
        merged.BackgroundArgb = child.BackgroundArgb ?? parent.BackgroundArgb;
        merged.LetterSpacing = child.LetterSpacing ?? parent.LetterSpacing;
        return merged;
    }

    /// <summary>
    /// Reads the run's text range in chunks because GetTextMemory can return less than was asked
    /// for. An empty chunk ends the loop, which stops it from spinning if the range runs past the
    /// stored text.
    /// </summary>
    private void WriteChildTextContentWithFormatting(
        DocumentSnapshot snapshot,
        SnapshotNode node)
    {
        var remaining = node.Length;
        var position = node.StartOffset;
        while (remaining > 0)
        {
            var chunk = snapshot.GetTextMemory(position, remaining);
            if (chunk.Length is 0)
            {
                break;
            }

            WriteEscapedText(chunk.Span);
            position += chunk.Length;
            remaining -= chunk.Length;
        }
    }

    private void WriteTextElementFormattingChanges(
        TextElementFormatting tef,
        InlineFormatting fmt,
        ref RtfRunState previousRunStyle)
    {
        WriteRunFormatting(tef, fmt, null, ref previousRunStyle);
    }

    /// <summary>
    /// Writes only the character control words whose state differs from previousRunStyle, then
    /// updates that state, so consecutive runs with equal formatting write nothing between them.
    /// Any change here must keep previousRunStyle equal to the reader's current state, or later
    /// runs will skip words they need.
    /// </summary>
    private void WriteRunFormatting(
        TextElementFormatting tef,
        InlineFormatting fmt,
        string? underlineStyle,
        ref RtfRunState previousRunStyle)
    {
        // Weights at or above Bold (700) count as bold; SemiBold and lighter write \b0.
        var hasBold = tef.FontWeight is { } fw &&
                      fw >= FontWeight.Bold;

        if (hasBold != previousRunStyle.IsBold)
        {
            var boldControl = hasBold ? @"\b " : @"\b0 ";
            _writer.Write(boldControl);
            _diagnostics?.Emit("EmitControlWord.b", "Run", text: boldControl);
            previousRunStyle.IsBold = hasBold;
        }

        var hasItalic = tef.FontStyle is { } fs && fs == FontStyle.Italic;
        if (hasItalic != previousRunStyle.IsItalic)
        {
            var italicControl = hasItalic ? @"\i " : @"\i0 ";
            _writer.Write(italicControl);
            _diagnostics?.Emit("EmitControlWord.i", "Run", text: italicControl);
            previousRunStyle.IsItalic = hasItalic;
        }

        var hasUl = fmt.TextDecorations is { } dec && (dec & TextDecorationFlags.Underline) != 0;
        // The underline keyword defaults to ul. A change of keyword between two underlined runs is
        // written even though both are underlined, as when ul is followed by uld.
        var ulType = hasUl ? (underlineStyle ?? "ul") : null;
        if (hasUl != previousRunStyle.IsUnderlined ||
            (hasUl && ulType != previousRunStyle.UnderlineStyle))
        {
            var underlineControl = hasUl ? "\\" + ulType + " " : @"\ulnone ";
            _writer.Write(underlineControl);
            _diagnostics?.Emit("EmitControlWord.ul", "Run", text: underlineControl);
            previousRunStyle.IsUnderlined = hasUl;
            previousRunStyle.UnderlineStyle = ulType;
        }

        var hasStrike = fmt.HasStrikethrough;
        if (hasStrike != previousRunStyle.IsStrikethrough)
        {
            _writer.Write(hasStrike ? @"\strike " : @"\strike0 ");
            previousRunStyle.IsStrikethrough = hasStrike;
        }

        var hasOverline = fmt.HasOverline;
        if (hasOverline != previousRunStyle.HasOverline)
        {
            _writer.Write(hasOverline ? @"\ol " : @"\olnone ");
            previousRunStyle.HasOverline = hasOverline;
        }

        var isSuper = fmt.IsSuperscript;
        var isSub = fmt.IsSubscript;
        if (isSuper != previousRunStyle.IsSuperscript ||
            isSub != previousRunStyle.IsSubscript)
        {
            // Superscript wins when both flags are set, and clearing both writes \nosupersub.
            var superSubControl = isSuper
                ? @"\super "
                : isSub
                    ? @"\sub "
                    : @"\nosupersub ";
            _writer.Write(superSubControl);
            _diagnostics?.Emit("EmitControlWord.supersub", "Run", text: superSubControl);
            previousRunStyle.IsSuperscript = isSuper;
            previousRunStyle.IsSubscript = isSub;
        }

        // An empty font family leaves the current font in place; no return to the default font is
        // written.
        if (!string.IsNullOrEmpty(tef.FontFamily))
        {
            var fontIdx = RegisterFont(tef.FontFamily!);
            if (fontIdx != previousRunStyle.FontIndex || !previousRunStyle.HasFontIndex)
            {
                _writer.Write(@"\f");
                WriteInt(fontIdx);
                _writer.Write(' ');
                previousRunStyle.FontIndex = fontIdx;
                previousRunStyle.HasFontIndex = true;
            }
        }

        // Half-points are the \fs unit and a pixel is 1.5 of them, rounded: 14 px gives 21. A
        // missing size returns to \fs24, which is 12 pt and is written only if a size was set
        // earlier. Sizes that round to 0 half-points are handled as missing.
        var fontSizeHalfPts = tef.FontSize.HasValue ? (int)Math.Round(tef.FontSize.Value * 1.5) : 0;
        if (fontSizeHalfPts == 0 && previousRunStyle.FontSize != 0)
        {
            _writer.Write(@"\fs24 ");
            previousRunStyle.FontSize = 0;
        }
        else if (fontSizeHalfPts > 0 && fontSizeHalfPts != previousRunStyle.FontSize)
        {
            _writer.Write(@"\fs");
            WriteInt(fontSizeHalfPts);
            _writer.Write(' ');
            previousRunStyle.FontSize = fontSizeHalfPts;
        }

        // A run with no foreground returns to \cf0, the automatic color, only if a color was set
        // before. The background works the same way with \cb0.
        if (tef.ForegroundArgb.HasValue)
        {
            var colorIdx = RegisterColor(tef.ForegroundArgb.Value);
            if (colorIdx != previousRunStyle.ForegroundIndex)
            {
                _writer.Write(@"\cf");
                WriteInt(colorIdx);
                _writer.Write(' ');
                previousRunStyle.ForegroundIndex = colorIdx;
            }
        }
        else if (previousRunStyle.ForegroundIndex != 0)
        {
            _writer.Write(@"\cf0 ");
            previousRunStyle.ForegroundIndex = 0;
        }

        if (tef.BackgroundArgb.HasValue)
        {
            var colorIdx = RegisterColor(tef.BackgroundArgb.Value);
            if (colorIdx != previousRunStyle.BackgroundIndex)
            {
                _writer.Write(@"\cb");
                WriteInt(colorIdx);
                _writer.Write(' ');
                previousRunStyle.BackgroundIndex = colorIdx;
            }
        }
        else if (previousRunStyle.BackgroundIndex != 0)
        {
            _writer.Write(@"\cb0 ");
            previousRunStyle.BackgroundIndex = 0;
        }
    }

    /// <summary>
    /// Writes picture data as lowercase hex, starting a new CRLF line every HexLineLength bytes and
    /// ending with one. For 100 bytes, line breaks come before byte 0 and before byte 64, then a
    /// final CRLF. Empty data writes a single CRLF.
    /// </summary>
    private void WriteImageBytes(ReadOnlySpan<byte> data)
    {
        for (var i = 0; i < data.Length; i++)
        {
            if (i % HexLineLength == 0)
            {
                _writer.Write("\r\n");
            }

            var value = data[i];
            _writer.Write(HexDigits[value >> 4]);
            _writer.Write(HexDigits[value & 15]);
        }

        _writer.Write("\r\n");
    }

    /// <summary>
    /// Writes \listtable with one \list per definition, each with its levels and a \listid equal to
    /// its TemplateId. \listoverridetable then maps each \listid to the \lsN number that paragraphs
    /// use. Both ids come from the same counter, so each list's \listid and \ls carry the same
    /// number. Definitions added later by RegisterListDefinition during body writing are not part
    /// of these tables.
    /// </summary>
    private void WriteListTable()
    {
        _writer.Write(@"{\listtable");

        foreach (var list in _listDefinitions)
        {
            _writer.Write(@"{\list\listtemplateid");
            WriteInt(list.TemplateId);

            for (var levelIndex = 0; levelIndex < list.Levels.Count; levelIndex++)
            {
                WriteListLevel(list.Levels[levelIndex], levelIndex);
            }

            _writer.Write(@"\listid");
            WriteInt(list.TemplateId);
            _writer.Write('}');
        }

        _writer.Write('}');

        _writer.Write(@"{\listoverridetable");
        foreach (var list in _listDefinitions)
        {
            _writer.Write(@"{\listoverride\listid");
            WriteInt(list.TemplateId);
            _writer.Write(@"\listoverridecount0\ls");
            WriteInt(list.ListIdentifier);
            _writer.Write('}');
        }

        _writer.Write('}');
    }

    /// <summary>
    /// Level indents are converted from DIPs to twips: BuildListLevels gives level 0 LeftIndent 48
    /// and FirstLineIndent -24, written as \li720\fi-360. A start index of 0 or less is written as
    /// 1. Bullet formats (nfc 23) write one-character level text in the marker's font, and numbered
    /// formats write a number placeholder.
    /// </summary>
    private void WriteListLevel(ListLevel level, int levelIndex)
    {
        _writer.Write(@"{\listlevel");

        var nfc = ToRtfListNumberFormat(level.MarkerStyle);
        _writer.Write(@"\levelnfc");
        WriteInt(nfc);

        _writer.Write(@"\levelstartat");
        WriteInt(level.StartIndex > 0 ? level.StartIndex : 1);

        if (level.LeftIndent != 0)
        {
            _writer.Write(@"\li");
            WriteInt(ConvertDipToTwips(level.LeftIndent));
        }

        if (level.FirstLineIndent != 0)
        {
            _writer.Write(@"\fi");
            WriteInt(ConvertDipToTwips(level.FirstLineIndent));
        }

        if (nfc == 23)
        {
            WriteListLevelText(level.MarkerStyle);
            _writer.Write(@"{\levelnumbers;}");
            // The font table is already written at this point, so this lookup returns the index
            // that CollectListDefinition registered for the same marker. A font first registered
            // here would not appear in \fonttbl.
            var symFontIdx = RegisterFont(GetListLevelNumbersFont(level.MarkerStyle));
            _writer.Write(@"\f");
            WriteInt(symFontIdx);
        }
        else
        {
            WriteNumberedListLevelText(level.MarkerStyle, levelIndex);
        }

        _writer.Write('}');
    }

    /// <summary>
    /// Level text for bullets: \'01 is the text length of one character, followed by the marker's
    /// character escape and the terminating semicolon.
    /// </summary>
    private void WriteListLevelText(TextMarkerStyle marker)
    {
        var symbol = GetListLevelTextSymbol(marker);
        _writer.Write(@"{\leveltext\'01");
        _writer.Write(symbol);
        _writer.Write(@";}");
    }

    private static string GetListLevelTextSymbol(TextMarkerStyle marker) => marker switch
    {
        TextMarkerStyle.Disc => @"\'B7",
        TextMarkerStyle.Circle => @"o",
        TextMarkerStyle.Square => @"\'A7",
        TextMarkerStyle.Box => @"\'A8",
        _ => @"\'B7"
    };

    private static string GetListLevelNumbersFont(TextMarkerStyle marker) => marker switch
    {
        TextMarkerStyle.Disc => "Symbol",
        TextMarkerStyle.Circle => "Courier New",
        TextMarkerStyle.Square => "Wingdings",
        TextMarkerStyle.Box => "Wingdings",
        _ => "Symbol"
    };

    private void WriteNumberedListLevelText(TextMarkerStyle marker, int levelIndex)
    {
        var suffix = marker switch
        {
            TextMarkerStyle.LowerRoman or TextMarkerStyle.UpperRoman => ".",
            TextMarkerStyle.LowerLatin or TextMarkerStyle.UpperLatin => ".",
            _ => "."
        };
        // The \'02 prefix is the level-text length of two: the number placeholder of this level
        // (\'00 for level 0, \'01 for level 1), then the suffix. \levelnumbers records that the
        // placeholder is at offset 1.
        _writer.Write(@"{\leveltext\'02\'0");
        // levelIndex comes from the nine-level loop in WriteListTable and runs 0 to 8, so
        // appending it after \'0 always yields a single-hex-digit byte; level 3 writes \'03.
        _writer.Write(levelIndex);
        _writer.Write(suffix);
        _writer.Write(@";}");
        _writer.Write(@"{\levelnumbers\'01;}");
    }

    /// <summary>
    /// Writes a list's items. The marker and start come from level 0 of the list's definition when
    /// one is found, else from the list's own formatting. A ListSnapshotNode without a definition
    /// gets one registered now. Ordinals count ListItem children only, starting at startIndex, so
    /// other child kinds neither write nor consume a number. Nested lists arrive through
    /// SerializeListItem at iLvl + 1.
    /// </summary>
    private void SerializeList(
        DocumentSnapshot snapshot,
        SnapshotNode listNode,
        int iLvl,
        ref RtfRunState previousRunStyle,
        ref bool isFirstParagraph,
        bool inTable = false)
    {
        var list = listNode as ListSnapshotNode;
        var listData = FindListDefinition(listNode, list);

        // All nine levels built by BuildListLevels share the marker, and level 0 holds the start,
        // so level 0 stands for the whole list.
        var marker = listData?.Levels.Count > 0
            ? listData.Levels[0].MarkerStyle
            : list?.ListFormatting.MarkerStyle ?? TextMarkerStyle.Disc;
        var startIndex = listData?.Levels.Count > 0
            ? listData.Levels[0].StartIndex
            : list?.ListFormatting.StartIndex ?? 1;

        if (listData == null && list != null)
        {
            listData = RegisterListDefinition(listNode, list, marker, startIndex);
        }

        if (IsSymbolListMarker(marker))
        {
            RegisterFont("Symbol");
        }

        if (list != null)
        {
            WriteListPaddingControl(list.BlockFormatting);
        }

        var nextOrdinal = startIndex;

        foreach (var child in listNode.Children)
        {
            if (child.Kind == TextDocumentNodeKind.ListItem)
            {
                SerializeListItem(
                    snapshot,
                    child,
                    marker,
                    nextOrdinal,
                    listData,
                    iLvl,
                    ref previousRunStyle,
                    ref isFirstParagraph,
                    inTable);
                nextOrdinal++;
            }
        }
    }

    /// <summary>
    /// Looks up by ListFormatMetadata.ListNumber, which is 1-based and equals the position plus
    /// one. A missing number, or one outside the list, returns null.
    /// </summary>
    private ListDefinition? FindListDefinition(SnapshotNode node, ListSnapshotNode? list)
    {
        if (node.FormatMetadata is ListFormatMetadata listMetadata &&
            listMetadata.ListNumber.HasValue)
        {
            var index = listMetadata.ListNumber.Value - 1;
            if (index >= 0 && index < _listDefinitions.Count)
            {
                return _listDefinitions[index];
            }
        }

        return null;
    }

    /// <summary>
    /// Handles list nodes reached without collected metadata: it appends a definition with the next
    /// id and stamps that id onto the node so later lookups find it.
    /// </summary>
    private ListDefinition RegisterListDefinition(
        SnapshotNode node,
        ListSnapshotNode listNode,
        TextMarkerStyle marker,
        int startIndex)
    {
        var listId = _listDefinitions.Count + 1;
        var listOverrideId = listId;
        var levels = BuildListLevels(marker, startIndex);
        var list = new ListDefinition(listId, listOverrideId, levels);
        _listDefinitions.Add(list);
        node.SetFormatMetadata(new ListFormatMetadata
        {
            ListNumber = listId,
            ListOverrideId = listOverrideId
        });
        return list;
    }

    /// <summary>
    /// Registers the bullet font for symbol markers and appends a nine-level definition whose id is
    /// the next position. The id is stored on the node as both ListNumber and ListOverrideId, and
    /// it must stay in step with _listDefinitions positions for FindListDefinition to work.
    /// </summary>
    private void CollectListDefinition(SnapshotNode node, ListSnapshotNode listNode)
    {
        var marker = listNode.ListFormatting.MarkerStyle ?? TextMarkerStyle.Disc;
        if (IsSymbolListMarker(marker))
        {
            RegisterFont(GetListLevelNumbersFont(marker));
        }

        var listId = _listDefinitions.Count + 1;
        var listOverrideId = listId;
        var levels = BuildListLevels(listNode.ListFormatting.MarkerStyle ?? TextMarkerStyle.Disc, listNode.ListFormatting.StartIndex ?? 1);
        var list = new ListDefinition(listId, listOverrideId, levels);
        _listDefinitions.Add(list);
        node.SetFormatMetadata(new ListFormatMetadata
        {
            ListNumber = listId,
            ListOverrideId = listOverrideId
        });
    }

    /// <summary>
    /// Writes each Paragraph child of an item as its own RTF paragraph and recurses into List
    /// children one level deeper; other child kinds are skipped. Only the item's first paragraph
    /// gets the visible marker text.
    /// </summary>
    private void SerializeListItem(
        DocumentSnapshot snapshot,
        SnapshotNode listItem,
        TextMarkerStyle markerStyle,
        int ordinal,
        ListDefinition? listData,
        int iLvl,
        ref RtfRunState previousRunStyle,
        ref bool isFirstParagraph,
        bool inTable)
    {
        var isFirstBlockInItem = true;
        foreach (var content in listItem.Children)
        {
            if (content.Kind == TextDocumentNodeKind.Paragraph)
            {
                if (!isFirstParagraph)
                {
                    _writer.Write(@"\par ");
                }
                isFirstParagraph = false;

                _writer.Write(@"\pard\plain");

                previousRunStyle = new RtfRunState
                {
                    FontIndex = _defaultFontIndex
                };

                // With ParagraphFormatMetadata on the item, the carried twips indents are written
                // as given and the level template indents are not repeated. Without it, indents
                // are computed from the level and from the item's margin and text indent.
                if (listItem is BlockSnapshotNode itemBlock &&
                    listItem.FormatMetadata is ParagraphFormatMetadata cMeta)
                {
                    _diagnostics?.Emit("WriteListItem.UsingMetadata", "ListItem", metadata: cMeta);
                    if (cMeta.ListLeftIndentTwips.HasValue)
                    {
                        _writer.Write(@"\li");
                        WriteInt(cMeta.ListLeftIndentTwips.Value);
                        _diagnostics?.Emit("EmitControlWord.li", "ListItem", metadata: cMeta, text: $"\\li{cMeta.ListLeftIndentTwips.Value}");
                    }

                    if (cMeta.ListFirstLineIndentTwips.HasValue)
                    {
                        _writer.Write(@"\fi");
                        WriteInt(cMeta.ListFirstLineIndentTwips.Value);
                        _diagnostics?.Emit("EmitControlWord.fi", "ListItem", metadata: cMeta, text: $"\\fi{cMeta.ListFirstLineIndentTwips.Value}");
                    }

                    WriteListItemParagraphFormatting(itemBlock.BlockFormatting, iLvl, useTemplateIndents: true);
                }
                else
                {
                    _diagnostics?.Emit("WriteListItem.Fallback", "ListItem");

                    if (listItem is BlockSnapshotNode fallbackBlock)
                    {
                        WriteListItemParagraphFormatting(fallbackBlock.BlockFormatting, iLvl, useTemplateIndents: false);
                    }
                    else
                    {
                        // An item with no block formatting gets 720 twips per level and a 360 twip
                        // hanging indent, so level 1 writes \fi-360\li1440.
                        var leftIndent = 720 * (iLvl + 1);
                        _writer.Write(@"\fi-360\li");
                        WriteInt(leftIndent);
                        _diagnostics?.Emit("EmitControlWord.li", "ListItem", text: $"\\li{leftIndent}");
                        _diagnostics?.Emit("EmitControlWord.fi", "ListItem", text: "\\fi-360");
                    }
                }

                // \lsN\ilvlN ties the paragraph to the list. The level is clamped into the
                // definition's levels: with one level it is 0, and with nine, a depth of 12
                // becomes 8.
                if (listData != null)
                {
                    var levelIndex = iLvl;
                    if (listData.Levels.Count <= 1)
                    {
                        levelIndex = 0;
                    }
                    else if (levelIndex >= listData.Levels.Count)
                    {
                        levelIndex = listData.Levels.Count - 1;
                    }
                    _writer.Write(@"\ls");
                    WriteInt(listData.ListIdentifier);
                    _writer.Write(@"\ilvl");
                    WriteInt(levelIndex);
                }

                // Alignment and line height come from the paragraph inside the item, while
                // indents, margins, borders and direction came from the item itself.
                if (content is BlockSnapshotNode blockContent)
                {
                    WriteListItemParagraphFormatting(blockContent.BlockFormatting);
                }

                _writer.Write(' ');

                // Inside a table cell, the paragraph also needs \intbl to stay within the cell.
                if (inTable)
                {
                    _writer.Write(@"\intbl ");
                }

                if (isFirstBlockInItem)
                {
                    WriteEffectiveMarker(markerStyle, ordinal);
                    isFirstBlockInItem = false;
                }

                WriteContentNodesWithFormatting(snapshot, content, ref previousRunStyle);
            }
            else if (content.Kind == TextDocumentNodeKind.List)
            {
                SerializeList(
                    snapshot,
                    content,
                    iLvl + 1,
                    ref previousRunStyle,
                    ref isFirstParagraph,
                    inTable);
            }
        }
    }

    /// <summary>
    /// Computes list indents as 720 twips per level plus the item's positive left margin, with a
    /// first-line indent of -360 unless TextIndent is set. Level 1 with Margin.Left 10 DIP and no
    /// TextIndent gives \fi-360\li1590. The \fi/\li pair is written only when useTemplateIndents is
    /// false; the other margins, the direction, the borders and the padding group are written
    /// either way.
    /// </summary>
    private void WriteListItemParagraphFormatting(BlockFormatting formatting, int iLvl, bool useTemplateIndents)
    {
        var baseIndent = 720 * (iLvl + 1);
        var leftIndent = baseIndent;
        if (formatting.Margin is { } margin && margin.Left > 0)
        {
            leftIndent = baseIndent + ConvertDipToTwips(margin.Left);
        }

        var firstLineIndent = -360;
        if (formatting.TextIndent is { } indent)
        {
            firstLineIndent = ConvertDipToTwips(indent);
        }

        if (!useTemplateIndents)
        {
            _writer.Write(@"\fi");
            WriteInt(firstLineIndent);
            _writer.Write(@"\li");
            WriteInt(leftIndent);
        }

        if (formatting.Margin is { } fmtMargin)
        {
            if (fmtMargin.Right > 0)
            {
                _writer.Write(@"\ri");
                WriteInt(ConvertDipToTwips(fmtMargin.Right));
            }
            if (fmtMargin.Top != 0)
            {
                _writer.Write(@"\sb");
                WriteInt(ConvertDipToTwips(fmtMargin.Top));
            }
            if (fmtMargin.Bottom != 0)
            {
                _writer.Write(@"\sa");
                WriteInt(ConvertDipToTwips(fmtMargin.Bottom));
            }
        }

        if (formatting.FlowDirection is { } fd && fd == FlowDirection.RightToLeft)
        {
            _writer.Write(@"\rtlpar");
        }

        WriteListItemBordersAndPadding(formatting);
        WriteParagraphPaddingControl(formatting);
        _diagnostics?.Emit("WriteListItem.SemanticFormatting", "ListItem", text: $"\\fi{firstLineIndent}\\li{leftIndent}");
    }

    /// <summary>
    /// Writes item borders from the DIP thickness and padding. Outside Word-compatible mode, a side
    /// with padding but no border gets a zero-width solid border so its padding can travel as
    /// \brsp: Padding.Left 8 alone gives \brdrl\brdrs\brdrw0\brsp120. In Word-compatible mode, an
    /// item with padding but no border writes no border words at all.
    /// </summary>
    private void WriteListItemBordersAndPadding(BlockFormatting formatting)
    {
        var border = formatting.BorderThickness ?? default;
        var padding = formatting.Padding ?? default;
        var emitPaddingBorders = !_options.EmitWordCompatibleBorders;
        var hasBorder = border.Top > 0 || border.Left > 0 || border.Right > 0 || border.Bottom > 0;
        var hasPadding = padding.Top > 0 || padding.Left > 0 || padding.Right > 0 || padding.Bottom > 0;
        if (!hasBorder && !hasPadding)
        {
            return;
        }

        if (!hasBorder && !emitPaddingBorders)
        {
            return;
        }

        var topTwips = ConvertDipToTwips(border.Top);
        var leftTwips = ConvertDipToTwips(border.Left);
        var rightTwips = ConvertDipToTwips(border.Right);
        var bottomTwips = ConvertDipToTwips(border.Bottom);
        var topPadTwips = ConvertDipToTwips(padding.Top);
        var leftPadTwips = ConvertDipToTwips(padding.Left);
        var rightPadTwips = ConvertDipToTwips(padding.Right);
        var bottomPadTwips = ConvertDipToTwips(padding.Bottom);

        if (topTwips > 0 || (emitPaddingBorders && topPadTwips > 0))
        {
            _writer.Write(@"\brdrt\brdrs\brdrw");
            WriteInt(topTwips);
            if (formatting.BorderBrushArgb is { } brush && brush != 0)
            {
                _writer.Write(@"\brdrcf");
                WriteInt(RegisterColor(brush));
            }
            if (topPadTwips > 0 && (topTwips > 0 || emitPaddingBorders))
            {
                _writer.Write(@"\brsp");
                WriteInt(topPadTwips);
            }
        }

        if (leftTwips > 0 || (emitPaddingBorders && leftPadTwips > 0))
        {
            _writer.Write(@"\brdrl\brdrs\brdrw");
            WriteInt(leftTwips);
            if (formatting.BorderBrushArgb is { } brush && brush != 0)
            {
                _writer.Write(@"\brdrcf");
                WriteInt(RegisterColor(brush));
            }
            if (leftPadTwips > 0 && (leftTwips > 0 || emitPaddingBorders))
            {
                _writer.Write(@"\brsp");
                WriteInt(leftPadTwips);
            }
        }

        if (rightTwips > 0 || (emitPaddingBorders && rightPadTwips > 0))
        {
            _writer.Write(@"\brdrr\brdrs\brdrw");
            WriteInt(rightTwips);
            if (formatting.BorderBrushArgb is { } brush && brush != 0)
            {
                _writer.Write(@"\brdrcf");
                WriteInt(RegisterColor(brush));
            }
            if (rightPadTwips > 0 && (rightTwips > 0 || emitPaddingBorders))
            {
                _writer.Write(@"\brsp");
                WriteInt(rightPadTwips);
            }
        }

        if (bottomTwips > 0 || (emitPaddingBorders && bottomPadTwips > 0))
        {
            _writer.Write(@"\brdrb\brdrs\brdrw");
            WriteInt(bottomTwips);
            if (formatting.BorderBrushArgb is { } brush && brush != 0)
            {
                _writer.Write(@"\brdrcf");
                WriteInt(RegisterColor(brush));
            }
            if (bottomPadTwips > 0 && (bottomTwips > 0 || emitPaddingBorders))
            {
                _writer.Write(@"\brsp");
                WriteInt(bottomPadTwips);
            }
        }
    }

    /// <summary>
    /// Overload for the paragraph inside a list item, which writes only the alignment and an exact
    /// line height.
    /// </summary>
    private void WriteListItemParagraphFormatting(BlockFormatting formatting)
    {
        if (formatting.TextAlignment.HasValue)
        {
            switch (formatting.TextAlignment.Value)
            {
                case TextAlignment.Center:
                    _writer.Write(@"\qc");
                    break;
                case TextAlignment.Right:
                    _writer.Write(@"\qr");
                    break;
                case TextAlignment.Justify:
                    _writer.Write(@"\qj");
                    break;
            }
        }

        if (formatting.LineHeight.HasValue && formatting.LineHeight.Value > 0)
        {
            var lineHeightTwips = Math.Max(1, ConvertDipToTwips(formatting.LineHeight.Value));
            _writer.Write(@"\sl-");
            WriteInt(lineHeightTwips);
            _writer.Write(@"\slmult0");
        }
    }

    /// <summary>
    /// Writes the {\listtext ...} group, holding the marker as literal text followed by a tab.
    /// Bullets switch to their marker font, and ordinals are formatted here from the count
    /// SerializeList passes, so ordinal 28 in LowerLatin writes b. The default case sits before
    /// None, but C# matches switch cases by value rather than position, so None still writes an
    /// empty group.
    /// </summary>
    private void WriteEffectiveMarker(TextMarkerStyle marker, int ordinal)
    {
        _writer.Write(@"{\listtext ");
        switch (marker)
        {
            case TextMarkerStyle.Disc:
                var symFontIdx = RegisterFont("Symbol");
                _writer.Write(@"\f");
                WriteInt(symFontIdx);
                _writer.Write(@" \'B7\tab}");
                break;
            case TextMarkerStyle.Circle:
                var courierIdx = RegisterFont("Courier New");
                _writer.Write(@"\f");
                WriteInt(courierIdx);
                _writer.Write(@" o\tab}");
                break;
            case TextMarkerStyle.Square:
                var wingdingsIdx = RegisterFont("Wingdings");
                _writer.Write(@"\f");
                WriteInt(wingdingsIdx);
                _writer.Write(@" \'A7\tab}");
                break;
            case TextMarkerStyle.Box:
                var wingdingsIdx2 = RegisterFont("Wingdings");
                _writer.Write(@"\f");
                WriteInt(wingdingsIdx2);
                _writer.Write(@" \'A8\tab}");
                break;
            case TextMarkerStyle.Decimal:
                _writer.Write(ordinal);
                _writer.Write(@".\tab}");
                break;
            case TextMarkerStyle.LowerLatin:
                _writer.Write(ToLatinLetter(ordinal, lowerCase: true));
                _writer.Write(@".\tab}");
                break;
            case TextMarkerStyle.UpperLatin:
                _writer.Write(ToLatinLetter(ordinal, lowerCase: false));
                _writer.Write(@".\tab}");
                break;
            case TextMarkerStyle.LowerRoman:
                _writer.Write(ToRomanNumeral(ordinal).ToLowerInvariant());
                _writer.Write(@".\tab}");
                break;
            case TextMarkerStyle.UpperRoman:
                _writer.Write(ToRomanNumeral(ordinal));
                _writer.Write(@".\tab}");
                break;
            default:
                var defaultSymFontIdx = RegisterFont("Symbol");
                _writer.Write(@"\f");
                WriteInt(defaultSymFontIdx);
                _writer.Write(@" \'B7\tab}");
                break;
            case TextMarkerStyle.None:
                _writer.Write('}');
                break;
        }
    }

    /// <summary>
    /// Writes an academic-only ignorable {\*\acdlistpad ...} group with the list's padding in
    /// twips, once before its items, when any side is positive. Negative sides are written as 0.
    /// </summary>
    private void WriteListPaddingControl(BlockFormatting formatting)
    {
        if (!_options.EmitAcademicDocumentMetadata || !formatting.Padding.HasValue)
        {
            return;
        }

        var padding = formatting.Padding.Value;
        if (padding.Left <= 0 && padding.Top <= 0 && padding.Right <= 0 && padding.Bottom <= 0)
        {
            return;
        }

        _writer.Write(@"{\*\acdlistpad ");
        _writer.Write("l:");
        WriteInt(ConvertDipToTwips(Math.Max(0, padding.Left)));
        _writer.Write(";t:");
        WriteInt(ConvertDipToTwips(Math.Max(0, padding.Top)));
        _writer.Write(";r:");
        WriteInt(ConvertDipToTwips(Math.Max(0, padding.Right)));
        _writer.Write(";b:");
        WriteInt(ConvertDipToTwips(Math.Max(0, padding.Bottom)));
        _writer.Write(";}");
    }

    /// <summary>
    /// Collects rows from row groups and from rows placed directly in the table, measuring the
    /// widest row by TableCell count. An empty table writes nothing and leaves isFirstParagraph as
    /// it was. Otherwise it writes a \par separator if one is due, computes the cumulative cell
    /// boundaries and merge maps once for the whole table, then writes each row.
    /// </summary>
    private void SerializeTable(
        DocumentSnapshot snapshot,
        SnapshotNode tableNode,
        ref RtfRunState previousRunStyle,
        ref bool isFirstParagraph)
    {
        var table = tableNode as TableSnapshotNode;
        var rows = new List<SnapshotNode>();
        var maxColumnCount = 0;

        foreach (var group in tableNode.Children)
        {
            if (group.Kind == TextDocumentNodeKind.TableRowGroup)
            {
                foreach (var row in group.Children)
                {
                    if (row.Kind == TextDocumentNodeKind.TableRow)
                    {
                        rows.Add(row);
                        var cellCountInRow = row.Children.Count(c => c.Kind == TextDocumentNodeKind.TableCell);
                        maxColumnCount = Math.Max(maxColumnCount, cellCountInRow);
                    }
                }
            }
            else if (group.Kind == TextDocumentNodeKind.TableRow)
            {
                rows.Add(group);
                var cellCountInRow = group.Children.Count(c => c.Kind == TextDocumentNodeKind.TableCell);
                maxColumnCount = Math.Max(maxColumnCount, cellCountInRow);
            }
        }

        if (rows.Count == 0 || maxColumnCount == 0)
        {
            return;
        }

        if (!isFirstParagraph)
        {
            _writer.Write(@"\par ");
        }
        isFirstParagraph = false;

        // Declared columns set the grid size when present, even if some rows have more cells;
        // otherwise the widest row does. In both cases columnCount is at least 1 here, so rowCellX
        // is never empty in WriteTableRow.
        var columnCount = table?.TableFormatting.Columns?.Length ?? 0;
        if (columnCount <= 0)
        {
            columnCount = maxColumnCount;
        }
        var rowCellX = BuildCumulativeColumnX(snapshot, tableNode, table, columnCount);
        var cellMaps = TableMergeCells.BuildCellMaps(tableNode, columnCount);
        WriteTableColumnMetadata(tableNode, table);
        WriteTableMarginMetadata(table);

        for (var r = 0; r < rows.Count; r++)
        {
            // A row with no merge map entry writes \trowd and its row properties with no cells.
            var rowCellMap = r < cellMaps.Count ? cellMaps[r] : new List<TableCellSlot>();

            WriteTableRow(
                snapshot,
                rows[r],
                r,
                rows.Count,
                table?.BlockFormatting,
                rowCellX,
                rowCellMap,
                ref previousRunStyle,
                ref isFirstParagraph);
        }

        // Each row ends with \row, which closes the last paragraph, so the next block must not
        // write a leading \par.
        isFirstParagraph = true;
    }

    /// <summary>
    /// Writes one row: \trowd and the row properties, then every cell's definition ending in
    /// \cellx, then every cell's contents. All definitions must come before the contents within a
    /// row.
    /// </summary>
    private void WriteTableRow(
        DocumentSnapshot snapshot,
        SnapshotNode rowNode,
        int rowIndex,
        int rowCount,
        BlockFormatting? fallbackBlockFormatting,
        int[] rowCellX,
        IReadOnlyList<TableCellSlot> rowCellMap,
        ref RtfRunState previousRunStyle,
        ref bool isFirstParagraph)
    {
        _writer.Write(@"\trowd");
        var rowHeightWritten = false;

        // Row height from metadata is already in twips, and a height of zero counts as unset so
        // that MinHeight can apply.
        if (rowNode.FormatMetadata is TableFormatMetadata rowMeta)
        {
            if (rowMeta.RowHeightTwips.HasValue && rowMeta.RowHeightTwips.Value != 0)
            {
                _writer.Write(@"\trrh");
                WriteInt(rowMeta.RowHeightTwips.Value);
                rowHeightWritten = true;
            }

            if (rowMeta.IsHeaderRow == true)
            {
                _writer.Write(@"\trhdr");
            }

            if (rowMeta.KeepRowTogether == true)
            {
                _writer.Write(@"\trkeep");
            }
        }

        // MinHeight in DIPs applies only when metadata gave no height; 20 DIP writes \trrh300.
        if (!rowHeightWritten &&
            rowNode is BlockSnapshotNode rowBlock &&
            rowBlock.BlockFormatting.MinHeight is { } minHeightDip &&
            minHeightDip > 0)
        {
            _writer.Write(@"\trrh");
            WriteInt(ConvertDipToTwips(minHeightDip));
        }

        // Explicit cellx widths describe the table layout, so autofit is disabled.
        _writer.Write(@"\trautofit0");

        // The row's total width is the last cumulative boundary.
        if (rowCellX.Length > 0)
        {
            var rowWidthTwips = rowCellX[rowCellX.Length - 1];
            _writer.Write(@"\trwWidthA");
            WriteInt(rowWidthTwips);
            _writer.Write(@"\trftsWidthA3");
        }

        // The table's left margin shifts each row as \trleft; the other margins go to
        // WriteTableMarginMetadata.
        if (fallbackBlockFormatting is { Margin.Left: var tableLeftMarginDip } &&
            tableLeftMarginDip != 0)
        {
            _writer.Write(@"\trleft");
            WriteInt(ConvertDipToTwips(tableLeftMarginDip));
        }

        var rowBackground = rowNode.TextElementFormatting;
        if (rowBackground.BackgroundArgb is { } rowBackgroundArgb && rowBackgroundArgb != 0)
        {
            _writer.Write(@"\trcbpat");
            WriteInt(RegisterColor(rowBackgroundArgb));
        }

        // hasBorder turns true when row metadata carries any border. The table-level uniform
        // border is then applied neither to the row edges nor to the outer cells.
        var hasBorder = false;
        int? frameColorIndex = null;
        // A nonzero table brush becomes the default color for row borders that carry no color
        // index.
        if (fallbackBlockFormatting is { BorderBrushArgb: { } borderArgb } &&
            borderArgb != 0)
        {
            frameColorIndex = RegisterColor(borderArgb);
        }

        if (rowNode.FormatMetadata is TableFormatMetadata borderRowMeta)
        {
            WriteRtfBorder("\\trbrdrt", borderRowMeta.TopBorder, frameColorIndex);
            WriteRtfBorder("\\trbrdrl", borderRowMeta.LeftBorder, frameColorIndex);
            WriteRtfBorder("\\trbrdrr", borderRowMeta.RightBorder, frameColorIndex);
            WriteRtfBorder("\\trbrdrb", borderRowMeta.BottomBorder, frameColorIndex);

            hasBorder =
                borderRowMeta.TopBorder is not null ||
                borderRowMeta.LeftBorder is not null ||
                borderRowMeta.RightBorder is not null ||
                borderRowMeta.BottomBorder is not null;
        }

        var isFirstRow = rowIndex == 0;
        var isLastRow = rowIndex == rowCount - 1;

        // With a uniform table border, every row gets left and right edges, but the top only on
        // the first row and the bottom only on the last, so the table's outer frame is drawn once.
        if (!hasBorder &&
            fallbackBlockFormatting is { } tableFormatting &&
            TryGetUniformBorder(tableFormatting, out var borderThicknessDip, out var borderBrushArgb))
        {
            var borderColorIndex = borderBrushArgb is { } argb && argb != 0
                ? RegisterColor(argb)
                : frameColorIndex;

            if (isFirstRow && borderThicknessDip.Top > 0)
            {
                WriteRtfBorder(
                    "\\trbrdrt",
                    CreateRtfBorderFromThickness(borderThicknessDip.Top, borderColorIndex));
            }

            if (borderThicknessDip.Left > 0)
            {
                WriteRtfBorder(
                    "\\trbrdrl",
                    CreateRtfBorderFromThickness(borderThicknessDip.Left, borderColorIndex));
            }

            if (borderThicknessDip.Right > 0)
            {
                WriteRtfBorder(
                    "\\trbrdrr",
                    CreateRtfBorderFromThickness(borderThicknessDip.Right, borderColorIndex));
            }

            if (isLastRow && borderThicknessDip.Bottom > 0)
            {
                WriteRtfBorder(
                    "\\trbrdrb",
                    CreateRtfBorderFromThickness(borderThicknessDip.Bottom, borderColorIndex));
            }
        }

        // The same uniform border is resolved again for the cell pass, where its sides are given
        // to outer cells that have no border of their own.
        var tableBorder = default(Thickness);
        uint? tableBorderArgb = null;
        var useTableBorder = !hasBorder &&
                             fallbackBlockFormatting is { } uniformFormatting &&
                             TryGetUniformBorder(uniformFormatting, out tableBorder, out tableBorderArgb);
        var lastColumn = rowCellX.Length - 1;

        foreach (var cell in rowCellMap)
        {
            var cellNode = cell.Node;
            // Cell boundaries come from the cumulative grid. With rowCellX [2000, 4000, 6000], a
            // cell at column 1 spanning 2 has right edge rowCellX[2] = 6000, left edge rowCellX[0]
            // = 2000 and width 4000. Spans running past the grid are clamped to the last column,
            // and the width is at least 1 twip.
            var lastSpannedColumn = Math.Min(cell.StartColumn + cell.ColumnSpan - 1, lastColumn);
            var cellRight = rowCellX.Length != 0 ? rowCellX[lastSpannedColumn] : 0;
            var cellLeft = cell.StartColumn == 0 ? 0 : rowCellX[Math.Min(cell.StartColumn - 1, lastColumn)];
            var cellWidthTwips = Math.Max(1, cellRight - cellLeft);

            // For vertical merges, the first cell writes \clvmgf and each covered cell below
            // writes \clvmrg. Continuation cells take no formatting or background of their own.
            if (cell.IsContinuationCell)
            {
                // Continuation of a vertically merged cell
                _writer.Write(@"\clvmrg");
            }
            else if (cell.RowSpan > 1)
            {
                // First cell of a vertical merge
                _writer.Write(@"\clvmgf");
            }

            BlockFormatting? cellFormatting = !cell.IsContinuationCell && cellNode is BlockSnapshotNode cbn
                ? cbn.BlockFormatting
                : null;
            var cellBorderFormatting = ResolveRtfTableCellBorderFormatting(
                cellFormatting,
                useTableBorder ? tableBorder : default,
                useTableBorder ? tableBorderArgb : null,
                isFirstRow,
                isLastRow,
                cell.StartColumn == 0,
                lastSpannedColumn == lastColumn);

            ApplyRtfCellBorders(cellBorderFormatting);

            if (!cell.IsContinuationCell &&
                cellFormatting is { VerticalAlignment: { } cellVA })
            {
                switch (cellVA)
                {
                    case VerticalAlignment.Center:
                        _writer.Write(@"\clvertalc");
                        break;
                    case VerticalAlignment.Bottom:
                        _writer.Write(@"\clvertalb");
                        break;
                }
            }

            if (!cell.IsContinuationCell)
            {
                var cellBg = cellNode.TextElementFormatting;
                if (cellBg.BackgroundArgb is { } cellBgArgb && cellBgArgb != 0)
                {
                    _writer.Write(@"\clcbpat");
                    WriteInt(RegisterColor(cellBgArgb));
                }
            }

            // \clwWidthN with \clftsWidth3 gives the cell width in twips, and \cellxN is the
            // cell's right boundary measured from the row start.
            _writer.Write(@"\clwWidth");
            WriteInt(cellWidthTwips);
            _writer.Write(@"\clftsWidth3");
            _writer.Write(@"\cellx");
            WriteInt(cellRight);
        }

        _writer.Write(' ');

        // Cell contents follow in the same order as the definitions above, so the nth \cell
        // matches the nth \cellx.
        foreach (var cell in rowCellMap)
        {
            if (cell.IsContinuationCell)
            {
                WriteTableContinuationCell(ref previousRunStyle);
            }
            else
            {
                WriteTableCell(
                    snapshot,
                    cell.Node,
                    ref previousRunStyle);
            }
        }

        _writer.Write(@"\row ");
        isFirstParagraph = false;
    }

    /// <summary>
    /// Returns true when the table has any positive border side, or when it has only a nonzero
    /// brush, in which case a 1 DIP border on all sides is assumed. A brush with no thickness
    /// therefore yields Thickness(1), later written as 15 twips.
    /// </summary>
    private static bool TryGetUniformBorder(
        BlockFormatting formatting,
        out Thickness borderThickness,
        out uint? borderColorArgb)
    {
        borderThickness = formatting.BorderThickness ?? default;
        borderColorArgb = formatting.BorderBrushArgb;
        if (!(formatting.BorderThickness is not null &&
              (borderThickness.Top > 0 ||
               borderThickness.Left > 0 ||
               borderThickness.Right > 0 ||
               borderThickness.Bottom > 0)))
        {
            if (!(borderColorArgb is not null && borderColorArgb != 0))
            {
                return false;
            }

            borderThickness = new Thickness(1);
        }

        return true;
    }

    /// <summary>
    /// Builds a single solid border whose width rounds to the nearest twip, whereas
    /// ConvertDipToTwips truncates; 0.9 DIP gives 14 here and 13 there.
    /// </summary>
    private static RtfBorderMetadata CreateRtfBorderFromThickness(
        double borderThicknessDip,
        int? colorIndex)
    {
        var widthTwips = (int)Math.Max(0, Math.Round(borderThicknessDip * 15));
        return new RtfBorderMetadata
        {
            Type = "brdrs",
            WidthTwips = widthTwips,
            ColorIndex = colorIndex,
            SpaceTwips = 0
        };
    }

    /// <summary>
    /// A border's own color index wins over the fallback, and when neither is present no \brdrcf is
    /// written. Spacing is written only when positive.
    /// </summary>
    private void WriteRtfBorder(string side, RtfBorderMetadata? border, int? fallbackColorIndex = null)
    {
        if (border is not { } value)
        {
            return;
        }

        _writer.Write(side);
        _writer.Write('\\');
        _writer.Write(value.Type);
        _writer.Write(@"\brdrw");
        WriteInt(value.WidthTwips);
        var outputColorIndex = value.ColorIndex ?? fallbackColorIndex;
        if (outputColorIndex.HasValue)
        {
            _writer.Write(@"\brdrcf");
            WriteInt(outputColorIndex.Value);
        }
        if (value.SpaceTwips > 0)
        {
            _writer.Write(@"\brsp");
            WriteInt(value.SpaceTwips);
        }
    }

    /// <summary>
    /// Paragraphs within the cell are separated by \par, and the last one is ended by \cell.
    /// </summary>
    private void WriteTableCell(
        DocumentSnapshot snapshot,
        SnapshotNode cellNode,
        ref RtfRunState previousRunStyle)
    {
        var isFirstBlockInCell = true;
        foreach (var content in cellNode.Children)
        {
            WriteTableCellContent(snapshot, content, ref previousRunStyle, ref isFirstBlockInCell);
        }

        _writer.Write(@"\cell ");
    }

    private void WriteTableContinuationCell(ref RtfRunState previousRunStyle)
    {
        // Merged continuation cells carry no content of their own.
        _writer.Write(@"\pard\plain");
        // Matches the reset that \pard\plain causes in the reader.
        previousRunStyle = new RtfRunState { FontIndex = _defaultFontIndex };
        _writer.Write(@"\intbl\cell ");
    }

    /// <summary>
    /// Paragraphs write \pard\plain, the cell paragraph formatting and \intbl. Lists are written
    /// with inTable so each item paragraph gets \intbl, and other containers are flattened
    /// recursively. isFirstBlockInCell is shared with SerializeList, so a list that follows a
    /// paragraph in the same cell is separated by \par.
    /// </summary>
    private void WriteTableCellContent(
        DocumentSnapshot snapshot,
        SnapshotNode content,
        ref RtfRunState previousRunStyle,
        ref bool isFirstBlockInCell)
    {
        if (content.Kind == TextDocumentNodeKind.Paragraph)
        {
            if (!isFirstBlockInCell)
            {
                _writer.Write(@"\par ");
            }
            isFirstBlockInCell = false;

            _writer.Write(@"\pard\plain");

            previousRunStyle = new RtfRunState
            {
                FontIndex = _defaultFontIndex
            };

            if (content is BlockSnapshotNode blockNode)
            {
                WriteTableCellParagraphFormatting(blockNode.BlockFormatting);
            }

            _writer.Write(@"\intbl ");
            WriteContentNodesWithFormatting(snapshot, content, ref previousRunStyle);
            return;
        }

        if (content.Kind == TextDocumentNodeKind.List)
        {
            SerializeList(
                snapshot,
                content,
                0,
                ref previousRunStyle,
                ref isFirstBlockInCell,
                inTable: true);
            return;
        }

        for (var i = 0; i < content.Children.Count; i++)
        {
            WriteTableCellContent(
                snapshot,
                content.Children[i],
                ref previousRunStyle,
                ref isFirstBlockInCell);
        }
    }

    /// <summary>
    /// Cell paragraph formatting in DIPs: alignment, exact line height, first-line indent and
    /// margins. Negative left or right margins are not written, while negative top and bottom
    /// margins are.
    /// </summary>
    private void WriteTableCellParagraphFormatting(BlockFormatting formatting)
    {
        if (formatting.TextAlignment.HasValue)
        {
            switch (formatting.TextAlignment.Value)
            {
                case TextAlignment.Center:
                    _writer.Write(@"\qc");
                    break;
                case TextAlignment.Right:
                    _writer.Write(@"\qr");
                    break;
                case TextAlignment.Justify:
                    _writer.Write(@"\qj");
                    break;
            }
        }

        if (formatting.LineHeight.HasValue && formatting.LineHeight.Value > 0)
        {
            var lineHeightTwips = Math.Max(1, ConvertDipToTwips(formatting.LineHeight.Value));
            _writer.Write(@"\sl-");
            WriteInt(lineHeightTwips);
            _writer.Write(@"\slmult0");
        }

        if (formatting.TextIndent.HasValue && formatting.TextIndent.Value != 0)
        {
            _writer.Write(@"\fi");
            WriteInt(ConvertDipToTwips(formatting.TextIndent.Value));
        }

        if (formatting.Margin is { } margin)
        {
            if (margin.Left > 0)
            {
                _writer.Write(@"\li");
                WriteInt(ConvertDipToTwips(margin.Left));
            }
            if (margin.Right > 0)
            {
                _writer.Write(@"\ri");
                WriteInt(ConvertDipToTwips(margin.Right));
            }
            if (margin.Top != 0)
            {
                _writer.Write(@"\sb");
                WriteInt(ConvertDipToTwips(margin.Top));
            }
            if (margin.Bottom != 0)
            {
                _writer.Write(@"\sa");
                WriteInt(ConvertDipToTwips(margin.Bottom));
            }
        }
    }

    private void ApplyRtfCellBorders(BlockFormatting formatting)
    {
        WriteCellBordersAndPadding(formatting);
    }

    /// <summary>
    /// Gives outer cells the table's border on the sides that face the table edge, when the cell
    /// has no border of its own there. A cell in the first row and first column with no border,
    /// under a 1 DIP table border, gets top 1 and left 1. When any side changes, the cell's brush
    /// is kept or the table's brush is used; unchanged formatting is returned as it came.
    /// </summary>
    private static BlockFormatting ResolveRtfTableCellBorderFormatting(
        BlockFormatting? cellFormatting,
        Thickness tableBorder,
        uint? tableBorderArgb,
        bool isFirstRow,
        bool isLastRow,
        bool isFirstColumn,
        bool isLastColumn)
    {
        var formatting = cellFormatting ?? BlockFormatting.Default;
        var border = formatting.BorderThickness ?? default;
        var changed = false;
        var top = border.Top;
        var left = border.Left;
        var right = border.Right;
        var bottom = border.Bottom;

        if (isFirstRow && border.Top <= 0 && tableBorder.Top > 0)
        {
            top = tableBorder.Top;
            changed = true;
        }

        if (isLastRow && border.Bottom <= 0 && tableBorder.Bottom > 0)
        {
            bottom = tableBorder.Bottom;
            changed = true;
        }

        if (isFirstColumn && border.Left <= 0 && tableBorder.Left > 0)
        {
            left = tableBorder.Left;
            changed = true;
        }

        if (isLastColumn && border.Right <= 0 && tableBorder.Right > 0)
        {
            right = tableBorder.Right;
            changed = true;
        }

        if (!changed)
        {
            return formatting;
        }

        var resolved = formatting;
        resolved.BorderThickness = new Thickness(left, top, right, bottom);
        resolved.BorderBrushArgb = formatting.BorderBrushArgb ?? tableBorderArgb;
        return resolved;
    }

    /// <summary>
    /// Writes \clbrdr words for each positive border side, all in the same brush, followed by the
    /// cell padding.
    /// </summary>
    private void WriteCellBordersAndPadding(BlockFormatting formatting)
    {
        var border = formatting.BorderThickness ?? default;
        var padding = formatting.Padding ?? default;
        var hasBorder = border.Top > 0 || border.Left > 0 || border.Right > 0 || border.Bottom > 0;
        var hasPadding = padding.Top > 0 || padding.Left > 0 || padding.Right > 0 || padding.Bottom > 0;
        if (!hasBorder && !hasPadding)
        {
            return;
        }

        var borderArgb = formatting.BorderBrushArgb;
        if (hasBorder)
        {
            if (border.Top > 0)
            {
                WriteRtfCellBorder(@"\clbrdrt", border.Top, borderArgb);
            }

            if (border.Left > 0)
            {
                WriteRtfCellBorder(@"\clbrdrl", border.Left, borderArgb);
            }

            if (border.Right > 0)
            {
                WriteRtfCellBorder(@"\clbrdrr", border.Right, borderArgb);
            }

            if (border.Bottom > 0)
            {
                WriteRtfCellBorder(@"\clbrdrb", border.Bottom, borderArgb);
            }
        }

        if (hasPadding)
        {
            WriteCellPaddingControl(padding);
        }
    }

    private void WriteRtfCellBorder(string side, double borderThicknessDip, uint? borderArgb)
    {
        _writer.Write(side);
        _writer.Write(@"\brdrs\brdrw");
        WriteInt(ConvertDipToTwips(borderThicknessDip));
        if (borderArgb is { } argb && argb != 0)
        {
            _writer.Write(@"\brdrcf");
            WriteInt(RegisterColor(argb));
        }
    }

    /// <summary>
    /// \clpadfX3 declares the padding unit as twips for each side; sides that truncate to 0 twips
    /// are skipped.
    /// </summary>
    private void WriteCellPaddingControl(Thickness padding)
    {
        var left = ConvertDipToTwips(padding.Left);
        var top = ConvertDipToTwips(padding.Top);
        var right = ConvertDipToTwips(padding.Right);
        var bottom = ConvertDipToTwips(padding.Bottom);

        if (left > 0)
        {
            _writer.Write(@"\clpadfl3\clpadl");
            WriteInt(left);
        }
        if (top > 0)
        {
            _writer.Write(@"\clpadft3\clpadt");
            WriteInt(top);
        }
        if (right > 0)
        {
            _writer.Write(@"\clpadfr3\clpadr");
            WriteInt(right);
        }
        if (bottom > 0)
        {
            _writer.Write(@"\clpadfb3\clpadb");
            WriteInt(bottom);
        }
    }

    /// <summary>
    /// Returns the content width in DIPs. A page width of 1000 that is not fixed is capped to
    /// 793.70, and with 96 DIP padding on each side this returns 601.70. A fixed page with no
    /// padding returns its full width, and an unfixed one without usable padding returns
    /// A4ContentWidthDip. Widths that are not finite or not above 1 are treated as unset.
    /// </summary>
    private static double GetDocumentContentWidth(DocumentSnapshot snapshot)
    {
        if (snapshot.DocumentFormatting.PageWidth is { } pageWidth &&
            double.IsFinite(pageWidth) &&
            pageWidth > 1)
        {
            var effectivePageWidth = pageWidth;
            if (!snapshot.DocumentFormatting.IsPageWidthFixed)
            {
                effectivePageWidth = Math.Min(effectivePageWidth, A4PageWidthDip);
            }

            if (snapshot.DocumentFormatting.PagePadding is { } padding)
            {
                var contentWidth = effectivePageWidth - padding.Left - padding.Right;
                if (contentWidth > 1)
                {
                    return contentWidth;
                }
            }

            return snapshot.DocumentFormatting.IsPageWidthFixed
                ? effectivePageWidth
                : A4ContentWidthDip;
        }

        if (snapshot.DocumentFormatting.PagePadding is { } fallbackPadding)
        {
            var contentWidth = A4PageWidthDip - fallbackPadding.Left - fallbackPadding.Right;
            if (contentWidth > 1)
            {
                return contentWidth;
            }
        }

        return A4ContentWidthDip;
    }

    /// <summary>
    /// Resets the per-table width map and fills it downward from the document content width.
    /// </summary>
    private void CalculateTableWidths(DocumentSnapshot snapshot)
    {
        _tableWidths = new Dictionary<SnapshotNode, double>();
        var documentWidth = GetDocumentContentWidth(snapshot);
        CalculateTableWidths(snapshot.Root, documentWidth);
    }

    /// <summary>
    /// Each node narrows the width by its own horizontal inset before recording or recursing, and
    /// lists take a further 48 DIPs, the level-0 indent from BuildListLevels. A table's stored
    /// width therefore already excludes its own margins and padding. Starting from 601.70, a
    /// section with 20 DIP left and right margins leaves 561.70, and a list inside it passes 513.70
    /// on. Widths never drop below 1.
    /// </summary>
    private void CalculateTableWidths(
        SnapshotNode node,
        double availableWidthDip)
    {
        var currentAvailableWidth = Math.Max(1, availableWidthDip - GetBlockHorizontalInsetDip(node));

        if (node.Kind == TextDocumentNodeKind.List)
        {
            currentAvailableWidth = Math.Max(1, currentAvailableWidth - 48);
        }

        if (node.Kind == TextDocumentNodeKind.Table)
        {
            _tableWidths![node] = currentAvailableWidth;
        }

        for (var i = 0; i < node.Children.Count; i++)
        {
            CalculateTableWidths(node.Children[i], currentAvailableWidth);
        }
    }

    /// <summary>
    /// Returns the horizontal space a block takes from its children: positive left and right
    /// margins and paddings in DIPs, plus carried left and right indents converted from twips at 15
    /// per DIP, so li 720 adds 48. Non-block nodes take none.
    /// </summary>
    private static double GetBlockHorizontalInsetDip(SnapshotNode node)
    {
        if (node is not BlockSnapshotNode block)
        {
            return 0;
        }

        var inset = 0d;
        if (block.BlockFormatting.Margin is { } margin)
        {
            if (margin.Left > 0)
            {
                inset += margin.Left;
            }

            if (margin.Right > 0)
            {
                inset += margin.Right;
            }
        }

        if (block.BlockFormatting.Padding is { } padding)
        {
            if (padding.Left > 0)
            {
                inset += padding.Left;
            }

            if (padding.Right > 0)
            {
                inset += padding.Right;
            }
        }

        if (node.FormatMetadata is ParagraphFormatMetadata carried)
        {
            if (carried.LeftIndentTwips is { } li && li > 0)
            {
                inset += li / 15d;
            }

            if (carried.RightIndentTwips is { } ri && ri > 0)
            {
                inset += ri / 15d;
            }
        }

        return inset;
    }

    /// <summary>
    /// Builds the cumulative <c>\cellx</c> positions in twips from the carried cell widths,
    /// the declared column widths, or an even split of the available width.
    /// </summary>
    private int[] BuildCumulativeColumnX(
        DocumentSnapshot snapshot,
        SnapshotNode tableNode,
        TableSnapshotNode? table,
        int columnCount)
    {
        if (columnCount <= 0)
        {
            return Array.Empty<int>();
        }

        var tableMetadata = tableNode.FormatMetadata as TableFormatMetadata;
        var hasDeclaredColumns =
            table?.TableFormatting.Columns is { Length: > 0 } ||
            tableMetadata?.ColumnWidths is { Length: > 0 };

        if (!hasDeclaredColumns)
        {
            return BuildEvenlySplitColumnX(snapshot, tableNode, columnCount);
        }

        // Carried twips widths are used directly, and any missing columns get 1000 twips each.
        // Widths [1500, 2500] with three columns give [1500, 4000, 5000].
        if (tableMetadata?.ColumnWidthsTwips is { Length: > 0 } columnWidths)
        {
            var values = new int[columnCount];
            var running = 0;
            var carriedCount = Math.Min(columnWidths.Length, columnCount);
            for (var column = 0; column < carriedCount; column++)
            {
                running += columnWidths[column];
                values[column] = running;
            }

            if (carriedCount < columnCount)
            {
                const int FallbackColumnWidthTwips = 1000;
                for (var column = carriedCount; column < columnCount; column++)
                {
                    running += FallbackColumnWidthTwips;
                    values[column] = running;
                }
            }

            return values;
        }

        var declaredColumns = table?.TableFormatting.Columns;
        if (declaredColumns is not { Length: > 0 } &&
            tableMetadata?.ColumnWidths is { Length: > 0 } metadataColumns)
        {
            declaredColumns = metadataColumns;
        }

        if (declaredColumns is not { Length: > 0 })
        {
            return BuildEvenlySplitColumnX(snapshot, tableNode, columnCount);
        }

        var declaredCount = Math.Min(declaredColumns.Length, columnCount);
        var cumulativeX = new int[columnCount];
        var runningWidth = 0;
        // Declared widths are resolved to DIPs against the table's measured width, then converted
        // and accumulated column by column.
        var dipWidths = DistributeColumnWidths(declaredColumns, ResolveNodeAvailableWidth(snapshot, tableNode));

        for (var column = 0; column < declaredCount; column++)
        {
            var widthTwips = ConvertDipToTwips(dipWidths[column]);
            runningWidth += widthTwips;
            cumulativeX[column] = runningWidth;
        }

        if (declaredCount < columnCount)
        {
            // Cells beyond the declared columns get a fixed width.
            var fallbackWidthTwips = ConvertDipToTwips(96);
            // Each extra column adds 96 DIPs, which is 1440 twips.
            for (var column = declaredCount; column < columnCount; column++)
            {
                runningWidth += fallbackWidthTwips;
                cumulativeX[column] = runningWidth;
            }
        }

        return cumulativeX;
    }

    /// <summary>
    /// Splits the available width evenly in integer twips and drops the remainder. 601.70 DIP is
    /// 9025 twips, which over 4 columns gives 2256 each and boundaries 2256, 4512, 6768 and 9024.
    /// </summary>
    private int[] BuildEvenlySplitColumnX(DocumentSnapshot snapshot, SnapshotNode tableNode, int columnCount)
    {
        var availableTwips = ConvertDipToTwips(ResolveNodeAvailableWidth(snapshot, tableNode));
        var columnWidth = Math.Max(1, availableTwips / Math.Max(1, columnCount));
        var values = new int[columnCount];
        for (var column = 0; column < columnCount; column++)
        {
            values[column] = columnWidth * (column + 1);
        }

        return values;
    }

    /// <summary>
    /// Distributes <paramref name="availableWidth"/> across the declared columns: pixel
    /// columns keep their value, star columns share what remains by their star values,
    /// and auto columns take one star-sized share each (or split the remainder evenly
    /// when there are no star columns).
    /// </summary>
    private static double[] DistributeColumnWidths(TableColumnWidth[] declaredColumns, double availableWidth)
    {
        var result = new double[declaredColumns.Length];
        if (declaredColumns.Length == 0)
        {
            return result;
        }

        var pixelSum = 0d;
        var starSum = 0d;
        var autoCount = 0;

        for (var column = 0; column < declaredColumns.Length; column++)
        {
            var declared = declaredColumns[column];
            switch (declared.UnitType)
            {
                case GridUnitType.Pixel:
                    result[column] = Math.Max(1, declared.Value);
                    pixelSum += result[column];
                    break;
                case GridUnitType.Star:
                    starSum += Math.Max(1, declared.Value);
                    break;
                default:
                    autoCount++;
                    break;
            }
        }

        // With 600 available and columns [100px, 1*, 2*, auto], pixelSum is 100 and remaining is
        // 500. The auto column takes 500 / (1 + 3) = 125, leaving 375, so a star unit is 125 and
        // the star columns get 125 and 250. When the pixel columns exceed the available width,
        // remaining is floored at 1.
        var remaining = Math.Max(1, availableWidth - pixelSum);

        if (starSum > 0)
        {
            var autoWidth = 0d;
            if (autoCount > 0)
            {
                autoWidth = Math.Max(1, remaining / (autoCount + starSum));
                remaining -= autoWidth * autoCount;
            }

            var starUnitWidth = remaining / starSum;
            for (var column = 0; column < declaredColumns.Length; column++)
            {
                var declared = declaredColumns[column];
                if (declared.UnitType == GridUnitType.Star)
                {
                    result[column] = Math.Max(1, Math.Round(starUnitWidth * Math.Max(1, declared.Value)));
                }
                else if (declared.UnitType == GridUnitType.Auto)
                {
                    result[column] = autoWidth > 0 ? autoWidth : Math.Max(1, Math.Round(remaining / Math.Max(1, autoCount)));
                }
            }
        }
        else if (autoCount > 0)
        {
            var autoWidth = Math.Max(1, remaining / autoCount);
            for (var column = 0; column < declaredColumns.Length; column++)
            {
                if (declaredColumns[column].UnitType == GridUnitType.Auto)
                {
                    result[column] = autoWidth;
                }
            }
        }

        // Unit types other than Pixel, Star and Auto are counted as auto above but assigned
        // nothing in the star branch, so they end up as 1 here.
        for (var column = 0; column < result.Length; column++)
        {
            if (result[column] <= 0)
            {
                result[column] = 1;
            }
        }

        return result;
    }

    /// <summary>
    /// Pins a specific 1-based index to an ARGB value, for border colors whose index was fixed in
    /// metadata. A short table is padded with black slots that get no reverse entry: _colors [A]
    /// pinned at index 3 to B becomes [A, black, B]. Overwriting a slot moves the old color to the
    /// end if its lookup pointed there, so [A, B] pinned at 1 to C becomes [C, B, A] with A now at
    /// 3. Index 0 and below are ignored.
    /// </summary>
    private void RegisterColorIndex(int colorIndex, uint argb)
    {
        if (colorIndex <= 0)
        {
            return;
        }

        if (_colorTable.TryGetValue(argb, out var existingIndex) && existingIndex == colorIndex)
        {
            return;
        }

        while (_colors.Count < colorIndex - 1)
        {
            _colors.Add(0xFF000000);
        }

        if (_colors.Count == colorIndex - 1)
        {
            _colors.Add(argb);
            _colorTable[argb] = colorIndex;
            return;
        }

        // Overwrites an existing slot. The colour being replaced moves to a new slot at the end
        // only if its reverse map entry still points at this slot, so what was registered keeps
        // an index in the table. If the same ARGB value also sits in another slot, that entry is
        // left in place.
        var previousColor = _colors[colorIndex - 1];
        _colors[colorIndex - 1] = argb;
        if (_colorTable.TryGetValue(previousColor, out var previousIndex) && previousIndex == colorIndex)
        {
            _colors.Add(previousColor);
            _colorTable[previousColor] = _colors.Count;
        }

        _colorTable[argb] = colorIndex;
    }

    /// <summary>
    /// Writes an academic-only ignorable {\*\acdtblcols ...} group. A carried ColumnSpec string is
    /// written verbatim. Otherwise each column's kind and value are listed, but only when some
    /// column is not Pixel. Values use round-trip invariant formatting, so [auto 1, star 2.5] gives
    /// {\*\acdtblcols auto:1;star:2.5;}.
    /// </summary>
    private void WriteTableColumnMetadata(SnapshotNode tableNode, TableSnapshotNode? table)
    {
        if (!_options.EmitAcademicDocumentMetadata)
        {
            return;
        }

        var tableMetadata = tableNode.FormatMetadata as TableFormatMetadata;
        if (tableMetadata is not null &&
            !string.IsNullOrWhiteSpace(tableMetadata.ColumnSpec))
        {
            _writer.Write(@"{\*\acdtblcols ");
            _writer.Write(tableMetadata.ColumnSpec);
            _writer.Write('}');
            return;
        }

        var columns = tableMetadata?.ColumnWidths;
        if (columns is not { Length: > 0 })
        {
            columns = table?.TableFormatting.Columns;
        }

        if (columns is not { Length: > 0 })
        {
            return;
        }

        var hasNonPixel = false;
        for (var i = 0; i < columns.Length; i++)
        {
            if (columns[i].UnitType != GridUnitType.Pixel)
            {
                hasNonPixel = true;
                break;
            }
        }

        if (!hasNonPixel)
        {
            return;
        }

        _writer.Write(@"{\*\acdtblcols ");
        for (var i = 0; i < columns.Length; i++)
        {
            if (i > 0)
            {
                _writer.Write(';');
            }

            _writer.Write(columns[i].UnitType switch
            {
                GridUnitType.Auto => "auto",
                GridUnitType.Star => "star",
                _ => "px"
            });
            _writer.Write(':');
            _writer.Write(columns[i].Value.ToString("R", CultureInfo.InvariantCulture));
        }

        _writer.Write(";}");
    }

    /// <summary>
    /// Records the top, right and bottom margins in twips, since the left margin is written per row
    /// as \trleft. Nothing is written when all three truncate to zero.
    /// </summary>
    private void WriteTableMarginMetadata(TableSnapshotNode? table)
    {
        if (!_options.EmitAcademicDocumentMetadata)
        {
            return;
        }

        if (table is null || table.BlockFormatting.Margin is not { } margin)
        {
            return;
        }

        var topTwips = ConvertDipToTwips(margin.Top);
        var rightTwips = ConvertDipToTwips(margin.Right);
        var bottomTwips = ConvertDipToTwips(margin.Bottom);
        if (topTwips == 0 && rightTwips == 0 && bottomTwips == 0)
        {
            return;
        }

        _writer.Write(@"{\*\acdtblmargin t:");
        _writer.Write(topTwips);
        _writer.Write(";r:");
        _writer.Write(rightTwips);
        _writer.Write(";b:");
        _writer.Write(bottomTwips);
        _writer.Write(";}");
    }

    /// <summary>
    /// Prefers the width measured by CalculateTableWidths. A missing entry, or one of 1 or less
    /// (the floor that measurement clamps to), falls back to the document content width.
    /// </summary>
    private double ResolveNodeAvailableWidth(DocumentSnapshot snapshot, SnapshotNode node)
    {
        if (_tableWidths is { } tableWidths &&
            tableWidths.TryGetValue(node, out var width) &&
            width > 1)
        {
            return width;
        }

        return GetDocumentContentWidth(snapshot);
    }

    /// <summary>
    /// All nine levels share one marker, and only level 0 gets the start index, with a non-positive
    /// start becoming 1. Indents grow by 48 DIPs per level with a 24 DIP hanging first line, so
    /// level 2 has LeftIndent 144, written as \li2160.
    /// </summary>
    private static IReadOnlyList<ListLevel> BuildListLevels(TextMarkerStyle marker, int startIndex)
    {
        var levels = new ListLevel[9];
        var baseStart = startIndex > 0 ? startIndex : 1;
        for (var level = 0; level < levels.Length; level++)
        {
            levels[level] = new ListLevel
            {
                MarkerStyle = marker,
                StartIndex = level == 0 ? baseStart : 1,
                LeftIndent = 48 * (level + 1),
                FirstLineIndent = -24,
                TabPosition = 0,
                TextAlignment = TextAlignment.Left
            };
        }

        return levels;
    }

    /// <summary>
    /// These four styles are drawn from a symbol font and map to \levelnfc 23.
    /// </summary>
    private static bool IsSymbolListMarker(TextMarkerStyle marker) => marker is TextMarkerStyle.Disc or TextMarkerStyle.Circle or TextMarkerStyle.Square or TextMarkerStyle.Box;

    /// <summary>
    /// Ordinal 1 gives a, 26 gives z and 27 wraps back to a; values below 1 are treated as 1.
    /// </summary>
    private static string ToLatinLetter(int ordinal, bool lowerCase)
    {
        if (ordinal < 1)
        {
            ordinal = 1;
        }

        return ((char)((ordinal - 1) % 26 + (lowerCase ? 'a' : 'A'))).ToString();
    }

    /// <summary>
    /// Maps a list marker style to its RTF <c>\levelnfc</c> value.
    /// </summary>
    private static int ToRtfListNumberFormat(TextMarkerStyle marker) => marker switch
    {
        TextMarkerStyle.Decimal => 0,
        TextMarkerStyle.UpperRoman => 1,
        TextMarkerStyle.LowerRoman => 2,
        TextMarkerStyle.UpperLatin => 3,
        TextMarkerStyle.LowerLatin => 4,
        TextMarkerStyle.Disc => 23,
        TextMarkerStyle.Circle => 23,
        TextMarkerStyle.Square => 23,
        TextMarkerStyle.Box => 23,
        _ => 0
    };

    private void WriteControlWordString(string? s)
    {
        if (string.IsNullOrEmpty(s)) return;
        foreach (var ch in s)
        {
            if (ch == '\\' || ch == '{' || ch == '}' || ch == '"')
            {
                _writer.Write('\\');
                _writer.Write(ch);
            }
            else if (ch < 32 || ch > 127)
            {
                WriteUnicodeCharacter(ch);
            }
            else
            {
                _writer.Write(ch);
            }
        }
    }

    private void WriteEscapedText(ReadOnlySpan<char> text)
    {
        for (var i = 0; i < text.Length; i++)
        {
            var c = text[i];
            if (c == '\\' || c == '{' || c == '}')
            {
                FlushBuffer();
                _writer.Write('\\');
                _writer.Write(c);
            }
            else if (c == '\n')
            {
                FlushBuffer();
                _writer.Write(@"\line ");
            }
            else if (c == '\t')
            {
                FlushBuffer();
                _writer.Write(@"\tab ");
            }
            else if (char.IsHighSurrogate(c) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]))
            {
                FlushBuffer();
                var codePoint = char.ConvertToUtf32(c, text[i + 1]);
                i++;
                WriteUnicodeCharacter(codePoint);
            }
            else if (c < 32 || c > 127)
            {
                FlushBuffer();
                WriteUnicodeCharacter(c);
            }
            else
            {
                if (_bufferLength == _textBuffer.Length)
                {
                    FlushBuffer();
                }
                _textBuffer[_bufferLength++] = c;
            }
        }
        FlushBuffer();
    }

    /// <summary>
    /// Writes and empties the batch; it must run before anything else is written directly.
    /// </summary>
    private void FlushBuffer()
    {
        if (_bufferLength > 0)
        {
            _writer.Write(_textBuffer, 0, _bufferLength);
            _bufferLength = 0;
        }
    }

    private void WriteUnicodeCharacter(char c)
    {
        Span<char> buffer = stackalloc char[16];
        buffer[0] = '\\';
        buffer[1] = 'u';
        ((int)c).TryFormat(buffer.Slice(2), out int charsWritten);
        buffer[2 + charsWritten] = '?';
        _writer.Write(buffer.Slice(0, 3 + charsWritten));
    }

    private void WriteUnicodeCharacter(int codePoint)
    {
        var high = (char)(0xD800 + ((codePoint - 0x10000) >> 10));
        var low = (char)(0xDC00 + ((codePoint - 0x10000) & 0x3FF));

        WriteUnicodeCharacter(high);
        WriteUnicodeCharacter(low);
    }

    /// <summary>
    /// Formats with the invariant culture into the reusable buffer, which avoids a string per
    /// number. The ToString branch runs only if TryFormat reports the buffer as too small.
    /// </summary>
    private void WriteInt(int value)
    {
        if (value.TryFormat(_intBuffer, out int charsWritten, default, CultureInfo.InvariantCulture))
        {
            _writer.Write(_intBuffer, 0, charsWritten);
            return;
        }

        _writer.Write(value.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Truncates toward zero: 10 DIP gives 150, 1.5 gives 22 (from 22.5), and -0.1 gives -1 (from
    /// -1.5).
    /// </summary>
    private static int ConvertDipToTwips(double dip)
    {
        // 1 DIP = 1/96 inch, 1 twip = 1/1440 inch
        return (int)(dip * 1440 / 96);
    }

    /// <summary>
    /// Uses the greedy subtractive form, so 1994 gives MCMXCIV and 4 gives IV. Below 1 it returns
    /// lowercase i, and above 3999 it returns decimal digits. Callers lowercase the result for
    /// LowerRoman.
    /// </summary>
    private static string ToRomanNumeral(int number)
    {
        if (number < 1) return "i";
        if (number > 3999) return number.ToString();

        (int value, string symbol)[] rules = new[] {
            (1000, "M"), (900, "CM"), (500, "D"), (400, "CD"),
            (100, "C"), (90, "XC"), (50, "L"), (40, "XL"),
            (10, "X"), (9, "IX"), (5, "V"), (4, "IV"), (1, "I")
        };

        var sb = new StringBuilder(8);
        foreach (var rule in rules)
        {
            while (number >= rule.value)
            {
                sb.Append(rule.symbol);
                number -= rule.value;
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Returns an existing index or appends a new one. The lookup is case-sensitive, so 'Arial' and
    /// 'arial' get separate entries. Blank names return 0 without registering, which is the first
    /// registered font and not necessarily the default.
    /// </summary>
    private int RegisterFont(string fontFamily)
    {
        if (string.IsNullOrWhiteSpace(fontFamily))
            return 0;

        if (_fontTable.TryGetValue(fontFamily, out var index))
            return index;

        index = _fonts.Count;
        _fonts.Add(fontFamily);
        _fontTable[fontFamily] = index;
        return index;
    }

    /// <summary>
    /// Rounds DIPs to twips, so 12 gives 180. fallbackSize is used when size is NaN or not
    /// positive, and 0 is returned when both are unusable.
    /// </summary>
    private static int ConvertSizeToTwips(double size, int fallbackSize)
    {
        if (!double.IsNaN(size) && size > 0)
        {
            // Convert DIPs to twips
            return (int)Math.Round(size * 1440.0 / 96.0);
        }

        if (fallbackSize > 0)
        {
            return (int)Math.Round(fallbackSize * 1440.0 / 96.0);
        }

        return 0;
    }

    /// <summary>
    /// The ';' right after \colortbl is the empty entry 0 that \cf0 and \cb0 refer to, and each
    /// registered color follows in index order. Alpha is dropped, so 0xFF336699 is written as
    /// \red51\green102\blue153;.
    /// </summary>
    private void WriteColorTable()
    {
        _writer.Write(@"{\colortbl;");
        for (var i = 0; i < _colors.Count; i++)
        {
            var argb = _colors[i];
            var color = Color.FromUInt32(argb);
            _writer.Write(@"\red");
            WriteInt(color.R);
            _writer.Write(@"\green");
            WriteInt(color.G);
            _writer.Write(@"\blue");
            WriteInt(color.B);
            _writer.Write(';');
        }
        _writer.Write('}');
    }

    /// <summary>
    /// Returns the existing index or appends a new one. The first color registered gets 1, a second
    /// gets 2, and registering the first again returns 1.
    /// </summary>
    private int RegisterColor(uint argb)
    {
        if (_colorTable.TryGetValue(argb, out var index))
            return index;

        _colors.Add(argb);
        index = _colors.Count; // RTF color indices are 1-based
        _colorTable[argb] = index;
        return index;
    }

    /// <summary>
    /// A registered list. TemplateId is written as both \listtemplateid and \listid, and
    /// ListIdentifier as \ls in the override table and in paragraphs.
    /// </summary>
    private sealed class ListDefinition
    {
        public ListDefinition(int templateId, int listIdentifier, IReadOnlyList<ListLevel> levels)
        {
            TemplateId = templateId;
            ListIdentifier = listIdentifier;
            Levels = levels;
        }

        public int TemplateId { get; }
        public int ListIdentifier { get; }
        public IReadOnlyList<ListLevel> Levels { get; }
    }

    /// <summary>
    /// Mirrors the reader's current character formatting and is reset at every \pard\plain. Zero
    /// color indexes mean the automatic colors, FontSize 0 means no size has been written yet, and
    /// HasFontIndex false forces the next named font to be written.
    /// </summary>
    private struct RtfRunState
    {
        public bool IsBold;
        public bool IsItalic;
        public bool IsUnderlined;
        public string? UnderlineStyle;
        public bool IsStrikethrough;
        public bool HasOverline;
        public bool IsSuperscript;
        public bool IsSubscript;
        public int FontIndex;
        public bool HasFontIndex;
        public int FontSize;
        public int ForegroundIndex;
        public int BackgroundIndex;
    }
}
