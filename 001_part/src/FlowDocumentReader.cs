/*
 * Reads a forward-only XmlReader, finds the first FlowDocument element, and turns its block and
 * inline elements into calls on a DocumentSnapshotBuilder, whose Build result is returned. Control
 * descends recursively: the document body, sections, list items and table cells all reuse one
 * block loop, while paragraphs hand off to an inline loop. Inlines directly inside a paragraph are
 * added to the builder at once, but inlines nested inside formatting elements or hyperlinks are
 * built as draft objects and attached to their parent draft's Inlines. Every read method shares
 * the one reader, so each must read attributes and IsEmptyElement before advancing, then leave the
 * reader on its own end tag so the caller's loop continues with the next sibling. Elements that
 * are not recognised are skipped along with their content.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Xml;
using Avalonia.Controls;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.Serialization.Authoring;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Formatting;

/// <summary>
/// Streams a XAML FlowDocument subset into a <see cref="DocumentSnapshot"/> via <see cref="DocumentSnapshotBuilder"/>.
/// </summary>
internal sealed class FlowDocumentReader
{
    /// <summary>
    /// The only parsing state; since every method advances this same reader, each handler must
    /// consume exactly its own element and no more.
    /// </summary>
    private readonly XmlReader _xmlReader;
    /// <summary>
    /// Each instance owns one builder, and all read methods append to it in document order, so the
    /// sequence of Start/End/Add calls mirrors the XML nesting.
    /// </summary>
    private readonly DocumentSnapshotBuilder _builder;

    /// <summary>
    /// Gets a value indicating whether a FlowDocument element was found while reading.
    /// </summary>
    internal bool IsInDocument { get; private set; }

    internal FlowDocumentReader(XmlReader xmlReader)
    {
        _xmlReader = xmlReader ?? throw new ArgumentNullException(nameof(xmlReader));
        _builder = DocumentSnapshotBuilder.Create();
    }

    /// <summary>
    /// Matches on local name, so a namespace prefix does not matter; only the first FlowDocument is
    /// read, after which the loop stops. If none appears, the reader runs to the end, IsInDocument
    /// stays false, and the builder's result is returned with nothing added.
    /// </summary>
    internal DocumentSnapshot ReadDocument(CancellationToken cancellationToken = default)
    {
        while (_xmlReader.Read())
        {
            // Checked once per node, so a long or deeply nested document can be abandoned
            // mid-read.
            cancellationToken.ThrowIfCancellationRequested();
            if (_xmlReader.NodeType == XmlNodeType.Element && _xmlReader.LocalName == "FlowDocument")
            {
                IsInDocument = true;
                ReadFlowDocumentBody(cancellationToken);
                break;
            }
        }

        return _builder.Build();
    }

    private void ReadFlowDocumentBody(CancellationToken cancellationToken)
    {
        // GetAttribute does not move the reader, but the block loop below does, so document
        // attributes must be taken while still on the start tag.
        var pagePaddingValue = ReadAttribute("PagePadding");
        if (pagePaddingValue is not null)
        {
            var documentFormatting = new DocumentFormatting
            {
                PagePadding = DocumentValueFormatter.ParseThickness(pagePaddingValue),
            };
            _builder.SetDocumentFormatting(documentFormatting);
        }

        // A self-closing FlowDocument has no end tag; entering the block loop would read past it
        // into whatever follows.
        if (_xmlReader.IsEmptyElement)
        {
            return;
        }

        ReadFlowDocumentBlocks(cancellationToken);
    }

    private void ReadFlowDocumentBlocks(CancellationToken cancellationToken)
    {
        // The matching end tag has the same depth as this start tag, while end tags of nested
        // children are deeper. Example: body at depth 0, a Paragraph at 1 and its runs at 2, so
        // only the body's own end tag at depth 0 stops the loop.
        var parentDepth = _xmlReader.Depth;

        while (_xmlReader.Read())
        {
            cancellationToken.ThrowIfCancellationRequested();

            if (_xmlReader.NodeType == XmlNodeType.EndElement && _xmlReader.Depth == parentDepth)
            {
                break;
            }

            // Only elements are dispatched; text, whitespace and comments at block level are
            // ignored. Each handler returns positioned on its element's end tag, or on the start
            // tag if self-closing, so the next Read reaches the following sibling.
            if (_xmlReader.NodeType == XmlNodeType.Element)
            {
                ReadBlockElement(cancellationToken);
            }
        }
    }

    private void ReadBlockElement(CancellationToken cancellationToken)
    {
        switch (_xmlReader.LocalName)
        {
            case "Paragraph":
                ReadParagraph(cancellationToken);
                break;
            case "Section":
                ReadSection(cancellationToken);
                break;
            case "List":
                ReadList(cancellationToken);
                break;
            case "Table":
                ReadTable(cancellationToken);
                break;
            case "BlockUIContainer":
                // Its content is discarded entirely, like an unknown block element.
                SkipCurrentElement();
                break;
            default:
                // Silently skip unknown block-level elements (forward compatibility).
                SkipCurrentElement();
                break;
        }
    }

    private void ReadParagraph(CancellationToken cancellationToken)
    {
        // Both formatting sets are read from the same start tag; they look at different attribute
        // names, so order between them does not matter, but both must precede any Read.
        var elementFormatting = ReadTextElementFormatting();
        var blockFormatting = ReadBlockFormatting();
        var isEmpty = _xmlReader.IsEmptyElement;

        // The paragraph is added first and the two Set calls follow it, then its inlines are read
        // and added after it.
        _builder.AddParagraph();
        _builder.SetParagraphFormatting(blockFormatting);
        _builder.SetParagraphTextElementFormatting(elementFormatting);

        if (!isEmpty)
        {
            ReadInlineContent(cancellationToken);
        }
    }

    private void ReadSection(CancellationToken cancellationToken)
    {
        var elementFormatting = ReadTextElementFormatting();
        var blockFormatting = ReadBlockFormatting();
        var isEmpty = _xmlReader.IsEmptyElement;

        // StartSection and EndSection bracket the nested blocks; EndSection also runs for an empty
        // section so every Start is paired.
        _builder.StartSection(blockFormatting, elementFormatting);

        if (!isEmpty)
        {
            // Recurses into the shared block loop, so sections can hold paragraphs, lists, tables
            // and further sections.
            ReadFlowDocumentBlocks(cancellationToken);
        }

        _builder.EndSection();
    }

    /// <summary>
    /// Same depth-bounded loop as the block reader, but children go to the inline dispatcher; bare
    /// text between inline elements is not read, only the attributes of run elements supply text.
    /// </summary>
    private void ReadInlineContent(CancellationToken cancellationToken)
    {
        var parentDepth = _xmlReader.Depth;

        while (_xmlReader.Read())
        {
            cancellationToken.ThrowIfCancellationRequested();

            if (_xmlReader.NodeType == XmlNodeType.EndElement && _xmlReader.Depth == parentDepth)
            {
                break;
            }

            if (_xmlReader.NodeType == XmlNodeType.Element)
            {
                ReadInlineElement(cancellationToken);
            }
        }
    }

    /// <summary>
    /// Paragraph-level inline path: each handler adds its result straight to the builder. Inlines
    /// nested inside another inline take the draft path below instead.
    /// </summary>
    private void ReadInlineElement(CancellationToken cancellationToken)
    {
        switch (_xmlReader.LocalName)
        {
            case "RichRun":
                ReadRun();
                break;
            case "RichBold":
                ReadFormattedInline(TextDocumentNodeKind.Bold, cancellationToken);
                break;
            case "RichItalic":
                ReadFormattedInline(TextDocumentNodeKind.Italic, cancellationToken);
                break;
            case "RichUnderline":
                ReadFormattedInline(TextDocumentNodeKind.Underline, cancellationToken);
                break;
            case "RichSuperscript":
                ReadFormattedInline(TextDocumentNodeKind.Superscript, cancellationToken);
                break;
            case "RichSubscript":
                ReadFormattedInline(TextDocumentNodeKind.Subscript, cancellationToken);
                break;
            case "RichSpan":
                ReadFormattedInline(TextDocumentNodeKind.Span, cancellationToken);
                break;
            case "RichHyperlink":
                ReadHyperlink(cancellationToken);
                break;
            case "RichLineBreak":
                // The line break is added before the element is skipped, so any content written
                // inside it is discarded.
                _builder.AddInline(new LineBreakInlineDraft(false));
                SkipCurrentElement(); // consume the rest of the element
                break;
            case "RichImage":
                ReadRichImage();
                break;
            case "RichInlineUIContainer":
                // Inline UI containers produce nothing; their content is skipped.
                SkipCurrentElement();
                break;
            default:
                SkipCurrentElement();
                break;
        }
    }

    // -------------------------------------------------------------------------
    // Factory-style inline methods that return InlineDraft (used by nested children collection logic).
    // -------------------------------------------------------------------------

    private InlineDraft? ReadInlineElementAsDraft(CancellationToken cancellationToken)
    {
        // Draft-path counterpart of ReadInlineElement, used for children of formatting elements
        // and hyperlinks. Null means drop the element: unknown names, including
        // RichInlineUIContainer, and images whose base64 fails to decode.
        return _xmlReader.LocalName switch
        {
            "RichRun" => ReadRunAsDraft(),
            "RichBold" => ReadFormattedInlineAsDraft(TextDocumentNodeKind.Bold, cancellationToken),
            "RichItalic" => ReadFormattedInlineAsDraft(TextDocumentNodeKind.Italic, cancellationToken),
            "RichUnderline" => ReadFormattedInlineAsDraft(TextDocumentNodeKind.Underline, cancellationToken),
            "RichSuperscript" => ReadFormattedInlineAsDraft(TextDocumentNodeKind.Superscript, cancellationToken),
            "RichSubscript" => ReadFormattedInlineAsDraft(TextDocumentNodeKind.Subscript, cancellationToken),
            "RichSpan" => ReadFormattedInlineAsDraft(TextDocumentNodeKind.Span, cancellationToken),
            "RichHyperlink" => ReadHyperlinkAsDraft(cancellationToken),
            "RichLineBreak" => ReadLineBreakAsDraft(),
            "RichImage" => ReadRichImageAsDraft(),
            _ => ReadUnknownElementAsDraft(),
        };
    }

    /// <summary>
    /// Unlike ReadRun, a missing or empty Text attribute still yields a run draft holding an empty
    /// string.
    /// </summary>
    private InlineDraft ReadRunAsDraft()
    {
        var elementFormatting = ReadTextElementFormatting();
        var inlineFormatting = ReadInlineFormatting();
        var text = ReadAttribute("Text") ?? string.Empty;

        // Child content of the run, including any text between its tags, is consumed and ignored;
        // only the Text attribute supplies the run's text.
        if (!_xmlReader.IsEmptyElement)
        {
            var parentDepth = _xmlReader.Depth;
            while (_xmlReader.Read())
            {
                if (_xmlReader.NodeType == XmlNodeType.EndElement && _xmlReader.Depth == parentDepth)
                {
                    break;
                }
            }
        }

        return new RunInlineDraft(text, inlineFormatting, elementFormatting);
    }

    private void ReadRun()
    {
        var elementFormatting = ReadTextElementFormatting();
        var inlineFormatting = ReadInlineFormatting();
        var text = ReadAttribute("Text");

        var isEmpty = _xmlReader.IsEmptyElement;

        // A missing or empty Text adds nothing here, but the element is still consumed below so
        // the reader stays aligned.
        if (text is not null && text.Length > 0)
        {
            var runDraft = new RunInlineDraft(text, inlineFormatting, elementFormatting);
            _builder.AddInline(runDraft);
        }

        if (!isEmpty)
        {
            var parentDepth = _xmlReader.Depth;
            while (_xmlReader.Read())
            {
                if (_xmlReader.NodeType == XmlNodeType.EndElement && _xmlReader.Depth == parentDepth)
                {
                    break;
                }
            }
        }
    }

    private void ReadRichImage()
    {
        // Null means the image's base64 could not be decoded, and nothing is added.
        var draft = ReadRichImageAsDraft();
        if (draft is not null)
        {
            _builder.AddInline(draft);
        }
    }

    private InlineDraft? ReadRichImageAsDraft()
    {
        var elementFormatting    = ReadTextElementFormatting();
        var inlineFormatting     = ReadInlineFormatting();
        // Without a MimeType attribute the image is labelled application/octet-stream.
        var mimeType             = ReadAttribute("MimeType") ?? "application/octet-stream";
        var widthText            = ReadAttribute("Width");
        var heightText           = ReadAttribute("Height");
        var altText              = ReadAttribute("AltText");
        var sourceUriText        = ReadAttribute("SourceUri");

        var isEmpty = _xmlReader.IsEmptyElement;

        // NaN marks an absent dimension; present values are parsed by
        // DocumentValueFormatter.ParseDouble.
        var width  = widthText  is not null ? DocumentValueFormatter.ParseDouble(widthText)  : double.NaN;
        var height = heightText is not null ? DocumentValueFormatter.ParseDouble(heightText) : double.NaN;

        // Collect base64 text inside the element.
        string? base64Text = null;

        if (!isEmpty)
        {
            var sb = new System.Text.StringBuilder();
            var parentDepth = _xmlReader.Depth;

            // Text-like nodes are concatenated until the image's own end tag, including those
            // inside any nested elements, since the only stop condition is the end tag at this
            // element's depth.
            while (_xmlReader.Read())
            {
                if (_xmlReader.NodeType == XmlNodeType.EndElement && _xmlReader.Depth == parentDepth)
                {
                    break;
                }

                // Accept Text, CDATA, Whitespace and SignificantWhitespace nodes containing base64 content.
                if (_xmlReader.NodeType is XmlNodeType.Text
                    or XmlNodeType.Whitespace
                    or XmlNodeType.SignificantWhitespace
                    or XmlNodeType.CDATA)
                {
                    sb.Append(_xmlReader.Value);
                }
            }

            base64Text = sb.ToString();
        }

        // Missing, empty or whitespace-only content leaves a zero-length byte array, and an image
        // draft is still created.
        byte[] bytes = [];
        if (!string.IsNullOrWhiteSpace(base64Text))
        {
            try
            {
                // Convert.FromBase64String ignores white-space characters, so base64 split over
                // lines and gathered from Whitespace nodes decodes as one value.
                bytes = Convert.FromBase64String(base64Text);
            }
            catch (FormatException)
            {
                // Malformed base64 — skip the image gracefully.
                return null;
            }
        }

        var draft = new ImageInlineDraft(bytes, mimeType, width, height, altText)
        {
            Formatting        = inlineFormatting,
            ElementFormatting = elementFormatting,
            SourceUri         = string.IsNullOrEmpty(sourceUriText) ? null : sourceUriText,
        };

        return draft;
    }

    private void ReadFormattedInline(TextDocumentNodeKind kind, CancellationToken cancellationToken)
    {
        var elementFormatting = ReadTextElementFormatting();
        var inlineFormatting = ReadInlineFormatting();
        var isEmpty = _xmlReader.IsEmptyElement;

        // The draft exists before its children are read so ReadChildrenInto can fill its Inlines.
        var draft = CreateFormattingDraft(kind, inlineFormatting, elementFormatting);

        if (isEmpty)
        {
            _builder.AddInline(draft);
            return;
        }

        // Added to the builder only after its children are attached, so the builder receives the
        // whole nested subtree in one call.
        ReadChildrenInto(draft, cancellationToken);
        _builder.AddInline(draft);
    }

    private void ReadHyperlink(CancellationToken cancellationToken)
    {
        // NavigateUri is passed through as null when the attribute is absent.
        var navigateUri = ReadAttribute("NavigateUri");
        var elementFormatting = ReadTextElementFormatting();
        var inlineFormatting = ReadInlineFormatting();
        var isEmpty = _xmlReader.IsEmptyElement;

        var hyperlinkDraft = new HyperlinkInlineDraft(navigateUri, inlineFormatting, elementFormatting);

        if (!isEmpty)
        {
            ReadChildrenInto(hyperlinkDraft, cancellationToken);
        }

        _builder.AddInline(hyperlinkDraft);
    }

    private void ReadChildrenInto(InlineDraft parentDraft, CancellationToken cancellationToken)
    {
        // Children are appended to parentDraft.Inlines in document order and null results are
        // dropped. Recursion through ReadInlineElementAsDraft handles any depth: RichBold
        // containing RichItalic containing RichRun yields Bold with Italic with Run.
        var parentDepth = _xmlReader.Depth;

        while (_xmlReader.Read())
        {
            cancellationToken.ThrowIfCancellationRequested();

            if (_xmlReader.NodeType == XmlNodeType.EndElement && _xmlReader.Depth == parentDepth)
            {
                break;
            }

            // Text and whitespace between child elements are ignored here.
            if (_xmlReader.NodeType != XmlNodeType.Element)
            {
                continue;
            }

            var child = ReadInlineElementAsDraft(cancellationToken);
            if (child is not null)
            {
                parentDraft.Inlines.Add(child);
            }
        }
    }

    private InlineDraft? ReadFormattedInlineAsDraft(TextDocumentNodeKind kind, CancellationToken cancellationToken)
    {
        var elementFormatting = ReadTextElementFormatting();
        var inlineFormatting = ReadInlineFormatting();
        var isEmpty = _xmlReader.IsEmptyElement;

        var draft = CreateFormattingDraft(kind, inlineFormatting, elementFormatting);

        if (!isEmpty)
        {
            ReadChildrenInto(draft, cancellationToken);
        }

        return draft;
    }

    private InlineDraft? ReadHyperlinkAsDraft(CancellationToken cancellationToken)
    {
        var navigateUri = ReadAttribute("NavigateUri");
        var elementFormatting = ReadTextElementFormatting();
        var inlineFormatting = ReadInlineFormatting();
        var isEmpty = _xmlReader.IsEmptyElement;

        var hyperlinkDraft = new HyperlinkInlineDraft(navigateUri, inlineFormatting, elementFormatting);

        if (!isEmpty)
        {
            ReadChildrenInto(hyperlinkDraft, cancellationToken);
        }

        return hyperlinkDraft;
    }

    private InlineDraft? ReadLineBreakAsDraft()
    {
        // The element is consumed first so the reader ends on its end tag, matching the other
        // draft readers.
        SkipCurrentElement(); // consume the rest of the element
        return new LineBreakInlineDraft(false);
    }

    private InlineDraft? ReadUnknownElementAsDraft()
    {
        // Skipping the whole element keeps the reader aligned; null tells ReadChildrenInto to add
        // nothing.
        SkipCurrentElement();
        return null;
    }

    private static InlineDraft CreateFormattingDraft(
        TextDocumentNodeKind kind,
        InlineFormatting inlineFormatting,
        TextElementFormatting elementFormatting = default)
    {
        // Kinds are chosen by when guards; Span, and any kind not listed, produce a
        // SpanInlineDraft. Example: Underline yields an UnderlineInlineDraft carrying both
        // formatting values.
        return kind switch
        {
            _ when kind == TextDocumentNodeKind.Bold => new BoldInlineDraft { Formatting = inlineFormatting, ElementFormatting = elementFormatting },
            _ when kind == TextDocumentNodeKind.Italic => new ItalicInlineDraft { Formatting = inlineFormatting, ElementFormatting = elementFormatting },
            _ when kind == TextDocumentNodeKind.Underline => new UnderlineInlineDraft { Formatting = inlineFormatting, ElementFormatting = elementFormatting },
            _ when kind == TextDocumentNodeKind.Superscript => new SuperscriptInlineDraft { Formatting = inlineFormatting, ElementFormatting = elementFormatting },
            _ when kind == TextDocumentNodeKind.Subscript => new SubscriptInlineDraft { Formatting = inlineFormatting, ElementFormatting = elementFormatting },
            _ => new SpanInlineDraft(inlineFormatting, elementFormatting),
        };
    }

    private BlockFormatting ReadBlockFormatting()
    {
        // Starts from the default value and replaces only the fields whose attribute exists, so
        // absent attributes keep their defaults. ReadTextElementFormatting and
        // ReadInlineFormatting follow the same pattern.
        var formatting = default(BlockFormatting);

        var textAlignmentValue = ReadAttribute("TextAlignment");
        if (textAlignmentValue is not null)
        {
            formatting = formatting with { TextAlignment = DocumentValueFormatter.ParseTextAlignment(textAlignmentValue) };
        }

        var lineHeightValue = ReadAttribute("LineHeight");
        if (lineHeightValue is not null)
        {
            formatting = formatting with { LineHeight = DocumentValueFormatter.ParseDouble(lineHeightValue) };
        }

        var textIndentValue = ReadAttribute("TextIndent");
        if (textIndentValue is not null)
        {
            formatting = formatting with { TextIndent = DocumentValueFormatter.ParseDouble(textIndentValue) };
        }

        var marginValue = ReadAttribute("Margin");
        if (marginValue is not null)
        {
            formatting = formatting with { Margin = DocumentValueFormatter.ParseThickness(marginValue) };
        }

        var paddingValue = ReadAttribute("Padding");
        if (paddingValue is not null)
        {
            formatting = formatting with { Padding = DocumentValueFormatter.ParseThickness(paddingValue) };
        }

        var borderThicknessValue = ReadAttribute("BorderThickness");
        if (borderThicknessValue is not null)
        {
            formatting = formatting with { BorderThickness = DocumentValueFormatter.ParseThickness(borderThicknessValue) };
        }

        var borderBrushValue = ReadAttribute("BorderBrush");
        if (borderBrushValue is not null)
        {
            formatting = formatting with { BorderBrushArgb = DocumentValueFormatter.ParseColor(borderBrushValue) };
        }

        var flowDirectionValue = ReadAttribute("FlowDirection");
        if (flowDirectionValue is not null)
        {
            formatting = formatting with { FlowDirection = DocumentValueFormatter.ParseFlowDirection(flowDirectionValue) };
        }

        var tabStopsValue = ReadAttribute("TabStopPositions");
        if (tabStopsValue is not null)
        {
            formatting = formatting with { TabStopPositions = DocumentValueFormatter.ParseDoubles(tabStopsValue) };
        }

        return formatting;
    }

    private TextElementFormatting ReadTextElementFormatting()
    {
        // FontFamily is stored as the raw attribute string; the other values are parsed by
        // DocumentValueFormatter.
        var formatting = default(TextElementFormatting);

        var fontWeightValue = ReadAttribute("FontWeight");
        if (fontWeightValue is not null)
        {
            formatting = formatting with { FontWeight = DocumentValueFormatter.ParseFontWeight(fontWeightValue) };
        }

        var fontStyleValue = ReadAttribute("FontStyle");
        if (fontStyleValue is not null)
        {
            formatting = formatting with { FontStyle = DocumentValueFormatter.ParseFontStyle(fontStyleValue) };
        }

        var fontStretchValue = ReadAttribute("FontStretch");
        if (fontStretchValue is not null)
        {
            formatting = formatting with { FontStretch = DocumentValueFormatter.ParseFontStretch(fontStretchValue) };
        }

        var fontSizeValue = ReadAttribute("FontSize");
        if (fontSizeValue is not null)
        {
            formatting = formatting with { FontSize = DocumentValueFormatter.ParseDouble(fontSizeValue) };
        }

        var fontFamilyValue = ReadAttribute("FontFamily");
        if (fontFamilyValue is not null)
        {
            formatting = formatting with { FontFamily = fontFamilyValue };
        }

        var foregroundValue = ReadAttribute("Foreground");
        if (foregroundValue is not null)
        {
            formatting = formatting with { ForegroundArgb = DocumentValueFormatter.ParseColor(foregroundValue) };
        }

        var backgroundValue = ReadAttribute("Background");
        if (backgroundValue is not null)
        {
            formatting = formatting with { BackgroundArgb = DocumentValueFormatter.ParseColor(backgroundValue) };
        }

        return formatting;
    }

    private InlineFormatting ReadInlineFormatting()
    {
        // Only TextDecorations and BaselineAlignment are read for inline formatting.
        var formatting = default(InlineFormatting);

        var textDecorationsValue = ReadAttribute("TextDecorations");
        if (textDecorationsValue is not null)
        {
            formatting = formatting with { TextDecorations = DocumentValueFormatter.ParseTextDecorations(textDecorationsValue) };
        }

        var baselineAlignmentValue = ReadAttribute("BaselineAlignment");
        if (baselineAlignmentValue is not null)
        {
            formatting = formatting with { BaselineAlignment = DocumentValueFormatter.ParseBaselineAlignment(baselineAlignmentValue) };
        }

        return formatting;
    }

    private string? ReadAttribute(string name)
    {
        // Looks up the attribute on the current element without moving the reader; null, returned
        // when absent, is what callers treat as not set.
        return _xmlReader.GetAttribute(name);
    }

    /// <summary>
    /// Advances to this element's end tag, discarding its content, so the caller's loop resumes at
    /// the next sibling. A self-closing element has no end tag, so reading on would consume
    /// siblings; hence the early return.
    /// </summary>
    private void SkipCurrentElement()
    {
        if (_xmlReader.IsEmptyElement)
        {
            return;
        }

        var parentDepth = _xmlReader.Depth;
        while (_xmlReader.Read())
        {
            if (_xmlReader.NodeType == XmlNodeType.EndElement && _xmlReader.Depth == parentDepth)
            {
                break;
            }
        }
    }

    private void ReadList(CancellationToken cancellationToken)
    {
        var markerStyleText = ReadAttribute("MarkerStyle");
        var startIndexText = ReadAttribute("StartIndex");

        // Without attributes a list uses Disc markers and starts counting at 1.
        var markerStyle = markerStyleText is not null
            ? DocumentValueFormatter.ParseTextMarkerStyle(markerStyleText)
            : TextMarkerStyle.Disc;
        // int.Parse throws FormatException for non-integer text, and it propagates out of
        // ReadDocument.
        var startIndex = startIndexText is not null ? int.Parse(startIndexText) : 1;

        var isEmpty = _xmlReader.IsEmptyElement;

        // EndList runs after the loop even when the list is empty or has no ListItem, keeping
        // Start and End paired.
        _builder.StartList(markerStyle, startIndex);

        if (!isEmpty)
        {
            var parentDepth = _xmlReader.Depth;
            while (_xmlReader.Read())
            {
                cancellationToken.ThrowIfCancellationRequested();

                if (_xmlReader.NodeType == XmlNodeType.EndElement && _xmlReader.Depth == parentDepth)
                {
                    break;
                }

                if (_xmlReader.NodeType == XmlNodeType.Element)
                {
                    // Only ListItem children become items; other elements inside a List are
                    // skipped.
                    if (_xmlReader.LocalName == "ListItem")
                    {
                        ReadListItem(cancellationToken);
                    }
                    else
                    {
                        SkipCurrentElement();
                    }
                }
            }
        }

        _builder.EndList();
    }

    private void ReadListItem(CancellationToken cancellationToken)
    {
        // A ListItem reads block formatting only; its text element attributes are not read.
        var blockFormatting = ReadBlockFormatting();
        var isEmpty = _xmlReader.IsEmptyElement;

        // The item is added first, then given its block formatting, then filled with blocks.
        _builder.AddListItem();
        _builder.SetListItemFormatting(blockFormatting);

        if (!isEmpty)
        {
            // Item content reuses the block loop, so items may contain paragraphs, sections,
            // nested lists and tables.
            ReadFlowDocumentBlocks(cancellationToken);
        }
    }

    private void ReadTable(CancellationToken cancellationToken)
    {
        var blockFormatting = ReadBlockFormatting();
        var isEmpty = _xmlReader.IsEmptyElement;

        // StartTable and EndTable bracket all rows, and EndTable also runs for an empty table.
        _builder.StartTable();
        _builder.SetTableBlockFormatting(blockFormatting);

        if (!isEmpty)
        {
            var parentDepth = _xmlReader.Depth;
            while (_xmlReader.Read())
            {
                cancellationToken.ThrowIfCancellationRequested();

                if (_xmlReader.NodeType == XmlNodeType.EndElement && _xmlReader.Depth == parentDepth)
                {
                    break;
                }

                if (_xmlReader.NodeType == XmlNodeType.Element)
                {
                    switch (_xmlReader.LocalName)
                    {
                        // Property-element syntax: the reported local name includes the dot.
                        case "Table.Columns":
                            ReadTableColumns(cancellationToken);
                            break;
                        case "TableRowGroup":
                            ReadTableRowGroup(cancellationToken);
                            break;
                        // Rows directly under Table are accepted as well as those inside
                        // TableRowGroup; both routes call ReadTableRow.
                        case "TableRow":
                            ReadTableRow(cancellationToken);
                            break;
                        default:
                            SkipCurrentElement();
                            break;
                    }
                }
            }
        }

        _builder.EndTable();
    }

    private void ReadTableColumns(CancellationToken cancellationToken)
    {
        // A self-closing Table.Columns sets no widths.
        if (_xmlReader.IsEmptyElement)
        {
            return;
        }

        var widths = new List<TableColumnWidth>();

        var parentDepth = _xmlReader.Depth;
        while (_xmlReader.Read())
        {
            cancellationToken.ThrowIfCancellationRequested();

            if (_xmlReader.NodeType == XmlNodeType.EndElement && _xmlReader.Depth == parentDepth)
            {
                break;
            }

            // Only TableColumn elements with a Width add an entry, so the list holds the given
            // widths in order and may be shorter than the number of columns.
            if (_xmlReader.NodeType == XmlNodeType.Element && _xmlReader.LocalName == "TableColumn")
            {
                var widthValue = ReadAttribute("Width");
                if (widthValue is not null)
                {
                    widths.Add(ParseTableColumnWidth(widthValue));
                }

                if (!_xmlReader.IsEmptyElement)
                {
                    SkipCurrentElement();
                }
            }
        }

        // Column widths reach the builder only when at least one was given.
        if (widths.Count > 0)
        {
            _builder.SetTableColumnWidths(widths);
        }
    }

    /// <summary>
    /// Examples: "Auto" or "auto" gives (1, Auto); "2*" gives (2, Star); "*" alone gives weight 1,
    /// Star; "120" gives (120, Pixel).
    /// </summary>
    private static TableColumnWidth ParseTableColumnWidth(string value)
    {
        if (string.Equals(value, "Auto", StringComparison.OrdinalIgnoreCase))
        {
            return new TableColumnWidth(1d, GridUnitType.Auto);
        }

        if (value.EndsWith("*"))
        {
            var prefix = value.Substring(0, value.Length - 1);
            var weight = prefix.Length == 0 ? 1d : DocumentValueFormatter.ParseDouble(prefix);
            return new TableColumnWidth(weight, GridUnitType.Star);
        }

        return new TableColumnWidth(DocumentValueFormatter.ParseDouble(value), GridUnitType.Pixel);
    }

    /// <summary>
    /// A row group makes no builder call of its own; its rows are added to the current table
    /// exactly like direct rows.
    /// </summary>
    private void ReadTableRowGroup(CancellationToken cancellationToken)
    {
        if (_xmlReader.IsEmptyElement)
        {
            return;
        }

        var parentDepth = _xmlReader.Depth;
        while (_xmlReader.Read())
        {
            cancellationToken.ThrowIfCancellationRequested();

            if (_xmlReader.NodeType == XmlNodeType.EndElement && _xmlReader.Depth == parentDepth)
            {
                break;
            }

            if (_xmlReader.NodeType == XmlNodeType.Element && _xmlReader.LocalName == "TableRow")
            {
                ReadTableRow(cancellationToken);
            }
            else if (_xmlReader.NodeType == XmlNodeType.Element)
            {
                SkipCurrentElement();
            }
        }
    }

    private void ReadTableRow(CancellationToken cancellationToken)
    {
        // Rows take text element formatting only; block attributes on a TableRow are not read.
        var rowFormatting = ReadTextElementFormatting();
        var isEmpty = _xmlReader.IsEmptyElement;

        // StartTableRow and EndTableRow bracket the row's cells even when the row is empty.
        _builder.StartTableRow();
        _builder.SetTableRowTextElementFormatting(rowFormatting);

        if (!isEmpty)
        {
            var parentDepth = _xmlReader.Depth;
            while (_xmlReader.Read())
            {
                cancellationToken.ThrowIfCancellationRequested();

                if (_xmlReader.NodeType == XmlNodeType.EndElement && _xmlReader.Depth == parentDepth)
                {
                    break;
                }

                if (_xmlReader.NodeType == XmlNodeType.Element && _xmlReader.LocalName == "TableCell")
                {
                    ReadTableCell(cancellationToken);
                }
                else if (_xmlReader.NodeType == XmlNodeType.Element)
                {
                    SkipCurrentElement();
                }
            }
        }

        _builder.EndTableRow();
    }

    private void ReadTableCell(CancellationToken cancellationToken)
    {
        // The cell's Background is read as part of its text element formatting and reaches the
        // builder twice: through SetTableCellBackground and inside
        // SetTableCellTextElementFormatting.
        var cellFormatting = ReadTextElementFormatting();
        var blockFormatting = ReadBlockFormatting();
        var isEmpty = _xmlReader.IsEmptyElement;

        _builder.StartTableCell();

        if (cellFormatting.BackgroundArgb.HasValue)
        {
            _builder.SetTableCellBackground(cellFormatting.BackgroundArgb.Value);
        }

        _builder.SetTableCellTextElementFormatting(cellFormatting);

        // Borders are set only when at least one of the three values is present; missing ones pass
        // as null. Example: Padding alone gives SetTableCellBorders(null, null, padding).
        if (blockFormatting.BorderThickness.HasValue
            || blockFormatting.BorderBrushArgb.HasValue
            || blockFormatting.Padding.HasValue)
        {
            _builder.SetTableCellBorders(
                blockFormatting.BorderThickness,
                blockFormatting.BorderBrushArgb,
                blockFormatting.Padding);
        }

        if (!isEmpty)
        {
            // Cell content reuses the block loop, so cells can hold any block, including nested
            // tables.
            ReadFlowDocumentBlocks(cancellationToken);
        }

        // Ends the cell opened by StartTableCell, including for a self-closing cell.
        _builder.EndTableCell();
    }
}
