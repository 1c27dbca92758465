/*
 * Tests for the document library's mutable text model: the node tree and its derived offsets, the
 * text buffer and its snapshots, nesting rules, run property merging and the undo stack. Most
 * tests build nodes directly with Node and check positions or results after each change.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Media.TextFormatting;
using Xunit;

namespace Security.Tests.Documents;

public class NodeModelTests
{
    /// <summary>
    /// Each node starts with a span at offset 0. Once the node is attached, its start follows from
    /// the lengths of the siblings before it.
    /// </summary>
    private static TextNode Node(TextDocumentNodeKind kind, int length) => new(kind, new TextSpan(0, length));

    [Fact]
    public void ChildrenFollowEachOtherAndMoveWithLengths()
    {
        var root = Node(TextDocumentNodeKind.Document, 9);
        var first = Node(TextDocumentNodeKind.Paragraph, 4);
        var second = Node(TextDocumentNodeKind.Paragraph, 5);
        var run = Node(TextDocumentNodeKind.Run, 5);
        root.AddChild(second);
        root.InsertChild(0, first);
        second.AddChild(run);

        // The run sits inside second, which follows the four-character first paragraph, so the run
        // covers 4 to 9.
        Assert.Equal((4, 9), (run.StartOffset, run.EndOffset));
        // Growing first from 4 to 6 moves the start of the following sibling to 6 without touching
        // that sibling directly.
        first.SetLength(6);
        Assert.Equal(6, second.Span.Start);
        // The path lists indices from the root down: second is child 1 of root, and run is child 0
        // of second.
        Assert.Equal(new[] { 1, 0 }, run.GetNodeIndexPath());
        root.RemoveAt(0);
        // After the removal, second becomes the first child at offset 0, and the detached node
        // reports index -1.
        Assert.Equal((0, -1), (second.StartOffset, first.GetIndexInParent()));
    }

    [Fact]
    public void BufferEditsAndSnapshotsStayApart()
    {
        var buffer = new TextBuffer();
        buffer.Append(0, "hello world".AsMemory());
        // This copy is taken before the edits, and the assertions show that later edits on buffer
        // leave it unchanged.
        var before = buffer.CloneForSnapshot();
        buffer.Replace(0, 5, "HELLO".AsMemory());
        buffer.Delete(5, 6);
        // Replace gives "HELLO world", deleting six characters from offset 5 drops " world", and
        // the insert appends "!".
        buffer.Insert(5, "!");

        Assert.Equal("HELLO!", buffer.GetText(0, buffer.Length));
        // In "hello world", offset 6 starts "world". The 99-character request is cut off at the
        // end of the text.
        Assert.Equal("world", TextBuffer.GetText(before, 6, 99).ToString());
    }

    [Theory]
    [InlineData(typeof(Paragraph), typeof(RichRun), true)]
    [InlineData(typeof(Paragraph), typeof(Paragraph), false)]
    [InlineData(typeof(RichHyperlink), typeof(RichHyperlink), false)]
    [InlineData(typeof(Section), typeof(Table), true)]
    public void NestingRulesFollowElementTypes(System.Type parent, System.Type child, bool allowed)
        => Assert.Equal(allowed, NestingRules.CanContainType(parent, child));

    // Run properties come from the snapshot formatting of the nodes between the run and its paragraph, nearest first.
    [AvaloniaFact]
    public void RunPropertiesMergeFormattingUpToTheParagraph()
    {
        var paragraph = Node(TextDocumentNodeKind.Paragraph, 3);
        var bold = Node(TextDocumentNodeKind.Bold, 3);
        var run = Node(TextDocumentNodeKind.Run, 3);
        paragraph.AddChild(bold);
        bold.AddChild(run);
        bold.AttachSnapshotNode(new InlineSnapshotNode(TextDocumentNodeKind.Bold, 0, 3, InlineFormatting.Default, SnapshotNode.EmptyChildren,
            new TextElementFormatting { FontWeight = FontWeight.Bold, ForegroundArgb = 0xFF112233, FontSize = 20 }));
        run.AttachSnapshotNode(new RunSnapshotNode(0, 3, new InlineFormatting { TextDecorations = TextDecorationFlags.Underline }, SnapshotNode.EmptyChildren,
            new TextElementFormatting { FontSize = 30 }));
        Dictionary<uint, ImmutableSolidColorBrush>? cache = null;

        // Starting from Typeface.Default at size 12, the weight and colour come from the bold
        // node. The run's own size 30 wins over the bold node's 20 because the run is the nearest
        // node. The run's underline also carries through.
        var properties = TextRunFactory.CreateRunProperties(run, paragraph, new GenericTextRunProperties(Typeface.Default, 12), ref cache);

        Assert.Equal((FontWeight.Bold, 30d), (properties.Typeface.Weight, properties.FontRenderingEmSize));
        Assert.Equal(Color.FromUInt32(0xFF112233), ((ISolidColorBrush)properties.ForegroundBrush!).Color);
        Assert.Contains(properties.TextDecorations!, d => d.Location == TextDecorationLocation.Underline);
    }

    // Units recorded under nested scopes undo as one step, in reverse, and redo in order.
    [Fact]
    public void NestedUndoUnitsUndoAsOneStep()
    {
        var log = new List<string>();
        var stack = new Avalonia.Controls.Documents.Undo.UndoStack();
        using (stack.BeginUndoUnit("outer"))
        using (stack.BeginUndoUnit("inner"))
        {
            stack.Record(new LogUnit(log, "a"));
            stack.Record(new LogUnit(log, "b"));
        }

        // One Undo reverses both units, b before a. Redo then replays a before b and leaves
        // nothing to redo.
        stack.Undo();
        Assert.True(stack.CanRedo);
        stack.Redo();
        Assert.Equal(new[] { "-b", "-a", "+a", "+b" }, log);
        Assert.False(stack.CanRedo);
    }

    /// <summary>
    /// Records each call as "-" or "+" followed by the unit's name, so the test can check the order
    /// of calls.
    /// </summary>
    private sealed class LogUnit(List<string> log, string name) : Avalonia.Controls.Documents.Undo.IUndoUnit
    {
        public void Undo() => log.Add("-" + name);

        public void Redo() => log.Add("+" + name);
    }
}
