using System.Collections.Generic;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
/// <summary>
/// Stacks the section's blocks vertically through the base stack layout; the section itself is kept
/// as the source of the block list.
/// </summary>
internal class SectionNode : StackLayoutNode
{
    private readonly Section _element;
    
    public SectionNode(Section element)
        : base(element)
    {
        _element = element;
    }
    public Section Section => _element;
    protected override IEnumerable<RichTextElement> GetEnumerable()
    {
        return Section.Blocks;
    }
    // Sections contribute a logical line in hit testing even when empty so
    // the derived hit-testing helpers can land on an empty block.
    protected override bool EmitsSyntheticLineWhenChildless => true;
}
