using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents.Imaging;
using Avalonia.Media;

namespace Avalonia.Controls.Documents
{
    /// <summary>
    /// A rich image that carries a Markdown image's destination and title.
    /// </summary>
    public class MarkdownImage : RichImage
    {
        /// <summary>
        /// Loader used to resolve the image destination into an image.
        /// </summary>
        public static readonly Avalonia.StyledProperty<Avalonia.Controls.MarkdownImageLoader?> ImageLoaderProperty =
            Avalonia.AvaloniaProperty.Register<MarkdownImage, Avalonia.Controls.MarkdownImageLoader?>(nameof(ImageLoader));

        /// <summary>
        /// The raw destination as it appeared in the Markdown image.
        /// </summary>
        public static readonly Avalonia.StyledProperty<string?> ImageSourceProperty =
            Avalonia.AvaloniaProperty.Register<MarkdownImage, string?>(nameof(ImageSource));

        /// <summary>
        /// The optional Markdown title (the quoted part of <c>![alt](url "title")</c>).
        /// </summary>
        public static readonly Avalonia.StyledProperty<string?> ImageTitleProperty =
            Avalonia.AvaloniaProperty.Register<MarkdownImage, string?>(nameof(ImageTitle));

        /// <summary>
        /// Loader used to resolve the image destination.
        /// </summary>
        public Avalonia.Controls.MarkdownImageLoader? ImageLoader
        {
            get => GetValue(ImageLoaderProperty);
            set => SetValue(ImageLoaderProperty, value);
        }

        /// <summary>
        /// The raw destination string from the Markdown image.
        /// </summary>
        public string? ImageSource
        {
            get => GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        /// <summary>
        /// The optional Markdown title.
        /// </summary>
        public string? ImageTitle
        {
            get => GetValue(ImageTitleProperty);
            set => SetValue(ImageTitleProperty, value);
        }

        /// <inheritdoc />
        protected override void OnPropertyChanged(Avalonia.AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            // Source and AltText are derived from all three values, so a change to any of them
            // rebuilds both.
            if (change.Property == ImageLoaderProperty ||
                change.Property == ImageSourceProperty ||
                change.Property == ImageTitleProperty)
            {
                RebuildSource();
            }
        }

        private void RebuildSource()
        {
            var destination = ImageSource;
            if (string.IsNullOrEmpty(destination))
            {
                // An empty destination clears both values, so no image or alt text from an earlier
                // destination remains.
                SetCurrentValue(RichImage.SourceProperty, null);
                SetCurrentValue(RichImage.AltTextProperty, null);
                return;
            }

            // The title, or else the destination, serves as the alt text.
            SetCurrentValue(RichImage.AltTextProperty, ImageTitle ?? destination);
            // ResolveSourceAsync reads ImageLoader and ImageSource when it is invoked, not when
            // this source is built.
            SetCurrentValue(RichImage.SourceProperty, new DeferredImageSource(ResolveSourceAsync, destination));
        }

        private Task<IImage?> ResolveSourceAsync()
        {
            var imageLoader = ImageLoader;
            var destination = ImageSource;
            // With no loader or no destination, the image resolves to null instead of failing.
            if (imageLoader is null || string.IsNullOrEmpty(destination))
            {
                return Task.FromResult((IImage?)null);
            }

            return imageLoader.LoadImageAsync(destination);
        }
    }
}
