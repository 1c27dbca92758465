namespace QuaneniaSoftware.Internal {
    using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

    /// <summary>
    /// The members the layout serializer calls on the engine.
    /// </summary>
    internal partial class DockLayoutEngine {
        /// <summary>Starts a batch of window changes on the site.</summary>
        internal void BeginBulkDockingWindowChanges(bool includeDocuments, bool isRestoring) => dockSite.BeginBulkDockingWindowChanges(includeDocuments);

        /// <summary>Ends a batch of window changes on the site.</summary>
        internal void EndBulkDockingWindowChanges() => dockSite.EndBulkDockingWindowChanges();

        /// <summary>Opens one window back in a host and state, from its breadcrumbs or the default location.</summary>
        internal void Restore(DockingWindow window, DockHost preferredDockHost, DockingWindowState? state) => Restore(new[] { window }, preferredDockHost, state);
    }
}
