using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Logging;
using Avalonia.Media;
using Avalonia.Rendering.Composition;
using Avalonia.Threading;

// MediaBackend.cs - Shared backend infrastructure
// Optimized with channel-based work queue for minimal allocations

/// <summary>
/// Provides a base implementation of a media backend that delegates control operations to a dedicated thread.
/// </summary>
/// <typeparam name="TRenderer">The type of renderer. Must be a class inheriting from <see cref="MediaRenderer"/>.</typeparam>
internal abstract partial class MediaBackend<TRenderer> : IMediaPlaybackBackend, IMediaBackend, INotifyPropertyChanged where TRenderer : MediaRenderer
{
    /// <summary>
    /// Flags describing which pending updates must be applied on the next flush.
    /// </summary>
    [Flags]
    protected enum UpdateFlags
    {
        /// <summary>
        /// No update is pending.
        /// </summary>
        None = 0,
        /// <summary>
        /// The natural size of the media changed.
        /// </summary>
        NaturalSize = 1 << 0,
        /// <summary>
        /// The visual must be updated.
        /// </summary>
        Visual = 1 << 1,
        /// <summary>
        /// The sizing must be updated.
        /// </summary>
        Sizing = 1 << 2,
    }

    // Work item for the channel queue
    private readonly struct PendingCommand
    {
        /// <summary>
        /// Runs on the worker thread; the returned task is awaited before the next item is read, so
        /// commands never overlap.
        /// </summary>
        public readonly Func<Task> Work;
        /// <summary>
        /// Null for fire-and-forget items; when set, it is completed with true after the work runs,
        /// false if the work is dropped, or the work's exception.
        /// </summary>
        public readonly TaskCompletionSource<bool>? Completion;

        public PendingCommand(Func<Task> work, TaskCompletionSource<bool>? completion)
        {
            Work = work;
            Completion = completion;
        }
    }

    /// <summary>
    /// SingleReader matches the one worker loop in DoWork; unbounded means TryWrite fails only
    /// after the writer has been completed.
    /// </summary>
    private readonly Channel<PendingCommand> _workChannel = Channel.CreateUnbounded<PendingCommand>(
        new UnboundedChannelOptions { SingleReader = true });

    /// <summary>
    /// Nothing in these files cancels this source, so the worker loop ends only when the channel is
    /// completed and drained.
    /// </summary>
    private readonly CancellationTokenSource _cts = new();

    // Current playback state, changed on the UI thread only.
    private PlaybackState _state;

    // Atomic playback position. Stored as Ticks (long).
    private long _positionTicks;

    // Atomic buffering flag (0 or 1).
    private int _isBuffering;

    // Atomic buffer progress. Stored as BitConverter.DoubleToInt64Bits(value). PositionUnset = not yet set.
    private long _bufferProgress = PositionUnset;

    private Thread? _workerThread;
    private Visual? _target;
    private CompositionCustomVisual? _customVisual;

    // Bitmask of UpdateFlags for the pending update request.
    // Only the transition from 0 to non-zero posts a flush dispatch. Bits are OR-ed in
    // as additional flags arrive, then cleared atomically before the updates are applied.
    private int _pendingInvalidateFlags;

    // Set to 1 while a flush dispatch is in flight; cleared at the start of the callback.
    private int _renderInvalidationPosted;

    /// <summary>
    /// long.MinValue serves as the "no value" marker for buffer progress; a double whose bit
    /// pattern equals it would read back as null.
    /// </summary>
    private const long PositionUnset = long.MinValue;

    /// <summary>
    /// Initializes a new instance of the <see cref="MediaBackend{TRenderer}"/> class.
    /// </summary>
    protected MediaBackend()
    {
    }

    /// <summary>
    /// Occurs when the media's natural resolution changes.
    /// </summary>
    public abstract event EventHandler<NaturalSizeChangedEventArgs>? NaturalSizeChanged;

    /// <summary>
    /// Gets whether the media is currently playing.
    /// </summary>
    public abstract bool IsPlaying { get; }

    /// <summary>
    /// Gets the current playback statistics.
    /// </summary>
    public abstract MediaStatistics Statistics { get; }

