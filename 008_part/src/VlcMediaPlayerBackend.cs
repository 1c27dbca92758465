/*
 * Plays media through a native VLC player and shows its video in an Avalonia composition visual. A
 * shared VLC library instance is created once per process; each backend takes a pooled or new
 * player, registers native video callbacks, and turns player events into queued work that updates
 * bindable properties on the UI thread. Native callbacks write decoded BGRA frames into bitmaps
 * from a frame writer, and handler messages tell the custom visual to update, start, pause, resume
 * or clear. A generation counter, bumped whenever the media is replaced, lets queued event work
 * from the previous media be dropped.
 */
using Avalonia;
using Avalonia.Media.Imaging;
using Avalonia.Logging;
using Avalonia.Media;
using Avalonia.Platform;
using Avalonia.Rendering.Composition;
using Avalonia.Threading;
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

internal partial class VlcMediaPlayerBackend : MediaBackend<StateActions>, System.IDisposable
{
    /// <summary>
    /// Size of the pooled buffer that formatted native log lines are written into; longer lines are
    /// cut to one byte less than this and get an ellipsis.
    /// </summary>
    const int MaxVlcLogMessageLength = 8 * 1024;
    /// <summary>
    /// Shared native library instance, created once in the static constructor and used by every
    /// backend to create players.
    /// </summary>
    static readonly VlcLibrary? vlc;
    private static readonly string[]? vlcArgs;
    /// <summary>
    /// Held in a static field so the delegate passed to native code stays reachable for as long as
    /// VLC may call it.
    /// </summary>
    static readonly LogHandler logCallback;
    /// <summary>
    /// Players released by Dispose are parked here, and OnInitialize takes one from here before
    /// creating a new one.
    /// </summary>
    static readonly ConcurrentBag<VlcPlayer> _staleVlcInstances = new();

    private EventHandler<Avalonia.Media.NaturalSizeChangedEventArgs>? _naturalSizeChanged;
    private MediaSource? _source;
    /// <summary>
    /// Number of frames still to be shown while not playing, so a seek while paused can show the
    /// new picture; reset to _pauseDelay by seeks and time or position events, and counted down in
    /// OnDisplayFrame.
    /// </summary>
    private int _framesDecoded;
    private TimeSpan _position;
    private bool _isMuted;
    private volatile bool _isLooping;
    private bool _hasVideo;
    private TimeSpan? _duration;
    private double? _bufferingProgress;
    private VlcPlayer? _vlcMediaPlayer;
    private VlcMedia? _vlcMedia;
    /// <summary>
    /// Incremented whenever the media is replaced; event work captures it when queued and does
    /// nothing if it has changed by the time it runs.
    /// </summary>
    private int _generationMarker;
    private VideoPresentation? _videoPresentation;
    /// <summary>
    /// True once the host visual has been sent the current presentation's frame source; reset
    /// whenever a new presentation is created.
    /// </summary>
    private bool _videoFrameProviderAttached;
    /// <summary>
    /// Framebuffer lock and writer feedback taken in LockVideoSurface and released in
    /// UnlockVideoSurface, kept in fields because the two calls are separate native callbacks.
    /// </summary>
    private ILockedFramebuffer? _vlcVideoOutputLock;
    private IDisposable? _vlcVideoBufferFeedback;
    private bool _canSeek;
    private volatile VideoContext? _videoContext;
    private CompositionCustomVisual? _host;
    /// <summary>
    /// Created only for file-scheme media and completed by OnMediaParsed on any parse result, so
    /// waiters finish even when parsing fails.
    /// </summary>
    private TaskCompletionSource? _mediaParseCompletion;
    private volatile bool _isMediaParsed;
    private bool _isBuffering;
    private LockDelegate? _lockCallback;
    private UnlockDelegate? _unlockCallback;
    private DisplayDelegate? _displayCallback;
    private FormatDelegate? _formatCallback;
    private CleanupDelegate? _cleanupCallback;
    private int _previousPlayState;
    /// <summary>
    /// Pin the callback delegates handed to the native player so they stay alive until Dispose
    /// frees them.
    /// </summary>
    private GCHandle _lockHandle, _unlockHandle, _displayHandle, _formatHandle, _cleanupHandle;
    private BufferingTracker? _bufferingTracker;
    private Size? _naturalSize;
    /// <summary>
    /// Natural size at the last full pass through ProvideVideoFrame; when it still equals
    /// _naturalSize and the host is unchanged, only ApplyTickState runs.
    /// </summary>
    private Size? _lastTickNaturalSize;
    private bool _disposed;
    /// <summary>
    /// Number of frames shown after a seek or time change while not playing.
    /// </summary>
    private readonly int _pauseDelay = 10;
    private double _volume = 1.0;

    public VlcMediaPlayerBackend()
    {
    }

    /// <summary>
    /// Builds renderer state actions that wrap the given enter and exit callbacks.
    /// </summary>
    protected override StateActions CreateRendererCore(Action enterAction, Action exitAction)
    {
        return new StateActions(enterAction, exitAction);
    }

    protected override StateActions CreateExplicitRenderer()
    {
        return new StateActions();
    }

    /// <summary>
    /// On Windows, Linux and macOS the list is replaced with the platform's options, and Windows
    /// and Linux also pick an audio output; on any other platform the initial one-entry list is
    /// kept. A configured log verbosity above zero adds a verbose flag, otherwise the quiet flag is
    /// added, and any configured extra arguments are appended last.
    /// </summary>
    public static string[] BuildOptions()
    {
        List<string> args = [""];
        //Windows
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            args =
            [
                "--no-video-title",
                "--no-sub-autodetect-file",
                "--aout=directsound",
            ];
        }
        //Linux
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
        {
            args =
            [
                "--no-video-title",
                "--no-sub-autodetect-file",
                "--aout=alsa",
            ];
        }
        //macOS
        if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
        {
            args =
            [
                "--no-video-title",
                "--no-sub-autodetect-file"
            ];
        }

