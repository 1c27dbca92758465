/*
 * Tests for document snapshots: building them with DocumentSnapshotBuilder, reading them from
 * FlowDocument XAML with FlowDocumentReader, and the value types and node kinds they use. Each
 * test builds or reads a snapshot and then checks its flat text alongside nodes found by walking
 * the tree. This covers both the text offsets and the structure.
 */
using System.IO;
using System.Linq;
using System.Xml;
using Avalonia;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.Serialization.Authoring;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.Media;
using Xunit;

namespace Security.Tests.Documents;

public class SnapshotModelTests
{
    [Fact]
    public void BuiltSnapshotHoldsTextAndTree()
    {
        // Builds a paragraph with a bold word, a decimal list starting at 3 with two items, a
        // one-cell table whose cell spans two columns, and a paragraph that mixes a run, a hard
        // line break and an image.
        var snapshot = DocumentSnapshotBuilder.Create()
            .AddParagraph("Hello ").AddBold("world")
            .StartList(TextMarkerStyle.Decimal, 3).AddListItem("one").AddListItem("two").EndList()
            .StartTable().StartTableRow().StartTableCell().SetTableCellSpan(2, 1).AddText("cell").EndTable()
            .AddParagraph(new RunInlineDraft("x"), new LineBreakInlineDraft(hard: true), new ImageInlineDraft(new byte[] { 1 }, "image/png", 4, 5, "alt"))
            .Build();

        // Blocks add no separators to the text. The hard break contributes Environment.NewLine and
        // the image contributes a single object replacement character.
        Assert.Equal("Hello worldonetwocellx" + System.Environment.NewLine + "\uFFFC", snapshot.GetText(0, snapshot.TextLength));
        // The list items and the table cell each enumerate as a paragraph of their own.
        Assert.Equal(new[] { "Hello world", "one", "two", "cell", "x" + System.Environment.NewLine + "\uFFFC" },
            snapshot.EnumerateParagraphs().Select(snapshot.GetText));
        var list = Assert.Single(snapshot.EnumerateNodes().OfType<ListSnapshotNode>());
        Assert.Equal((TextMarkerStyle.Decimal, 3), (list.ListFormatting.MarkerStyle, list.ListFormatting.StartIndex));
        // "Hello world" takes offsets 0 to 10, so the list starts at 11 and spans "one" plus
        // "two", six characters in all.
        Assert.Equal((11, 6), (list.StartOffset, list.Length));
        Assert.Equal(2, snapshot.EnumerateNodes(n => n.Kind == TextDocumentNodeKind.TableCell).Cast<BlockSnapshotNode>().Single().BlockFormatting.ColumnSpan);
        // Child 0 of the root is the first paragraph. Within it, child 0 is the "Hello " run and
        // child 1 is the bold element.
        Assert.Equal(TextDocumentNodeKind.Bold, snapshot.Root.Children[0].Children[1].Kind);
        var image = Assert.Single(snapshot.EnumerateNodes().OfType<ImageSnapshotNode>());
        Assert.Equal(("image/png", 4d, "alt"), (image.ImageMimeType, image.Width, image.AltText));
        // No zero-length run is left anywhere in the tree, including around the line break and the
        // image.
        Assert.All(snapshot.EnumerateTextRuns(), run => Assert.True(run.Length > 0));
    }

    [Fact]
    public void TableInListItemKeepsItsCellText()
    {
        var snapshot = DocumentSnapshotBuilder.Create()
            .StartList().AddListItem("item")
            .StartTable().StartTableRow().StartTableCell().AddText("cell").EndTable()
            .EndList().Build();

        var item = snapshot.EnumerateNodes(n => n.Kind == TextDocumentNodeKind.ListItem).Single();
        // A table started after an item nests inside that item, after the item's paragraph, and
        // not beside the list.
        Assert.Equal(new[] { TextDocumentNodeKind.Paragraph, TextDocumentNodeKind.Table }, item.Children.Select(c => c.Kind));
        Assert.Equal("cell", snapshot.GetText(snapshot.EnumerateNodes(n => n.Kind == TextDocumentNodeKind.TableCell).Single()));
    }

    // Build closes what is still open from the inside out: the list in the cell, the table, the section.
    [Fact]
    public void BuildClosesOpenBlocksInTheirContainers()
    {
        var snapshot = DocumentSnapshotBuilder.Create()
            .StartSection().StartTable().StartTableRow().StartTableCell().StartList().AddListItem("x").Build();

        var section = Assert.Single(snapshot.Root.Children);
        Assert.Equal(TextDocumentNodeKind.Table, Assert.Single(section.Children).Kind);
        var cell = snapshot.EnumerateNodes(n => n.Kind == TextDocumentNodeKind.TableCell).Single();
        Assert.Equal(TextDocumentNodeKind.List, Assert.Single(cell.Children).Kind);
    }

