/*
 * Edits the docking layout of one DockSite: opening, closing, floating, auto-hiding, docking at a
 * side, moving host content, and merging or tiling documents. The public operations share one
 * pattern. TrackWindow records each window's DockHost and StateCore before it changes.
 * PrepareToOpen and RaiseWindowsOpenedEvent bracket the opening of closed windows. Place, Detach,
 * DockAtSide and InsertContainer rewrite the tree of hosts, split containers and tab containers,
 * and hosts they touch are collected through InvalidateDockHost. Breadcrumbs keyed by window
 * UniqueId let RestoreFromBreadcrumbs return a window to an earlier spot, and RemoveBreadcrumbs
 * discards them once a window is placed elsewhere. Commit ends most operations: it prunes empty
 * containers, refreshes window flags, raises state and host change events against the snapshots,
 * and repairs the active window and primary document.
 */
namespace QuaneniaSoftware.Internal {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Input;
    using Avalonia.Layout;
    using Avalonia.Threading;
    using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
    using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal partial class DockLayoutEngine {
        /// <summary>
        /// The site whose hosts, containers, windows and events the operations here work through.
        /// The constructor rejects null, so later code uses it without checks.
        /// </summary>
        private readonly DockSite dockSite;
        /// <summary>
        /// Hosts changed since the last Commit. InvalidateDockHost adds to it and sets each host's
        /// invalidated flag; UpdateInvalidatedDockHosts refreshes those hosts, clears the flag and
        /// empties the set.
        /// </summary>
        private readonly HashSet<DockHost> invalidatedDockHosts = new HashSet<DockHost>();
        /// <summary>
        /// Baseline window state for change events. TrackWindow adds an entry only for a window not
        /// yet present, so the first capture is kept; NotifyStateChanges and NotifyDockHostChanges
        /// compare current values against it. The code shown adds entries but does not remove them.
        /// </summary>
        private readonly Dictionary<DockingWindow, WindowSnapshot> snapshots = new Dictionary<DockingWindow, WindowSnapshot>();

        /// <summary>
        /// Immutable record of a window's DockHost and StateCore at construction, used as the
        /// baseline that Commit compares against.
        /// </summary>
        private class WindowSnapshot {

            private readonly DockHost dockHost;
            private readonly DockingWindowState state;

            /// <summary>
            /// DockHost and StateCore are read once; later changes to the window do not alter the
            /// stored values.
            /// </summary>
            public WindowSnapshot(DockingWindow window) {
                if (window == null) throw new ArgumentNullException(("window"));
                dockHost = window.DockHost; state = window.StateCore;
            }

            public DockHost GetDockHost() {
                return dockHost;
            }

            public DockingWindowState GetState() {
                return state;
            }

        }
        public DockLayoutEngine(DockSite dockSite) {
            this.dockSite = dockSite ?? throw new ArgumentNullException("dockSite");
        }
        /// <summary>
        /// Puts window into the same tab group as target and reports whether that worked. An MDI
        /// host target delegates to RestoreToDefaultLocation. Otherwise an open representative
        /// window is found, target itself or the first window of a target TabbedMdiContainer, and
        /// window is inserted into its TabbedMdiContainer. Failing that, a ToolWindow is tried the
        /// same way against a ToolWindow or ToolWindowContainer target. False means no usable open
        /// representative, and callers then fall back to breadcrumbs or default placement.
        /// </summary>
        private bool TryAttachToTarget(DockingWindow window, IDockTarget target, Int32 index) {
            // A null window or target gives false before anything changes.
            if (window == null | target == null) return false;
            MdiHostBase mdiHost = target as MdiHostBase;
            if (mdiHost != null) return mdiHost.RestoreToDefaultLocation(window);
            // For a TabbedMdiContainer target its first window stands in for it, so an empty
            // container yields null and skips this branch.
            var targetWindow = target as DockingWindow ?? (target as TabbedMdiContainer)?.Windows.FirstOrDefault();
            if (targetWindow?.IsCurrentlyOpen == true) {
                var tabbedContainer = targetWindow.ParentMdiContainer as TabbedMdiContainer;
                if (tabbedContainer != null) {
                    // The new tab takes the group's docked size, so it keeps the group's
                    // dimensions if later split out.
                    window.ContainerDockedSize = tabbedContainer.ContainerDockedSize;
                    // Index 0 is treated as no position: unless the site inserts new tabs first,
                    // it becomes an append. Example with 3 tabs: index 0 becomes 3 and the window
                    // goes last; index 5 is clamped to 3 and −2 to 0.
                    if (index == 0 && !dockSite.AreNewTabsInsertedBeforeExistingTabs)
                        index = tabbedContainer.Windows.Count;
                    index = Math.Max(0, Math.Min(tabbedContainer.Windows.Count, index));
                    tabbedContainer.Windows.Insert(index, window);
                    var tabbedDockHost = tabbedContainer.DockHost;
                    // Breadcrumbs of this window in its current state are dropped, scoped by the
                    // container's host, since the window now has a real place there.
                    RemoveBreadcrumbs(window.UniqueId, window.StateCore, tabbedDockHost);
                    if (tabbedDockHost != null)
                        InvalidateDockHost(tabbedDockHost);
                    return true;
                }
            }
            var toolWindow = window as ToolWindow;
            if (toolWindow != null) {
                // Same resolution as for documents but against tool targets; a
                // ToolWindowContainer's first window is used only if it is a ToolWindow.
                var targetToolWindow = target as ToolWindow ?? (target as ToolWindowContainer)?.Windows.FirstOrDefault() as ToolWindow;
                if (targetToolWindow?.IsCurrentlyOpen == true) {
                    var toolContainer = targetToolWindow.HostContainer;
                    if (toolContainer != null) {
                        window.ContainerDockedSize = toolContainer.ContainerDockedSize;
                        if (index == 0 && !dockSite.AreNewTabsInsertedBeforeExistingTabs)
                            index = toolContainer.Windows.Count;
                        index = Math.Max(0, Math.Min(toolContainer.Windows.Count, index));
                        toolContainer.Windows.Insert(index, toolWindow);
                        var toolDockHost = toolContainer.DockHost;
                        RemoveBreadcrumbs(window.UniqueId, window.StateCore, toolDockHost);
                        if (toolDockHost != null)
                            InvalidateDockHost(toolDockHost);
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Brings window into view and, when activate is true, makes it the active window and
        /// focuses it. A window in an MDI container is brought to front by its MDI host; a tool
        /// window is selected in its container, and if that container is auto-hidden the host's
        /// popup is opened for it. Null is ignored.
        /// </summary>
        private static void ShowWindow(DockingWindow window, Boolean activate) {
            if (window != null) {
                var mdiChild = window.ParentMdiContainer as IMdiHostContainer;
                if (mdiChild != null)
                    mdiChild.MdiHost?.BringToFront(window);
                else {
                    var toolWindow = window as ToolWindow;
                    if (toolWindow != null) {
                        var container = toolWindow.HostContainer;
                        if (container != null) {
                            var dockHost = container.DockHost;
                            // The selection is posted to the UI dispatcher and runs later; the
                            // comparison is made now, so an already selected tab posts nothing.
                            if (container.SelectedWindow != toolWindow) Avalonia.Threading.Dispatcher.UIThread.Post(new Action(() => container.SelectedWindow = toolWindow));
                            // The popup is opened unless it is already open for this very window.
                            if (container.State == DockingWindowState.AutoHide && dockHost != null)
                                if (!dockHost.IsAutoHidePopupOpen || dockHost.AutoHidePopupToolWindow != window)
                                    dockHost.OpenAutoHidePopup(toolWindow);
                        }
                    }
                }
                if (activate) {
                    // ActiveWindow is assigned through the window's own site, and only when the
                    // window is not already active.
                    if (!window.IsActive) {
                        var site = window.DockSite;
                        if (site != null)
                            site.ActiveWindow = window;
                    }
                    // On Windows the containing WindowBase is activated later through the
                    // dispatcher, so a window in a floating top-level is raised as well as
                    // focused; other platforms skip this step.
                    if (OperatingSystem.IsWindows())
                        Avalonia.Threading.Dispatcher.UIThread.Post(new Action(() => {
                            var topLevel = Avalonia.Controls.TopLevel.GetTopLevel(window) as Avalonia.Controls.WindowBase;
                            if (topLevel != null) topLevel.Activate();
                        }));
                    FocusExtensions.Focus(window);
                }
            }
        }
        /// <summary>
        /// Closes the closable subset of windows and returns false only when the closing event
        /// objects and force is false. For each window the close reason is set, focus moves to a
        /// window outside the batch, the window is detached, and primary document and active window
        /// are reassigned if they pointed at it. Closed fires once for the batch, then documents
        /// are destroyed if both allowDocumentDestroy and the site allow it. Null, or no closable
        /// windows, gives true with no events.
        /// </summary>
        private bool CloseCore(IEnumerable<DockingWindow> windows, DockHostLayoutKind closeReason, Boolean force, Boolean allowDocumentDestroy) {
            var result = true;
            if (windows != null) {
                // Filtered into an array, so events, loops and Contains checks see one fixed
                // batch.
                var closing = windows.Where(IsClosable).ToArray();
                if (closing.Length != 0) {
                    // RaiseWindowsClosingEvent returning true means the close was objected to. force overrides the
                    // objection. Without force, nothing is closed and false is returned.
                    if (!dockSite.RaiseWindowsClosingEvent(closing) || force) {
                        // Both flags must be true; the site's setting can veto destruction the
                        // caller asked for.
                        allowDocumentDestroy &= dockSite.AreDocumentWindowsDestroyedOnClose;
                        foreach (var window in closing) {
                            window.SetCurrentValue(DockingWindow.CloseReasonProperty, closeReason);
                            // MoveFocusAway reads the window's DockHost and ParentMdiContainer, so
                            // it runs before Detach; passing the whole batch keeps focus from
                            // landing on a window closed later in this loop.
                            MoveFocusAway(window, closing);
                            Detach(window);
                            if (dockSite.PrimaryDocument == window) {
                                // The next primary document is the most recently active open
                                // document outside the batch; if none remains, PrimaryDocument
                                // becomes null and nothing is selected.
                                var nextDocument = dockSite.GetOpenDocumentWindows().Where(d => !closing.Contains(d)).OrderByDescending(d => d.LastActiveDateTime).FirstOrDefault();
                                dockSite.PrimaryDocument = nextDocument;
                                nextDocument?.SetCurrentValue(DockingWindow.IsSelectedProperty, true);
                            }
                            if (dockSite.ActiveWindow == window)
                                dockSite.ActiveWindow = null;
                        }
                        // Raised after the loop has detached the whole batch, so handlers see the
                        // final layout.
                        dockSite.RaiseWindowsClosedEvent(closing);
                        // Destroy removes breadcrumbs and the window's DockSite, so a destroyed
                        // document is not restored to its old place.
                        if (allowDocumentDestroy) {
                            foreach (var document in closing.OfType<DocumentWindow>())
                                Destroy(document);
                        }
                    }
                    else {
                        foreach (var window in closing) {
                            // On a cancelled close, windows no longer marked open are flagged
                            // again with SetIsOpen(true). This keeps them consistent with still being
                            // placed.
                            if (!window.IsOpen)
                                window.SetIsOpen(true);
                        }
                        return false;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Moves focus away from window when it is active. Candidates are windows in the same host
        /// other than window, those in windowsToIgnore and auto-hidden ones, newest
        /// LastActiveDateTime first; if the host has none, the whole site is searched with the same
        /// filter. A tie for newest prefers the same parent container, then the MDI primary window.
        /// The chosen window is shown and activated; with none, the host, or the primary host for a
        /// floating one, takes focus.
        /// </summary>
        private void MoveFocusAway(DockingWindow window, IEnumerable<DockingWindow> windowsToIgnore) {
            if (window?.IsActive ?? false) {
                var dockHost = window.DockHost;
                if (dockHost != null) {
                    // Copied once, so the filters below do not re-enumerate the caller's sequence.
                    var ignored = windowsToIgnore?.ToArray() ?? Array.Empty<DockingWindow>();
                    // candidates is a deferred query; FirstOrDefault, TakeWhile and Where below
                    // each run it again over the current tree.
                    var candidates = ArrangementHelper.GetNodes<DockingWindow>(dockHost, c => c != window && !ignored.Contains(c) && c.StateCore != DockingWindowState.AutoHide)
                        .Select(entry => entry.GetNode())
                        .OrderByDescending(c => c.LastActiveDateTime);
                    var next = candidates.FirstOrDefault();
                    if (next == null) {
                        candidates = ArrangementHelper.GetNodes<DockingWindow>(dockSite, c => c != window && !ignored.Contains(c) && c.StateCore != DockingWindowState.AutoHide)
                            .Select(entry => entry.GetNode())
                            .OrderByDescending(c => c.LastActiveDateTime);
                        next = candidates.FirstOrDefault();
                    }
                    if (next != null) {
                        var lastActive = next.LastActiveDateTime;
                        // A leading run of more than one equal timestamp is a tie. Example: times
                        // 5, 5, 3 give a run of two, so the tie rules decide; 5, 4, 3 give a run
                        // of one and the first candidate stays.
                        if (candidates.TakeWhile(c => c.LastActiveDateTime == lastActive).ToArray().Length > 1) {
                            // This picks the newest candidate sharing window's parent container,
                            // which need not be one of the tied ones.
                            var sameContainer = candidates.Where(c => c.ParentMdiContainer == window.ParentMdiContainer);
                            if (sameContainer.Any()) {
                                next = sameContainer.FirstOrDefault();
                            }
                            else {
                                // The MDI host of window's host is used, else the primary host's;
                                // its PrimaryWindow wins the tie only if it is itself a candidate.
                                var mdiHost = dockHost.GetMdiHost() ?? dockSite.PrimaryDockHost?.GetMdiHost();
                                if (mdiHost != null) {
                                    var primaryWindow = mdiHost.PrimaryWindow;
                                    if (primaryWindow != null && candidates.Contains(primaryWindow)) {
                                        next = primaryWindow;
                                    }
                                }
                            }
                        }
                        ShowWindow(next, true);
                    }
                    else {
                        // With no candidate anywhere, focus goes to the host itself. A host for
                        // which IsFloating is true and that has no candidates hands focus to the
                        // primary host instead.
                        if (dockHost.IsFloating && !candidates.Any() && dockSite.PrimaryDockHost != null) {
                            dockHost = dockSite.PrimaryDockHost;
                        }
                        dockHost.Focus();
                    }
                }
            }
        }
        /// <summary>
        /// Removes window from the layout records: its breadcrumbs go from the whole site in every
        /// state, and its DockSite is cleared. UpdateActiveWindow then replaces it if it was the
        /// active window, since its DockSite no longer matches.
        /// </summary>
        private void Destroy(DockingWindow window) {
            if (window != null) {
                RemoveBreadcrumbs(window.UniqueId, (DockingWindowState?)null, null);
                window.DockSite = null;
            }
        }
        /// <summary>
        /// Docks window beside target on side inside a container from the site. A ToolWindow goes
        /// into a ToolWindowContainer unless target is a TabbedMdiContainer; any other window, or a
        /// tool window aimed at a tabbed container, goes into a TabbedMdiContainer. InsertContainer
        /// then places that container. Returns false only when window or target is null or target
        /// has no DockHost.
        /// </summary>
        private Boolean DockAtSide(DockingWindow window, IDockTarget target, Dock side) {
            if (window != null && target != null) {
                var dockHost = target.DockHost;
                if (dockHost != null) {
                    if (window is ToolWindow toolWindow && !(target is TabbedMdiContainer)) {
                        var toolContainer = dockSite.GetOrCreateToolWindowContainer(dockHost);
                        toolContainer.Windows.Add(toolWindow);
                        InsertContainer(toolContainer, target, side);
                    }
                    else {
                        var tabbedContainer = dockSite.GetOrCreateTabbedMdiContainer(dockHost);
                        tabbedContainer.Windows.Add(window);
                        InsertContainer(tabbedContainer, target, side);
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Places container beside target on side. For a container target, or a window in one, the
        /// new control goes into the target's parent split, inside a nested split when the parent
        /// runs along the other axis. A tabbed target receives a tabbed container holding
        /// container's windows; a tabbed target directly under a TabbedMdiHost has the host's child
        /// wrapped in a new split. Anything not placed so goes to the start or end of the host's
        /// root split. Left and Right map to Horizontal splits, Top and Bottom to Vertical.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void InsertContainer(IHierarchyNode container, IDockTarget target, Dock side) {
            // Only a Control can be inserted into a split; other nodes leave the layout unchanged.
            var control = container as Control;
            if (control != null) {
                var inserted = false;
                // A DockHost target skips the container lookup and goes straight to root placement
                // below.
                var dockHost = target as DockHost;
                if (dockHost == null) {
                    var targetContainer = target as IResizableNode ?? (target as DockingWindow)?.ParentMdiContainer as IResizableNode;
                    // With no container found, the target's own DockHost is used and placement
                    // falls to the root split.
                    if (targetContainer != null) {
                        dockHost = targetContainer.DockHost;
                        if (dockHost != null) {
                            // Beside a tabbed target only tabbed content is placed, so container's
                            // windows are moved into a tabbed container, which is inserted
                            // instead.
                            var isTabbed = targetContainer is TabbedMdiContainer;
                            if (isTabbed) {
                                var tabbedContainer = dockSite.GetOrCreateTabbedMdiContainer(dockHost);
                                // Moved windows take the source container's DockedSize, or the new
                                // container's ContainerDockedSize when the source is not
                                // resizable.
                                Avalonia.Size dockedSize;
                                var sourceContainer = container as IResizableNode;
                                if (sourceContainer != null)
                                    dockedSize = sourceContainer.DockedSize;
                                else
                                    dockedSize = tabbedContainer.ContainerDockedSize;
                                // Copied to an array because moving windows changes the tree being
                                // read. A window is added only when its old parent reports a
                                // successful removal.
                                foreach (var window in ArrangementHelper.GetNodes<DockingWindow>(container, null).Select(entry => entry.GetNode()).ToArray()) {
                                    if (window != null) {
                                        if (window.ParentMdiContainer?.RemoveWindow(window) ?? false) {
                                            window.ContainerDockedSize = dockedSize;
                                            tabbedContainer.Windows.Add(window);
                                        }
                                    }
                                }
                                control = tabbedContainer;
                            }
                            // The result pairs the parent split with its direct child that holds
                            // the target; if either is null nothing is inserted here.
                            var location = SplitContainer.GetParentSplitContainer(targetContainer as Control);
                            if (location != null) {
                                var splitContainer = location.Item1;
                                if (splitContainer != null) {
                                    var child = location.Item2;
                                    if (child != null) {
                                        InvalidateDockHost(dockHost);
                                        var index = splitContainer.Children.IndexOf(child);
                                        // The split's axis does not match side. Example: target in
                                        // a horizontal split, side Bottom; a vertical split takes
                                        // the target's slot with the target as child 0, and the
                                        // new control is inserted at index 1 below it.
                                        if ((splitContainer.Orientation == Orientation.Horizontal && (side == Dock.Top || side == Dock.Bottom)) || (splitContainer.Orientation == Orientation.Vertical && (side == Dock.Left || side == Dock.Right))) {
                                            // Left and Right need a horizontal split, Top and
                                            // Bottom a vertical one.
                                            var nested = SplitContainer.Create(dockHost, side switch { Dock.Left => Orientation.Horizontal, Dock.Right => Orientation.Horizontal, _ => Orientation.Vertical });
                                            splitContainer.ReplaceChild(index, nested);
                                            nested.Children.Add(child);
                                            nested.ApplyTemplate();
                                            splitContainer = nested;
                                            index = 0;
                                        }
                                        // Right and Bottom insert after the target; Left and Top
                                        // take the target's index, pushing it one place on.
                                        // Example: target at index 2 of a horizontal split; Right
                                        // inserts at 3, Left at 2.
                                        if (side == Dock.Right || side == Dock.Bottom)
                                            index++;
                                        splitContainer.InsertChild(index, control);
                                        inserted = true;
                                    }
                                }
                            }
                            else if (isTabbed) {
                                // With no parent split, the target's parent node is looked up in
                                // the host; if it is a TabbedMdiHost, that host's content is split
                                // around it.
                                var mdiHostEntry = ArrangementHelper.GetNodes<IResizableNode>(dockHost, c => c == targetContainer).FirstOrDefault();
                                if (mdiHostEntry != null) {
                                    var mdiHost = mdiHostEntry.GetParentNode() as TabbedMdiHost;
                                    if (mdiHost != null) {
                                        InvalidateDockHost(dockHost);
                                        var mdiChild = mdiHost.Child;
                                        // A split is built only when the MDI host already has a
                                        // child; an empty host takes the control as its child
                                        // directly.
                                        if (mdiChild != null) {
                                            // The MDI host's existing child becomes child 0 of the
                                            // new split, and the control goes before or after it
                                            // by side.
                                            var mdiSplitContainer = SplitContainer.Create(dockHost, side switch { Dock.Left => Orientation.Horizontal, Dock.Right => Orientation.Horizontal, _ => Orientation.Vertical });
                                            try {
                                                // SetIsChangingChild brackets the child swap so the host does not
                                                // treat the temporary removal of its child as a real
                                                // change. finally keeps the flag from staying set if
                                                // the swap throws.
                                                mdiHost.SetIsChangingChild(true);
                                                mdiHost.Child = mdiSplitContainer;
                                            }
                                            finally {
                                                mdiHost.SetIsChangingChild(false);
                                            }
                                            mdiSplitContainer.Children.Add(mdiChild);
                                            var mdiIndex = 0;
                                            if (side == Dock.Right || side == Dock.Bottom)
                                                mdiIndex++;
                                            mdiSplitContainer.InsertChild(mdiIndex, control);
                                            mdiSplitContainer.ApplyTemplate();
                                        }
                                        else
                                            mdiHost.Child = control;
                                        inserted = true;
                                    }
                                }
                            }
                        }
                    }
                    else if (target != null)
                        dockHost = target.DockHost;
                }
                // The host is refreshed even when the control was already inserted above; only the
                // root placement below is skipped.
                if (dockHost != null) {
                    InvalidateDockHost(dockHost);
                    RequestLayout(dockHost);
                    if (inserted) return;
                    var rootChild = dockHost.Child;
                    var rootSplitContainer = rootChild as SplitContainer;
                    // A new root split is made when the root is not a split or runs along the
                    // wrong axis. Example: root is a vertical split and side is Left; a horizontal
                    // split becomes the root, holds the old vertical split, and the control goes
                    // in at index 0.
                    if (rootSplitContainer == null || (rootSplitContainer.Orientation == Orientation.Vertical && (side == Dock.Right || side == Dock.Left)) || (rootSplitContainer.Orientation == Orientation.Horizontal && (side == Dock.Top || side == Dock.Bottom))) {
                        var newSplitContainer = SplitContainer.Create(dockHost, side switch { Dock.Left => Orientation.Horizontal, Dock.Right => Orientation.Horizontal, _ => Orientation.Vertical });
                        try {
                            // SetIsChangingChild brackets replacing the host's child for the same reason as SetIsChangingChild
                            // above, and is reset in finally.
                            dockHost.SetIsChangingChild(true);
                            dockHost.Child = newSplitContainer;
                        }
                        finally {
                            dockHost.SetIsChangingChild(false);
                        }
                        // An empty host gets a split whose only child will be the control.
                        if (rootChild != null)
                            newSplitContainer.Children.Add(rootChild);
                        newSplitContainer.ApplyTemplate();
                        rootSplitContainer = newSplitContainer;
                    }
                    if (rootSplitContainer != null) {
                        // Right and Bottom append at the far end; Left, Top and any other value
                        // insert at index 0.
                        var insertIndex = side switch {
                            Dock.Right => rootSplitContainer.Children.Count,
                            Dock.Bottom => rootSplitContainer.Children.Count,
                            _ => 0
                        };
                        rootSplitContainer.InsertChild(insertIndex, control);
                    }
                }
            }
        }
        /// <summary>
        /// Finishes an operation in this order. Empty containers and one-child splits are pruned
        /// first, so later steps read the pruned tree. Window flags and IsOpen are refreshed before
        /// states are compared with snapshots. Invalidated hosts are refreshed before empty
        /// floating hosts are removed. Active window and primary document are then repaired, and
        /// host changes are reported last.
        /// </summary>
        private void Commit() {
            CleanUpDockHosts();
            UpdateWindowStates();
            NotifyStateChanges();
            UpdateInvalidatedDockHosts();
            dockSite.RemoveEmptyFloatingDockHosts();
            UpdateActiveWindow();
            UpdatePrimaryDocument();
            NotifyDockHostChanges();
        }
        private void UpdateActiveWindow() {
            var activeWindow = dockSite.ActiveWindow;
            // The active window left the site during this operation. A replacement is chosen: the
            // newest document if it was the primary document, otherwise the newest window from
            // GetOpenDockingWindows().
            if (activeWindow != null && activeWindow.DockSite != dockSite) {
                DockingWindow nextWindow = null;
                if (activeWindow == dockSite.PrimaryDocument) {
                    nextWindow = dockSite.GetOpenDocumentWindows().OrderByDescending(w => w.LastActiveDateTime).FirstOrDefault();
                    dockSite.PrimaryDocument = nextWindow;
                }
                if (nextWindow == null)
                    nextWindow = dockSite.GetOpenDockingWindows().OrderByDescending(v => v.LastActiveDateTime).FirstOrDefault();
                dockSite.ActiveWindow = nextWindow;
                // ShowWindow with false brings the replacement into view without moving focus.
                if (nextWindow != null) ShowWindow(nextWindow, false);
            }
        }
        /// <summary>
        /// Null-tolerant wrapper that passes true to the host's RequestLayout.
        /// </summary>
        private static void RequestLayout(DockHost dockHost) {
            dockHost?.RequestLayout(true);
        }
        /// <summary>
        /// Floats windows into a new floating host and returns whether it did. With no location and
        /// no size it first looks in floating hosts for a breadcrumb of the first window whose
        /// owner has the matching state, Docked for tool windows and Document otherwise, and
        /// restores the batch there. Otherwise it computes a size, creates a floating host and
        /// window, fills it with a ToolWindowContainer or with a workspace holding a cloned
        /// TabbedMdiHost and tabbed container, and shows it. Document floating returns false
        /// without an MDI host, a workspace, or a TabbedMdiHost clone.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private Boolean Float(IEnumerable<DockingWindow> windows, Avalonia.Point? location, Avalonia.Size? size, Boolean isToolWindow) {
            if (windows != null) {
                var windowArray = windows.ToArray();
                var firstWindow = windowArray.FirstOrDefault();
                // The selected window decides the floating size and size-to-content: the first
                // selected window, else the first one.
                var selectedWindow = windowArray.FirstOrDefault(w => w.IsSelected) ?? firstWindow;
                if (selectedWindow != null) {
                    if (!location.HasValue && !size.HasValue) {
                        var rootId = firstWindow.UniqueId;
                        var floatState = isToolWindow ? DockingWindowState.Docked : DockingWindowState.Document;
                        foreach (var entry in ArrangementHelper.GetNodesFromRoots<DockingWindowBreadcrumb>(dockSite.FloatingDockHosts, b => b.UniqueId == rootId)) {
                            if (entry.GetParentNode() is IBreadcrumbOwner owner && owner.State == floatState) {
                                var ownerDockHost = owner.DockHost;
                                if (ownerDockHost != null) {
                                    Detach(firstWindow);
                                    if (RestoreFromBreadcrumbs(firstWindow, ownerDockHost, floatState, null)) {
                                        // Leftover breadcrumbs of the first window are removed,
                                        // scoped by RemoveBreadcrumbs to the host it now occupies.
                                        RemoveBreadcrumbs(firstWindow.UniqueId, null, firstWindow.DockHost);
                                        for (var i = 0; i < windowArray.Length; i++) {
                                            var window = windowArray[i];
                                            if (window != firstWindow) {
                                                // The other windows join the restored window's group
                                                // at their array position. Example: windows A, B, C
                                                // with A restored; B goes to index 1 and C to 2,
                                                // each clamped to the group size by
                                                // TryAttachToTarget.
                                                Place(window, firstWindow, null, null, i);
                                                RemoveBreadcrumbs(window.UniqueId, null, window.DockHost);
                                            }
                                        }
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                    var floatingSize = size;
                    if (!floatingSize.HasValue) {
                        var parentContainer = selectedWindow.ParentContainer;
                        // A parent not yet measured, with zero width or height, is skipped, so the
                        // floating size falls back to ContainerDockedSize.
                        if (parentContainer != null && parentContainer.Bounds.Width > 0 && parentContainer.Bounds.Height > 0) {
                            // The parent size is clamped to the window's resolved maximum and to
                            // at least 80 each way. Example: maximum 300×2000 and parent 500×40
                            // give 300×80.
                            floatingSize = new Avalonia.Size(Math.Max(80, Math.Min(selectedWindow.ContainerMaxSizeResolved.Width, parentContainer.Bounds.Width)), Math.Max(80, Math.Min(selectedWindow.ContainerMaxSizeResolved.Height, parentContainer.Bounds.Height)));
                        }
                        if (!floatingSize.HasValue)
                            floatingSize = selectedWindow.ContainerDockedSize;
                        // Document windows get room for the floating chrome: the primary host's
                        // padding on all sides plus the measured height of a ChromedTitleBar.
                        // Example: 400×300 content, padding 4 each side and a 30-high title bar
                        // give 408×338.
                        if (!isToolWindow) {
                            var titleBar = new QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedTitleBar();
                            var titleBarHeight = dockSite.MeasureDesiredSize(titleBar).Height;
                            var padding = dockSite.PrimaryDockHost?.Padding ?? new Thickness();
                            floatingSize = new Avalonia.Size(floatingSize.Value.Width + padding.Left + padding.Right, floatingSize.Value.Height + padding.Top + titleBarHeight + padding.Bottom);
                        }
                    }
                    var floatingDockHost = dockSite.CreateFloatingDockHost();
                    floatingDockHost.SetFloatingWindowSize(floatingSize.Value);
                    if (location.HasValue) {
                        floatingDockHost.SetFloatingWindowLocation(location.Value);
                    }
                    // The new host is invalidated so Commit refreshes it along with the source
                    // hosts.
                    InvalidateDockHost(floatingDockHost);
                    var floatingWindow = dockSite.CreateFloatingWindow(floatingDockHost);
                    if (isToolWindow) {
                        var toolContainer = dockSite.GetOrCreateToolWindowContainer(floatingDockHost);
                        floatingDockHost.Child = toolContainer;
                        foreach (var window in windowArray) {
                            Detach(window);
                            toolContainer.Windows.Add(window);
                            // Each window leaves its old place before joining the new container,
                            // and its breadcrumbs in its current state are removed, scoped from
                            // the new host.
                            RemoveBreadcrumbs(window.UniqueId, window.StateCore, floatingDockHost);
                        }
                    }
                    else {
                        // Document floating copies the site's MDI host, so the floating window
                        // gets the same kind of tabbed document area.
                        if (dockSite.DockWindowMdiHost is { } mdiHost) {
                            if (dockSite.CreateWorkspace() is { } workspaceForFloatingDockHost) {
                                if (mdiHost.CloneForFloatingDockHost() is TabbedMdiHost floatingMdiHost) {
                                    workspaceForFloatingDockHost.Content = floatingMdiHost;
                                    floatingDockHost.Child = workspaceForFloatingDockHost;
                                    var tabbedContainer = dockSite.GetOrCreateTabbedMdiContainer(floatingDockHost);
                                    floatingMdiHost.Child = tabbedContainer;
                                    foreach (var window in windowArray) {
                                        Detach(window);
                                        tabbedContainer.Windows.Add(window);
                                        RemoveBreadcrumbs(window.UniqueId, window.StateCore, floatingDockHost);
                                    }
                                }
                                else return false;
                            }
                            else return false;
                        }
                        else return false;
                    }
                    // Size to content applies only when the caller gave no size and the selected
                    // window allows it for floating.
                    var sizeToContent = (!size.HasValue) && selectedWindow.SizeToContentModes.HasFlag(SizeToContentModes.Floating);
                    floatingWindow.Show(true, true, sizeToContent);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Side used for auto-hide when none is given: the window's current side, or Right when it
        /// has none.
        /// </summary>
        private static Dock GetAutoHideSide(ToolWindow toolWindow) {
            return toolWindow.GetCurrentSide() ?? Dock.Right;
        }
        /// <summary>
        /// Finds the tool container at the outer edge of the host's root split for side, so a tool
        /// window can join it as a tab. If the root split has docking windows but runs along the
        /// other axis, its first child split with the right axis and docking windows is used. The
        /// scan starts at index 0 for Left and Top, at the last index otherwise; it stops at a
        /// child that is not a ToolWindowContainer and after the first non-empty one. Example:
        /// [empty tool, tool with 2 windows, tabbed] gives the second for Left and null for Right.
        /// </summary>
        private static ToolWindowContainer FindAttachContainer(DockHost dockHost, Dock side) {
            ToolWindowContainer result = null;
            if (dockHost != null) {
                var splitContainer = dockHost.Child as SplitContainer;
                if (splitContainer?.HasDockingWindows() == true) {
                    var orientation = side switch { Dock.Left => Orientation.Horizontal, Dock.Right => Orientation.Horizontal, _ => Orientation.Vertical };
                    if (splitContainer.Orientation != orientation) {
                        splitContainer = splitContainer.Children.OfType<SplitContainer>().FirstOrDefault(c => c.Orientation == orientation && c.HasDockingWindows());
                    }
                }
                // A root that is not a split, or no matching child split, gives null.
                if (splitContainer != null) {
                    if (side == Dock.Left || side == Dock.Top) {
                        for (var i = 0; i < splitContainer.Children.Count; i++) {
                            var container = splitContainer.Children[i] as ToolWindowContainer;
                            if (container == null) break;
                            result = container;
                            if (container.Windows.Count != 0) break;
                        }
                    }
                    else {
                        for (var i = splitContainer.Children.Count - 1; i >= 0; i--) {
                            var container = splitContainer.Children[i] as ToolWindowContainer;
                            if (container == null) break;
                            result = container;
                            if (container.Windows.Count != 0) break;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Lazily yields the UniqueId of windows and breadcrumbs in the containers of dockHost;
        /// when its deferred content is a single window, only that id is yielded. MoveDockHostTo
        /// copies the result to an array before moving content, since the sequence reads the live
        /// tree.
        /// </summary>
        private static IEnumerable<Guid> GetContainedIds(DockHost dockHost) {
            if (dockHost != null) {
                // When HasDeferredContent() is true, the host's GetDeferredContent() content is used, and that may be a single
                // window rather than a container tree.
                IHierarchyNode root = dockHost.HasDeferredContent() ? dockHost.GetDeferredContent() ?? dockHost : dockHost;
                var rootWindow = root as DockingWindow;
                if (rootWindow != null) {
                    yield return rootWindow.UniqueId;
                    yield break;
                }
                foreach (var entry in ArrangementHelper.GetNodes<DockingWindowContainerBase>(dockHost, null)) {
                    IHierarchyNode container = entry?.GetNode();
                    var nodes = container?.ChildNodes;
                    if (nodes != null) {
                        foreach (var node in nodes) {
                            var window = node as DockingWindow;
                            if (window != null)
                                yield return window.UniqueId;
                            else {
                                var breadcrumb = node as DockingWindowBreadcrumb;
                                if (breadcrumb != null)
                                    yield return breadcrumb.UniqueId;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Marks a host for refresh in Commit; null is ignored.
        /// </summary>
        private void InvalidateDockHost(DockHost dockHost) {
            // Guard against duplicates, so SetIsInvalidated(true) runs once per host until
            // UpdateInvalidatedDockHosts clears the set.
            if (dockHost != null && !invalidatedDockHosts.Contains(dockHost)) {
                invalidatedDockHosts.Add(dockHost);
                dockHost.SetIsInvalidated(true);
            }
        }
        /// <summary>
        /// Records the window's state before this operation changes it. A window already tracked
        /// keeps its earlier snapshot, so repeated calls in one operation do not move the baseline.
        /// </summary>
        private void TrackWindow(DockingWindow window) {
            if (window != null && !snapshots.ContainsKey(window))
                snapshots[window] = new WindowSnapshot(window);
        }
        /// <summary>
        /// The sequence is enumerated here; callers passing a deferred query enumerate it again
        /// afterwards.
        /// </summary>
        private void TrackWindows(IEnumerable<DockingWindow> windows) {
            if (windows != null) {
                foreach (var window in windows)
                    TrackWindow(window);
            }
        }
        /// <summary>
        /// Opens or moves window, optionally into state, near target, on side, at tab index. An
        /// open window is detached first; if its state changes with no host target, it stays in its
        /// host, except that becoming a document in a host without an MDI host sends it to the
        /// primary host. Placement then tries joining target's tab group, restoring from a
        /// breadcrumb, and the default location, in that order.
        /// </summary>
        private void Place(DockingWindow window, IDockTarget target, DockingWindowState? state = null, Dock? side = null, Int32 index = 0) {
            if (window != null) {
                // A null state keeps the window's current state.
                var targetState = state ?? window.StateCore;
                var targetDockHost = target as DockHost;
                if (window.IsCurrentlyOpen) {
                    if (targetDockHost == null && window.StateCore != targetState) {
                        var currentDockHost = window.DockHost;
                        if (currentDockHost != null) {
                            if (targetState == DockingWindowState.Document && currentDockHost.GetMdiHost() == null) {
                                targetDockHost = dockSite.PrimaryDockHost;
                            }
                            else {
                                targetDockHost = currentDockHost;
                            }
                        }
                    }
                    Detach(window);
                }
                if (target == null || !TryAttachToTarget(window, target, index)) {
                    if (!RestoreFromBreadcrumbs(window, targetDockHost, targetState, side))
                        PlaceAtDefaultLocation(window, targetDockHost, targetState, side);
                }
                // The host the window ended up in is invalidated; null is ignored.
                InvalidateDockHost(window.DockHost);
            }
        }
        /// <summary>
        /// Iterates over a copy of the site's host list.
        /// </summary>
        private void CleanUpDockHosts() {
            foreach (var dockHost in dockSite.GetAllDockHosts().ToArray()) {
                if (dockHost != null)
                    CleanUpDockHost(dockHost);
            }
        }
        /// <summary>
        /// Prunes dockHost: empty auto-hide containers are removed on all four sides, the root
        /// split is cleaned and then dropped when empty or replaced by its single child, an empty
        /// root tool container is removed, and a root workspace has its MDI host cleaned.
        /// </summary>
        internal void CleanUpDockHost(DockHost dockHost) {
            if (dockHost != null) {
                // Backwards, so RemoveAt does not shift entries not yet visited.
                for (int i = dockHost.AutoHideLeftContainers.Count - 1; i >= 0; i--) {
                    var container = dockHost.AutoHideLeftContainers[i];
                    if (!container.HasWindowsOrBreadcrumbs())
                        dockHost.AutoHideLeftContainers.RemoveAt(i);
                }
                for (int i = dockHost.AutoHideTopContainers.Count - 1; i >= 0; i--) {
                    var container = dockHost.AutoHideTopContainers[i];
                    if (!container.HasWindowsOrBreadcrumbs())
                        dockHost.AutoHideTopContainers.RemoveAt(i);
                }
                for (int i = dockHost.AutoHideRightContainers.Count - 1; i >= 0; i--) {
                    var container = dockHost.AutoHideRightContainers[i];
                    if (!container.HasWindowsOrBreadcrumbs())
                        dockHost.AutoHideRightContainers.RemoveAt(i);
                }
                for (int i = dockHost.AutoHideBottomContainers.Count - 1; i >= 0; i--) {
                    var container = dockHost.AutoHideBottomContainers[i];
                    if (!container.HasWindowsOrBreadcrumbs())
                        dockHost.AutoHideBottomContainers.RemoveAt(i);
                }
                var splitContainer = dockHost.Child as SplitContainer;
                if (splitContainer != null) {
                    CleanUpSplitContainer(splitContainer);
                    // Splits with two or more children stay as they are.
                    switch (splitContainer.Children.Count) {
                        case 0:
                            dockHost.Child = null;
                            break;
                        case 1:
                            var child = splitContainer.Children[0];
                            // The promoted child takes the split's extent along the split's axis.
                            // Example: a horizontal split 600 wide holding one container with
                            // DockedSize 200×400 leaves it at 600×400.
                            if (child is IResizableNode childContainer) {
                                if (splitContainer.Orientation == Orientation.Horizontal)
                                    childContainer.DockedSize = new Avalonia.Size(splitContainer.Bounds.Width, childContainer.DockedSize.Height);
                                else
                                    childContainer.DockedSize = new Avalonia.Size(childContainer.DockedSize.Width, splitContainer.Bounds.Height);
                            }
                            try {
                                // SetIsChangingChildren brackets the removal so the split does not treat detaching
                                // its last child as a real change.
                                splitContainer.SetIsChangingChildren(true);
                                // The child leaves the split before becoming the host's child, as
                                // an Avalonia control has one parent at a time.
                                splitContainer.Children.RemoveAt(0);
                            }
                            finally {
                                splitContainer.SetIsChangingChildren(false);
                            }
                            dockHost.Child = child;
                            break;
                    }
                }
                else {
                    var toolContainer = dockHost.Child as ToolWindowContainer;
                    if (toolContainer != null) {
                        if (!toolContainer.HasWindowsOrBreadcrumbs())
                            dockHost.Child = null;
                    }
                    else {
                        var workspace = dockHost.Child as Workspace;
                        if (workspace != null)
                            CleanUpWorkspace(workspace);
                    }
                }
            }
        }
        /// <summary>
        /// Cleans a split bottom-up, in place. Children are visited from last to first, so changes
        /// at index i do not disturb unvisited ones. A nested split is cleaned first, then removed
        /// when empty, replaced by its single child, or flattened when it has this split's
        /// orientation; nested splits on the other axis with several children stay. Empty tool and
        /// tabbed containers are removed and workspaces are cleaned.
        /// </summary>
        private void CleanUpSplitContainer(SplitContainer splitContainer) {
            if (splitContainer != null) {
                for (int i = splitContainer.Children.Count - 1; i >= 0; i--) {
                    var child = splitContainer.Children[i];
                    var nested = child as SplitContainer;
                    if (nested != null) {
                        CleanUpSplitContainer(nested);
                        switch (nested.Children.Count) {
                            case 0:
                                splitContainer.Children.RemoveAt(i);
                                // Goes on to the next, earlier, child; the effect matches the
                                // break below.
                                continue;
                            case 1:
                                var onlyChild = nested.Children[0];
                                if (onlyChild is IResizableNode childContainer) {
                                    if (nested.Orientation == Orientation.Horizontal)
                                        childContainer.DockedSize = new Avalonia.Size(nested.Bounds.Width, childContainer.DockedSize.Height);
                                    else
                                        childContainer.DockedSize = new Avalonia.Size(childContainer.DockedSize.Width, nested.Bounds.Height);
                                }
                                // The nested split leaves this split, the child leaves the nested
                                // split, then the child takes the nested split's slot at the same
                                // index.
                                try {
                                    splitContainer.SetIsChangingChildren(true);
                                    splitContainer.Children.RemoveAt(i);
                                }
                                finally {
                                    splitContainer.SetIsChangingChildren(false);
                                }
                                try {
                                    nested.SetIsChangingChildren(true);
                                    nested.Children.RemoveAt(0);
                                }
                                finally {
                                    nested.SetIsChangingChildren(false);
                                }
                                splitContainer.Children.Insert(i, onlyChild);
                                break;
                            default:
                                // Same-axis nesting adds nothing, so the nested children move up.
                                // Example: horizontal [A, H[B, C], D] becomes [A, B, C, D].
                                if (splitContainer.Orientation == nested.Orientation) {
                                    // Copied because the nested list shrinks while moving.
                                    var nestedChildren = nested.Children.ToArray();
                                    try {
                                        splitContainer.SetIsChangingChildren(true);
                                        splitContainer.Children.RemoveAt(i);
                                    }
                                    finally {
                                        splitContainer.SetIsChangingChildren(false);
                                    }
                                    foreach (var nestedChild in nestedChildren) {
                                        try {
                                            nested.SetIsChangingChildren(true);
                                            nested.Children.Remove(nestedChild);
                                        }
                                        finally {
                                            nested.SetIsChangingChildren(false);
                                        }
                                        // i++ keeps the children in order in the nested split's
                                        // old slot; as the outer loop moves downwards, they are
                                        // not visited again.
                                        splitContainer.Children.Insert(i++, nestedChild);
                                    }
                                }
                                break;
                        }
                    }
                    else {
                        var toolContainer = child as ToolWindowContainer;
                        if (toolContainer != null) {
                            if (!toolContainer.HasWindowsOrBreadcrumbs())
                                splitContainer.Children.RemoveAt(i);
                        }
                        else {
                            var tabbedContainer = child as TabbedMdiContainer;
                            if (tabbedContainer != null) {
                                if (!tabbedContainer.HasWindowsOrBreadcrumbs())
                                    splitContainer.Children.RemoveAt(i);
                            }
                            else {
                                var workspace = child as Workspace;
                                if (workspace != null)
                                    CleanUpWorkspace(workspace);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Applies the host-root cleanup to an MDI host's content: the split is cleaned, an empty
        /// split removed, a single child promoted with the split's extent, and an empty
        /// TabbedMdiContainer removed.
        /// </summary>
        private void CleanUpMdiHost(TabbedMdiHost mdiHost) {
            if (mdiHost != null) {
                var splitContainer = mdiHost.Child as SplitContainer;
                if (splitContainer != null) {
                    CleanUpSplitContainer(splitContainer);
                    switch (splitContainer.Children.Count) {
                        case 0:
                            mdiHost.Child = null;
                            break;
                        case 1:
                            var child = splitContainer.Children[0];
                            if (child is IResizableNode childContainer) {
                                if (splitContainer.Orientation == Orientation.Horizontal)
                                    childContainer.DockedSize = new Avalonia.Size(splitContainer.Bounds.Width, childContainer.DockedSize.Height);
                                else
                                    childContainer.DockedSize = new Avalonia.Size(childContainer.DockedSize.Width, splitContainer.Bounds.Height);
                            }
                            splitContainer.SetIsChangingChildren(true);
                            splitContainer.Children.RemoveAt(0);
                            splitContainer.SetIsChangingChildren(false);
                            mdiHost.Child = child;
                            break;
                    }
                }
                else {
                    var tabbedContainer = mdiHost.Child as TabbedMdiContainer;
                    if (tabbedContainer != null) {
                        if (!tabbedContainer.HasWindowsOrBreadcrumbs())
                            mdiHost.Child = null;
                    }
                }
            }
        }
        /// <summary>
        /// Only a workspace whose Content is a TabbedMdiHost is cleaned; others are left as they
        /// are.
        /// </summary>
        private void CleanUpWorkspace(Workspace workspace) {
            var mdiHost = workspace?.Content as TabbedMdiHost;
            if (mdiHost != null) {
                CleanUpMdiHost(mdiHost);
            }
        }
        /// <summary>
        /// RegisterWindow runs for each non-null window, then RaiseWindowsOpeningEvent runs once for the whole batch, even when
        /// windows is null.
        /// </summary>
        private void PrepareToOpen(IEnumerable<DockingWindow> windows) {
            if (windows != null) {
                foreach (var window in windows) {
                    if (window != null)
                        dockSite.RegisterWindow(window);
                }
            }
            // Callers raise RaiseWindowsOpenedEvent for the same windows once they are placed.
            dockSite.RaiseWindowsOpeningEvent(windows);
        }
        /// <summary>
        /// Reports windows whose DockHost differs from their snapshot; one event carries the whole
        /// set, and none is raised when nothing changed.
        /// </summary>
        private void NotifyDockHostChanges() {
            var changed = snapshots.Where(v => v.Key.DockHost != v.Value.GetDockHost()).Select(v => v.Key).ToArray();
            if (changed.Length != 0)
                dockSite.RaiseWindowsDockHostChangedEvent(changed);
        }
        /// <summary>
        /// Same comparison for StateCore; a window moved between hosts in the same state is not
        /// reported here.
        /// </summary>
        private void NotifyStateChanges() {
            var changed = snapshots.Where(v => v.Key.StateCore != v.Value.GetState()).Select(v => v.Key).ToArray();
            if (changed.Length != 0) {
                dockSite.RaiseWindowsStateChangedEvent(changed);
            }
        }
        private void ClearBreadcrumbs(Boolean includeDocuments) {
            foreach (var entry in ArrangementHelper.GetNodes<DockingWindowBreadcrumb>(dockSite, null)) {
                var breadcrumb = entry.GetNode();
                if (breadcrumb != null) {
                    var window = dockSite.FindWindow(breadcrumb.UniqueId);
                    // Tool breadcrumbs are always cleared. Document breadcrumbs are cleared only
                    // when requested. For a window no longer on the site, HasCachedLazyLoadData decides by id.
                    if (includeDocuments || ((window != null) ? window is ToolWindow : dockSite.HasCachedLazyLoadData(breadcrumb.UniqueId, DockingWindowItemKind.Tool))) {
                        // Only breadcrumbs whose parent is an IBreadcrumbOwner are removed; the
                        // owner's host is invalidated first so Commit refreshes it.
                        var owner = entry.GetParentNode() as IBreadcrumbOwner;
                        if (owner != null) {
                            var ownerDockHost = owner.DockHost;
                            if (ownerDockHost != null)
                                InvalidateDockHost(ownerDockHost);
                            owner.RemoveBreadcrumb(breadcrumb);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// With a host, the search is limited to that host when IsFloating is false, otherwise to all
        /// floating hosts. Without a host, the whole site is searched. With a state, only owners in
        /// that state lose the breadcrumb.
        /// </summary>
        private void RemoveBreadcrumbs(Guid id, DockingWindowState? state, DockHost dockHost) {
            IList<NodeWrapper<DockingWindowBreadcrumb>> entries;
            if (dockHost != null) {
                if (!dockHost.IsFloating) {
                    entries = ArrangementHelper.GetNodes<DockingWindowBreadcrumb>(dockHost, b => b.UniqueId == id);
                }
                else {
                    entries = ArrangementHelper.GetNodesFromRoots<DockingWindowBreadcrumb>(dockSite.FloatingDockHosts, b => b.UniqueId == id);
                }
            }
            else {
                entries = ArrangementHelper.GetNodes<DockingWindowBreadcrumb>(dockSite, b => b.UniqueId == id);
            }
            // Each removal invalidates the owner's host so Commit refreshes its layout.
            foreach (var entry in entries) {
                if (entry.GetParentNode() is IBreadcrumbOwner owner) {
                    if (state.HasValue) {
                        if (owner.State != state.Value)
                            continue;
                    }
                    var ownerDockHost = owner.DockHost;
                    if (ownerDockHost != null) {
                        InvalidateDockHost(ownerDockHost);
                    }
                    owner.RemoveBreadcrumb(entry.GetNode());
                }
            }
        }
        /// <summary>
        /// Removes window from its container and marks it not open. Docked and auto-hidden tool
        /// windows lose their breadcrumbs in that state in that host, close an auto-hide popup
        /// showing them, and leave their HostContainer. Documents leave their MDI host. Other
        /// states, and docked windows that are not tool windows, are only marked not open. The host
        /// is read and invalidated before any removal.
        /// </summary>
        private void Detach(DockingWindow window) {
            if (window != null) {
                var dockHost = window.DockHost;
                InvalidateDockHost(dockHost);
                var state = window.StateCore;
                switch (state) {
                    case DockingWindowState.Docked:
                    case DockingWindowState.AutoHide:
                        ToolWindow toolWindow = window as ToolWindow;
                        if (toolWindow != null) {
                            // Breadcrumbs are removed before the window leaves its container, so a
                            // breadcrumb the removal itself leaves behind is kept.
                            RemoveBreadcrumbs(window.UniqueId, window.StateCore, dockHost);
                            if (window.StateCore == DockingWindowState.AutoHide && dockSite.AutoHidePopupToolWindow == window)
                                dockSite.CloseAutoHidePopups(true);
                            var container = toolWindow.HostContainer;
                            if (container != null) {
                                container.RemoveWindow(toolWindow);
                                // UpdateLayout runs at once rather than waiting for Commit.
                                container.UpdateLayout();
                            }
                        }
                        break;
                    case DockingWindowState.Document:
                        var mdiChild = window.ParentMdiContainer as IMdiHostContainer;
                        if (mdiChild != null) {
                            var mdiHost = mdiChild.MdiHost;
                            if (mdiHost != null) {
                                RemoveBreadcrumbs(window.UniqueId, window.StateCore, dockHost);
                                mdiHost.Remove(window, true);
                                var layoutable = mdiHost as Avalonia.Layout.Layoutable;
                                if (layoutable != null)
                                    layoutable.UpdateLayout();
                            }
                        }
                        break;
                }
                // SetCurrentValue changes IsOpen without replacing a binding or style value on the
                // property.
                window.SetCurrentValue(DockingWindow.IsOpenProperty, false);
            }
        }
        /// <summary>
        /// Chooses a place for a window with no usable target and no matching breadcrumb. It
        /// resolves a host, lets handlers on the window and then the site adjust the request, and
        /// tries floating, then the handler's target, then the MDI host for documents or the side
        /// of the host for tool windows. Throws when no host exists, or when a document finds no
        /// MDI host.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        private void PlaceAtDefaultLocation(DockingWindow window, DockHost targetDockHost, DockingWindowState state, Dock? side) {
            // Recorded before the fallbacks below, so ShouldFloat depends only on whether the
            // caller supplied a host.
            var hasTargetDockHost = targetDockHost != null;
            if (targetDockHost == null) {
                targetDockHost = state == DockingWindowState.Document ? dockSite.DockWindowMdiHost?.DockHost : null;
                if (targetDockHost == null) {
                    targetDockHost = dockSite.PrimaryDockHost;
                }
            }
            if (targetDockHost == null) {
                // Applying the template may create the primary host, so the lookup is repeated
                // once.
                dockSite.ApplyTemplate();
                targetDockHost = state == DockingWindowState.Document ? dockSite.DockWindowMdiHost?.DockHost : null;
                if (targetDockHost == null) {
                    targetDockHost = dockSite.PrimaryDockHost;
                }
            }
            if (targetDockHost == null)
                throw new InvalidOperationException("Cannot open windows since no target DockHost was found.  This scenario could occur if the DockSite hasn't yet been loaded, since a primary DockHost is injected in its template.  Make sure all docking operations occur after the DockSite has loaded.");
            var args = new DockingWindowDefaultLocationEventArgs(window, state);
            var groupName = window.WindowGroupName;
            // With a non-empty group name, the target defaults to the most recently active other
            // open window in the same state and group.
            if (!string.IsNullOrEmpty(groupName))
                args.Target = ArrangementHelper.GetNodes<DockingWindow>(dockSite, v => v != window && v.IsCurrentlyOpen && v.StateCore == state && v.WindowGroupName == groupName).OrderByDescending(v => v.GetNode().LastActiveDateTime).Select(v => v.GetNode()).FirstOrDefault();
            args.ShouldFloat = !hasTargetDockHost && window.IsFloating;
            window.RaiseDefaultLocationRequested(args);
            // Rebuilt so the result of the window's own handling, RaiseDefaultLocationRequested, is what the site-level
            // handler, RaiseWindowDefaultLocationRequestedEvent, sees. A handler may replace the window or state.
            args = new DockingWindowDefaultLocationEventArgs(args.Window ?? window, args.State) { ShouldFloat = args.ShouldFloat, Side = args.Side, Target = args.Target };
            dockSite.RaiseWindowDefaultLocationRequestedEvent(args);
            // A docked or auto-hidden tool window floats as a tool window; otherwise, or if that
            // fails, it floats as a document when the MDI host is tabbed. If floating fails,
            // placement continues below.
            if (args.ShouldFloat) {
                if (window is ToolWindow) {
                    var floatState = args.State;
                    if (floatState == DockingWindowState.Docked || floatState == DockingWindowState.AutoHide)
                        if (Float(new[] { window }, args.FloatingLocation, null, true))
                            return;
                }
                if (dockSite.DockWindowMdiHost is TabbedMdiHost) {
                    if (Float(new[] { window }, args.FloatingLocation, null, false))
                        return;
                }
            }
            var target = args.Target;
            // The target is used only when its state for the requested side equals the window's
            // state; with a side the window is docked beside it, without one it joins its tab
            // group.
            if (target != null && target.GetState(args.Side) == state) {
                if (args.Side.HasValue) {
                    if (DockAtSide(window, target, args.Side.Value))
                        return;
                }
                else if (TryAttachToTarget(window, target, 0))
                    return;
            }
            if (state == DockingWindowState.Document) {
                // The target host's MDI host is preferred, then the primary host's.
                var mdiHost = targetDockHost.GetMdiHost() ?? dockSite.PrimaryDockHost?.GetMdiHost();
                if (mdiHost != null) {
                    RequestLayout(mdiHost.DockHost);
                    if (mdiHost.RestoreToDefaultLocation(window)) {
                        InvalidateDockHost(mdiHost.DockHost);
                        return;
                    }
                }
                else
                    throw new InvalidOperationException("Cannot place windows in MDI since no MDI host (TabbedMdiHost, StandardMdiHost, etc.) was located as the direct child of the DockSite's Workspace.");
            }
            else if (window is ToolWindow toolWindow) {
                // The caller's side wins, then the handler's, then the window's default. Example:
                // no caller side and a handler side of Bottom give Bottom.
                var dockSide = side ?? args.Side ?? toolWindow.DefaultDockSide;
                RequestLayout(targetDockHost);
                if (state == DockingWindowState.AutoHide) {
                    // An auto-hidden tool window gets its own container, added to the host's list
                    // for that side.
                    var autoHideContainers = targetDockHost.GetAutoHideContainers(dockSide);
                    if (autoHideContainers != null) {
                        var container = dockSite.GetOrCreateToolWindowContainer(targetDockHost);
                        container.State = DockingWindowState.AutoHide;
                        container.Windows.Add(toolWindow);
                        autoHideContainers.Add(container);
                        InvalidateDockHost(targetDockHost);
                        return;
                    }
                }
                else {
                    // A window allowed to attach joins the edge tool container for the side if one
                    // exists; otherwise a new container is docked at that side of the host's root.
                    if (toolWindow.CanAttachResolved) {
                        var attachContainer = FindAttachContainer(targetDockHost, dockSide);
                        if (attachContainer != null) {
                            if (TryAttachToTarget(window, attachContainer, 0))
                                return;
                        }
                    }
                    DockAtSide(toolWindow, targetDockHost, dockSide);
                }
            }
        }
        /// <summary>
        /// Returns window to a place one of its breadcrumbs marks and reports success. Breadcrumbs
        /// for its id are gathered across the site, limited to dockHost's containers when a host is
        /// given. In tool containers of the requested state the first eligible one is restored;
        /// with a side in auto-hide state the container's side must match. For documents the first
        /// breadcrumb in a tabbed container with a host is restored. Unused breadcrumbs are
        /// removed, except docked ones in a non-floating host. A failed restore leaves restored
        /// false, so the next breadcrumb is tried.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private Boolean RestoreFromBreadcrumbs(DockingWindow window, DockHost dockHost, DockingWindowState state, Dock? side) {
            var restored = false;
            if (window != null) {
                var id = window.UniqueId;
                var entries = ArrangementHelper.GetNodes<DockingWindowBreadcrumb>(dockSite, b => b.UniqueId == id);
                if (dockHost != null && entries.Any()) {
                    // Backwards removal only filters the gathered list; the tree is unchanged.
                    // Entries whose parent is not an IResizableNode stay.
                    for (int i = entries.Count - 1; i >= 0; i--) {
                        var container = entries[i].GetParentNode() as IResizableNode;
                        if (container != null && container.DockHost != dockHost)
                            entries.RemoveAt(i);
                    }
                }
                foreach (var entry in entries) {
                    var toolContainer = entry.GetParentNode() as ToolWindowContainer;
                    if (toolContainer != null) {
                        if (toolContainer.State == state) {
                            var toolDockHost = toolContainer.DockHost;
                            if (toolDockHost != null) {
                                InvalidateDockHost(toolDockHost);
                            }
                            var toolWindow = window as ToolWindow;
                            if (!restored && toolWindow != null && (!side.HasValue || state != DockingWindowState.AutoHide || toolContainer.GetAutoHideSide() == side)) {
                                restored = toolContainer.RestoreFromBreadcrumb(entry.GetNode(), toolWindow);
                                RequestLayout(toolDockHost);
                                // continue skips the removal below, leaving the breadcrumb just
                                // used to the container.
                                continue;
                            }
                            // Breadcrumbs after the first are discarded, except docked ones in a
                            // host for which IsFloating is false. Those are kept for later restores.
                            if (state != DockingWindowState.Docked || toolDockHost == null || toolDockHost.IsFloating)
                                toolContainer.RemoveBreadcrumb(entry.GetNode());
                        }
                    }
                    else if (state == DockingWindowState.Document) {
                        var tabbedContainer = entry.GetParentNode() as TabbedMdiContainer;
                        if (tabbedContainer != null) {
                            var tabbedDockHost = tabbedContainer.DockHost;
                            // After a restore, later document breadcrumbs for the window are
                            // removed, as are those whose container has no host.
                            if (!restored && tabbedDockHost != null) {
                                InvalidateDockHost(tabbedDockHost);
                                restored = tabbedContainer.RestoreFromBreadcrumb(entry.GetNode(), window);
                                RequestLayout(tabbedDockHost);
                            }
                            else
                                tabbedContainer.RemoveBreadcrumb(entry.GetNode());
                        }
                    }
                }
            }
            return restored;
        }
        /// <summary>
        /// Refreshes the hosts marked since the last Commit: clears the flag, runs layout when
        /// measure is invalid, notifies the MDI host, assigns the host to its content unless
        /// content is deferred, updates the floating title and state, and refreshes a shown
        /// floating window.
        /// </summary>
        private void UpdateInvalidatedDockHosts() {
            foreach (var dockHost in invalidatedDockHosts) {
                dockHost.SetIsInvalidated(false);
                if (!dockHost.IsMeasureValid)
                    dockHost.UpdateLayout();
                dockHost.GetMdiHost()?.NotifyDockHostInvalidated();
                if (!dockHost.HasDeferredContent())
                    dockHost.AssignHostToContent();
                dockHost.UpdateFloatingTitleAndState();
                if (dockHost.IsShownFloating())
                    dockHost.RefreshFloatingWindow(true);
            }
            // Clearing here means a host invalidated by a later operation is flagged again and
            // gets its own SetIsInvalidated(true) call.
            invalidatedDockHosts.Clear();
        }
        /// <summary>
        /// Refreshes resolved capability flags and IsOpen for every tracked window, and clears
        /// IsActive on a window that is no longer open.
        /// </summary>
        private void UpdateWindowStates() {
            foreach (var entry in snapshots) {
                var window = entry.Key;
                window.UpdateCanAttachResolved();
                window.UpdateCanDockResolved();
                window.UpdateCanDragTabResolved();
                window.UpdateIsOpen();
                if (!window.IsCurrentlyOpen && window.IsActive)
                    window.SetCurrentValue(DockingWindow.IsActiveProperty, false);
            }
        }
        /// <summary>
        /// An active window that is an open document becomes the primary document.
        /// </summary>
        private void UpdatePrimaryDocument() {
            var activeWindow = dockSite.ActiveWindow;
            if (activeWindow != null && dockSite.PrimaryDocument != activeWindow && activeWindow.IsCurrentlyOpen && activeWindow.StateCore == DockingWindowState.Document)
                dockSite.PrimaryDocument = activeWindow;
        }
        /// <summary>
        /// Shows window and, when activate is true, makes it active. A closed window is opened
        /// through PrepareToOpen, Place with no target and the opened event, and only then does
        /// Commit run; for an open window the only layout work is a layout request on a floating
        /// host it is shown in.
        /// </summary>
        public void Activate(DockingWindow window, Boolean activate) {
            if (window != null) {
                TrackWindow(window);
                var wasOpen = window.IsCurrentlyOpen;
                if (wasOpen) {
                    if (window.DockHost?.IsShownFloating() ?? false)
                        RequestLayout(window.DockHost);
                }
                else {
                    PrepareToOpen(new[] { window });
                    Place(window, null);
                    dockSite.RaiseWindowsOpenedEvent(new[] { window });
                }
                if (activate) dockSite.ActiveWindow = window;
                ShowWindow(window, activate);
                if (!wasOpen) 
                    Commit();
            }
        }
        /// <summary>
        /// Auto-hides tool windows on one side. Handlers may change the side or cancel, and a
        /// cancel returns before anything is tracked. Windows already in an auto-hide container on
        /// that side are skipped. The first moved window is placed in AutoHide state; the rest join
        /// it as tabs at the following indexes. Example: if the first lands at index 2, the next
        /// two go to 3 and 4.
        /// </summary>
        public void AutoHide(IEnumerable<ToolWindow> windows, Dock? side) {
            if (windows != null) {
                var toolWindows = windows.ToArray();
                var firstWindow = toolWindows.FirstOrDefault();
                if (firstWindow != null) {
                    // The default side is the first window's current side, else Right.
                    var args = new DockingWindowsAutoHidingEventArgs(toolWindows) { Side = side ?? GetAutoHideSide(firstWindow) };
                    dockSite.RaiseWindowsAutoHidingEvent(args);
                    var autoHideSide = args.Side;
                    // A handler may change Side as well as set Cancel; a cancelled request uses
                    // neither.
                    if (args.Cancel) return;
                    TrackWindows(toolWindows);
                    var closedWindows = toolWindows.Where(w => !w.IsCurrentlyOpen).ToArray();
                    if (closedWindows.Length != 0)
                        PrepareToOpen(closedWindows);
                    ToolWindow previous = null;
                    var index = 0;
                    foreach (var toolWindow in toolWindows) {
                        var container = toolWindow.HostContainer;
                        if (container != null && container.GetAutoHideSide() == autoHideSide)
                            continue;
                        // Focus moves to a window outside this batch, so it does not land on one
                        // about to move.
                        if (toolWindow.IsActive)
                            MoveFocusAway(toolWindow, toolWindows);
                        if (previous == null) {
                            Place(toolWindow, null, DockingWindowState.AutoHide, autoHideSide);
                            index = toolWindow.GetIndexInContainer() + 1;
                            previous = toolWindow;
                        }
                        else
                            Place(toolWindow, previous, DockingWindowState.AutoHide, autoHideSide, index++);
                    }
                    if (closedWindows.Length != 0)
                        dockSite.RaiseWindowsOpenedEvent(closedWindows);
                    Commit();
                }
            }
        }
        /// <summary>
        /// Single-window form; it returns before tracking when cancelled or when the window is
        /// already auto-hidden on that side.
        /// </summary>
        public void AutoHide(ToolWindow toolWindow, Dock? side) {
            if (toolWindow != null) {
                var args = new DockingWindowsAutoHidingEventArgs(new DockingWindow[] { toolWindow }) { Side = side ?? GetAutoHideSide(toolWindow) };
                dockSite.RaiseWindowsAutoHidingEvent(args);
                var autoHideSide = args.Side;
                if (args.Cancel) return;
                var container = toolWindow.HostContainer;
                if (container != null && container.GetAutoHideSide() == autoHideSide) return;
                TrackWindow(toolWindow);
                var wasOpen = toolWindow.IsCurrentlyOpen;
                if (!wasOpen)
                    PrepareToOpen(new DockingWindow[] { toolWindow });
                if (toolWindow.IsActive)
                    MoveFocusAway(toolWindow, null);
                Place(toolWindow, null, DockingWindowState.AutoHide, autoHideSide);
                if (!wasOpen)
                    dockSite.RaiseWindowsOpenedEvent(new DockingWindow[] { toolWindow });
                Commit();
            }
        }
        /// <summary>
        /// For each host whose TabbedMdiHost holds more than one document, gathers them into one
        /// TabbedMdiContainer, newest first. Documents are detached, the host's root tabbed
        /// container is reused or a new one set, the documents added, and the primary window shown
        /// again, focused if it had focus. Commit runs once per merged host.
        /// </summary>
        public void MergeDocuments() {
            foreach (var dockHost in dockSite.GetAllDockHosts().ToArray()) {
                var mdiHost = (dockHost?.GetMdiHost() as TabbedMdiHost);
                if (mdiHost != null) {
                    var documents = mdiHost.GetDocuments().OrderByDescending(d => d.LastActiveDateTime).ToArray();
                    if (documents.Length > 1) {
                        var primaryWindow = mdiHost.PrimaryWindow;
                        // Focus is judged before detaching, since detaching moves it away.
                        var hadFocus = primaryWindow != null && (dockSite.ActiveWindow == primaryWindow || QuaneniaSoftware.UI.Avalonia.Controls.VisualExtensions.IsFocusWithin(primaryWindow));
                        foreach (var document in documents) {
                            MoveFocusAway(document, documents);
                            Detach(document);
                        }
                        var container = mdiHost.Child as TabbedMdiContainer;
                        if (container == null) {
                            container = dockSite.GetOrCreateTabbedMdiContainer(dockHost);
                            mdiHost.Child = container;
                        }
                        foreach (var document in documents)
                            container.Windows.Add(document);
                        if (primaryWindow != null)
                            ShowWindow(primaryWindow, hadFocus);
                        Commit();
                    }
                }
            }
        }
        /// <summary>
        /// Moves oldMdiHost's documents into newMdiHost, or force-closes them when there is no new
        /// host. The new host gets dockHost, or the old host's host when dockHost is null. Windows
        /// are ordered newest first; focus on the primary window is parked on the old host during
        /// the move and restored afterwards. The old host is then unhooked from its host and Commit
        /// runs.
        /// </summary>
        public void ReplaceMdiHost(DockHost dockHost, MdiHostBase oldMdiHost, MdiHostBase newMdiHost) {
            if (newMdiHost != null)
                newMdiHost.DockHost = dockHost ?? oldMdiHost?.DockHost;
            if (oldMdiHost != null) {
                var windows = ArrangementHelper.GetNodes<DockingWindow>(oldMdiHost, null).Select(entry => entry.GetNode()).OrderByDescending(w => w.LastActiveDateTime).ToArray();
                if (windows != null) {
                    TrackWindows(windows);
                    var primaryWindow = oldMdiHost.PrimaryWindow;
                    var hadFocus = primaryWindow != null && (dockSite.ActiveWindow == primaryWindow || QuaneniaSoftware.UI.Avalonia.Controls.VisualExtensions.IsFocusWithin(primaryWindow));
                    if (hadFocus) oldMdiHost.DockHost?.Focus();
                    if (newMdiHost != null) {
                        foreach (var window in windows)
                            oldMdiHost.Remove(window, false);
                        newMdiHost.AddRange(windows);
                        if (primaryWindow != null)
                            ShowWindow(primaryWindow, hadFocus);
                    }
                    else
                        Close(windows, DockHostLayoutKind.DocumentWindowClosed, true, true);
                }
                // When the windows were closed, Close has already run its own Commit; the Commit
                // below runs again after the old host is unhooked.
                oldMdiHost.DockHost = null;
                Commit();
            }
        }
        /// <summary>
        /// Force-closes the site's tool windows, plus its documents when includeDocuments is true,
        /// then removes breadcrumbs so those windows are not restored to their old places, and
        /// commits.
        /// </summary>
        public void CloseAll(Boolean includeDocuments, Boolean allowDocumentDestroy) {
            var windows = new List<DockingWindow>(dockSite.ToolWindows);
            if (includeDocuments) windows.AddRange(dockSite.DocumentWindows);
            TrackWindows(windows);
            Close(windows, DockHostLayoutKind.DocumentWindowClosed, true, allowDocumentDestroy);
            ClearBreadcrumbs(includeDocuments);
            Commit();
        }
        /// <summary>
        /// Closes windows; returns false when the closing event objects and force is false, and
        /// true for null. Commit runs whether or not the close went ahead.
        /// </summary>
        public Boolean Close(IEnumerable<DockingWindow> windows, DockHostLayoutKind closeReason, Boolean force, Boolean allowDocumentDestroy) {
            var result = true;
            if (windows != null) {
                TrackWindows(windows);
                result = CloseCore(windows, closeReason, force, allowDocumentDestroy);
                if (result) {
                    // After a successful close, an emptied host for which IsFloating is true hands
                    // focus to the primary host.
                    if (FocusExtensions.GetFocusedElement(dockSite) is DockHost dockHost && dockHost.IsFloating && dockHost.IsEmpty) {
                        var primaryDockHost = dockSite.PrimaryDockHost;
                        if (primaryDockHost != null) FocusExtensions.Focus(primaryDockHost);
                    }
                }
                Commit();
            }
            return result;
        }
        /// <summary>
        /// Single-window close; null gives false, unlike the batch form.
        /// </summary>
        public Boolean Close(DockingWindow window, DockHostLayoutKind closeReason, Boolean force, Boolean allowDocumentDestroy) {
            var result = false;
            if (window != null) {
                TrackWindow(window);
                result = CloseCore(new[] { window }, closeReason, force, allowDocumentDestroy);
                Commit();
            }
            return result;
        }
        /// <summary>
        /// Force-closes window with the tool-window reason but without document destruction in
        /// CloseCore, then destroys it whatever its type.
        /// </summary>
        public void HideAndDestroy(DockingWindow window) {
            if (window != null) {
                TrackWindow(window);
                CloseCore(new[] { window }, DockHostLayoutKind.ToolWindowClosed, true, false);
                Destroy(window);
                Commit();
            }
        }
        /// <summary>
        /// Moves what dockHost holds to target. Without a side, its windows take target's state and
        /// join target through SetState, and true is returned only if there were windows. With a
        /// side, target must be in another host: closed windows are opened, the content is taken
        /// out of dockHost, breadcrumbs of the moved ids in the target state are removed from the
        /// target host, and the content is docked at side. False means nothing moved.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public Boolean MoveDockHostTo(DockHost dockHost, IDockTarget target, Dock? side) {
            if (dockHost != null && target != null) {
                // The host's GetDeferredContent() content is preferred, else its child when that is a container.
                IHierarchyNode content = dockHost.GetDeferredContent() ?? dockHost.Child as IResizableNode;
                if (content != null) {
                    if (side == null) {
                        var entries = ArrangementHelper.GetNodes<DockingWindow>(dockHost, null);
                        if (entries != null && entries.Any()) {
                            // A deferred projection over the gathered entries; TrackWindows and
                            // SetState each enumerate it.
                            var windows = entries.Select(entry => entry.GetNode());
                            TrackWindows(windows);
                            // Deferred content and its move delegate are cleared, as SetState
                            // moves the windows directly.
                            if (dockHost.HasDeferredContent()) {
                                dockHost.SetDeferredContent(null);
                                dockHost.DeferredMove = null;
                            }
                            InvalidateDockHost(dockHost);
                            SetState(windows, target.GetState(side), target);
                            return true;
                        }
                    }
                    else {
                        var targetDockHost = target.DockHost;
                        if (targetDockHost != null && targetDockHost != dockHost) {
                            var windows = ArrangementHelper.GetNodes<DockingWindow>(dockHost, null).Select(entry => entry.GetNode());
                            TrackWindows(windows);
                            var closedWindows = windows.Where(w => !w.IsCurrentlyOpen).ToArray();
                            if (closedWindows.Length != 0)
                                PrepareToOpen(closedWindows);
                            var activeWindow = dockSite.ActiveWindow;
                            // An active window in the moved content sends focus to the target host
                            // before it moves.
                            var wasActive = activeWindow != null && windows.Contains(activeWindow);
                            if (wasActive)
                                FocusExtensions.TryToFocus(targetDockHost);
                            var state = target.GetState(side);
                            // Copied before the move, since GetContainedIds reads the live tree.
                            var ids = GetContainedIds(dockHost).ToArray();
                            // A real ToolWindowContainer is not moved itself; its windows and
                            // breadcrumbs go into a container from the site for the target host,
                            // which becomes the content.
                            if (content is ToolWindowContainer toolContainer && !dockHost.HasDeferredContent()) {
                                var newContainer = dockSite.GetOrCreateToolWindowContainer(targetDockHost);
                                foreach (var node in ((IHierarchyNode)toolContainer).ChildNodes.ToArray()) {
                                    var window = node as DockingWindow;
                                    if (window != null) {
                                        TrackWindow(window);
                                        Detach(window);
                                        newContainer.Windows.Add(window);
                                        window.UpdateIsOpen();
                                    }
                                    else {
                                        var breadcrumb = node as DockingWindowBreadcrumb;
                                        if (breadcrumb != null) {
                                            toolContainer.RemoveBreadcrumb(breadcrumb);
                                            // Each breadcrumb is copied into the new container
                                            // after leaving the old one.
                                            newContainer.AddBreadcrumb(new DockingWindowBreadcrumb(breadcrumb));
                                        }
                                    }
                                }
                                content = newContainer;
                            }
                            else {
                                // Otherwise the content itself is moved. Deferred content is first
                                // materialized through DeferredMove into the target host.
                                dockHost.SetIsChangingChild(true);
                                dockHost.Child = null;
                                dockHost.SetIsChangingChild(false);
                                if (dockHost.HasDeferredContent()) {
                                    dockHost.SetDeferredContent(null);
                                    if (dockHost.DeferredMove != null) {
                                        // Invoked with true, so the delegate does not set the
                                        // target host's child; its return value becomes the
                                        // content docked below.
                                        content = dockHost.DeferredMove(this, targetDockHost, true);
                                        dockHost.DeferredMove = null;
                                    }
                                }
                            }
                            foreach (var id in ids) {
                                RemoveBreadcrumbs(id, state, targetDockHost);
                            }
                            InvalidateDockHost(dockHost);
                            var contentWindow = content as DockingWindow;
                            // A lone window is wrapped in a container by DockAtSide; a container
                            // is inserted directly.
                            if (contentWindow != null)
                                DockAtSide(contentWindow, target, side.Value);
                            else
                                InsertContainer(content, target, side.Value);
                            if (closedWindows.Length != 0)
                                dockSite.RaiseWindowsOpenedEvent(closedWindows);
                            if (wasActive)
                                ShowWindow(activeWindow, true);
                            Commit();
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Puts windows into state, near target when given. Focus stays with the active window if
        /// it is in the batch, else the selected one, else the newest. Windows already open in the
        /// state are skipped as described below. The first placed window goes to target at its
        /// current side; the rest join it as tabs at consecutive indexes, and Commit runs once at
        /// the end.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public void SetState(IEnumerable<DockingWindow> windows, DockingWindowState state, IDockTarget target) {
            if (windows != null) {
                var windowArray = windows.ToArray();
                if (windowArray.Length != 0) {
                    TrackWindows(windowArray);
                    // Example: windows A, B, C are processed as C, B, A.
                    if (target is IDockHostControl insertionTarget && insertionTarget.RequiresReverseOrderInsertion)
                        Array.Reverse(windowArray);
                    var closedWindows = windowArray.Where(w => !w.IsCurrentlyOpen).ToArray();
                    if (closedWindows.Length != 0)
                        PrepareToOpen(closedWindows);
                    var activeWindow = dockSite.ActiveWindow;
                    var focusWindow = activeWindow != null && windowArray.Contains(activeWindow) ? activeWindow : null;
                    if (focusWindow == null) {
                        focusWindow = windowArray.FirstOrDefault(w => w.IsSelected) ?? windowArray.OrderByDescending(w => w.LastActiveDateTime).FirstOrDefault();
                    }
                    var wasActive = false;
                    if (focusWindow != null) {
                        wasActive = focusWindow.IsActive;
                        if (wasActive)
                            MoveFocusAway(focusWindow, windowArray);
                    }
                    DockingWindow previous = null;
                    var index = 0;
                    foreach (var window in windowArray) {
                        // Windows already open in the requested state in the target, or in a host
                        // for which IsFloating is false when no target is given, are skipped. Otherwise
                        // a missing target becomes the primary host.
                        if (window.IsCurrentlyOpen && window.StateCore == state) {
                            var dockHost = window.DockHost;
                            // The cast to object compares references, so a window already in the
                            // target container is skipped.
                            if ((dockHost == null || !dockHost.IsFloating) && (target == null || (object)window.ParentMdiContainer == target))
                                continue;
                            else {
                                // The first placement is the only one that uses target; later
                                // windows follow previous.
                                if (target == null)
                                    target = dockSite.PrimaryDockHost;
                            }
                        }
                        if (previous == null) {
                            Place(window, target, state, (window as ToolWindow)?.GetCurrentSide());
                            index = window.GetIndexInContainer() + 1;
                            previous = window;
                        }
                        else
                            Place(window, previous, state, null, index++);
                    }
                    if (closedWindows.Length != 0)
                        dockSite.RaiseWindowsOpenedEvent(closedWindows);
                    if (focusWindow != null)
                        ShowWindow(focusWindow, wasActive);
                    Commit();
                }
            }
        }
        /// <summary>
        /// Docks window at side of target, opening it if closed; returns false only for a null
        /// window or a target with no host. The window's breadcrumbs in the target's state are
        /// removed from the target host before it is docked.
        /// </summary>
        public Boolean DockToSide(DockingWindow window, IDockTarget target, Dock side) {
            if (window != null) {
                var targetDockHost = target?.DockHost;
                if (targetDockHost != null) {
                    TrackWindow(window);
                    var wasOpen = window.IsCurrentlyOpen;
                    if (!wasOpen)
                        PrepareToOpen(new[] { window });
                    var activeWindow = dockSite.ActiveWindow;
                    var wasActive = activeWindow == window;
                    if (wasActive)
                        FocusExtensions.TryToFocus(targetDockHost);
                    RemoveBreadcrumbs(window.UniqueId, target.GetState(side), targetDockHost);
                    if (window.IsCurrentlyOpen) {
                        var currentDockHost = window.DockHost;
                        if (currentDockHost != null) {
                            InvalidateDockHost(currentDockHost);
                        }
                        Detach(window);
                    }
                    DockAtSide(window, target, side);
                    if (!wasOpen)
                        dockSite.RaiseWindowsOpenedEvent(new[] { window });
                    if (wasActive) ShowWindow(activeWindow, true);
                    Commit();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Sets the state of one tool window. When it is already open in state and no target is
        /// given, nothing happens unless its host is floating with layout kind DocumentWindow or
        /// ToolWindowDocumentWindow, in which case it moves to the primary host. Otherwise it is
        /// placed at its current side, opened if closed, and shown again if it was selected.
        /// </summary>
        public void SetState(ToolWindow toolWindow, DockingWindowState state, IDockTarget target) {
            if (toolWindow != null) {
                var wasOpen = toolWindow.IsCurrentlyOpen;
                if (wasOpen && toolWindow.StateCore == state && target == null) {
                    var dockHost = toolWindow.DockHost;
                    if (dockHost == null || !dockHost.IsFloating)
                        return;
                    switch (dockHost.LayoutKind) {
                        case DockHostLayoutKind.DocumentWindow:
                        case DockHostLayoutKind.ToolWindowDocumentWindow:
                            break;
                        default:
                            return;
                    }
                    target = dockSite.PrimaryDockHost;
                }
                TrackWindow(toolWindow);
                if (!wasOpen)
                    PrepareToOpen(new DockingWindow[] { toolWindow });
                var wasSelected = toolWindow.IsSelected;
                var wasActive = toolWindow.IsActive;
                if (wasActive)
                    MoveFocusAway(toolWindow, null);
                Place(toolWindow, target, state, toolWindow.GetCurrentSide());
                if (!wasOpen)
                    dockSite.RaiseWindowsOpenedEvent(new DockingWindow[] { toolWindow });
                if (wasSelected) ShowWindow(toolWindow, wasActive);
                Commit();
            }
        }
        /// <summary>
        /// Prunes the hosts and refreshes container presentation without Commit, so no events are
        /// raised and no snapshots are read.
        /// </summary>
        public void CleanUpLayout() {
            CleanUpDockHosts();
            var entries = ArrangementHelper.GetNodes<DockingWindowContainerBase>(dockSite, null);
            if (entries != null) {
                foreach (var entry in entries)
                    entry.GetNode().UpdatePresentation();
            }
        }
        /// <summary>
        /// Floats one document, only when the site's MDI host is tabbed. Float's result is not
        /// checked; the window is then shown and activated and Commit runs.
        /// </summary>
        public void FloatDocument(DocumentWindow documentWindow, Avalonia.Point? location, Avalonia.Size? size) {
            var mdiHost = dockSite.DockWindowMdiHost;
            if (documentWindow != null && mdiHost is TabbedMdiHost) {
                TrackWindow(documentWindow);
                var wasOpen = documentWindow.IsCurrentlyOpen;
                if (!wasOpen)
                    PrepareToOpen(new DockingWindow[] { documentWindow });
                Float(new DockingWindow[] { documentWindow }, location, size, false);
                if (!wasOpen)
                    dockSite.RaiseWindowsOpenedEvent(new DockingWindow[] { documentWindow });
                ShowWindow(documentWindow, true);
                Commit();
            }
        }
        /// <summary>
        /// Floats windows as tool windows when every one is a ToolWindow, otherwise as documents,
        /// which needs the selected window to be in a TabbedMdiContainer; when that fails nothing
        /// happens.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public void Float(IEnumerable<DockingWindow> windows, Avalonia.Point? location, Avalonia.Size? size) {
            if (windows != null) {
                var selectedWindow = windows.FirstOrDefault(w => w.IsSelected) ?? windows.FirstOrDefault();
                if (selectedWindow != null) {
                    // A single closed docked window with a breadcrumb in a floating host, one for
                    // which IsFloating is true, is reopened there instead of in a new floating window.
                    if (!location.HasValue && !size.HasValue && !selectedWindow.IsCurrentlyOpen && selectedWindow.StateCore == DockingWindowState.Docked && windows.Count() == 1) {
                        // Reached only for exactly one closed docked window with no location or
                        // size; Count() enumerates windows again for that check.
                        var rootId = selectedWindow.UniqueId;
                        foreach (var entry in ArrangementHelper.GetNodes<DockingWindowBreadcrumb>(dockSite, b => b.UniqueId == rootId)) {
                            if (entry.GetParentNode() is IBreadcrumbOwner owner && owner.State == DockingWindowState.Docked) {
                                if (owner.DockHost?.IsFloating ?? false) {
                                    // Open places it through Place, which tries breadcrumbs before
                                    // the default location.
                                    Open(selectedWindow);
                                    return;
                                }
                            }
                        }
                    }
                    var allToolWindows = windows.All(w => w is ToolWindow);
                    if (!allToolWindows && !(selectedWindow.ParentContainer is TabbedMdiContainer))
                        return;
                    TrackWindows(windows);
                    var closedWindows = windows.Where(w => !w.IsCurrentlyOpen).ToArray();
                    if (closedWindows.Length != 0)
                        PrepareToOpen(closedWindows);
                    Float(windows, location, size, allToolWindows);
                    if (closedWindows.Length != 0)
                        dockSite.RaiseWindowsOpenedEvent(closedWindows);
                    if (selectedWindow != null) ShowWindow(selectedWindow, true);
                    Commit();
                }
            }
        }
        /// <summary>
        /// Starts dragging a tool container out into a new floating window. The floating host
        /// records the source host and state, and moveWindows transfers the container's windows and
        /// breadcrumbs into a container for a given host. When deferred, the container is stored as
        /// deferred content together with moveWindows, which FloatDockHost or MoveDockHostTo runs
        /// later.
        /// </summary>
        public void DragTo(ToolWindowContainer toolWindowContainer, Avalonia.Vector offset, PointerPressedEventArgs pointerArgs, PixelPoint? screenPosition) {
            if (toolWindowContainer != null && toolWindowContainer.Windows.Count > 0) {
                // The move is deferred when the site requires it or when any window cannot float.
                // The windows stay put, and moveWindows is kept in DeferredMove to run later.
                var isDeferred = dockSite.IsFloatingDragDeferred() || toolWindowContainer.Windows.Any(w => !w.CanFloatResolved);
                var selectedWindow = toolWindowContainer.SelectedWindow;
                var floatingDockHost = dockSite.CreateFloatingDockHost();
                floatingDockHost.SetDragSourceDockHost(toolWindowContainer.DockHost);
                floatingDockHost.SetFloatingState(toolWindowContainer.State);
                InvalidateDockHost(floatingDockHost);
                dockSite.CreateFloatingWindow(floatingDockHost);
                if (selectedWindow != null && !isDeferred)
                    MoveFocusAway(selectedWindow, toolWindowContainer.Windows);
                // The engine is passed in, so tracking, detaching and breadcrumb removal run on
                // the engine invoking it. With onlyRemove true the container is not made the
                // host's child and target breadcrumbs are kept; the caller decides where the
                // returned container goes.
                Func<DockLayoutEngine, DockHost, Boolean, IHierarchyNode> moveWindows = (processor, targetDockHost, onlyRemove) => {
                    var container = dockSite.GetOrCreateToolWindowContainer(targetDockHost);
                    if (!onlyRemove)
                        targetDockHost.Child = container;
                    foreach (var node in ((IHierarchyNode)toolWindowContainer).ChildNodes.ToArray()) {
                        var window = node as DockingWindow;
                        if (window != null) {
                            processor.TrackWindow(window);
                            processor.Detach(window);
                            // A deferred move that only removes keeps the floating window's size
                            // as the windows' docked size.
                            if (onlyRemove & isDeferred)
                                window.ContainerDockedSize = floatingDockHost.GetFloatingWindowSize();
                            container.Windows.Add(window);
                            if (!onlyRemove)
                                processor.RemoveBreadcrumbs(window.UniqueId, window.StateCore, targetDockHost);
                            window.UpdateIsOpen();
                        }
                        else {
                            var breadcrumb = node as DockingWindowBreadcrumb;
                            if (breadcrumb != null) {
                                toolWindowContainer.RemoveBreadcrumb(breadcrumb);
                                container.AddBreadcrumb(new DockingWindowBreadcrumb(breadcrumb));
                            }
                        }
                    }
                    // The selected window is activated only when the move happened at drag start.
                    if (selectedWindow != null)
                        DockLayoutEngine.ShowWindow(selectedWindow, !isDeferred);
                    return container;
                };
                if (isDeferred) {
                    floatingDockHost.SetDeferredContent(toolWindowContainer);
                    floatingDockHost.DeferredMove = moveWindows;
                }
                else
                    moveWindows(this, floatingDockHost, false);
                Commit();
                // Runs after Commit, by which point UpdateInvalidatedDockHosts has refreshed the
                // new host; the drag starts from a zero offset.
                floatingDockHost.StartFloatingWindowDrag(Avalonia.Vector.Zero, pointerArgs, screenPosition);
            }
        }
        /// <summary>
        /// Starts dragging one window into a new floating window. The move is deferred when the
        /// window is closed, the site defers, or the window cannot float. The source host comes
        /// from a tool or tabbed parent container. A tool window moves into a ToolWindowContainer;
        /// a document moves into a workspace holding a cloned TabbedMdiHost and a tabbed container.
        /// A deferred move is stored on the floating host and run later.
        /// </summary>
        public void DragTo(DockingWindow dockingWindow, Avalonia.Vector offset, PointerPressedEventArgs pointerArgs, PixelPoint? screenPosition) {
            if (dockingWindow != null) {
                var wasOpen = dockingWindow.IsCurrentlyOpen;
                var isDeferred = !wasOpen || dockSite.IsFloatingDragDeferred() || !dockingWindow.CanFloatResolved;
                DockHost sourceDockHost = null;
                Control sourceContainer = null;
                var parentContainer = dockingWindow.ParentMdiContainer;
                switch (parentContainer) {
                    case ToolWindowContainer toolContainer:
                        sourceContainer = toolContainer;
                        sourceDockHost = toolContainer.DockHost;
                        break;
                    case TabbedMdiContainer tabbedContainer:
                        sourceContainer = tabbedContainer;
                        sourceDockHost = tabbedContainer.DockHost;
                        break;
                }
                // A window with no container takes its offset from the pointer position relative
                // to the site.
                if (sourceContainer == null)
                    offset = (Avalonia.Vector)pointerArgs.GetPosition(dockSite);
                if (!isDeferred)
                    MoveFocusAway(dockingWindow, null);
                var floatingDockHost = dockSite.CreateFloatingDockHost();
                floatingDockHost.SetDragSourceDockHost(sourceDockHost);
                floatingDockHost.SetFloatingState(dockingWindow.StateCore);
                InvalidateDockHost(floatingDockHost);
                dockSite.CreateFloatingWindow(floatingDockHost);
                Func<DockLayoutEngine, DockHost, Boolean, IHierarchyNode> moveWindow;
                if (dockingWindow is ToolWindow toolWindow) {
                    moveWindow = (processor, targetDockHost, onlyRemove) => {
                        processor.TrackWindow(dockingWindow);
                        processor.Detach(dockingWindow);
                        if (!onlyRemove) {
                            // Opening happens inside the delegate, so a deferred drag of a closed
                            // window opens it only when the move runs.
                            if (!wasOpen)
                                processor.PrepareToOpen(new[] { dockingWindow });
                            var container = dockSite.GetOrCreateToolWindowContainer(targetDockHost);
                            targetDockHost.Child = container;
                            container.Windows.Add(toolWindow);
                            processor.RemoveBreadcrumbs(toolWindow.UniqueId, toolWindow.StateCore, targetDockHost);
                            dockingWindow.UpdateIsOpen();
                            if (!wasOpen)
                                dockSite.RaiseWindowsOpenedEvent(new[] { dockingWindow });
                        }
                        else if (isDeferred)
                            dockingWindow.ContainerDockedSize = floatingDockHost.GetFloatingWindowSize();
                        return dockingWindow;
                    };
                }
                else {
                    moveWindow = (processor, targetDockHost, onlyRemove) => {
                        processor.TrackWindow(dockingWindow);
                        processor.Detach(dockingWindow);
                        var mdiHost = dockSite.DockWindowMdiHost;
                        // A document move needs the site's MDI host, a workspace and a
                        // TabbedMdiHost clone before the window is added anywhere.
                        if (!onlyRemove && mdiHost != null) {
                            var workspace = dockSite.CreateWorkspace();
                            if (workspace != null) {
                                var floatingMdiHost = mdiHost.CloneForFloatingDockHost() as TabbedMdiHost;
                                if (floatingMdiHost != null) {
                                    if (!wasOpen)
                                        processor.PrepareToOpen(new[] { dockingWindow });
                                    workspace.Content = floatingMdiHost;
                                    targetDockHost.Child = workspace;
                                    var container = dockSite.GetOrCreateTabbedMdiContainer(targetDockHost);
                                    floatingMdiHost.Child = container;
                                    container.Windows.Add(dockingWindow);
                                    processor.RemoveBreadcrumbs(dockingWindow.UniqueId, dockingWindow.StateCore, targetDockHost);
                                    dockingWindow.UpdateIsOpen();
                                    if (!wasOpen)
                                        dockSite.RaiseWindowsOpenedEvent(new[] { dockingWindow });
                                }
                            }
                        }
                        else if (isDeferred)
                            dockingWindow.ContainerDockedSize = floatingDockHost.GetFloatingWindowSize();
                        return dockingWindow;
                    };
                }
                if (isDeferred) {
                    floatingDockHost.SetDeferredContent(dockingWindow);
                    floatingDockHost.DeferredMove = moveWindow;
                }
                else {
                    moveWindow(this, floatingDockHost, false);
                    // Focus follows the window into the floating host.
                    FocusExtensions.Focus(dockingWindow);
                }
                Commit();
                floatingDockHost.StartFloatingWindowDrag(Avalonia.Vector.Zero, pointerArgs, screenPosition);
            }
        }
        /// <summary>
        /// Turns a host whose windows can all float into a new floating window with the same
        /// location and size, running its DeferredMove into the new host. Returns false when the
        /// host has no windows or one cannot float. Deferred content is cleared before the move
        /// runs.
        /// </summary>
        public Boolean FloatDockHost(DockHost dockHost) {
            if (dockHost != null) {
                var windows = ArrangementHelper.GetNodes<DockingWindow>(dockHost, null).Select(entry => entry.GetNode());
                if (windows.Any() && windows.All(CanFloat)) {
                    InvalidateDockHost(dockHost);
                    var floatingDockHost = dockSite.CreateFloatingDockHost();
                    floatingDockHost.SetFloatingWindowLocation(dockHost.GetFloatingWindowLocationOrDefault());
                    floatingDockHost.SetFloatingWindowSize(dockHost.GetFloatingWindowSize());
                    InvalidateDockHost(floatingDockHost);
                    var floatingWindow = dockSite.CreateFloatingWindow(floatingDockHost);
                    dockHost.SetDeferredContent(null);
                    var moveContent = dockHost.DeferredMove;
                    if (moveContent != null) {
                        moveContent.Invoke(this, floatingDockHost, false);
                        dockHost.DeferredMove = null;
                    }
                    floatingWindow.Show(false, true, false);
                    FocusExtensions.Focus(floatingDockHost);
                    Commit();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Reorders window within its container. The index applies after the window is removed; an
        /// index at or past the end appends and a negative one inserts first. Example: [A, B, C]
        /// moving A to 1 gives [B, A, C]; to 5 gives [B, C, A]. Returns false when the window is
        /// not in the list or is already at index.
        /// </summary>
        public Boolean MoveToIndex(DockingWindow window, Int32 index) {
            if (window?.ParentContainer is DockingWindowContainerBase container) {
                var currentIndex = container.WindowsCore.IndexOf(window);
                if (currentIndex == -1 || currentIndex == index)
                    return false;
                TrackWindow(window);
                var wasSelected = window.IsSelected;
                // An active window parks focus on its host while it is out of the list.
                var wasActive = window.IsActive;
                if (wasActive)
                    window.DockHost?.Focus();
                container.WindowsCore.RemoveAt(currentIndex);
                if (index >= container.WindowsCore.Count)
                    container.WindowsCore.Add(window);
                else
                    container.WindowsCore.Insert(Math.Max(index, 0), window);
                if (wasSelected) ShowWindow(window, wasActive);
                Commit();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Makes window a document, near target if given. Returns false, changing nothing, when it
        /// is already an open document and either no target is given or target is the DockHost it
        /// already sits in.
        /// </summary>
        public Boolean MakeDocument(DockingWindow window, IDockTarget target) {
            if (window != null) {
                var targetDockHost = (target as DockHost) ?? target?.DockHost;
                var wasOpen = window.IsCurrentlyOpen;
                if (wasOpen && window.StateCore == DockingWindowState.Document) {
                    // && binds tighter than ||, so the second test needs target to be a DockHost
                    // equal to the window's host.
                    if (target == null || target == targetDockHost && window.DockHost == targetDockHost)
                        return false;
                }
                TrackWindow(window);
                if (!wasOpen)
                    PrepareToOpen(new[] { window });
                var wasSelected = window.IsSelected;
                var wasActive = window.IsActive;
                if (wasActive)
                    MoveFocusAway(window, null);
                Place(window, target, DockingWindowState.Document);
                if (!wasOpen)
                    dockSite.RaiseWindowsOpenedEvent(new[] { window });
                if (wasSelected) ShowWindow(window, wasActive);
                Commit();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Opens a closed window at a breadcrumb or its default location; Commit runs whether or
        /// not it was already open.
        /// </summary>
        public void Open(DockingWindow window) {
            if (window != null) {
                if (!window.IsCurrentlyOpen) {
                    TrackWindow(window);
                    PrepareToOpen(new[] { window });
                    Place(window, null);
                    dockSite.RaiseWindowsOpenedEvent(new[] { window });
                }
                Commit();
            }
        }
        /// <summary>
        /// Opens or repositions windows: the first in preferredDockHost and state, the rest as tabs
        /// beside it at consecutive indexes, each keeping its own state. Unlike SetState no window
        /// is skipped, and focus falls back only to a selected window, not the newest.
        /// </summary>
        public void Restore(IEnumerable<DockingWindow> windows, DockHost preferredDockHost, DockingWindowState? state) {
            if (windows != null) {
                var windowArray = windows.ToArray();
                if (windowArray.Length != 0) {
                    TrackWindows(windowArray);
                    var closedWindows = windowArray.Where(v => !v.IsCurrentlyOpen).ToArray();
                    if (closedWindows.Length != 0)
                        PrepareToOpen(closedWindows);
                    var activeWindow = dockSite.ActiveWindow;
                    var focusWindow = activeWindow != null && windowArray.Contains(activeWindow) ? activeWindow : null;
                    if (focusWindow == null) {
                        focusWindow = windowArray.FirstOrDefault(w => w.IsSelected);
                    }
                    var wasActive = false;
                    if (focusWindow != null) {
                        wasActive = focusWindow.IsActive;
                        if (wasActive)
                            MoveFocusAway(focusWindow, windowArray);
                    }
                    DockingWindow previous = null;
                    var index = 0;
                    foreach (var window in windowArray) {
                        if (previous == null) {
                            Place(window, preferredDockHost, state);
                            // Example: if the first lands at index 1, the next windows go to 2, 3
                            // and so on.
                            index = window.GetIndexInContainer() + 1;
                            previous = window;
                        }
                        else
                            Place(window, previous, null, null, index++);
                    }
                    if (closedWindows.Length != 0)
                        dockSite.RaiseWindowsOpenedEvent(closedWindows);
                    if (focusWindow != null)
                        ShowWindow(focusWindow, wasActive);
                    Commit();
                }
            }
        }
        /// <summary>
        /// For each host whose TabbedMdiHost holds more than one document, lays the documents out
        /// as a grid with one document per tab container. A split along orientation holds the
        /// groups, and each group is a split on the other axis. The group count is floor(sqrt(n)),
        /// at most maxGroupCount and at least 1; the first shortGroups groups get one document
        /// fewer. Example: n = 7, max 4 gives 2 groups, perGroup 4, shortGroups 1, so groups of 3
        /// and 4.
        /// </summary>
        public void TileDocuments(Orientation orientation, Int32 maxGroupCount) {
            foreach (var dockHost in dockSite.GetAllDockHosts().ToArray()) {
                var mdiHost = (dockHost?.GetMdiHost() as TabbedMdiHost);
                if (mdiHost != null) {
                    var documents = mdiHost.GetDocuments();
                    if (documents.Count > 1) {
                        var primaryWindow = mdiHost.PrimaryWindow;
                        var hadFocus = primaryWindow != null && (dockSite.ActiveWindow == primaryWindow || QuaneniaSoftware.UI.Avalonia.Controls.VisualExtensions.IsFocusWithin(primaryWindow));
                        foreach (var document in documents) {
                            MoveFocusAway(document, documents);
                            Detach(document);
                        }
                        // Math.Min with a double gives a double; the later int cast is exact since
                        // the value is whole.
                        var groupCount = Math.Max(1, Math.Min(maxGroupCount, Math.Floor(Math.Sqrt(documents.Count))));
                        var perGroup = (int)Math.Ceiling(documents.Count / (double)groupCount);
                        // Groups that get one document fewer so the totals match. Example: 2
                        // groups of 4 hold 8, and 8 − 7 = 1.
                        var shortGroups = (int)groupCount * perGroup - documents.Count;
                        var secondaryOrientation = orientation == Orientation.Horizontal ? Orientation.Vertical : Orientation.Horizontal;
                        var splitContainer = SplitContainer.Create(dockHost, orientation);
                        SplitContainer splitContainerSecondary = null;
                        mdiHost.Child = splitContainer;
                        var constructedCols = 0;
                        // −1 makes the first document open a new group.
                        var constructedColLimit = -1;
                        foreach (var document in documents) {
                            // A full group starts a new secondary split; its limit is perGroup,
                            // less one while short groups remain.
                            if (constructedCols >= constructedColLimit) {
                                splitContainerSecondary = SplitContainer.Create(dockHost, secondaryOrientation);
                                splitContainer.Children.Add(splitContainerSecondary);
                                constructedCols = 0;
                                constructedColLimit = perGroup - (shortGroups > 0 ? 1 : 0);
                                if (shortGroups > 0)
                                    shortGroups--;
                            }
                            if (splitContainerSecondary != null) {
                                // Each document gets its own tabbed container inside the current
                                // group.
                                var container = dockSite.GetOrCreateTabbedMdiContainer(dockHost);
                                container.Windows.Add(document);
                                splitContainerSecondary.Children.Add(container);
                            }
                            constructedCols++;
                        }
                        splitContainer.ApplyTemplate();
                        if (primaryWindow != null)
                            ShowWindow(primaryWindow, hadFocus);
                        Commit();
                    }
                }
            }
        }
        /// <summary>
        /// True for an open window whose host belongs to this site or to no site; a window with no
        /// host is not closable here.
        /// </summary>
        private Boolean IsClosable(DockingWindow window) {
            if (window != null && window.IsCurrentlyOpen) {
                var dockHost = window.DockHost;
                if (dockHost != null) {
                    var site = dockHost.DockSite;
                    return site == null || site == dockSite;
                }
            }
            return false;
        }
        /// <summary>
        /// Floatable means on this site and allowed to float.
        /// </summary>
        private Boolean CanFloat(DockingWindow window) {
            return window.DockSite == dockSite && window.CanFloatResolved;
        }
    }
}
