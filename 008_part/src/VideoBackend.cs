/*
 * Drives media playback through a PlaybackHost and shows frames in one of two ways, fixed once
 * during initialization. In one, a VideoPresenter surface is attached as the composition child
 * visual and the host is polled on every composition frame. In the other, the renderer is driven
 * with HandlerMessage commands. OnInitialize creates the renderer, host and optional presenter.
 * OnPlay, OnPause and OnStop move PlaybackState and start or stop frame delivery, and
 * OnUnInitialize tears everything down in order. Host calls go through EnqueueAction, while bound
 * property changes and visual work run on the UI thread through InvokeOnUiAsync or the Dispatcher.
 */
using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Rendering.Composition;
using Avalonia.Threading;

internal class VideoBackend : MediaBackend<CompositionPlatform>
{
    /// <summary>
    /// Null on every platform other than macOS and iOS, and OnInitialize refuses to run when it is
    /// null.
    /// </summary>
    private static readonly string? s_platformName = OperatingSystem.IsMacOS() ? "macOS" : OperatingSystem.IsIOS() ? "iOS" : null;

    private PlaybackHost? host;
    private VideoPresenter? videoPresenter;
    private CompositionSurfaceVisual? surfaceVisual;
    /// <summary>
    /// Set once in OnInitialize to whether a VideoPresenter was created, and cleared in
    /// OnUnInitialize; nearly every method branches on it.
    /// </summary>
    private bool usePresenter;
    /// <summary>
    /// Keeps the composition loop alive: OnCompositionUpdate re-requests itself only while this is
    /// true.
    /// </summary>
    private bool updateRequested;
    private Compositor? compositor;
    /// <summary>
    /// Set to 1 while a poll is queued or running, so at most one poll is pending at a time.
    /// </summary>
    private int polling;
    /// <summary>
    /// Dropped together with naturalSize in ClearPlaybackAsync; the Position setter does nothing
    /// while this has no value.
    /// </summary>
    private CmTime? cmDuration;
    private Size? naturalSize;

    protected override CompositionPlatform CreateRendererCore(Action onStart, Action onStop) => new(onStart, onStop, PollFrame);
    protected override CompositionPlatform CreateExplicitRenderer() => new(PollFrame);

    public override event EventHandler<NaturalSizeChangedEventArgs>? NaturalSizeChanged;
    public override MediaSource? Source => source;

    private MediaSource? source;

    private void SetSource(MediaSource? value)
    {
        SetField(ref source, value, CachedEventArgs.SourceArgs);
    }

    public override TimeSpan Position
    {
        get => position;
        set
        {
            // Seeking is ignored without a host, without both durations, or outside states g, h
            // and i; in that case the stored position is left unchanged.
            if ( host is null || !Duration.HasValue || !cmDuration.HasValue || PlaybackState is not (PlaybackState.g or PlaybackState.h or PlaybackState.i) )
            {
                return;
            }

            position = value;

            // The position is turned into a fraction of the duration, and that fraction scales apo
            // while apq is kept, so a 30 s target in a 120 s clip gives 0.25 and an apo of 48000
            // becomes 12000.
            float fracTime = (float) ( position.TotalSeconds / Duration!.Value.TotalSeconds );
            long targetTimescale = (long) ( cmDuration.Value.apo * fracTime );

            CmTime newCmTime = new(targetTimescale, cmDuration.Value.apq);

            // The seek runs on the host's queue and is skipped if the host has been cleared by
            // then.
            EnqueueAction(() => host?.k(newCmTime));
        }
    }

    private TimeSpan position;

    public override TimeSpan? Duration => duration;

    private TimeSpan? duration;

    public override bool HasVideo => hasVideo;

    private bool canSeek = true;

    public override bool IsLive => false;

    public override double? FrameRate => frameRate;

    private readonly double? frameRate;

    public override bool IsPlaying => PlaybackState == PlaybackState.h;

    private bool hasVideo;

