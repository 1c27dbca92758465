namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// The Ctrl+Tab switcher of a standard MDI: a list of the windows, the marked one of which is activated when the switcher closes.
/// </summary>
public class StandardSwitcher : TemplatedControl
{
	/// <summary>Identifies the <see cref="IsOpen"/> property.</summary>
	public static readonly StyledProperty<bool> IsOpenProperty = AvaloniaProperty.Register<StandardSwitcher, bool>(nameof(IsOpen));

	private readonly StackPanel mdiSwitcherPanel = new StackPanel();
	private StandardSwitcherItem? markedItem;

	/// <summary>Initializes a new instance of the <see cref="StandardSwitcher"/> class.</summary>
	public StandardSwitcher()
	{
		LogicalChildren.Add(mdiSwitcherPanel);
		VisualChildren.Add(mdiSwitcherPanel);
	}

	/// <summary>Gets or sets whether the switcher is open.</summary>
	public bool IsOpen { get => GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }

	/// <summary>Gets the panel that holds the switcher items.</summary>
	internal Panel MdiSwitcherPanel => mdiSwitcherPanel;

	/// <summary>Marks the item whose window is activated when the switcher closes.</summary>
	internal void SetMarkedForWindowActivation(StandardSwitcherItem item)
	{
		if (markedItem is not null)
			markedItem.IsSelected = false;
		markedItem = item;
		item.IsSelected = true;
	}

	/// <summary>Closes the switcher and activates the marked window.</summary>
	public void Close()
	{
		IsOpen = false;
		markedItem?.DockingWindow?.Activate(true);
		markedItem = null;
	}
}
