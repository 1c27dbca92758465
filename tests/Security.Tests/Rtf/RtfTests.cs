/*
 * Exercises the RTF path of the document stack. RTF strings are tokenized and parsed into
 * DocumentSnapshot trees, then checked through helper queries over their descendant nodes. Several
 * tests write a snapshot back with RtfWriter or RtfSerializer and parse it again to check the
 * round trip. BuildSample and AssertSample work as a pair: the first builds a fixed document and
 * the second checks what must survive a write and read of it. TableSpanCases turns compact span
 * strings into table nodes for the grid tests and formats the resulting slot maps for comparison.
 */
using System;
using System.IO;
using System.Linq;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.Serialization.Authoring;
using Avalonia.Controls.Documents.Serialization;
using Avalonia.Controls.Documents.Serialization.Rtf;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.Media;
using Xunit;

namespace Security.Tests.Rtf;

public class RtfTests
{
    /// <summary>
    /// Runs the tokenizer over an in-memory reader and hands its tokens to the parser, so every
    /// test goes through the same two-stage path.
    /// </summary>
    internal static DocumentSnapshot Parse(string rtf) => new RtfParser(new RtfTokenizer(new StringReader(rtf))).ParseDocument();

    /// <summary>
    /// Concatenates every Run's text in the order EnumerateDescendants yields, with no separators,
    /// so paragraph breaks vanish; for example "one", "two" and "after" become "onetwoafter".
    /// </summary>
    internal static string Text(DocumentSnapshot snapshot) =>
        string.Concat(snapshot.Root.EnumerateDescendants().Where(n => n.Kind == TextDocumentNodeKind.Run).Select(snapshot.GetText));

    /// <summary>
    /// Gives one entry per Paragraph node, made of the run text beneath it, joined by "|"; this is
    /// how field results that carry \par are shown splitting into separate paragraphs.
    /// </summary>
    internal static string Paragraphs(DocumentSnapshot snapshot) =>
        string.Join("|", snapshot.Root.EnumerateDescendants().Where(n => n.Kind == TextDocumentNodeKind.Paragraph)
            .Select(p => string.Concat(p.EnumerateDescendants().Where(n => n.Kind == TextDocumentNodeKind.Run).Select(snapshot.GetText))));

    /// <summary>
    /// Returns the first node of the kind; LINQ First throws InvalidOperationException when none
    /// exists, which fails the test.
    /// </summary>
    internal static SnapshotNode Find(DocumentSnapshot snapshot, TextDocumentNodeKind kind) =>
        snapshot.Root.EnumerateDescendants().First(n => n.Kind == kind);

    internal static string Write(DocumentSnapshot snapshot)
    {
        using var stream = new MemoryStream();
        new RtfWriter(stream, leaveOpen: true).WriteDocument(snapshot);
        // Encoding.ASCII turns any non-ASCII byte into '?', which is enough here because the
        // assertions look only for ASCII control words.
        return System.Text.Encoding.ASCII.GetString(stream.ToArray());
    }

    [Fact]
    public void LoadingRtfIntoAFlowDocumentIsRefusedByTheLicenceCheck()
    {
        // The u8 literal gives the UTF-8 bytes of a minimal one-paragraph document.
        using var stream = new MemoryStream("{\\rtf1 x\\par}"u8.ToArray());

        var load = Assert.Throws<TypeInitializationException>(() => FlowDocument.Load(stream, new RtfSerializer()));
        var convert = Assert.Throws<TypeInitializationException>(() => RtfSnapshotConverter.ToFlowDocument(Parse(@"{\rtf1 x\par}")));
        // GetBaseException walks to the innermost exception, so both the direct load and the
        // snapshot conversion must fail with a LicenseException wrapped in the type initializer
        // failure.
        Assert.All(new[] { load, convert }, e => Assert.IsType<LicenseException>(e.GetBaseException()));
    }

