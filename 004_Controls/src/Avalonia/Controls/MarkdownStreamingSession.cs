/*
 * Turns Markdown text that arrives in pieces into incremental document updates. Append, which may
 * run on any thread, adds text to a buffer under a lock and makes sure a 16 ms UI timer is
 * running. Each tick hands parsing and block diffing to a background task, and ApplyResult brings
 * the result back to the UI thread, where ApplySlice updates the document and Updated is raised.
 * Only one background flush runs at a time, and a generation counter drops superseded results.
 * Complete and Dispose finish any flush in flight, parse the rest synchronously, then notify the
 * owner.
 */
using System;
using System.Buffers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Serialization;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Threading;
using Markdig;
using Markdig.Renderers;
using Markdig.Syntax;
using Block = Markdig.Syntax.Block;

namespace Avalonia.Controls;

public sealed partial class MarkdownStreamingSession : IDisposable, IAsyncDisposable
{
    private readonly Markdown _owner;
    private readonly MarkdownPipeline _pipeline;
    private readonly FlowDocument _document;
    private readonly SnapshotMarkdownRenderer _slicedRenderer;
    private readonly DispatcherTimer _timer;
    /// <summary>
    /// Accumulates appended text. Parsing takes either the whole buffer or a tail of it, located by
    /// absolute offset.
    /// </summary>
    private readonly StringBuilder _pendingText = new();
    /// <summary>
    /// Guards the buffer and the pending flag, which Append may change from any thread while the UI
    /// thread reads them.
    /// </summary>
    private readonly object _lock = new();

    /// <summary>
    /// AST last applied. Its last block's span is relative to the text that begins at
    /// _renderedContentOffset in the buffer.
    /// </summary>
    private MarkdownDocument? _previousAst;
    private bool _hasPendingText;
    private bool _isCompleted;
    private bool _isDisposed;
    private bool _isFlushing;
    /// <summary>
    /// Incremented for each scheduled or synchronous flush. A posted result whose captured
    /// generation no longer matches is dropped.
    /// </summary>
    private int _generation;
    private TaskCompletionSource? _completionTcs;
    private CancellationTokenSource? _flushCancellation;
    /// <summary>
    /// Most recently started background flush, with its generation and tail offset, so a
    /// synchronous flush can wait for it and apply it.
    /// </summary>
    private (Task<FlushResult> Flush, int Generation, int TailOffset)? _inFlightFlush;
    /// <summary>
    /// Absolute buffer offset where the text behind the current AST's last block begins. It is 0
    /// after a full parse.
    /// </summary>
    private int _renderedContentOffset;

    internal MarkdownStreamingSession(
        Markdown owner,
        MarkdownPipeline pipeline,
        FlowDocument document)
    {
        _owner = owner ?? throw new ArgumentNullException(nameof(owner));
        _pipeline = pipeline ?? throw new ArgumentNullException(nameof(pipeline));
        _document = document ?? throw new ArgumentNullException(nameof(document));
        _slicedRenderer = new SnapshotMarkdownRenderer();
        _pipeline.Setup(_slicedRenderer);
        // Render priority at 16 ms gives roughly one tick per 60 Hz frame.
        _timer = new DispatcherTimer(DispatcherPriority.Render)
        {
            Interval = TimeSpan.FromMilliseconds(16),
        };
        _timer.Tick += OnTimerTick;
    }

    public event EventHandler? Updated;

    public bool IsCompleted => _isCompleted;

    public void Append(string text)
    {
        // Empty input returns before the disposed and completed checks, so it never throws.
        if (string.IsNullOrEmpty(text))
            return;

        ObjectDisposedException.ThrowIf(_isDisposed, this);

        if (_isCompleted)
            throw new InvalidOperationException("Cannot append after the session has been completed.");

        lock (_lock)
        {
            _pendingText.Append(text);
            _hasPendingText = true;
        }

        // The timer belongs to the UI thread, so a call from another thread posts the start there.
        if (Dispatcher.UIThread.CheckAccess())
        {
            EnsureTimerActive();
        }
        else
        {
            Dispatcher.UIThread.Post(EnsureTimerActive, DispatcherPriority.Background);
        }
    }

