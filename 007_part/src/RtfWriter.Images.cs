using Avalonia.Controls.Documents.Serialization.Snapshot;

internal sealed partial class RtfWriter
{
    /// <summary>
    /// Writes a PNG or JPEG image as a {\pict} group of hex bytes; other formats are skipped. Sizes
    /// come from the image metadata read from RTF when present, else from the pixel size at 15
    /// twips per pixel.
    /// </summary>
    private void WriteImageContent(ImageSnapshotNode image)
    {
        var blip = image.ImageMimeType?.ToLowerInvariant() switch
        {
            "image/png" => "pngblip",
            "image/jpeg" or "image/jpg" => "jpegblip",
            _ => null
        };
        var data = image.ImageData.Span;
        if (blip is null || data.IsEmpty)
        {
            return;
        }

        var metadata = image.GetFormatMetadata<ImageMetadata>();
        var widthTwips = ConvertSizeToTwips(image.Width, 0);
        var heightTwips = ConvertSizeToTwips(image.Height, 0);

        _writer.Write(@"{\pict\");
        _writer.Write(blip);
        _writer.Write(@"\picw");
        WriteInt(metadata?.PictWidthTwips ?? widthTwips);
        _writer.Write(@"\pich");
        WriteInt(metadata?.PictHeightTwips ?? heightTwips);
        _writer.Write(@"\picwgoal");
        WriteInt(metadata?.GoalWidthTwips ?? widthTwips);
        _writer.Write(@"\pichgoal");
        WriteInt(metadata?.GoalHeightTwips ?? heightTwips);
        if (metadata?.ScaleXPercent is { } scaleX)
        {
            _writer.Write(@"\picscalex");
            WriteInt(scaleX);
        }

        if (metadata?.ScaleYPercent is { } scaleY)
        {
            _writer.Write(@"\picscaley");
            WriteInt(scaleY);
        }

        WriteImageBytes(data);
        _writer.Write('}');
    }
}