    [Fact]
    public void ReaderReadsElementsAndAttributes()
    {
        const string xaml = """
            <FlowDocument PagePadding="10,5">
              <Paragraph TextAlignment="Center" Margin="1,2,3,4" Foreground="#336699">
                <RichRun Text="Hi " /><RichBold><RichRun Text="bold" /></RichBold>
                <RichHyperlink NavigateUri="https://a.b"><RichRun Text="link" /></RichHyperlink>
              </Paragraph>
              <List MarkerStyle="UpperRoman"><ListItem><Paragraph><RichRun Text="item" /></Paragraph></ListItem></List>
            </FlowDocument>
            """;
        var reader = new FlowDocumentReader(XmlReader.Create(new StringReader(xaml)));
        var snapshot = reader.ReadDocument();

        // After ReadDocument, the reader still reports that it is inside the document element.
        Assert.True(reader.IsInDocument);
        // With two values, the first applies to left and right and the second to top and bottom.
        Assert.Equal(new Thickness(10, 5), snapshot.DocumentFormatting.PagePadding);
        var paragraph = (BlockSnapshotNode)snapshot.EnumerateParagraphs().First();
        // The text of the plain run, the bold run and the hyperlink run is joined with nothing in
        // between.
        Assert.Equal("Hi boldlink", snapshot.GetText(paragraph));
        Assert.Equal(TextAlignment.Center, paragraph.BlockFormatting.TextAlignment);
        Assert.Equal(new Thickness(1, 2, 3, 4), paragraph.BlockFormatting.Margin);
        // A six-digit colour is given full alpha, 0xFF.
        Assert.Equal(0xFF336699u, paragraph.TextElementFormatting.ForegroundArgb);
        Assert.Equal("https://a.b", snapshot.EnumerateNodes().OfType<HyperlinkSnapshotNode>().Single().HyperlinkUri);
        Assert.Equal(TextMarkerStyle.UpperRoman, snapshot.EnumerateNodes().OfType<ListSnapshotNode>().Single().ListFormatting.MarkerStyle);
    }

    [Fact]
    public void ReaderKeepsImagesInsideFormattedInlines()
    {
        const string xaml = """
            <FlowDocument><Paragraph><RichBold><RichRun Text="a" /><RichImage MimeType="image/png" AltText="pic">AQ==</RichImage></RichBold></Paragraph></FlowDocument>
            """;
        var snapshot = new FlowDocumentReader(XmlReader.Create(new StringReader(xaml))).ReadDocument();

        var bold = snapshot.EnumerateNodes(n => n.Kind == TextDocumentNodeKind.Bold).Single();
        // The image stays a child of the bold element, second after the run, and is not moved out
        // of the formatted inline.
        var image = Assert.IsType<ImageSnapshotNode>(bold.Children[1]);
        Assert.Equal(("image/png", "pic"), (image.ImageMimeType, image.AltText));
    }

    [Fact]
    public void FormattingStructsCompareByValue()
    {
        // The with copy differs from Default only in Margin, and it compares equal to a fresh
        // value that has the same margin.
        var block = BlockFormatting.Default with { Margin = new Thickness(2) };
        Assert.Equal(new BlockFormatting { Margin = new Thickness(2) }, block);
        Assert.NotEqual(BlockFormatting.Default, block);
        // Combining the flags switches on each matching Has property.
        Assert.True(new InlineFormatting { TextDecorations = TextDecorationFlags.Overline | TextDecorationFlags.Strikethrough } is { HasOverline: true, HasStrikethrough: true });
        Assert.False(InlineFormatting.Default.HasStrikethrough);
    }

    [Fact]
    public void CustomKindsRegisterWithTheirFlags()
    {
        // The registration accepts a null handler, and GetHandler then gives null for the new
        // kind, while built-in kinds such as Paragraph have a handler. The new kind differs from
        // Run and keeps the flags it was given.
        var kind = TextDocumentNodeKind.Register("TestKind", NodeKindFlags.Inline | NodeKindFlags.Formatted, null!);
        Assert.NotEqual(TextDocumentNodeKind.Run, kind);
        Assert.Equal(NodeKindFlags.Inline | NodeKindFlags.Formatted, kind.Flags);
        Assert.Null(TextDocumentNodeKind.GetHandler(kind));
        Assert.NotNull(TextDocumentNodeKind.GetHandler(TextDocumentNodeKind.Paragraph));
        Assert.True((TextDocumentNodeKind.ListItem.Flags & NodeKindFlags.BlockContainer) != 0);
    }
}
