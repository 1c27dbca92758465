/*
 * Replaces the image at the caret with an image the user picks. ExecuteAsync checks CanExecute
 * again and needs the host to be a Visual so the picker can open. After the picker returns, the
 * image data and MIME type go to ReplaceImageAtCaret. A null result changes nothing.
 */
using System.Threading.Tasks;
using Avalonia.Controls.Documents;

namespace Avalonia.Controls.Documents.Primitives.Actions;

/// <summary>
/// Replaces the image under the cursor with a new image.
/// </summary>
public sealed partial class ReplaceImageAction : EditorAction
{
    public override string Id => "Image.Replace";
    public override string DisplayName => "Replace Image";

    public override bool CanExecute(ITextEditorHost host)
        => !host.IsReadOnly && EditorActions.FindImageAtCaret(host) is not null;

    public override void Execute(ITextEditorHost host)
    {
    }

    public override async Task ExecuteAsync(ITextEditorHost host)
    {
        if (!CanExecute(host))
            return;

        if (host is not Visual visual)
            return;

        var result = await ImageDialogs.PickImageAsync(visual, "Replace Image");
        if (result is { } image)
        {
            ReplaceImageAtCaret(host, image.Data, image.MimeType);
        }
    }
}
