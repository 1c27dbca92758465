using System.Threading;
using Avalonia.Threading;

partial class MediaBackend<TRenderer>
{
    // Adds the flags to the pending mask and posts a single flush request only when the mask
    // was empty and no flush dispatch is currently in flight.
    protected void RequestUpdate(UpdateFlags flags)
    {
        // The CAS loop merges flags atomically, so concurrent requests never lose bits.
        int current, updated;
        do
        {
            current = Volatile.Read(ref _pendingInvalidateFlags);
            updated = current | (int)flags;
        } while (Interlocked.CompareExchange(ref _pendingInvalidateFlags, updated, current) != current);

        // Checking current == 0 means only the first request after a flush posts; the later ones
        // just add bits to that pending flush.
        if (current == 0 && Volatile.Read(ref _renderInvalidationPosted) == 0)
        {
            // The check and this write are separate steps, so two threads racing here could both
            // post; FlushUpdates tolerates that by returning on an empty mask.
            Volatile.Write(ref _renderInvalidationPosted, 1);
            Dispatcher.UIThread.Post(FlushUpdates, DispatcherPriority.Render);
        }
    }

    internal void FlushUpdates()
    {
        // Clear the in-flight flag FIRST so a concurrent request can post the next flush.
        Volatile.Write(ref _renderInvalidationPosted, 0);

        // Taking and clearing the mask in one step means flags added during ApplyUpdates start a
        // fresh flush instead of being lost.
        var flags = (UpdateFlags)Interlocked.Exchange(ref _pendingInvalidateFlags, 0);
        if (flags == UpdateFlags.None)
            return;

        ApplyUpdates(flags);
    }

    /// <summary>
    /// Applies the pending updates on the UI thread. Default is a no-op.
    /// </summary>
    protected virtual void ApplyUpdates(UpdateFlags flags)
    {
    }
}