    /// <summary>
    /// Gets or sets whether the renderer is assigned explicitly by the client.
    /// </summary>
    public bool HasExplicitRenderer { get; set; }

    // --- Thread-safe state accessors ---

    /// <summary>
    /// Stores the current playback position for lock-free access from the UI thread.
    /// </summary>
    protected void SetPosition(TimeSpan value) =>
        Volatile.Write(ref _positionTicks, value.Ticks);

    /// <summary>
    /// Gets the current playback position from the atomic store.
    /// </summary>
    protected TimeSpan GetPosition()
    => new(Volatile.Read(ref _positionTicks));

    /// <summary>
    /// Stores whether the current media is buffering for lock-free access from the UI thread.
    /// </summary>
    protected void SetBuffering(bool value) =>
        Volatile.Write(ref _isBuffering, value ? 1 : 0);

    /// <summary>
    /// Gets whether the current media is buffering from the atomic store.
    /// </summary>
    protected bool GetBuffering() =>
        Volatile.Read(ref _isBuffering) != 0;

    /// <summary>
    /// Stores the current buffer progress for lock-free access from the UI thread.
    /// </summary>
    protected void SetBufferProgress(double? value) =>
        Interlocked.Exchange(ref _bufferProgress, value.HasValue ? BitConverter.DoubleToInt64Bits(value.Value) : PositionUnset);

    /// <summary>
    /// Gets the current buffer progress from the atomic store.
    /// Returns <c>null</c> when no buffer progress has been published.
    /// </summary>
    protected double? GetBufferProgress()
    {
        // Interlocked.Read keeps the 64-bit load atomic even on 32-bit platforms, where a plain
        // long read can tear.
        long bits = Interlocked.Read(ref _bufferProgress);
        return bits == PositionUnset ? null : BitConverter.Int64BitsToDouble(bits);
    }

    /// <summary>
    /// Gets the current playback state. The state can only be changed on the UI thread.
    /// </summary>
    public PlaybackState PlaybackState
    {
        get => _state;
        protected set
        {
            // Throws when called off the UI thread, so worker code must go through
            // ChangeStateAsync.
            Dispatcher.UIThread.VerifyAccess();
            if (_state == value)
            {
                return;
            }

            var oldState = _state;
            _state = value;
            // Entering Error updates the stored state but raises no state-changed event; errors
            // are reported through RaiseError instead.
            if (_state != PlaybackState.Error)
            {
                RaiseStateChanged(oldState, value);
            }
        }
    }

    /// <summary>
    /// Occurs when the playback state of the media backend changes.
    /// </summary>
    /// <remarks>Subscribe to this event to receive notifications whenever the media is opened, started,
    /// paused, stopped, or closed. This can be useful for updating user interface elements or triggering actions based
    /// on the current playback state.</remarks>
    public event EventHandler<MediaStateChangedEventArgs>? StateChangedEvent;

    /// <inheritdoc />
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Occurs when an error prevents an operation from completing.
    /// </summary>
    /// <remarks>The event handler is invoked with a <see cref="MediaPlayerErrorEventArgs"/> instance
    /// containing details about the error.</remarks>
    public event EventHandler<MediaPlayerErrorEventArgs>? ErrorOccurred;

    /// <summary>
    /// The renderer of the backend.
    /// </summary>
    public TRenderer? Renderer { get; protected set; }

    /// <summary>
    /// Explicit interface implementation that exposes the typed renderer as the base MediaRenderer
    /// type.
    /// </summary>
    MediaRenderer? IMediaBackend.Renderer => Renderer;

    /// <inheritdoc />
    public MediaPlayerLoadedBehavior LoadedBehavior { get; set; }

    /// <summary>
    /// Raises the state changed event with the specified state information.
    /// </summary>
    /// <param name="oldState">The previous state.</param>
    /// <param name="newState">The new state.</param>
    private void RaiseStateChanged(PlaybackState oldState, PlaybackState newState)
    {
        Log(LogEventLevel.Information, $"State changed from {oldState} to {newState}.");
        StateChangedEvent?.Invoke(this, new MediaStateChangedEventArgs(oldState, newState));
    }

