/*
 * Turns a snapshot into plain text, one line per paragraph in the order EnumerateParagraphs yields
 * them. A newline goes only between paragraphs, never after the last, so an empty snapshot gives
 * an empty string.
 */
using System.Text;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;

namespace Avalonia.Controls.Documents.Serialization.PlainText;

/// <summary>
/// Writes a snapshot as plain text: one line per paragraph.
/// </summary>
public sealed class PlainTextSerializer
{
    public string Serialize(DocumentSnapshot snapshot)
    {
        var builder = new StringBuilder();
        bool first = true;
        foreach (SnapshotNode paragraph in snapshot.EnumerateParagraphs())
        {
            if (!first)
            {
                builder.AppendLine();
            }

            first = false;
            // Trailing CR and LF are cut so a paragraph ending in its own newline is not doubled:
            // "Hi\n" then "There" gives "Hi", one newline, "There".
            builder.Append(snapshot.GetText(paragraph).TrimEnd('\r', '\n'));
        }

        return builder.ToString();
    }
}