    public override double Volume
    {
        get => volume;
        set
        {
            // The value is stored even when muted or out of range, so a later change can reuse it.
            volume = value;
            if ( isMuted )
            {
                return;
            }
            // Only states from d up to, but not including, l pass the value to the host.
            if ( PlaybackState is < PlaybackState.d or >= PlaybackState.l )
            {
                return;
            }
            this.host?.b(volume);
        }
    }

    private double volume = 1d;

    public override bool IsLooping
    {
        get => isLooping;
        set
        {
            // Setting the same value again makes no host call and raises no change notification.
            if ( isLooping == value )
            {
                return;
            }

            isLooping = value;
            this.host?.a(isLooping);
            RaisePropertyChanged(CachedEventArgs.LoopingArgs);
        }
    }

    private bool isLooping;

    public override bool IsMuted
    {
        get => isMuted;
        set
        {
            // Unlike Volume, the value is not stored when the state is out of range or there is no
            // host, so isMuted keeps its old value.
            if ( PlaybackState is < PlaybackState.d or >= PlaybackState.l )
            {
                return;
            }
            if ( this.host is null )
            {
                return;
            }

            isMuted = value;
            this.host.c(isMuted);
        }
    }

    private bool isMuted;

    /// <summary>
    /// Each access returns a new FrameSink instance.
    /// </summary>
    internal FrameSink Sink => new();

    public override Avalonia.Media.MediaStatistics? Statistics => null;

    private void PollFrame()
    {
        // Exchange returns the previous value, so if it was already 1 a poll is pending and this
        // call is dropped.
        if ( Interlocked.Exchange(ref this.polling, 1) == 1 )
        {
            return;
        }

        EnqueueAction(() =>
        {
            try
            {
                if ( host is null )
                {
                    return;
                }

                PollResult frame = host.n();
                if ( frame.d )
                {
                    // When frame.d is set, the backing position is updated, and the NaturalSize
                    // flag makes ApplyUpdates publish it to the Position property.
                    SetPosition(frame.a);
                    RequestUpdate(UpdateFlags.NaturalSize);
                }

                if ( frame.b && !frame.c )
                {
                    // Stepping is decided on the UI thread, where StepIfPaused checks the current
                    // state.
                    PostToUi(StepIfPaused);
                }
            }
            catch ( Exception ex )
            {
                RaiseError(ex.Message, ex, null);
            }
            finally
            {
                // Reset in finally so that a thrown poll does not block all later polls.
                Interlocked.Exchange(ref this.polling, 0);
            }
        });
    }

    protected override void ApplyUpdates(UpdateFlags flags)
    {
        if ( flags.HasFlag(UpdateFlags.NaturalSize) )
        {
            // OnStop and ResetPlaybackAsync set states j and k after publishing a zero position;
            // skipping here keeps that zero from being overwritten by a late poll.
            if ( PlaybackState is PlaybackState.j or PlaybackState.k )
            {
                return;
            }

            SetField(ref position, GetPosition(), CachedEventArgs.PositionArgs);
        }
    }