    [Fact]
    public void FontColourBoldItalicAndLinkRunsReachTheSnapshot()
    {
        // The colour table opens with an empty entry at index 0, so \cf1 selects the red entry,
        // and \f1 selects Courier New from the font table.
        var snapshot = Parse(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}{\f1 Courier New;}}{\colortbl;\red255\green0\blue0;}" +
                             @"\pard Plain {\b bold} {\i italic} {\f1\cf1 red} {\field{\*\fldinst HYPERLINK ""http://a.b/""}{\fldrslt link}}\par}");

        Assert.Equal("Plain bold italic red link", Text(snapshot));
        Assert.Equal("http://a.b/", Assert.IsType<HyperlinkSnapshotNode>(Find(snapshot, TextDocumentNodeKind.Hyperlink)).HyperlinkUri);
        Assert.Equal("bold", snapshot.GetText(Find(snapshot, TextDocumentNodeKind.Bold)));
        Assert.Equal("italic", snapshot.GetText(Find(snapshot, TextDocumentNodeKind.Italic)));
        var span = Find(snapshot, TextDocumentNodeKind.Span);
        Assert.Equal("Courier New", span.TextElementFormatting.FontFamily);
        // The colour 255,0,0 becomes ARGB with a full alpha byte: FF, FF, 00, 00, giving
        // 0xFFFF0000.
        Assert.Equal(0xFFFF0000u, span.TextElementFormatting.ForegroundArgb);
    }

    [Fact]
    public void ListTableParagraphsBecomeOneNumberedList()
    {
        // \ls1 maps through the override table to list id 7, whose level has format 0 (decimal)
        // and starts at 3; the final paragraph has no \ls, so the list ends before "after".
        var snapshot = Parse(@"{\rtf1{\listtable{\list\listtemplateid1{\listlevel\levelnfc0\levelstartat3\li720\fi-360}\listid7}}" +
                             @"{\listoverridetable{\listoverride\listid7\listoverridecount0\ls1}}" +
                             @"\pard\ls1\ilvl0 one\par\pard\ls1\ilvl0 two\par\pard after\par}");

        var list = Assert.IsType<ListSnapshotNode>(Find(snapshot, TextDocumentNodeKind.List));
        Assert.Equal(TextMarkerStyle.Decimal, list.ListFormatting.MarkerStyle);
        Assert.Equal(3, list.ListFormatting.StartIndex);
        Assert.Equal(2, list.Children.Count(c => c.Kind == TextDocumentNodeKind.ListItem));
        Assert.Equal("onetwoafter", Text(snapshot));
    }

    [Fact]
    public void VerticallyMergedCellSpansTwoRowsAndItsContinuationIsDropped()
    {
        // \clvmgf opens a vertical merge in the first column and \clvmrg in the next row continues
        // it, so that empty continuation cell should vanish and leave three cells.
        var snapshot = Parse(@"{\rtf1\trowd\clvmgf\cellx1500\cellx3000\pard\intbl A\cell B\cell\row" +
                             @"\trowd\clvmrg\cellx1500\cellx3000\pard\intbl\cell C\cell\row\pard after\par}");

        var table = Assert.IsType<TableSnapshotNode>(Find(snapshot, TextDocumentNodeKind.Table));
        // The cell boundaries 1500 and 3000 give two 1500-twip columns, which the test expects as
        // 100.0 each (1500 / 1440 × 96).
        Assert.Equal(new[] { 100.0, 100.0 }, table.TableFormatting.Columns!.Select(c => c.Value));
        var cells = table.EnumerateDescendants().Where(n => n.Kind == TextDocumentNodeKind.TableCell).Cast<BlockSnapshotNode>().ToList();
        Assert.Equal(3, cells.Count);
        Assert.Equal(2, cells[0].BlockFormatting.RowSpan);
        Assert.Equal("ABCafter", Text(snapshot));
    }

    [Theory]
    [InlineData(@"{\rtf1\ansi\ansicpg1251 \'c0\'c1}", "АБ")]
    [InlineData(@"{\rtf1\uc1 a\u8364?b}", "a€b")]
    [InlineData(@"{\rtf1\uc2 \u8364\'80\'81c}", "€c")]
    [InlineData(@"{\rtf1 a\bin3 {}}b}", "ab")]
    [InlineData(@"{\rtf1 \{x\}\\}", "{x}\\")]
    public void TokenizerDecodesEscapes(string rtf, string expected) => Assert.Equal(expected, Text(Parse(rtf)));

    [Theory]
    [InlineData(@"{\rtf1 a}} b}", "a b")]
    [InlineData(@"{\rtf1 x\foo12 y\bar z}", "xyz")]
    [InlineData(@"{\rtf1 {\b x", "x")]
    public void UnbalancedGroupsAndUnknownWordsKeepTheText(string rtf, string expected) => Assert.Equal(expected, Text(Parse(rtf)));

    [Theory]
    [InlineData(@"{\rtf1 Page {\field{\*\fldinst PAGE}{\fldrslt 3}} of 9\par}", "Page 3 of 9")]
    [InlineData(@"{\rtf1 {\field{\*\fldinst TOC}{\fldrslt one\par two\par}}after\par}", "one|two|after")]
    [InlineData(@"{\rtf1{\header {\field{\*\fldinst HYPERLINK ""http://a.b/""}{\fldrslt logo}}}body\par}", "body")]
    public void FieldResultsShowInTheirParagraphsAndHeaderContentStaysOut(string rtf, string expected) => Assert.Equal(expected, Paragraphs(Parse(rtf)));

    [Fact]
    public void LinkResultWithGroupsAndAFieldStaysOneLinkInItsOwnParagraph()
    {
        // The link result holds a bold group and a nested PAGE field; the expected text shows all
        // of it inside one hyperlink, with the nested field result "4" inline.
        var snapshot = Parse(@"{\rtf1 first\par {\field{\*\fldinst HYPERLINK ""http://a.b/""}{\fldrslt {\b page} {\field{\*\fldinst PAGE}{\fldrslt 4}} here}}\par}");

        Assert.Equal("first|page 4 here", Paragraphs(snapshot));
        Assert.Equal("page 4 here", snapshot.GetText(Find(snapshot, TextDocumentNodeKind.Hyperlink)));
    }

    [Fact]
    public void ParagraphShadingColoursTheParagraphAndNotItsText()
    {
        // \shading10000 is full coverage in hundredths of a percent, so the pattern colour at
        // index 1 fills the paragraph background.
        var paragraph = Find(Parse(@"{\rtf1{\colortbl;\red255\green0\blue0;}\pard\shading10000\cfpat1\cbpat1 x\par}"), TextDocumentNodeKind.Paragraph);

        Assert.Equal(0xFFFF0000u, paragraph.TextElementFormatting.BackgroundArgb);
        // Neither a foreground nor a background colour may leak onto the children; the ?? makes
        // one Assert.Null cover both.
        Assert.All(paragraph.Children, n => Assert.Null(n.TextElementFormatting.ForegroundArgb ?? n.TextElementFormatting.BackgroundArgb));
    }

    // A 2 x 3 px PNG header: enough for the image extent and for the RTF picture bytes.
    internal static readonly byte[] Png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 2, 0, 0, 0, 3, 8, 6, 0, 0, 0 };

    internal static DocumentSnapshot BuildSample()
    {
        var builder = DocumentSnapshotBuilder.Create();
        var bold = new BoldInlineDraft { ElementFormatting = new TextElementFormatting { FontWeight = FontWeight.Bold } };
        bold.Inlines.Add(new RunInlineDraft("Hello"));
        // The second run carries size 20 and opaque blue, so after a round trip it must come back
        // as a Span holding exactly those values.
        builder.AddParagraph(bold, new RunInlineDraft(" world", default, new TextElementFormatting { FontSize = 20, ForegroundArgb = 0xFF0000FF }));
        builder.AddParagraph(new ImageInlineDraft(Png, "image/png", double.NaN, double.NaN, "dot"));
        builder.StartList(TextMarkerStyle.Decimal, 2).AddListItem("one").AddListItem("two").EndList();
        builder.StartTable().SetTableColumns(new[] { 100.0, 100.0 });
        // SetTableCellSpan takes column span then row span, so cell A covers two rows of the first
        // column and the lone cell C in the second row lands in column 1.
        builder.StartTableRow().StartTableCell().AddParagraph("A").SetTableCellSpan(1, 2).EndTableCell()
            .StartTableCell().AddParagraph("B").EndTableCell().EndTableRow();
        builder.StartTableRow().StartTableCell().AddParagraph("C").EndTableCell().EndTableRow().EndTable();
        return builder.Build();
    }

    /// <summary>
    /// Checks what BuildSample holds after a write and read; returns the image for format checks.
    /// </summary>
    internal static ImageSnapshotNode AssertSample(DocumentSnapshot snapshot)
    {
        // The image adds no run text, and the list and table text follows the paragraphs directly.
        Assert.Equal("Hello worldonetwoABC", Text(snapshot));
        Assert.Equal("Hello", snapshot.GetText(Find(snapshot, TextDocumentNodeKind.Bold)));
        var span = Find(snapshot, TextDocumentNodeKind.Span);
        Assert.Equal((20.0, 0xFF0000FFu), (span.TextElementFormatting.FontSize!.Value, span.TextElementFormatting.ForegroundArgb!.Value));
        var list = Assert.IsType<ListSnapshotNode>(Find(snapshot, TextDocumentNodeKind.List));
        Assert.Equal((TextMarkerStyle.Decimal, 2), (list.ListFormatting.MarkerStyle!.Value, list.ListFormatting.StartIndex!.Value));
        var cells = snapshot.Root.EnumerateDescendants().Where(n => n.Kind == TextDocumentNodeKind.TableCell).Cast<BlockSnapshotNode>().ToList();
        // Three cells remain because A's continuation in the second row is not a cell of its own.
        Assert.Equal((3, 2), (cells.Count, cells[0].BlockFormatting.RowSpan!.Value));
        return Assert.IsType<ImageSnapshotNode>(Find(snapshot, TextDocumentNodeKind.Image));
    }

    [Fact]
    public async System.Threading.Tasks.Task WriterOutputReadsBackThroughTheParser()
    {
        var serializer = new RtfSerializer();
        using var stream = new MemoryStream();

        await serializer.SerializeAsync(BuildSample(), stream);
        // The stream sits at its end after writing, so it is rewound before the format check and
        // the read.
        stream.Position = 0;
        Assert.True(serializer.CanDeserialize(stream));

        // The image bytes must come back identical to the Png array after the RTF picture
        // encoding.
        Assert.Equal(Png, AssertSample(await serializer.DeserializeAsync(stream)).ImageData.ToArray());
    }

    [Fact]
    public void ParagraphMetadataSurvivesReadAndWrite()
    {
        var rtf = @"{\rtf1{\colortbl;\red0\green128\blue0;}\pard\li720\fi-360\sb120\sl360\slmult1\keepn\nowidctlpar\brdrb\brdrdb\brdrw15\brdrcf1 x\par}";
        var written = Write(Parse(rtf));
        // The writer emits \fi before \li, so the expected text pins that order as well as the
        // spacing, keep and border words.
        Assert.All(new[] { @"\fi-360\li720", @"\sb120", @"\sl360\slmult1", @"\keepn", @"\nowidctlpar", @"\brdrb\brdrdb\brdrw15\brdrcf1" }, w => Assert.Contains(w, written));

        var shaded = Write(Parse(@"{\rtf1{\colortbl;\red0\green128\blue0;}\pard\keepn\pagebb\shading10000\cbpat1 x\par}"));
        // With full shading present, the keep-with-next and page-break-before flags still have to
        // be written.
        Assert.All(new[] { @"\keepn", @"\pagebb" }, w => Assert.Contains(w, shaded));
    }

    [Fact]
    public void ParagraphFontAndColoursPinnedByBordersKeepTheirTableEntries()
    {
        // Formatting set at paragraph level reads back as a Span, so the round trip checks that
        // the font and colour table entries were written.
        var paragraph = DocumentSnapshotBuilder.Create().AddParagraph("x")
            .SetParagraphTextElementFormatting(new TextElementFormatting { FontFamily = "Courier New", ForegroundArgb = 0xFF0000FF }).Build();
        var span = Find(Parse(Write(paragraph)), TextDocumentNodeKind.Span).TextElementFormatting;
        Assert.Equal(("Courier New", 0xFF0000FFu), (span.FontFamily, span.ForegroundArgb!.Value));

        // The run registers red first; the border then pins green to index 1.
        var pinned = Parse(@"{\rtf1{\colortbl;\red0\green128\blue0;\red255\green0\blue0;}\pard {\cf2 red}\par\pard\brdrb\brdrs\brdrw15\brdrcf1 x\par}");
        // The round trip must keep red, which shows the writer did not point the run at the index
        // the border pinned to green.
        Assert.Equal(0xFFFF0000u, Find(Parse(Write(pinned)), TextDocumentNodeKind.Span).TextElementFormatting.ForegroundArgb);
    }

    [Fact]
    public void SectionsAreSeparatedBySectionBreaksAlone()
    {
        var snapshot = DocumentSnapshotBuilder.Create().StartSection().AddParagraph("a").AddParagraph("b").EndSection()
            .StartSection().AddParagraph("c").EndSection().Build();

        // \sect closes every section but the last; each section's last paragraph ends with \sect
        // or the closing brace instead of \par.
        Assert.EndsWith(@"{\listoverridetable}\sect \pard\plain a\par \pard\plain b\sect \pard\plain c}", Write(snapshot));
    }

    [Theory]
    [MemberData(nameof(TableSpanCases.Cases), MemberType = typeof(TableSpanCases))]
    public void CellMapsPlaceSpansOnTheGrid(string rows, int columns, string expected)
    {
        // Each inner list is one grid row of slots; a continuation slot marks where a cell from an
        // earlier row still covers that column.
        var maps = TableMergeCells.BuildCellMaps(TableSpanCases.BuildTable(rows), columns);

        Assert.Equal(expected, string.Join(";", maps.Select(r => string.Join(",", r.Select(s =>
            TableSpanCases.Format(s.IsContinuationCell, s.StartColumn, s.ColumnSpan, s.RowSpan))))));
    }
}

