#define CODE_ANALYSIS

namespace QuaneniaSoftware.Internal
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using global::Avalonia;
	using global::Avalonia.Controls;
	using global::Avalonia.Input;
	using global::Avalonia.VisualTree;
	using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
	using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
	using System.Diagnostics.CodeAnalysis;

	/// <summary>
	/// Represents a docking operation that creates a floating window.
	/// </summary>
	internal class DockFloatOperation : DockOperationBase
	{
		/// <summary>
		/// This maps every linked host except the dragged one to its dock site, together with its
		/// floating window, or null when the host is a site's primary host. The cache is built
		/// lazily on first read and cleared by Reset.
		/// </summary>
		private Dictionary<DockHost, Tuple<DockSite, FloatingWindowControl>> floatingWindowCache;
		private TopLevel linkedTopLevel;
		private DockSite outlineDockSite;
		private readonly FloatingWindowControl originalFloatingWindow;
		private readonly Point originalFloatingWindowPosition;

		/// <summary>
		/// Initializes a new instance of the <see cref="DockFloatOperation"/> class.
		/// </summary>
		/// <param name="dockSite">The dock site that contains the <see cref="DockHost"/> being undocked to create a floating window.</param>
		/// <param name="dockDocumentHost">The <see cref="DockDocumentHost"/> being undocked to create a floating window.</param>
		public DockFloatOperation(DockSite dockSite, DockDocumentHost dockDocumentHost)
			: base(dockSite, dockDocumentHost)
		{
			// The position is captured before PrepareFloatingWindowForDrag runs, so pressing
			// Escape can put the window back where it started.
			originalFloatingWindow = dockDocumentHost?.FindFloatingWindow();
			if (originalFloatingWindow != null)
			{
				originalFloatingWindowPosition = new Point(originalFloatingWindow.Left, originalFloatingWindow.Top);
				dockSite.PrepareFloatingWindowForDrag(originalFloatingWindow);
			}
		}

		/// <summary>
		/// Gets the owner floating window cache.
		/// </summary>
		private Dictionary<DockHost, Tuple<DockSite, FloatingWindowControl>> FloatingWindowCache
		{
			get
			{
				if (floatingWindowCache == null)
				{
					floatingWindowCache = new Dictionary<DockHost, Tuple<DockSite, FloatingWindowControl>>();

					var dockSite = this.DockSite;
					if (dockSite != null)
					{
						var dockHostBeingDragged = DockHostBeingDragged;
						foreach (var dockHost in dockSite.GetLinkedDockHosts())
						{
							if ((dockHost != null) && (dockHost != dockHostBeingDragged))
							{
								var hostDockSite = dockHost.DockSite;
								if (hostDockSite != null)
								{
									// Primary hosts are stored with a null window and are
									// hit-tested against their whole dock site. Any other host is
									// kept only if its floating window belongs to that site.
									if (hostDockSite.PrimaryDockHost == dockHost)
									{
										floatingWindowCache[dockHost] = new Tuple<DockSite, FloatingWindowControl>(hostDockSite, null);
									}
									else
									{
										var floatingWindow = dockHost.FindAncestorOfType<FloatingWindowControl>();
										if ((floatingWindow != null) && hostDockSite.ContainsFloatingWindow(floatingWindow))
											floatingWindowCache[dockHost] = Tuple.Create(hostDockSite, floatingWindow);
									}
								}
							}
						}
					}
				}

				return floatingWindowCache;
			}
		}

		/// <summary>
		/// Handles processing when the linked top level element changes.
		/// </summary>
		/// <param name="e">The <see cref="TopLevel"/> being linked.</param>
		private void HandleLinkedTopLevelChanged(TopLevel e)
		{
			if (linkedTopLevel != e)
			{
				if (linkedTopLevel != null)
				{
					// The old handlers are removed before relinking, so a top level never holds
					// duplicate handlers. Passing null during OnEnd unhooks both.
					linkedTopLevel.RemoveHandler(InputElement.KeyDownEvent, HandleLinkedTopLevelKeyDown);
					linkedTopLevel.RemoveHandler(InputElement.KeyUpEvent, HandleLinkedTopLevelKeyUp);
				}

				linkedTopLevel = e;

				if (linkedTopLevel != null)
				{
					// Tunnel routing lets the drag see Escape, Shift and Ctrl before child
					// controls can mark the keys as handled.
					linkedTopLevel.AddHandler(InputElement.KeyDownEvent, HandleLinkedTopLevelKeyDown, Avalonia.Interactivity.RoutingStrategies.Tunnel);
					linkedTopLevel.AddHandler(InputElement.KeyUpEvent, HandleLinkedTopLevelKeyUp, Avalonia.Interactivity.RoutingStrategies.Tunnel);
				}
			}
		}

		/// <summary>
		/// Handles the linked top level key down event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event arguments.</param>
		private void HandleLinkedTopLevelKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Escape:
					e.Handled = true;
					HandleShortcutKey_Cancel(originalFloatingWindowPosition);
					break;
				case Key.LeftShift:
				case Key.RightShift:
					e.Handled = true;
					HandleShortcutKey_OriginalSize(true);
					break;
				case Key.LeftCtrl:
				case Key.RightCtrl:
					e.Handled = true;
					HandleShortcutKey_HostSite(true);
					// Toggling Ctrl changes which host OnQueryOutlineHost chooses, so the outline
					// is refreshed right away instead of waiting for the next pointer move.
					UpdateOutline();
					break;
			}
		}

		/// <summary>
		/// Handles the linked top level key up event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event arguments.</param>
		private void HandleLinkedTopLevelKeyUp(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.LeftShift:
				case Key.RightShift:
					e.Handled = true;
					HandleShortcutKey_OriginalSize(false);
					break;
				case Key.LeftCtrl:
				case Key.RightCtrl:
					e.Handled = true;
					HandleShortcutKey_HostSite(false);
					UpdateOutline();
					break;
			}
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		protected override void ReleaseManagedResources()
		{
			if (outlineDockSite != null)
			{
				outlineDockSite.OutlineDockGuidePanel = null;
				outlineDockSite = null;
			}

			base.ReleaseManagedResources();
		}

		/// <summary>
		/// Gets the mouse position translated to be relative to the outline dock guide panel.
		/// </summary>
		/// <param name="sender">The sender <see cref="Control"/>.</param>
		/// <param name="e">The <see cref="Point"/> passed from the dock guide.</param>
		/// <returns>Returns the translated mouse position.</returns>
		protected override Point OnGetOutlineGuideMousePosition(Control sender, Point e)
		{
			if (outlineDockSite != null)
			{
				var visual = outlineDockSite.OutlineDockGuidePanel;
				if (visual != null)
				{
					var matrix = outlineDockSite.TransformToVisual(visual);
					e = matrix.HasValue ? matrix.Value.Transform(e) : e;
				}
			}

			return e;
		}

		/// <summary>
		/// Gets the mouse position translated to be relative to the specified <see cref="DockSite"/>.
		/// </summary>
		/// <param name="sender">The target dock site.</param>
		/// <param name="e">The mouse position relative to <see cref="DockOperationBase.DockSite"/>.</param>
		protected override Point OnGetProcessMessageSourcePointLocation(DockSite sender, Point e)
		{
			var dockSite = this.DockSite;
			// Points arrive relative to the originating dock site and are converted only when the
			// target is a different site. If no transform exists, the point passes through
			// unchanged.
			if ((dockSite != null) && (sender != null) && (dockSite != sender))
			{
				var matrix = dockSite.TransformToVisual(sender);
				return matrix.HasValue ? matrix.Value.Transform(e) : e;
			}

			return e;
		}

		/// <summary>
		/// Handles a change to determine whether the outline guide panel is enabled.
		/// </summary>
		/// <param name="dockGuidePanel">The guide panel to enable.</param>
		protected override void OnOutlineGuidePanelChange(DockGuidePanel dockGuidePanel)
		{
			if (dockGuidePanel == null)
				throw new ArgumentNullException(nameof(dockGuidePanel));

			// The panel is detached from the previous site first, so at most one site shows the
			// outline at any time.
			if (outlineDockSite != null)
			{
				outlineDockSite.OutlineDockGuidePanel = null;
				outlineDockSite = null;
			}

			var outlineHost = SelectOutlineHost();
			if (outlineHost != null)
			{
				outlineDockSite = outlineHost.DockSite;
				if (outlineDockSite != null)
					outlineDockSite.OutlineDockGuidePanel = dockGuidePanel;
			}
		}

		/// <summary>
		/// Gets the <see cref="DockHost"/> that would receive the focus if the dock operation
		/// completed at the specified point.
		/// </summary>
		/// <param name="e">The mouse position.</param>
		/// <returns>The <see cref="DockHost"/> that would receive the focus if the dock operation completed at the specified point.</returns>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		protected override DockHost OnQueryOutlineHost(Point e)
		{
			List<Tuple<Rect, DockHost>> matchingDockHostRects = null;
			FloatingWindowControl matchingFloatingWindow = null;
			// Floating windows are checked topmost first, by descending ZIndex, so the first
			// window under the pointer wins even where windows overlap. Main-window entries have a
			// null Item2 and so sort as ZIndex 0.
			var floatingWindowPairs = this.FloatingWindowCache
				.Values
				.OrderByDescending(x => x?.Item2?.ZIndex ?? 0);

			// Identify the FloatingWindowControl so we can calculate relative to primary DockHost
			foreach (var floatingWindowPair in floatingWindowPairs)
			{
				var dockSite = floatingWindowPair.Item1;
				if (dockSite != null)
				{
					var relativePoint = this.OnGetProcessMessageSourcePointLocation(dockSite, e);
					var floatingWindow = floatingWindowPair.Item2;
					if (floatingWindow != null)
					{
						var rect = new Rect(
							0,
							0,
							floatingWindow.Bounds.Width,
							floatingWindow.Bounds.Height);

						var floatingWindowMatrix = floatingWindow.TransformToVisual(dockSite);
						// The window's bounds start at its own origin and are moved into dock-site
						// coordinates so they can be compared with relativePoint. If no transform
						// exists, the rect stays at the origin.
						rect = new Rect(floatingWindowMatrix.HasValue ? floatingWindowMatrix.Value.Transform(rect.Position) : rect.Position, rect.Size);
						if (!rect.Contains(relativePoint))
							continue;

						// Only the window is recorded here; its individual hosts are tested in the
						// second pass so that every nested host inside it can match.
						matchingFloatingWindow = floatingWindow;
						break;
					}
					else
					{
						var rect = new Rect(
							0,
							0,
							dockSite.Bounds.Width,
							dockSite.Bounds.Height);

						if (rect.Contains(relativePoint))
						{
							if (matchingDockHostRects == null)
								matchingDockHostRects = [];
							// Every main dock site that contains the point is added to the list
							// and the loop keeps going. A match with a floating window, by
							// contrast, stops the loop.
							matchingDockHostRects.Add(Tuple.Create(rect, dockSite.PrimaryDockHost));
						}
					}
				}
			}

			// Identify the appropriate DockHost within the FloatingWindowControl
			if (matchingFloatingWindow != null)
			{
				foreach (var pair in this.FloatingWindowCache)
				{
					var dockSite = pair.Value.Item1;
					var floatingWindow = pair.Value.Item2;
					if ((dockSite != null) && (floatingWindow == matchingFloatingWindow))
					{
						var relativePoint = this.OnGetProcessMessageSourcePointLocation(dockSite, e);

						var dockHost = pair.Key;
						var matrix = dockHost.TransformToVisual(dockSite);
						// Transforming the origin (0,0) gives the host's top-left corner in
						// dock-site coordinates, and that corner anchors the host's rect.
						var dockHostPoint = matrix.HasValue ? matrix.Value.Transform(default(Point)) : default(Point);
						var rect = new Rect(dockHostPoint, dockHost.Bounds.Size);
						if (rect.Contains(relativePoint))
						{
							if (matchingDockHostRects == null)
								matchingDockHostRects = [];
							matchingDockHostRects.Add(Tuple.Create(rect, dockHost));
						}
					}
				}
			}

			// If we identified multiple rects, we need to prioritize the one with the greater parents
			if (matchingDockHostRects != null)
			{
				// Try to find a single containing rect first
				if (matchingDockHostRects.Count == 1)
					return matchingDockHostRects[0].Item2;

				// Order the rects so that "smaller" rects come first (i.e. they are more heavily nested within other rects)
				matchingDockHostRects.Sort((x, y) =>
				{
					// Ordering is by containment only: an outer rect sorts after every rect it
					// contains, so inner (more nested) hosts come first and the outermost host
					// ends up last. Rects that do not contain each other compare as -1 both ways,
					// so their relative order is not defined.
					if (x.Item1.Contains(y.Item1))
						return 1;

					return -1;
				});

				// Determine the size of a containing rect (if it exists)
				var containingIndex = matchingDockHostRects.FindLastIndex(x => x.Item2?.DockSite == this.DockSite);
				if (containingIndex == -1)
				{
					// Count how many rects would be our parent
					var parentIndex = 0;
					// With no host of our own site under the pointer, fall back to the nesting
					// depth: count the ancestor hosts of this dock site that are also drop
					// targets, then clamp the count to the last list index. For example, two
					// cached ancestors with three matching rects gives index 2.
					var parent = this.DockSite.FindAncestorOfType<DockHost>();
					while (parent != null)
					{
						// This reads the backing field directly, which is already filled because
						// FloatingWindowCache was read at the top of this method.
						if (floatingWindowCache.ContainsKey(parent))
							parentIndex++;

						parent = parent.FindAncestorOfType<DockHost>();
					}

					// Use our parents index if there is no insertion point within our docking system
					containingIndex = Math.Min(matchingDockHostRects.Count - 1, parentIndex);
				}

				if (containingIndex != -1)
				{
					// Start at the containing rect and move the width of the guide panel to skip the appropriate number of
					// DockHosts. This effectively tracks the most common part of the dock guide (e.g. X is on far left
					// if hovering at outer edge)
					if (GetShortcutKeyState_HostSite())
					{
						if (containingIndex == matchingDockHostRects.Count - 1)
							return matchingDockHostRects[Math.Max(0, containingIndex - 1)].Item2;

						return matchingDockHostRects[Math.Min(matchingDockHostRects.Count - 1, containingIndex + 1)].Item2;
					}

					return matchingDockHostRects[containingIndex].Item2;
				}

				// No rects contained us... so this is a new insertion point
				return matchingDockHostRects[Math.Max(0, matchingDockHostRects.Count - (GetShortcutKeyState_HostSite() ? 2 : 1))].Item2;
			}

			return null;
		}

		/// <summary>
		/// Resets the dock operation.
		/// </summary>
		public override void Reset()
		{
			floatingWindowCache = null;
		}

		/// <summary>
		/// Handles things when the dock operation process begins.
		/// </summary>
		protected override void OnBegin()
		{
			base.OnBegin();

			// Link to the top level element so we can watch for keyboard actions
			var topLevel = TopLevel.GetTopLevel(DockHostBeingDragged);
			// The dragged host may not be in a visual tree yet, so the top level of its dock site
			// is used instead.
			if (topLevel == null)
			{
				var dockSite = DockHostBeingDragged.DockSite;
				if (dockSite != null)
					topLevel = TopLevel.GetTopLevel(dockSite);
			}

			HandleLinkedTopLevelChanged(topLevel);
		}

		/// <summary>
		/// Handles things when the dock operation process ends.
		/// </summary>
		protected override void OnEnd()
		{
			// The key handlers are detached before the base class finishes ending the operation.
			HandleLinkedTopLevelChanged(null);

			base.OnEnd();
		}

		/// <summary>
		/// Handles things when the dock operation process completes successfully.
		/// </summary>
		protected override void OnProcessSuccessful()
		{
			if (originalFloatingWindow != null)
			{
				var dockHost = SelectOutlineHost();
				if (dockHost != null)
				{
					var dockSite = dockHost.DockSite;
					if ((dockSite != null) && FloatingWindowCache.TryGetValue(dockHost, out var dockSiteAndFloatingWindow))
					{
						var floatingWindow = dockSiteAndFloatingWindow?.Item2;
						// Windows are merged only when the drop target sits in a different
						// floating window from the one being dragged. Dropping onto the dragged
						// window itself moves nothing.
						if ((floatingWindow != null) && (floatingWindow != originalFloatingWindow))
						{
							dockSite.MoveFloatingWindow(floatingWindow, originalFloatingWindow);
						}
					}
				}
			}
		}
	}
}