    protected override async Task OnInitialize()
    {
        if ( s_platformName is null )
        {
            RaiseError("s_platformName is null. The backend has been initialized from an unsupported platform.", null, null);
            return;
        }

        switch ( PlaybackState )
        {
            // Calling again while initializing or initialized is reported, and nothing changes.
            case PlaybackState.c or PlaybackState.d:
                RaiseError("Backend is already initializing or initialized.", null, null);
                break;
            case PlaybackState.a or PlaybackState.b:
                await ChangeStateAsync(PlaybackState.c);

                try
                {
                    CreateRenderer();
                    host = new PlaybackHost(EnqueueAction);
                    // Host event a resets playback through the awaitable queue.
                    this.host.a += () => EnqueueAwaitable(ResetPlaybackAsync);
                    // Host event b either polls a frame directly or wakes the handler on the UI
                    // thread, depending on the chosen presentation path.
                    this.host.b += delegate () {
                        if ( this.usePresenter )
                        {
                            PollFrame();
                        }
                        else
                        {
                            PostToUi(delegate () {
                                SendMessage(new HandlerMessage(HandlerCommand.Wake, null, default));
                            });
                        }
                    };

                    // A compositor is looked up only without an explicit renderer; the element
                    // visual and the presenter are both obtained on the UI thread.
                    if ( !HasExplicitRenderer && TargetVisual is not null )
                    {
                        await InvokeOnUiAsync(delegate () {
                            CompositionVisual? compositionVisual = ElementComposition.GetElementVisual(TargetVisual);
                            compositor = compositionVisual?.Compositor;
                        });

                        if ( this.compositor is not null )
                        {
                            VideoPresenter? visual = await Dispatcher.UIThread.InvokeAsync(() => VideoPresenter.e(this.compositor!));
                            videoPresenter = visual;
                        }
                    }

                    usePresenter = this.videoPresenter is not null;

                    if ( usePresenter )
                    {
                        this.host.e((_, _) => { });
                    }

                    // If any step above throws, the error is raised and the state is not moved on
                    // to d.
                    await ChangeStateAsync(PlaybackState.d);
                }
                catch ( Exception ex )
                {
                    RaiseError(ex.Message, ex, null);
                }
                break;
            default:
                RaiseError($"Backend is in an invalid state {PlaybackState} to call InitializeAsync with.", null, null);
                break;
        }
    }

    private async Task ResetPlaybackAsync()
    {
        // Ignored in state l and while uninitializing or uninitialized.
        if ( PlaybackState is PlaybackState.l or PlaybackState.n or PlaybackState.o )
        {
            return;
        }

        // The backing position and the published Position property are both set to zero: the first
        // here, the second on the UI thread.
        SetPosition(TimeSpan.Zero);

        await InvokeOnUiAsync(() =>
        {
            if ( usePresenter )
            {
                videoPresenter?.h();
                surfaceVisual = null;
            }
            else
            {
                SendMessage(new HandlerMessage(HandlerCommand.Clear, null, default));
            }

            SetField(ref position, TimeSpan.Zero, CachedEventArgs.PositionArgs);

            PlaybackState = PlaybackState.k;
        });
    }

    private void StepIfPaused()
    {
        if( PlaybackState == PlaybackState.i && (!this.usePresenter) )
        {
            SendMessage(new HandlerMessage(HandlerCommand.Step, null, default));
        }
    }

    private async Task ClearPlaybackAsync(bool clearVisual = true)
    {
        // Passing null to e and d detaches the frame and layout inputs before the cached size and
        // duration are dropped.
        host?.e(null);
        host?.d(null, null);
        // With no natural size, RecreateVisual and UpdateSizeAsync return early, and the Position
        // setter waits for a new cmDuration.
        naturalSize = null;
        cmDuration = null;

        SetPosition(TimeSpan.Zero);

        await InvokeOnUiAsync(() =>
        {
            SetField(ref hasVideo, false, CachedEventArgs.HasVideoArgs);
            SetField(ref duration, null, CachedEventArgs.DurationArgs);
            // Clearing also resets canSeek.
            SetField(ref canSeek, false, CachedEventArgs.SeekableArgs);
            SetField(ref position, TimeSpan.Zero, CachedEventArgs.PositionArgs);

            if( clearVisual )
            {
                if( this.usePresenter )
                {
                    this.videoPresenter?.h();
                    this.surfaceVisual = null;
                }
                else
                {
                    SendMessage(new HandlerMessage(HandlerCommand.Clear, null, default));
                }
            }
        });
    }

