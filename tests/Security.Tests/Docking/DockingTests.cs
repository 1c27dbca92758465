/*
 * Exercises the docking controls under a headless Avalonia platform: the licence gate when a tool
 * window opens, an XML round trip of a dock site layout, the layout service's split clean-up,
 * split container lookups and splitters, breadcrumbs, auto-hide popup timing, switcher automation,
 * value converters and window magnetism. Split builds split containers child by child, Magnet
 * supplies fixed bounds to the magnetism helper, and Node forms a small hierarchy for the
 * breadcrumb search.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Layout;
using Avalonia.Threading;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization;
using Xunit;

namespace Security.Tests.Docking;

public class DockingTests
{
	// Job: a tool window opened in a DockSite goes into a new ToolWindowContainer, whose tab control checks the licence.
	[AvaloniaFact]
	public void OpeningToolWindowIsRefusedByTabControlLicence()
	{
		var site = new DockSite();
		var tool = new ToolWindow { Title = "Output" };
		site.ToolWindows.Add(tool);
		Assert.Throws<System.ComponentModel.LicenseException>(() => tool.Activate());
		// After the failed activation the window must not count as open, so the exception leaves
		// no half-opened state behind.
		Assert.False(tool.IsOpen);
	}

	[AvaloniaFact]
	public void LayoutIsWrittenAsXmlAndReadBack()
	{
		var site = new DockSite { Child = new Workspace { Content = new TabbedMdiHost() } };
		site.ToolWindows.Add(new ToolWindow { Name = "output", SerializationId = "out", Title = "Output", ContainerDockedSize = new Size(300, 150), ContainerAutoHideSize = new Size(250, 120) });
		site.DocumentWindows.Add(new DocumentWindow { Name = "doc", Title = "Doc", FileName = "a.txt" });
		// All is used so both the tool window and the document window are written into the layout.
		var layout = new DockSiteLayoutSerializer { SerializationBehavior = DockSiteSerializationBehavior.All }.CreateRootNodeFor(site);

		// XmlSerializer only handles derived types that are listed up front, so every node class
		// the layout tree can hold is passed as an extra type.
		var xml = new XmlSerializer(typeof(XmlDockSiteLayout), new[] { typeof(XmlWorkspace), typeof(XmlTabbedMdiHost), typeof(XmlSplitContainer), typeof(XmlToolWindowContainer), typeof(XmlTabbedMdiContainer), typeof(XmlToolWindowReference), typeof(XmlDocumentWindowReference), typeof(XmlDockingWindowBreadcrumb) });
		var text = new StringWriter();
		xml.Serialize(text, layout);
		// A Size is written as a "width,height" attribute, here "300,150".
		Assert.Contains("ContainerDockedSize=\"300,150\"", text.ToString());
		var read = (XmlDockSiteLayout)xml.Deserialize(new StringReader(text.ToString()))!;

		var target = new DockSite();
		// AutoCreate lets the empty target site create the windows the layout names instead of
		// looking for existing ones.
		new DockSiteLayoutSerializer(read) { SerializationBehavior = DockSiteSerializationBehavior.All, ToolWindowDeserializationBehavior = DockingWindowDeserializationBehavior.AutoCreate, DocumentWindowDeserializationBehavior = DockingWindowDeserializationBehavior.AutoCreate }.ApplyTo(target);
		var tool = Assert.Single(target.ToolWindows);
		Assert.Equal(("out", "Output", new Size(300, 150), new Size(250, 120)), (tool.SerializationId, tool.Title, tool.ContainerDockedSize, tool.ContainerAutoHideSize));
		Assert.Equal("a.txt", Assert.Single(target.DocumentWindows).FileName);
		// The workspace content is rebuilt as well, not only the windows.
		Assert.IsType<TabbedMdiHost>(target.PrimaryDockHost.Workspace?.Content);
	}

	// Engine clean-up: empty splits go, a split with one child gives way to it, a split inside one of the same orientation merges into it.
	[AvaloniaFact]
	public void CleanUpCollapsesAndMergesSplitContainers()
	{
		Workspace a = new(), b = new(), c = new();
		// Trace: the vertical split holding only a gives way to a, the horizontal split of b and c
		// merges into the horizontal root, and the empty vertical split is removed, leaving a, b,
		// c directly in root.
		var root = Split(Orientation.Horizontal, Split(Orientation.Vertical, a), Split(Orientation.Horizontal, b, c), Split(Orientation.Vertical));
		var host = new DockHost { Child = root };
		new DockSite().LayoutService.CleanUpDockHost(host);
		Assert.Equal(new Control[] { a, b, c }, root.Children);

		var single = new Workspace();
		host.Child = Split(Orientation.Vertical, single);
		// A root split with a single child is replaced by that child, so the host ends up holding
		// the workspace itself.
		new DockSite().LayoutService.CleanUpDockHost(host);
		Assert.Same(single, host.Child);
	}

	[AvaloniaFact]
	public void SplitContainerLocatesChildrenForDockTargets()
	{
		Workspace a = new(), c = new(), d = new();
		var b = Split(Orientation.Vertical, c);
		var root = Split(Orientation.Horizontal, a, b, d);
		// The tuple pairs the parent split with its child that leads to the control; for c that
		// child is c itself, for b it is b.
		Assert.Equal(Tuple.Create(b, (Control)c), SplitContainer.GetParentSplitContainer(c));
		Assert.Equal(Tuple.Create(root, (Control)b), SplitContainer.GetParentSplitContainer(b));
		var location = root.GetChildLocation(c);
		// The expected values match b's index 1 in root and c's index 0 in b, with a and d, the
		// children before and after b in root, as the third and fourth items.
		Assert.Equal((1, 0), (location.Item1, location.Item2));
		Assert.Same(a, location.Item3);
		Assert.Same(d, location.Item4);
		// Root is horizontal and b is vertical, so the host reports a mixed layout.
		Assert.Equal(DockHostLayoutKind.Mixed, new DockHost { Child = root }.LayoutKind);
	}

	// A range of children comes as one reset: the splitters already there go back into the panel, one between each two children.
	[AvaloniaFact]
	public void SplittersStayWhenChildrenAreAddedAsRange()
	{
		var split = Split(Orientation.Horizontal, new Workspace(), new Workspace());
		split.Children.AddRange(new Control[] { new Workspace() });
		// Three children need two splitters, one between each neighbouring pair, after the reset.
		Assert.Equal(2, split.SplitterPanel!.Children.OfType<SplitContainerSplitter>().Count());
	}

	[AvaloniaFact]
	public void BreadcrumbsKeepWindowPlaceAndSortNewestFirst()
	{
		var window = new ToolWindow { ContainerDockedSize = new Size(120, 80) };
		var older = new DockingWindowBreadcrumb(window);
		// The older breadcrumb is dated in the past, so the one made next is the newer by creation
		// time.
		older.SetCreatedTime(new DateTime(2020, 1, 1));
		var newer = new DockingWindowBreadcrumb(older);
		// A breadcrumb made from another copies its window id and docked size.
		Assert.Equal((window.UniqueId, new Size(120, 80)), (newer.UniqueId, newer.ContainerDockedSize));
		// older sits one level deeper than newer, so the search has to descend, and the result is
		// still ordered newest first.
		var found = ArrangementHelper.GetNodes<DockingWindowBreadcrumb>(new Node(new Node(older), newer));
		Assert.Equal(new[] { newer, older }, found.Select(n => n.GetNode()));
	}

	// Hovering back to the window the popup already shows cancels the open queued for another window.
	[AvaloniaFact]
	public void HoverBackToShownWindowCancelsPendingOpen()
	{
		// The open delay is 100 ms and the dispatcher runs for 300 ms below, so any open still
		// queued would have fired.
		var site = new DockSite { AutoHidePopupOpenDelay = 100 };
		var host = new DockHost { DockSite = site };
		ToolWindow shown = new(), other = new();
		site.ToolWindows.Add(other);
		var opening = false;
		site.WindowsOpening += (_, _) => opening = true;
		host.OpenAutoHidePopup(shown);
		host.DockSiteAutoHideController.QueueOpen(other, false);
		// Queuing the window already shown is expected to cancel the pending open of other.
		host.DockSiteAutoHideController.QueueOpen(shown, false);
		var frame = new DispatcherFrame();
		DispatcherTimer.RunOnce(() => frame.Continue = false, TimeSpan.FromMilliseconds(300));
		// PushFrame runs the dispatcher loop until the one-shot timer clears Continue.
		Dispatcher.UIThread.PushFrame(frame);
		Assert.False(opening);
	}

	[AvaloniaFact]
	public void AutomationSelectMarksSwitcherItem()
	{
		var switcher = new StandardSwitcher();
		StandardSwitcherItem first = new(), second = new();
		switcher.MdiSwitcherPanel.Children.AddRange(new[] { first, second });
		// first starts out marked, so selecting second through automation must move the mark off
		// first.
		switcher.SetMarkedForWindowActivation(first);
		((ISelectionItemProvider)ControlAutomationPeer.CreatePeerForElement(second)).Select();
		Assert.Equal((false, true), (first.IsSelected, second.IsSelected));
	}

	/// <summary>
	/// In these cases Left gives Horizontal and Top gives Vertical, while right-to-left turns Top
	/// into Horizontal and Right into Vertical.
	/// </summary>
	[Theory]
	[InlineData(Dock.Left, false, Orientation.Horizontal)]
	[InlineData(Dock.Top, false, Orientation.Vertical)]
	[InlineData(Dock.Top, true, Orientation.Horizontal)]
	[InlineData(Dock.Right, true, Orientation.Vertical)]
	public void DockMapsToOrientation(Dock dock, bool isRightToLeft, Orientation expected) =>
		Assert.Equal(expected, new DockToOrientationConverter { IsRightToLeft = isRightToLeft }.Convert(dock, typeof(Orientation), null!, CultureInfo.InvariantCulture));

	/// <summary>
	/// Bottom swaps the two halves of the thickness, giving 3,4,1,2, while Left and Right rotate it
	/// by one place in opposite directions.
	/// </summary>
	[Theory]
	[InlineData(Dock.Top, "1,2,3,4")]
	[InlineData(Dock.Bottom, "3,4,1,2")]
	[InlineData(Dock.Left, "2,3,4,1")]
	[InlineData(Dock.Right, "4,1,2,3")]
	public void ThicknessRotatesWithTabStripPlacement(Dock placement, string expected) =>
		Assert.Equal(Thickness.Parse(expected), new TabbedContainerThicknessConverter { TabStripPlacement = placement }.Convert(new Thickness(1, 2, 3, 4), typeof(Thickness), null!, CultureInfo.InvariantCulture));

	/// <summary>
	/// The 40-character title keeps its first 20 and last 15 characters around "...", giving 38
	/// characters.
	/// </summary>
	[Theory]
	[InlineData("Short title", "Short title")]
	[InlineData("0123456789012345678901234567890123456789", "01234567890123456789...567890123456789")]
	public void LongTitlesAreShortenedInTheMiddle(string title, string expected) =>
		Assert.Equal(expected, new TitleConverter().Convert(title, typeof(string), null!, CultureInfo.InvariantCulture));

	// Magnetism: a floating window snaps to the gap beside another when within the snap distance, and stays put beyond it.
	[Theory]
	[InlineData(103, 100)]
	[InlineData(130, 130)]
	[InlineData(-198, -204)]
	public void FloatingWindowSnapsBesideAnother(double left, double expectedLeft)
	{
		var other = new Magnet(new Rect(0, 0, 96, 100));
		var moving = new Magnet(new Rect(left, 0, 200, 100));
		// The cases fit 4 as the gap and 10 as the snap distance: the other window ends at 96, so
		// 100 is the slot to its right and 103 snaps there; 130 is 30 away and stays; at -198 the
		// right edge is at 2, and ending 4 left of 0 means a left of -204, only 6 away.
		Assert.Equal(expectedLeft, MagnetismHelper.SnapWindow(4, 10, new IMagnetSource[] { other, moving }, moving, moving.Bounds).X);
	}

	private static SplitContainer Split(Orientation orientation, params Control[] children)
	{
		// Children are added one at a time, unlike the AddRange case, so each goes through the
		// single-item add.
		var split = new SplitContainer { Orientation = orientation };
		foreach (var child in children)
			split.Children.Add(child);
		return split;
	}

	private sealed record Magnet(Rect Bounds) : IMagnetSource;

	private sealed class Node(params IHierarchyNode[] children) : IHierarchyNode
	{
		/// <summary>
		/// The children are fixed at construction, giving the breadcrumb search a hierarchy without
		/// any docking controls.
		/// </summary>
		public IEnumerable<IHierarchyNode> ChildNodes => children;
	}
}
