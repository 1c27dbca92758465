/*
 * Gives the BlockPropertyAction base the block padding property, five uniform presets and a
 * different way of choosing targets: selected table cells instead of the base's default targets.
 */
using System.Collections.Generic;
using Avalonia.Input;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.TextModel;

namespace Avalonia.Controls.Documents.Primitives.Actions;

/// <summary>
/// Changes padding for the selected table cells.
/// </summary>
public class PaddingAction : BlockPropertyAction<Thickness>
{
    public override string Id => "Block.Padding";
    public override string DisplayName => "Padding";
    public override KeyGesture? Gesture => null;
    protected override StyledProperty<Thickness> Property => Block.PaddingProperty;

    /// <summary>
    /// Sends padding only to the table cell elements in the selection, through
    /// EditorActions.GetSelectedElements.
    /// </summary>
    protected override RichTextElement[] ResolveTargetElements(ITextEditorHost host)
    {
        return EditorActions.GetSelectedElements(host, TextDocumentNodeKind.TableCell);
    }
    public override IEnumerable<Thickness> GetAvailableValues() =>
        new Thickness[] { new(0), new(5), new(10), new(15), new(20) };
}
