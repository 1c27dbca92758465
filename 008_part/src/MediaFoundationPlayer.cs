/*
 * Plays media through a MediaEngineWrapper and pushes its decoded frames into a software, surface
 * or texture pipeline, chosen by the renderer's current source kind. Engine events arrive in
 * OnEngineEvent and become state changes, property notifications and renderer commands, either
 * queued through EnqueueAction/EnqueueAwaitable or posted to the UI thread. The renderer pulls
 * frames through GetConsumer, which drains deferred disposals, rebuilds the producer/consumer pair
 * when flagged, and writes any new engine frames before returning the consumer. OnInitialize must
 * run before OnSetSource, because it creates the DXGI device manager each engine is built on, and
 * OnUnInitialize tears everything down again. While paused, a dispatcher timer sends Step commands
 * every STEP_INTERVAL_MS so the renderer keeps redrawing the current frame.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Media;
using Avalonia.Threading;
using Vortice.Direct3D11;
using Vortice.MediaFoundation;

internal class MediaFoundationPlayer : MediaBackend<CommandQueue>
{
    /// <summary>
    /// Period of the paused-state step timer: 100 ms means about ten Step commands per second while
    /// paused.
    /// </summary>
    private const int STEP_INTERVAL_MS = 100;
    private MediaEngineWrapper? player;
    private TimeSpan _position;
    private bool _canSeek;
    private GraphicsDeviceHolder? _device;
    private bool _isLooping;
    private MediaSource? _mediaSource;
    /// <summary>
    /// Disposables of released pipelines; they are disposed later, when RenderFrames or
    /// OnUnInitialize drain the queue, not at release time.
    /// </summary>
    private ConcurrentQueue<IDisposable>? _toDisposeQueue;
    private IMFDXGIDeviceManager? _mfDXGIDeviceManager;
    private PixelSize _size;
    private object? _producer;
    private IDisposable? _producerCallbackRegistration;
    private bool _isMuted;
    private object? _consumer;
    /// <summary>
    /// Last kind reported by the renderer's RuntimeChanged event, used to ignore repeated reports
    /// of the same kind.
    /// </summary>
    private FrameSourceKind _runtimeKind;
    /// <summary>
    /// Dispatcher timer that sends Step while paused; the paths that start a timer check it for
    /// null first so only one is started.
    /// </summary>
    private IDisposable? _timer;
    /// <summary>
    /// Set when the producer/consumer pair must be recreated; RenderFrames consumes it on the next
    /// frame pull.
    /// </summary>
    private bool _rebuildPending;
    /// <summary>
    /// Set by AttachAsync so one frame can pass RenderFrames' exit check while paused even if the
    /// engine reports no new frame.
    /// </summary>
    private bool _hasNewFrameAvailable;
    private event EventHandler<NaturalSizeChangedEventArgs>? _naturalSizeChanged;
    /// <summary>
    /// Starts at zero rather than null and is replaced by the engine's value on each DurationChange
    /// event.
    /// </summary>
    private TimeSpan? _duration = TimeSpan.Zero;
    private double _volume = 1d;

    /// <summary>
    /// Both factories wire ConsumerProvider to GetConsumer, so every consumer request from the
    /// queue first writes any pending frames.
    /// </summary>
    protected override CommandQueue CreateRendererCore(Action action, Action condition)
    {
        return new CommandQueue(action, condition)
        {
            ConsumerProvider = GetConsumer
        };
    }

    protected override CommandQueue CreateExplicitRenderer()
    {
        return new CommandQueue()
        {
            ConsumerProvider = GetConsumer
        };
    }

    private FrameSourceKind CurrentSourceKind => Renderer?.SourceKind ?? FrameSourceKind.None;

    /// <summary>
    /// Media Foundation is started once, when the type is first used; the startup result is
    /// discarded, so a failure is not reported here.
    /// </summary>
    static MediaFoundationPlayer()
    {
        _ = MediaFactory.MFStartup(false).Failure;
    }

    public override MediaSource? Source => _mediaSource;

    private void SetMediaSource(MediaSource? value)
    {
        SetField(ref _mediaSource, value, CachedEventArgs.SourceArgs);
    }

    public override TimeSpan Position
    {
        get
        {
            return _position;
        }
        set
        {
            // A seek is accepted only with an engine, a known duration and a state from Ready to
            // Paused inclusive; otherwise the value is dropped and _position keeps its old value.
            bool canSeek = player != null && Duration.HasValue;
            if (canSeek)
            {
                canSeek = PlaybackState is >= PlaybackState.Ready and <= PlaybackState.Paused;
            }
            if (canSeek)
            {
                _position = value;
                // The engine seek runs on the action queue; when paused with no step timer, a
                // timer is started on the UI thread so the frame at the new position gets drawn.
                EnqueueAction(() =>
                {
                    player!.CurrentTime = _position.TotalSeconds;
                    if (PlaybackState == PlaybackState.Paused && _timer == null)
                    {
                        PostToUi(() =>
                        {
                            _timer = DispatcherTimer.Run(() =>
                            {
                                if (PlaybackState == PlaybackState.Paused)
                                {
                                    SendMessage(new CommandMessage(HandlerCommand.Step, null));
                                }
                                // Returning false stops the DispatcherTimer, so the timer ends
                                // itself once the state leaves Paused.
                                return PlaybackState == PlaybackState.Paused;
                            }, TimeSpan.FromMilliseconds(STEP_INTERVAL_MS), DispatcherPriority.Background);
                        });
                    }
                });
            }
        }
    }

    public override TimeSpan? Duration => _duration;
    public override bool CanSeek => player?.CanSeek ?? false;
    public override bool CanPause => player?.CanPause ?? false;
    /// <summary>
    /// Reports 0 instead of null when there is no engine.
    /// </summary>
    public override double? BufferingProgress => player?.BufferProgress ?? 0d;

    public override double Volume { get => _volume;
        set
        {
            _volume = value;
            // While looping without an engine, the volume is only stored; it is applied to the
            // next engine in OnSetSource.
            if (_isLooping && player == null)
            {
                return;
            }
            // Outside the Initialized-to-Faulted range the value is only stored in _volume;
            // OnSetSource copies it to the next engine.
            if (PlaybackState is < PlaybackState.Initialized or >= PlaybackState.Faulted)
            {
                return;
            }
            if (player == null)
            {
                return;
            }
            EnqueueAction(() =>
            {
                // The lambda reads _volume when it runs, so if several sets are queued the engine
                // gets the latest stored value.
                player.Volume = _volume;
            });
        }
    }

    public override bool IsMuted { get => _isMuted; 
        set
        {
            _isMuted = value;
            if (PlaybackState is < PlaybackState.Initialized or >= PlaybackState.Faulted)
            {
                return;
            }
            // Local copy so the queued lambda uses the engine that existed at set time, even if
            // the field is replaced before the action runs.
            MediaEngineWrapper? player = this.player;
            if (player != null)
            {
                EnqueueAction(() =>
                {
                    player.Muted = _isMuted;
                });
            }
        } 
    }
    public override bool IsLooping { get => _isLooping;
        set 
        {
            // Unlike Volume and IsMuted, the field changes only after the state and engine checks
            // pass, so a rejected set leaves IsLooping unchanged.
            if (PlaybackState is < PlaybackState.Initialized or >= PlaybackState.Faulted)
            {
                return;
            }
            if (player == null)
            {
                RaiseError("Backend _mediaPlayer is already null.", null, null);
                return;
            }
            _isLooping = value;
            EnqueueAction(() =>
            {
                player.Loop = _isLooping;
            });
        } 
    }

    public override bool IsPlaying => player?.IsPlaying ?? false;
    public override MediaStatistics? Statistics => player?.Statistics;
    public override event EventHandler<NaturalSizeChangedEventArgs>? NaturalSizeChanged { add => _naturalSizeChanged += value; remove => _naturalSizeChanged -= value; }

    /// <summary>
    /// Rejects a repeated initialization, turns on multithread protection for the D3D11 device,
    /// then binds a new DXGI device manager to it; CheckError throws on a failed ResetDevice, so
    /// the state never reaches Initialized in that case.
    /// </summary>
    protected override async Task OnInitialize()
    {
        switch (PlaybackState)
        {
            case PlaybackState.Initializing:
            case PlaybackState.Initialized:
                RaiseError("Backend is already initializing or initialized.", null, null);
                return;
        }
        _device = GraphicsDeviceHolder.Current;

        var MT = _device.Device?.QueryInterface<ID3D11Multithread>();
        if (MT != null)
        {
            MT.SetMultithreadProtected(true);
            MT.Dispose();
        }
        _toDisposeQueue = new ConcurrentQueue<IDisposable>();

        _mfDXGIDeviceManager = MediaFactory.MFCreateDXGIDeviceManager();
        var res = _mfDXGIDeviceManager.ResetDevice(_device.Device!);
        res.CheckError();

        await ChangeStateAsync(PlaybackState.Initialized);
    }

    /// <summary>
    /// Maps each engine event to work: errors are raised at once, state changes are queued or run
    /// on the UI thread, and timing values go through RequestUpdate; event types not listed are
    /// ignored.
    /// </summary>
    private void OnEngineEvent(object? sender, EngineEventArgs message)
    {
        switch (message.EventType)
        {
            case MediaEngineEvent.Error:
                if (message is EngineErrorEventArgs mef)
                {
                    RaiseError(mef.Message, null, mef.Details);
                }
                return;
            case MediaEngineEvent.Play:
                // Play from the engine both resumes the renderer and sets Playing on the UI
                // thread, after any work already queued.
                EnqueueAwaitable(async () =>
                {
                    await InvokeOnUiAsync(() =>
                    {
                        SendMessage(new CommandMessage(HandlerCommand.Resume, null));
                        PlaybackState = PlaybackState.Playing;
                    });
                });
                return;
            case MediaEngineEvent.Pause:
                EnqueueAwaitable(async () =>
                {
                    await InvokeOnUiAsync(() =>
                    {
                        // Ignored unless currently Playing, so a pause reported after OnPause,
                        // Stop or Ended does not move the state back to Paused.
                        if (PlaybackState == PlaybackState.Playing)
                        {
                            SendMessage(new CommandMessage(HandlerCommand.Pause, null));
                            PlaybackState = PlaybackState.Paused;
                        }
                    });
                });
                return;
            case MediaEngineEvent.Playing:
                EnqueueAwaitable(async () =>
                {
                    await ChangeStateAsync(PlaybackState.Playing);
                });
                return;
            case MediaEngineEvent.CanPlay:
                PostToUi(() =>
                {
                    // The seekable flag is refreshed from the engine once it reports it can play.
                    SetField(ref _canSeek, CanSeek, CachedEventArgs.SeekableArgs);
                });
                return;
            case MediaEngineEvent.Seeked:
                // After a seek while paused, a step timer is started only if none exists, as in
                // the Position setter.
                if (PlaybackState != PlaybackState.Paused || _timer != null)
                {
                    return;
                }
                PostToUi(() =>
                {
                    _timer = DispatcherTimer.Run(() =>
                    {
                        if (PlaybackState == PlaybackState.Paused)
                        {
                            SendMessage(new CommandMessage(HandlerCommand.Step, null));
                        }
                        return PlaybackState == PlaybackState.Paused;
                    }, TimeSpan.FromMilliseconds(STEP_INTERVAL_MS), DispatcherPriority.Background);
                });
                return;
            case MediaEngineEvent.TimeUpdate:
                if (player == null)
                {
                    return;
                }
                // Statistics are always refreshed; the position is pushed only when the engine
                // knows its duration, and the NaturalSize flag is what makes ApplyUpdates re-read
                // it.
                var flags = UpdateFlags.Sizing;
                if (player.Duration.HasValue)
                {
                    SetPosition(TimeSpan.FromSeconds(player.CurrentTime));
                    flags |= UpdateFlags.NaturalSize;
                }
                RequestUpdate(flags);
                return;
            case MediaEngineEvent.Ended:
                // At the end of media the pipeline is dropped and the state becomes Ended; OnPlay
                // later rewinds from Ended.
                EnqueueAwaitable(ClosePipelineAsync);
                return;
            case MediaEngineEvent.DurationChange:
                if (player == null)
                {
                    return;
                }
                // The duration is read here and stored on the UI thread, where the property change
                // is raised.
                var dur = player.Duration;
                PostToUi(() =>
                {
                    SetField(ref _duration, dur, CachedEventArgs.DurationArgs);
                });
                return;
            case MediaEngineEvent.LoadedMetadata:
            case MediaEngineEvent.FormatChange:
                // New metadata or a format change re-reads the natural size and flags a pipeline
                // rebuild for the new size.
                EnqueueAwaitable(LoadAsync);
                return;
            case MediaEngineEvent.Progress:
            case MediaEngineEvent.BufferingStarted:
            case MediaEngineEvent.BufferingEnded:
                UpdateBuffering();
                return;
        }
    }

    /// <summary>
    /// Does nothing once Faulted or being disposed, leaving that teardown to OnUnInitialize; unlike
    /// ReleasePipeline, the registration is disposed at once instead of queued.
    /// </summary>
    private async Task ClosePipelineAsync()
    {
        switch (PlaybackState)
        {
            case PlaybackState.Faulted:
            case PlaybackState.Disposing:
            case PlaybackState.Disposed:
                return;
        }
        _producerCallbackRegistration?.Dispose();
        _producerCallbackRegistration = null;
        _producer = null;
        _consumer = null;

        await InvokeOnUiAsync(() =>
        {
            SendMessage(new CommandMessage(HandlerCommand.Clear, null));
            PlaybackState = PlaybackState.Ended;
        });
    }

    /// <summary>
    /// Called by the command queue through ConsumerProvider; returns null without an engine,
    /// otherwise writes pending frames first so the returned consumer holds the newest frame.
    /// </summary>
    private object? GetConsumer()
    {
        if (player == null)
        {
            return null;
        }
        RenderFrames();
        return _consumer;
    }

    private void RenderFrames()
    {
        try
        {
            // Disposals deferred by ReleasePipeline run here, before any new pipeline is built.
            var queue = _toDisposeQueue;
            if (queue != null)
            {
                while (queue.TryDequeue(out var dispose))
                {
                    dispose.Dispose();
                }
            }
            // When the rebuild yields no producer (RebuildPipeline re-sets the flag while not
            // playing), nothing is written on this pull.
            if (_rebuildPending)
            {
                _rebuildPending = false;
                RebuildPipeline();
                if (_producer == null)
                {
                    return;
                }
            }
            // A missing producer also triggers a rebuild, even when no rebuild was flagged.
            if (_producer == null)
            {
                RebuildPipeline();
            }
            if (player != null)
            {
                while (true)
                {
                    var engine = player;
                    // Loop exit: no engine, no device, not playing while not Paused, a state other than Playing or
                    // Paused, or no new frame. While Paused, a forced frame still passes once
                    // through _hasNewFrameAvailable, which is cleared right after so only one
                    // frame is pushed.
                    if (engine == null
                        || !engine.HasNewFrame && (PlaybackState != PlaybackState.Paused || !_hasNewFrameAvailable)
                        || (_device == null || !IsPlaying && PlaybackState != PlaybackState.Paused)
                        || PlaybackState != PlaybackState.Playing && PlaybackState != PlaybackState.Paused)
                    {
                        break;
                    }
                    // Cleared right after the exit check so a forced paused frame is written only
                    // once.
                    _hasNewFrameAvailable = false;

                    // Each kind needs the matching ResourceCreator type; if the producer was built
                    // for a different kind, the pull ends without writing.
                    switch (CurrentSourceKind)
                    {
                        case FrameSourceKind.Software:
                            if (_producer is not ResourceFactory<SoftwareFrameWriter, PixelSize>.ResourceCreator softwareCreator)
                            {
                                return;
                            }
                            // Acquire hands out a writer inside a scope; the frame is written at
                            // the natural size _size and the scope is left right after.
                            using (softwareCreator.Acquire(_size, out var softwareWriter))
                            {
                                softwareWriter.Write(engine, _size);
                            }
                            break;
                        case FrameSourceKind.Surface:
                            if (_producer is not ResourceFactory<SurfaceFrameWriter, PixelSize>.ResourceCreator surfaceCreator)
                            {
                                return;
                            }
                            using (surfaceCreator.Acquire(_size, out var surfaceWriter))
                            {
                                surfaceWriter.Write(engine, _size);
                            }
                            break;
                        case FrameSourceKind.Texture:
                            if (_producer is not ResourceFactory<TextureFrameWriter, PixelSize>.ResourceCreator textureCreator)
                            {
                                return;
                            }
                            using (textureCreator.Acquire(_size, out var textureWriter))
                            {
                                // The writer lock and device sync scope keep this write from
                                // overlapping other use of the writer or device; the shared
                                // surface is taken under keyed-mutex key 0 and handed back under
                                // key 1.
                                lock (textureWriter.SyncRoot)
                                {
                                    using (DeviceSync.DeviceSyncScope.Enter())
                                    {
                                        textureWriter.BeginFrame();
                                        var sharedSurface = textureWriter.SharedSurface;
                                        // The timeout is int.MaxValue milliseconds, so this call
                                        // blocks until key 0 is available.
                                        sharedSurface.KeyedMutex?.AcquireSync(0ul, int.MaxValue);
                                        var released = false;
                                        try
                                        {
                                        if (sharedSurface != null)
                                        {
                                            var dxgiSurface = sharedSurface.DxgiSurface;
                                            if (dxgiSurface != null)
                                            {
                                                // Copies the engine's current frame into the shared
                                                // DXGI surface, scaled to _size.
                                                engine.TransferFrame(dxgiSurface, _size);
                                                sharedSurface.KeyedMutex?.ReleaseSync(1ul);
                                                released = true;
                                                textureWriter.Pipeline.Fence?.Signal(1);
                                                textureWriter.EndFrame();
                                                textureWriter.Pipeline.Fence?.Wait(0);
                                            }
                                        }
                                        }
                                        finally
                                        {
                                            // If no transfer took place, because the surface or
                                            // its DXGI surface was null or TransferFrame threw,
                                            // the mutex is still released and the frame still
                                            // ended.
                                            if (!released)
                                            {
                                                sharedSurface?.KeyedMutex?.ReleaseSync(1ul);
                                                textureWriter.EndFrame();
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                    }
                    // With kind None the switch writes nothing, so without this exit the loop
                    // could repeat without progress.
                    if (CurrentSourceKind == FrameSourceKind.None)
                    {
                        break;
                    }
                    // While paused, a step timer is ensured; this one sends Step on every tick and
                    // stops once the state leaves Paused.
                    if (PlaybackState == PlaybackState.Paused)
                    {
                        if (_timer == null)
                        {
                            _timer = DispatcherTimer.Run(() =>
                            {
                                SendMessage(new CommandMessage(HandlerCommand.Step, null));
                                return PlaybackState == PlaybackState.Paused;
                            }, TimeSpan.FromMilliseconds(STEP_INTERVAL_MS), DispatcherPriority.Background);
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Reads the natural size into _size, then on the UI thread announces HasVideo, clears the
    /// renderer, raises NaturalSizeChanged (ToSize(1d): 1920x1080 pixels become a 1920x1080 size),
    /// restarts or steps the renderer, and finally flags a rebuild for the new size.
    /// </summary>
    private async Task LoadAsync()
    {
        if (player == null)
        {
            return;
        }
        _size = player.NaturalSize;

        await InvokeOnUiAsync(() =>
        {
            RaisePropertyChanged(CachedEventArgs.HasVideoArgs);
            SendMessage(new CommandMessage(HandlerCommand.Clear, null));
            _naturalSizeChanged?.Invoke(this, new NaturalSizeChangedEventArgs(_size.ToSize(1d)));
            if (IsPlaying)
            {
                SendMessage(new CommandMessage(HandlerCommand.Start, null));
            }
            if (PlaybackState == PlaybackState.Paused)
            {
                SendMessage(new CommandMessage(HandlerCommand.Step, null));
            }
        });
        await MarkRebuildAsync();
    }

    /// <summary>
    /// Only sets the flag and returns a completed task, so it can be passed to EnqueueAwaitable;
    /// the rebuild itself happens on the next frame pull.
    /// </summary>
    private Task MarkRebuildAsync()
    {
        _rebuildPending = true;
        return Task.CompletedTask;
    }

    /// <summary>
    /// While not playing, the rebuild is deferred by re-setting the flag; otherwise the old pair is
    /// queued for disposal and a new producer/consumer pair is built for the current kind and size.
    /// </summary>
    private void RebuildPipeline()
    {
        if (!IsPlaying)
        {
            _rebuildPending = true;
            return;
        }
        ReleasePipeline();
        object? producer = null;
        object? consumer = null;
        if (player != null)
        {
            switch (CurrentSourceKind)
            {
                case FrameSourceKind.Software:
                    var pixelPipeline = new PixelBufferPipeline(_size, _device);
                    producer = pixelPipeline.Producer;
                    consumer = pixelPipeline.Consumer;
                    break;
                case FrameSourceKind.Surface:
                    var surfacePipeline = new SurfacePipeline(_size, _device);
                    producer = surfacePipeline.Producer;
                    consumer = surfacePipeline.Consumer;
                    break;
                case FrameSourceKind.Texture:
                    var texturePipeline = new TexturePipeline(_size, _device);
                    producer = texturePipeline.Producer;
                    consumer = texturePipeline.Consumer;
                    break;
            }
            // One registration owns both halves, so ReleasePipeline and ClosePipelineAsync dispose
            // them together; for kind None both stay null and nothing is disposed.
            _producerCallbackRegistration = ActionDisposable.Create(() =>
            {
                (producer as IDisposable)?.Dispose();
                (consumer as IDisposable)?.Dispose();
            });
            _producer = producer;
            _consumer = consumer;
        }
    }

    /// <summary>
    /// Stopped or Ended media is rewound to 0 before playing; LoadAsync runs first when no pipeline
    /// registration exists. The state itself becomes Playing later, through the engine's Play and
    /// Playing events.
    /// </summary>
    protected override async Task OnPlay()
    {
        switch (PlaybackState)
        {
            case <= PlaybackState.Initialized:
            case PlaybackState.Playing:
                return;
            case PlaybackState.Ready:
            case PlaybackState.Paused:
            case PlaybackState.Stopped:
            case PlaybackState.Ended:
                try
                {
                    // The paused step timer is stopped before playback resumes.
                    _timer?.Dispose();
                    _timer = null;
                    if (PlaybackState is PlaybackState.Stopped or PlaybackState.Ended)
                    {
                        player!.Stop();
                        player.CurrentTime = 0d;
                    }
                    if (_producerCallbackRegistration == null)
                    {
                        await LoadAsync();
                    }
                    player!.Play();
                    await InvokeOnUiAsync(() =>
                    {
                        SendMessage(new CommandMessage(HandlerCommand.Resume, null));
                    });
                } catch(Exception ex)
                {
                    RaiseError(ex.Message, ex, null);
                }
                break;
            default:
                RaiseError($"Cannot play in current state {PlaybackState}", null, null);
                break;
        }
    }

    /// <summary>
    /// The UI part stops the old timer, sends Pause, sets Paused and posts a fresh step timer; the
    /// engine is paused only afterwards, so its Pause event finds the state already Paused and does
    /// nothing.
    /// </summary>
    protected override async Task OnPause()
    {
        switch(PlaybackState)
        {
            case <= PlaybackState.Initialized:
            case PlaybackState.Paused:
            case PlaybackState.Stopped:
            case PlaybackState.Ended:
                return;

            case PlaybackState.Playing:
                try
                {
                    await InvokeOnUiAsync(() =>
                    {
                        _timer?.Dispose();
                        _timer = null;

                        SendMessage(new CommandMessage(HandlerCommand.Pause, null));
                        PlaybackState = PlaybackState.Paused;

                        PostToUi(() =>
                        {
                            _timer = DispatcherTimer.Run(() =>
                            {
                                if (PlaybackState == PlaybackState.Paused)
                                {
                                    SendMessage(new CommandMessage(HandlerCommand.Step, null));
                                }
                                return PlaybackState == PlaybackState.Paused;
                            }, TimeSpan.FromMilliseconds(STEP_INTERVAL_MS), DispatcherPriority.Background);
                        });
                    });

                    player!.Pause();
                } catch (Exception ex)
                {
                    RaiseError(ex.Message, ex, null);
                }
                break;

            default:
                RaiseError($"Cannot pause in current state {PlaybackState}", null, null);
                break;
        }
    }

    /// <summary>
    /// The state is set to Stopped and the renderer cleared before the engine stops; the pipeline
    /// is only queued for disposal, and Position is re-announced so bindings pick up the stopped
    /// position.
    /// </summary>
    protected override async Task OnStop()
    {
        switch (PlaybackState)
        {
            case <= PlaybackState.Initialized:
            case PlaybackState.Stopped:
            case PlaybackState.Ended:
                return;

            case PlaybackState.Playing:
            case PlaybackState.Paused:
                try
                {
                    _timer?.Dispose();
                    _timer = null;

                    await InvokeOnUiAsync(() =>
                    {
                        PlaybackState = PlaybackState.Stopped;
                        SendMessage(new CommandMessage(HandlerCommand.Clear, null));
                    });
                    ReleasePipeline();
                    player!.Stop();
                    RaisePropertyChangedOnUi(CachedEventArgs.PositionArgs);
                } catch (Exception ex)
                {
                    RaiseError(ex.Message, ex, null);
                }
                break;

            default:
                RaiseError($"Cannot stop in current state {PlaybackState}", null, null);
                break;
        }
    }

    /// <summary>
    /// Buffering values are read from the engine, and their change notifications are sent later
    /// through ApplyUpdates with the Visual flag.
    /// </summary>
    private void UpdateBuffering()
    {
        SetBuffering(player?.CanPause ?? false);
        SetBufferProgress(player?.BufferProgress);
        RequestUpdate(UpdateFlags.Visual);
    }

    /// <summary>
    /// Flags map to notifications: NaturalSize re-reads the position, Visual raises buffer progress
    /// and buffering, and Sizing raises statistics.
    /// </summary>
    protected override void ApplyUpdates(UpdateFlags flags)
    {
        if (flags.HasFlag(UpdateFlags.NaturalSize))
        {
            SetField(ref _position, GetPosition(), CachedEventArgs.PositionArgs);
        }
        if (flags.HasFlag(UpdateFlags.Visual))
        {
            RaisePropertyChanged(CachedEventArgs.BufferProgressArgs);
            RaisePropertyChanged(CachedEventArgs.BufferingArgs);
        }
        if (flags.HasFlag(UpdateFlags.Sizing))
        {
            RaisePropertyChanged(CachedEventArgs.StatisticsArgs);
        }
    }

    protected override Task OnRelease()
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Checks the source type, then releases the old pipeline, flags a rebuild, clears the renderer
    /// and replaces the engine; the state becomes Opening only after SetSource succeeds.
    /// </summary>
    protected override async Task OnSetSource(MediaSource source)
    {
        if (source == null)
        {
            RaiseError("Source cannot be null.", null, null);
            return;
        }
        switch (source)
        {
            case not UriSource and not StreamSource and not StorageFileSource:
                RaiseError("MediaFoundation Backend only supports UriSource, StreamSource and StorageFileSource media sources at the moment.", null, null);
                return;
        }
        // Returns silently, with no error, when not yet initialized or already faulted or
        // disposing.
        if (PlaybackState is < PlaybackState.Initialized or >= PlaybackState.Faulted)
        {
            return;
        }

        ReleasePipeline();
        _rebuildPending = true;

        await DispatchMessage(new CommandMessage(HandlerCommand.Clear, null));

        // The device manager is recreated only when an engine already existed; the first source
        // uses the one created in OnInitialize.
        if (player != null)
        {
            // The old engine is unsubscribed before disposal so its remaining events no longer
            // reach OnEngineEvent.
            player.EngineEvent -= OnEngineEvent;
            player.Dispose();
            _mfDXGIDeviceManager?.Dispose();
            _mfDXGIDeviceManager = MediaFactory.MFCreateDXGIDeviceManager();
            _mfDXGIDeviceManager.ResetDevice(_device!.Device!).CheckError();
        }
        player = new MediaEngineWrapper(_mfDXGIDeviceManager);
        player.EngineEvent += OnEngineEvent;

        try
        {
            // Volume, mute and looping are applied before SetSource so the stored values take effect from
            // the first sample of the new source.
            player.Volume = _volume;
            player.Muted = _isMuted;
            player.Loop = _isLooping;
            player.SetSource(source);
            await InvokeOnUiAsync(() =>
            {
                PlaybackState = PlaybackState.Opening;
                SetMediaSource(source);
            });
        }
        catch (Exception ex)
        {
            RaiseError(ex.Message, ex, null);
        }
    }

    /// <summary>
    /// Replaces the renderer for a new target visual: the old one gets a Dispose command, the new
    /// one is subscribed to RuntimeChanged and started if playing. The forced-frame flag lets a
    /// paused video show one frame on the new visual, and LoadAsync then re-announces the size and
    /// flags a rebuild.
    /// </summary>
    private async Task AttachAsync()
    {
        if (TargetVisual == null)
        {
            return;
        }
        if (Renderer != null)
        {
            Renderer.RuntimeChanged -= OnRuntimeChanged;
            SendMessage(new CommandMessage(HandlerCommand.Dispose, null));
        }
        CreateRenderer();
        if (Renderer != null)
        {
            Renderer.RuntimeChanged += OnRuntimeChanged;
            UpdateCustomVisual();
            await InvokeOnUiAsync(() =>
            {
                if (IsPlaying)
                {
                    SendMessage(new CommandMessage(HandlerCommand.Start, null));
                }
            });
        }
        _hasNewFrameAvailable = true;
        await LoadAsync();
    }

    protected override void OnTargetVisualChanged()
    {
        base.OnTargetVisualChanged();
        // Posted to the UI thread, so AttachAsync runs after the base handling has finished.
        Dispatcher.UIThread.Post(async () =>
        {
            await AttachAsync();
        }, default(DispatcherPriority));
    }

    /// <summary>
    /// Repeated reports of the same kind are ignored; a real change flags a rebuild through the
    /// queue, ordered after work already queued.
    /// </summary>
    private void OnRuntimeChanged(object? sender, CommandQueue.RuntimeChangedEventArgs e)
    {
        if (e.Kind == _runtimeKind)
        {
            return;
        }
        _runtimeKind = e.Kind;
        EnqueueAwaitable(MarkRebuildAsync);
    }

    /// <summary>
    /// The registration is queued, not disposed, so disposal happens on the next frame pull or
    /// during OnUnInitialize; clearing the fields makes RenderFrames rebuild before writing again.
    /// </summary>
    private void ReleasePipeline()
    {
        var dispose = _producerCallbackRegistration;
        if (dispose != null)
        {
            _toDisposeQueue?.Enqueue(dispose);
        }
        _producerCallbackRegistration = null;
        _producer = null;
        _consumer = null;
    }

    /// <summary>
    /// Teardown order: stop the timer and set Disposing on the UI thread, dispose the engine,
    /// dispose the renderer, drain deferred disposals, drop the current pair, device and device
    /// manager, and set Disposed last. An exception raises an error and skips the remaining steps,
    /// so the state can stay at Disposing.
    /// </summary>
    protected override async Task OnUnInitialize()
    {
        try
        {
            if (Renderer != null)
            {
                Renderer.RuntimeChanged -= OnRuntimeChanged;
            }
            await InvokeOnUiAsync(() =>
            {
                _timer?.Dispose();
                _timer = null;
                PlaybackState = PlaybackState.Disposing;
                SendMessage(new CommandMessage(HandlerCommand.Clear, null));
            });

            if (player != null)
            {
                player.EngineEvent -= OnEngineEvent;
                player.Dispose();
            }
            // With the field null, GetConsumer returns null from here on.
            player = null;

            await DispatchMessage(new CommandMessage(HandlerCommand.Dispose, null));

            var queue = _toDisposeQueue;
            if (queue != null)
            {
                while (queue.TryDequeue(out var dispose))
                {
                    dispose.Dispose();
                }
            }

            _producerCallbackRegistration?.Dispose();
            _producerCallbackRegistration = null;
            _producer = null;
            _consumer = null;
            _device = null;
            _mfDXGIDeviceManager?.Dispose();
            _mfDXGIDeviceManager = null;

            await InvokeOnUiAsync(() =>
            {
                SetMediaSource(null);
                PlaybackState = PlaybackState.Disposed;
            });
        }
        catch (Exception ex)
        {
            RaiseError(ex.Message, ex, null);
        }
    }
}
