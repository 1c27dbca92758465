using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using Avalonia;
using Avalonia.Controls;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a helper class that provides arrangement and layout-related functions.
	/// </summary>
	static class ArrangementHelper
	{
		/// <summary>
		/// Recursive logic for findings nodes in a tree.
		/// </summary>
		/// <param name="results">An <see cref="IList{T}" /> that stores the results.</param>
		/// <param name="condition">A <see cref="Predicate{T}" /> delegate that acts as the condition.</param>
		/// <param name="depth">The current depth in the tree.</param>
		/// <param name="node">The node to query.</param>
		private static void FindNodes<TNode>(List<NodeWrapper<TNode>> results, Predicate<TNode> condition, Int32 depth, IHierarchyNode node) where TNode : class, IHierarchyNode
		{
			// Ensure the result list is valid
			if (results == null)
				throw new ArgumentNullException("results");
			
			// Check if valid node
			if (node != null)
			{
				// Loop over children
				foreach (IHierarchyNode znode2 in node.ChildNodes)
				{
					// Determine if node qualifies
					TNode zMask = znode2 as TNode;
					
					// Check that type is correct (can be cast to generic type param) and if condition exists, but is not true, skip qualification
					if ((zMask != null) && ((condition == null) || condition(zMask)))
					{
						// The wrapper records the node being searched as the parent, so the parent
						// is the direct container of the match and depth counts from 1 for the
						// root's children.
						results.Add(new NodeWrapper<TNode>(depth, node, zMask));
					}
					
					// Recursive call
					FindNodes<TNode>(results, condition, depth + 1, znode2);
				}

				// Check if sorting needed
				if ((results.Count > 1) && (typeof(DockingWindowBreadcrumb).IsAssignableFrom(typeof(TNode))))
					results.Sort(delegate(NodeWrapper<TNode> x, NodeWrapper<TNode> y)
					{
						// Local references
						DockingWindowBreadcrumb w1;
						// Sorting happens at every level of recursion, so the final order is set
						// by the outermost call; only matches that are DockingWindowBreadcrumb are compared and all
						// others compare equal, which leaves their relative order unspecified
						// because List.Sort is not stable.
						DockingWindowBreadcrumb w2;

						// Check for cast
						if (((w1 = (x.GetNode() as DockingWindowBreadcrumb)) != null) && ((w2 = (y.GetNode() as DockingWindowBreadcrumb)) != null))
							return w2.GetCreatedTime().CompareTo(w1.GetCreatedTime());
							
						// Return zero
						return 0;
					});
			}
		}

		/// <summary>
		/// Returns a <see cref="IDockHostControl" /> that contains the specified point.
		/// </summary>
		/// <param name="dockHost">The <see cref="DockHost"/> in which the point is located.</param>
		/// <param name="point">The <see cref="Point" /> to test.</param>
		/// <param name="node">The node to query.</param>
		private static IDockHostControl FindLayoutSubregion(DockHost dockHost, Point point, IHierarchyNode node)
		{
			// Check if valid node
			if (node != null)
			{
				// Determine if child dock host
				IDockHostControl zsubregion = node as IDockHostControl;

				// Only subregions with dock guides can be hit; a subregion without guides is
				// passed over but its children are still searched.
				if (zsubregion != null)
				{
					if (zsubregion.HasDockGuides)
					{
						Control zControl = (node as Control);
						if (zControl != null)
						{
							// An invisible or detached subregion hides its whole branch, so the
							// search returns null here instead of looking at its children.
							if (zControl.IsVisible &&
								zControl.GetVisualParent() != null)
							{
								// Test boundaries
								Point pointTranslated = dockHost.TransformToVisual(zControl)?.Transform(point) ?? default;
								// Bounds are tested in the control's own coordinates, so the
								// rectangle starts at the origin rather than at Bounds.Position.
								Rect zRect = new Rect(new Point(), zControl.Bounds.Size);
								if (zRect.Contains(pointTranslated))
									return zsubregion;
							}
							else
							{
								// Not visible, so skip branch
								return null;
							}
						}
					}
				}

				// Loop over children
				foreach (IHierarchyNode znode2 in node.ChildNodes)
				{
					// Check for valid result
					IDockHostControl zReturn = ArrangementHelper.FindLayoutSubregion(dockHost, point, znode2 as IHierarchyNode);
					// The first hit in child order wins, and an outer subregion is tested before
					// its children, so nested subregions are only reached when the outer one
					// misses the point.
					if (zReturn != null)
						return zReturn;
				}
			}

			// Return not found
			return null;
		}

		/// <summary>
		/// Returns an <see cref="IList{T}" /> that contains wrapped objects of type <see cref="IHierarchyNode" /> that match the optional condition and
		/// whose <see cref="NodeWrapper{T}.GetNode" /> results are the nodes in a tree anchored by the specified root node.
		/// </summary>
		/// <param name="rootNode">The root node in the object tree to search.</param>
		/// <param name="condition">A <see cref="Predicate{T}" /> delegate that acts as the condition.</param>
		public static IList<NodeWrapper<TNode>> GetNodes<TNode>(IHierarchyNode rootNode, Predicate<TNode> condition = null) where TNode : class, IHierarchyNode
		{
			// Ensure the root node is valid
			if (rootNode == null)
				throw new ArgumentNullException("rootNode");
			
			// Create the results list
			List<NodeWrapper<TNode>> zresults = new List<NodeWrapper<TNode>>();
			
			// Call recursive logic
			FindNodes<TNode>(zresults, condition, 1, rootNode);
			
			// Return
			return zresults;
		}

		/// <summary>
		/// Returns an <see cref="IList{T}" /> that contains wrapped objects of type <see cref="IHierarchyNode" /> that are the nodes in a tree
		/// anchored by the specified root node collection.
		/// </summary>
		/// <param name="rootNodes">An <see cref="IEnumerable{T}" /> of root nodes in the object tree to search.</param>
		/// <param name="condition">A <see cref="Predicate{T}" /> delegate that acts as the condition.</param>
		public static IList<NodeWrapper<TNode>> GetNodesFromRoots<TNode>(IEnumerable<IHierarchyNode> rootNodes, Predicate<TNode> condition = null) where TNode : class, IHierarchyNode
		{
			// Ensure the root node is valid
			if (rootNodes == null)
				throw new ArgumentNullException("rootNodes");
			
			// Create the results list
			List<NodeWrapper<TNode>> zresults = new List<NodeWrapper<TNode>>();
			
			// Call recursive logic
			foreach (IHierarchyNode znode in rootNodes)
				FindNodes<TNode>(zresults, condition, 1, znode);

			// Return
			return zresults;
		}
		
		/// <summary>
		/// Returns a <see cref="IDockHostControl" /> that contains the specified point.
		/// </summary>
		/// <param name="dockHost">The <see cref="DockHost"/> in which the point is located.</param>
		/// <param name="point">The <see cref="Point" /> to test.</param>
		public static IDockHostControl GetLayoutSubregionAt(DockHost dockHost, Point point)
		{
			// Call recursive
			return FindLayoutSubregion(dockHost, point, dockHost.Child as IHierarchyNode);
		}
		
		/// <summary>
		/// Returns a string that describes the dock host.
		/// </summary>
		/// <param name="dockSite">The dock site from which to build an outline.</param>
		/// <returns>A string that describes the dock host.</returns>
		public static string GetOutline(DockSite dockSite)
		{
			// Ensure the dock site is valid
			if (dockSite == null)
				throw new ArgumentNullException("dockSite");
			
			// Store a result string
			StringBuilder zresult = new StringBuilder();

			// Append primary descriptor
			zresult.AppendLine("DockSite");

			// Loop over all windows
			foreach (NodeWrapper<IHierarchyNode> w in ArrangementHelper.GetNodes<IHierarchyNode>(dockSite))
			{
				// Check node type
				IHierarchyNode zvisual = w.GetNode();
				if (zvisual is DockHost)
				{
					// Append dock host descriptor
					DockHost zdockHost = (DockHost)zvisual;
					// The primary host is labelled by reference equality; every other host is
					// floating or hidden, followed by the value from GetFloatingWindowLocationOrDefault.
					zresult.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}DockHost ({1})", new String('\t', w.GetDepth()), (zdockHost == dockSite.PrimaryDockHost ? "primary" : String.Format(CultureInfo.InvariantCulture, (zdockHost.IsShownFloating() ? "floating" : "hidden") + " at {0}", zdockHost.GetFloatingWindowLocationOrDefault()))));
				}
				else if (zvisual is SplitContainer)
				{
					// Append split container descriptor
					SplitContainer zsplitContainer = (SplitContainer)zvisual;
					zresult.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}SplitContainer ({1}) - {2}x{3}", new String('\t', w.GetDepth()), zsplitContainer.Orientation.ToString().ToLowerInvariant(), zsplitContainer.Bounds.Width, zsplitContainer.Bounds.Height));
				}
				else if (zvisual is ToolWindowContainer)
				{
					// Append tool window container descriptor
					ToolWindowContainer ztoolWindowContainer = (ToolWindowContainer)zvisual;
					// A dock side is reported only for an auto-hide container whose host can
					// resolve it; otherwise the line shows the container's size instead.
					Dock? zdock = null;
					if ((ztoolWindowContainer != null) && (ztoolWindowContainer.State == DockingWindowState.AutoHide))
					{
						DockHost zdockHost = ztoolWindowContainer.DockHost;
						if (zdockHost != null)
							zdock = zdockHost.GetSide(ztoolWindowContainer);
					}
					// The format string leaves out either {1} or {2}x{3}, so the unused arguments
					// are ignored and a null {1} is harmless.
					zresult.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}ToolWindowContainer" + (zdock.HasValue ? " (auto-hide {1})" : " - {2}x{3}"), new String('\t', w.GetDepth()), (zdock.HasValue ? zdock.Value.ToString().ToLowerInvariant() : null), ztoolWindowContainer.Bounds.Width, ztoolWindowContainer.Bounds.Height));
				}
				else if (zvisual is DockingWindow)
				{
					// Append docking window descriptor
					DockingWindow zdockingWindow = (DockingWindow)zvisual;
					zresult.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}{1} ({2})", new String('\t', w.GetDepth()), zdockingWindow.GetType().Name, zdockingWindow.Title));
				}
				else if (zvisual is DockingWindowBreadcrumb)
				{
					// Append breadcrumb container descriptor
					DockingWindowBreadcrumb zmodel = (DockingWindowBreadcrumb)zvisual;
					// A breadcrumb whose UniqueId no longer resolves to a window still gets a bare
					// line, so the tree shape stays visible.
					DockingWindow zdockingWindow = dockSite.FindWindow(zmodel.UniqueId);
					if (zdockingWindow != null)
						zresult.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}Breadcrumb for {1} ({2})", new String('\t', w.GetDepth()), zdockingWindow.GetType().Name, zdockingWindow.Title));
					else
						zresult.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}Breadcrumb", new String('\t', w.GetDepth())));
				}
				else if (zvisual is Workspace)
				{
					// Append workspace descriptor
					Workspace zworkspace = (Workspace)zvisual;
					zresult.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}Workspace - {1}x{2}", new String('\t', w.GetDepth()), zworkspace.Bounds.Width, zworkspace.Bounds.Height));
				}
				else if (zvisual is MdiHostBase)
				{
					// Append linked window container descriptor
					MdiHostBase zlinkedWindowCollectionViewContainer = (MdiHostBase)zvisual;
					zresult.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}{1}", new String('\t', w.GetDepth()), zlinkedWindowCollectionViewContainer.GetType().Name));
				}
				else if (zvisual is TabbedMdiContainer)
				{
					// Append mdi container descriptor
					TabbedMdiContainer zmdiContainer = (TabbedMdiContainer)zvisual;
					zresult.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}TabbedMdiContainer - {1}x{2}", new String('\t', w.GetDepth()), zmdiContainer.Bounds.Width, zmdiContainer.Bounds.Height));
				}
				else if (zvisual is StandardMdiWindowControl)
				{
					// Append mdi container descriptor
					StandardMdiWindowControl ztilingMdiContainer = (StandardMdiWindowControl)zvisual;
					zresult.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}{1}", new String('\t', w.GetDepth()), ztilingMdiContainer.GetType().Name));
				}
			}

			// Return
			return zresult.ToString();
		}
	}
	
	/// <summary>
	/// Represents a wrapped object that pairs one of the nodes in a tree with the depth to that node from the root,
	/// as well as the node's parent node.
	/// </summary>
	class NodeWrapper<TNode> where TNode : class, IHierarchyNode
	{
		/// <summary>
		/// Depth is the number of tab characters used for the outline indent, for example 2 for a
		/// grandchild of the root.
		/// </summary>
		private readonly Int32 depth;
		private readonly TNode node;
		private readonly IHierarchyNode parentNode;

		/// <summary>
		/// Initializes a new <see cref="NodeWrapper{T}" /> instance.
		/// </summary>
		public NodeWrapper(Int32 depth, IHierarchyNode parentNode, TNode node)
		{
			// Check for valid parameters
			if (node == null)
				throw new ArgumentNullException("node");
			if (parentNode == null)
				throw new ArgumentNullException("parentNode");

			// Store as fields
			this.depth = depth;
			this.node = node;
			this.parentNode = parentNode;
		}
		
		/// <summary>
		/// Gets a <see cref="Int32" /> value indicating the depth in the tree that the node exists.
		/// </summary>
		public Int32 GetDepth()
		{
			return this.depth;
		}
		
		/// <summary>
		/// Gets the node.
		/// </summary>
		public TNode GetNode()
		{
			return this.node;
		}
		
		/// <summary>
		/// Gets the parent node.
		/// </summary>
		public IHierarchyNode GetParentNode()
		{
			return this.parentNode;
		}
	}
}
