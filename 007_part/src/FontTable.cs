/*
 * Maps font numbers to font names and keeps a default font number; adding a number that is already
 * present replaces its name.
 */
using System.Collections.Generic;

internal sealed class FontTable
{
    private readonly Dictionary<int, string> _styles = new();

    public int DefaultFontIndex { get; set; }

    public void AddFont(int index, string name) => _styles[index] = name;

    /// <summary>
    /// A number that was never added yields null.
    /// </summary>
    public string? GetFontName(int index) => _styles.TryGetValue(index, out var name) ? name : null;

    public int Count => _styles.Count;

    public void Clear()
    {
        _styles.Clear();
        // The default font index returns to 0 along with the entries.
        DefaultFontIndex = 0;
    }
}
