namespace QuaneniaSoftware.Internal
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Avalonia;
	using Avalonia.Controls;
	using Avalonia.Input;
	using Avalonia.Interactivity;
	using Avalonia.VisualTree;
	using Extensions;
	using UI.Avalonia.Controls.Docking;
	using UI.Avalonia.Controls.Docking.Primitives;

	/// <summary>
	/// Handles an IDE-style drag operation for a tool or document tab.
	/// </summary>
	internal class IdePaneDragHandler : DragHandler
	{
		private Dictionary<DockHost, Tuple<DockSite, FloatingWindowControl>> dockHosts;
		private DockSite originalDockSite;
		private readonly FloatingWindowControl originalFloatingWindow;
		private readonly Point originalLocation;
		private TopLevel topLevel;

		/// <summary>
		/// Initializes a new instance of the <see cref="IdePaneDragHandler"/> class.
		/// </summary>
		/// <param name="dockPanelControl"></param>
		/// <param name="dragData"></param>
		public IdePaneDragHandler(DockSite dockPanelControl, DragData dragData)
			: base(dockPanelControl, dragData)
		{
			originalFloatingWindow = dragData?.GetFloatingWindow();
			if (originalFloatingWindow != null)
			{
				// Saved so that Escape can return the floating window to where it started.
				originalLocation = new Point(originalFloatingWindow.Left, originalFloatingWindow.Top);
				dockPanelControl.BringToFront(originalFloatingWindow);
			}
		}

		/// <summary>
		/// Gets a <see cref="Dictionary{DockHost, Tuple}"/> containing a mapping of all valid docking targets.
		/// </summary>
		private Dictionary<DockHost, Tuple<DockSite, FloatingWindowControl>> DockHosts
		{
			get
			{
				// The target map is built once per drag and reused until Reset clears it, so hosts
				// added during the drag are not seen before a reset.
				if (dockHosts == null)
				{
					dockHosts = [];

					// Add the primary dock site and all visible nested dock sites
					foreach (DockHost dockHost in DockSite.GetAllDockHosts())
						if (dockHost != OriginalDockHost)
							if (dockHost?.DockSite is { } dockSite)
								if (dockSite.PrimaryDockHost == dockHost)
								{
									dockHosts[dockHost] = Tuple.Create(dockSite, (FloatingWindowControl)null);
								}
								else if (dockHost.FindAncestorOfType<FloatingWindowControl>() is {} foundFloatingWindow && dockSite.HasDockHost(foundFloatingWindow))
								{
									dockHosts[dockHost] = Tuple.Create(dockSite, foundFloatingWindow);
								}
				}

				return dockHosts;
			}
		}

		/// <summary>
		/// Handles the KeyDown event for the top level.
		/// </summary>
		/// <param name="e"></param>
		private void HandleTopLevelKeyDown(KeyEventArgs e)
		{
			if (!e.Handled)
			{
				Key key = e.Key;
				if (key == Key.Escape)
				{
					e.Handled = true;
					// Escape puts a floating window back at the location stored when the drag
					// began; for a docked pane this stays at the default point.
					CancelDrag(originalLocation);
					return;
				}

				if (key is Key.LeftShift or Key.RightShift)
				{
					e.Handled = true;
					// Shift only changes which nested host is picked, so the new state is applied
					// on the next pointer lookup.
					SetShiftPressed(true);
					return;
				}

				if (key is Key.LeftCtrl or Key.RightCtrl)
				{
					e.Handled = true;
					SetControlPressed(true);
					// Ctrl changes whether docking is allowed, so the target is recomputed at once
					// instead of waiting for the next pointer move.
					RefreshDragTarget();
					return;
				}
			}
		}

		/// <summary>
		/// Handles the KeyUp event for the top level.
		/// </summary>
		/// <param name="e"></param>
		private void HandleTopLevelKeyUp(KeyEventArgs e)
		{
			if (!e.Handled)
			{
				Key key = e.Key;
				if (key is Key.LeftShift or Key.RightShift)
				{
					e.Handled = true;
					SetShiftPressed(false);
					return;
				}

				if (key is Key.LeftCtrl or Key.RightCtrl)
				{
					e.Handled = true;
					SetControlPressed(false);
					RefreshDragTarget();
					return;
				}
			}
		}

		/// <summary>
		/// Removes the guide panel from the dock site that currently shows it.
		/// </summary>
		protected override void ClearGuidePanel()
		{
			// The guide panel is removed from the dock site showing it before the base cleanup, so
			// no stale guide remains on another site.
			if (originalDockSite != null)
			{
				originalDockSite.CurrentGuidePanel = null;
				originalDockSite = null;
			}

			base.ClearGuidePanel();
		}

		/// <summary>
		/// Computes any necessary offset for the drag point to align with the existing guide panel.
		/// </summary>
		/// <param name="visual"></param>
		/// <param name="point"></param>
		/// <returns></returns>
		protected override Point GetDragPointOffset(Control visual, Point point)
		{
			DockSite dockSite = originalDockSite;
			if (dockSite != null)
				if (dockSite.CurrentGuidePanel is {} foundGuidePanel)
					point = dockSite.TransformToVisual(foundGuidePanel)?.Transform(point) ?? point;

			return point;
		}

		/// <summary>
		/// Gets an offset adjusted point for the specified dock site.
		/// </summary>
		/// <param name="dockSite"></param>
		/// <param name="point"></param>
		/// <returns></returns>
		protected override Point GetDragPointOffset(DockSite dockSite, Point point)
		{
			if (DockSite is { } thisDockSite && 
					dockSite is not null && 
					thisDockSite != dockSite)
				return thisDockSite.TransformToVisual(dockSite)?.Transform(point) ?? point;

			return point;
		}

		/// <summary>
		/// Shows the specified guide panel on the dock site of the current dock host.
		/// </summary>
		/// <param name="dockGuidePanel"></param>
		protected override void UpdateGuidePanel(DockGuidePanel dockGuidePanel)
		{
			ArgumentNullException.ThrowIfNull(dockGuidePanel);

			// Clear the original guide panel from the dock site if necessary
			if (originalDockSite != null)
			{
				originalDockSite.CurrentGuidePanel = null;
				originalDockSite = null;
			}

			// Find the current dock host and set its guide panel
			if (GetCurrentDockHost() is { } currentDockHost)
			{
				originalDockSite = currentDockHost.DockSite;
				if (originalDockSite != null)
					originalDockSite.CurrentGuidePanel = dockGuidePanel;
			}
		}

		/// <summary>
		/// Finds the specific <see cref="DockHost"/> instance at the specified point, or returns <see langword="null" /> if none is found.
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		protected override DockHost FindDockHostAtPoint(Point point)
		{
			List<Tuple<Rect, DockHost>> dockHostBoundsTuples = null;
			FloatingWindowControl foundFloatingWindow = null;

			// Look for the incoming active docking point to align with an existing dock site or floating docking window
			foreach (Tuple<DockSite, FloatingWindowControl> dockHost in DockHosts.Values.OrderByDescending(t => t?.Item2 is { } window ? ZIndexOf(window) : 0))
				if (dockHost?.Item1 is {} foundDockSite)
				{
					Point translatedPoint = GetDragPointOffset(foundDockSite, point);

					DockSite target = dockHost.Item1;
					FloatingWindowControl ifw = dockHost.Item2;
					if (ifw is not null)
					{
						// Floating window
						Rect ifwBounds = new Rect(new Point(0, 0), ifw.Bounds.Size);
						// Bounds are moved into the target dock site's coordinates so they can be
						// compared with the translated pointer; if no transform exists the
						// untransformed origin is used.
						ifwBounds = new Rect(ifw.TransformToVisual(target)?.Transform(ifwBounds.Position) ?? ifwBounds.Position, ifwBounds.Size);
						if (!ifwBounds.Contains(translatedPoint))
							continue;
						foundFloatingWindow = ifw;
						break;
					}
					else
					{
						// Dock site
						Rect bounds = new Rect(new Point(0, 0), target.Bounds.Size);
						if (bounds.Contains(translatedPoint))
							(dockHostBoundsTuples ?? (dockHostBoundsTuples = [])).Add(Tuple.Create(bounds, target.PrimaryDockHost));
					}
				}

			// If we found an ifw, get the dock associated with it
			if (foundFloatingWindow is not null)
				foreach (KeyValuePair<DockHost, Tuple<DockSite, FloatingWindowControl>> kvp in DockHosts)
				{
					DockSite dockSite = kvp.Value.Item1;
					FloatingWindowControl floatingWindow = kvp.Value.Item2;
					if (dockSite is not null && floatingWindow == foundFloatingWindow)
					{
						Point translatedIfwPoint = GetDragPointOffset(dockSite, point);
						DockHost floatingDockHost = kvp.Key;
						Point ifwScreenPoint = floatingDockHost.TransformToVisual(dockSite)?.Transform(new Point(0, 0)) ?? new Point(0, 0);
						Rect dockHostBounds = new Rect(ifwScreenPoint, floatingDockHost.Bounds.Size);

						if (dockHostBounds.Contains(translatedIfwPoint))
							(dockHostBoundsTuples ?? (dockHostBoundsTuples = [])).Add(Tuple.Create(dockHostBounds, floatingDockHost));
					}
				}

			if (dockHostBoundsTuples is { })
			{
				if (dockHostBoundsTuples.Count == 1)
					return dockHostBoundsTuples[0].Item2;

				// Sort all the hosts from outer-most first to inner-most last
				dockHostBoundsTuples.Sort((x, y) => x.Item1.Contains(y.Item1) ? -1 : 1);

				// The last match is taken so that, when several hosts belong to this dock site,
				// the innermost one is preferred.
				int pendingHostIndex = dockHostBoundsTuples.FindLastIndex(FindByDockSite);

				// If we couldn't match the current DockSite, estimate a list index
				if (pendingHostIndex == -1)
				{
					// Counts the registered dock host ancestors of this dock site to estimate how
					// deeply it is nested; for example, two registered ancestors give index 2,
					// capped at the last list entry.
					int indexOfThisDockSitesPosition = 0;
					for (DockHost dockHostContainer = DockSite.FindAncestorOfType<DockHost>();
						dockHostContainer != null;
						dockHostContainer = dockHostContainer.FindAncestorOfType<DockHost>())
						if (DockHosts.ContainsKey(dockHostContainer))
							indexOfThisDockSitesPosition++;

					pendingHostIndex = Math.Min(dockHostBoundsTuples.Count - 1, indexOfThisDockSitesPosition);
				}

				if (pendingHostIndex != -1)
					return dockHostBoundsTuples[IsShiftPressed()
						? (pendingHostIndex == dockHostBoundsTuples.Count - 1 ? (pendingHostIndex - 1).ClampToNonnegative() : Math.Min(dockHostBoundsTuples.Count - 1, pendingHostIndex + 1))
						: pendingHostIndex].Item2;

				// Reached only if no pending index was set; picks the innermost host, or the next
				// one out while Shift is held, clamped at 0.
				return dockHostBoundsTuples[(dockHostBoundsTuples.Count - (IsShiftPressed() ? 2 : 1)).ClampToNonnegative()].Item2;
			}

			return null;
		}

		/// <summary>
		/// Resets the cached docking targets.
		/// </summary>
		public override void Reset()
		{
			dockHosts = null;
		}

		/// <summary>
		/// Selects the current dock host, bringing its floating window in place of the original one.
		/// </summary>
		protected override void SelectDockHost()
		{
			if (GetCurrentDockHost() is { } thisDockHost &&
					thisDockHost.DockSite is { } thisDockSite &&
					originalFloatingWindow is not null &&
					DockHosts.TryGetValue(thisDockHost, out Tuple<DockSite, FloatingWindowControl> tuple) &&
					tuple?.Item2 is { } floatingWindow &&
					floatingWindow != originalFloatingWindow)
				thisDockSite.SwapFloatingWindow(floatingWindow, originalFloatingWindow);
		}

		/// <summary>
		/// Subscribes to the key events of the top level.
		/// </summary>
		/// <param name="topLevel"></param>
		private void SubscribeTopLevel(TopLevel topLevel)
		{
			// Handlers are moved only when the top level changes, so repeated calls with the same
			// top level do not add duplicate handlers.
			if (this.topLevel != topLevel)
			{
				if (this.topLevel != null)
				{
					this.topLevel.RemoveHandler(InputElement.KeyDownEvent, InternalHandleTopLevelKeyDown);
					this.topLevel.RemoveHandler(InputElement.KeyUpEvent, InternalHandleTopLevelKeyUp);
				}

				this.topLevel = topLevel;

				if (this.topLevel != null)
				{
					// Tunnel routing lets these keys be seen before focused controls can mark them
					// handled.
					this.topLevel.AddHandler(InputElement.KeyDownEvent, InternalHandleTopLevelKeyDown, RoutingStrategies.Tunnel);
					this.topLevel.AddHandler(InputElement.KeyUpEvent, InternalHandleTopLevelKeyUp, RoutingStrategies.Tunnel);
				}
			}
		}

		/// <summary>
		/// Gets the z-index of the specified visual.
		/// </summary>
		private static int ZIndexOf(Visual x) => x.ZIndex;

		/// <summary>
		/// Forwards the KeyDown event of the top level.
		/// </summary>
		private void InternalHandleTopLevelKeyDown(object sender, KeyEventArgs e) => HandleTopLevelKeyDown(e);

		/// <summary>
		/// Forwards the KeyUp event of the top level.
		/// </summary>
		private void InternalHandleTopLevelKeyUp(object sender, KeyEventArgs e) => HandleTopLevelKeyUp(e);

		/// <inheritdoc />
		protected override void OnDragStarted()
		{
			TopLevel topLevel = TopLevel.GetTopLevel(OriginalDockHost);
			// Falls back to the dock site when the dragged host is no longer attached to a top
			// level.
			if (topLevel == null && OriginalDockHost.DockSite is { } dockSite)
				topLevel = TopLevel.GetTopLevel(dockSite);
			SubscribeTopLevel(topLevel);
		}

		/// <inheritdoc />
		protected override void OnDragEnded() => SubscribeTopLevel(null);

		/// <summary>
		/// Determines whether the dock host of the specified entry belongs to this dock site.
		/// </summary>
		/// <param name="t"></param>
		/// <returns></returns>
		private bool FindByDockSite(Tuple<Rect, DockHost> t) => t.Item2?.DockSite == DockSite;
	}
}
