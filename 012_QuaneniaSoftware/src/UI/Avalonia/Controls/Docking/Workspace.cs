using QuaneniaSoftware.Internal;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

/// <summary>
/// The area of a <see cref="DockHost"/> that holds the documents, usually through an MDI host.
/// </summary>
public class Workspace : ContentControl, IResizableNode
{
	/// <inheritdoc/>
	protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
	{
		base.OnPropertyChanged(change);
		// No template is shipped, so the content control is hosted directly as the visual child.
		if (change.Property == ContentProperty)
		{
			if (change.OldValue is Control oldChild)
				VisualChildren.Remove(oldChild);
			if (change.NewValue is Control newChild)
				VisualChildren.Add(newChild);
		}
	}

	/// <summary>Gets the content of the workspace.</summary>
	public object? GetContent() => Content;

	/// <summary>Sets the content of the workspace.</summary>
	public void SetContent(object? content) => Content = content;

	/// <summary>Gets or sets the docked size.</summary>
	internal Size DockedSize { get; set; } = new Size(200, 200);

	/// <summary>Gets or sets the host of the workspace.</summary>
	internal DockHost? DockHost { get; set; }

	IEnumerable<IHierarchyNode> IHierarchyNode.ChildNodes
	{
		get
		{
			if (Content is IHierarchyNode node)
				yield return node;
		}
	}

	bool IResizableNode.ContainsDockingWindows => Content is IResizableNode { ContainsDockingWindows: true };
	bool IResizableNode.ContainsWorkspace => true;
	Size IResizableNode.DockedSize { get => DockedSize; set => DockedSize = value; }
	DockHost IResizableNode.DockHost { get => DockHost!; set => DockHost = value; }
	Size IResizableNode.MaxSize => new Size(MaxWidth, MaxHeight);
	Size IResizableNode.MinSize => new Size(MinWidth, MinHeight);
	int IResizableNode.GetVisibleToolWindowContainerCount() => 0;
}
