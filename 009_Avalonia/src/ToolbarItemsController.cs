/*
 * Keeps an ordered list of editor tools and mirrors it into the Children of at most one attached
 * panel. AttachToPanel takes the tools out of any earlier panel and adds them all to the new one.
 * After that, each add, remove, replace, move or reset of the list is replayed on that panel's
 * children. While no panel is attached, changes only touch the list, and the next AttachToPanel
 * adds every tool at once. LayoutChanged is raised after each attach that is not skipped and after
 * each list change, whether or not a panel is attached.
 */
using Avalonia.Controls;
using Avalonia.Controls.Documents.Primitives.Toolbar;

internal sealed class ToolbarItemsController
{
    private readonly Avalonia.Collections.AvaloniaList<EditorTool> _tools;
    private Panel? _attachedPanel;
    public event System.EventHandler? LayoutChanged;

    public ToolbarItemsController()
    {
        _tools = new Avalonia.Collections.AvaloniaList<EditorTool>();
        _tools.CollectionChanged += OnToolsChanged;
    }

    public Avalonia.Collections.AvaloniaList<EditorTool> Tools => _tools;

    public Panel? ItemsHost => _attachedPanel;

    public void AttachToPanel(Panel panel)
    {
        // Re-attaching the same panel is skipped so its tools are not added to it a second time.
        if (ReferenceEquals(_attachedPanel, panel))
        {
            return;
        }

        // The tools are taken out of the old panel before being added to the new one.
        DetachFromPanel();
        _attachedPanel = panel;

        for (int i = 0; i < _tools.Count; i++)
        {
            _attachedPanel.Children.Add(_tools[i]);
        }

        LayoutChanged?.Invoke(this, System.EventArgs.Empty);
    }

    public void DetachFromPanel()
    {
        if (_attachedPanel == null)
        {
            return;
        }

        // Removes only this controller's tools, walking backwards; any other children of the panel
        // stay in place.
        for (int i = _tools.Count - 1; i >= 0; i--)
        {
            _attachedPanel.Children.Remove(_tools[i]);
        }

        _attachedPanel = null;
    }

    private void OnToolsChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            // List indices are used directly as panel indices, so they line up only while the
            // panel holds nothing but these tools.
            case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                AddItems(e.NewItems, e.NewStartingIndex);
                break;
            case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                RemoveItems(e.OldItems);
                break;
            case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                RemoveItems(e.OldItems);
                AddItems(e.NewItems, e.NewStartingIndex);
                break;
            case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                MoveItems(e.OldStartingIndex, e.NewStartingIndex, e.NewItems?.Count ?? 0);
                break;
            case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                ResetItems();
                break;
        }

        LayoutChanged?.Invoke(this, System.EventArgs.Empty);
    }

    private void AddItems(System.Collections.IList? items, int index)
    {
        if (items is null || _attachedPanel is null)
        {
            return;
        }

        int i = index;
        foreach (var item in items)
        {
            if (item is EditorTool tool)
            {
                // An index outside 0..Count, such as -1, appends instead; e.g. two tools added at
                // index 2 of a three-child panel land at positions 2 and 3.
                if (i >= 0 && i <= _attachedPanel.Children.Count)
                {
                    _attachedPanel.Children.Insert(i, tool);
                }
                else
                {
                    _attachedPanel.Children.Add(tool);
                }
                i++;
            }
        }
    }

    private void RemoveItems(System.Collections.IList? items)
    {
        if (items is null || _attachedPanel is null)
        {
            return;
        }

        foreach (var item in items)
        {
            if (item is EditorTool tool)
            {
                _attachedPanel.Children.Remove(tool);
            }
        }
    }

    private void MoveItems(int oldIndex, int newIndex, int count)
    {
        if (_attachedPanel is null || count <= 0)
        {
            return;
        }

        for (int i = 0; i < count; i++)
        {
            // Each item moves from oldIndex+i to newIndex+i, and the loop stops once a source
            // index runs past the panel's children.
            int sourceIndex = oldIndex + i;
            if (sourceIndex >= _attachedPanel.Children.Count)
            {
                break;
            }
            _attachedPanel.Children.Move(sourceIndex, newIndex + i);
        }
    }

    private void ResetItems()
    {
        // Clears every child of the panel, not only the tools that came from the list.
        _attachedPanel?.Children.Clear();
    }
}
