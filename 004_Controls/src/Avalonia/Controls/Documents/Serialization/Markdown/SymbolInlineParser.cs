using Markdig.Helpers;
using Markdig.Parsers;

namespace Avalonia.Controls.Documents.Serialization.Markdown;

/// <summary>
/// Inline parser that InlineParserExtension puts first in the pipeline. No file shows which symbols it
/// is to match, so it opens on no character and matches nothing.
/// </summary>
internal sealed class SymbolInlineParser : InlineParser
{
    public SymbolInlineParser()
    {
        OpeningCharacters = [];
    }

    public override bool Match( InlineProcessor processor,ref StringSlice slice ) => false;
}
