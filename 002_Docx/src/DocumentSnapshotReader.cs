/*
 * Converts a Wordprocessing document body into a DocumentSnapshot by walking its OpenXML elements
 * and making calls on a DocumentSnapshotBuilder. BuildSnapshot first loads paragraph styles and
 * numbering definitions and reads the body's section properties into page formatting. It then
 * visits top-level paragraphs and tables in order, opening and closing sections, lists and tables
 * on the builder as it goes. List paragraphs share an open list through the _inList,
 * _currentListNumberId and _currentListLevel fields. Tables resolve their style lazily, precompute
 * vertical merges, and recurse through rows and cells whose paragraphs re-enter the same paragraph
 * path. Extended attributes in a private namespace carry extra settings such as table margins,
 * column definitions and row backgrounds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.Serialization;
using Avalonia.Controls.Documents.Serialization.Authoring;
using Avalonia.Controls.Documents.Serialization.Docx;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.Layout;
using Avalonia.Media;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DWP = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using A = DocumentFormat.OpenXml.Drawing;
using W = DocumentFormat.OpenXml.Wordprocessing;

/// <summary>
/// One instance wraps one document and one builder. The mutable fields below carry list,
/// table-style and merge state between the recursive Process calls, so those calls must run in
/// document order.
/// </summary>
internal sealed class DocumentSnapshotReader
{
    /// <summary>
    /// Namespace URI that every custom extended attribute read here must carry; an attribute with a
    /// matching local name in any other namespace is ignored.
    /// </summary>
    private const string DocxNamespace = "urn:avalonia:docx";
    /// <summary>
    /// Local names of the custom extended attributes. The two section ones count as set only when
    /// their value is exactly "1". The margin ones hold integer twips, the row background holds an
    /// unsigned decimal ARGB value, and the column definitions hold a semicolon-separated list of
    /// unit:value pairs.
    /// </summary>
    private const string PreserveSectionContainerAttribute = "preserve-section-container";
    private const string SectionBreakBoundaryAttribute = "section-break-boundary";
    private const string TableMarginTopAttribute = "table-margin-top-twips";
    private const string TableMarginLeftAttribute = "table-margin-left-twips";
    private const string TableMarginRightAttribute = "table-margin-right-twips";
    private const string TableMarginBottomAttribute = "table-margin-bottom-twips";
    private const string TableColumnDefinitionsAttribute = "table-column-definitions";
    private const string TableRowBackgroundAttribute = "table-row-background-argb";
    private readonly WordprocessingDocument _document;
    private readonly DocumentSnapshotBuilder _builder;
    private readonly StylePropertyResolver _styleResolver;
    /// <summary>
    /// Keyed by numbering instance id (numId). It stays null when the document has no numbering
    /// part, and GetListMarker and GetListDefinition treat that as "no definition".
    /// </summary>
    private Dictionary<int, ListDefinition> _listDefinitions;
    /// <summary>
    /// Filled lazily by EnsureTableStyles and keyed by case-insensitive style id. Null means the
    /// styles part has not been read yet, so the field doubles as the load-once flag.
    /// </summary>
    private Dictionary<string, TableStyleFormatting> _tableStyles;
    /// <summary>
    /// Maps each table style id to its basedOn id, which may be null; only the cell-margin
    /// inheritance walk reads it.
    /// </summary>
    private Dictionary<string, string> _tableStyleBasedOn;
    /// <summary>
    /// Id of the last table style marked as default, used for tables that declare no style; null
    /// when there is none.
    /// </summary>
    private string _defaultTableStyleId;
    /// <summary>
    /// Style id of the table currently being filled, passed to paragraph style resolution.
    /// ProcessTable saves and restores it, so a nested table cannot leak its style into the outer
    /// table's later cells.
    /// </summary>
    private string _currentTableStyleId;
    /// <summary>
    /// True while a list is open on the builder. When true, _currentListLevel counts how many
    /// nested lists sit above the outer one; when false, both tracking fields hold -1.
    /// </summary>
    private bool _inList;
    private bool _preserveSectionContainer;
    private bool _hasBodySectionProperties;
    private readonly DocumentSerializerOptions _options;
    /// <summary>
    /// Merge data for the table whose rows are being emitted; null outside any table.
    /// </summary>
    private TableMergeInfo _currentMergeInfo;
    private int _currentListNumberId = -1;
    private int _currentListLevel = -1;

    /// <summary>
    /// The document is required. When options are null, a default DocumentSerializerOptions is
    /// used, so later _options reads never need a null check.
    /// </summary>
    public DocumentSnapshotReader(WordprocessingDocument document, DocumentSerializerOptions options = null)
    {
        _document = document ?? throw new ArgumentNullException(nameof(document));
        _options = options ?? new DocumentSerializerOptions();
        _builder = DocumentSnapshotBuilder.Create();
        _styleResolver = new StylePropertyResolver();
    }

    /// <summary>
    /// Returns an empty snapshot when the main part, document or body is missing; styles and
    /// numbering are still loaded first. Cancellation is checked once per top-level body element,
    /// not inside tables or runs.
    /// </summary>
    public DocumentSnapshot BuildSnapshot(CancellationToken cancellationToken = default)
    {
        // Styles and numbering must be loaded before the body walk, because every paragraph, run
        // and list item below looks them up.
        _styleResolver.Load(_document.MainDocumentPart?.StyleDefinitionsPart);
        LoadNumbering();

        W.Body body = _document.MainDocumentPart?.Document?.Body;
        if (body == null)
        {
            return _builder.Build();
        }

        // This call sets _hasBodySectionProperties and _preserveSectionContainer, and the
        // wrapInSection decision just below reads both, so the call must come first.
        ReadDocumentSection(body);

        // Only direct children of the body are taken. The loop acts on paragraphs and tables only,
        // so the trailing body sectPr and any other elements produce nothing.
        var elements = body.Elements().ToList();
        // Sections are opened for paragraph-level section breaks, for the container marker, or for
        // body section properties unless PreserveSectionBreakParagraphs is set.
        bool wrapInSection = HasParagraphSectionBreaks(elements) || _preserveSectionContainer || (!_options.PreserveSectionBreakParagraphs && _hasBodySectionProperties);
        bool inSection = false;

        if (wrapInSection)
        {
            _builder.StartSection();
            inSection = true;
        }

        for (int index = 0; index < elements.Count; index++)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var element = elements[index];

            if (element is W.Paragraph paragraph)
            {
                // A break paragraph that is not skipped is emitted before its section is closed,
                // so its content lands in the section it ends.
                bool isSectionBreak = IsSectionBreakParagraph(paragraph, out bool skipParagraph);
                if (!skipParagraph)
                {
                    ProcessParagraph(paragraph);
                }

                // Worked trace: a body of [p1, p2 with sectPr, p3] gives StartSection, p1, p2,
                // EndSection, StartSection, p3, EndSection. Since wrapInSection is true whenever
                // any paragraph carries sectPr, a section is already open at the first break.
                if (isSectionBreak && inSection)
                {
                    // The open list is ended first so that the builder's list nesting closes
                    // inside the section being ended.
                    CloseList();
                    _builder.EndSection();
                    inSection = false;

                    // A new section opens only if another paragraph or table follows. A break on
                    // the last block therefore leaves no empty trailing section.
                    if (HasFollowingBlock(elements, index + 1))
                    {
                        _builder.StartSection();
                        inSection = true;
                    }
                }
            }
            else if (element is W.Table table)
            {
                // A table interrupts any open list, so a numbered paragraph after the table starts
                // a new list even if it has the same numId.
                CloseList();
                ProcessTable(table);
            }
        }

        // Unwinds any list left open by the last paragraphs before the final section is ended.
        CloseList();

        if (inSection)
        {
            _builder.EndSection();
        }

        return _builder.Build();
    }

    /// <summary>
    /// Only the first body-level sectPr is read. It can feed two builder calls: pixel-based
    /// DocumentFormatting when margins or a page size exist, and SectionMetadata in raw twips when
    /// any value exists. Header distance, footer distance and gutter appear only in the metadata.
    /// </summary>
    private void ReadDocumentSection(W.Body body)
    {
        var sectionProperties = body.Elements<W.SectionProperties>().FirstOrDefault();
        if (sectionProperties == null)
        {
            return;
        }

        _hasBodySectionProperties = true;
        // The preserve-section-container marker is read only from the body-level sectPr;
        // BuildSnapshot uses it to wrap the body in a section even without paragraph breaks.
        _preserveSectionContainer = IsPreserveSectionContainer(sectionProperties);

        var pageMargin = sectionProperties.GetFirstChild<W.PageMargin>();
        var pageSize = sectionProperties.GetFirstChild<W.PageSize>();
        int? pageWidth = null;
        int? pageHeight = null;
        if (pageSize?.Width != null)
        {
            pageWidth = (int)pageSize.Width.Value;
        }

        if (pageSize?.Height != null)
        {
            pageHeight = (int)pageSize.Height.Value;
        }

        int? marginTop = null;
        int? marginBottom = null;
        int? marginLeft = null;
        int? marginRight = null;
        int? header = null;
        int? footer = null;
        int? gutter = null;
        if (pageMargin != null)
        {
            if (pageMargin.Top != null)
            {
                marginTop = pageMargin.Top.Value;
            }

            if (pageMargin.Bottom != null)
            {
                marginBottom = pageMargin.Bottom.Value;
            }

            if (pageMargin.Left != null)
            {
                marginLeft = (int)pageMargin.Left.Value;
            }

            if (pageMargin.Right != null)
            {
                marginRight = (int)pageMargin.Right.Value;
            }

            if (pageMargin.Header != null)
            {
                header = (int)pageMargin.Header.Value;
            }

            if (pageMargin.Footer != null)
            {
                footer = (int)pageMargin.Footer.Value;
            }

            if (pageMargin.Gutter != null)
            {
                gutter = (int)pageMargin.Gutter.Value;
            }
        }

        bool hasMargins = marginTop.HasValue || marginBottom.HasValue || marginLeft.HasValue || marginRight.HasValue;
        bool hasPageSize = pageWidth.HasValue || pageHeight.HasValue;

        // Missing margin sides become 0 in the padding. A page size with no margins leaves
        // PagePadding null rather than all zeros.
        if (hasMargins || hasPageSize)
        {
            Thickness? padding = null;
            if (hasMargins)
            {
                padding = new Thickness(
                    marginLeft.HasValue ? DocxFormattingHelpers.TwipsToPixels(marginLeft.Value) : 0,
                    marginTop.HasValue ? DocxFormattingHelpers.TwipsToPixels(marginTop.Value) : 0,
                    marginRight.HasValue ? DocxFormattingHelpers.TwipsToPixels(marginRight.Value) : 0,
                    marginBottom.HasValue ? DocxFormattingHelpers.TwipsToPixels(marginBottom.Value) : 0);
            }

            // IsPageWidthFixed and IsPageHeightFixed hold only for positive sizes. A width of 0
            // still sets PageWidth from the converted value but leaves it unfixed.
            _builder.SetDocumentFormatting(new DocumentFormatting
            {
                PagePadding = padding,
                PageWidth = pageWidth.HasValue ? DocxFormattingHelpers.TwipsToPixels(pageWidth.Value) : null,
                IsPageWidthFixed = pageWidth.HasValue && pageWidth.Value > 0,
                PageHeight = pageHeight.HasValue ? DocxFormattingHelpers.TwipsToPixels(pageHeight.Value) : null,
                IsPageHeightFixed = pageHeight.HasValue && pageHeight.Value > 0,
            });
        }

        // A sectPr that gives only header, footer or gutter still produces metadata, so those
        // twips values are kept even when no DocumentFormatting is set.
        if (marginTop.HasValue || marginBottom.HasValue || marginLeft.HasValue || marginRight.HasValue ||
            header.HasValue || footer.HasValue || gutter.HasValue || pageWidth.HasValue ||
            pageHeight.HasValue)
        {
            _builder.SetDocumentFormatMetadata(new SectionMetadata
            {
                PageWidthTwips = pageWidth,
                PageHeightTwips = pageHeight,
                TopMarginTwips = marginTop,
                BottomMarginTwips = marginBottom,
                LeftMarginTwips = marginLeft,
                RightMarginTwips = marginRight,
                HeaderDistanceTwips = header,
                FooterDistanceTwips = footer,
                GutterTwips = gutter,
            });
        }
    }

    /// <summary>
    /// The first attribute with the right name and namespace decides the result; only the exact
    /// string "1" means true, so "true" or " 1" count as false.
    /// </summary>
    private static bool IsPreserveSectionContainer(W.SectionProperties sectionProperties)
    {
        foreach (var attribute in sectionProperties.ExtendedAttributes)
        {
            if (attribute.LocalName == PreserveSectionContainerAttribute && attribute.NamespaceUri == DocxNamespace)
            {
                return string.Equals(attribute.Value, "1", StringComparison.Ordinal);
            }
        }

        return false;
    }

    /// <summary>
    /// Looks only at top-level body paragraphs, which are the only ones BuildSnapshot checks for
    /// breaks. Paragraph-level sectPr inside table cells is not considered.
    /// </summary>
    private static bool HasParagraphSectionBreaks(IReadOnlyList<OpenXmlElement> elements)
    {
        for (int index = 0; index < elements.Count; index++)
        {
            if (elements[index] is W.Paragraph paragraph && paragraph.ParagraphProperties?.SectionProperties != null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true for any paragraph whose properties carry sectPr, whether or not the paragraph
    /// itself is skipped. The out flag tells the caller to drop only the paragraph's content.
    /// </summary>
    private bool IsSectionBreakParagraph(W.Paragraph paragraph, out bool skipParagraph)
    {
        skipParagraph = false;

        var sectionProperties = paragraph.ParagraphProperties?.SectionProperties;
        if (sectionProperties == null)
        {
            return false;
        }

        bool isBoundary = IsSectionBreakBoundary(sectionProperties);
        // An empty break paragraph is left out when it is marked as a boundary, or always when
        // PreserveSectionBreakParagraphs is off. With it on, unmarked empty break paragraphs are
        // kept as paragraphs.
        if (IsParagraphEmpty(paragraph) && (isBoundary || !_options.PreserveSectionBreakParagraphs))
        {
            skipParagraph = true;
        }

        return true;
    }

    /// <summary>
    /// Unlike IsPreserveSectionContainer, a matching attribute whose value is not "1" does not end
    /// the scan; a later duplicate with "1" still counts.
    /// </summary>
    private static bool IsSectionBreakBoundary(W.SectionProperties sectionProperties)
    {
        foreach (var attribute in sectionProperties.ExtendedAttributes)
        {
            if (attribute.LocalName == SectionBreakBoundaryAttribute &&
                attribute.NamespaceUri == DocxNamespace &&
                string.Equals(attribute.Value, "1", StringComparison.Ordinal))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks only the paragraph's direct runs and direct hyperlinks; runs nested in other wrapper
    /// elements are not examined, so such a paragraph can count as empty.
    /// </summary>
    private static bool IsParagraphEmpty(W.Paragraph paragraph)
    {
        foreach (var run in paragraph.Elements<W.Run>())
        {
            foreach (var child in run.Elements())
            {
                if (child is W.Text text && !string.IsNullOrEmpty(text.Text))
                {
                    return false;
                }

                // Breaks, carriage returns, tabs and drawings make a paragraph count as non-empty
                // even when it has no text.
                if (child is W.Break || child is W.CarriageReturn || child is W.TabChar || child is W.Drawing)
                {
                    return false;
                }
            }
        }

        // Inside hyperlinks only non-empty text counts. A hyperlink holding just a break or a
        // drawing leaves the paragraph empty.
        foreach (var hyperlink in paragraph.Elements<W.Hyperlink>())
        {
            if (hyperlink.Descendants<W.Text>().Any(text => !string.IsNullOrEmpty(text.Text)))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Scans from start to the end of the list, so any later paragraph or table counts, even after
    /// other element kinds.
    /// </summary>
    private static bool HasFollowingBlock(IReadOnlyList<OpenXmlElement> elements, int start)
    {
        for (int index = start; index < elements.Count; index++)
        {
            var element = elements[index];
            if (element is W.Paragraph || element is W.Table)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Reads numId and ilvl from numPr; the level defaults to 0 when ilvl is absent. Example: numId
    /// 3 with ilvl 1 takes the list path at level 1, while a missing numId or numId 0 takes the
    /// plain path and ends any open list.
    /// </summary>
    private void ProcessParagraph(W.Paragraph paragraph)
    {
        W.ParagraphProperties properties = paragraph.ParagraphProperties;

        int? numberId = null;
        int level = 0;

        if (properties?.NumberingProperties != null)
        {
            if (properties.NumberingProperties.NumberingId?.Val != null)
            {
                numberId = properties.NumberingProperties.NumberingId.Val.Value;
            }

            if (properties.NumberingProperties.NumberingLevelReference?.Val != null)
            {
                level = properties.NumberingProperties.NumberingLevelReference.Val.Value;
            }
        }

        if (numberId.HasValue && numberId.Value > 0)
        {
            ProcessListParagraph(paragraph, properties, numberId.Value, level);
        }
        else
        {
            CloseList();
            ProcessPlainParagraph(paragraph, properties);
        }
    }

    /// <summary>
    /// Builds a non-list paragraph: adds it to the builder, then applies merged block formatting,
    /// text formatting and paragraph metadata, and finally its runs. Direct values and
    /// style-resolved values are passed to the merge helpers with the direct ones first. The
    /// current table style id is passed so that paragraphs inside tables resolve through it.
    /// </summary>
    private void ProcessPlainParagraph(W.Paragraph paragraph, W.ParagraphProperties properties)
    {
        // AddParagraph must come before the Set calls below, because they apply to the paragraph
        // just added.
        _builder.AddParagraph();

        string styleId = _styleResolver.GetParagraphStyleId(properties);
        var (directBlock, directText, directOptions) = DocxFormattingHelpers.FromParagraphProperties(properties);

        var (styleBlock, styleOptions) = DocxFormattingHelpers.ToBlockFormatting(_styleResolver.ResolveParagraphProperties(properties, styleId, _currentTableStyleId));
        var paragraphOptions = DocxFormattingHelpers.MergeParagraphOptions(directOptions, styleOptions);
        var blockFormatting = DocxFormattingHelpers.MergeBlockFormatting(directBlock, styleBlock, paragraphOptions);

        // Block formatting is set only when at least one of its fields is non-null, so a paragraph
        // with none leaves the builder's defaults untouched.
        if (blockFormatting.TextAlignment != null || blockFormatting.LineHeight != null || blockFormatting.TextIndent != null ||
            blockFormatting.Margin != null || blockFormatting.BorderThickness != null || blockFormatting.TabStopPositions != null ||
            blockFormatting.FlowDirection != null || blockFormatting.Padding != null || blockFormatting.BorderBrushArgb != null)
        {
            _builder.SetParagraphFormatting(blockFormatting);
        }

        var textFormatting = directText;
        // An empty paragraph has no runs to show formatting, so the paragraph mark's run
        // properties stand in for its text formatting. A direct background is kept when the mark
        // sets none. Example: the mark sets size 14 without background and the direct background
        // is yellow, which gives size 14 on yellow.
        if (properties?.ParagraphMarkRunProperties != null && IsParagraphEmpty(paragraph))
        {
            var markFormatting = DocxFormattingHelpers.FromParagraphMarkRunProperties(properties.ParagraphMarkRunProperties);
            if (markFormatting.BackgroundArgb == null && textFormatting.BackgroundArgb != null)
            {
                markFormatting = markFormatting with { BackgroundArgb = textFormatting.BackgroundArgb };
            }
            textFormatting = markFormatting;
        }

        if (HasTextElementFormatting(textFormatting))
        {
            _builder.SetParagraphTextElementFormatting(textFormatting);
        }

        if (paragraphOptions != null && HasParagraphOptions(paragraphOptions))
        {
            _builder.SetParagraphFormatMetadata(paragraphOptions);
        }

        // The paragraph's style id is passed down so that runs resolve inherited run properties
        // through it.
        ProcessInlines(paragraph, styleId);
    }

    /// <summary>
    /// Only these seven fields are checked; formatting where all of them are null is not sent to
    /// the builder.
    /// </summary>
    private static bool HasTextElementFormatting(TextElementFormatting formatting)
    {
        return formatting.FontFamily != null || formatting.FontSize != null || formatting.FontWeight != null ||
               formatting.FontStyle != null || formatting.FontStretch != null ||
               formatting.ForegroundArgb != null || formatting.BackgroundArgb != null;
    }

    /// <summary>
    /// True when any stored option is non-null; ProcessPlainParagraph uses it to avoid recording
    /// empty metadata.
    /// </summary>
    private static bool HasParagraphOptions(DocxParagraphOptions options)
    {
        return options.StyleId != null || options.NumberingId != null || options.NumberingLevel != null ||
               options.KeepNext != null || options.ShadingFill != null || options.KeepLines != null ||
               options.PageBreakBefore != null || options.WidowControl != null || options.ContextualSpacing != null ||
               options.SpacingBeforeTwips != null || options.SpacingAfterTwips != null || options.LineSpacingTwips != null ||
               options.BeforeAutoSpacing != null || options.AfterAutoSpacing != null || options.OutlineLevel != null ||
               options.SuppressAutoHyphens != null || options.LineSpacingRule != null || options.LeftIndentTwips != null ||
               options.RightIndentTwips != null || options.FirstLineIndentTwips != null || options.HangingIndentTwips != null;
    }

    /// <summary>
    /// Only runs and hyperlinks become inlines. Other children, such as bookmarks, produce nothing.
    /// </summary>
    private void ProcessInlines(OpenXmlCompositeElement container, string paragraphStyleId = null)
    {
        foreach (var child in container.Elements())
        {
            if (child is W.Run run)
            {
                ProcessRun(run, paragraphStyleId);
            }
            else if (child is W.Hyperlink hyperlink)
            {
                ProcessHyperlink(hyperlink, paragraphStyleId);
            }
        }
    }

    /// <summary>
    /// Run children are handled in order, so one run can yield several drafts. Run properties are
    /// merged again for each text child. Empty text adds nothing, and Break and CarriageReturn both
    /// become a hard line break, whatever the break's type.
    /// </summary>
    private void ProcessRun(W.Run run, string paragraphStyleId)
    {
        foreach (var child in run.Elements())
        {
            if (child is W.Text textElement)
            {
                var text = textElement.Text ?? "";
                if (text.Length > 0)
                {
                    var (directInline, directText, runOptions) = DocxFormattingHelpers.FromRunProperties(run.RunProperties);
                    var (styleInline, styleText) = DocxFormattingHelpers.ToInlineFormatting(_styleResolver.ResolveRunProperties(run.RunProperties, paragraphStyleId));
                    var inlineFormatting = DocxFormattingHelpers.MergeInlineFormatting(directInline, styleInline);
                    var textFormatting = DocxFormattingHelpers.MergeTextElementFormatting(directText, styleText);
                    var inline = CreateInline(text, inlineFormatting, textFormatting, runOptions);

                    _builder.AddInline(inline);
                }
            }
            else if (child is W.Break or W.CarriageReturn)
            {
                _builder.AddInline(new LineBreakInlineDraft(hard: true));
            }
            else if (child is W.TabChar)
            {
                // Tabs go in as plain text through AddText rather than as a separate draft.
                _builder.AddText("\t");
            }
            else if (child is W.Drawing drawing)
            {
                ProcessDrawing(drawing);
            }
        }
    }

    /// <summary>
    /// Short path: when none of the checked formatting fields is set, the text becomes a bare
    /// RunInlineDraft carrying only the run metadata, with no wrappers.
    /// </summary>
    private static InlineDraft CreateInline(string text, InlineFormatting inlineFormatting, TextElementFormatting textFormatting, DocxRunOptions runOptions)
    {
        if (textFormatting.FontWeight == null && textFormatting.FontStyle == null &&
            inlineFormatting.TextDecorations == null && textFormatting.ForegroundArgb == null && textFormatting.BackgroundArgb == null &&
            textFormatting.FontSize == null && string.IsNullOrEmpty(textFormatting.FontFamily) &&
            textFormatting.FontStretch == null && !inlineFormatting.IsSuperscript && !inlineFormatting.IsSubscript &&
            inlineFormatting.BaselineAlignment == null)
        {
            var run = new RunInlineDraft(text, default, default);
            if (runOptions != null)
                run.SetFormatMetadata(runOptions);
            return run;
        }
        return CreateFormattedInline(text, inlineFormatting, textFormatting, runOptions);
    }

    /// <summary>
    /// Wraps the run from the inside out: sub- or superscript, underline, italic, bold, then a span
    /// for whatever remains. Each property consumed by a wrapper is cleared so that the span
    /// carries only the rest. Example: bold, italic, underlined red text becomes Span(red) around
    /// Bold(Italic(Underline(Run))).
    /// </summary>
    private static InlineDraft CreateFormattedInline(string text, InlineFormatting inlineFormatting, TextElementFormatting textFormatting, DocxRunOptions runOptions)
    {
        InlineDraft inline = new RunInlineDraft(text, default, default);
        if (runOptions != null)
        {
            inline.SetFormatMetadata(runOptions);
        }

        var remainingInline = inlineFormatting;
        var remainingText = textFormatting;

        // Subscript is tested before superscript, and either the flag or the matching
        // BaselineAlignment selects the wrapper.
        if (remainingInline.IsSubscript || remainingInline.BaselineAlignment == BaselineAlignment.Subscript)
        {
            var subscript = new SubscriptInlineDraft();
            subscript.Inlines.Add(inline);
            inline = subscript;
            remainingInline = remainingInline with { BaselineAlignment = null, IsSubscript = false };
        }
        else if (remainingInline.IsSuperscript || remainingInline.BaselineAlignment == BaselineAlignment.Superscript)
        {
            var superscript = new SuperscriptInlineDraft();
            superscript.Inlines.Add(inline);
            inline = superscript;
            remainingInline = remainingInline with { BaselineAlignment = null, IsSuperscript = false };
        }

        // Only the underline bit gets its own wrapper. Example: underline plus one other flag
        // yields an UnderlineInlineDraft, and the span keeps the other flag; underline alone
        // leaves TextDecorations null.
        if (remainingInline.TextDecorations is { } decorations)
        {
            if ((decorations & TextDecorationFlags.Underline) != 0)
            {
                var underline = new UnderlineInlineDraft();
                underline.Inlines.Add(inline);
                inline = underline;
                var otherDecorations = remainingInline.TextDecorations.Value & ~TextDecorationFlags.Underline;
                remainingInline = remainingInline with { TextDecorations = otherDecorations != 0 ? otherDecorations : null };
            }
        }

        // Only exact Italic and exact Bold are consumed. An Oblique style or a SemiBold weight
        // stays in remainingText and ends up on the span.
        if (remainingText.FontStyle == FontStyle.Italic)
        {
            var italic = new ItalicInlineDraft();
            italic.Inlines.Add(inline);
            inline = italic;
            remainingText = remainingText with { FontStyle = null };
        }

        if (remainingText.FontWeight == FontWeight.Bold)
        {
            var bold = new BoldInlineDraft();
            bold.Inlines.Add(inline);
            inline = bold;
            remainingText = remainingText with { FontWeight = null };
        }

        // Any formatting left after the wrappers, including LetterSpacing, forces an outer
        // SpanInlineDraft; with nothing left, the outermost wrapper is returned as is.
        bool hasInlineFormatting = remainingInline.TextDecorations != null || remainingInline.BaselineAlignment != null ||
                  remainingInline.IsSuperscript || remainingInline.IsSubscript;
        bool hasTextFormatting = remainingText.FontWeight != null || remainingText.FontStyle != null ||
                  remainingText.FontStretch != null || remainingText.FontSize != null ||
                  !string.IsNullOrEmpty(remainingText.FontFamily) || remainingText.ForegroundArgb != null ||
                  remainingText.BackgroundArgb != null || remainingText.LetterSpacing != null;
        if (hasInlineFormatting || hasTextFormatting)
        {
            var span = new SpanInlineDraft(remainingInline, remainingText);
            span.Inlines.Add(inline);
            inline = span;
        }

        return inline;
    }

    /// <summary>
    /// Two passes over the numbering part. The first maps each abstractNum id to its levels, keyed
    /// by ilvl; missing ids default to 0 and later duplicates overwrite earlier ones. The second
    /// binds each num instance to its abstract levels. Instances whose abstract id is unknown are
    /// left out, so their paragraphs fall back to the decimal marker in GetListMarker.
    /// </summary>
    private void LoadNumbering()
    {
        var numberingPart = _document.MainDocumentPart?.NumberingDefinitionsPart;
        if (numberingPart?.Numbering == null)
        {
            return;
        }

        _listDefinitions = [];
        var abstractLevels = new Dictionary<int, Dictionary<int, DocxNumberingLevelDefinition>>();

        foreach (var abstractNum in numberingPart.Numbering.Elements<W.AbstractNum>())
        {
            int abstractId = abstractNum.AbstractNumberId?.Value ?? 0;
            var levels = new Dictionary<int, DocxNumberingLevelDefinition>();

            foreach (var levelElement in abstractNum.Elements<W.Level>())
            {
                int levelIndex = levelElement.LevelIndex?.Value ?? 0;
                var numberFormat = levelElement.NumberingFormat?.Val?.Value;
                var levelText = levelElement.LevelText?.Val?.Value;
                var symbolFont = levelElement.NumberingSymbolRunProperties?.RunFonts?.Ascii?.Value;

                // Marker style comes from the number format, the level text and the ASCII font of
                // the level's numbering symbol run properties.
                var markerStyle = DocxFormattingHelpers.FromNumberFormat(numberFormat, levelText, symbolFont);

                // A level without a start value starts at 1.
                int startIndex = levelElement.StartNumberingValue?.Val?.Value ?? 1;

                int? leftIndent = null;
                int? rightIndent = null;
                int? firstLineIndent = null;
                int? hangingIndent = null;
                string justification = null;

                // Indents come from the level's own paragraph properties. Each goes through
                // ParseTwips, so a value that is not an integer becomes null rather than failing.
                var previousProperties = levelElement.PreviousParagraphProperties;
                if (previousProperties?.Indentation != null)
                {
                    leftIndent = ParseTwips(previousProperties.Indentation.Left);
                    rightIndent = ParseTwips(previousProperties.Indentation.Right);
                    firstLineIndent = ParseTwips(previousProperties.Indentation.FirstLine);
                    hangingIndent = ParseTwips(previousProperties.Indentation.Hanging);
                }

                if (previousProperties?.Justification?.Val != null)
                {
                    var justificationValue = previousProperties.Justification.Val;
                    justification = justificationValue.InnerText;
                }

                var markerJustification = levelElement.LevelJustification?.Val?.InnerText;

                levels[levelIndex] = new DocxNumberingLevelDefinition
                {
                    Level = levelIndex,
                    MarkerStyle = markerStyle,
                    StartIndex = startIndex,
                    LeftIndentTwips = leftIndent,
                    RightIndentTwips = rightIndent,
                    FirstLineIndentTwips = firstLineIndent,
                    HangingIndentTwips = hangingIndent,
                    Justification = justification,
                    MarkerJustification = markerJustification
                };
            }

            abstractLevels[abstractId] = levels;
        }

        foreach (var instance in numberingPart.Numbering.Elements<W.NumberingInstance>())
        {
            int numberId = instance.NumberID?.Value ?? 0;
            int abstractNumId = instance.AbstractNumId?.Val?.Value ?? 0;

            if (abstractLevels.TryGetValue(abstractNumId, out var instanceLevels))
            {
                // Only the start-override value of each level override is kept; the overrides
                // array is null when the instance has none.
                var overrides = new List<DocxLevelOverride>();
                foreach (var levelOverride in instance.Elements<W.LevelOverride>())
                {
                    int overrideLevel = levelOverride.LevelIndex?.Value ?? 0;
                    int? startOverride = levelOverride.StartOverrideNumberingValue?.Val?.Value;
                    overrides.Add(new DocxLevelOverride
                    {
                        Level = overrideLevel,
                        StartOverride = startOverride
                    });
                }

                // The abstract id, not the instance id, is the first constructor argument, so
                // ListDefinition.NumberId returns the abstract numbering id.
                _listDefinitions[numberId] = new ListDefinition(abstractNumId, instanceLevels, overrides.Count > 0 ? overrides.ToArray() : null);
            }
        }
    }

    /// <summary>
    /// Falls back to a decimal marker starting at 1 when the numbering part, the instance or the
    /// requested level is missing.
    /// </summary>
    private (TextMarkerStyle, int) GetListMarker(int numberId, int level)
    {
        if (_listDefinitions != null && _listDefinitions.TryGetValue(numberId, out var definition) && definition.Levels.TryGetValue(level, out var levelDefinition))
        {
            return (levelDefinition.MarkerStyle, levelDefinition.StartIndex);
        }
        return (TextMarkerStyle.Decimal, 1);
    }

    private ListDefinition GetListDefinition(int numberId)
    {
        if (_listDefinitions != null && _listDefinitions.TryGetValue(numberId, out var definition))
        {
            return definition;
        }

        return null;
    }

    /// <summary>
    /// Example: "720" gives 720, while "1.5" or "abc" give null because int.TryParse rejects them.
    /// </summary>
    private static int? ParseTwips(StringValue value)
    {
        if (value == null)
        {
            return null;
        }

        return int.TryParse(value.Value, out int twips) ? twips : null;
    }

    /// <summary>
    /// Resolves the target from the relationship id first. Any exception during that lookup is
    /// swallowed, leaving the target null. The anchor is the fallback, prefixed with '#', so anchor
    /// "_Top" becomes "#_Top". Only direct runs are read, and only their text and breaks; tabs and
    /// drawings inside a hyperlink are dropped. No link is added when no inline results.
    /// </summary>
    private void ProcessHyperlink(W.Hyperlink hyperlink, string paragraphStyleId = null)
    {
        string target = null;

        if (hyperlink.Id?.Value != null && _document.MainDocumentPart != null)
        {
            try
            {
                HyperlinkRelationship relationship =
                    _document.MainDocumentPart.HyperlinkRelationships.FirstOrDefault(rel => rel.Id == hyperlink.Id.Value);
                // OriginalString is preferred so a relative target keeps the string it was created
                // from; ToString is the fallback.
                target = relationship?.Uri?.OriginalString ?? relationship?.Uri?.ToString();
            }
            catch { }
        }

        if (target == null && hyperlink.Anchor?.Value != null)
        {
            target = "#" + hyperlink.Anchor.Value;
        }

        var inlines = new List<InlineDraft>();
        foreach (var child in hyperlink.Elements())
        {
            if (child is W.Run run)
            {
                foreach (var runChild in run.Elements())
                {
                    if (runChild is W.Text text && !string.IsNullOrEmpty(text.Text))
                    {
                        var (directInline, directText, runOptions) = DocxFormattingHelpers.FromRunProperties(run.RunProperties);
                        var (styleInline, styleText) = DocxFormattingHelpers.ToInlineFormatting(_styleResolver.ResolveRunProperties(run.RunProperties, paragraphStyleId));
                        var inlineFormatting = DocxFormattingHelpers.MergeInlineFormatting(directInline, styleInline);
                        var textFormatting = DocxFormattingHelpers.MergeTextElementFormatting(directText, styleText);
                        inlines.Add(CreateInline(text.Text, inlineFormatting, textFormatting, runOptions));
                    }
                    else if (runChild is W.Break or W.CarriageReturn)
                    {
                        inlines.Add(new LineBreakInlineDraft(hard: true));
                    }
                }
            }
        }

        if (inlines.Count == 0) return;

        var link = new HyperlinkInlineDraft(target);
        foreach (var inline in inlines)
        {
            link.Inlines.Add(inline);
        }

        _builder.AddInline(link);
    }

    /// <summary>
    /// Takes the first Blip's embed id and resolves it to an image part. It returns without adding
    /// anything when the id is missing, the part is not an ImagePart, the image exceeds
    /// MaxImageBytes, reading throws, or the stream is empty.
    /// </summary>
    private void ProcessDrawing(W.Drawing drawing)
    {
        var embedId = drawing.Descendants<A.Blip>().FirstOrDefault()?.Embed?.Value;
        if (string.IsNullOrEmpty(embedId)) return;

        var imagePart = _document.MainDocumentPart?.GetPartById(embedId) as ImagePart;
        if (imagePart == null) return;

        byte[] bytes;
        try
        {
            using (var stream = imagePart.GetStream(System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                // When the stream can report its length, an oversized image is rejected before any
                // copy. A non-seekable stream is checked only after copying.
                if (_options.MaxImageBytes is long maxBytes && stream.CanSeek && stream.Length > maxBytes) return;

                using (var buffer = new System.IO.MemoryStream())
                {
                    stream.CopyTo(buffer);
                    if (_options.MaxImageBytes is long maxBytesAfterCopy && buffer.Length > maxBytesAfterCopy) return;
                    bytes = buffer.ToArray();
                }
            }
        }
        catch { return; }

        if (bytes.Length == 0) return;

        string contentType = imagePart.ContentType ?? "application/octet-stream";

        // Width and height stay NaN when the extent is missing or its value is not positive, so a
        // drawing without a usable size still produces an image.
        double width = double.NaN;
        double height = double.NaN;
        var extent = drawing.Descendants<DWP.Extent>().FirstOrDefault();
        if (extent != null)
        {
            if (extent.Cx is { } cx && cx.Value > 0)
            {
                width = DocxFormattingHelpers.EmusToPixels(cx);
            }

            if (extent.Cy is { } cy && cy.Value > 0)
            {
                height = DocxFormattingHelpers.EmusToPixels(cy);
            }
        }

        string description = drawing.Descendants<DWP.DocProperties>().FirstOrDefault()?.Description?.Value;
        // An empty description is turned into null so the image carries no empty alternative text.
        if (string.IsNullOrEmpty(description)) description = null;

        _builder.AddInline(new ImageInlineDraft(bytes, contentType, width, height, description));
    }

    /// <summary>
    /// Opens a new list when none is open or the numId differs from the open one; otherwise it only
    /// adjusts the nesting. Example: open at level 0, an item at level 2 adds two nested lists; a
    /// later item at level 0 ends those two lists before AddListItem. Each newly opened level gets
    /// list metadata and level formatting.
    /// </summary>
    private void ProcessListParagraph(W.Paragraph paragraph, W.ParagraphProperties properties, int numberId, int level)
    {
        if (!_inList || numberId != _currentListNumberId)
        {
            CloseList();

            // The outer list always uses the level-0 marker, even when the first item sits deeper;
            // the loop further down opens the deeper levels.
            var (markerStyle, startIndex) = GetListMarker(numberId, 0);
            _builder.StartList(markerStyle, startIndex);

            SetListMetadata(numberId);
            // Paragraph properties are passed only when the item itself is at level 0, so its
            // stored list padding attribute can override the outer list's padding only in that
            // case.
            ApplyListLevelFormatting(numberId, 0, level == 0 ? properties : null);
            _inList = true;
            _currentListNumberId = numberId;
            _currentListLevel = 0;

            // Right after StartList the current level is 0, never above the target, so this loop
            // never runs in this branch.
            while (_currentListLevel > level)
            {
                _builder.EndList();
                _currentListLevel--;
            }

            while (_currentListLevel < level)
            {
                int nextLevel = _currentListLevel + 1;
                var (nestedStyle, nestedStart) = GetListMarker(numberId, nextLevel);
                _builder.StartNestedList(nestedStyle, nestedStart);
                SetListMetadata(numberId);
                ApplyListLevelFormatting(numberId, nextLevel, null);
                _currentListLevel = nextLevel;
            }

            _builder.AddListItem();
        }
        else
        {
            while (_currentListLevel > level)
            {
                _builder.EndList();
                _currentListLevel--;
            }

            while (_currentListLevel < level)
            {
                int nextLevel = _currentListLevel + 1;
                var (nestedStyle, nestedStart) = GetListMarker(numberId, nextLevel);
                _builder.StartNestedList(nestedStyle, nestedStart);
                SetListMetadata(numberId);
                ApplyListLevelFormatting(numberId, nextLevel, null);
                _currentListLevel = nextLevel;
            }

            _builder.AddListItem();
        }

        string styleId = _styleResolver.GetParagraphStyleId(properties);

        // The paragraph options returned here are discarded, so list paragraphs get no paragraph
        // format metadata, unlike plain paragraphs.
        var (directBlock, directText, _) = DocxFormattingHelpers.FromParagraphProperties(properties);

        var (styleBlock, _) = DocxFormattingHelpers.ToBlockFormatting(_styleResolver.ResolveParagraphProperties(properties, styleId, _currentTableStyleId));
        var blockFormatting = DocxFormattingHelpers.MergeBlockFormatting(directBlock, styleBlock, null);

        // Margin and text indent come from direct properties only and go on the list item, not the
        // paragraph. Flow direction comes from the merged formatting. All three are cleared from
        // the paragraph formatting further down so they are not applied twice.
        var itemFormatting = new BlockFormatting
        {
            Margin = directBlock.Margin,
            TextIndent = directBlock.TextIndent,
            FlowDirection = blockFormatting.FlowDirection,
        };
        if (HasListItemFormatting(itemFormatting))
        {
            _builder.SetListItemFormatting(itemFormatting);
        }

        // A direct background is applied to both the list item and its paragraph.
        if (directText.BackgroundArgb != null)
        {
            _builder.SetListItemTextElementFormatting(directText);
        }

        // AddParagraph follows AddListItem, so the paragraph is placed inside the item just added.
        _builder.AddParagraph();

        var paragraphFormatting = blockFormatting with { TextIndent = null, Margin = null, FlowDirection = null };
        if (HasBlockFormatting(paragraphFormatting))
        {
            _builder.SetParagraphFormatting(paragraphFormatting);
        }

        if (directText.BackgroundArgb != null)
        {
            _builder.SetParagraphTextElementFormatting(directText);
        }

        ProcessInlines(paragraph, styleId);
    }

    private static bool HasListItemFormatting(BlockFormatting formatting)
    {
        return formatting.Margin != null || formatting.TextIndent != null || formatting.Padding != null ||
               formatting.FlowDirection != null;
    }

    /// <summary>
    /// Converts a level's indents into padding relative to its parent level plus a marker offset.
    /// Example: level 1 left 1440, level 0 left 720, hanging 360 give left padding of
    /// TwipsToPixels(720) and a marker offset of TwipsToPixels(360). It returns (null, null) when
    /// the level is undefined.
    /// </summary>
    private (Thickness?, double?) GetListIndentation(int numberId, int level)
    {
        var definition = GetListDefinition(numberId);
        if (definition == null || !definition.Levels.TryGetValue(level, out var levelDefinition))
        {
            return (null, null);
        }

        int leftIndent = levelDefinition.LeftIndentTwips ?? 0;
        // Negative hanging values are clamped to 0, which means no marker offset.
        int hangingIndent = Math.Max(0, levelDefinition.HangingIndentTwips ?? 0);

        int parentLeftIndent = 0;
        if (level > 0 && definition.Levels.TryGetValue(level - 1, out var parentDefinition))
        {
            parentLeftIndent = parentDefinition.LeftIndentTwips ?? 0;
        }

        // A level indented less than its parent gives 0 here and hence no padding, not negative
        // padding.
        int relativeIndent = Math.Max(0, leftIndent - parentLeftIndent);

        Thickness? padding = null;
        if (relativeIndent > 0)
        {
            padding = new Thickness(DocxFormattingHelpers.TwipsToPixels(relativeIndent), 0, 0, 0);
        }

        double? markerOffset = null;
        if (hangingIndent > 0)
        {
            markerOffset = DocxFormattingHelpers.TwipsToPixels(hangingIndent);
        }

        return (padding, markerOffset);
    }

    /// <summary>
    /// Applies padding, marker offset and marker alignment to the list just opened on the builder.
    /// Padding from the stored list attribute on the paragraph properties wins over the padding
    /// computed from the numbering level.
    /// </summary>
    private void ApplyListLevelFormatting(int numberId, int level, W.ParagraphProperties properties)
    {
        var (levelPadding, markerOffset) = GetListIndentation(numberId, level);

        Thickness? padding = null;
        var storedPadding = properties != null ? DocxFormattingHelpers.ReadListPaddingAttribute(properties) : null;
        padding = storedPadding ?? levelPadding;
        if (padding.HasValue)
        {
            _builder.SetListBlockFormatting(new BlockFormatting { Padding = padding });
        }

        if (markerOffset.HasValue)
        {
            _builder.SetListMarkerOffset(markerOffset.Value);
        }

        var definition = GetListDefinition(numberId);
        if (definition != null &&
            definition.Levels.TryGetValue(level, out var levelDefinition) &&
            TryParseMarkerAlignment(levelDefinition.MarkerJustification, out TextAlignment alignment))
        {
            _builder.SetListMarkerAlignment(alignment);
        }
    }

    /// <summary>
    /// Case-insensitive. Only "right" and "center" give an alignment; "left", "start", null or any
    /// other value return false, and no alignment call is made.
    /// </summary>
    private static bool TryParseMarkerAlignment(string justification, out TextAlignment alignment)
    {
        switch (justification?.ToLowerInvariant())
        {
            case "right":
                alignment = TextAlignment.Right;
                return true;
            case "center":
                alignment = TextAlignment.Center;
                return true;
            default:
                alignment = TextAlignment.Left;
                return false;
        }
    }

    /// <summary>
    /// True when any block field is set; used for list paragraphs after the item-level fields have
    /// been removed.
    /// </summary>
    private static bool HasBlockFormatting(BlockFormatting formatting)
    {
        return formatting.TextAlignment != null || formatting.LineHeight != null || formatting.TextIndent != null ||
               formatting.Margin != null || formatting.BorderThickness != null || formatting.TabStopPositions != null ||
               formatting.FlowDirection != null || formatting.Padding != null || formatting.BorderBrushArgb != null;
    }

    /// <summary>
    /// Ends each nested list, then the outer one, and resets the tracking fields. It does nothing
    /// when no list is open. Example: a list open at level 2 needs three EndList calls.
    /// </summary>
    private void CloseList()
    {
        if (_inList)
        {
            while (_currentListLevel > 0)
            {
                _builder.EndList();
                _currentListLevel--;
            }

            _builder.EndList();

            _inList = false;
            _currentListNumberId = -1;
            _currentListLevel = -1;
        }
    }

    /// <summary>
    /// Copies the level definitions into a list sorted by level index, since dictionary enumeration
    /// order need not follow levels. It records both the abstract id (definition.NumberId) and the
    /// instance id, and does nothing for an undefined numId.
    /// </summary>
    private void SetListMetadata(int numberId)
    {
        var definition = GetListDefinition(numberId);
        if (definition == null)
        {
            return;
        }

        var levels = new List<DocxNumberingLevelDefinition>(definition.Levels.Count);
        foreach (var levelDefinition in definition.Levels.Values)
        {
            levels.Add(levelDefinition);
        }

        levels.Sort((DocxNumberingLevelDefinition left, DocxNumberingLevelDefinition right) =>
        {
            return left.Level.CompareTo(right.Level);
        });

        _builder.SetListFormatMetadata(new ListMetadata
        {
            AbstractNumberId = definition.NumberId,
            NumberingDefinitionId = numberId,
            LevelDefinitions = [.. levels],
            LevelOverrides = definition.LevelOverrides,
        });
    }

    /// <summary>
    /// Emits one table: style lookup, table margins and borders, default cell margins, column
    /// widths, metadata and interior borders, then the rows. All table-level Set calls come between
    /// StartTable and the first row.
    /// </summary>
    private void ProcessTable(W.Table table)
    {
        _builder.StartTable();

        var properties = table.GetFirstChild<W.TableProperties>();
        var declaredStyleId = properties?.TableStyle?.Val?.Value;

        string styleId = declaredStyleId;
        // A table without a declared style falls back to the document's default table style, which
        // may be null. The metadata below still receives only the declared id.
        if (string.IsNullOrWhiteSpace(styleId))
        {
            EnsureTableStyles();
            styleId = _defaultTableStyleId;
        }

        // The return value is ignored. When no style is found, tableStyle stays default:
        // HasBorders false, no cell margins and zero inside widths, so the fallbacks below do
        // nothing.
        TryGetTableStyle(styleId, out var tableStyle);
        BlockFormatting blockFormatting = default;
        bool hasBlockFormatting = false;

        var marginTop = GetMarginAttribute(properties, TableMarginTopAttribute);
        var marginLeft = GetMarginAttribute(properties, TableMarginLeftAttribute);
        var marginRight = GetMarginAttribute(properties, TableMarginRightAttribute);
        var marginBottom = GetMarginAttribute(properties, TableMarginBottomAttribute);

        // The left margin comes from the custom attribute, else from a positive tblInd; other
        // missing sides become 0. Example: tblInd 200 with no attributes gives left
        // TwipsToPixels(200) and TwipsToPixels(0) elsewhere.
        if (marginTop.HasValue || marginLeft.HasValue || marginRight.HasValue || marginBottom.HasValue ||
            (properties?.TableIndentation?.Width != null && properties.TableIndentation.Width.Value > 0))
        {
            int leftTwips = marginLeft ?? properties?.TableIndentation?.Width?.Value ?? 0;
            blockFormatting = blockFormatting with
            {
                Margin = new Thickness(
                    DocxFormattingHelpers.TwipsToPixels(leftTwips),
                    DocxFormattingHelpers.TwipsToPixels(marginTop ?? 0),
                    DocxFormattingHelpers.TwipsToPixels(marginRight ?? 0),
                    DocxFormattingHelpers.TwipsToPixels(marginBottom ?? 0)),
            };
            hasBlockFormatting = true;
        }

        // Direct borders come first. With includeDefault false, four single, size-4, auto-colored
        // borders count as none, so a style's borders can replace them.
        bool hasBorders = TryGetTableBorders(properties?.TableBorders, out var borderThickness, out var borderColor, false);
        if (!hasBorders && tableStyle.HasBorders)
        {
            borderThickness = tableStyle.BorderThickness.Value;
            borderColor = tableStyle.BorderBrushArgb;
            hasBorders = true;
        }

        if (hasBorders)
        {
            blockFormatting = blockFormatting with { BorderThickness = borderThickness, BorderBrushArgb = borderColor, };
            hasBlockFormatting = true;
        }

        if (hasBlockFormatting)
        {
            _builder.SetTableBlockFormatting(blockFormatting);
        }

        // Default cell margins come from the table's own tblCellMar, else from the style. The
        // twips array is kept for metadata in the order top, left, bottom, right.
        var cellMargin = GetTableCellMargins(properties);
        var cellMarginTwips = ToTwipsArray(cellMargin);
        if (cellMargin == null && tableStyle.DefaultCellMarginTwips != null)
        {
            cellMarginTwips = tableStyle.DefaultCellMarginTwips;
            cellMargin = FromTwipsArray(cellMarginTwips);
        }

        var grid = table.GetFirstChild<W.TableGrid>();
        int[] gridColumnTwips = null;
        if (grid != null)
        {
            var columnWidths = new List<double>();
            var columnTwips = new List<int>();
            // Grid columns whose width is missing or not an integer are skipped, so the widths
            // list can be shorter than the grid.
            foreach (var column in grid.Elements<W.GridColumn>())
            {
                if (column.Width != null &&
                    int.TryParse(column.Width, out int twips))
                {
                    columnWidths.Add(DocxFormattingHelpers.TwipsToPixels(twips));
                    columnTwips.Add(twips);
                }
            }

            // The column-definitions attribute wins when it parses and its count matches the
            // parsed grid columns; otherwise plain pixel widths from the grid are used.
            var columnDefinitions = ParseColumnDefinitions(properties, columnWidths.Count);
            if (columnDefinitions != null)
            {
                _builder.SetTableColumnWidths(columnDefinitions);
            }
            else if (columnWidths.Count > 0)
            {
                _builder.SetTableColumns(columnWidths);
            }
            if (columnTwips.Count > 0)
            {
                gridColumnTwips = [.. columnTwips];
            }
        }

        if (TryBuildTableMetadata(properties, declaredStyleId, gridColumnTwips, cellMarginTwips, out var metadata))
        {
            _builder.SetTableFormatMetadata(metadata);
        }

        var interiorBorders = GetInteriorBorders(properties?.TableBorders, in tableStyle);
        if (interiorBorders.HasAny)
        {
            // The builder takes one interior width, so the larger of the horizontal and vertical
            // widths is used for both.
            double interiorWidth = Math.Max(interiorBorders.InsideHorizontalWidth, interiorBorders.InsideVerticalWidth);
            uint? interiorColor = interiorBorders.ColorArgb;
            _builder.SetTableInteriorBorders(interiorWidth, interiorColor);
        }

        // Style id and merge info are swapped in for this table's rows and restored in finally, so
        // a nested table processed inside a cell leaves the outer table's state intact even if an
        // exception is thrown.
        string previousStyleId = _currentTableStyleId;
        TableMergeInfo previousMergeInfo = _currentMergeInfo;
        try
        {
            _currentTableStyleId = styleId;
            _currentMergeInfo = BuildMergeInfo(table);

            foreach (var row in table.Elements<W.TableRow>())
            {
                ProcessTableRow(row, cellMargin);
            }
        }
        finally
        {
            _currentTableStyleId = previousStyleId;
            _currentMergeInfo = previousMergeInfo;
        }

        _builder.EndTable();
    }

    /// <summary>
    /// Precomputes column and row spans in one pass over all rows, tracking grid columns through
    /// gridSpan. Example: a cell with vMerge="restart" at column 0 followed, in the next row, by a
    /// vMerge cell at column 0 gives the first cell span (1, 2) and marks the second as a
    /// continuation.
    /// </summary>
    private static TableMergeInfo BuildMergeInfo(W.Table table)
    {
        var mergeInfo = new TableMergeInfo();
        var openMerges = new Dictionary<int, W.TableCell>();

        foreach (var row in table.Elements<W.TableRow>())
        {
            int columnIndex = 0;
            foreach (var cell in row.Elements<W.TableCell>())
            {
                var cellProperties = cell.TableCellProperties;

                // A gridSpan below 1 is treated as 1, so columnIndex always advances.
                int columnSpan = cellProperties?.GridSpan?.Val?.Value ?? 1;
                if (columnSpan < 1) columnSpan = 1;

                var verticalMerge = cellProperties?.VerticalMerge;
                string mergeValue = verticalMerge?.Val?.InnerText;
                // A vMerge with no value, or any value other than "restart", counts as a
                // continuation; only "restart" opens a merge.
                bool continuesMerge = verticalMerge != null && !string.Equals(mergeValue, "restart", StringComparison.Ordinal);
                bool restartsMerge = verticalMerge != null && string.Equals(mergeValue, "restart", StringComparison.Ordinal);

                if (continuesMerge)
                {
                    // A continuation extends only a restart cell that began at the same column
                    // index. Without one it is still marked as a continuation, so its content is
                    // never emitted.
                    if (openMerges.TryGetValue(columnIndex, out var restartCell) &&
                        mergeInfo.CellSpans.TryGetValue(restartCell, out var span))
                    {
                        mergeInfo.CellSpans[restartCell] = (span.ColumnSpan, span.RowSpan + 1);
                    }
                    mergeInfo.ContinuationCells.Add(cell);
                }
                else
                {
                    // A cell that does not continue a merge closes every open merge on the columns
                    // it covers, so a later vMerge cell there cannot extend an older restart.
                    mergeInfo.CellSpans[cell] = (columnSpan, 1);
                    for (int spannedColumn = columnIndex; spannedColumn < columnIndex + columnSpan; spannedColumn++)
                    {
                        openMerges.Remove(spannedColumn);
                    }
                    if (restartsMerge)
                    {
                        openMerges[columnIndex] = cell;
                    }
                }

                columnIndex += columnSpan;
            }
        }

        return mergeInfo;
    }

    /// <summary>
    /// The row background comes from a custom attribute. The row height is converted from twips and
    /// set only when positive. Continuation cells are skipped because the restart cell's RowSpan
    /// already covers them.
    /// </summary>
    private void ProcessTableRow(W.TableRow row, Thickness? defaultCellMargin)
    {
        _builder.StartTableRow();

        var background = GetRowBackground(row);
        if (background != null)
        {
            _builder.SetTableRowTextElementFormatting(new TextElementFormatting { BackgroundArgb = background.Value });
        }

        var rowHeight = row.GetFirstChild<W.TableRowProperties>()
            ?.GetFirstChild<W.TableRowHeight>();
        if (rowHeight?.Val != null)
        {
            double height = DocxFormattingHelpers.TwipsToPixels((int)rowHeight.Val.Value);
            if (height > 0)
            {
                _builder.SetTableRowHeight(height);
            }
        }

        foreach (var cell in row.Elements<W.TableCell>())
        {
            if (_currentMergeInfo?.ContinuationCells.Contains(cell) == true)
            {
                continue;
            }

            ProcessTableCell(cell, defaultCellMargin);
        }

        _builder.EndTableRow();
    }

    /// <summary>
    /// Any open list is ended on entry and on exit, so lists never continue across cell boundaries.
    /// Cell margins come from the cell's tcMar, else from the table default. Spans are set only
    /// when larger than 1, and only center and bottom vertical alignment are passed on.
    /// </summary>
    private void ProcessTableCell(W.TableCell cell, Thickness? defaultCellMargin)
    {
        _builder.StartTableCell();
        CloseList();

        var properties = cell.TableCellProperties;

        if (properties != null)
        {
            if (properties.Shading?.Fill != null)
            {
                // The background is set only when the fill parses as a hex color; otherwise the
                // cell keeps the builder default.
                uint? background = DocxFormattingHelpers.ParseHexColor(properties.Shading.Fill.Value);
                if (background.HasValue)
                {
                    _builder.SetTableCellBackground(background.Value);
                }
            }

            if (properties.TableCellBorders != null)
            {
                var borders = properties.TableCellBorders;
                double top = GetBorderWidth(borders.TopBorder);
                double left = GetBorderWidth(borders.LeftBorder);
                double bottom = GetBorderWidth(borders.BottomBorder);
                double right = GetBorderWidth(borders.RightBorder);
                if (top > 0 || left > 0 || bottom > 0 || right > 0)
                {
                    var thickness = new Thickness(left, top, right, bottom);

                    // The first side with a color supplies the color for all four borders.
                    uint? borderColor = GetBorderColor(borders.TopBorder)
                        ?? GetBorderColor(borders.LeftBorder)
                        ?? GetBorderColor(borders.BottomBorder)
                        ?? GetBorderColor(borders.RightBorder);
                    _builder.SetTableCellBorders(thickness, borderColor, null);
                }
            }
        }

        Thickness? margin;
        var cellMargin = GetCellMargins(properties);
        margin = cellMargin ?? defaultCellMargin;
        if (margin.HasValue)
        {
            // The margin goes in on a separate SetTableCellBorders call with null thickness and
            // color.
            _builder.SetTableCellBorders(null, null, margin);
        }

        if (_currentMergeInfo != null && _currentMergeInfo.CellSpans.TryGetValue(cell, out var span))
        {
            if (span.ColumnSpan > 1 || span.RowSpan > 1)
            {
                _builder.SetTableCellSpan(span.ColumnSpan, span.RowSpan);
            }
        }

        var verticalAlignment = properties?.TableCellVerticalAlignment?.Val;
        if (verticalAlignment != null)
        {
            if (verticalAlignment.Value == W.TableVerticalAlignmentValues.Center)
            {
                _builder.SetTableCellVerticalAlignment(VerticalAlignment.Center);
            }
            else if (verticalAlignment.Value == W.TableVerticalAlignmentValues.Bottom)
            {
                _builder.SetTableCellVerticalAlignment(VerticalAlignment.Bottom);
            }
        }

        // Only paragraphs and nested tables inside a cell are processed; other cell children are
        // ignored.
        foreach (var child in cell.Elements())
        {
            if (child is W.Paragraph paragraph)
            {
                ProcessParagraph(paragraph);
            }
            else if (child is W.Table nestedTable)
            {
                CloseList();
                ProcessTable(nestedTable);
            }
        }

        CloseList();
        _builder.EndTableCell();
    }

    /// <summary>
    /// Collects preferred width and unit, layout type, cell spacing, grid column twips and cell
    /// margin twips. It returns false, with null metadata, when none of them is present.
    /// </summary>
    private bool TryBuildTableMetadata(W.TableProperties properties, string styleId, int[] gridColumnTwips, int[] cellMarginTwips, out TableFormatMetadata metadata)
    {
        metadata = null;

        int? width = null;
        string widthType = null;
        if (properties?.TableWidth != null)
        {
            if (properties.TableWidth.Width != null && int.TryParse(properties.TableWidth.Width.Value, out int parsedWidth))
            {
                width = parsedWidth;
            }

            // The unit type is lowercased, for example "dxa" or "pct".
            widthType = properties.TableWidth.Type?.InnerText?.ToLowerInvariant();
        }

        string layout = null;
        var layoutType = properties?.TableLayout?.Type?.Value;
        if (layoutType == W.TableLayoutValues.Fixed)
        {
            layout = "fixed";
        }
        else if (layoutType == W.TableLayoutValues.Autofit)
        {
            layout = "autofit";
        }

        int? cellSpacing = null;
        if (properties?.TableCellSpacing?.Width != null &&
            int.TryParse(properties.TableCellSpacing.Width.Value, out int parsedSpacing))
        {
            cellSpacing = parsedSpacing;
        }

        // Cell margins count only as a full four-value array, matching what ToTwipsArray produces.
        if (string.IsNullOrWhiteSpace(styleId) && !width.HasValue && string.IsNullOrWhiteSpace(widthType) &&
            string.IsNullOrWhiteSpace(layout) &&
            (gridColumnTwips is not { Length: > 0 }) &&
            !cellSpacing.HasValue &&
            (cellMarginTwips is not { Length: 4 }))
        {
            return false;
        }

        metadata = new TableFormatMetadata
        {
            StyleId = styleId,
            PreferredTableWidthTwips = width,
            PreferredTableWidthUnitType = widthType,
            TableLayoutType = layout,
            GridColumnWidthsTwips = gridColumnTwips,
            PreferredCellSpacingTwips = cellSpacing,
            CellMarginTwips = cellMarginTwips,
        };
        return true;
    }

    /// <summary>
    /// Looks up tblCellMar by local name instead of a typed property, then parses it with the same
    /// code used for cell margins.
    /// </summary>
    private static Thickness? GetTableCellMargins(W.TableProperties properties)
    {
        if (properties == null)
        {
            return null;
        }

        var margins = FindChild(properties, "tblCellMar");
        if (margins == null)
        {
            return null;
        }

        return ParseMargins(margins);
    }

    private static Thickness? GetCellMargins(W.TableCellProperties properties)
    {
        if (properties == null)
        {
            return null;
        }

        var margins = FindChild(properties, "tcMar");
        if (margins == null)
        {
            return null;
        }

        return ParseMargins(margins);
    }

    /// <summary>
    /// Returns the first direct child with the given local name, in any namespace, compared
    /// ordinally; it returns null when none matches.
    /// </summary>
    private static OpenXmlElement FindChild(OpenXmlElement element, string localName)
    {
        for (int index = 0; index < element.ChildElements.Count; index++)
        {
            var child = element.ChildElements[index];
            if (string.Equals(child.LocalName, localName, StringComparison.Ordinal))
            {
                return child;
            }
        }

        return null;
    }

    /// <summary>
    /// Left falls back to "start" and right to "end". Missing sides become 0, and the result is
    /// null only when all four sides are missing. Example: top 100 and start 50 give left
    /// TwipsToPixels(50), top TwipsToPixels(100) and 0 for the rest.
    /// </summary>
    private static Thickness? ParseMargins(OpenXmlElement element)
    {
        int? top = ReadMarginTwips(element, "top");
        int? left = ReadMarginTwips(element, "left") ?? ReadMarginTwips(element, "start");
        int? right = ReadMarginTwips(element, "right") ?? ReadMarginTwips(element, "end");
        int? bottom = ReadMarginTwips(element, "bottom");

        if (!top.HasValue && !left.HasValue && !right.HasValue && !bottom.HasValue)
        {
            return null;
        }

        return new Thickness(
            DocxFormattingHelpers.TwipsToPixels(left ?? 0),
            DocxFormattingHelpers.TwipsToPixels(top ?? 0),
            DocxFormattingHelpers.TwipsToPixels(right ?? 0),
            DocxFormattingHelpers.TwipsToPixels(bottom ?? 0));
    }

    /// <summary>
    /// Array order is top, left, bottom, right, and FromTwipsArray reads it back in the same order,
    /// so the two convert between Thickness and twips consistently.
    /// </summary>
    private static int[] ToTwipsArray(Thickness? thickness)
    {
        if (thickness == null)
        {
            return null;
        }

        var value = thickness.Value;
        return new int[]
        {
           DocxFormattingHelpers.PixelsToTwips(value.Top),
           DocxFormattingHelpers.PixelsToTwips(value.Left),
           DocxFormattingHelpers.PixelsToTwips(value.Bottom),
           DocxFormattingHelpers.PixelsToTwips(value.Right)
        };
    }

    /// <summary>
    /// Arrays shorter than four entries are rejected as null rather than indexed.
    /// </summary>
    private static Thickness? FromTwipsArray(int[] twips)
    {
        if (twips == null || twips.Length < 4)
        {
            return null;
        }

        return new Thickness(
            DocxFormattingHelpers.TwipsToPixels(twips[1]),
            DocxFormattingHelpers.TwipsToPixels(twips[0]),
            DocxFormattingHelpers.TwipsToPixels(twips[3]),
            DocxFormattingHelpers.TwipsToPixels(twips[2]));
    }

    /// <summary>
    /// A type other than "dxa", such as "pct", returns null at once. With no type or "dxa", the "w"
    /// attribute is tried, then "width". If neither parses, the scan moves on to a later child with
    /// the same name.
    /// </summary>
    private static int? ReadMarginTwips(OpenXmlElement element, string side)
    {
        for (int index = 0; index < element.ChildElements.Count; index++)
        {
            var child = element.ChildElements[index];

            if (string.Equals(child.LocalName, side, StringComparison.Ordinal))
            {
                string type = GetAttributeValue(child, "type");
                if (!string.IsNullOrEmpty(type) && !string.Equals(type, "dxa", StringComparison.OrdinalIgnoreCase))
                    return null;

                string widthValue = GetAttributeValue(child, "w");
                if (!string.IsNullOrEmpty(widthValue) && int.TryParse(widthValue, out int twips))
                    return twips;

                string legacyWidth = GetAttributeValue(child, "width");
                if (!string.IsNullOrEmpty(legacyWidth) && int.TryParse(legacyWidth, out twips))
                    return twips;
            }
        }

        return null;
    }

    /// <summary>
    /// Loads styles on first use and fills in cell margins inherited through basedOn when the style
    /// has none. If the id is unknown but an ancestor chain yields margins, it still returns true
    /// with a style holding only those margins.
    /// </summary>
    private bool TryGetTableStyle(string styleId, out TableStyleFormatting style)
    {
        style = default;

        if (string.IsNullOrWhiteSpace(styleId))
            return false;

        EnsureTableStyles();

        if (_tableStyles == null)
            return false;

        bool found = _tableStyles.TryGetValue(styleId, out style);

        if (style.DefaultCellMarginTwips == null && TryGetInheritedCellMargins(styleId, out var inheritedMargins))
        {
            style = style with { DefaultCellMarginTwips = inheritedMargins };
            found = true;
        }

        return found;
    }

    /// <summary>
    /// Walks the basedOn chain and returns the nearest ancestor's cell margins. The visited set,
    /// seeded with the starting id, stops cycles: for A based on B and B based on A, the walk
    /// checks B and then halts at A.
    /// </summary>
    private bool TryGetInheritedCellMargins(string styleId, out int[] cellMarginTwips)
    {
        cellMarginTwips = null;

        if (_tableStyleBasedOn == null || _tableStyles == null)
            return false;

        var visited = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { styleId };

        string baseStyleId = _tableStyleBasedOn.TryGetValue(styleId, out var basedOn) ? basedOn : null;

        while (!string.IsNullOrWhiteSpace(baseStyleId) && visited.Add(baseStyleId))
        {
            if (_tableStyles.TryGetValue(baseStyleId, out var baseStyle) && baseStyle.DefaultCellMarginTwips != null)
            {
                cellMarginTwips = baseStyle.DefaultCellMarginTwips;
                return true;
            }

            baseStyleId = _tableStyleBasedOn.TryGetValue(baseStyleId, out var nextBasedOn) ? nextBasedOn : null;
        }

        return false;
    }

    /// <summary>
    /// Reads table styles once. Each table-type style records its basedOn link, and if it has
    /// tblPr, its outer borders, inside borders and cell margins. A later default style replaces an
    /// earlier one as the default id.
    /// </summary>
    private void EnsureTableStyles()
    {
        if (_tableStyles != null)
        {
            return;
        }

        _tableStyles = new Dictionary<string, TableStyleFormatting>(StringComparer.OrdinalIgnoreCase);
        _tableStyleBasedOn = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        W.Styles styles = _document.MainDocumentPart?.StyleDefinitionsPart?.Styles;
        if (styles == null)
        {
            return;
        }

        foreach (var style in styles.Elements<W.Style>())
        {
            if (style.Type?.Value != W.StyleValues.Table)
            {
                continue;
            }

            string styleId = style.StyleId?.Value;
            if (string.IsNullOrWhiteSpace(styleId))
            {
                continue;
            }

            // The basedOn link is recorded even for styles without tblPr, so inheritance walks can
            // pass through them.
            _tableStyleBasedOn[styleId] = style.BasedOn?.Val?.Value;

            var tableProperties = FindChild(style, "tblPr");
            if (tableProperties == null)
            {
                if (style.Default?.Value == true)
                {
                    _defaultTableStyleId = styleId;
                }
                continue;
            }

            Thickness? borderThickness = null;
            uint? borderColor = null;
            bool hasBorders = false;

            var borders = FindChild(tableProperties, "tblBorders");
            // includeDefault is true here, so a style's plain single size-4 borders are kept,
            // unlike direct table borders.
            if (TryParseStyleBorders(borders, out var parsedThickness, out var parsedColor, true))
            {
                borderThickness = parsedThickness;
                borderColor = parsedColor;
                hasBorders = true;
            }

            double insideHorizontalWidth = 0;
            double insideVerticalWidth = 0;
            uint? insideColor = null;

            if (borders != null)
            {
                var insideHorizontal = ParseBorderSide(borders, "insideH");
                var insideVertical = ParseBorderSide(borders, "insideV");

                insideHorizontalWidth = insideHorizontal.WidthDip;
                insideVerticalWidth = insideVertical.WidthDip;
                // The horizontal inside color wins; the vertical color is used only when the
                // horizontal side has none.
                insideColor = insideHorizontal.ColorArgb ?? insideVertical.ColorArgb;
            }

            int[] cellMarginTwips = null;
            var cellMargins = FindChild(tableProperties, "tblCellMar");
            if (cellMargins != null)
            {
                cellMarginTwips = ToTwipsArray(ParseMargins(cellMargins));
            }

            _tableStyles[styleId] = new TableStyleFormatting(borderThickness, borderColor, cellMarginTwips, hasBorders, insideHorizontalWidth, insideVerticalWidth, insideColor);

            if (style.Default?.Value == true)
            {
                _defaultTableStyleId = styleId;
            }
        }
    }

    /// <summary>
    /// Raw-attribute version of TryGetTableBorders for style elements found by local name. It fails
    /// when no side has a positive width, or, when includeDefault is false, when all four sides are
    /// default auto borders.
    /// </summary>
    private static bool TryParseStyleBorders(OpenXmlElement borders, out Thickness thickness, out uint? color, bool includeDefault)
    {
        thickness = default;
        color = null;

        if (borders == null)
        {
            return false;
        }

        ParsedBorderSide top = ParseBorderSide(borders, "top");
        ParsedBorderSide left = ParseBorderSide(borders, "left");
        ParsedBorderSide bottom = ParseBorderSide(borders, "bottom");
        ParsedBorderSide right = ParseBorderSide(borders, "right");

        if (top.WidthDip <= 0 && left.WidthDip <= 0 && bottom.WidthDip <= 0 && right.WidthDip <= 0)
        {
            return false;
        }

        bool allDefault =
            top.IsDefaultAuto &&
            left.IsDefaultAuto &&
            bottom.IsDefaultAuto &&
            right.IsDefaultAuto;
        if (!includeDefault && allDefault)
        {
            return false;
        }

        thickness = new Thickness(left.WidthDip, top.WidthDip, right.WidthDip, bottom.WidthDip);

        color = top.ColorArgb ?? left.ColorArgb ?? bottom.ColorArgb ?? right.ColorArgb;

        return true;
    }

    /// <summary>
    /// Reads one border side by attribute local name. "nil" and "none" give width 0. The sz value
    /// is in eighths of a point and converted at 96/72: sz 4 is 0.5 pt, about 0.667 pixels, and sz
    /// 12 is 1.5 pt, 2 pixels. An unparseable sz gives width 0.
    /// </summary>
    private static ParsedBorderSide ParseBorderSide(OpenXmlElement borders, string side)
    {
        var border = FindChild(borders, side);
        if (border == null)
        {
            return default;
        }

        string value = GetAttributeValue(border, "val");

        // nil and none explicitly mean no border.
        if (string.Equals(value, "nil", StringComparison.OrdinalIgnoreCase) ||
            string.Equals(value, "none", StringComparison.OrdinalIgnoreCase))
        {
            return new ParsedBorderSide(0, null, false);
        }

        int size = 0;
        string sizeValue = GetAttributeValue(border, "sz");
        if (!string.IsNullOrEmpty(sizeValue))
        {
            _ = int.TryParse(sizeValue, out size);
        }

        double width = size > 0 ? size / 8.0 * 96.0 / 72.0 : 0;
        string colorValue = GetAttributeValue(border, "color");
        uint? color = !string.IsNullOrWhiteSpace(colorValue)
            ? DocxFormattingHelpers.ParseHexColor(colorValue)
            : null;

        string space = GetAttributeValue(border, "space");

        // Same default test as IsDefaultBorder: single, size 4, no color or "auto", and no or zero
        // space.
        bool isDefaultAuto = string.Equals(value, "single", StringComparison.OrdinalIgnoreCase) && size == 4 &&
                  (string.IsNullOrEmpty(colorValue) || string.Equals(colorValue, "auto", StringComparison.OrdinalIgnoreCase)) &&
                  (string.IsNullOrEmpty(space) || space == "0");

        return new ParsedBorderSide(width, color, isDefaultAuto);
    }

    /// <summary>
    /// Returns the first attribute with the given local name in any namespace, or null; matching is
    /// ordinal and case-sensitive.
    /// </summary>
    private static string GetAttributeValue(OpenXmlElement element, string localName)
    {
        var attributes = element.GetAttributes();
        for (int index = 0; index < attributes.Count; index++)
        {
            var attribute = attributes[index];
            if (string.Equals(attribute.LocalName, localName, StringComparison.Ordinal))
            {
                return attribute.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Uses the table's own inside borders unless both are default single size-4 borders, or both
    /// widths are 0; it then falls back to the style's inside widths. Missing colors become opaque
    /// black, 0xFF000000. It returns default, with HasAny false, when neither source has width.
    /// </summary>
    private TableInteriorBorders GetInteriorBorders(W.TableBorders borders, in TableStyleFormatting tableStyle)
    {
        bool isDefault = borders != null && IsDefaultBorder(borders.InsideHorizontalBorder) && IsDefaultBorder(borders.InsideVerticalBorder);

        if (borders != null && !isDefault)
        {
            double horizontalWidth = GetBorderWidth(borders.InsideHorizontalBorder);
            double verticalWidth = GetBorderWidth(borders.InsideVerticalBorder);

            if (horizontalWidth > 0 || verticalWidth > 0)
            {
                uint? horizontalColor = GetBorderColor(borders.InsideHorizontalBorder);
                uint? verticalColor = GetBorderColor(borders.InsideVerticalBorder);
                return new TableInteriorBorders(horizontalWidth, verticalWidth, horizontalColor ?? verticalColor ?? 0xFF000000u);
            }
        }

        if (tableStyle.InsideHorizontalWidth > 0 || tableStyle.InsideVerticalWidth > 0)
        {
            return new TableInteriorBorders(
                tableStyle.InsideHorizontalWidth,
                tableStyle.InsideVerticalWidth,
                tableStyle.InsideBorderArgb ?? 0xFF000000u);
        }

        return default;
    }

    /// <summary>
    /// Same sz formula as ParseBorderSide; a missing border or size gives 0.
    /// </summary>
    private static double GetBorderWidth(W.BorderType border)
    {
        if (border?.Size == null)
        {
            return 0;
        }

        return border.Size.Value / 8.0 * 96.0 / 72.0;
    }

    private static uint? GetBorderColor(W.BorderType border)
    {
        if (border?.Color == null)
        {
            return null;
        }

        return DocxFormattingHelpers.ParseHexColor(border.Color.Value);
    }

    /// <summary>
    /// Typed counterpart of TryParseStyleBorders, used for direct table borders; color is taken
    /// from the first side that has one.
    /// </summary>
    private static bool TryGetTableBorders(W.TableBorders borders, out Thickness thickness, out uint? color, bool includeDefault = false)
    {
        thickness = default;
        color = null;

        if (borders == null)
        {
            return false;
        }

        double top = GetBorderWidth(borders.TopBorder);
        double left = GetBorderWidth(borders.LeftBorder);
        double bottom = GetBorderWidth(borders.BottomBorder);
        double right = GetBorderWidth(borders.RightBorder);

        if (top <= 0 && left <= 0 && bottom <= 0 && right <= 0)
        {
            return false;
        }

        bool allDefault = IsDefaultBorder(borders.TopBorder) &&
                  IsDefaultBorder(borders.LeftBorder) &&
                  IsDefaultBorder(borders.BottomBorder) &&
                  IsDefaultBorder(borders.RightBorder);
        if (!includeDefault && allDefault)
        {
            return false;
        }

        thickness = new Thickness(left, top, right, bottom);

        color = GetBorderColor(borders.TopBorder)
            ?? GetBorderColor(borders.LeftBorder)
            ?? GetBorderColor(borders.BottomBorder)
            ?? GetBorderColor(borders.RightBorder);

        return true;
    }

    /// <summary>
    /// A null side returns false, so a table missing any outer side never counts as all-default in
    /// TryGetTableBorders.
    /// </summary>
    private static bool IsDefaultBorder(W.BorderType border)
    {
        if (border == null)
        {
            return false;
        }

        bool isSingle = border.Val?.Value == W.BorderValues.Single;

        bool isDefaultSize = border.Size != null && border.Size.Value == 4;

        string color = border.Color?.Value;
        bool isAutoColor = string.IsNullOrEmpty(color) || string.Equals(color, "auto", StringComparison.OrdinalIgnoreCase);

        bool hasNoSpace = border.Space == null || border.Space.Value == 0;

        return isSingle && isDefaultSize && isAutoColor && hasNoSpace;
    }

    /// <summary>
    /// The value must be a plain decimal integer in invariant culture. Hex text such as "FFEEDDCC"
    /// fails to parse, and the row gets no background.
    /// </summary>
    private static uint? GetRowBackground(W.TableRow row)
    {
        foreach (var attribute in row.ExtendedAttributes)
        {
            if (attribute.LocalName == TableRowBackgroundAttribute &&
                attribute.NamespaceUri == DocxNamespace &&
                uint.TryParse(attribute.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out uint argb))
            {
                return argb;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first matching attribute that parses as an integer; a non-numeric duplicate is
    /// skipped.
    /// </summary>
    private static int? GetMarginAttribute(W.TableProperties properties, string localName)
    {
        if (properties is null) return null;
        foreach (var attribute in properties.ExtendedAttributes)
        {
            if (attribute.LocalName == localName && attribute.NamespaceUri == DocxNamespace &&
                int.TryParse(attribute.Value, out int twips))
                return twips;
        }
        return null;
    }

    /// <summary>
    /// Example: "star:1; px:120" with two grid columns gives Star 1 and Pixel 120. A count that
    /// differs from a positive expectedCount, an unknown unit or a bad number rejects the whole
    /// list. Every value is raised to at least 1.
    /// </summary>
    private static TableColumnWidth[] ParseColumnDefinitions(W.TableProperties properties, int expectedCount)
    {
        if (properties is null) return null;

        string definitions = null;
        foreach (var attribute in properties.ExtendedAttributes)
        {
            if (attribute.LocalName == TableColumnDefinitionsAttribute && attribute.NamespaceUri == DocxNamespace)
            {
                definitions = attribute.Value;
                break;
            }
        }

        if (string.IsNullOrWhiteSpace(definitions))
            return null;

        string[] parts = definitions.Split(';', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
            return null;

        if (expectedCount > 0 && parts.Length != expectedCount)
            return null;

        var widths = new TableColumnWidth[parts.Length];
        for (int index = 0; index < parts.Length; index++)
        {
            string part = parts[index];
            int separator = part.IndexOf(':');
            // Rejects parts with no unit or no value, such as ":5" or "px:".
            if (separator <= 0 || separator >= part.Length - 1)
                return null;

            string unit = part[..separator].Trim();
            if (!double.TryParse(part[(separator + 1)..].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
                return null;

            GridUnitType unitType;
            if (string.Equals(unit, "star", StringComparison.OrdinalIgnoreCase) || unit == "*")
            {
                unitType = GridUnitType.Star;
                value = Math.Max(1, value);
            }
            else if (string.Equals(unit, "auto", StringComparison.OrdinalIgnoreCase))
            {
                unitType = GridUnitType.Auto;
                value = Math.Max(1, value);
            }
            else if (string.Equals(unit, "px", StringComparison.OrdinalIgnoreCase) ||
                     string.Equals(unit, "pixel", StringComparison.OrdinalIgnoreCase))
            {
                unitType = GridUnitType.Pixel;
                value = Math.Max(1, value);
            }
            else
            {
                return null;
            }

            widths[index] = new TableColumnWidth(value, unitType);
        }

        return widths;
    }

    /// <summary>
    /// Immutable pairing of an abstract numbering id with its level definitions and optional start
    /// overrides; the levels dictionary may be shared by several instances of the same abstract
    /// numbering.
    /// </summary>
    private sealed class ListDefinition
    {
        public ListDefinition(int numberId, Dictionary<int, DocxNumberingLevelDefinition> levels, DocxLevelOverride[] levelOverrides)
        {
            _numberId = numberId;
            _levels = levels;
            _levelOverrides = levelOverrides;
        }

        public int NumberId { get => _numberId; }
        public Dictionary<int, DocxNumberingLevelDefinition> Levels { get => _levels; }
        public DocxLevelOverride[] LevelOverrides { get => _levelOverrides; }
        private readonly int _numberId;
        private readonly Dictionary<int, DocxNumberingLevelDefinition> _levels;
        private readonly DocxLevelOverride[] _levelOverrides;
    }

    /// <summary>
    /// Keyed by the cell elements themselves, so lookups in ProcessTableRow and ProcessTableCell
    /// must use the same element objects the table walk returns.
    /// </summary>
    private sealed class TableMergeInfo
    {
        public readonly Dictionary<W.TableCell, (int ColumnSpan, int RowSpan)> CellSpans = [];
        public readonly HashSet<W.TableCell> ContinuationCells = [];
    }

    /// <summary>
    /// Default value means no border: width 0, no color, not default-auto.
    /// </summary>
    private readonly record struct ParsedBorderSide(
        double WidthDip,
        uint? ColorArgb,
        bool IsDefaultAuto);

    /// <summary>
    /// Resolved style data. BorderThickness is read only when HasBorders is true, and the default
    /// value of the struct stands for "no style".
    /// </summary>
    private readonly record struct TableStyleFormatting(
        Thickness? BorderThickness,
        uint? BorderBrushArgb,
        int[] DefaultCellMarginTwips,
        bool HasBorders,
        double InsideHorizontalWidth,
        double InsideVerticalWidth,
        uint? InsideBorderArgb);

    /// <summary>
    /// HasAny is false for the default value, which tells ProcessTable to skip interior borders.
    /// </summary>
    private readonly record struct TableInteriorBorders(
        double InsideHorizontalWidth,
        double InsideVerticalWidth,
        uint ColorArgb)
    {
        public bool HasAny => InsideHorizontalWidth > 0 || InsideVerticalWidth > 0;
    }
}