    /// <summary>
    /// Same as the string overload, but the characters are appended straight from the span.
    /// </summary>
    public void Append(ReadOnlyMemory<char> text)
    {
        if (text.IsEmpty)
            return;

        ObjectDisposedException.ThrowIf(_isDisposed, this);

        if (_isCompleted)
            throw new InvalidOperationException("Cannot append after the session has been completed.");

        lock (_lock)
        {
            _pendingText.Append(text.Span);
            _hasPendingText = true;
        }

        if (Dispatcher.UIThread.CheckAccess())
        {
            EnsureTimerActive();
        }
        else
        {
            Dispatcher.UIThread.Post(EnsureTimerActive, DispatcherPriority.Background);
        }
    }

    public void Complete()
    {
        // Idempotent: after the first call, later calls return at once.
        if (_isCompleted)
            return;

        _isCompleted = true;
        // Stopping the timer prevents further ticks. The remaining text is then parsed on the UI
        // thread, and any completion source is resolved only after that flush.
        _timer.Stop();

        if (Dispatcher.UIThread.CheckAccess())
        {
            FlushPendingSynchronously();
            _completionTcs?.TrySetResult();
        }
        else
        {
            Dispatcher.UIThread.Post(
                () =>
                {
                    FlushPendingSynchronously();
                    _completionTcs?.TrySetResult();
                },
                DispatcherPriority.Render);
        }
    }

    public ValueTask CompleteAsync()
    {
        // Already completed with nothing pending means there is nothing to wait for.
        if (_isCompleted && !_hasPendingText)
            return default;

        // Created before Complete runs, so Complete resolves it after its flush.
        _completionTcs ??= new TaskCompletionSource(
            TaskCreationOptions.RunContinuationsAsynchronously);

        Complete();

        return new ValueTask(_completionTcs.Task);
    }

    /// <summary>
    /// Cancels a background flush that has not started; the final synchronous flush waits for one
    /// that has and applies it first. The owner is notified only after that flush.
    /// </summary>
    public void Dispose()
    {
        if (_isDisposed)
            return;

        _isDisposed = true;
        _timer.Stop();
        _timer.Tick -= OnTimerTick;

        // Cancelling stops a background flush that has not yet begun. The source is dropped so the
        // synchronous flush does not reuse it.
        _flushCancellation?.Cancel();
        _flushCancellation?.Dispose();
        _flushCancellation = null;

        if (!_isCompleted)
        {
            Complete();
        }

        _owner.OnStreamingCompleted(this);
    }

    /// <summary>
    /// Mirrors Dispose. When the session is still open, it awaits CompleteAsync before notifying
    /// the owner.
    /// </summary>
    public ValueTask DisposeAsync()
    {
        if (_isDisposed)
            return default;

        _isDisposed = true;
        _timer.Stop();
        _timer.Tick -= OnTimerTick;

        _flushCancellation?.Cancel();
        _flushCancellation?.Dispose();
        _flushCancellation = null;

        if (!_isCompleted)
        {
            return DisposeAsyncCore();
        }

        _owner.OnStreamingCompleted(this);
        return default;
    }

    private async ValueTask DisposeAsyncCore()
    {
        await CompleteAsync();
        _owner.OnStreamingCompleted(this);
    }

    /// <summary>
    /// Runs on the UI thread. A completed session never restarts the timer, and a running timer is
    /// left as it is.
    /// </summary>
    private void EnsureTimerActive()
    {
        if (!_timer.IsEnabled && !_isCompleted)
        {
            _timer.Start();
        }
    }

    /// <summary>
    /// Returns the pending text from the start of the previous document's last block
    /// onward when the previous document holds more than one block, together with the
    /// absolute offset of that tail; otherwise returns the whole pending text.
    /// </summary>
    private (string Text, bool Incremental, int ContentOffset) SnapTailAtStructuralBreak()
    {
        if (_previousAst is not null
            && _previousAst.Count > 1)
        {
            // Example: _renderedContentOffset 40, a three-block AST whose last block starts at 25,
            // and a 120-character buffer give a tail starting at 65. The 55 characters from there
            // are parsed incrementally, with offset 65.
            var lastBlockStart = _previousAst[_previousAst.Count - 1].Span.Start;
            var newTailStart = _renderedContentOffset + lastBlockStart;
            // A start of 0, or one at or past the buffer end, falls back to a full parse with
            // offset 0.
            if (newTailStart > 0 && newTailStart < _pendingText.Length)
            {
                var newTextToParse = _pendingText.ToString(newTailStart,
                    _pendingText.Length - newTailStart);
                return (newTextToParse, true, newTailStart);
            }
        }

        return (_pendingText.ToString(), false, 0);
    }