    /// <summary>
    /// Logs the specified error message and raises the error event to notify subscribers.
    /// </summary>
    /// <remarks>This method ensures that the error event is always invoked on the main UI thread,
    /// making it safe to update user interface elements in event handlers. If called from a background thread, the
    /// event will be dispatched to the UI thread automatically.</remarks>
    /// <param name="errorMessage">The error message that describes the failure or exception.</param>
    protected void RaiseError(string errorMessage, Exception? exception = null, IReadOnlyDictionary<string, string?>? notes = null)
    {
        Log(LogEventLevel.Error, errorMessage, exception, notes);
        // On the UI thread the handler runs synchronously; from any other thread it is posted and
        // runs later, after this method has returned.
        if (Dispatcher.UIThread.CheckAccess())
        {
            ErrorOccurred?.Invoke(this, new MediaPlayerErrorEventArgs(errorMessage));
        }
        else
        {
            Dispatcher.UIThread.Post(() =>
            {
                ErrorOccurred?.Invoke(this, new MediaPlayerErrorEventArgs(errorMessage));
            });
        }
    }

    /// <summary>
    /// Logs a message with the specified log level and optional exception/note data. Messages are routed through
    /// <see cref="MediaPlayerLogDispatcher"/>.
    /// </summary>
    /// <param name="level">Severity of the message.</param>
    /// <param name="message">The message to log.</param>
    /// <param name="exception">Optional <see cref="Exception"/> to log.</param>
    /// <param name="notes">The optional key-value pairs that should be logged alongside the message.</param>
    protected void Log(LogEventLevel level, string message, Exception? exception = null, IReadOnlyDictionary<string, string?>? notes = null)
    {
        MediaPlayerLogDispatcher.Log(level, this.GetType(), message, exception, notes);
    }

    /// <summary>
    /// Raises the PropertyChanged event to notify subscribers that a specified property value has changed.
    /// </summary>
    /// <remarks>This method does not perform any thread marshaling.</remarks>
    /// <param name="args">A PropertyChangedEventArgs instance containing the property name to be passed to
    /// event subscribers.</param>
    protected void RaisePropertyChanged(PropertyChangedEventArgs args)
        => PropertyChanged?.Invoke(this, args);

    /// <summary>
    /// Sets the field and raises PropertyChanged when the value differs from the current one.
    /// </summary>
    protected void SetField<T>(ref T field, T value, PropertyChangedEventArgs args)
    {
        // Uses the default comparer, so value types compare by value and reference types use their
        // own Equals.
        if (EqualityComparer<T>.Default.Equals(field, value))
        {
            return;
        }

        field = value;
        RaisePropertyChanged(args);
    }

    // --- Queued operations ---

    /// <summary>
    /// Enqueues a work item that completes when processed.
    /// </summary>
    /// <param name="work">Work action to execute.</param>
    /// <returns>Task that completes when the work is processed.</returns>
    protected Task EnqueueAwaitable(Func<Task> work)
    {
        // Continuations run asynchronously so that awaiting callers never resume inline on the
        // worker thread while it holds the queue.
        var completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        var item = new PendingCommand(work, completion);

        // TryWrite fails only after UnInitializeAsync has completed the writer; the caller then
        // gets false without the work ever running.
        if (!_workChannel.Writer.TryWrite(item))
        {
            completion.TrySetResult(false);
        }

        return completion.Task;
    }

    /// <summary>
    /// Enqueues a fire-and-forget work item.
    /// </summary>
    protected void Enqueue(Func<Task> work)
    {
        var item = new PendingCommand(work, null);
        // After the queue is closed this item is silently dropped.
        _workChannel.Writer.TryWrite(item);
    }

    /// <summary>
    /// Enqueues work with a state guard.
    /// </summary>
    /// <param name="work">Work to execute.</param>
    /// <param name="guard">Guard predicate for current backend state.</param>
    /// <param name="callerName">Caller name for diagnostics.</param>
    /// <returns>Task that completes when the work is processed.</returns>
    protected Task QueueGuardedWorkAsync(
        Func<Task> work,
        Func<PlaybackState, bool> guard,
        [CallerMemberName] string? callerName = null)
    {
        return EnqueueAwaitable(async () =>
        {
            // The guard reads PlaybackState from the worker thread, so it sees the value last
            // written on the UI thread, not a locked snapshot. A guard failure completes the task
            // with true, the same as a successful run.
            if (!guard(PlaybackState))
                return;

            await work().ConfigureAwait(false);
        });
    }

