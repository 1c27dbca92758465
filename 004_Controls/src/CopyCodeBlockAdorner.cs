using Avalonia.Controls;

/// <summary>
/// The adorner the Markdown control adds over its text view for code blocks. No line shows what it
/// draws, so it holds no content and lets input through to the text.
/// </summary>
internal sealed class CopyCodeBlockAdorner : Control
{
    public CopyCodeBlockAdorner()
    {
        IsHitTestVisible = false;
    }
}
