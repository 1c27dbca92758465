/*
 * Parses Markdown strings through MarkdownSerializer into a DocumentSnapshot and checks the node
 * tree. Nodes are gathered by kind name, then their CustomData, formatting or text is read. The
 * streaming tests parse with Markdig directly and use IncrementalDocumentUpdater and
 * MarkdownStreamingSession. These report which blocks of an updated document replace which blocks
 * of the previous one. The last two tests expect creating the control and loading a FlowDocument
 * to stop at the licence check.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Serialization;
using Avalonia.Controls.Documents.Serialization.Markdown;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Markdig;
using Xunit;

namespace Security.Tests.Markdown;

public class MarkdownTests
{
    /// <summary>
    /// Shared by every streaming test, so both sides of each comparison are parsed with the same
    /// set of extensions.
    /// </summary>
    private static readonly MarkdownPipeline Pipeline = new MarkdownPipelineBuilder().UseSupportedExtensions().Build();

    private static DocumentSnapshot Parse(string markdown) =>
        new MarkdownSerializer().DeserializeAsync(new MemoryStream(Encoding.UTF8.GetBytes(markdown))).Result;

    private static SnapshotNode[] Nodes(DocumentSnapshot snapshot, string kind) =>
        snapshot.Root.EnumerateDescendants().Where(n => n.Kind.Name == kind).ToArray();

    [Fact]
    public void HeadingsKeepTheirLevel()
    {
        var snapshot = Parse("# Title\n## Sub\n");
        var headings = Nodes(snapshot, "MarkdownHeading");
        // The heading level is stored boxed in CustomData, so the expected values are compared as
        // objects: "#" gives 1 and "##" gives 2.
        Assert.Equal(new object?[] { 1, 2 }, headings.Select(h => h.CustomData));
        Assert.Equal("Title", snapshot.GetText(headings[0]));
    }

    [Theory]
    [InlineData("**x**", "Bold")]
    [InlineData("<strong>x</strong>", "Bold")]
    [InlineData("*x*", "Italic")]
    [InlineData("<em>x</em>", "Italic")]
    [InlineData("~x~", "Subscript")]
    [InlineData("<sub>x</sub>", "Subscript")]
    [InlineData("^x^", "Superscript")]
    [InlineData("<sup>x</sup>", "Superscript")]
    [InlineData("++x++", "Underline")]
    [InlineData("<u>x</u>", "Underline")]
    [InlineData("<i>x", "Italic")]
    [InlineData("<b>x</i></b>", "Bold")]
    public void EmphasisAndHtmlTagsWrapTheirText(string markdown, string kind)
    {
        var snapshot = Parse(markdown);
        // Assert.Single proves that each syntax gives exactly one node of the kind. The unclosed
        // <i> and the stray </i> inside <b> still give one wrapper each.
        Assert.Equal("x", snapshot.GetText(Assert.Single(Nodes(snapshot, kind))));
    }

    [Fact]
    public void StrikeAndMarkBecomeFormattedSpans()
    {
        // Strikethrough and highlight have no kind of their own. All four become Span nodes that
        // differ only in their formatting.
        var spans = Nodes(Parse("~~a~~ <del>b</del> ==c== <mark>d</mark>"), "Span").Cast<InlineSnapshotNode>().ToArray();
        Assert.Equal(4, spans.Length);
        Assert.True(spans[0].InlineFormatting.HasStrikethrough && spans[1].InlineFormatting.HasStrikethrough);
        // The highlight background is pinned to one raw ARGB value, and the ==c== and <mark> spans
        // must carry identical formatting.
        Assert.Equal(0xFFFAFAD2u, spans[2].TextElementFormatting.BackgroundArgb);
        Assert.Equal(spans[2].TextElementFormatting, spans[3].TextElementFormatting);
    }

    [Fact]
    public void TaskListItemsCarryTheirCheckedState()
    {
        var items = Nodes(Parse("- [x] done\n- [ ] todo\n"), "MarkdownTaskListItem");
        // Each item's checked state is its CustomData: [x] gives true and [ ] gives false.
        Assert.Equal(new object?[] { true, false }, items.Select(i => i.CustomData));
    }

    [Fact]
    public void FencedCodeKeepsLanguageAndTrimsTrailingBlankLines()
    {
        var snapshot = Parse("```cs\nvar x = 1;\n\n```\n");
        var code = Assert.Single(Nodes(snapshot, "MarkdownCodeBlock"));
        // The info string "cs" becomes CustomData, and the blank line before the closing fence is
        // dropped from the text.
        Assert.Equal("cs", code.CustomData);
        Assert.Equal("var x = 1;", snapshot.GetText(code));
    }

    [Theory]
    [InlineData("```\n\nvar x = 1;\n```\n", "var x = 1;")]
    [InlineData("> ```\n> a\n> b\n> ```\n", "a\nb")]
    [InlineData("- x\n\n\t\ta\n\t\tb\n", "  a\n  b")]
    public void CodeBlockTextSkipsLeadingBlankLinesAndLineMarkers(string markdown, string text)
    {
        var snapshot = Parse(markdown);
        Assert.Equal(text, snapshot.GetText(Assert.Single(Nodes(snapshot, "MarkdownCodeBlock"))));
    }

    [Fact]
    public void AlertBlockGetsItsKindAsTitle()
    {
        var snapshot = Parse("> [!WARNING]\n> Read this\n");
        var alert = Assert.Single(Nodes(snapshot, "MarkdownAlertBlock"));
        Assert.Equal("Warning", alert.CustomData);
        // The alert kind is title-cased into CustomData, and a child holding that title comes
        // before the quoted body.
        Assert.Equal(new[] { "Warning", "Read this" }, alert.Children.Select(snapshot.GetText));
    }

    [Fact]
    public void FootnoteLinksAndGroupUnderARule()
    {
        var snapshot = Parse("Text[^1]\n\n[^1]: Note.\n");
        var link = (HyperlinkSnapshotNode)Nodes(snapshot, "Hyperlink")[0];
        // The footnote reference becomes a hyperlink to "#1" whose text is superscript.
        Assert.Equal("#1", link.HyperlinkUri);
        Assert.True(((InlineSnapshotNode)link.Children[0]).InlineFormatting.IsSuperscript);
        var section = Assert.Single(Nodes(snapshot, "Section"));
        // The footnote bodies are gathered in one Section whose first child is a thematic break.
        Assert.Equal("MarkdownThematicBreak", section.Children[0].Kind.Name);
        Assert.StartsWith("Note.", snapshot.GetText(section.Children[1]));
    }

    [Fact]
    public void LinksAndImagesKeepTheirTargets()
    {
        var snapshot = Parse("[site](https://x.org) ![alt](img.png \"T\")");
        var link = (HyperlinkSnapshotNode)Assert.Single(Nodes(snapshot, "Hyperlink"));
        Assert.Equal(("https://x.org", "site"), (link.HyperlinkUri, snapshot.GetText(link)));
        var image = (ImageSnapshotNode)Assert.Single(Nodes(snapshot, "MarkdownImage"));
        // The quoted title "T" ends up in AltText, not the bracketed text.
        Assert.Equal(("img.png", "T"), (image.SourceUri, image.AltText));
    }

    [Fact]
    public void RawHtmlBreaksLinesIgnoresOtherTagsAndDropsBlocks()
    {
        var snapshot = Parse("a<br>b <span>c</span>\n\n<div>\nhidden\n</div>\n");
        Assert.Single(Nodes(snapshot, "LineBreak"));
        // Inline <br> becomes a LineBreak, and the <span> tags are skipped while their text is
        // kept. The <div> block is dropped together with its content, so the whole text is "a\nb
        // c".
        Assert.Equal("a\nb c", snapshot.GetText(snapshot.Root));
    }

    [Fact]
    public void WritingMarkdownIsNotSupported() =>
        Assert.Throws<NotSupportedException>(() => { _ = new MarkdownSerializer().SerializeAsync(Parse("x"), new MemoryStream()); });

    [Theory]
    [InlineData(null, "# A\n\npara", 0, 0, 2)]
    [InlineData("# A\n\npara", "# A\n\npara", 2, 0, 0)]
    [InlineData("# A\n\npara", "# A\n\npara more\n\nnew", 1, 1, 2)]
    public void StreamingDeltaReplacesBlocksAfterTheCommonPrefix(string? before, string after, int start, int oldCount, int newCount)
    {
        var delta = IncrementalDocumentUpdater.TryUpdate(before is null ? null : Markdig.Markdown.Parse(before, Pipeline), Markdig.Markdown.Parse(after, Pipeline));
        // From null, both new blocks are inserted (0, 0, 2). Identical text starts after both
        // blocks with nothing to replace. Extending the paragraph and adding a block keeps the
        // heading and replaces one block with two.
        Assert.Equal((start, oldCount, newCount), (delta.NewStart, delta.OldCount, delta.NewCount));
        Assert.Equal(newCount == 0, delta.IsUnchanged);
    }

    [Fact]
    public void StreamingSplicesTheTailAfterTheKeptBlocks()
    {
        // New text that cannot be split against the previous document gives null rather than a
        // delta.
        Assert.Null(MarkdownStreamingSession.TrySplitIncremental("x", Markdig.Markdown.Parse("one", Pipeline), Pipeline));

        var previous = Markdig.Markdown.Parse("# A\n\nold", Pipeline);
        var (delta, document) = MarkdownStreamingSession.TrySplitIncremental("old more\n\nnew", previous, Pipeline)!.Value;
        // Only the tail text is passed in. The heading stays as block 0, "old" is replaced by two
        // blocks, and the returned document holds all three.
        Assert.Equal((1, 1, 2, 3), (delta.NewStart, delta.OldCount, delta.NewCount, document.Count));
    }

    [Theory]
    [InlineData("# A\n\n---\n\nold")]
    [InlineData("<div>\nx\n</div>\n\n# A\n\nold")]
    public void StreamingTailStartsAfterTheDocumentBlocksTheKeptBlocksRendered(string previous)
    {
        var (delta, document) = MarkdownStreamingSession.TrySplitIncremental("old more", Markdig.Markdown.Parse(previous, Pipeline), Pipeline)!.Value;
        // In both cases two document blocks come before the tail, yet RenderedBlockCount reports
        // one. The tail index and the rendered-block index must therefore be kept apart.
        Assert.Equal((2, 1), (delta.NewStart, MarkdownStreamingSession.RenderedBlockCount(document, delta.NewStart)));
    }

    [Fact]
    public void CreatingTheMarkdownControlIsRefusedByTheLicenceCheck()
    {
        var error = Assert.Throws<TypeInitializationException>(() => new Avalonia.Controls.Markdown());
        // The licence check fails during type initialization, so the error arrives as
        // TypeInitializationException and GetBaseException reaches the LicenseException.
        Assert.IsType<LicenseException>(error.GetBaseException());
    }

    [Fact]
    public void LoadingMarkdownIntoAFlowDocumentIsRefusedByTheLicenceCheck()
    {
        var error = Assert.Throws<TypeInitializationException>(() => FlowDocument.Load(new MemoryStream(Encoding.UTF8.GetBytes("# A")), new MarkdownSerializer()));
        // FlowDocument.Load fails the same way, also wrapped by type initialization.
        Assert.IsType<LicenseException>(error.GetBaseException());
    }
}