    private void OnTimerTick(object? sender, EventArgs e)
    {
        // While a background flush is running the tick returns early, leaving the pending flag set
        // so a later tick picks up the text.
        if (_isFlushing)
            return;

        string currentText;
        bool isIncremental;
        int snapOffset;

        lock (_lock)
        {
            if (!_hasPendingText)
            {
                // With nothing new to parse, a completed session stops its timer here.
                if (_isCompleted)
                {
                    _timer.Stop();
                }
                return;
            }

            // Cleared under the lock, so text appended after this point sets the flag again and is
            // picked up by a later tick.
            _hasPendingText = false;

            // With a previous AST, only the tail from its last block onward is parsed again.
            var (text, incrementalText, offset) = SnapTailAtStructuralBreak();
            currentText = text;
            isIncremental = incrementalText;
            snapOffset = offset;
        }

        if (currentText.Length == 0)
        {
            if (_isCompleted)
                _timer.Stop();
            return;
        }

        // Cancel any in-flight flush.
        _flushCancellation?.Cancel();
        if (_flushCancellation != null)
        {
            // TryReset fails once the source has been canceled, as it just was, so the source is
            // replaced.
            if (!_flushCancellation.TryReset())
            {
                _flushCancellation.Dispose();
                _flushCancellation = new CancellationTokenSource();
            }
        }
        else
        {
            _flushCancellation = new CancellationTokenSource();
        }

        // Copied into locals so the background lambda does not read fields the UI thread may
        // change.
        var generation = ++_generation;
        var previousAst = _previousAst;
        var pipeline = _pipeline;
        var renderer = _slicedRenderer;
        var ct = _flushCancellation.Token;
        var incremental = isIncremental;
        var tailOffset = snapOffset;

        // Blocks further ticks until ApplyResult or a synchronous flush clears it.
        _isFlushing = true;

        // Heavy lifting: parse + diff → off UI thread.
        var flushTask = Task.Run(
            () =>
            {
                // A flush canceled before it begins ends as canceled, and ApplyResult ignores it.
                ct.ThrowIfCancellationRequested();
                // Once parsing starts the previous AST may be spliced, so the result is always returned.
                return FlushStringOnBackground(
                    currentText, previousAst, incremental,
                    pipeline, renderer);
            },
            ct);
        // Recorded so that FlushPendingSynchronously can wait on this task.
        _inFlightFlush = (flushTask, generation, tailOffset);
        // The continuation runs for every outcome and posts to the UI thread. ApplyResult discards
        // canceled or faulted tasks.
        _ = flushTask.ContinueWith(
                task =>
                {
                    // Apply results on the UI thread.
                    Dispatcher.UIThread.Post(
                        () => ApplyResult(task, generation, tailOffset),
                        DispatcherPriority.Render);
                },
                TaskScheduler.Default);
    }

    private void ApplyResult(Task<FlushResult> task, int generation, int tailOffset)
    {
        // Cleared before any early return, so a superseded or failed flush does not block later
        // ticks.
        _isFlushing = false;

        // FlushPendingSynchronously also bumps the generation after applying an in-flight result
        // itself, so the copy posted for it is discarded.
        if (generation != _generation)
            return; // superseded by a newer flush

        if (task.Status != TaskStatus.RanToCompletion)
            return;

        var result = task.Result;
        // Stored in every case, because a successful incremental parse has already emptied the
        // previous AST.
        _previousAst = result.NewAst;

        // An unchanged delta leaves the rendered content and the source origin as they are.
        if (!result.Delta.IsUnchanged)
        {
            // The tail offset becomes the origin for the span of the new last block.
            _renderedContentOffset = tailOffset;

            if (result.Snapshot != null)
            {
                ApplySlice(result.Delta, result.Snapshot);
            }
        }

        Updated?.Invoke(this, EventArgs.Empty);

        if (_isCompleted)
            _timer.Stop();
    }

