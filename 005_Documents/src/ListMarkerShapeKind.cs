/// <summary>
/// The shape drawn for a bulleted list marker.
/// </summary>
internal enum ListMarkerShapeKind
{
    Disc,
    Circle,
    Square,
    Box,
}
