using Avalonia.Controls.Documents.Imaging;

namespace Avalonia.Controls.Documents.Primitives.Actions;

public sealed partial class ReplaceImageAction
{
    /// <summary>
    /// Gives the image at the caret new encoded bytes, as one change.
    /// </summary>
    private static void ReplaceImageAtCaret(ITextEditorHost host, byte[] data, string mimeType)
    {
        if (EditorActions.FindImageAtCaret(host) is not { } image)
        {
            return;
        }

        using (host.TextDocument.BeginChange())
        {
            image.Source = new EmbeddedImageSource(data, mimeType);
        }
    }
}