    /// <summary>
    /// Enqueues a synchronous action as a work item.
    /// </summary>
    protected void EnqueueAction(Action action)
    {
        // The returned task is discarded, so an exception thrown by the action is stored on the
        // completion and never observed by a caller.
        EnqueueAwaitable(() =>
        {
            action();
            return Task.CompletedTask;
        });
    }

    /// <summary>
    /// Starts the worker thread that processes work items from the channel.
    /// </summary>
    private void StartWorkerThread()
    {
        // Not synchronized; calls from more than one thread at once could start two workers and
        // break the single-reader assumption.
        if (_workerThread is not null)
        {
            return;
        }

        // The async lambda becomes an async void delegate, so the thread exits at the first await
        // and the rest of DoWork continues on pool threads.
        _workerThread = new Thread(async () =>
            {
                await DoWork();
            })
        {
            Name = $"MediaBackend-{GetType().Name}-{GetHashCode()}",
            IsBackground = true
        };
        _workerThread.Start();
    }

    private async Task DoWork()
    {
        try
        {
            // Returns false once the writer is completed and the queue is empty, which ends the
            // loop normally.
            while (await _workChannel.Reader.WaitToReadAsync(_cts.Token))
            {
                while (_workChannel.Reader.TryRead(out var item))
                {
                    try
                    {
                        // Exceptions are caught per item, so one failing command does not stop
                        // later ones.
                        await item.Work();
                        item.Completion?.TrySetResult(true);
                    }
                    catch (Exception ex)
                    {
                        item.Completion?.TrySetException(ex);
                    }
                }
            }
        }
        catch (OperationCanceledException)
        {
            // Expected during shutdown
        }

        // Complete remaining items without running them
        while (_workChannel.Reader.TryRead(out var remaining))
        {
            // Reached only after cancellation; items still queued then are completed as not run.
            remaining.Completion?.TrySetResult(false);
        }
    }

    /// <summary>
    /// Dispatches an action to the UI thread and completes when it has run.
    /// </summary>
    protected async Task InvokeOnUiAsync(Action action)
    {
        await Dispatcher.UIThread.InvokeAsync(action);
    }

    /// <summary>
    /// Dispatches a function to the UI thread and returns its result.
    /// </summary>
    protected async Task<T?> InvokeFuncOnUiAsync<T>(Func<T?> func)
    {
        return await Dispatcher.UIThread.InvokeAsync(func);
    }

    /// <summary>
    /// Posts an action to the UI thread via Avalonia Dispatcher.
    /// </summary>
    protected void PostToUi(Action action)
    {
        Dispatcher.UIThread.Post(action);
    }

    /// <summary>
    /// Changes the playback state on the UI thread.
    /// </summary>
    protected async Task ChangeStateAsync(PlaybackState newState)
    {
        // The local function returns a value so the Func overload of InvokeAsync is used and the
        // awaited task finishes after the assignment.
        await Dispatcher.UIThread.InvokeAsync(UpdateState);

        PlaybackState UpdateState()
        {
            PlaybackState = newState;
            return newState;
        }
    }

    /// <summary>
    /// Sends an arbitrary control message to the renderer on the UI thread.
    /// </summary>
    protected async Task DispatchMessage(object message)
    {
        // SendMessage reads _customVisual and Renderer, so it is marshalled to the UI thread,
        // where they are set.
        await Dispatcher.UIThread.InvokeAsync(() => SendMessage(message));
    }

    /// <summary>
    /// Backend-specific implementations of the playback commands, run from the work queue.
    /// </summary>
    protected virtual Task OnInitialize() => Task.CompletedTask;
    protected virtual Task OnSetSource(MediaSource source) => Task.CompletedTask;
    protected virtual Task OnPrepare() => Task.CompletedTask;
    protected virtual Task OnPlay() => Task.CompletedTask;
    protected virtual Task OnPause() => Task.CompletedTask;
    protected virtual Task OnStop() => Task.CompletedTask;
    protected virtual Task OnRelease() => Task.CompletedTask;
    protected virtual Task OnUnInitialize() => Task.CompletedTask;
}
