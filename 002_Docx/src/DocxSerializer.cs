/*
 * Turns a DocumentSnapshot into a WordprocessingML package and copies the finished bytes to a
 * caller's stream. Write stores the new package, main part and body in fields, counts the
 * top-level sections and precomputes a width budget for every table. It then walks the blocks so
 * that paragraphs, lists and tables reach the body in document order, and it ends with the
 * body-level section properties. The helpers all append to those fields and share counters for
 * numbering and drawing ids, an image cache keyed by content hash and one pending list padding
 * value, so they only work inside a Write call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using Avalonia.Controls.Documents.Serialization;
using Avalonia.Controls.Documents.Serialization.Docx;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Formatting;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Drawing = DocumentFormat.OpenXml.Wordprocessing.Drawing;
using Graphic = DocumentFormat.OpenXml.Drawing.Graphic;
using GridUnitType = Avalonia.Controls.GridUnitType;
using TextMarkerStyle = Avalonia.Controls.Documents.Primitives.DocumentNodes.TextMarkerStyle;
using Thickness = Avalonia.Thickness;
using VerticalAlignment = Avalonia.Layout.VerticalAlignment;

/// <summary>
/// Serializes a <see cref="DocumentSnapshot"/> to DOCX format using the Open XML SDK.
/// </summary>
public sealed partial class DocxSerializer
{
    /// <summary>
    /// Namespace for the custom attributes that carry round-trip details WordprocessingML has no
    /// element for; each attribute name constant below is a local name in it, written with the
    /// prefix on the next line.
    /// </summary>
    private const string WordMlExtensionNamespace = "urn:avalonia:docx";
    private const string WordMlCompatibilityPrefix = "acd";
    /// <summary>
    /// Marker put on the final section properties when the document has exactly one section and
    /// academic metadata is enabled.
    /// </summary>
    private const string PreserveSectionContainerAttributeName = "preserve-section-container";
    /// <summary>
    /// Marker put on each mid-document section break when academic metadata is enabled.
    /// </summary>
    private const string SectionBreakBoundaryAttributeName = "section-break-boundary";
    /// <summary>
    /// The four table margin names are each written only when the margin converts to a non-zero
    /// twip value.
    /// </summary>
    private const string TableMarginTopAttributeName = "table-margin-top-twips";
    private const string TableMarginLeftAttributeName = "table-margin-left-twips";
    private const string TableMarginRightAttributeName = "table-margin-right-twips";
    private const string TableMarginBottomAttributeName = "table-margin-bottom-twips";
    /// <summary>
    /// Holds the column list serialized as "unit:value" pairs joined by ';', built in
    /// AppendTableColumnDefinitionsMetadata.
    /// </summary>
    private const string TableColumnDefinitionsAttributeName = "table-column-definitions";
    /// <summary>
    /// Written on every row with a background colour, whether or not academic metadata is enabled,
    /// as the ARGB value in invariant decimal.
    /// </summary>
    private const string TableRowBackgroundAttributeName = "table-row-background-argb";
    /// <summary>
    /// Identifies a graphicData element as a picture, so consumers read its child as a pic:pic
    /// element.
    /// </summary>
    private const string PictureGraphicDataUri = "http://schemas.openxmlformats.org/drawingml/2006/picture";
    /// <summary>
    /// Caps the page width in ResolveFlowWidthDip when the page width is not fixed, and stands in
    /// for the page width when only page padding is known.
    /// </summary>
    private const double DefaultContentWidthLimitDip = 793.7007874015749;
    /// <summary>
    /// Content width returned by ResolveFlowWidthDip when no page width, padding or section margins
    /// give a usable width above one DIP.
    /// </summary>
    private const double DefaultFallbackContentWidthDip = 601.7007874015749;
    /// <summary>
    /// Subtracted once for every List node on the way down when table width budgets are prepared,
    /// so a table two lists deep loses 96 DIP.
    /// </summary>
    private const double DocxListIndentDipPerLevel = 48.0;
    /// <summary>
    /// With the page width below it, used only when section metadata has no left or right margin:
    /// 11906 − 1800 − 1800 leaves 8306 twips of content width.
    /// </summary>
    private const int DefaultSectionMarginTwips = 1800;
    private const int DefaultPageWidthTwips = 11906;
    /// <summary>
    /// Passed to ImageReader.TryCreateImagePayload with Png as the argument that follows;
    /// GetImagePartType has an explicit or default mapping for each of these kinds.
    /// </summary>
    private static readonly ImageKind[] SupportedImageKinds =
        [ImageKind.Png, ImageKind.Jpeg, ImageKind.Gif, ImageKind.Bmp, ImageKind.Tiff];
    /// <summary>
    /// These three are assigned at the start of Write; every serialize helper appends through them,
    /// so they must not be called before Write has set them.
    /// </summary>
    private WordprocessingDocument _package = null!;
    private MainDocumentPart _mainPart = null!;
    private Body _body = null!;
    /// <summary>
    /// Created lazily by EnsureNumberingPart, so documents without lists get no numbering part.
    /// </summary>
    private NumberingDefinitionsPart? _numberingPart;
    /// <summary>
    /// Abstract numbering ids start at 0 and instance ids at 1; each list block takes the next
    /// pair, so no two lists share a definition.
    /// </summary>
    private int _nextAbstractNumId = 0;
    private int _nextNumId = 1;
    /// <summary>
    /// Incremented once per emitted drawing and used for both the wp:docPr id and the "ImageN"
    /// name.
    /// </summary>
    private uint _nextDocPropertiesId = 1u;
    /// <summary>
    /// Maps each table node to the width, in DIP, left for it after the insets of its ancestors, as
    /// filled by PrepareTableWidthBudgetForNodeChildren.
    /// </summary>
    private Dictionary<SnapshotNode, double>? _tableWidthBudgetsTwips;
    /// <summary>
    /// Maps a content-type-plus-SHA-256 key to the relationship id of an image part already added,
    /// so repeated images share one part.
    /// </summary>
    private Dictionary<string, string>? _imageRelationshipIdByContentHash;
    /// <summary>
    /// Holds a list's block formatting when it has padding, until the next list paragraph writes it
    /// out and clears it.
    /// </summary>
    private BlockFormatting? _pendingListTabStopFormatting;
    private readonly DocumentSerializerOptions _options;

    public DocxSerializer(DocumentSerializerOptions? options = null)
    {
        // A null argument yields default options, so _options is never null afterwards.
        _options = options ?? new DocumentSerializerOptions();
    }

    public void Write(
        DocumentSnapshot snapshot,
        Stream outputStream,
        CancellationToken cancellationToken = default)
    {
        // The package is built in memory and copied to outputStream only after both saves succeed,
        // so a failure part-way leaves outputStream untouched and outputStream need not be
        // seekable.
        using var memoryStream = new MemoryStream();
        // Auto-save is off, so the explicit Save calls below are what flush the document and
        // package into the memory stream.
        using (var package = WordprocessingDocument.Create(
            memoryStream, DocumentFormat.OpenXml.WordprocessingDocumentType.Document, false))
        {
            _package = package;
            _mainPart = package.AddMainDocumentPart();
            _mainPart.Document = new Document();
            _body = new Body();
            _mainPart.Document.Append(_body);

            // Only direct Section children of the root are counted; more than one switches to
            // writing a section break between sections.
            var renderedSectionCount = CountRenderedSections(snapshot.Root);
            var preserveExplicitSectionProperties = renderedSectionCount > 1;
            // Budgets must exist before any table is serialized, because column widths resolved
            // from star or auto columns look them up.
            PrepareTableWidthBudgets(snapshot);

            SerializeDocumentBlocks(snapshot, cancellationToken, preserveExplicitSectionProperties);
            // Section properties are forced out whenever there is at least one section; the
            // single-section marker is only added with exactly one section and academic metadata
            // enabled.
            AppendDocumentSectionProperties(
                snapshot,
                renderedSectionCount > 0,
                renderedSectionCount == 1 && _options.EmitAcademicDocumentMetadata);

            // Saving the document part first and then the package puts the complete XML into
            // memoryStream before it is copied.
            _mainPart.Document.Save();
            package.Save();

            // Writing leaves the position at the end, so it is rewound before CopyTo, which copies
            // from the current position.
            memoryStream.Position = 0;
            memoryStream.CopyTo(outputStream);
        }
    }

    /// <summary>
    /// Appends the body's last sectPr, which describes the final section; mid-document breaks carry
    /// their own empty sectPr from AppendMidDocumentSectionBreak.
    /// </summary>
    private void AppendDocumentSectionProperties(
        DocumentSnapshot snapshot,
        bool forceEmitSectionProperties,
        bool exportAsSingleSection)
    {
        var formatting = snapshot.DocumentFormatting;
        var sectionMetadata = snapshot.Root.FormatMetadata as SectionMetadata;
        // A page size only counts as fixed when its flag is set and its value is positive, so a
        // fixed flag with a null or zero size does not force output.
        var hasFixedPageSize = ((formatting.IsPageWidthFixed && formatting.PageWidth is > 0)
                               || (formatting.IsPageHeightFixed && formatting.PageHeight is > 0));
        // With no padding, no fixed size, no section metadata and no forced output, nothing is
        // appended and the consumer's default page setup applies.
        if (formatting.PagePadding == null
            && !hasFixedPageSize
            && sectionMetadata == null
            && !forceEmitSectionProperties)
        {
            return;
        }

        var sectionProperties = new SectionProperties();
        // acd:preserve-section-container="1" is written even when no margin or size follows,
        // because forced output appends this sectPr regardless.
        if (exportAsSingleSection)
        {
            sectionProperties.SetAttribute(new OpenXmlAttribute(
                WordMlCompatibilityPrefix,
                PreserveSectionContainerAttributeName,
                WordMlExtensionNamespace,
                "1"));
        }

        var pageMargin = new PageMargin();
        var hasMargin = false;

        // Section metadata wins over PagePadding entirely: when metadata exists, padding is
        // ignored even if the metadata holds no margins at all.
        if (sectionMetadata != null)
        {
            if (sectionMetadata.TopMarginTwips is { } topMarginTwips)
            {
                pageMargin.Top = topMarginTwips;
                hasMargin = true;
            }

            if (sectionMetadata.BottomMarginTwips is { } bottomMarginTwips)
            {
                pageMargin.Bottom = bottomMarginTwips;
                hasMargin = true;
            }

            if (sectionMetadata.LeftMarginTwips is { } leftMarginTwips)
            {
                // The cast through ushort keeps only the low 16 bits, so 70000 twips would be
                // written as 4464; top and bottom are assigned without this narrowing.
                pageMargin.Left = (uint)(ushort)leftMarginTwips;
                hasMargin = true;
            }

            if (sectionMetadata.RightMarginTwips is { } rightMarginTwips)
            {
                pageMargin.Right = (uint)(ushort)rightMarginTwips;
                hasMargin = true;
            }

            if (sectionMetadata.HeaderDistanceTwips is { } headerDistanceTwips)
            {
                pageMargin.Header = (uint)(ushort)headerDistanceTwips;
                hasMargin = true;
            }

            if (sectionMetadata.FooterDistanceTwips is { } footerDistanceTwips)
            {
                pageMargin.Footer = (uint)(ushort)footerDistanceTwips;
                hasMargin = true;
            }

            if (sectionMetadata.GutterTwips is { } gutterTwips)
            {
                pageMargin.Gutter = (uint)(ushort)gutterTwips;
                hasMargin = true;
            }
        }
        else if (formatting.PagePadding is { } pagePadding)
        {
            // Page padding is in DIP and converted per side; all four margins are written
            // together, and header, footer and gutter stay unset on this path.
            pageMargin.Top = DocxFormattingHelpers.PixelsToTwips(pagePadding.Top);
            pageMargin.Bottom = DocxFormattingHelpers.PixelsToTwips(pagePadding.Bottom);
            pageMargin.Left = (uint)(ushort)DocxFormattingHelpers.PixelsToTwips(pagePadding.Left);
            pageMargin.Right = (uint)(ushort)DocxFormattingHelpers.PixelsToTwips(pagePadding.Right);
            hasMargin = true;
        }

        if (hasMargin)
        {
            sectionProperties.Append(pageMargin);
        }

        var pageSize = new PageSize();
        var hasPageSize = false;

        // Width is only written for a fixed page width; twips from section metadata are preferred
        // because they avoid a DIP round trip.
        if (formatting.IsPageWidthFixed)
        {
            // The "is > 0 and var" pattern binds the value only when it is positive, so zero or
            // negative metadata falls through to the DIP page width.
            if (sectionMetadata?.PageWidthTwips is > 0 and var pageWidthTwips)
            {
                pageSize.Width = (uint)pageWidthTwips;
                hasPageSize = true;
            }
            else if (formatting.PageWidth is > 0 and var pageWidth)
            {
                pageSize.Width = (uint)DocxFormattingHelpers.PixelsToTwips(pageWidth);
                hasPageSize = true;
            }
        }

        // Height follows the same rules as width: metadata twips first, then the converted DIP
        // height, and nothing unless the height is fixed.
        if (formatting.IsPageHeightFixed)
        {
            if (sectionMetadata?.PageHeightTwips is > 0 and var pageHeightTwips)
            {
                pageSize.Height = (uint)pageHeightTwips;
                hasPageSize = true;
            }
            else if (formatting.PageHeight is > 0 and var pageHeight)
            {
                pageSize.Height = (uint)DocxFormattingHelpers.PixelsToTwips(pageHeight);
                hasPageSize = true;
            }
        }

        if (hasPageSize)
        {
            sectionProperties.Append(pageSize);
        }

        // When only forceEmitSectionProperties holds, the sectPr may be empty apart from the
        // optional marker attribute.
        if (hasMargin || hasPageSize || forceEmitSectionProperties)
        {
            _body.Append(sectionProperties);
        }
    }

    private void SerializeDocumentBlocks(
        DocumentSnapshot snapshot,
        CancellationToken cancellationToken,
        bool preserveExplicitSectionProperties)
    {
        // With several sections each section's children are written in turn with breaks between
        // them; otherwise the tree is flattened to its paragraph, list and table blocks.
        if (preserveExplicitSectionProperties)
        {
            SerializeDocumentBlocksWithExplicitSectionBreaks(snapshot, cancellationToken);
            return;
        }

        // Cancellation is checked before each block, so a large table or list still finishes once
        // started.
        foreach (var block in EnumerateDocumentBlocks(snapshot.Root))
        {
            cancellationToken.ThrowIfCancellationRequested();
            SerializeBlockNode(snapshot, block);
        }
    }

    private void SerializeDocumentBlocksWithExplicitSectionBreaks(
        DocumentSnapshot snapshot,
        CancellationToken cancellationToken)
    {
        // Only direct Section children of the root are collected; other root children are not
        // written on this path.
        var sections = new List<SnapshotNode>(snapshot.Root.Children.Count);
        for (var i = 0; i < snapshot.Root.Children.Count; i++)
        {
            var child = snapshot.Root.Children[i];
            if (child.Kind == TextDocumentNodeKind.Section)
            {
                sections.Add(child);
            }
        }

        for (var sectionIndex = 0; sectionIndex < sections.Count; sectionIndex++)
        {
            var section = sections[sectionIndex];
            for (var i = 0; i < section.Children.Count; i++)
            {
                cancellationToken.ThrowIfCancellationRequested();
                SerializeBlockNode(snapshot, section.Children[i]);
            }

            // No break follows the last section, because its properties come from
            // AppendDocumentSectionProperties at the end of the body.
            if (sectionIndex < sections.Count - 1)
            {
                AppendMidDocumentSectionBreak(_options.EmitAcademicDocumentMetadata);
            }
        }
    }

    private void AppendMidDocumentSectionBreak(bool hasExplicitBoundaryMetadata)
    {
        // A mid-document section break is an otherwise empty paragraph whose pPr holds a sectPr;
        // this one carries no page size or margins.
        var breakParagraph = new Paragraph();
        var breakParagraphProperties = new ParagraphProperties();
        var breakSectionProperties = new SectionProperties();
        if (hasExplicitBoundaryMetadata)
        {
            breakSectionProperties.SetAttribute(new OpenXmlAttribute(
                WordMlCompatibilityPrefix,
                SectionBreakBoundaryAttributeName,
                WordMlExtensionNamespace,
                "1"));
        }

        breakParagraphProperties.Append(breakSectionProperties);
        breakParagraph.Append(breakParagraphProperties);
        _body.Append(breakParagraph);
    }

    private void SerializeBlockNode(DocumentSnapshot snapshot, SnapshotNode node)
    {
        // List and table blocks need their own writers; any kind other than these and Paragraph is
        // flattened through EnumerateParagraphs.
        var kind = node.Kind;
        if (kind == TextDocumentNodeKind.List)
        {
            SerializeListBlock(snapshot, node);
            return;
        }

        if (kind == TextDocumentNodeKind.Table)
        {
            SerializeTableBlock(snapshot, node);
            return;
        }

        if (kind == TextDocumentNodeKind.Paragraph)
        {
            SerializeParagraphNode(snapshot, node);
            return;
        }

        // Reached from the section path for children that are neither paragraph, list nor table;
        // their descendant paragraphs are written as plain body paragraphs without numbering or
        // table structure.
        foreach (var child in EnumerateParagraphs(node))
        {
            SerializeParagraphNode(snapshot, child);
        }
    }

    private static int CountRenderedSections(SnapshotNode root)
    {
        // Counts direct children only; sections nested deeper do not raise the count.
        var count = 0;
        for (var i = 0; i < root.Children.Count; i++)
        {
            if (root.Children[i].Kind == TextDocumentNodeKind.Section)
            {
                count++;
            }
        }

        return count;
    }

    private void SerializeParagraphNode(DocumentSnapshot snapshot, SnapshotNode node)
    {
        var paragraph = new Paragraph();

        // Add paragraph properties from formatting metadata
        if (node is BlockSnapshotNode blockNode)
        {
            var paragraphMetadata = node.FormatMetadata as DocxParagraphOptions;
            var paragraphProperties = DocxFormattingHelpers.ToParagraphProperties(
                blockNode.BlockFormatting,
                node.TextElementFormatting,
                paragraphMetadata,
                _options);
            // An empty paragraph has no runs to carry its font, so the run formatting is put on
            // the paragraph mark instead, keeping its size and style in the output.
            if (node.Length == 0 &&
                DocxFormattingHelpers.ToParagraphMarkRunProperties(node.TextElementFormatting) is { } paragraphMarkRunProperties)
            {
                paragraphProperties.ParagraphMarkRunProperties = paragraphMarkRunProperties;
            }
            // pPr is only appended when it has content, so plain paragraphs produce a bare w:p.
            if (paragraphProperties.HasChildren)
            {
                paragraph.Append(paragraphProperties);
            }
        }

        // The paragraph's own text formatting is passed down as the inherited default that each
        // run's own values override.
        SerializeInlineNodes(snapshot, node, paragraph, inheritedTextElementFormatting: node.TextElementFormatting);
        _body.Append(paragraph);
    }

    private void SerializeInlineNodes(
        DocumentSnapshot snapshot,
        SnapshotNode parent,
        OpenXmlCompositeElement container,
        InlineFormatting inheritedInlineFormatting = default,
        TextElementFormatting inheritedTextElementFormatting = default)
    {
        // Hyperlinks, line breaks and runs are tested before the generic inline case, so a span is
        // only recursed into when it is none of those; children of any other kind are skipped.
        foreach (var child in parent.Children)
        {
            if (child is HyperlinkSnapshotNode hyperlink)
            {
                SerializeHyperlinkNode(snapshot, hyperlink, container);
            }
            else if (child is InlineSnapshotNode lineBreak && lineBreak.Kind == TextDocumentNodeKind.LineBreak)
            {
                // A line-break node becomes a run holding only w:br and takes none of the
                // inherited formatting.
                container.Append(new DocumentFormat.OpenXml.Wordprocessing.Run(new DocumentFormat.OpenXml.Wordprocessing.Break()));
            }
            else if (child is RunSnapshotNode run)
            {
                SerializeRunNode(snapshot, run, container, inheritedInlineFormatting, inheritedTextElementFormatting);
            }
            else if (child is InlineSnapshotNode inline)
            {
                // A span emits no element of its own; its formatting is merged into what its
                // children inherit and they are appended straight into the same container.
                var inlineFormatting = MergeInlineFormattingForDocxExport(inheritedInlineFormatting, inline.InlineFormatting);
                var textElementFormatting = MergeTextElementFormattingForDocxExport(
                    inheritedTextElementFormatting,
                    inline.TextElementFormatting);
                SerializeInlineNodes(snapshot, inline, container, inlineFormatting, textElementFormatting);
            }
            else if (child is ImageSnapshotNode imageNode)
            {
                SerializeImageNode(imageNode, container);
            }
        }
    }

    private void SerializeRunNode(
        DocumentSnapshot snapshot,
        RunSnapshotNode run,
        OpenXmlCompositeElement container,
        InlineFormatting inheritedInlineFormatting = default,
        TextElementFormatting inheritedTextElementFormatting = default)
    {
        // Zero-length runs and runs whose text resolves to null or empty produce nothing, which
        // also lets the text[0] and text[^1] checks below index safely.
        if (run.Length <= 0)
            return;

        var text = snapshot.GetText(run);
        if (string.IsNullOrEmpty(text))
            return;

        // Values set on the run override the inherited ones; see the two merge methods for the
        // rules per property.
        var inlineFormatting = MergeInlineFormattingForDocxExport(inheritedInlineFormatting, run.InlineFormatting);
        var textElementFormatting = MergeTextElementFormattingForDocxExport(inheritedTextElementFormatting, run.TextElementFormatting);
        var runMetadata = run.FormatMetadata as DocxRunOptions;
        var runProperties = DocxFormattingHelpers.ToRunProperties(
            inlineFormatting,
            textElementFormatting,
            runMetadata);
        // rPr is appended only when it has content, so plain text becomes w:r with only w:t.
        var hasProperties = runProperties.HasChildren;

        // Split text on line breaks — emit <w:br/> between text segments
        if (text.AsSpan().IndexOfAny('\r', '\n') >= 0)
        {
            SerializeRunWithLineBreaks(text, runProperties, hasProperties, container);
            return;
        }

        // The single-run path applies only when the text holds no CR or LF.
        var docxRun = new DocumentFormat.OpenXml.Wordprocessing.Run();
        if (hasProperties)
        {
            docxRun.Append(runProperties);
        }

        var textElement = new DocumentFormat.OpenXml.Wordprocessing.Text(text);
        // Preserve leading/trailing spaces so Word does not trim them
        if (text[0] == ' ' || text[^1] == ' ')
        {
            // Only a space character triggers this; leading or trailing tabs do not.
            textElement.Space = SpaceProcessingModeValues.Preserve;
        }

        docxRun.Append(textElement);

        container.Append(docxRun);
    }

    /// <summary>
    /// Splits text at CR, LF or CRLF into alternating text runs and break runs, each carrying a
    /// deep copy of the run properties because one element cannot have two parents; the passed
    /// runProperties itself is never appended.
    /// </summary>
    private static void SerializeRunWithLineBreaks(
        string text,
        RunProperties runProperties,
        bool hasProperties,
        OpenXmlCompositeElement container)
    {
        // Trace for "a\r\nb": at index 1 the segment "a" is emitted, then a break run, the LF is
        // skipped and segmentStart becomes 3, and the tail "b" is emitted after the loop.
        var segmentStart = 0;
        for (var i = 0; i < text.Length; i++)
        {
            var ch = text[i];
            if (ch == '\r' || ch == '\n')
            {
                // Consecutive breaks leave empty segments, which produce no text run, so "\n\n"
                // yields just two break runs.
                if (i > segmentStart)
                {
                    var segment = text.Substring(segmentStart, i - segmentStart);
                    var segmentRun = new DocumentFormat.OpenXml.Wordprocessing.Run();
                    if (hasProperties)
                    {
                        segmentRun.Append((RunProperties)runProperties.CloneNode(true));
                    }

                    var textElement = new DocumentFormat.OpenXml.Wordprocessing.Text(segment);
                    if (segment[0] == ' ' || segment[^1] == ' ')
                    {
                        textElement.Space = SpaceProcessingModeValues.Preserve;
                    }

                    segmentRun.Append(textElement);
                    container.Append(segmentRun);
                }

                var breakRun = new DocumentFormat.OpenXml.Wordprocessing.Run();
                if (hasProperties)
                {
                    breakRun.Append((RunProperties)runProperties.CloneNode(true));
                }

                breakRun.Append(new DocumentFormat.OpenXml.Wordprocessing.Break());
                container.Append(breakRun);

                // Skip \r\n pairs
                if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                {
                    i++;
                }

                // After a CRLF pair i already points at the LF, so segmentStart lands on the
                // character after the pair.
                segmentStart = i + 1;
            }
        }

        // Text after the last break is written here; text ending with a break leaves nothing to
        // write.
        if (segmentStart < text.Length)
        {
            var segment = text.Substring(segmentStart);
            var segmentRun = new DocumentFormat.OpenXml.Wordprocessing.Run();
            if (hasProperties)
            {
                segmentRun.Append((RunProperties)runProperties.CloneNode(true));
            }

            var textElement = new DocumentFormat.OpenXml.Wordprocessing.Text(segment);
            if (segment[0] == ' ' || segment[^1] == ' ')
            {
                textElement.Space = SpaceProcessingModeValues.Preserve;
            }

            segmentRun.Append(textElement);
            container.Append(segmentRun);
        }
    }

    private static InlineFormatting MergeInlineFormattingForDocxExport(
        InlineFormatting inheritedInlineFormatting,
        InlineFormatting currentInlineFormatting)
    {
        // Nullable members take the current value when set and otherwise the inherited one; the
        // two flags are OR-ed, so superscript or subscript set on any ancestor cannot be turned
        // off by a child. Members not listed here keep their defaults.
        return new InlineFormatting
        {
            TextDecorations = currentInlineFormatting.TextDecorations ?? inheritedInlineFormatting.TextDecorations,
            BaselineAlignment = currentInlineFormatting.BaselineAlignment ?? inheritedInlineFormatting.BaselineAlignment,
            IsSuperscript = currentInlineFormatting.IsSuperscript || inheritedInlineFormatting.IsSuperscript,
            IsSubscript = currentInlineFormatting.IsSubscript || inheritedInlineFormatting.IsSubscript
        };
    }

    private static TextElementFormatting MergeTextElementFormattingForDocxExport(
        TextElementFormatting inheritedTextElementFormatting,
        TextElementFormatting currentTextElementFormatting)
    {
        // "with" starts from the current formatting, so members not listed are taken from the
        // current node only; the listed ones fall back to the inherited value when the current one
        // is null.
        return currentTextElementFormatting with
        {
            FontWeight = currentTextElementFormatting.FontWeight ?? inheritedTextElementFormatting.FontWeight,
            FontStyle = currentTextElementFormatting.FontStyle ?? inheritedTextElementFormatting.FontStyle,
            FontStretch = currentTextElementFormatting.FontStretch ?? inheritedTextElementFormatting.FontStretch,
            FontSize = currentTextElementFormatting.FontSize ?? inheritedTextElementFormatting.FontSize,
            FontFamily = currentTextElementFormatting.FontFamily ?? inheritedTextElementFormatting.FontFamily,
            ForegroundArgb = currentTextElementFormatting.ForegroundArgb ?? inheritedTextElementFormatting.ForegroundArgb,
            BackgroundArgb = currentTextElementFormatting.BackgroundArgb ?? inheritedTextElementFormatting.BackgroundArgb,
            LetterSpacing = currentTextElementFormatting.LetterSpacing ?? inheritedTextElementFormatting.LetterSpacing
        };
    }

    /// <summary>
    /// Streams the paragraph, list and table nodes of the document, descending into other containers.
    /// </summary>
    private static IEnumerable<SnapshotNode> EnumerateDocumentBlocks(SnapshotNode root)
    {
        // Paragraph, list and table nodes are yielded whole without looking inside; any other node
        // emits nothing itself and is searched recursively, lazily, in document order.
        foreach (var block in root.Children)
        {
            if (IsDocumentBlockNode(block.Kind))
            {
                yield return block;
                continue;
            }

            foreach (var nestedBlock in EnumerateDocumentBlocks(block))
            {
                yield return nestedBlock;
            }
        }
    }

    private static bool IsDocumentBlockNode(TextDocumentNodeKind kind)
    {
        // Only these three kinds are written directly by SerializeBlockNode; anything else is
        // treated as a container.
        return kind == TextDocumentNodeKind.Paragraph
               || kind == TextDocumentNodeKind.List
               || kind == TextDocumentNodeKind.Table;
    }

    private static IEnumerable<SnapshotNode> EnumerateParagraphs(SnapshotNode block)
    {
        // A paragraph is yielded without visiting its children, so paragraphs nested inside one
        // are never reached here.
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

    private void SerializeHyperlinkNode(
        DocumentSnapshot snapshot,
        HyperlinkSnapshotNode hyperlink,
        OpenXmlCompositeElement container)
    {
        // An empty or null URI writes the hyperlink's content as ordinary inline content, without
        // the w:hyperlink wrapper.
        var uri = hyperlink.HyperlinkUri;
        if (string.IsNullOrEmpty(uri))
        {
            SerializeInlineNodes(snapshot, hyperlink, container);
            return;
        }

        // Add relationship to external URI
        var relationship = _mainPart.AddHyperlinkRelationship(new Uri(uri, UriKind.RelativeOrAbsolute), true);
        var docxHyperlink = new DocumentFormat.OpenXml.Wordprocessing.Hyperlink { Id = relationship.Id! };

        // Only the inline and text formatting of the hyperlink's descendants applies here; the
        // formatting inherited from an enclosing span is not passed in.
        SerializeInlineNodes(snapshot, hyperlink, docxHyperlink);
        container.Append(docxHyperlink);
    }

    // ==================== Image ====================

    private void SerializeImageNode(ImageSnapshotNode node, OpenXmlCompositeElement container)
    {
        // A zero-length image node and one for which ImageReader produces no payload write
        // nothing.
        if (node.Length == 0)
            return;

        if (!ImageReader.TryCreateImagePayload(
                node,
                SupportedImageKinds,
                ImageKind.Png,
                _options,
                out var payloadData,
                out var payloadKind))
            return;

        // The part is added or reused before the extent check below, so a drawing with a
        // non-positive extent is skipped even though its image part already exists.
        var partType = GetImagePartType(payloadKind);
        var imagePartId = GetOrCreateImagePart(payloadData, partType);

        // The size comes back in EMUs from the payload bytes and the node's width and height; a
        // zero or negative dimension means no drawing is written.
        var (cxEmu, cyEmu) = ComputeImageExtent(payloadData.Span, node.Width, node.Height);
        if (cxEmu <= 0 || cyEmu <= 0)
            return;

        // The counter moves only for drawings that are actually written, so docPr ids stay
        // consecutive: Image1, Image2 and so on.
        var uniqueId = _nextDocPropertiesId++;
        var name = $"Image{uniqueId}";
        // An empty alt text becomes null so the descr attribute is left out rather than written
        // empty.
        var description = !string.IsNullOrEmpty(node.AltText) ? node.AltText : null;

        // Builds an inline wp:drawing: the same EMU size appears in wp:extent and in the picture's
        // a:xfrm, the effect extent is zero, the aspect ratio is locked, and the blip embeds the
        // image part through its relationship id.
        var drawing = new Drawing(
            new DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline(
                new DocumentFormat.OpenXml.Drawing.Wordprocessing.Extent { Cx = cxEmu, Cy = cyEmu },
                new DocumentFormat.OpenXml.Drawing.Wordprocessing.EffectExtent
                {
                    LeftEdge = 0L,
                    TopEdge = 0L,
                    RightEdge = 0L,
                    BottomEdge = 0L
                },
                new DocumentFormat.OpenXml.Drawing.Wordprocessing.DocProperties
                {
                    Id = uniqueId,
                    Name = name,
                    Description = description
                },
                new DocumentFormat.OpenXml.Drawing.Wordprocessing.NonVisualGraphicFrameDrawingProperties(
                    new DocumentFormat.OpenXml.Drawing.GraphicFrameLocks { NoChangeAspect = true }),
                new Graphic(
                    new DocumentFormat.OpenXml.Drawing.GraphicData(
                        new DocumentFormat.OpenXml.Drawing.Pictures.Picture(
                            new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualPictureProperties(
                                new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualDrawingProperties
                                {
                                    Id = 0U,
                                    Name = name,
                                    Description = description
                                },
                                new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualPictureDrawingProperties()
                            ),
                            new DocumentFormat.OpenXml.Drawing.Pictures.BlipFill(
                                new DocumentFormat.OpenXml.Drawing.Blip { Embed = imagePartId },
                                new DocumentFormat.OpenXml.Drawing.Stretch(new DocumentFormat.OpenXml.Drawing.FillRectangle())
                            ),
                            new DocumentFormat.OpenXml.Drawing.Pictures.ShapeProperties(
                                new DocumentFormat.OpenXml.Drawing.Transform2D(
                                    new DocumentFormat.OpenXml.Drawing.Offset { X = 0L, Y = 0L },
                                    new DocumentFormat.OpenXml.Drawing.Extents { Cx = cxEmu, Cy = cyEmu }
                                ),
                                new DocumentFormat.OpenXml.Drawing.PresetGeometry(new DocumentFormat.OpenXml.Drawing.AdjustValueList())
                                {
                                    Preset = DocumentFormat.OpenXml.Drawing.ShapeTypeValues.Rectangle
                                }
                            )
                        )
                    )
                    {
                        // Without this URI the graphicData would not be read as a picture.
                        Uri = PictureGraphicDataUri
                    }
                )
            )
            {
                // Zero distances keep text flush against the inline image on every side.
                DistanceFromTop = 0U,
                DistanceFromBottom = 0U,
                DistanceFromLeft = 0U,
                DistanceFromRight = 0U
            }
        );

        // The drawing needs a run around it to sit in a paragraph or hyperlink.
        container.Append(new DocumentFormat.OpenXml.Wordprocessing.Run(drawing));
    }

    /// <summary>
    /// Gets or creates an image part, reusing a relationship for identical byte content
    /// across many inline occurrences of the same image.
    /// </summary>
    private string GetOrCreateImagePart(ReadOnlyMemory<byte> data, PartTypeInfo partType)
    {
        // The cache is keyed by content type plus hash, so identical bytes saved as two different
        // image kinds get two separate parts.
        _imageRelationshipIdByContentHash ??= new Dictionary<string, string>();
        var hashKey = ComputeImageContentHashKey(data.Span, partType.ContentType);
        if (_imageRelationshipIdByContentHash.TryGetValue(hashKey, out var existingId))
        {
            return existingId;
        }

        var imagePart = _mainPart.AddImagePart(partType);
        // data.ToArray copies the payload because MemoryStream needs an array; the stream is
        // read-only and only used to feed the part.
        using (var stream = new MemoryStream(data.ToArray(), writable: false))
        {
            imagePart.FeedData(stream);
        }

        // The relationship id, not the part, is what the blip's embed attribute refers to, so it
        // is what gets cached and returned.
        var relationshipId = _mainPart.GetIdOfPart(imagePart);
        _imageRelationshipIdByContentHash[hashKey] = relationshipId;
        return relationshipId;
    }

    private static string ComputeImageContentHashKey(ReadOnlySpan<byte> data, string contentType)
    {
        // SHA-256 gives 32 bytes, which fit on the stack; the key reads as the content type, a
        // colon and 64 upper-case hex digits.
        Span<byte> hash = stackalloc byte[32];
        SHA256.HashData(data, hash);
        return string.Concat(contentType, ":", Convert.ToHexString(hash));
    }

    private static PartTypeInfo GetImagePartType(ImageKind imageFormat)
    {
        // Png and any kind not listed fall back to the PNG part type.
        return imageFormat switch
        {
            ImageKind.Jpeg => ImagePartType.Jpeg,
            ImageKind.Gif => ImagePartType.Gif,
            ImageKind.Bmp => ImagePartType.Bmp,
            ImageKind.Tiff => ImagePartType.Tiff,
            _ => ImagePartType.Png
        };
    }

    // ==================== Lists ====================

    private void SerializeListBlock(DocumentSnapshot snapshot, SnapshotNode node)
    {
        // A top-level list writes its paragraphs straight into the body; lists inside table cells
        // use the overload below with the cell as target.
        SerializeListBlock(snapshot, node, _body);
    }

    private void SerializeListBlock(
        DocumentSnapshot snapshot,
        SnapshotNode node,
        OpenXmlCompositeElement targetContainer)
    {
        // A node whose kind says List but which is not a ListSnapshotNode is silently skipped.
        if (node is not ListSnapshotNode listSnapshotNode)
            return;

        var listFormatting = listSnapshotNode.ListFormatting;

        // Determine list properties
        var markerStyle = listFormatting.MarkerStyle ?? TextMarkerStyle.Disc;
        var startIndex = listFormatting.StartIndex ?? 1;

        // Create or get numbering for this list
        var listMetadata = node.FormatMetadata as ListMetadata;
        // A fresh numbering is made for every list block, so each list restarts its count rather
        // than continuing an earlier one.
        var numId = GetOrCreateNumbering(markerStyle, startIndex, listMetadata);

        // Store numId in node metadata for nested items
        if (listMetadata == null)
            node.FormatMetadata = new ListMetadata { NumberingDefinitionId = numId };
        else
            node.FormatMetadata = new ListMetadata
            {
                StyleId = listMetadata.StyleId,
                NumberingDefinitionId = numId,
                LevelDefinitions = listMetadata.LevelDefinitions,
                NumberingPropertyVariantId = listMetadata.NumberingPropertyVariantId
            };

        if (listSnapshotNode.BlockFormatting.Padding != null)
        {
            // Only the first paragraph written after this point gets the padding attribute, since
            // SerializeListParagraph clears it on use.
            _pendingListTabStopFormatting = listSnapshotNode.BlockFormatting;
        }

        // Items begin at ilvl 0; nested lists raise the level but reuse this numId.
        SerializeListItems(snapshot, node, numId, 0, targetContainer);
    }

    private void SerializeListItems(
        DocumentSnapshot snapshot,
        SnapshotNode listNode,
        int numId,
        int level,
        OpenXmlCompositeElement targetContainer)
    {
        // Only ListItem and nested List children are written; other children are ignored.
        foreach (var child in listNode.Children)
        {
            if (child.Kind == TextDocumentNodeKind.ListItem)
            {
                SerializeListItem(snapshot, child, numId, level, targetContainer);
            }
            else if (child.Kind == TextDocumentNodeKind.List)
            {
                // Nested list — increment level
                if (child is ListSnapshotNode)
                {
                    // A nested list's own marker style and start index are not used; its
                    // paragraphs take the parent's numbering definition at the next level.
                    SerializeListItems(snapshot, child, numId, level + 1, targetContainer);
                }
            }
        }
    }

    private void SerializeListItem(
        DocumentSnapshot snapshot,
        SnapshotNode itemNode,
        int numId,
        int level,
        OpenXmlCompositeElement targetContainer)
    {
        // A non-block item passes default formatting, so its paragraphs keep only their own
        // values.
        BlockFormatting blockFormatting = default;
        var textElementFormatting = default(TextElementFormatting);

        if (itemNode is BlockSnapshotNode blockNode)
        {
            blockFormatting = blockNode.BlockFormatting;
            textElementFormatting = itemNode.TextElementFormatting;
        }

        // Each paragraph in an item gets numbering properties and so its own marker; children
        // other than paragraphs and lists, such as tables, are not written.
        foreach (var child in itemNode.Children)
        {
            if (child.Kind == TextDocumentNodeKind.Paragraph)
            {
                SerializeListParagraph(
                    snapshot, child, numId, level, blockFormatting, textElementFormatting, targetContainer);
            }
            else if (child.Kind == TextDocumentNodeKind.List)
            {
                // Nested list within a list item — increment level
                if (child is ListSnapshotNode)
                {
                    // Example: list > item > list > item puts the inner item's paragraph at ilvl 1
                    // under the outer list's numId.
                    SerializeListItems(snapshot, child, numId, level + 1, targetContainer);
                }
            }
        }
    }

    private void SerializeListParagraph(
        DocumentSnapshot snapshot,
        SnapshotNode node,
        int numId,
        int level,
        BlockFormatting blockFormatting,
        TextElementFormatting textElementFormatting,
        OpenXmlCompositeElement targetContainer)
    {
        var paragraph = new Paragraph();

        // Paragraph properties with numbering
        var paragraphProperties = new ParagraphProperties();

        // For a non-block paragraph only its own text formatting is passed on, and pPr holds
        // nothing but the numbering reference.
        var listTextElementFormatting = node.TextElementFormatting;

        if (node is BlockSnapshotNode blockNode)
        {
            // Apply block formatting (alignment, spacing, etc.)
            var paragraphMetadata = node.FormatMetadata as DocxParagraphOptions;
            // The item's block formatting is the inherited side; MergeBlockFormattingForDocxExport
            // decides per property which side wins.
            var listParagraphFormatting = MergeBlockFormattingForDocxExport(blockFormatting, blockNode.BlockFormatting);
            listTextElementFormatting = MergeTextElementFormattingForDocxExport(
                textElementFormatting,
                node.TextElementFormatting);
            paragraphProperties = DocxFormattingHelpers.ToParagraphProperties(
                listParagraphFormatting,
                listTextElementFormatting,
                paragraphMetadata,
                _options
            );
        }

        // Set after ToParagraphProperties so it cannot be lost; because numPr is always present,
        // this pPr is always appended.
        paragraphProperties.NumberingProperties = new NumberingProperties
        {
            NumberingLevelReference = new NumberingLevelReference { Val = level },
            NumberingId = new NumberingId { Val = numId }
        };

        // Consumed once: the list padding lands on this paragraph only and is then cleared so
        // later paragraphs do not repeat it.
        if (_pendingListTabStopFormatting is { } pendingListTabStopFormatting)
        {
            DocxFormattingHelpers.AddListPaddingAttribute(
                paragraphProperties, pendingListTabStopFormatting, _options);
            _pendingListTabStopFormatting = null;
        }

        paragraph.Append(paragraphProperties);
        SerializeInlineNodes(
            snapshot,
            node,
            paragraph,
            inheritedTextElementFormatting: listTextElementFormatting);

        targetContainer.Append(paragraph);
    }

    /// <summary>
    /// Indent, margin and flow direction prefer the inherited (item) value and fall back to the
    /// paragraph's; every other listed member prefers the paragraph's value. Members not listed
    /// keep their defaults.
    /// </summary>
    private static BlockFormatting MergeBlockFormattingForDocxExport(
        BlockFormatting inheritedBlockFormatting,
        BlockFormatting currentBlockFormatting)
    {
        return new BlockFormatting
        {
            TextIndent = inheritedBlockFormatting.TextIndent ?? currentBlockFormatting.TextIndent,
            Margin = inheritedBlockFormatting.Margin ?? currentBlockFormatting.Margin,
            FlowDirection = inheritedBlockFormatting.FlowDirection ?? currentBlockFormatting.FlowDirection,
            TextAlignment = currentBlockFormatting.TextAlignment ?? inheritedBlockFormatting.TextAlignment,
            LineHeight = currentBlockFormatting.LineHeight ?? inheritedBlockFormatting.LineHeight,
            Padding = currentBlockFormatting.Padding ?? inheritedBlockFormatting.Padding,
            BorderThickness = currentBlockFormatting.BorderThickness ?? inheritedBlockFormatting.BorderThickness,
            BorderBrushArgb = currentBlockFormatting.BorderBrushArgb ?? inheritedBlockFormatting.BorderBrushArgb,
            TabStopPositions = currentBlockFormatting.TabStopPositions ?? inheritedBlockFormatting.TabStopPositions
        };
    }

    private int GetOrCreateNumbering(
        TextMarkerStyle markerStyle,
        int startIndex,
        ListMetadata? listMetadata)
    {
        // Ensure numbering part exists
        EnsureNumberingPart();

        // Despite the name this always allocates a new abstract definition and instance; ids are
        // never reused.
        var abstractNumId = _nextAbstractNumId++;
        var numId = _nextNumId++;

        // Build abstract numbering definition
        var abstractNum = new AbstractNum { AbstractNumberId = abstractNumId };

        var levelDefinitions = listMetadata?.LevelDefinitions;
        // Stored level definitions are copied into a new list before sorting, so the metadata
        // array keeps its order; they are emitted in ascending Level order.
        if (levelDefinitions != null && levelDefinitions.Length > 0)
        {
            var sortedLevels = new List<DocxNumberingLevelDefinition>(levelDefinitions.Length);
            for (var i = 0; i < levelDefinitions.Length; i++)
            {
                sortedLevels.Add(levelDefinitions[i]);
            }

            sortedLevels.Sort(static (left, right) => left.Level.CompareTo(right.Level));

            for (var i = 0; i < sortedLevels.Count; i++)
            {
                var level = sortedLevels[i];
                abstractNum.Append(CreateNumberingLevel(level));
            }
        }
        else
        {
            // Without stored definitions only level 0 is defined, so paragraphs of nested lists
            // refer to levels that have no definition.
            abstractNum.Append(CreateFallbackNumberingLevel(markerStyle, startIndex));
        }

        // Build numbering instance
        var numInstance = new NumberingInstance { NumberID = numId };
        numInstance.AbstractNumId = new AbstractNumId { Val = abstractNumId };

        // The part is ensured at the top, so the part is non-null here; the null checks guard only
        // its Numbering root.
        var numbering = _numberingPart!.Numbering;

        if (numbering != null)
        {
            // The numbering schema requires every abstractNum before the first num, so each new
            // definition goes in ahead of the existing instances while the instance is appended at
            // the end.
            numbering.InsertBefore(abstractNum, numbering.Elements<NumberingInstance>().FirstOrDefault());
        }

        numbering?.Append(numInstance);
        // Saving after each list keeps the part's XML in step with the in-memory tree.
        numbering?.Save();
        return numId;
    }

    /// <summary>
    /// Builds the single level-0 definition used when a list has no stored level definitions.
    /// </summary>
    private static Level CreateFallbackNumberingLevel(TextMarkerStyle markerStyle, int startIndex)
    {
        var level = new Level { LevelIndex = 0 };
        if (DocxFormattingHelpers.IsBulletStyle(markerStyle))
        {
            // Bullet styles get the bullet character and its font pair from the helpers, with no
            // start value.
            level.NumberingFormat = new NumberingFormat { Val = NumberFormatValues.Bullet };
            level.LevelText = new LevelText { Val = DocxFormattingHelpers.GetBulletCharacter(markerStyle) };
            var (asciiFont, highAnsiFont) = DocxFormattingHelpers.GetBulletFont(markerStyle);
            level.NumberingSymbolRunProperties = new NumberingSymbolRunProperties
            {
                RunFonts = new RunFonts
                {
                    Ascii = asciiFont,
                    HighAnsi = highAnsiFont,
                    Hint = FontTypeHintValues.Default
                }
            };
        }
        else
        {
            level.NumberingFormat = new NumberingFormat { Val = DocxFormattingHelpers.ToNumberFormat(markerStyle) };
            // "%1." shows the level-0 counter followed by a period, e.g. "1.", "2." for decimal
            // numbering, starting at startIndex.
            level.LevelText = new LevelText { Val = "%1." };
            level.StartNumberingValue = new StartNumberingValue { Val = startIndex };
        }

        return level;
    }

    private static Level CreateNumberingLevel(DocxNumberingLevelDefinition definition)
    {
        // LevelIndex comes straight from the definition, so sorting in GetOrCreateNumbering is
        // what puts levels in order.
        var level = new Level { LevelIndex = definition.Level };
        if (DocxFormattingHelpers.IsBulletStyle(definition.MarkerStyle))
        {
            level.NumberingFormat = new NumberingFormat { Val = NumberFormatValues.Bullet };
            level.LevelText = new LevelText { Val = DocxFormattingHelpers.GetBulletCharacter(definition.MarkerStyle) };
            var (asciiFont, highAnsiFont) = DocxFormattingHelpers.GetBulletFont(definition.MarkerStyle);
            level.NumberingSymbolRunProperties = new NumberingSymbolRunProperties
            {
                RunFonts = new RunFonts
                {
                    Ascii = asciiFont,
                    HighAnsi = highAnsiFont,
                    Hint = FontTypeHintValues.Default
                }
            };
        }
        else
        {
            level.NumberingFormat = new NumberingFormat { Val = DocxFormattingHelpers.ToNumberFormat(definition.MarkerStyle) };
            // The text shows only this level's own counter: Level 2 gives "%3.", so a third-level
            // item reads like "1." rather than "1.1.1.".
            level.LevelText = new LevelText { Val = $"%{definition.Level + 1}." };
            level.StartNumberingValue = new StartNumberingValue
            {
                Val = definition.StartIndex > 0 ? definition.StartIndex : 1
            };
        }

        // Indentation is written only when at least one side is known, and only the known sides
        // are set.
        var hasIndentation = definition.LeftIndentTwips.HasValue
                             || definition.RightIndentTwips.HasValue
                             || definition.FirstLineIndentTwips.HasValue
                             || definition.HangingIndentTwips.HasValue;

        var previousParagraphProperties = new PreviousParagraphProperties();
        if (hasIndentation)
        {
            var indentation = new Indentation();
            if (definition.LeftIndentTwips is { } leftIndentTwips)
            {
                indentation.Left = leftIndentTwips.ToString();
            }

            if (definition.RightIndentTwips is { } rightIndentTwips)
            {
                indentation.Right = rightIndentTwips.ToString();
            }

            if (definition.FirstLineIndentTwips is { } firstLineIndentTwips)
            {
                indentation.FirstLine = firstLineIndentTwips.ToString();
            }

            if (definition.HangingIndentTwips is { } hangingIndentTwips)
            {
                indentation.Hanging = hangingIndentTwips.ToString();
            }

            previousParagraphProperties.Indentation = indentation;
        }

        if (ParseJustification(definition.Justification) is { } justification)
        {
            previousParagraphProperties.Justification = new Justification { Val = justification };
        }

        // pPr on the level is attached only when it gained indentation or justification.
        if (previousParagraphProperties.HasChildren)
        {
            level.PreviousParagraphProperties = previousParagraphProperties;
        }

        return level;
    }

    private static JustificationValues? ParseJustification(string? justification)
    {
        if (string.IsNullOrWhiteSpace(justification))
        {
            return null;
        }

        // Matching ignores case and surrounding whitespace, so " Center " maps to center; unknown
        // words return null and no jc is written.
        return justification.Trim().ToLowerInvariant() switch
        {
            "center" => JustificationValues.Center,
            "right" => JustificationValues.Right,
            "end" => JustificationValues.End,
            "both" => JustificationValues.Both,
            "distribute" => JustificationValues.Distribute,
            "left" => JustificationValues.Left,
            "start" => JustificationValues.Start,
            _ => null
        };
    }

    private void EnsureNumberingPart()
    {
        // Called before every numbering change; only the first call creates the part and its empty
        // Numbering root.
        if (_numberingPart != null)
            return;

        _numberingPart = _mainPart.AddNewPart<DocumentFormat.OpenXml.Packaging.NumberingDefinitionsPart>();
        _numberingPart.Numbering = new DocumentFormat.OpenXml.Wordprocessing.Numbering();
    }

    // ==================== Tables ====================

    private void SerializeTableBlock(DocumentSnapshot snapshot, SnapshotNode node)
    {
        // A Table-kind node that is not a TableSnapshotNode writes nothing.
        if (node is not TableSnapshotNode tableNode)
            return;

        var table = new DocumentFormat.OpenXml.Wordprocessing.Table();

        // Add table properties
        var tableProperties = new TableProperties();

        var tableFormatting = tableNode.TableFormatting;
        var tableMetadata = node.FormatMetadata as TableFormatMetadata;
        if (tableMetadata?.StyleId is { } tableStyleId)
        {
            tableProperties.TableStyle = new TableStyle { Val = tableStyleId };
        }

        // Apply indentation (left margin on table)
        if (tableNode.BlockFormatting.Margin is { } tableMargin && tableMargin.Left > 0)
        {
            tableProperties.TableIndentation = new TableIndentation
            {
                Width = DocxFormattingHelpers.PixelsToTwips(tableMargin.Left),
                Type = TableWidthUnitValues.Dxa
            };
        }

        // Export margins as custom metadata so they round-trip through WordprocessingML serialization.
        if (_options.EmitAcademicDocumentMetadata)
        {
            // Zero-twip sides are dropped by AppendTableMarginMetadata, so only non-zero margins
            // get an attribute.
            if (tableNode.BlockFormatting.Margin is { } roundTripMargin)
            {
                AppendTableMarginMetadata(tableProperties, TableMarginTopAttributeName, roundTripMargin.Top);
                AppendTableMarginMetadata(tableProperties, TableMarginLeftAttributeName, roundTripMargin.Left);
                AppendTableMarginMetadata(tableProperties, TableMarginRightAttributeName, roundTripMargin.Right);
                AppendTableMarginMetadata(tableProperties, TableMarginBottomAttributeName, roundTripMargin.Bottom);
            }
        }

        if (_options.EmitAcademicDocumentMetadata && tableFormatting.Columns is { Length: > 0 })
        {
            AppendTableColumnDefinitionsMetadata(tableProperties, tableFormatting.Columns);
        }

        // ----- Column widths -----
        // Prefer the stored grid widths; otherwise resolve them from the column definitions.
        int[]? columnWidthsTwips = null;

        // Widths exist only when column definitions exist; stored grid widths are used as they
        // stand even if their count differs from the column count.
        if (tableFormatting.Columns is { Length: > 0 } columns)
        {
            var columnDefinitions = tableMetadata?.GridColumnWidthsTwips;
            if (columnDefinitions is { Length: > 0 })
            {
                columnWidthsTwips = columnDefinitions;
            }
            else
            {
                // The budget is in DIP despite the method's name; the out flag for fixed layout is
                // discarded.
                columnWidthsTwips = ResolveTableColumnWidthsTwips(
                    columns,
                    ResolveTableWidthBudgetTwips(snapshot, node, tableMetadata),
                    out _);
            }
        }

        // Add preferred table width from metadata (restores round-trip fidelity)
        if (tableMetadata is { PreferredTableWidthTwips: { } preferredTableWidthTwips })
        {
            tableProperties.TableWidth = new DocumentFormat.OpenXml.Wordprocessing.TableWidth
            {
                Width = preferredTableWidthTwips.ToString(),
                Type = ParseTableWidthUnitValue(tableMetadata.PreferredTableWidthUnitType)
            };
        }
        else
        {
            // Default to an automatic width; use the grid total when column widths are known.
            tableProperties.TableWidth = new DocumentFormat.OpenXml.Wordprocessing.TableWidth
            {
                Width = "0",
                Type = TableWidthUnitValues.Auto
            };
            if (columnWidthsTwips is { Length: > 0 })
            {
                // Each column counts at least 1 twip, so widths [1440, 0, 2880] give a table width
                // of 4321.
                var totalTwips = 0;
                for (var i = 0; i < columnWidthsTwips.Length; i++)
                {
                    totalTwips += Math.Max(1, columnWidthsTwips[i]);
                }

                tableProperties.TableWidth = new DocumentFormat.OpenXml.Wordprocessing.TableWidth
                {
                    Width = totalTwips.ToString(),
                    Type = TableWidthUnitValues.Dxa
                };
            }
        }

        // Add table layout from metadata (restores fixed vs autofit)
        if (tableMetadata?.TableLayoutType is { } tableLayoutType)
        {
            tableProperties.TableLayout = new DocumentFormat.OpenXml.Wordprocessing.TableLayout
            {
                Type = tableLayoutType == "fixed"
                    ? TableLayoutValues.Fixed
                    : TableLayoutValues.Autofit
            };
        }
        else if (columnWidthsTwips is { Length: > 0 })
        {
            tableProperties.TableLayout = new DocumentFormat.OpenXml.Wordprocessing.TableLayout
            {
                Type = TableLayoutValues.Fixed
            };
        }

        // Add table borders from BlockFormatting, falling back to single-line borders
        var tableBorders = BuildTableBorders(tableNode.BlockFormatting, tableFormatting);
        // Without any border settings every edge and inside line gets a single 4-eighths-point
        // line in automatic colour, so tables stay visibly ruled.
        tableProperties.TableBorders = tableBorders ?? new TableBorders(
            new TopBorder
            {
                Val = BorderValues.Single,
                Size = 4U,
                Space = 0U,
                Color = "auto"
            },
            new LeftBorder
            {
                Val = BorderValues.Single,
                Size = 4U,
                Space = 0U,
                Color = "auto"
            },
            new BottomBorder
            {
                Val = BorderValues.Single,
                Size = 4U,
                Space = 0U,
                Color = "auto"
            },
            new RightBorder
            {
                Val = BorderValues.Single,
                Size = 4U,
                Space = 0U,
                Color = "auto"
            },
            new InsideHorizontalBorder
            {
                Val = BorderValues.Single,
                Size = 4U,
                Space = 0U,
                Color = "auto"
            },
            new InsideVerticalBorder
            {
                Val = BorderValues.Single,
                Size = 4U,
                Space = 0U,
                Color = "auto"
            });

        // Add cell spacing
        if (tableMetadata?.PreferredCellSpacingTwips is { } cellSpacingTwips)
        {
            tableProperties.TableCellSpacing = new DocumentFormat.OpenXml.Wordprocessing.TableCellSpacing
            {
                Width = cellSpacingTwips.ToString(),
                Type = TableWidthUnitValues.Dxa
            };
        }

        // tblPr is appended before the grid and the rows because the table schema requires that
        // order.
        table.Append(tableProperties);

        // Add table grid
        if (tableFormatting.Columns is { Length: > 0 })
        {
            var tableGrid = new DocumentFormat.OpenXml.Wordprocessing.TableGrid();
            // Whenever columns are defined the widths array has been set above, so each column
            // gets a gridCol.
            if (columnWidthsTwips != null)
            {
                for (var i = 0; i < columnWidthsTwips.Length; i++)
                {
                    tableGrid.Append(new GridColumn { Width = columnWidthsTwips[i].ToString() });
                }
            }

            table.Append(tableGrid);
        }

        // Serialize table rows
        var columnCount = tableFormatting.Columns?.Length ?? 0;
        // Merge maps need a column count; tables without column definitions are written cell by
        // cell with no spans.
        var mergePlanRows = columnCount > 0
            ? TableMergeCells.BuildCellMaps(node, columnCount)
            : null;

        SerializeTableRows(snapshot, node, table, columnWidthsTwips, mergePlanRows);

        _body.Append(table);
    }

    private void SerializeTableRows(
        DocumentSnapshot snapshot,
        SnapshotNode tableNode,
        DocumentFormat.OpenXml.Wordprocessing.Table table,
        int[]? columnWidthsTwips,
        List<List<TableCellSlot>>? mergePlanRows)
    {
        // Rows are gathered through any row groups first so that their indexes line up with the
        // rows of the merge plan.
        var rowNodes = new List<SnapshotNode>();
        CollectTableRows(tableNode, rowNodes);

        for (var rowIndex = 0; rowIndex < rowNodes.Count; rowIndex++)
        {
            // Rows past the end of the merge plan are written without it.
            var mergeEntries = mergePlanRows != null && rowIndex < mergePlanRows.Count
                ? mergePlanRows[rowIndex]
                : null;

            SerializeTableRow(snapshot, rowNodes[rowIndex], table, columnWidthsTwips, mergeEntries);
        }
    }

    private static void CollectTableRows(SnapshotNode node, List<SnapshotNode> rowNodes)
    {
        // Only rows and row groups are collected; other children of a table or group are ignored,
        // and nested groups are walked recursively.
        foreach (var child in node.Children)
        {
            if (child.Kind == TextDocumentNodeKind.TableRow)
            {
                rowNodes.Add(child);
            }
            else if (child.Kind == TextDocumentNodeKind.TableRowGroup)
            {
                CollectTableRows(child, rowNodes);
            }
        }
    }

    private void SerializeTableRow(
        DocumentSnapshot snapshot,
        SnapshotNode rowNode,
        DocumentFormat.OpenXml.Wordprocessing.Table table,
        int[]? columnWidthsTwips,
        List<TableCellSlot>? mergeEntries)
    {
        var tableRow = new DocumentFormat.OpenXml.Wordprocessing.TableRow();

        // The row background does double duty: a custom attribute on the row and a fallback
        // shading for cells that set none of their own.
        var rowBackgroundArgb = rowNode.TextElementFormatting.BackgroundArgb;
        if (rowBackgroundArgb is { } rowShadingArgb)
        {
            ApplyTableRowBackgroundMetadata(tableRow, rowShadingArgb);
        }

        // Only a positive minimum height is written, as an at-least trHeight, so rows can still
        // grow with content.
        if (rowNode is BlockSnapshotNode blockRowNode &&
            blockRowNode.BlockFormatting.MinHeight is { } minimumRowHeightDip &&
            minimumRowHeightDip > 0)
        {
            // trPr is added before any cells because it must be the first child of a row.
            tableRow.AppendChild(new TableRowProperties(
                new TableRowHeight
                {
                    Val = (uint)Math.Max(0, DocxFormattingHelpers.PixelsToTwips(minimumRowHeightDip)),
                    HeightType = HeightRuleValues.AtLeast
                }));
        }

        if (mergeEntries != null)
        {
            // Plan slots give each cell its start column and spans; continuation slots stand in
            // for cells covered by a vertical merge from a row above.
            foreach (var mergeEntry in mergeEntries)
            {
                if (mergeEntry.IsContinuationCell)
                {
                    AppendVerticalContinuationCell(
                        mergeEntry,
                        tableRow,
                        columnWidthsTwips,
                        rowBackgroundArgb);
                    continue;
                }

                SerializeTableCell(
                    snapshot,
                    mergeEntry.Node,
                    tableRow,
                    mergeEntry.StartColumn,
                    mergeEntry.ColumnSpan,
                    mergeEntry.RowSpan,
                    columnWidthsTwips,
                    rowBackgroundArgb);
            }
        }
        else
        {
            // Without a plan every TableCell child takes the next column with no spans; other
            // children are skipped.
            var nextColumnIndex = 0;
            foreach (var child in rowNode.Children)
            {
                if (child.Kind == TextDocumentNodeKind.TableCell)
                {
                    SerializeTableCell(
                        snapshot,
                        child,
                        tableRow,
                        nextColumnIndex,
                        1,
                        1,
                        columnWidthsTwips,
                        rowBackgroundArgb);

                    nextColumnIndex++;
                }
            }
        }

        table.Append(tableRow);
    }

    private static TableBorders? BuildTableBorders(
        BlockFormatting blockFormatting,
        TableFormatting tableFormatting)
    {
        // Outer borders count only if some side of the thickness is positive; a brush colour alone
        // also triggers them.
        var hasOuterBorders = blockFormatting.BorderThickness is { } borderThickness
                              && (borderThickness.Left > 0
                                  || borderThickness.Top > 0
                                  || borderThickness.Right > 0
                                  || borderThickness.Bottom > 0);

        var hasBorderBrush = blockFormatting.BorderBrushArgb != null;

        var hasInnerBorders = tableFormatting.InsideBorderWidth > 0;

        // Null tells the caller to apply its default single-line borders.
        if (!hasOuterBorders && !hasBorderBrush && !hasInnerBorders)
            return null;

        var borders = new TableBorders();

        if (hasOuterBorders || hasBorderBrush)
        {
            // A brush colour without a usable thickness draws all four outer sides at 1 DIP.
            var thickness = hasOuterBorders ? blockFormatting.BorderThickness!.Value : new Thickness(1.0);
            var colorHex = blockFormatting.BorderBrushArgb != null
                ? DocxFormattingHelpers.ArgbToHexRgb(blockFormatting.BorderBrushArgb.Value)
                : "auto";

            // Sides with zero or negative thickness get no element.
            if (thickness.Top > 0)
                borders.TopBorder = CreateBorder<TopBorder>(thickness.Top, colorHex);
            if (thickness.Left > 0)
                borders.LeftBorder = CreateBorder<LeftBorder>(thickness.Left, colorHex);
            if (thickness.Bottom > 0)
                borders.BottomBorder = CreateBorder<BottomBorder>(thickness.Bottom, colorHex);
            if (thickness.Right > 0)
                borders.RightBorder = CreateBorder<RightBorder>(thickness.Right, colorHex);
        }

        if (hasInnerBorders)
        {
            var colorHex = tableFormatting.InsideBorderArgb != null
                ? DocxFormattingHelpers.ArgbToHexRgb(tableFormatting.InsideBorderArgb.Value)
                : "auto";

            // One inside width and colour serve both the horizontal and the vertical inside lines.
            borders.InsideHorizontalBorder = CreateBorder<InsideHorizontalBorder>(
                tableFormatting.InsideBorderWidth, colorHex);
            borders.InsideVerticalBorder = CreateBorder<InsideVerticalBorder>(
                tableFormatting.InsideBorderWidth, colorHex);
        }

        // Reached when only non-positive thicknesses were found; null again falls back to the
        // defaults.
        if (!borders.HasChildren)
            return null;

        return borders;
    }

    private static T CreateBorder<T>(double widthDip, string colorHex) where T : BorderType, new()
    {
        // w:sz is in eighths of a point: DIP × 72/96 gives points, × 8 gives eighths, so 1 DIP
        // becomes 6 and 2 DIP becomes 12; a minimum of 1 keeps hairlines visible.
        var sizeInEighths = (uint)Math.Max(1, Math.Round(widthDip * 72.0 / 96.0 * 8.0));
        return new T
        {
            Val = BorderValues.Single,
            Size = sizeInEighths,
            Color = colorHex
        };
    }

    /// <summary>
    /// These four builders turn a cell padding side from DIP into a twip cell margin, clamped to
    /// zero or more.
    /// </summary>
    private static TopMargin CreateTopMargin(double widthDip)
    {
        var widthTwips = DipToNonNegativeTwips(widthDip);
        return new TopMargin
        {
            Width = widthTwips.ToString(),
            Type = TableWidthUnitValues.Dxa
        };
    }

    private static LeftMargin CreateLeftMargin(double widthDip)
    {
        var widthTwips = DipToNonNegativeTwips(widthDip);
        return new LeftMargin
        {
            Width = widthTwips.ToString(),
            Type = TableWidthUnitValues.Dxa
        };
    }

    private static BottomMargin CreateBottomMargin(double widthDip)
    {
        var widthTwips = DipToNonNegativeTwips(widthDip);
        return new BottomMargin
        {
            Width = widthTwips.ToString(),
            Type = TableWidthUnitValues.Dxa
        };
    }

    private static RightMargin CreateRightMargin(double widthDip)
    {
        var widthTwips = DipToNonNegativeTwips(widthDip);
        return new RightMargin
        {
            Width = widthTwips.ToString(),
            Type = TableWidthUnitValues.Dxa
        };
    }

    /// <summary>
    /// Negative DIP values become 0 twips.
    /// </summary>
    private static int DipToNonNegativeTwips(double widthDip)
    {
        return Math.Max(0, DocxFormattingHelpers.PixelsToTwips(widthDip));
    }

    private static void AppendTableMarginMetadata(TableProperties tableProperties, string attributeName, double marginDip)
    {
        // Margins that round to zero twips are skipped, while negative margins are written as they
        // are.
        var marginTwips = DocxFormattingHelpers.PixelsToTwips(marginDip);
        if (marginTwips == 0)
        {
            return;
        }

        tableProperties.SetAttribute(new OpenXmlAttribute(
            WordMlCompatibilityPrefix,
            attributeName,
            WordMlExtensionNamespace,
            marginTwips.ToString()));
    }

    private static void ApplyTableRowBackgroundMetadata(DocumentFormat.OpenXml.Wordprocessing.TableRow tableRow, uint argb)
    {
        // Written as an unsigned decimal in invariant culture, e.g. 0xFFFF0000 becomes
        // "4294901760".
        tableRow.SetAttribute(new OpenXmlAttribute(
            WordMlCompatibilityPrefix,
            TableRowBackgroundAttributeName,
            WordMlExtensionNamespace,
            argb.ToString(CultureInfo.InvariantCulture)));
    }

    private static void AppendTableColumnDefinitionsMetadata(
        TableProperties tableProperties,
        IReadOnlyList<TableColumnWidth> columns)
    {
        if (columns.Count == 0)
        {
            return;
        }

        // Output looks like "px:120;star:1;auto:1"; "R" round-trip formatting keeps the double
        // exact, and any unit other than Auto or Star is written as "px".
        var builder = new System.Text.StringBuilder(columns.Count * 12);
        for (var i = 0; i < columns.Count; i++)
        {
            if (i > 0)
            {
                builder.Append(';');
            }

            builder.Append(columns[i].UnitType switch
            {
                GridUnitType.Auto => "auto",
                GridUnitType.Star => "star",
                _ => "px"
            });
            builder.Append(':');
            builder.Append(columns[i].Value.ToString("R", CultureInfo.InvariantCulture));
        }

        tableProperties.SetAttribute(new OpenXmlAttribute(
            WordMlCompatibilityPrefix,
            TableColumnDefinitionsAttributeName,
            WordMlExtensionNamespace,
            builder.ToString()));
    }

    private static TableWidthUnitValues ParseTableWidthUnitValue(string? unitType)
    {
        // Matching is exact and case-sensitive; null or unrecognised units are written as dxa.
        return unitType switch
        {
            "dxa" => TableWidthUnitValues.Dxa,
            "pct" => TableWidthUnitValues.Pct,
            "auto" => TableWidthUnitValues.Auto,
            "nil" => TableWidthUnitValues.Nil,
            _ => TableWidthUnitValues.Dxa
        };
    }

    private void SerializeTableCell(
        DocumentSnapshot snapshot,
        SnapshotNode cellNode,
        DocumentFormat.OpenXml.Wordprocessing.TableRow tableRow,
        int columnIndex,
        int colSpan,
        int rowSpan,
        int[]? columnWidthsTwips,
        uint? rowBackgroundArgb = null)
    {
        var tableCell = new DocumentFormat.OpenXml.Wordprocessing.TableCell();

        // Add cell properties
        var cellProperties = new TableCellProperties();
        var cellMetadata = cellNode.FormatMetadata as CellMetadata;

        // Prefer the stored preferred width over computed widths
        if (cellMetadata?.PreferredWidthTwips is { } metadataWidthValue)
        {
            cellProperties.TableCellWidth = new DocumentFormat.OpenXml.Wordprocessing.TableCellWidth
            {
                Width = metadataWidthValue.ToString(),
                Type = ParseTableWidthUnitValue(cellMetadata.PreferredWidthUnitType)
            };
        }
        else if (columnWidthsTwips != null && columnIndex >= 0 && columnIndex < columnWidthsTwips.Length)
        {
            var cellWidthTwips = ComputeVerticalContinuationWidth(columnWidthsTwips, columnIndex, colSpan);
            cellProperties.TableCellWidth = new DocumentFormat.OpenXml.Wordprocessing.TableCellWidth
            {
                Width = cellWidthTwips.ToString(),
                Type = TableWidthUnitValues.Dxa
            };
        }

        // Add column span
        if (colSpan > 1)
        {
            cellProperties.GridSpan = new GridSpan { Val = colSpan };
        }

        // Add row span via vertical merge (restart)
        if (rowSpan > 1)
        {
            // Only the first row of a vertical merge gets restart; the rows below get continuation
            // cells from AppendVerticalContinuationCell.
            cellProperties.VerticalMerge = new VerticalMerge { Val = MergedCellValues.Restart };
        }

        if (cellMetadata?.VerticalAlignment is { } cellVerticalAlignment)
        {
            cellProperties.TableCellVerticalAlignment = new TableCellVerticalAlignment
            {
                Val = cellVerticalAlignment switch
                {
                    "center" => TableVerticalAlignmentValues.Center,
                    "bottom" => TableVerticalAlignmentValues.Bottom,
                    _ => TableVerticalAlignmentValues.Top
                }
            };
        }

        // Apply cell formatting from block snapshot
        if (cellNode is BlockSnapshotNode blockNode)
        {
            // Runs after the metadata alignment so that metadata takes priority;
            // ApplyTableCellFormatting only fills alignment when none is set.
            ApplyTableCellFormatting(cellProperties, blockNode.BlockFormatting, cellNode.TextElementFormatting);
        }

        // The cell's own background wins; row shading is only a fallback.
        if (cellProperties.Shading == null && rowBackgroundArgb is { } resolvedRowBackgroundArgb)
        {
            cellProperties.Shading = new Shading
            {
                Val = ShadingPatternValues.Clear,
                Fill = DocxFormattingHelpers.ArgbToHexRgb(resolvedRowBackgroundArgb)
            };
        }

        if (cellProperties.HasChildren)
        {
            tableCell.Append(cellProperties);
        }

        // Serialize cell content (paragraphs)
        var hasContent = false;
        // hasContent is passed by reference so a paragraph or list found at any depth counts.
        foreach (var child in cellNode.Children)
        {
            SerializeTableCellContent(snapshot, child, tableCell, ref hasContent);
        }

        // Word requires at least one paragraph in every cell
        if (!hasContent)
        {
            tableCell.Append(new Paragraph());
        }

        tableRow.Append(tableCell);
    }

    /// <summary>
    /// Fills a position covered by a vertical merge with an empty cell that continues the merge,
    /// matching the first cell's width and span so the grid stays aligned.
    /// </summary>
    private void AppendVerticalContinuationCell(
        TableCellSlot mergeEntry,
        DocumentFormat.OpenXml.Wordprocessing.TableRow tableRow,
        int[]? columnWidthsTwips,
        uint? rowBackgroundArgb = null)
    {
        var tableCell = new DocumentFormat.OpenXml.Wordprocessing.TableCell();

        var cellProperties = new TableCellProperties();

        if (columnWidthsTwips != null
            && mergeEntry.StartColumn >= 0
            && mergeEntry.StartColumn < columnWidthsTwips.Length)
        {
            var width = ComputeVerticalContinuationWidth(
                columnWidthsTwips,
                mergeEntry.StartColumn,
                mergeEntry.ColumnSpan);

            cellProperties.TableCellWidth = new DocumentFormat.OpenXml.Wordprocessing.TableCellWidth
            {
                Width = width.ToString(),
                Type = TableWidthUnitValues.Dxa
            };
        }

        if (mergeEntry.ColumnSpan > 1)
        {
            cellProperties.GridSpan = new GridSpan { Val = mergeEntry.ColumnSpan };
        }

        cellProperties.VerticalMerge = new VerticalMerge { Val = MergedCellValues.Continue };

        // Row shading is applied directly, since a continuation cell has no formatting of its own.
        if (rowBackgroundArgb is { } resolvedRowBackgroundArgb)
        {
            cellProperties.Shading = new Shading
            {
                Val = ShadingPatternValues.Clear,
                Fill = DocxFormattingHelpers.ArgbToHexRgb(resolvedRowBackgroundArgb)
            };
        }

        tableCell.Append(cellProperties);
        tableCell.Append(new Paragraph());
        tableRow.Append(tableCell);
    }

    private static int ComputeVerticalContinuationWidth(
        int[] columnWidthsTwips,
        int startColumnIndex,
        int colSpan)
    {
        var totalWidth = 0;
        // The span is clipped to the grid and a span below 1 counts as 1: widths [1000, 2000,
        // 3000] with start 1 and span 5 sum columns 1 and 2 to 5000.
        var endColumnExclusive = Math.Min(columnWidthsTwips.Length, startColumnIndex + Math.Max(1, colSpan));
        for (var i = startColumnIndex; i < endColumnExclusive; i++)
        {
            totalWidth += Math.Max(1, columnWidthsTwips[i]);
        }

        // Each column adds at least 1, so the result is at least 1 even for an empty range.
        return Math.Max(1, totalWidth);
    }

    private static void ApplyTableCellFormatting(
        TableCellProperties cellProperties,
        BlockFormatting formatting,
        TextElementFormatting textElementFormatting)
    {
        // Background
        if (textElementFormatting.BackgroundArgb != null)
        {
            cellProperties.Shading = new Shading
            {
                Val = ShadingPatternValues.Clear,
                Fill = DocxFormattingHelpers.ArgbToHexRgb(textElementFormatting.BackgroundArgb.Value)
            };
        }

        // Vertical alignment
        if (cellProperties.TableCellVerticalAlignment == null && formatting.VerticalAlignment is { } vAlign)
        {
            // Only Center and Bottom are written; Top and any other value leave the consumer's
            // default top alignment.
            if (vAlign == VerticalAlignment.Center)
            {
                cellProperties.TableCellVerticalAlignment = new TableCellVerticalAlignment
                {
                    Val = TableVerticalAlignmentValues.Center
                };
            }
            else if (vAlign == VerticalAlignment.Bottom)
            {
                cellProperties.TableCellVerticalAlignment = new TableCellVerticalAlignment
                {
                    Val = TableVerticalAlignmentValues.Bottom
                };
            }
        }

        // Borders
        if (formatting.BorderThickness is { } cellBorder)
        {
            var colorHex = formatting.BorderBrushArgb != null
                ? DocxFormattingHelpers.ArgbToHexRgb(formatting.BorderBrushArgb.Value)
                : "auto";

            var borders = new TableCellBorders();
            if (cellBorder.Top > 0)
                borders.TopBorder = CreateCellBorder<TopBorder>(cellBorder.Top, colorHex);
            if (cellBorder.Left > 0)
                borders.LeftBorder = CreateCellBorder<LeftBorder>(cellBorder.Left, colorHex);
            if (cellBorder.Bottom > 0)
                borders.BottomBorder = CreateCellBorder<BottomBorder>(cellBorder.Bottom, colorHex);
            if (cellBorder.Right > 0)
                borders.RightBorder = CreateCellBorder<RightBorder>(cellBorder.Right, colorHex);

            if (borders.HasChildren)
                cellProperties.TableCellBorders = borders;
        }

        // Padding (cell margin)
        if (formatting.Padding is { } cellPadding)
        {
            var margin = new TableCellMargin();

            if (cellPadding.Top > 0)
                margin.TopMargin = CreateTopMargin(cellPadding.Top);
            if (cellPadding.Left > 0)
                margin.LeftMargin = CreateLeftMargin(cellPadding.Left);
            if (cellPadding.Bottom > 0)
                margin.BottomMargin = CreateBottomMargin(cellPadding.Bottom);
            if (cellPadding.Right > 0)
                margin.RightMargin = CreateRightMargin(cellPadding.Right);

            if (margin.HasChildren)
                cellProperties.TableCellMargin = margin;
        }
    }

    private static T CreateCellBorder<T>(double widthDip, string colorHex) where T : BorderType, new()
    {
        // Same eighths-of-a-point conversion as CreateBorder: 1 DIP gives 6.
        var sizeInEighths = (uint)Math.Max(1, Math.Round(widthDip * 72.0 / 96.0 * 8.0));
        return new T
        {
            Val = BorderValues.Single,
            Size = sizeInEighths,
            Color = colorHex
        };
    }

    private void SerializeTableCellContent(
        DocumentSnapshot snapshot,
        SnapshotNode node,
        DocumentFormat.OpenXml.Wordprocessing.TableCell tableCell,
        ref bool hasContent)
    {
        // Cell paragraphs are built the same way as body paragraphs but appended to the cell.
        if (node.Kind == TextDocumentNodeKind.Paragraph)
        {
            var paragraph = new Paragraph();

            if (node is BlockSnapshotNode blockNode)
            {
                var paragraphMetadata = node.FormatMetadata as DocxParagraphOptions;
                var paragraphProperties = DocxFormattingHelpers.ToParagraphProperties(
                    blockNode.BlockFormatting,
                    node.TextElementFormatting,
                    paragraphMetadata,
                    _options);
                if (node.Length == 0 &&
                    DocxFormattingHelpers.ToParagraphMarkRunProperties(node.TextElementFormatting) is { } paragraphMarkRunProperties)
                {
                    paragraphProperties.ParagraphMarkRunProperties = paragraphMarkRunProperties;
                }
                if (paragraphProperties.HasChildren)
                {
                    paragraph.Append(paragraphProperties);
                }
            }

            SerializeInlineNodes(snapshot, node, paragraph, inheritedTextElementFormatting: node.TextElementFormatting);
            tableCell.Append(paragraph);
            hasContent = true;
        }
        else if (node.Kind == TextDocumentNodeKind.List)
        {
            // A list inside a cell writes its numbered paragraphs into the cell.
            SerializeListBlock(snapshot, node, tableCell);
            hasContent = true;
        }
        else
        {
            // Recurse into other container nodes
            for (var i = 0; i < node.Children.Count; i++)
            {
                // Other kinds, including a nested table, are walked down to their paragraphs and
                // lists, which land directly in this cell.
                SerializeTableCellContent(snapshot, node.Children[i], tableCell, ref hasContent);
            }
        }
    }

    private void PrepareTableWidthBudgets(DocumentSnapshot snapshot)
    {
        // Rebuilt on every Write so budgets match the snapshot being written.
        _tableWidthBudgetsTwips = new Dictionary<SnapshotNode, double>();

        var rootWidthDip = ResolveFlowWidthDip(snapshot);
        PrepareTableWidthBudgetForNodeChildren(snapshot.Root, rootWidthDip);
    }

    private void PrepareTableWidthBudgetForNodeChildren(SnapshotNode node, double availableWidthDip)
    {
        // Each node hands its children its own available width minus its horizontal insets, never
        // below 1 DIP; a table stores this reduced width as its budget.
        var childWidthDip = Math.Max(1.0, availableWidthDip - ResolveBlockHorizontalInsetsDip(node));
        if (node.Kind == TextDocumentNodeKind.List)
        {
            // Example: a 600 DIP root feeds a list whose children get 552; a table with a 20 DIP
            // left margin inside an item of that list stores 532.
            childWidthDip = Math.Max(1.0, childWidthDip - DocxListIndentDipPerLevel);
        }

        if (node.Kind == TextDocumentNodeKind.Table)
        {
            _tableWidthBudgetsTwips![node] = childWidthDip;
        }

        // The walk covers the whole tree, so tables nested in cells or lists also get budgets.
        for (var i = 0; i < node.Children.Count; i++)
        {
            PrepareTableWidthBudgetForNodeChildren(node.Children[i], childWidthDip);
        }
    }

    private static double ResolveBlockHorizontalInsetsDip(SnapshotNode node)
    {
        // Non-block nodes have no insets.
        if (node is not BlockSnapshotNode blockNode)
        {
            return 0.0;
        }

        var insets = 0.0;
        // Only positive sides count, so negative margins never widen the budget.
        if (blockNode.BlockFormatting.Margin is { } margin)
        {
            if (margin.Left > 0)
            {
                insets += margin.Left;
            }

            if (margin.Right > 0)
            {
                insets += margin.Right;
            }
        }

        if (blockNode.BlockFormatting.Padding is { } padding)
        {
            if (padding.Left > 0)
            {
                insets += padding.Left;
            }

            if (padding.Right > 0)
            {
                insets += padding.Right;
            }
        }

        // Paragraph indents stored in twips are converted to DIP so they add to margins and
        // padding.
        if (node.FormatMetadata is DocxParagraphOptions paragraphMetadata)
        {
            if (paragraphMetadata.LeftIndentTwips is { } leftIndentTwips && leftIndentTwips > 0)
            {
                insets += DocxFormattingHelpers.TwipsToPixels(leftIndentTwips);
            }

            if (paragraphMetadata.RightIndentTwips is { } rightIndentTwips && rightIndentTwips > 0)
            {
                insets += DocxFormattingHelpers.TwipsToPixels(rightIndentTwips);
            }
        }

        return insets;
    }

    private double ResolveTableWidthBudgetTwips(DocumentSnapshot snapshot, SnapshotNode tableNode, TableFormatMetadata? tableMetadata)
    {
        // A positive preferred width in dxa units wins outright; the unit check here ignores case.
        if (tableMetadata is { PreferredTableWidthTwips: > 0 } &&
            string.Equals(tableMetadata.PreferredTableWidthUnitType, "dxa", StringComparison.OrdinalIgnoreCase))
        {
            return DocxFormattingHelpers.TwipsToPixels(tableMetadata.PreferredTableWidthTwips.Value);
        }

        // A prepared budget is used only when it exceeds 1 DIP.
        if (_tableWidthBudgetsTwips is not null && _tableWidthBudgetsTwips.TryGetValue(tableNode, out var widthBudget) && widthBudget > 1.0)
        {
            return widthBudget;
        }

        // Tables with no prepared budget use the document's flow width.
        return ResolveFlowWidthDip(snapshot);
    }

    private static double ResolveFlowWidthDip(DocumentSnapshot snapshot)
    {
        // Example: a non-fixed page width of 1000 DIP is capped at about 793.7, and with 96 DIP
        // padding on each side leaves about 601.7.
        if (snapshot.DocumentFormatting.PageWidth is { } pageWidth && double.IsFinite(pageWidth) && pageWidth > 1.0)
        {
            var effectivePageWidth = pageWidth;
            if (!snapshot.DocumentFormatting.IsPageWidthFixed)
            {
                effectivePageWidth = Math.Min(
                    effectivePageWidth,
                    DefaultContentWidthLimitDip);
            }

            if (snapshot.DocumentFormatting.PagePadding is { } padding)
            {
                var availableWidth = effectivePageWidth - padding.Left - padding.Right;
                if (availableWidth > 1.0)
                {
                    return availableWidth;
                }
            }

            // When padding leaves 1 DIP or less, a fixed page uses its full width and a non-fixed
            // page uses the fallback width.
            return snapshot.DocumentFormatting.IsPageWidthFixed
                ? effectivePageWidth
                : DefaultFallbackContentWidthDip;
        }

        // Without a page width, padding is taken from the content width limit instead.
        if (snapshot.DocumentFormatting.PagePadding is { } paddingWithoutPageWidth)
        {
            var availableWidth = DefaultContentWidthLimitDip
                - paddingWithoutPageWidth.Left
                - paddingWithoutPageWidth.Right;
            if (availableWidth > 1.0)
            {
                return availableWidth;
            }
        }

        if (snapshot.Root.FormatMetadata is SectionMetadata sectionLayout)
        {
            // Missing section margins default to 1800 twips; a content width of 15 twips or less
            // is ignored.
            var leftMarginTwips = sectionLayout.LeftMarginTwips ?? DefaultSectionMarginTwips;
            var rightMarginTwips = sectionLayout.RightMarginTwips ?? DefaultSectionMarginTwips;
            var pageWidthTwips = DefaultPageWidthTwips - leftMarginTwips - rightMarginTwips;
            if (pageWidthTwips > 15)
            {
                return DocxFormattingHelpers.TwipsToPixels(pageWidthTwips);
            }
        }

        return DefaultFallbackContentWidthDip;
    }

    private static int[] ResolveTableColumnWidthsTwips(
        TableColumnWidth[] columns,
        double tableWidthBudgetDip,
        out bool isFixedTableLayout)
    {
        // The caller only calls this with columns present; an empty array simply comes back empty.
        var columnWidthsTwips = new int[columns.Length];
        if (columns.Length == 0)
        {
            isFixedTableLayout = false;
            return columnWidthsTwips;
        }

        isFixedTableLayout = false;
        var explicitWidthSumDip = 0.0;
        var totalStarFraction = 0.0;
        var autoColumnCount = 0;

        for (var i = 0; i < columns.Length; i++)
        {
            var column = columns[i];

            switch (column.UnitType)
            {
                // Pixel columns are used as they are, at least 1 DIP, and reduce the width left
                // for star and auto columns.
                case GridUnitType.Pixel:
                {
                    var pixelWidthDip = Math.Max(1.0, column.Value);
                    columnWidthsTwips[i] = DocxFormattingHelpers.PixelsToTwips(pixelWidthDip);
                    explicitWidthSumDip += pixelWidthDip;
                    break;
                }
                // The layout flag is set for star and auto columns, but the only caller discards
                // it.
                case GridUnitType.Star:
                    isFixedTableLayout = true;
                    totalStarFraction += Math.Max(1.0, column.Value);
                    break;
                default:
                    isFixedTableLayout = true;
                    autoColumnCount++;
                    break;
            }
        }

        // Example: a budget of 600 with [px 100, star 1, star 2, auto] leaves 500; the slice is
        // 500 / (1 + 3) = 125 for the auto column, the rest 375 gives a star unit of 125, so the
        // stars get 125 and 250.
        var remainingWidthDip = Math.Max(1.0, tableWidthBudgetDip - explicitWidthSumDip);
        if (totalStarFraction > 0)
        {
            var autoColumnSliceDip = 0.0;
            if (autoColumnCount > 0)
            {
                // Each auto column counts as one star share when stars are present.
                autoColumnSliceDip = Math.Max(1.0, remainingWidthDip / (autoColumnCount + totalStarFraction));
                remainingWidthDip -= autoColumnSliceDip * autoColumnCount;
            }

            var starUnitDip = remainingWidthDip / totalStarFraction;
            for (var i = 0; i < columns.Length; i++)
            {
                var column = columns[i];
                if (column.UnitType == GridUnitType.Star)
                {
                    columnWidthsTwips[i] = Math.Max(1, DocxFormattingHelpers.PixelsToTwips(starUnitDip * Math.Max(1.0, column.Value)));
                }
                else if (column.UnitType == GridUnitType.Auto)
                {
                    var fallbackWidthDip = autoColumnSliceDip > 0
                        ? autoColumnSliceDip
                        : Math.Max(1.0, Math.Round(remainingWidthDip / Math.Max(1, autoColumnCount)));

                    columnWidthsTwips[i] = Math.Max(1, DocxFormattingHelpers.PixelsToTwips(fallbackWidthDip));
                }
            }
        }
        else if (autoColumnCount > 0)
        {
            // Without stars the auto columns split what is left equally, each at least 1 DIP.
            var autoColumnWidthDip = Math.Max(1.0, remainingWidthDip / autoColumnCount);
            for (var i = 0; i < columns.Length; i++)
            {
                if (columns[i].UnitType == GridUnitType.Auto)
                {
                    columnWidthsTwips[i] = Math.Max(1, DocxFormattingHelpers.PixelsToTwips(autoColumnWidthDip));
                }
            }
        }

        // Any width that still converted to zero or less is raised to 1 twip, so every gridCol is
        // positive.
        for (var i = 0; i < columnWidthsTwips.Length; i++)
        {
            if (columnWidthsTwips[i] <= 0)
            {
                columnWidthsTwips[i] = 1;
            }
        }

        return columnWidthsTwips;
    }
}
