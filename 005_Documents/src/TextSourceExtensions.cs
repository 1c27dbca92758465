/*
 * Extension methods that create a per-paragraph text source. CreateRichParagraphSource returns a
 * ParagraphTextSource, which takes properties from the nearest RichTextElement.
 * CreateParagraphSource returns a MergedParagraphTextSource, which merges formatting snapshots
 * through TextRunFactory. Both pass every argument through unchanged.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.Layout;
using Avalonia.Media.TextFormatting;

internal static class TextSourceExtensions
{
    internal static ITextSource CreateRichParagraphSource(this TextDocument document, TextNode paragraphNode, TextRunProperties defaultProperties, Size? measuringSize = null, Action<Control>? onMeasureChild = null)
    {
        return new ParagraphTextSource(document, paragraphNode, defaultProperties, measuringSize, onMeasureChild);
    }

    internal static ITextSource CreateParagraphSource(this TextDocument document, TextNode paragraphNode, TextRunProperties defaultProperties, Size? measuringSize = null, Action<Control>? onMeasureChild = null)
    {
        return new MergedParagraphTextSource(document, paragraphNode, defaultProperties, measuringSize, onMeasureChild);
    }
}
