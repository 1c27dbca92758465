/*
 * Holds the editor's shared action instances and the look-ups that find the elements touched by
 * the selection. The look-ups walk the document's text node tree by offsets and create elements on
 * demand. The alignment actions forward to one shared block-property action. Cut awaits Copy and
 * then deletes the selection inside a selection context. Also here are platform hotkey access,
 * reading the clipboard as a document snapshot (rich markup first, then plain text), an image file
 * picker and the search for the table cells at the selection's ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using Avalonia.Controls.Documents.Serialization.PlainText;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Input;
using Avalonia.Input.Platform;
using Avalonia.Media;
using Avalonia.Platform;
using Avalonia.Platform.Storage;
using Avalonia.VisualTree;

namespace Avalonia.Controls.Documents.Primitives.Actions;

/// <summary>
/// The editor's built-in actions and the selection look-ups the actions share.
/// </summary>
public static class EditorActions
{
    /// <summary>
    /// The four alignment actions differ only in value, id and name.
    /// </summary>
    public static readonly IEditorAction AlignLeft = new AlignmentAction(TextAlignment.Left, "Block.AlignLeft", "Align Left");
    public static readonly IEditorAction AlignCenter = new AlignmentAction(TextAlignment.Center, "Block.AlignCenter", "Align Center");
    public static readonly IEditorAction AlignRight = new AlignmentAction(TextAlignment.Right, "Block.AlignRight", "Align Right");
    public static readonly IEditorAction AlignJustify = new AlignmentAction(TextAlignment.Justify, "Block.AlignJustify", "Justify");
    /// <summary>
    /// Cut awaits this instance before it deletes anything.
    /// </summary>
    public static readonly IEditorAction Copy = new CopyAction();
    public static readonly IEditorAction Cut = new CutAction();
    public static readonly IEditorAction Paste = new PasteAction();
    public static readonly IEditorAction PasteUnformatted = new PasteUnformattedAction();
    public static readonly IEditorAction InsertTable = new InsertTableAction();

    public static bool CanModifySelection(ITextEditorHost host)
        => !host.IsReadOnly && host.Selection is not null && host.TextDocument is not null;

    public static bool HasSelection(ITextEditorHost host) => host.Selection is not null;

    /// <summary>
    /// The elements of a kind the selection touches (at an empty selection, the one at the caret),
    /// in document order.
    /// </summary>
    public static RichTextElement[] GetSelectedElements(ITextEditorHost host, TextDocumentNodeKind kind)
    {
        // With no selection or no document, the result is an empty array.
        if (host.Selection is not { } selection || host.TextDocument is not { } document)
        {
            return Array.Empty<RichTextElement>();
        }

        int start = selection.Start.Offset;
        int end = selection.End.Offset;
        var result = new List<RichTextElement>();
        Collect(document.RootNode);
        return result.ToArray();

        void Collect(TextNode node)
        {
            foreach (TextNode child in node.ChildNodes)
            {
                int childStart = child.StartOffset;
                int childEnd = childStart + child.Length;
                // For a caret (start == end), a child counts when the caret lies within its
                // offsets, both ends included, so a caret between two paragraphs touches both. For
                // a range, the overlap must be strict: with child 0..5 and selection 5..8, 5 < 5
                // fails and the child is left out.
                bool touches = start == end ? childStart <= start && start <= childEnd : childStart < end && start < childEnd;
                // An empty child that starts exactly at the selection start is kept even though it
                // does not overlap. Example: an empty paragraph at 5 with selection 5..9.
                if (!touches && !(childStart == start && child.Length == 0))
                {
                    continue;
                }

                // A node with no element yet gets one created, so this look-up can build elements.
                if (child.Kind == kind && (child.Element ?? child.EnsureElement()) is RichTextElement element)
                {
                    // At a caret the first match in document order wins; later matches return
                    // before being added, so the result holds at most one element.
                    if (start == end && result.Count > 0)
                    {
                        return;
                    }

                    result.Add(element);
                }

                // Touching children are searched even when they matched, so nested nodes such as
                // paragraphs inside table cells are also found.
                Collect(child);
            }
        }
    }

    /// <summary>
    /// Returns null when nothing matches or when the first match is not a Paragraph; the cell, row
    /// and image look-ups below work the same way.
    /// </summary>
    public static Paragraph? GetSelectedParagraph(ITextEditorHost host)
        => GetSelectedElements(host, TextDocumentNodeKind.Paragraph) is { Length: > 0 } paragraphs ? paragraphs[0] as Paragraph : null;

    public static TableCell? GetSelectedCell(ITextEditorHost host)
        => GetSelectedElements(host, TextDocumentNodeKind.TableCell) is { Length: > 0 } cells ? cells[0] as TableCell : null;

    public static TableRow? GetSelectedRow(ITextEditorHost host)
        => GetSelectedElements(host, TextDocumentNodeKind.TableRow) is { Length: > 0 } rows ? rows[0] as TableRow : null;

    /// <summary>The image next to the caret, or the one selected.</summary>
    public static RichImage? FindImageAtCaret(ITextEditorHost host)
        => GetSelectedElements(host, TextDocumentNodeKind.Image) is { Length: > 0 } images ? images[0] as RichImage : null;

    /// <summary>The table cell an element lies in (itself when it is one).</summary>
    internal static TableCell? GetContainingCell(this RichTextElement element)
    {
        // Walks up from the element's node; the nearest table cell node is the result.
        for (TextNode? node = element.Node; node != null; node = node.Parent)
        {
            if (node.Kind == TextDocumentNodeKind.TableCell)
            {
                return (node.Element ?? node.EnsureElement()) as TableCell;
            }
        }

        // Reached when no ancestor is a cell, including when the element has no node.
        return element as TableCell;
    }

    /// <summary>
    /// Sets one text alignment on the selected blocks; checked when they all have it.
    /// </summary>
    private sealed class AlignmentAction : EditorAction, IToggleAction
    {
        /// <summary>
        /// One instance is shared by all four alignment actions; it keeps no state of its own here.
        /// </summary>
        private static readonly TextAlignmentAction s_alignment = new();
        private readonly TextAlignment _alignment;

        public AlignmentAction(TextAlignment alignment, string id, string displayName)
        {
            _alignment = alignment;
            Id = id;
            DisplayName = displayName;
        }

        public override string Id { get; }

        public override string DisplayName { get; }

        public override bool CanExecute(ITextEditorHost host) => s_alignment.CanExecute(host);

        public override void Execute(ITextEditorHost host) => s_alignment.SetValue(host, _alignment);

        /// <summary>
        /// Unchecked when the targets disagree or when there are none, because HasConsistentValue
        /// is false for an empty set.
        /// </summary>
        public bool IsChecked(ITextEditorHost host) => s_alignment.HasConsistentValue(host) && s_alignment.GetValue(host) == _alignment;

        public override object? GetState(ITextEditorHost host) => IsChecked(host);
    }
}

/// <summary>
/// Copies the selection to the clipboard as plain text.
/// </summary>
public sealed class CopyAction : EditorAction
{
    public override string Id => "Edit.Copy";

    public override string DisplayName => "Copy";

    /// <summary>
    /// Copying needs only a non-empty selection, so it also works in a read-only editor.
    /// </summary>
    public override bool CanExecute(ITextEditorHost host) => host.Selection is { IsEmpty: false };

    /// <summary>
    /// The copy happens only in ExecuteAsync, because the clipboard call is asynchronous.
    /// </summary>
    public override void Execute(ITextEditorHost host)
    {
    }

    public override async Task ExecuteAsync(ITextEditorHost host)
    {
        // The host must be a Visual inside a TopLevel that has a clipboard; otherwise nothing
        // happens.
        if (!CanExecute(host) || host is not Visual visual || TopLevel.GetTopLevel(visual)?.Clipboard is not { } clipboard)
        {
            return;
        }

        // Only plain text goes to the clipboard; no rich format is written.
        string text = new PlainTextSerializer().Serialize(host.Selection!.CreateSnapshot());
        await clipboard.SetTextAsync(text);
    }
}

/// <summary>
/// Copies the selection to the clipboard and deletes it.
/// </summary>
public sealed class CutAction : EditorAction
{
    public override string Id => "Edit.Cut";

    public override string DisplayName => "Cut";

    public override bool CanExecute(ITextEditorHost host) => !host.IsReadOnly && host.Selection is { IsEmpty: false };

    public override void Execute(ITextEditorHost host)
    {
    }

    public override async Task ExecuteAsync(ITextEditorHost host)
    {
        if (!CanExecute(host))
        {
            return;
        }

        // Copy is awaited first so that the text is taken before it is deleted; the deletion does
        // not depend on whether a clipboard was found.
        await EditorActions.Copy.ExecuteAsync(host);
        TextSelection selection = host.Selection!;
        using (host.TextDocument.BeginSelectionContext(selection))
        {
            // DeleteText returns a position, and the selection collapses to it.
            selection.MoveTo(new TextRange(selection.Start, selection.End).DeleteText());
        }
    }
}

/// <summary>
/// The platform's editing shortcuts.
/// </summary>
public static class EditorHotkeys
{

    public static PlatformHotkeyConfiguration GetConfiguration(Visual? visual) => FindHotKeys(visual);

    /// <summary>
    /// Uses the visual's platform settings when there are any, else the application's, and throws
    /// when neither is available.
    /// </summary>
    public static PlatformHotkeyConfiguration FindHotKeys(Visual? visual)
        => (visual?.GetPlatformSettings() ?? Application.Current?.PlatformSettings)?.HotkeyConfiguration
           ?? throw new InvalidOperationException("No platform hotkey configuration is available: the application is not running.");

    public static KeyModifiers GetCommandModifiers(Visual? visual) => FindHotKeys(visual).CommandModifiers;

    /// <summary>
    /// True when any gesture matches; an empty list gives false.
    /// </summary>
    public static bool Check(List<KeyGesture> gestures, KeyEventArgs e)
    {
        foreach (KeyGesture gesture in gestures)
        {
            if (gesture.Matches(e))
            {
                return true;
            }
        }

        return false;
    }
}

/// <summary>
/// The rich clipboard formats the editor reads, in order of preference.
/// </summary>
public static class SnapshotFormats
{
    /// <summary>The XAML-like flow document markup.</summary>
    public static readonly DataFormat<string> FlowDocumentXaml = DataFormat.CreateStringApplicationFormat("FlowDocumentXaml");

    /// <summary>
    /// Holds only the flow document markup format.
    /// </summary>
    public static readonly IReadOnlyList<DataFormat<string>> Default = new[] { FlowDocumentXaml };
}

/// <summary>
/// Reads clipboard content as document snapshots.
/// </summary>
public static class ClipboardOperations
{
    /// <summary>
    /// Reads the first rich format present, else the plain text.
    /// </summary>
    public static async Task<DocumentSnapshot?> TryGetSnapshotAsync(IClipboard clipboard, IReadOnlyList<DataFormat<string>> formats)
    {
        // Formats are tried in list order; one whose markup does not leave the reader inside a
        // document is passed over.
        foreach (DataFormat<string> format in formats)
        {
            if (await clipboard.TryGetValueAsync(format) is { Length: > 0 } markup)
            {
                using XmlReader reader = XmlReader.Create(new StringReader(markup));
                var documentReader = new FlowDocumentReader(reader);
                DocumentSnapshot snapshot = documentReader.ReadDocument();
                if (documentReader.IsInDocument)
                {
                    return snapshot;
                }
            }
        }

        // Reached when no rich format produced a document.
        return await TryGetPlainTextSnapshotAsync(clipboard);
    }

    /// <summary>
    /// Reads the clipboard text as one paragraph per line.
    /// </summary>
    public static async Task<DocumentSnapshot?> TryGetPlainTextSnapshotAsync(IClipboard clipboard)
    {
        // Missing or empty text gives null, not an empty document.
        if (await clipboard.TryGetTextAsync() is not { Length: > 0 } text)
        {
            return null;
        }

        DocumentSnapshotBuilder builder = DocumentSnapshotBuilder.Create();
        // CRLF is first changed to LF and the text is then split on LF, so "a\r\nb\n" gives the
        // paragraphs "a", "b" and "". A lone CR does not split a line.
        foreach (string line in text.Replace("\r\n", "\n").Split('\n'))
        {
            builder.AddParagraph(line);
        }

        return builder.Build();
    }
}

/// <summary>
/// Asks the user for an image file.
/// </summary>
public static class ImageDialogs
{
    public static async Task<(byte[] Data, string MimeType)?> PickImageAsync(Visual visual, string title)
    {
        // Returns null when there is no storage provider or it cannot open files.
        if (TopLevel.GetTopLevel(visual)?.StorageProvider is not { CanOpen: true } storage)
        {
            return null;
        }

        var files = await storage.OpenFilePickerAsync(new FilePickerOpenOptions
        {
            Title = title,
            AllowMultiple = false,
            FileTypeFilter = new[] { FilePickerFileTypes.ImageAll },
        });
        // An empty list, as from a cancelled picker, gives null.
        if (files.Count == 0)
        {
            return null;
        }

        // The whole file is read into memory before its type is checked.
        await using Stream stream = await files[0].OpenReadAsync();
        using var buffer = new MemoryStream();
        await stream.CopyToAsync(buffer);
        byte[] data = buffer.ToArray();
        // The MIME type is taken from the file's bytes, not its name, with
        // application/octet-stream as the fallback.
        return (data, Imaging.MimeTypeUtilities.DetermineMimeType(data) ?? "application/octet-stream");
    }
}

/// <summary>
/// Table look-ups for the selection.
/// </summary>
public static class TableSelectionHelper
{
    /// <summary>The cells the selection starts and ends in, if any.</summary>
    public static void GetBoundaryCells(TextDocument document, TextSelection selection, out TableCell? startCell, out TableCell? endCell)
    {
        // Each end is looked up on its own, so either cell can be null, or both can be the same
        // cell.
        startCell = FindCell(selection.Start.InternalNode);
        endCell = FindCell(selection.End.InternalNode);
    }

    private static TableCell? FindCell(TextNode? node)
    {
        // Walks up to the nearest table cell node and creates its element if needed.
        for (; node != null; node = node.Parent)
        {
            if (node.Kind == TextDocumentNodeKind.TableCell)
            {
                return (node.Element ?? node.EnsureElement()) as TableCell;
            }
        }

        return null;
    }
}