    protected override async Task OnUnInitialize()
    {
        if ( PlaybackState is PlaybackState.n or PlaybackState.o )
        {
            RaiseError("Backend is already uninitializing or uninitialized.", null, null);
            return;
        }

        // The order matters: playback is cleared and the source disposed before the host, and the
        // loop is stopped before the presenter goes away.
        await ChangeStateAsync(PlaybackState.n);

        try
        {
            await ClearPlaybackAsync(clearVisual: true);

            source?.Dispose();
            await InvokeOnUiAsync(() => SetSource(null));

            host?.Dispose();
            host = null;
            StopCompositionLoop();

            if ( this.videoPresenter is not null )
            {
                // The field is cleared before the awaited disposal so that other code sees no
                // presenter while it is being disposed.
                VideoPresenter presenter = this.videoPresenter;
                this.videoPresenter = null;
                this.surfaceVisual = null;
                await Dispatcher.UIThread.InvokeAsync(async () => await presenter.DisposeAsync());
            }

            this.usePresenter = false;

            await ChangeStateAsync(PlaybackState.o);
        }
        catch ( Exception ex )
        {
            RaiseError(ex.Message, ex, null);
        }
    }

    protected override void OnTargetVisualChanged()
    {
        // The base handler and the rebuild are both posted to the UI thread, because they touch
        // composition visuals.
        Dispatcher.UIThread.Post(() =>
        {
            base.OnTargetVisualChanged();
            RecreateVisual();
        });
    }

    private void RecreateVisual()
    {
        if ( !naturalSize.HasValue )
        {
            return;
        }

        if ( TargetVisual is null )
        {
            RaiseError("Backend needs a target visual for video presentation.", null, null);
            return;
        }

        // The old visual is disposed before UpdateSizeAsync builds one for the current natural
        // size.
        SendMessage(new HandlerMessage(HandlerCommand.Dispose, null, default));
        UpdateSizeAsync();
    }

    private void AttachSurfaceVisual()
    {
        // All four of the presenter, compositor, target visual and natural size are needed;
        // otherwise nothing is attached.
        if ( this.videoPresenter == null || compositor == null || TargetVisual == null || naturalSize == null )
        {
            return;
        }
        
        surfaceVisual = videoPresenter!.f(this.compositor!, naturalSize!.Value);
        // The new surface replaces whatever child visual TargetVisual had.
        ElementComposition.SetElementChildVisual(TargetVisual, surfaceVisual);
    }

    private async Task UpdateSizeAsync()
    {
        if ( !naturalSize.HasValue )
        {
            return;
        }

        if ( usePresenter && videoPresenter is not null && TargetVisual is not null )
        {
            await InvokeOnUiAsync(() => AttachSurfaceVisual());

            Size mediaSize = naturalSize.Value;
            // mediaSize is captured here, so frames delivered through this callback use the size
            // in effect when it was installed.
            host?.e((pixelBuffer, timestamp) =>
            {
                Dispatcher.UIThread.Post(async () =>
                {
                    try
                    {
                        await this.videoPresenter!.g(pixelBuffer, mediaSize);
                    }
                    catch
                    {
                        // The buffer is disposed only when presenting it throws.
                        pixelBuffer.Dispose();
                    }
                });
            });
        }
        else
        {
            if ( !HasExplicitRenderer )
            {
                await InvokeOnUiAsync(() =>
                {
                    CreateRenderer();
                    UpdateCustomVisual();
                });
            }

            LayoutInfo layout = new(naturalSize.Value);
            // The host and the renderer both get the same layout derived from the natural size.
            host?.d(layout.d, naturalSize.Value);
            await DispatchMessage(new HandlerMessage(HandlerCommand.Update, layout.e, new Rect(naturalSize.Value)));
        }

        await InvokeOnUiAsync(() =>
        {
            this.NaturalSizeChanged?.Invoke(this, new NaturalSizeChangedEventArgs(naturalSize.Value));

            // While playing, frame delivery resumes after a resize; otherwise the handler path is
            // paused, and stepped once if in state i.
            if ( PlaybackState == PlaybackState.h )
            {
                if ( this.usePresenter )
                {
                    StartCompositionLoop();
                }
                else
                {
                    SendMessage(new HandlerMessage(HandlerCommand.Resume, null, default));
                }
                return;
            }

            if ( !this.usePresenter )
            {
                SendMessage(new HandlerMessage(HandlerCommand.Pause, null, default));

                if( PlaybackState == PlaybackState.i )
                {
                    SendMessage(new HandlerMessage(HandlerCommand.Step, null, default));
                }
            }
        });
    }

