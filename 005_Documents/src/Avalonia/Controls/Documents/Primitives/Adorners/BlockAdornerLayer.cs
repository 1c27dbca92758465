using Avalonia.Collections;

namespace Avalonia.Controls.Documents.Primitives.Adorners;

/// <summary>
/// The layer over a text view that holds highlight layers (drawn under the text) and block
/// adorners, all laid out over the whole view.
/// </summary>
public class BlockAdornerLayer : Panel
{
    public BlockAdornerLayer()
    {
        HighlightLayers.CollectionChanged += (_, e) => Sync(e);
        Adorners.CollectionChanged += (_, e) => Sync(e);
    }

    public ITextView? TextView { get; set; }

    public AvaloniaList<Control> HighlightLayers { get; } = new();

    public AvaloniaList<Control> Adorners { get; } = new();

    private void Sync(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        if (e.OldItems != null)
        {
            foreach (Control control in e.OldItems)
            {
                Children.Remove(control);
            }
        }

        if (e.NewItems != null)
        {
            foreach (Control control in e.NewItems)
            {
                Children.Add(control);
            }
        }
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        foreach (Control child in Children)
        {
            child.Arrange(new Rect(finalSize));
        }

        return finalSize;
    }
}