/// <summary>
/// Span cases for the table merge plan (RTF and DOCX writers): rows of cells as
/// "columnSpan x rowSpan", and the expected grid slots ("c" marks a continuation).
/// </summary>
public static class TableSpanCases
{
    /// <summary>
    /// Example: for "2x2,1x1;1x1" over three columns, row two starts with a continuation covering
    /// columns 0–1 (rowSpan 1), which pushes its own cell to column 2.
    /// </summary>
    public static TheoryData<string, int, string> Cases => new()
    {
        { "1x1,1x1;1x1,1x1", 2, "0:1x1,1:1x1;0:1x1,1:1x1" },
        { "1x2,1x1;1x1", 2, "0:1x2,1:1x1;c0:1x1,1:1x1" },
        { "2x1;1x1,1x1", 2, "0:2x1;0:1x1,1:1x1" },
        { "1x1,1x3;1x1;1x1", 2, "0:1x1,1:1x3;0:1x1,c1:1x1;0:1x1,c1:1x1" },
        { "2x2,1x1;1x1", 3, "0:2x2,2:1x1;c0:2x1,2:1x1" },
    };

    /// <summary>
    /// For instance, a continuation at column 1 spanning one by one formats as "c1:1x1".
    /// </summary>
    public static string Format(bool continuation, int column, int columnSpan, int rowSpan) =>
        $"{(continuation ? "c" : "")}{column}:{columnSpan}x{rowSpan}";

    public static SnapshotNode BuildTable(string rows)
    {
        var builder = DocumentSnapshotBuilder.Create().StartTable();
        foreach (var row in rows.Split(';'))
        {
            builder.StartTableRow();
            // Rows split on ';', cells on ',', and each "NxM" on 'x'; int.Parse throws
            // FormatException on a malformed number.
            foreach (var spans in row.Split(',').Select(c => c.Split('x').Select(int.Parse).ToArray()))
            {
                // Every cell gets a one-paragraph body so that it exists as a node in the
                // snapshot.
                builder.StartTableCell().AddParagraph("x").SetTableCellSpan(spans[0], spans[1]).EndTableCell();
            }

            builder.EndTableRow();
        }

        // Only the table node is returned, as BuildCellMaps works on the table rather than on the
        // whole document.
        return builder.EndTable().Build().Root.EnumerateDescendants().First(n => n.Kind == TextDocumentNodeKind.Table);
    }
}
