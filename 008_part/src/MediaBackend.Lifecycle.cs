using System;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Logging;
using Avalonia.Media;
using Avalonia.Rendering.Composition;

internal abstract partial class MediaBackend<TRenderer>
{
    /// <summary>
    /// Composition handler that exposes the renderer it draws with.
    /// </summary>
    internal abstract class RendererVisualHandler<TMediaRenderer> : CompositionCustomVisualHandler
        where TMediaRenderer : MediaRenderer
    {
        public abstract TMediaRenderer Renderer { get; }
    }

    /// <summary>
    /// Gets the target visual on which the media is rendered.
    /// </summary>
    protected Visual? TargetVisual => _target;

    /// <summary>
    /// Inputs the target visual on which the media will be rendered. The media player will attach its own visual as a child of this visual, but will not modify any other properties or state.
    /// </summary>
    /// <exception cref="InvalidOperationException">Thrown when the renderer is set explicitly by the client.</exception>
    public void SetTargetVisual(Visual visual)
    {
        // When explicit renderer is set, the target visual is managed by the client and we don't need to create child visuals.
        if (HasExplicitRenderer)
        {
            // In explicit mode the client owns the visual tree, so no child visual may be attached
            // here.
            throw new InvalidOperationException(
                "Cannot set target visual when media renderer is explicitly set.");
        }

        if (_target != null)
        {
            // Retargeting: detach the previous child visual first.
            ElementComposition.SetElementChildVisual(_target, null);
        }

        _target = visual;
        OnTargetVisualChanged();

        Log(LogEventLevel.Debug, $"Target visual set to {visual.GetType().Name}.");
    }

    /// <summary>
    /// Called after the target visual has been changed via <see cref="SetTargetVisual"/>. Default is a no-op.
    /// </summary>
    protected virtual void OnTargetVisualChanged() { }

    /// <summary>
    /// Starts the work queue and queues initialization.
    /// </summary>
    public Task InitializeAsync()
    {
        // InitializeAsync and SetSourceAsync start the worker; the other commands only enqueue and
        // wait until one of these has run.
        StartWorkerThread();

        Log(LogEventLevel.Debug, "Initialize requested.");
        return QueueGuardedWorkAsync(
            OnInitialize,
            s => s is PlaybackState.Uninitialized or PlaybackState.Closed,
            "InitializeAsync");
    }

    /// <summary>
    /// Queues setting the media source.
    /// </summary>
    public Task SetSourceAsync(MediaSource source)
    {
        StartWorkerThread();

        Log(LogEventLevel.Debug, $"SetSource requested with {source.GetType().Name}.");
        return QueueGuardedWorkAsync(
            () => OnSetSource(source),
            s => s is >= PlaybackState.Initialized and < PlaybackState.Closing,
            "SetSourceAsync");
    }

    /// <summary>
    /// Queues preparing the media for playback.
    /// </summary>
    public Task PrepareAsync()
    {
        Log(LogEventLevel.Debug, "Prepare requested.");
        return QueueGuardedWorkAsync(
            OnPrepare,
            s => s == PlaybackState.Opening || s == PlaybackState.Stopped,
            "PrepareAsync");
    }

    /// <summary>
    /// Queues starting or resuming playback.
    /// </summary>
    public Task PlayAsync()
    {
        Log(LogEventLevel.Debug, "Play requested.");
        return QueueGuardedWorkAsync(
            OnPlay,
            s => s == PlaybackState.Opened || s is >= PlaybackState.Paused and <= PlaybackState.Ended,
            "PlayAsync");
    }

    /// <summary>
    /// Queues pausing playback.
    /// </summary>
    public Task PauseAsync()
    {
        Log(LogEventLevel.Debug, "Pause requested.");
        return QueueGuardedWorkAsync(
            OnPause,
            s => s == PlaybackState.Playing,
            "PauseAsync");
    }

    /// <summary>
    /// Queues stopping playback.
    /// </summary>
    public Task StopAsync()
    {
        Log(LogEventLevel.Debug, "Stop requested.");
        return QueueGuardedWorkAsync(
            OnStop,
            s => s is PlaybackState.Playing or PlaybackState.Paused,
            "StopAsync");
    }

    /// <summary>
    /// Queues releasing the current media.
    /// </summary>
    public Task ReleaseAsync()
    {
        Log(LogEventLevel.Debug, "Release requested.");
        return QueueGuardedWorkAsync(
            OnRelease,
            s => s is >= PlaybackState.Opened and <= PlaybackState.Ended or PlaybackState.Error,
            "ReleaseAsync");
    }

    /// <summary>
    /// Queues uninitialization and closes the work queue.
    /// </summary>
    public Task UnInitializeAsync()
    {
        Log(LogEventLevel.Debug, "UnInitialize requested.");
        // Always perform UnInitialize, regardless of the current state.
        var task = EnqueueAwaitable(OnUnInitialize);

        // Close the work queue; later requests are completed without running.
        _workChannel.Writer.TryComplete();

        return task;
    }

    /// <summary>
    /// Creates the renderer.
    /// </summary>
    protected void CreateRenderer()
    {
        // In explicit mode no callbacks are passed, so RaiseRendererInvalidated and RaiseReset are
        // never wired to the renderer.
        Renderer = HasExplicitRenderer ? CreateExplicitRenderer() : CreateRendererCore(RaiseRendererInvalidated, RaiseReset);
    }

    /// <summary>
    /// Creates the composition custom visual for the renderer and attaches it to the target visual.
    /// </summary>
    protected void UpdateCustomVisual()
    {
        if (HasExplicitRenderer || Renderer is null || _target is null)
        {
            return;
        }

        // Null until the target is attached to a composition tree; the method then returns without
        // creating a visual.
        var compositor = ElementComposition.GetElementVisual(_target)?.Compositor;

        if (compositor is null)
        {
            return;
        }

        // Detach the old child visual before replacing it.
        if (_customVisual is not null)
        {
            ElementComposition.SetElementChildVisual(_target, null);
        }

        // A new handler replaces the old one, so callbacks from RaiseRendererInvalidated and
        // RaiseReset go to the new visual.
        CustomVisualHandler = new Handler<TRenderer>(Renderer, this);
        _customVisual = compositor.CreateCustomVisual(CustomVisualHandler);
        ElementComposition.SetElementChildVisual(_target, _customVisual);
    }

    /// <summary>
    /// Ensures the renderer is created.
    /// </summary>
    public void EnsureRenderer()
    {
        // Creates the renderer only in explicit mode; in the default mode CreateRenderer is
        // responsible for it.
        if (Renderer is null && HasExplicitRenderer)
        {
            Renderer = CreateExplicitRenderer();
        }
    }

    /// <summary>
    /// Sends a control message to the renderer; directly in explicit-renderer mode, otherwise through the composition handler.
    /// </summary>
    protected void SendMessage(object message)
    {
        if (HasExplicitRenderer)
        {
            Renderer?.OnMessage(message);
        }
        else
        {
            _customVisual?.SendHandlerMessage(message);
        }
    }

    private void RaiseRendererInvalidated()
    {
        // Before any custom visual exists the handler is null, so these callbacks do nothing.
        if (CustomVisualHandler is Handler<TRenderer> handler)
        {
            handler.OnRender();
        }
    }

    private void RaiseReset()
    {
        if (CustomVisualHandler is Handler<TRenderer> handler)
        {
            handler.OnReset();
        }
    }

    /// <summary>
    /// The composition handler for the custom visual, if created.
    /// </summary>
    protected RendererVisualHandler<TRenderer>? CustomVisualHandler { get; set; }
}
