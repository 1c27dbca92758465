using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Shows the dock guides of a dock site while a native floating window is dragged over it: a <see cref="DockGuidePanel"/> in a
/// <see cref="DockHintWindow"/> over the site, fed with the window's position.
/// </summary>
internal sealed class ExpandingDock
{
	private readonly DockSite dockSite;
	private readonly DockGuidePanel guidePanel;
	private readonly DockHintWindow hintWindow;
	private double left;
	private double top;

	/// <summary>Initializes a new instance of the <see cref="ExpandingDock"/> class and shows the guides.</summary>
	public ExpandingDock(DockSite dockSite, DockHost draggedDockHost)
	{
		this.dockSite = dockSite;
		guidePanel = new DockGuidePanel(draggedDockHost, dockSite.PrimaryDockHost, draggedDockHost.GetFloatingWindowSize(), true, true, true);
		hintWindow = new DockHintWindow(dockSite, guidePanel, false, false, true);
		hintWindow.ShowPreview();
	}

	/// <summary>Gets the guide panel.</summary>
	public DockGuidePanel GuidePanel => guidePanel;

	/// <summary>Sets the area the window would dock into; <c>null</c> closes the guides.</summary>
	public void SetDisplayArea(Rect? area)
	{
		if (area is null)
			hintWindow.Close();
	}

	/// <summary>Sets the left of the dragged window on the screen.</summary>
	public void SetLeft(double value)
	{
		left = value;
		Update();
	}

	/// <summary>Sets the top of the dragged window on the screen.</summary>
	public void SetTop(double value)
	{
		top = value;
		Update();
	}

	private void Update()
	{
		var point = dockSite.PointToClient(new PixelPoint((int)left, (int)top));
		guidePanel.ProcessMove(dockSite.TranslatePoint(point, guidePanel) ?? point);
	}
}
