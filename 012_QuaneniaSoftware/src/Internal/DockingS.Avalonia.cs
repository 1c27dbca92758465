using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
using Avalonia;
using Avalonia.Controls;
using Avalonia.VisualTree;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace QuaneniaSoftware.Internal
{
	/// <summary>Contains a node in a logical tree.</summary>
	/// <typeparam name="T">The <see cref="Type"/> of node.</typeparam>
	internal class LogicalTreeNode<T>
		where T : class, OpJ
	{
		/// <summary>
		/// Level is the depth below the search root, so direct children of the root are 1.
		/// </summary>
		private readonly int level;
		private readonly OpJ parentNode;
		private readonly T node;

		/// <summary>Initializes a new instance of the LogicalTreeNode class.</summary>
		/// <param name="level">The node's logical level.</param>
		/// <param name="parentNode">The node's parent node.</param>
		/// <param name="node">The node.</param>
		public LogicalTreeNode(int level, OpJ parentNode, T node)
		{
			this.level = level;
			// Every node records its parent, so the root itself is never wrapped in a
			// LogicalTreeNode.
			this.parentNode = parentNode
				?? throw new ArgumentNullException(nameof(parentNode));
			this.node = node
				?? throw new ArgumentNullException(nameof(node));
		}

		/// <summary>Gets the node's logical level.</summary>
		/// <value>The node's logical level.</value>
		public int Level => level;

		/// <summary>Gets the node.</summary>
		/// <value>The node.</value>
		public T Node => node;

		/// <summary>Gets the node's parent node.</summary>
		/// <value>The node's parent node.</value>
		public OpJ ParentNode => parentNode;
	}

	/// <summary>Contains a dock guide and the drop target associated with it.</summary>
	internal class DockGuideDropTarget
	{
		private readonly DockGuideBase dockGuide;
		private readonly Dock? dropSide;
		private readonly apR target;

		/// <summary>Initializes a new instance of the DockGuideDropTarget class.</summary>
		/// <param name="dockGuide">The QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives.DockGuideBase.</param>
		/// <param name="target">
		/// The drop target that is associated with the dock guide.
		/// </param>
		/// <param name="dropSide">
		/// The side of the target on which to perform the drop action.
		/// </param>
		public DockGuideDropTarget(DockGuideBase dockGuide, apR target, Dock? dropSide)
		{
			this.dockGuide = dockGuide;
			this.target = target ?? throw new ArgumentNullException(nameof(target));
			this.dropSide = dropSide;
		}

		/// <summary>Gets the QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives.DockGuideBase.</summary>
		/// <value>The QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives.DockGuideBase.</value>
		public DockGuideBase DockGuide
		{
			get { return dockGuide; }
		}

		/// <summary>Gets the side of the target on which to perform the drop action.</summary>
		/// <value>The side of the target on which to perform the drop action.</value>
		public Dock? DropSide
		{
			get { return dropSide; }
		}

		/// <summary>Gets the drop target that is associated with the dock guide.</summary>
		/// <value>The drop target that is associated with the dock guide.</value>
		public apR Target
		{
			get { return target; }
		}

		/// <summary>Determines whether the specified object is equal to the current object.</summary>
		/// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
		/// <param name="obj">The object to compare with the current object.</param>
		public override bool Equals(object obj)
		{
			DockGuideDropTarget asObj = obj as DockGuideDropTarget;
			if (asObj == null)
				return false;

			// Guide and target are compared by reference, so two distinct but equal-valued
			// instances never match.
			return (((object)this.DockGuide == (object)asObj.DockGuide) &&
				((object)this.Target == (object)asObj.Target) &&
				(this.DropSide == asObj.DropSide));
		}

		/// <summary>Serves as a hash function for a particular type.</summary>
		/// <returns>
		/// A hash code for the current <see cref="DockGuideDropTarget"/>.
		/// </returns>
		public override int GetHashCode()
		{
			// DockGuide is left out of the hash. That stays consistent with Equals, because equal
			// objects still share Target and DropSide.
			int result = this.Target.GetHashCode();
			if (this.DropSide.HasValue)
				result = HashCode.Combine(result, this.DropSide.GetHashCode());
			return result;
		}
	}

	/// <summary>Provides methods for querying the docking logical tree.</summary>
	internal static class DockTreeUtility
	{
		/// <summary>
		/// Adds the nodes that were matched by the specified condition, together with their level, to
		/// a list.
		/// </summary>
		/// <typeparam name="T">The <see cref="OpJ"/> type of the nodes to query for.</typeparam>
		/// <param name="results">The list for results to be added to.</param>
		/// <param name="condition">The predicate used to filter nodes.</param>
		/// <param name="level">The level that the <typeparamref name="T"/> nodes reside at.</param>
		/// <param name="parentNode">The parent node.</param>
		private static void DescendAndRetrieveTuples<T>(
			List<LogicalTreeNode<T>> results,
			Predicate<T> condition,
			int level,
			OpJ parentNode)
			where T : class, OpJ
		{
			if (results == null)
				throw new ArgumentNullException(nameof(results));

			if (parentNode != null)
			{
				// The traversal is depth-first pre-order. A matching node is added before its
				// descendants, which keeps parents ahead of children in the output.
				foreach (OpJ childNode in parentNode.ChildNodes)
				{
					if (childNode is T)
					{
						if ((condition == null) || condition((T)childNode))
							results.Add(new LogicalTreeNode<T>(level, parentNode, (T)childNode));
					}
					// The search recurses into every child, matched or not, so matches nested
					// under non-matching nodes are still found.
					DescendAndRetrieveTuples<T>(results, condition, level + 1, childNode);
				}

				// Sort
				if (results.Count > 1)
				{
					if (typeof(R1D).IsAssignableFrom(typeof(T)))
					{
						results.Sort(
							(x, y) =>
							{
								if (x.Node is R1D xBreadcrumb && y.Node is R1D yBreadcrumb)
									return yBreadcrumb.I1g.CompareTo(xBreadcrumb.I1g);
								return 0;
							});
					}
				}
			}
		}

		/// <summary>
		/// This returns the first fragment with dock guides whose on-screen bounds contain the
		/// point, checking parents before their children.
		/// </summary>
		private static apR RetrievePointOverChildFragment(DockHost dockHost, Point mousePoint, tpx parentNode)
		{
			if (parentNode != null)
			{
				if (parentNode is apR dockFragment && dockFragment.HasDockGuides)
				{
					Control parentNodeAsControl = parentNode as Control;
					if (parentNodeAsControl != null)
					{
						// A hidden or detached fragment ends the search down this branch, and its
						// children are never visited.
						if (parentNodeAsControl.IsVisible &&
							(parentNodeAsControl.GetVisualParent() != null))
						{
							// If no transform exists, the point falls back to (0,0), which lies
							// inside any non-empty fragment.
							Point relativePoint = dockHost.TransformToVisual(parentNodeAsControl)?.Transform(mousePoint) ?? default;
							Rect destinationRect = new Rect(0, 0, parentNodeAsControl.Bounds.Width, parentNodeAsControl.Bounds.Height);
							if (destinationRect.Contains(relativePoint))
								return dockFragment;
						}
						else
							return null;
					}
				}

				// This line is reached when the node has no guides, is not a Control, or is
				// visible but does not contain the point.
				foreach (OpJ childNode in parentNode.ChildNodes)
				{
					dockFragment = DockTreeUtility.RetrievePointOverChildFragment(dockHost, mousePoint, childNode as tpx);
					if (dockFragment != null)
						return dockFragment;
				}
			}

			return null;
		}

		/// <summary>Descends the tree and retrieves items of the specified type.</summary>
		/// <typeparam name="T">The <see cref="Type"/> of nodes to query for.</typeparam>
		/// <param name="rootNode">
		/// The <see cref="OpJ"/> the search expression will be applied against.
		/// </param>
		/// <param name="condition">The predicate used to filter nodes.</param>
		/// <returns>List of <see cref="LogicalTreeNode{T}"/>.</returns>
		public static IList<LogicalTreeNode<T>> DescendAndRetrieve<T>(OpJ rootNode, Predicate<T> condition = null)
			where T : class, OpJ
		{
			if (rootNode == null)
				throw new ArgumentNullException(nameof(rootNode));

			var results = new List<LogicalTreeNode<T>>();
			DescendAndRetrieveTuples<T>(results, condition, 1, rootNode);

			return results;
		}

		/// <summary>
		/// Descends the tree and retrieves items of the specified type, rooted at the collection of nodes.
		/// </summary>
		/// <typeparam name="T">The <see cref="Type"/> of nodes to query for.</typeparam>
		/// <param name="rootNodes">
		/// The collection of <see cref="OpJ"/> objects the search expression will be applied
		/// against.
		/// </param>
		/// <param name="condition">The predicate used to filter nodes.</param>
		/// <returns>List of <see cref="LogicalTreeNode{T}"/>.</returns>
		public static IList<LogicalTreeNode<T>> DescendAndRetrieveFromMultiple<T>(
			IEnumerable<OpJ> rootNodes,
			Predicate<T> condition = null)
			where T : class, OpJ
		{
			if (rootNodes == null)
				throw new ArgumentNullException(nameof(rootNodes));

			var results = new List<LogicalTreeNode<T>>();
			foreach (OpJ rootNode in rootNodes)
				DescendAndRetrieveTuples<T>(results, condition, 1, rootNode);

			return results;
		}

		/// <summary>
		/// Returns the child fragment with dock guides containing the specified coordinates or null if
		/// no such fragment exists.
		/// </summary>
		/// <param name="dockHost">The <see cref="DockHost"/>.</param>
		/// <param name="mousePoint">The point to check.</param>
		/// <returns>The child fragment containing the point, or null.</returns>
		public static apR RetrievePointOverChildFragment(DockHost dockHost, Point mousePoint)
		{
			// A Child that is not tpx ends the search right away with null.
			return DockTreeUtility.RetrievePointOverChildFragment(dockHost, mousePoint, dockHost.Child as tpx);
		}

		/// <summary>Generates an indented text outline of the dock site structure.</summary>
		/// <param name="dockSite">The dock site to generate the outline for.</param>
		/// <returns>A string.</returns>
		public static string DebugOutputDockSiteXml(DockSite dockSite)
		{
			if (dockSite == null)
				throw new ArgumentNullException(nameof(dockSite));

			// Passing OpJ with no condition returns every node in pre-order with its depth, which
			// gives the tab indentation below.
			var nodes = DockTreeUtility.DescendAndRetrieve<OpJ>(dockSite, null);
			StringBuilder result = new StringBuilder();
			result.AppendLine("DockSite");
			foreach (LogicalTreeNode<OpJ> node in nodes)
			{
				// DockHost
				if (node.Node is DockHost nodeAsDockHost)
				{
					// A DockHost other than the primary one is listed as floating or hidden,
					// depending on FG7, with wVn as its location.
					result.AppendLine(String.Format(
						CultureInfo.InvariantCulture,
						"{0}DockHost ({1})",
						new string('\t', node.Level),
						(nodeAsDockHost == dockSite.PrimaryDockHost ?
							"primary" :
							String.Format(
								CultureInfo.InvariantCulture,
								(nodeAsDockHost.FG7() ? "floating" : "hidden") + " at {0}",
								nodeAsDockHost.wVn()))));
				}

				// SplitContainer
				else if (node.Node is SplitContainer nodeAsSplitContainer)
					result.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}SplitContainer ({1}) - {2}x{3}", new string('\t', node.Level), nodeAsSplitContainer.Orientation.ToString().ToLowerInvariant(), nodeAsSplitContainer.Bounds.Width, nodeAsSplitContainer.Bounds.Height));

				// ToolWindowContainer
				else if (node.Node is ToolWindowContainer nodeAsToolWindowContainer)
				{
					// Check for auto-hide
					Dock? autoHideDockSide = null;
					if (nodeAsToolWindowContainer.State == DockingWindowState.AutoHide)
					{
						DockHost dockHost = nodeAsToolWindowContainer.DockHost;
						if (dockHost != null)
							autoHideDockSide = dockHost.UoP(nodeAsToolWindowContainer);
					}

					result.AppendLine(String.Format(
						CultureInfo.InvariantCulture,
						"{0}ToolWindowContainer" + (autoHideDockSide.HasValue ? " (auto-hide {1})" : " - {2}x{3}"),
						new string('\t', node.Level),
						autoHideDockSide?.ToString().ToLowerInvariant(),
						nodeAsToolWindowContainer.Bounds.Width,
						nodeAsToolWindowContainer.Bounds.Height));
				}

				// DockingWindow
				else if (node.Node is DockingWindow nodeAsDockingWindow)
					result.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}{1} ({2})", new string('\t', node.Level), nodeAsDockingWindow.GetType().Name, nodeAsDockingWindow.Title));

				// Breadcrumb
				else if (node.Node is R1D nodeAsDockFragment)
				{
					// If the window cannot be resolved, the breadcrumb is printed without a name.
					DockingWindow breadcrumbedWindow = dockSite.Ck8(nodeAsDockFragment.UniqueId);
					if (breadcrumbedWindow != null)
						result.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}Breadcrumb for {1} ({2})", new string('\t', node.Level), breadcrumbedWindow.GetType().Name, breadcrumbedWindow.Title));
					else
						result.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}Breadcrumb", new string('\t', node.Level)));
				}

				// Workspace
				else if (node.Node is Workspace nodeAsWorkspace)
					result.AppendLine(CultureInfo.InvariantCulture, $"{new string('\t', node.Level)}Workspace - {nodeAsWorkspace.Bounds.Width}x{nodeAsWorkspace.Bounds.Height}");

				else if (node.Node is jpZ nodeAsContainer)
					result.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}{1}", new string('\t', node.Level), nodeAsContainer.GetType().Name));

				// TabbedMdiContainer
				else if (node.Node is TabbedMdiContainer nodeAsMdiPLaceholder)
					result.AppendLine(CultureInfo.InvariantCulture, $"{new string('\t', node.Level)}TabbedMdiContainer - {nodeAsMdiPLaceholder.Bounds.Width}x{nodeAsMdiPLaceholder.Bounds.Height}");

				else if (node.Node is kpD nodeAsDynamicContainer)
					result.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}{1}", new string('\t', node.Level), nodeAsDynamicContainer.GetType().Name));
			}

			return result.ToString();
		}
	}
}
