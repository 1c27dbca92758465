using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Avalonia.Threading;

partial class MediaBackend<TRenderer>
{
    /// <summary>
    /// Sets the specified property to the given value on the UI thread.
    /// </summary>
    /// <typeparam name="T">The type of the value to set. Can be a reference or value type.</typeparam>
    /// <param name="getter">A function that returns the current value of the property to be set. Called on the UI thread before the update.</param>
    /// <param name="setter">An action that assigns a new value to the property. Called on the UI thread when a change is required.</param>
    /// <param name="value">The new value to assign to the property if it differs from the current value.</param>
    /// <param name="args">Event data describing the property change, which is raised if the value is updated.</param>
    /// <returns>A task that completes after the property has been set and the change event has been raised on the UI thread.</returns>
    protected async Task SetPropertyAsync<T>(Func<T> getter,
        Action<T> setter,
        T value,
        PropertyChangedEventArgs args)
    {
        // The compare and the assignment both run on the UI thread, so no other UI-thread write
        // can slip in between them.
        await Dispatcher.UIThread.InvokeAsync(() =>
        {
            // An equal value skips both the setter and the notification.
            if (EqualityComparer<T>.Default.Equals(getter(), value))
                return;

            setter(value);
            RaisePropertyChanged(args);
        }
        );
    }

    /// <summary>
    /// Posts a PropertyChanged notification to the Avalonia UI thread.
    /// </summary>
    /// <param name="args">The event data describing the property change to be broadcast.</param>
    protected void RaisePropertyChangedOnUi(PropertyChangedEventArgs args)
    {
        // Runs later and does not wait; the observed property may have changed again by the time
        // handlers run.
        Dispatcher.UIThread.Post(() => RaisePropertyChanged(args));
    }
}
