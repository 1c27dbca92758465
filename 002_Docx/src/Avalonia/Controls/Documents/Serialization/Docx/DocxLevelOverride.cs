namespace Avalonia.Controls.Documents.Serialization.Docx;

/// <summary>
/// Overrides authored start value for a specific list level.
/// </summary>
public readonly record struct DocxLevelOverride
{
    /// <summary>
    /// 0-based list level to override.
    /// </summary>
    public int Level { get; init; }

    /// <summary>
    /// The <c>w:lvlOverride/@w:startOverride</c> value. Null removes the authored override.
    /// </summary>
    public int? StartOverride { get; init; }
}