        // For example a verbosity of 2 adds "--verbose=2"; a verbosity of 0 or no configuration
        // adds "--quiet".
        if (MediaPlayerConfiguration.Current?.VlcOptions is { LogVerbosity: > 0 } vlcOptions)
        {
            args.Add($"--verbose={vlcOptions.LogVerbosity}");
        }
        else
        {
            args.Add("--quiet");
        }

        if (MediaPlayerConfiguration.Current?.VlcOptions is { AdditionalArgs.Length: > 0 } vlcOptionsWithArgs)
        {
            args.AddRange(vlcOptionsWithArgs.AdditionalArgs);
        }
        return args.ToArray();
    }

    /// <summary>
    /// Runs once before first use: loads the native library if needed, builds the options once so
    /// AttachMedia can reuse them per media, creates the shared library and routes its log output
    /// through OnVlcLog.
    /// </summary>
    static unsafe VlcMediaPlayerBackend()
    {
        if (!LibraryLoader.IsLoaded)
        {
            LibraryLoader.Load();
        }
        vlcArgs = BuildOptions();
        vlc = new VlcLibrary(vlcArgs);
        logCallback = new LogHandler(OnVlcLog);
        CallbackRegistrar.SetLogCallback(vlc.Handle, logCallback, null);
    }

    /// <summary>
    /// Called by native code for each log line; lines that format to nothing or only whitespace are
    /// dropped, the rest are trimmed and logged with the mapped level.
    /// </summary>
    private static unsafe void OnVlcLog(void* data, VlcLogLevel level, VlcLogContext* context, byte* format, void* args)
    {
        var message = ReadVlcString(format, (nint)args);
        if (string.IsNullOrWhiteSpace(message))
        {
            return;
        }

        MediaPlayerLogDispatcher.Log(GetLogLevel(level), "Vlc.Native", message.Trim(), null, null, null);
    }

    //Windows VLC log formats are plain C strings; Linux/macOS are assumed UTF-8.
    private static unsafe string? ReadVlcString(byte* format, nint args)
    {
        // A null format pointer gives null, which OnVlcLog treats as an empty message.
        if (format == null)
        {
            return null;
        }

        // The rented array may be larger than requested, but only MaxVlcLogMessageLength bytes are
        // offered to the formatter, and the array is cleared on return.
        var buffer = ArrayPool<byte>.Shared.Rent(MaxVlcLogMessageLength);
        try
        {
            fixed (byte* bytes = buffer)
            {
                // The platform binding expands the printf-style format with the native argument
                // list into the buffer and returns the full length it needed.
                var length = RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
                    ? WindowsBindings.FormatMessage(bytes, (nuint)MaxVlcLogMessageLength, format, args)
                    : PosixBindings.FormatMessage(bytes, (nuint)MaxVlcLogMessageLength, format, args);
                // When formatting fails or yields nothing, the unformatted format string is
                // returned as UTF-8 text instead.
                if (length <= 0)
                {
                    return Marshal.PtrToStringUTF8((IntPtr)format);
                }

                // One byte is held back for the terminator; for example a 10000-byte message gives
                // copyLength 8191 and, since 10000 is at least 8192, the text gets "..." appended.
                var copyLength = Math.Min(length, MaxVlcLogMessageLength - 1);
                var value = RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
                    ? Marshal.PtrToStringAnsi((IntPtr)bytes, copyLength)
                    : System.Text.Encoding.UTF8.GetString(new ReadOnlySpan<byte>(bytes, copyLength));
                if (length >= MaxVlcLogMessageLength && !string.IsNullOrWhiteSpace(value))
                {
                    value += "...";
                }
                return value;
            }
        }
        finally
        {
            ArrayPool<byte>.Shared.Return(buffer, clearArray: true);
        }
    }

    /// <summary>
    /// Notice maps to Information, and any level not listed, including trace-like ones, falls back
    /// to Debug.
    /// </summary>
    private static LogEventLevel GetLogLevel(VlcLogLevel level) => level switch
    {
        VlcLogLevel.Debug => LogEventLevel.Debug,
        VlcLogLevel.Notice => LogEventLevel.Information,
        VlcLogLevel.Warning => LogEventLevel.Warning,
        VlcLogLevel.Error => LogEventLevel.Error,
        _ => LogEventLevel.Debug
    };

    public override event EventHandler<Avalonia.Media.NaturalSizeChangedEventArgs>? NaturalSizeChanged
    {
        // Lock-free add: combines the handler into a snapshot and retries if another thread
        // changed the field between the read and the compare-exchange.
        add
        {
            var previous = _naturalSizeChanged;
            EventHandler<NaturalSizeChangedEventArgs>? comparand;
            do
            {
                comparand = previous;
                var updated = (EventHandler<NaturalSizeChangedEventArgs>?)Delegate.Combine(comparand, value);
                previous = Interlocked.CompareExchange(ref _naturalSizeChanged, updated, comparand);
            } while (previous != comparand);
        }
        // Lock-free remove using the same retry loop as add.
        remove
        {
            var previous = _naturalSizeChanged;
            EventHandler<NaturalSizeChangedEventArgs>? comparand;
            do
            {
                comparand = previous;
                var updated = (EventHandler<NaturalSizeChangedEventArgs>?)Delegate.Remove(comparand, value);
                previous = Interlocked.CompareExchange(ref _naturalSizeChanged, updated, comparand);
            } while (previous != comparand);
        }
    }

    public override MediaSource? Source
    {
        get => _source;
    }

    private void SetSource(MediaSource? value)
    {
        SetField(ref _source, value, CachedEventArgs.SourceArgs);
    }

    public override TimeSpan Position
    {
        get => _position;
        // Ignored unless a player exists, a duration is known and the state is Prepared, Playing
        // or Paused.
        set
        {
            var canApply = _vlcMediaPlayer != null && Duration.HasValue;
            if (canApply)
            {
                canApply = PlaybackState is PlaybackState.Prepared or PlaybackState.Playing or PlaybackState.Paused;
            }
            if (canApply)
            {
                _position = value;
                // VLC takes position as a fraction of the length; for example 30 s of a 120 s
                // media gives 0.25.
                _vlcMediaPlayer!.Position = (float)(_position.TotalSeconds / Duration!.Value.TotalSeconds);
                // Lets OnDisplayFrame show the frames decoded at the new position even while
                // paused.
                _framesDecoded = _pauseDelay;
            }
        }
    }

    public override TimeSpan? Duration
    {
        get => _duration;
    }

    public override bool IsBuffering
    {
        get => _isBuffering;
    }

    public override bool CanSeek
    {
        get => _canSeek;
    }

    public override double? BufferingProgress
    {
        get => _bufferingProgress;
    }

    public override bool IsPlaying
    {
        get => PlaybackState == PlaybackState.Playing;
    }

    //volume: 0.0←→1.0
    public override double Volume
    {
        get => _volume;
        // The value is always stored, but it reaches the player only when unmuted and the state
        // lies between Initialized and Ended, so IsMuted can restore it later.
        set
        {
            _volume = value;
            if (_isMuted)
            {
                return;
            }

            var state = PlaybackState;
            if (state < PlaybackState.Initialized || state > PlaybackState.Ended)
            {
                return;
            }

            if (_vlcMediaPlayer is not { } vlcMediaPlayer)
            {
                RaiseError("Backend _vlcMediaPlayer is already null.", null, null);
                return;
            }

            // The player uses a 0 to 100 integer scale; for example 0.75 becomes 75 and 0.999
            // truncates to 99.
            vlcMediaPlayer.Volume = (int)(_volume * 100);
        }
    }

    public override bool IsLooping
    {
        get => _isLooping;
        set
        {
            if (_isLooping == value)
            {
                return;
            }

            _isLooping = value;
            // Switching looping off resets the stored previous play state to 0.
            if (!value)
            {
                Interlocked.Exchange(ref _previousPlayState, 0);
            }
            RaisePropertyChanged(CachedEventArgs.LoopingArgs);
        }
    }

    public override bool IsMuted
    {
        get => _isMuted;
        set
        {
            // Outside the Initialized to Ended range the request is dropped without changing
            // _isMuted.
            var state = PlaybackState;
            if (state < PlaybackState.Initialized || state > PlaybackState.Ended)
            {
                return;
            }

            if (_vlcMediaPlayer is not { } vlcMediaPlayer)
            {
                RaiseError("Backend _vlcMediaPlayer is already null.", null, null);
                return;
            }

            _isMuted = value;
            if (_isMuted)
            {
                // Muting sets the player volume to 0 while _volume keeps the level restored on
                // unmute.
                vlcMediaPlayer.Volume = 0;
                return;
            }
            vlcMediaPlayer.Volume = (int)(_volume * 100);
        }
    }

    internal VideoSurface? VideoTarget
    {
        get => null;
    }

    public override MediaStatistics? Statistics
    {
        get => null;
    }

    /// <summary>
    /// Error reports do not stop the method: the state still moves to Initialized after a failure.
    /// </summary>
    protected override async Task OnInitialize()
    {
        if (vlc is null)
        {
            RaiseError("VLC is not initialized.", null, null);
            return;
        }

        await ChangeStateAsync(PlaybackState.Initializing);
        try
        {
            // Reuses a player parked by an earlier Dispose, so native players are not recreated
            // for every backend.
            if (!_staleVlcInstances.TryTake(out _vlcMediaPlayer))
            {
                _vlcMediaPlayer = vlc.CreatePlayer();
            }

            // The delegates are kept in fields and pinned with GCHandles because native code keeps
            // calling them after this method returns; Dispose clears the callbacks before freeing
            // the handles.
            _lockCallback = LockVideoSurface;
            _unlockCallback = UnlockVideoSurface;
            _displayCallback = OnDisplayFrame;
            _formatCallback = SetupVideoFormat;
            _cleanupCallback = OnVideoCleanup;
            _lockHandle = GCHandle.Alloc(_lockCallback);
            _unlockHandle = GCHandle.Alloc(_unlockCallback);
            _displayHandle = GCHandle.Alloc(_displayCallback);
            _formatHandle = GCHandle.Alloc(_formatCallback);
            _cleanupHandle = GCHandle.Alloc(_cleanupCallback);

            _vlcMediaPlayer.StateChanged += OnStateChanged;
            _vlcMediaPlayer.PositionChanged += OnPositionChanged;
            _vlcMediaPlayer.StatisticsUpdated += OnStatisticsUpdated;
            _vlcMediaPlayer.TimeChanged += OnTimeChanged;
            _vlcMediaPlayer.SeekableChanged += OnSeekableChanged;
            _vlcMediaPlayer.LengthChanged += OnLengthChanged;
            _vlcMediaPlayer.Buffering += OnBuffering;
            _vlcMediaPlayer.SetVideoCallbacks(_lockCallback, _unlockCallback, _displayCallback, IntPtr.Zero);
            _vlcMediaPlayer.SetVideoFormatCallbacks(_formatCallback, _cleanupCallback);
        }
        catch (Exception e)
        {
            RaiseError(e.Message, null, null);
        }
        await ChangeStateAsync(PlaybackState.Initialized);
    }

    /// <summary>
    /// Native cleanup callback for the video format; the reset is queued rather than run on the
    /// native thread.
    /// </summary>
    private unsafe void OnVideoCleanup(void* opaque)
    {
        EnqueueAwaitable(ResetAsync);
    }

    private async Task ResetAsync()
    {
        // Position and the has-video flag are cleared only if the player has actually stopped, not
        // when cleanup comes from a format change during playback.
        if (_vlcMediaPlayer is { State: PlayerState.Stopped or PlayerState.Stopping })
        {
            await InvokeOnUiAsync(() =>
            {
                SetField(ref _position, TimeSpan.Zero, CachedEventArgs.PositionArgs);
                SetField(ref _hasVideo, false, CachedEventArgs.HasVideoArgs);
            });
        }
    }

    private void OnStatisticsUpdated(object? sender, EventArgs args)
    {
        // Captures the generation when the event fires so the queued work can tell if the media
        // was replaced before it ran; the other player event handlers follow the same pattern.
        var generation = Volatile.Read(ref _generationMarker);
        Enqueue(() =>
        {
            if (generation != Volatile.Read(ref _generationMarker))
            {
                return Task.CompletedTask;
            }
            RaisePropertyChangedOnUi(CachedEventArgs.StatisticsArgs);
            return Task.CompletedTask;
        });
    }

    /// <summary>
    /// Validates the source and state, stops any active playback, tears down the video output of
    /// the previous media, builds new native media for the source type, and only then publishes
    /// SourceSet and the new source on the UI thread.
    /// </summary>
    protected override async Task OnSetSource(MediaSource inSource)
    {
        if (inSource == null)
        {
            RaiseError("Source cannot be null.", null, null);
            return;
        }
        if (inSource is not (UriSource or StreamSource or StorageFileSource))
        {
            RaiseError("VLC Backend only supports UriSource, StreamSource and StorageFileSource media sources at the moment.", null, null);
            return;
        }

        var state = PlaybackState;
        if (state < PlaybackState.Initialized || state > PlaybackState.Ended)
        {
            RaiseError("The backend is in an invalid state to set a media source.", null, null);
            return;
        }
        if (_vlcMediaPlayer == null || vlc == null)
        {
            RaiseError("Backend _vlcMediaPlayer is null.", null, null);
            return;
        }

        // A media that is loaded, playing, paused or ended is stopped first and the state becomes
        // Stopped before the media is swapped.
        if (PlaybackState is PlaybackState.Prepared or PlaybackState.Playing or PlaybackState.Paused or PlaybackState.Ended)
        {
            if (_vlcMediaPlayer.State is not (PlayerState.NothingSpecial or PlayerState.Stopped))
            {
                _vlcMediaPlayer.Stop();
            }
            await ChangeStateAsync(PlaybackState.Stopped);
        }

        // The generation bump makes any queued event work from the old media a no-op, and clearing
        // the context and presentation makes the next format callback build new ones for the new
        // video.
        Interlocked.Increment(ref _generationMarker);
        _vlcVideoOutputLock?.Dispose();
        _vlcVideoOutputLock = null;
        _vlcVideoBufferFeedback?.Dispose();
        _vlcVideoBufferFeedback = null;
        _videoPresentation?.FrameWriter.Dispose();
        _videoPresentation = null;
        _videoFrameProviderAttached = false;
        _videoContext = null;

        try
        {
            VlcMedia? newMedia = null;
            var oldMedia = _vlcMedia;
            // Handlers are detached before disposal so the old media cannot raise errors or parse
            // results against the new one.
            if (oldMedia != null)
            {
                oldMedia.StateChanged -= OnMediaError;
                oldMedia.ParsedChanged -= OnMediaParsed;
                oldMedia.StopParse();
                oldMedia.Dispose();
                _vlcMedia = null;
            }

            switch (inSource)
            {
                case UriSource uriSource:
                    newMedia = _vlcMediaPlayer.Library.CreateMedia(uriSource.Source.ToString());
                    break;
                case StreamSource streamSource:
                    newMedia = _vlcMediaPlayer.Library.CreateMediaFromStream(streamSource.TargetStream);
                    break;
                case StorageFileSource storageFileSource:
                    // Priority 0 reads the file through an opened stream; other priorities hand
                    // VLC the file's absolute URI and fail with an error when it is empty.
                    if (storageFileSource.Priority == 0)
                    {
                        var library = _vlcMediaPlayer.Library;
                        var stream = await storageFileSource.Source.OpenReadAsync();
                        newMedia = library.CreateMediaFromStream(stream);
                    }
                    else
                    {
                        var uri = storageFileSource.Source.Path?.AbsoluteUri;
                        if (string.IsNullOrWhiteSpace(uri))
                        {
                            RaiseError("StorageFileSource URI is empty.", null, null);
                            return;
                        }
                        newMedia = _vlcMediaPlayer.Library.CreateMedia(uri);
                    }
                    break;
                default:
                    RaiseError("Unsupported source type.", null, null);
                    return;
            }

            if (newMedia == null)
            {
                throw new NullReferenceException("newMedia");
            }

            AttachMedia(newMedia);
            // Clears the frame still shown from the previous media before the new source is
            // published.
            await DispatchMessage(new VideoHandlerMessage(HandlerCommand.Clear, null, default));
            await InvokeOnUiAsync(() =>
            {
                PlaybackState = PlaybackState.SourceSet;
                // The previous source is disposed only after the new media is attached, and only
                // on the UI thread together with the state change.
                Source?.Dispose();
                SetSource(inSource);
            });
        }
        catch (Exception e)
        {
            RaiseError(e.Message, null, null);
        }
    }

    /// <summary>
    /// OnPlay uses this to build fresh stream-backed media before replaying a Priority 0 storage
    /// file from Stopped or Ended.
    /// </summary>
    private bool NeedsStorageFileOpen()
    {
        return Source is StorageFileSource { Priority: 0 }
            && PlaybackState is PlaybackState.Stopped or PlaybackState.Ended;
    }

    /// <summary>
    /// Starts a network-enabled parse, adds the shared startup options, hooks media events and
    /// makes the media current; callers must have detached and disposed the previous media first.
    /// </summary>
    private void AttachMedia(VlcMedia media)
    {
        media.Parse(ParseFlags.ParseNetwork, 0);
        if (vlcArgs is { Length: > 0 })
        {
            media.AddOptions(vlcArgs);
        }
        media.StateChanged += OnMediaError;
        media.ParsedChanged += OnMediaParsed;
        _vlcMediaPlayer!.Media = media;
        _vlcMedia = media;
        var mrl = media.Mrl;
        _isMediaParsed = false;
        // Only file-scheme media get a parse completion to wait on; for any other scheme it is
        // left null and OnMediaParsed's Done case does nothing.
        if (mrl != null && new Uri(mrl).Scheme == "file")
        {
            _mediaParseCompletion = new TaskCompletionSource();
            return;
        }
        _mediaParseCompletion = null;
    }

    /// <summary>
    /// Swaps in new stream-backed media for a storage file without stopping the player or resetting
    /// the video output, bumping the generation like OnSetSource.
    /// </summary>
    private async Task OpenStorageFileAsync(StorageFileSource storageFileSource)
    {
        if (_vlcMediaPlayer == null)
        {
            throw new InvalidOperationException("Backend _vlcMediaPlayer is null.");
        }

        Interlocked.Increment(ref _generationMarker);
        var oldMedia = _vlcMedia;
        if (oldMedia != null)
        {
            oldMedia.StateChanged -= OnMediaError;
            oldMedia.ParsedChanged -= OnMediaParsed;
            oldMedia.StopParse();
            oldMedia.Dispose();
            _vlcMedia = null;
        }

        var library = _vlcMediaPlayer.Library;
        var stream = await storageFileSource.Source.OpenReadAsync();
        AttachMedia(library.CreateMediaFromStream(stream));
    }

    /// <summary>
    /// A report of 0 starts a fresh tracker, and 100 or more completes and drops it; the cast
    /// truncates, so 99.7 counts as 99 and does not complete.
    /// </summary>
    private void OnBuffering(object? sender, BufferingEventArgs args)
    {
        var progress = args.Progress;
        var generation = Volatile.Read(ref _generationMarker);
        Enqueue(() =>
        {
            if (generation != Volatile.Read(ref _generationMarker))
            {
                return Task.CompletedTask;
            }
            if ((int)progress == 0)
            {
                _bufferingTracker?.Dispose();
                _bufferingTracker = new BufferingTracker(OnBufferingProgress, OnBufferingCompleted);
            }
            _bufferingTracker?.Report(progress);
            if ((int)progress >= 100)
            {
                _bufferingTracker?.Complete();
                _bufferingTracker?.Dispose();
                _bufferingTracker = null;
            }
            return Task.CompletedTask;
        });
    }

    private void OnBufferingProgress(double progress)
    {
        // VLC reports percent; for example 42 becomes 0.42 and values are clamped to 0..1, with
        // buffering true below 100.
        SetBufferProgress(Math.Clamp(progress / 100d, 0d, 1d));
        SetBuffering(progress < 100d);
        RequestUpdate(UpdateFlags.Visual);
    }

    private void OnBufferingCompleted()
    {
        SetBuffering(false);
        SetBufferProgress(null);
        RequestUpdate(UpdateFlags.Visual);
    }

    /// <summary>
    /// The NaturalSize flag is the one that refreshes Position from GetPosition, and OnTimeChanged
    /// requests it; the Visual flag refreshes buffering progress and state.
    /// </summary>
    protected override void ApplyUpdates(UpdateFlags flags)
    {
        if (flags.HasFlag(UpdateFlags.NaturalSize))
        {
            SetField(ref _position, GetPosition(), CachedEventArgs.PositionArgs);
        }
        if (flags.HasFlag(UpdateFlags.Visual))
        {
            SetField(ref _bufferingProgress, GetBufferProgress(), CachedEventArgs.BufferProgressArgs);
            SetField(ref _isBuffering, GetBuffering(), CachedEventArgs.BufferingArgs);
        }
    }

    /// <summary>
    /// Failure statuses raise an error and mark the media as unparsed but still complete any
    /// waiting parse task.
    /// </summary>
    private void OnMediaParsed(object? sender, ParseEventArgs args)
    {
        switch (args.Status)
        {
            case ParseStatus.Skipped:
                RaiseError("Media was skipped while parsing.", null, null);
                break;
            case ParseStatus.Failed:
                RaiseError("Media failed to parse.", null, null);
                break;
            case ParseStatus.Timeout:
                RaiseError("Media timed-out while parsing.", null, null);
                break;
            case ParseStatus.Done:
                // Done is honoured only for media with a parse completion; it marks the media
                // parsed and retries attaching the video visual.
                if (_mediaParseCompletion != null)
                {
                    _isMediaParsed = true;
                    OnTargetVisualChanged();
                    _mediaParseCompletion.TrySetResult();
                }
                return;
            default:
                RaiseError("Invalid media parse status.", null, null);
                break;
        }
        _isMediaParsed = false;
        _mediaParseCompletion?.TrySetResult();
    }

    /// <summary>
    /// Always posts to the UI thread because this is also reached from native video callbacks.
    /// </summary>
    protected override void OnTargetVisualChanged()
    {
        Dispatcher.UIThread.Post(() =>
        {
            ProvideVideoFrame();
        }, default);
    }

    /// <summary>
    /// Needs both a natural size and a video context, which only SetupVideoFormat sets, so calls
    /// before the first format callback do nothing.
    /// </summary>
    private void ProvideVideoFrame()
    {
        var videoContext = _videoContext;
        var naturalSize = _naturalSize;

        if (!naturalSize.HasValue || videoContext == null)
        {
            return;
        }
        if (TargetVisual is null)
        {
            RaiseError("Backend needs a target visual for video presentation.", null, null);
            return;
        }

        // Compares the visual currently attached to the target with the cached host to detect that
        // the element's composition child was replaced.
        var targetChanged = ElementComposition.GetElementChildVisual(TargetVisual) as CompositionCustomVisual != _host;
        if (targetChanged)
        {
            if (Renderer == null)
            {
                CreateRenderer();
            }
            UpdateCustomVisual();
            _host = ElementComposition.GetElementChildVisual(TargetVisual) as CompositionCustomVisual;
        }
        // Fast path: same host, same size and a frame source already sent, so only the per-tick
        // state is applied.
        if (!targetChanged
            && _lastTickNaturalSize == _naturalSize
            && _host != null
            && _videoPresentation != null
            && _videoFrameProviderAttached)
        {
            ApplyTickState();
            return;
        }

        if (_host == null)
        {
            if (ElementComposition.GetElementVisual(TargetVisual)?.Compositor == null)
            {
                RaiseError("Compositor can't be null.", null, null);
                return;
            }

            CreateRenderer();
            UpdateCustomVisual();
            _host = ElementComposition.GetElementChildVisual(TargetVisual) as CompositionCustomVisual;
        }
        // The frame source is sent once per presentation, sized to the natural video size.
        if (_videoPresentation != null && !_videoFrameProviderAttached)
        {
            _host?.SendHandlerMessage(new VideoHandlerMessage(HandlerCommand.Update, _videoPresentation.FrameSource, new Rect(_naturalSize!.Value)));
            _videoFrameProviderAttached = true;
        }
        _lastTickNaturalSize = _naturalSize;
        ApplyTickState();
    }

    /// <summary>
    /// Marks the backend as having video once a size has been recorded, clears the visual, raises
    /// NaturalSizeChanged and restarts rendering if playback is running.
    /// </summary>
    private void ApplyTickState()
    {
        if (!_naturalSize.HasValue || _videoContext == null)
        {
            return;
        }
        if (_lastTickNaturalSize.HasValue)
        {
            SetField(ref _hasVideo, true, CachedEventArgs.HasVideoArgs);
        }
        SendMessage(new VideoHandlerMessage(HandlerCommand.Clear, null, default));
        _naturalSizeChanged?.Invoke(this, new NaturalSizeChangedEventArgs(_naturalSize));
        if (IsPlaying)
        {
            _host?.SendHandlerMessage(new VideoHandlerMessage(HandlerCommand.Start, null, default));
        }
    }

    /// <summary>
    /// Media state events arrive off the UI thread; only the Error state is reported.
    /// </summary>
    private void OnMediaError(object? sender, MediaErrorEventArgs args)
    {
        Dispatcher.UIThread.Post(() =>
        {
            if (args.State == PlayerState.Error)
            {
                RaiseError("The media source raised an error event.", null, null);
            }
        }, default);
    }

    /// <summary>
    /// Does nothing when already playing or not yet past Initialized; other states outside
    /// Prepared, Paused, Stopped or Ended raise an error.
    /// </summary>
    protected override async Task OnPlay()
    {
        var state = PlaybackState;
        if (state <= PlaybackState.Initialized || state == PlaybackState.Playing)
        {
            return;
        }
        if (state is not (PlaybackState.Prepared or PlaybackState.Paused or PlaybackState.Stopped or PlaybackState.Ended))
        {
            RaiseError($"Cannot play in current state {PlaybackState}", null, null);
            return;
        }

        try
        {
            if (NeedsStorageFileOpen() && Source is StorageFileSource storageFileSource)
            {
                await OpenStorageFileAsync(storageFileSource);
            }
            // The native player is started before the visual is resumed and the state becomes
            // Playing.
            _vlcMediaPlayer!.Play();
            await InvokeOnUiAsync(() =>
            {
                SendMessage(new VideoHandlerMessage(HandlerCommand.Resume, null, default));
                PlaybackState = PlaybackState.Playing;
            });
        }
        catch (Exception e)
        {
            RaiseError(e.Message, null, null);
        }
    }

    /// <summary>
    /// Pausing when already Paused, Stopped or Ended is a silent no-op; other states that are not
    /// Playing raise an error.
    /// </summary>
    protected override async Task OnPause()
    {
        var state = PlaybackState;
        if (state <= PlaybackState.Initialized)
        {
            return;
        }
        if (state != PlaybackState.Playing)
        {
            if (state is PlaybackState.Paused or PlaybackState.Stopped or PlaybackState.Ended)
            {
                return;
            }
            RaiseError($"Cannot pause in current state {PlaybackState}", null, null);
            return;
        }

        try
        {
            _vlcMediaPlayer!.Pause();
            await InvokeOnUiAsync(() =>
            {
                SendMessage(new VideoHandlerMessage(HandlerCommand.Pause, null, default));
                PlaybackState = PlaybackState.Paused;
            });
        }
        catch (Exception e)
        {
            RaiseError(e.Message, null, null);
        }
    }

    /// <summary>
    /// Only Playing, Paused or Ended can be stopped; other states return quietly.
    /// </summary>
    protected override async Task OnStop()
    {
        if (PlaybackState is not (PlaybackState.Playing or PlaybackState.Paused or PlaybackState.Ended))
        {
            return;
        }

        try
        {
            if (_vlcMediaPlayer != null && _vlcMediaPlayer.State != PlayerState.Stopped)
            {
                _vlcMediaPlayer.Stop();
            }
            await InvokeOnUiAsync(() =>
            {
                SendMessage(new VideoHandlerMessage(HandlerCommand.Clear, null, default));
            });
            await ChangeStateAsync(PlaybackState.Stopped);
        }
        catch (Exception e)
        {
            RaiseError(e.Message, null, null);
        }
    }

    /// <summary>
    /// Native lock callback: hands VLC the address of a locked bitmap of the context's buffer size
    /// to decode into; returning null with no context or presentation, or after a failure, gives
    /// VLC no buffer for that frame.
    /// </summary>
    private unsafe void* LockVideoSurface(void* opaque, void** planes)
    {
        var videoContext = _videoContext;
        var presentation = _videoPresentation;
        if (videoContext == null || presentation == null)
        {
            return null;
        }

        IDisposable? feedback = null;
        try
        {
            feedback = presentation.FrameWriter.AcquireBitmap(videoContext.BufferSize, out WriteableBitmap bitmap);
            var framebuffer = bitmap.Lock();
            _vlcVideoOutputLock = framebuffer;
            _vlcVideoBufferFeedback = feedback;
            var address = framebuffer.Address.ToPointer();
            *planes = address;
            return address;
        }
        catch
        {
            feedback?.Dispose();
            return null;
        }
    }

    /// <summary>
    /// Releases the framebuffer lock and the writer feedback taken in LockVideoSurface, then
    /// commits the written frame to the presentation.
    /// </summary>
    private unsafe void UnlockVideoSurface(void* opaque, void* picture, void** planes)
    {
        _vlcVideoOutputLock?.Dispose();
        _vlcVideoOutputLock = null;
        _vlcVideoBufferFeedback?.Dispose();
        _vlcVideoBufferFeedback = null;
        _videoPresentation?.FrameWriter.Commit();
    }

    /// <summary>
    /// While playing the visual runs on its own, so nothing happens; otherwise each displayed frame
    /// briefly resumes the visual, and when the counter reaches zero it is paused again. For
    /// example after a seek while paused the counter is 10, so the next 10 frames are shown and a
    /// pause is sent after the tenth.
    /// </summary>
    private unsafe void OnDisplayFrame(void* opaque, void* picture)
    {
        if (PlaybackState == PlaybackState.Playing || _framesDecoded <= 0)
        {
            return;
        }

        Dispatcher.UIThread.Post(() =>
        {
            SendMessage(new VideoHandlerMessage(HandlerCommand.Resume, null, default));
        }, DispatcherPriority.Default);
        _framesDecoded--;
        if (_framesDecoded == 0)
        {
            Dispatcher.UIThread.Post(() =>
            {
                SendMessage(new VideoHandlerMessage(HandlerCommand.Pause, null, default));
            }, DispatcherPriority.Default);
        }
    }

    /// <summary>
    /// Native format callback: width and height arrive as the decoder's dimensions and serve as
    /// maximum sizes, and the return value is the picture buffer count VLC should use.
    /// </summary>
    private unsafe uint SetupVideoFormat(void** opaque, byte* chroma, uint* width, uint* height, uint* pitches, uint* lines)
    {
        if (_vlcMediaPlayer == null)
        {
            return 0;
        }

        var media = _vlcMedia;
        uint videoWidth = 0;
        uint videoHeight = 0;
        var maxWidth = *width;
        var maxHeight = *height;
        var tracks = media?.GetTracks() ?? Array.Empty<MediaTrack>();

        // Only the first video track is used; the loop breaks after building a context for it.
        foreach (var track in tracks)
        {
            if (track.Type != TrackType.Video)
            {
                continue;
            }

            var videoTrack = (VideoTrackInfo)(object)track;
            videoWidth = videoTrack.Width;
            videoHeight = videoTrack.Height;
            // Applies the sample aspect ratio to the width; for example 720 wide with SAR 16:15
            // becomes 768 before clamping to the maximum.
            if (videoTrack.SarDenominator != 0)
            {
                var aspectRatio = (float)videoTrack.SarNumerator / videoTrack.SarDenominator;
                videoWidth = (uint)(videoWidth * aspectRatio);
            }
            if (videoWidth > maxWidth)
            {
                videoWidth = maxWidth;
            }
            if (videoHeight > maxHeight)
            {
                videoHeight = maxHeight;
            }
            // A zero dimension from the track falls back to the decoder's value.
            if (videoWidth == 0)
            {
                videoWidth = maxWidth;
            }
            if (videoHeight == 0)
            {
                videoHeight = maxHeight;
            }

            // When the display size is unchanged the existing buffers are reused and only the tick
            // state is refreshed on the UI thread.
            var existing = _videoContext;
            if (existing != null
                && existing.VideoSize.Width == (int)videoWidth
                && existing.VideoSize.Height == (int)videoHeight)
            {
                // "BGRA" FourCC
                *(int*)chroma = 0x41524742;
                *width = (uint)existing.BufferSize.Width;
                *height = (uint)existing.BufferSize.Height;
                *pitches = (uint)existing.Pitch;
                *lines = (uint)existing.BufferSize.Height;
                PostToUi(ApplyTickState);
                return (uint)existing.BufferCount;
            }

            // The buffer keeps the decoder's full size while the video size records the
            // aspect-corrected display area.
            _videoContext = new VideoContext((int)maxWidth, (int)maxHeight, (int)videoWidth, (int)videoHeight, PixelFormat.Bgra8888);
            break;
        }

        var videoContext = _videoContext;
        // Throwing here means no video track was found and no earlier context exists.
        if (videoContext == null)
        {
            throw new Exception("VlcCompositionBackend was not able to initialize the video display context.");
        }
        if (_videoPresentation == null)
        {
            _videoPresentation = new VideoPresentation(videoContext.FrameInfo);
            _videoFrameProviderAttached = false;
        }

        // "BGRA" FourCC
        *(int*)chroma = 0x41524742;
        *width = (uint)videoContext.BufferSize.Width;
        *height = (uint)videoContext.BufferSize.Height;
        *pitches = (uint)videoContext.Pitch;
        *lines = (uint)videoContext.BufferSize.Height;
        // Publishes the natural size and asks ProvideVideoFrame to attach or update the visual.
        _naturalSize = new Size(videoWidth, videoHeight);
        SetField(ref _hasVideo, true, CachedEventArgs.HasVideoArgs);
        OnTargetVisualChanged();
        return (uint)videoContext.BufferCount;
    }

    private void OnLengthChanged(object? sender, ValueChangedEventArgs<TimeSpan> args)
    {
        TimeSpan? value = args.Value;
        var generation = Volatile.Read(ref _generationMarker);
        Enqueue(() =>
        {
            if (generation != Volatile.Read(ref _generationMarker))
            {
                return Task.CompletedTask;
            }
            if (_vlcMediaPlayer != null)
            {
                // Only applied while a player still exists, and set on the UI thread.
                PostToUi(() => SetField(ref _duration, value, CachedEventArgs.DurationArgs));
            }
            return Task.CompletedTask;
        });
    }

    private void OnSeekableChanged(object? sender, ValueChangedEventArgs<bool> args)
    {
        var value = args.Value;
        var generation = Volatile.Read(ref _generationMarker);
        Enqueue(() =>
        {
            if (generation != Volatile.Read(ref _generationMarker))
            {
                return Task.CompletedTask;
            }
            PostToUi(() => SetField(ref _canSeek, value, CachedEventArgs.SeekableArgs));
            return Task.CompletedTask;
        });
    }

    private void OnTimeChanged(object? sender, ValueChangedEventArgs<TimeSpan> args)
    {
        var generation = Volatile.Read(ref _generationMarker);
        Enqueue(() =>
        {
            if (generation != Volatile.Read(ref _generationMarker))
            {
                return Task.CompletedTask;
            }
            if (Duration.HasValue && _vlcMediaPlayer != null)
            {
                // Position is the player's fraction times the duration; for example 0.5 of 200 s
                // gives 100 s.
                SetPosition(TimeSpan.FromSeconds(_vlcMediaPlayer.Position * Duration.Value.TotalSeconds));
            }
            // Each time event rearms the frame counter and requests the update that republishes
            // Position.
            _framesDecoded = _pauseDelay;
            RequestUpdate(UpdateFlags.NaturalSize);
            return Task.CompletedTask;
        });
    }

    private void OnPositionChanged(object? sender, ValueChangedEventArgs<float> args)
    {
        var generation = Volatile.Read(ref _generationMarker);
        Enqueue(() =>
        {
            if (generation != Volatile.Read(ref _generationMarker))
            {
                return Task.CompletedTask;
            }
            _framesDecoded = _pauseDelay;
            return Task.CompletedTask;
        });
    }

    private void OnStateChanged(object? sender, MediaErrorEventArgs args)
    {
        // The player's state is read now, when the event fires, rather than when the queued work
        // runs.
        var state = _vlcMediaPlayer?.State;
        if (!state.HasValue)
        {
            return;
        }
        var capturedGeneration = Volatile.Read(ref _generationMarker);
        Enqueue(() => HandleStateAsync(state.Value, capturedGeneration));
    }

    /// <summary>
    /// Runs once; later calls return at once.
    /// </summary>
    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }
        _disposed = true;

        try
        {
            if (_vlcMediaPlayer is not null)
            {
                // Stops the player and clears the native callbacks before the GCHandles are freed,
                // so native code no longer holds delegates that are about to be released.
                _vlcMediaPlayer.Stop();
                _vlcMediaPlayer.SetVideoCallbacks(null, null, null, IntPtr.Zero);
                _vlcMediaPlayer.SetVideoFormatCallbacks(null, null);
                var media = _vlcMedia;
                _vlcMedia = null;
                // The media is detached from the player before it is disposed.
                _vlcMediaPlayer.Media = null;
                media?.StopParse();
                media?.Dispose();
                _vlcMediaPlayer.StateChanged -= OnStateChanged;
                _vlcMediaPlayer.PositionChanged -= OnPositionChanged;
                _vlcMediaPlayer.StatisticsUpdated -= OnStatisticsUpdated;
                _vlcMediaPlayer.TimeChanged -= OnTimeChanged;
                _vlcMediaPlayer.SeekableChanged -= OnSeekableChanged;
                _vlcMediaPlayer.LengthChanged -= OnLengthChanged;
                _vlcMediaPlayer.Buffering -= OnBuffering;
                // With events detached, the player is parked for a later OnInitialize instead of
                // being destroyed.
                _staleVlcInstances.Add(_vlcMediaPlayer);
                _vlcMediaPlayer = null;
            }

            if (_lockHandle.IsAllocated)
            {
                _lockHandle.Free();
            }
            if (_unlockHandle.IsAllocated)
            {
                _unlockHandle.Free();
            }
            if (_displayHandle.IsAllocated)
            {
                _displayHandle.Free();
            }
            if (_formatHandle.IsAllocated)
            {
                _formatHandle.Free();
            }
            if (_cleanupHandle.IsAllocated)
            {
                _cleanupHandle.Free();
            }

            _vlcVideoOutputLock?.Dispose();
            _vlcVideoOutputLock = null;
            _videoPresentation?.FrameWriter.Dispose();
            _videoPresentation = null;
            _videoContext = null;
        }
        catch (Exception e)
        {
            // Failures during teardown are logged rather than thrown.
            MediaPlayerLogDispatcher.Log(LogEventLevel.Error, typeof(VlcMediaPlayerBackend), "Dispose failed.", e, null);
        }
        GC.SuppressFinalize(this);
    }
}
