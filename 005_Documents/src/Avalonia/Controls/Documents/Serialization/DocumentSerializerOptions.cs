namespace Avalonia.Controls.Documents.Serialization;

/// <summary>
/// Options the format serializers read and write with.
/// </summary>
public class DocumentSerializerOptions
{
    /// <summary>Images larger than this many bytes are left out; null means no limit.</summary>
    public long? MaxImageBytes { get; set; }

    public bool PreserveParagraphPadding { get; set; }

    public bool EmitWordCompatibleBorders { get; set; }

    /// <summary>Writes and reads the extension data that keeps what the format has no place for.</summary>
    public bool EmitAcademicDocumentMetadata { get; set; }

    /// <summary>
    /// When set, body section properties alone do not open a section, and unmarked empty
    /// section-break paragraphs stay as paragraphs.
    /// </summary>
    public bool PreserveSectionBreakParagraphs { get; set; }
}
