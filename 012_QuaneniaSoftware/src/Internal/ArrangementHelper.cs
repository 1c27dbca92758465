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
				foreach (IHierarchyNode childNode in node.ChildNodes)
				{
					// Determine if node qualifies
					TNode match = childNode as TNode;
					
					// Check that type is correct (can be cast to generic type param) and if condition exists, but is not true, skip qualification
					if ((match != null) && ((condition == null) || condition(match)))
					{
						// The wrapper records the node being searched as the parent, so the parent
						// is the direct container of the match and depth counts from 1 for the
						// root's children.
						results.Add(new NodeWrapper<TNode>(depth, node, match));
					}
					
					// Recursive call
					FindNodes<TNode>(results, condition, depth + 1, childNode);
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
				IDockHostControl subregion = node as IDockHostControl;

				// Only subregions with dock guides can be hit; a subregion without guides is
				// passed over but its children are still searched.
				if (subregion != null)
				{
					if (subregion.HasDockGuides)
					{
						Control nodeControl = (node as Control);
						if (nodeControl != null)
						{
							// An invisible or detached subregion hides its whole branch, so the
							// search returns null here instead of looking at its children.
							if (nodeControl.IsVisible &&
								nodeControl.GetVisualParent() != null)
							{
								// Test boundaries
								Point pointTranslated = dockHost.TransformToVisual(nodeControl)?.Transform(point) ?? default;
								// Bounds are tested in the control's own coordinates, so the
								// rectangle starts at the origin rather than at Bounds.Position.
								Rect bounds = new Rect(new Point(), nodeControl.Bounds.Size);
								if (bounds.Contains(pointTranslated))
									return subregion;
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
				foreach (IHierarchyNode childNode in node.ChildNodes)
				{
					// Check for valid result
					IDockHostControl found = ArrangementHelper.FindLayoutSubregion(dockHost, point, childNode as IHierarchyNode);
					// The first hit in child order wins, and an outer subregion is tested before
					// its children, so nested subregions are only reached when the outer one
					// misses the point.
					if (found != null)
						return found;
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
			List<NodeWrapper<TNode>> nodes = new List<NodeWrapper<TNode>>();
			
			// Call recursive logic
			FindNodes<TNode>(nodes, condition, 1, rootNode);
			
			// Return
			return nodes;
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
			List<NodeWrapper<TNode>> nodes = new List<NodeWrapper<TNode>>();
			
			// Call recursive logic
			foreach (IHierarchyNode root in rootNodes)
				FindNodes<TNode>(nodes, condition, 1, root);

			// Return
			return nodes;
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
			StringBuilder builder = new StringBuilder();

			// Append primary descriptor
			builder.AppendLine("DockSite");

			// Loop over all windows
			foreach (NodeWrapper<IHierarchyNode> w in ArrangementHelper.GetNodes<IHierarchyNode>(dockSite))
			{
				// Check node type
				IHierarchyNode treeNode = w.GetNode();
				if (treeNode is DockHost)
				{
					// Append dock host descriptor
					DockHost dockHost = (DockHost)treeNode;
					// The primary host is labelled by reference equality; every other host is
					// floating or hidden, followed by the value from GetFloatingWindowLocationOrDefault.
					builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}DockHost ({1})", new String('\t', w.GetDepth()), (dockHost == dockSite.PrimaryDockHost ? "primary" : String.Format(CultureInfo.InvariantCulture, (dockHost.IsShownFloating() ? "floating" : "hidden") + " at {0}", dockHost.GetFloatingWindowLocationOrDefault()))));
				}
				else if (treeNode is SplitContainer)
				{
					// Append split container descriptor
					SplitContainer splitContainer = (SplitContainer)treeNode;
					builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}SplitContainer ({1}) - {2}x{3}", new String('\t', w.GetDepth()), splitContainer.Orientation.ToString().ToLowerInvariant(), splitContainer.Bounds.Width, splitContainer.Bounds.Height));
				}
				else if (treeNode is ToolWindowContainer)
				{
					// Append tool window container descriptor
					ToolWindowContainer toolWindowContainer = (ToolWindowContainer)treeNode;
					// A dock side is reported only for an auto-hide container whose host can
					// resolve it; otherwise the line shows the container's size instead.
					Dock? dock = null;
					if ((toolWindowContainer != null) && (toolWindowContainer.State == DockingWindowState.AutoHide))
					{
						DockHost dockHost = toolWindowContainer.DockHost;
						if (dockHost != null)
							dock = dockHost.GetSide(toolWindowContainer);
					}
					// The format string leaves out either {1} or {2}x{3}, so the unused arguments
					// are ignored and a null {1} is harmless.
					builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}ToolWindowContainer" + (dock.HasValue ? " (auto-hide {1})" : " - {2}x{3}"), new String('\t', w.GetDepth()), (dock.HasValue ? dock.Value.ToString().ToLowerInvariant() : null), toolWindowContainer.Bounds.Width, toolWindowContainer.Bounds.Height));
				}
				else if (treeNode is DockingWindow)
				{
					// Append docking window descriptor
					DockingWindow dockingWindow = (DockingWindow)treeNode;
					builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}{1} ({2})", new String('\t', w.GetDepth()), dockingWindow.GetType().Name, dockingWindow.Title));
				}
				else if (treeNode is DockingWindowBreadcrumb)
				{
					// Append breadcrumb container descriptor
					DockingWindowBreadcrumb breadcrumb = (DockingWindowBreadcrumb)treeNode;
					// A breadcrumb whose UniqueId no longer resolves to a window still gets a bare
					// line, so the tree shape stays visible.
					DockingWindow dockingWindow = dockSite.FindWindow(breadcrumb.UniqueId);
					if (dockingWindow != null)
						builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}Breadcrumb for {1} ({2})", new String('\t', w.GetDepth()), dockingWindow.GetType().Name, dockingWindow.Title));
					else
						builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}Breadcrumb", new String('\t', w.GetDepth())));
				}
				else if (treeNode is Workspace)
				{
					// Append workspace descriptor
					Workspace workspace = (Workspace)treeNode;
					builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}Workspace - {1}x{2}", new String('\t', w.GetDepth()), workspace.Bounds.Width, workspace.Bounds.Height));
				}
				else if (treeNode is MdiHostBase)
				{
					// Append linked window container descriptor
					MdiHostBase mdiHost = (MdiHostBase)treeNode;
					builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}{1}", new String('\t', w.GetDepth()), mdiHost.GetType().Name));
				}
				else if (treeNode is TabbedMdiContainer)
				{
					// Append mdi container descriptor
					TabbedMdiContainer mdiContainer = (TabbedMdiContainer)treeNode;
					builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}TabbedMdiContainer - {1}x{2}", new String('\t', w.GetDepth()), mdiContainer.Bounds.Width, mdiContainer.Bounds.Height));
				}
				else if (treeNode is StandardMdiWindowControl)
				{
					// Append mdi container descriptor
					StandardMdiWindowControl mdiWindow = (StandardMdiWindowControl)treeNode;
					builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}{1}", new String('\t', w.GetDepth()), mdiWindow.GetType().Name));
				}
			}

			// Return
			return builder.ToString();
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
