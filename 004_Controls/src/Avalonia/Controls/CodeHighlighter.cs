/*
 * Base for syntax highlighters: a subclass turns a span of source code and an optional language
 * name into a TextDocument, and raises Invalidated when earlier results should be rebuilt.
 */
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using System;

namespace Avalonia.Controls
{
    public abstract class CodeHighlighter
    {
        /// <summary>
        /// The internal constructor means only code in this assembly or its friend assemblies can
        /// subclass.
        /// </summary>
        internal CodeHighlighter()
        {
        }

        internal abstract TextDocument Highlight(ReadOnlySpan<char> code, string? language);

        internal event EventHandler Invalidated;

        /// <summary>
        /// Raises Invalidated so holders of earlier Highlight results know to request them again.
        /// </summary>
        protected internal void OnInvalidated()
        {
            Invalidated?.Invoke(this, EventArgs.Empty);
        }

        internal static TextDocument FromSnapshot(DocumentSnapshotBuilder builder)
        {
            return TextDocument.FromSnapshot(builder.Build(), null);
        }
    }
}
