using Avalonia.Media;

namespace Avalonia.Controls
{
    /// <summary>
    /// Resolves the destination of a Markdown image into an image; MarkdownImage calls it when its
    /// source is first needed.
    /// </summary>
    public abstract class MarkdownImageLoader
    {
        public abstract Task<IImage?> LoadImageAsync(string source);
    }
}