    private void StartCompositionLoop()
    {
        // A second start while a request is outstanding would start a second callback chain, so it
        // is skipped.
        if ( updateRequested || this.compositor is null )
        {
            return;
        }

        updateRequested = true;
        compositor.RequestCompositionUpdate(OnCompositionUpdate);
    }

    private void StopCompositionLoop()
    {
        // Only the flag is cleared, so the already requested callback still fires once but returns
        // without re-requesting.
        updateRequested = false;
    }

    private void OnCompositionUpdate()
    {
        if (!updateRequested || this.compositor is null)
        {
            return;
        }

        this.PollFrame();
        this.compositor.RequestCompositionUpdate(OnCompositionUpdate);
    }

    protected override async Task OnPlay()
    {
        switch ( PlaybackState )
        {
            // States up to d, and h, are ignored without an error; every state not listed below is
            // reported as an error.
            case <= PlaybackState.d or PlaybackState.h:
                return;
            case PlaybackState.g or PlaybackState.i or PlaybackState.j or PlaybackState.k:
                try
                {
                    this.host?.h();

                    await InvokeOnUiAsync(() =>
                    {
                        if (this.usePresenter)
                        {
                            // The presenter path reattaches the surface and restarts polling,
                            // because OnStop or a reset may have cleared it.
                            videoPresenter?.i();
                            AttachSurfaceVisual();
                            StartCompositionLoop();
                        }
                        else
                        {
                            SendMessage(new HandlerMessage(HandlerCommand.Resume, null, default));
                        }

                        PlaybackState = PlaybackState.h;
                    });
                }
                catch ( Exception ex )
                {
                    RaiseError(ex.Message, ex, null);
                }
                return;
            default:
                RaiseError($"Cannot play in current state {PlaybackState}", null, null);
                return;
        }
    }

    protected override async Task OnPause()
    {
        switch ( PlaybackState )
        {
            // Pausing is only done from state h; the listed states are ignored without an error.
            case <= PlaybackState.d or PlaybackState.i or PlaybackState.j or PlaybackState.k:
                return;
            case PlaybackState.h:
                try
                {
                    this.host?.i();

                    await InvokeOnUiAsync(() =>
                    {
                        if ( this.usePresenter )
                        {
                            StopCompositionLoop();
                        }
                        else
                        {
                            SendMessage(new HandlerMessage(HandlerCommand.Pause, null, default));
                        }

                        PlaybackState = PlaybackState.i;
                    });
                }
                catch ( Exception ex )
                {
                    RaiseError(ex.Message, ex, null);
                }
                return;
            default:
                RaiseError($"Cannot pause in current state {PlaybackState}", null, null);
                return;
        }
    }

    protected override async Task OnStop()
    {
        switch ( PlaybackState )
        {
            case <= PlaybackState.d or PlaybackState.j or PlaybackState.k:
                return;
            // Stopping from h or i zeroes both positions, clears the visual and ends in state j.
            case PlaybackState.h or PlaybackState.i:
                try
                {
                    this.host?.j();
                    SetPosition(TimeSpan.Zero);

                    await InvokeOnUiAsync(() =>
                    {
                        SetField(ref position, TimeSpan.Zero, CachedEventArgs.PositionArgs);
                        if ( this.usePresenter )
                        {
                            StopCompositionLoop();
                            this.videoPresenter?.h();
                        }
                        else
                        {
                            SendMessage(new HandlerMessage(HandlerCommand.Clear, null, default));
                        }

                        PlaybackState = PlaybackState.j;
                    });
                }
                catch ( Exception ex )
                {
                    RaiseError(ex.Message, ex, null);
                }
                return;
            default:
                RaiseError($"Cannot stop in current state {PlaybackState}", null, null);
                return;
        }
    }
}