    private void FlushPendingSynchronously()
    {
        // A background flush shares the previous AST and renderer, so it is finished and applied first.
        if (_isFlushing && _inFlightFlush is { } inFlight)
        {
            // Wait rethrows a canceled or faulted task as an AggregateException, which is
            // swallowed so the status can be checked next.
            try { inFlight.Flush.Wait(); } catch (AggregateException) { }
            // No tick can start while a flush is in flight, so its generation still matches and
            // the result is applied. On failure the text is marked pending again to be parsed
            // below.
            if (inFlight.Flush.Status == TaskStatus.RanToCompletion)
                ApplyResult(inFlight.Flush, inFlight.Generation, inFlight.TailOffset);
            else
                lock (_lock) { _hasPendingText = true; }
            _isFlushing = false;
            _generation++;
        }

        string textToParse;
        bool isIncremental;
        int tailOffset;

        lock (_lock)
        {
            // With nothing pending, the state already reflects the whole buffer.
            if (!_hasPendingText)
                return;
            _hasPendingText = false;
            var (text, incremental, offset) = SnapTailAtStructuralBreak();
            textToParse = text;
            isIncremental = incremental;
            tailOffset = offset;
        }

        if (textToParse.Length == 0)
            return;

        // The synchronous path uses no token, so any leftover source is discarded.
        _flushCancellation?.Cancel();
        _flushCancellation?.Dispose();
        _flushCancellation = null;
        // No tick is still running here; one in flight was waited for above.
        _isFlushing = false;

        // Synchronous flush: bump the generation so that a result a timer tick
        // has already posted is not applied again.
        _generation++;

        // Runs inline on the UI thread, with the same incremental-or-full choice a tick makes.
        var result = FlushStringOnBackground(
            textToParse, _previousAst, isIncremental,
            _pipeline, _slicedRenderer);

        _previousAst = result.NewAst;

        // Applied the same way as ApplyResult, but without a generation check.
        if (!result.Delta.IsUnchanged)
        {
            _renderedContentOffset = tailOffset;

            if (result.Snapshot != null)
            {
                ApplySlice(result.Delta, result.Snapshot);
            }
        }

        Updated?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Parse <paramref name="textToParse"/> and compute a <see cref="BlockDelta"/>
    /// against <paramref name="previousAst"/>. When <paramref name="incremental"/> is true,
    /// <paramref name="textToParse"/> is the tail starting at the previous document's last block.
    /// </summary>
    private static FlushResult FlushStringOnBackground(
        string textToParse,
        MarkdownDocument? previousAst,
        bool incremental,
        MarkdownPipeline pipeline,
        SnapshotMarkdownRenderer renderer)
    {
        // A failed incremental attempt returns a default delta, no snapshot and the untouched
        // previous AST. It does not fall back to a full parse.
        if (incremental && previousAst != null)
        {
            var attempt = TryFlushIncremental(textToParse, previousAst, pipeline, renderer);
            if (attempt is not null)
            {
                return attempt.Value;
            }

            return new FlushResult(default, null, previousAst);
        }

        return FlushFull(textToParse, previousAst, pipeline, renderer);
    }

    /// <summary>
    /// Parse the tail and splice its blocks after all but the last block of
    /// <paramref name="previousAst"/>. Returns null when the previous document
    /// has fewer than two blocks or the tail yields no blocks.
    /// </summary>
    internal static (BlockDelta Delta, MarkdownDocument NewAst)? TrySplitIncremental(
        string textToParse,
        MarkdownDocument previousAst,
        MarkdownPipeline pipeline)
    {
        if (previousAst.Count < 2)
            return null;

        var prevLastIndex = previousAst.Count - 1;

        // Parsing comes before any mutation, so an empty tail returns null with the previous AST
        // intact.
        var newAst = Markdig.Markdown.Parse(textToParse, pipeline);
        if (newAst.Count == 0)
            return null;

        // This is always 1, because only the previous last block is replaced.
        var tailStart = previousAst.Count - prevLastIndex;
        var nextBlockCount = newAst.Count;

        // Example: a previous AST of 4 blocks and a tail that parses to 3 give NewStart 3,
        // OldCount 1, NewCount 3 and a 6-block result.
        var updateResult = new BlockDelta
        {
            NewStart = prevLastIndex,
            OldCount = tailStart,
            NewCount = nextBlockCount,
        };

        // Rented arrays may be longer than requested. Only the first prevLastIndex and
        // newAst.Count slots are used.
        var tempPrevBlocks = ArrayPool<Block>.Shared.Rent(prevLastIndex);
        var tempNewBlocks = ArrayPool<Block>.Shared.Rent(newAst.Count);

        for (int i = 0; i < prevLastIndex; i++)
            tempPrevBlocks[i] = previousAst[i];

        int copyNew = newAst.Count;
        for (int i = 0; i < copyNew; i++)
            tempNewBlocks[i] = newAst[i];

        // Clearing detaches the blocks from their documents so Markdig accepts them in the new
        // one. As a side effect, the previous AST is left empty.
        previousAst.Clear();
        newAst.Clear();

        var finalAst = new MarkdownDocument();

        for (int i = 0; i < prevLastIndex; i++)
            finalAst.Add(tempPrevBlocks[i]);

        for (int i = 0; i < copyNew; i++)
            finalAst.Add(tempNewBlocks[i]);

        // Slots are cleared before the arrays are returned, so the shared pool keeps no block
        // references.
        Array.Clear(tempPrevBlocks, 0, prevLastIndex);
        Array.Clear(tempNewBlocks, 0, copyNew);
        ArrayPool<Block>.Shared.Return(tempPrevBlocks);
        ArrayPool<Block>.Shared.Return(tempNewBlocks);

        return (updateResult, finalAst);
    }

    private static FlushResult? TryFlushIncremental(
        string textToParse,
        MarkdownDocument previousAst,
        MarkdownPipeline pipeline,
        SnapshotMarkdownRenderer renderer)
    {
        var split = TrySplitIncremental(textToParse, previousAst, pipeline);
        if (split is null)
            return null;

        var (delta, newAst) = split.Value;

        DocumentSnapshot? snapshot = null;
        if (!delta.IsUnchanged)
        {
            snapshot = BuildSlicedSnapshot(newAst, delta.NewStart, delta.NewCount, renderer);
        }

        return new FlushResult(delta, snapshot, newAst);
    }

    private static FlushResult FlushFull(
        string textToParse,
        MarkdownDocument? previousAst,
        MarkdownPipeline pipeline,
        SnapshotMarkdownRenderer renderer)
    {
        var newAst = Markdig.Markdown.Parse(textToParse, pipeline);
        // The updater compares the old and new block lists and reports the changed range. Only
        // that range is rendered.
        var updateResult = IncrementalDocumentUpdater.TryUpdate(previousAst, newAst);

        DocumentSnapshot? snapshot = null;
        if (!updateResult.IsUnchanged)
        {
            snapshot = BuildSlicedSnapshot(newAst, updateResult.NewStart, updateResult.NewCount, renderer);
        }

        return new FlushResult(updateResult, snapshot, newAst);
    }

    private static DocumentSnapshot? BuildSlicedSnapshot(
        MarkdownDocument newAst,
        int newStart,
        int newCount,
        SnapshotMarkdownRenderer renderer)
    {
        if (newCount == 0) return null;

        // The renderer is shared across flushes, so it is reset before each slice.
        renderer.Reset();

        for (int i = 0; i < newCount; i++)
        {
            renderer.Render(newAst[newStart + i]);
        }

        var snapshot = renderer.Build();

        // A slice with no top-level nodes yields null, which callers treat as nothing to apply.
        return snapshot.Root.Children.Count > 0 ? snapshot : null;
    }

    /// <summary>
    /// Carries the delta, the rendered slice (null when unchanged or empty) and the AST to keep.
    /// </summary>
    private readonly record struct FlushResult(
        BlockDelta Delta,
        DocumentSnapshot? Snapshot,
        MarkdownDocument NewAst);
}
