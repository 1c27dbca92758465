/*
 * Shows Markdown as a read-only, selectable rich-text view: Text is parsed by a Markdig pipeline
 * into a snapshot, turned into a FlowDocument and displayed in the templated InteractiveTextView.
 * Parsing is deferred: a Text change, template application or visual-tree attach sets a pending
 * flag and invalidates measure, and MeasureOverride does the parse. Each installed document gets a
 * fresh TextSelection through PrepareDocumentState, and that selection drives the highlight layer,
 * CanCopy and SelectionChanged. BeginStreaming or AppendText instead installs a streaming session
 * that owns the document; while it is active, Text changes are ignored, and an idle timer
 * completes it. Keyboard, mouse and context-menu components are attached while the control is in
 * the visual tree.
 */
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Primitives;
using Avalonia.Controls.Documents.Primitives.Adorners;
using Avalonia.Controls.Documents.Primitives.Components;
using Avalonia.Controls.Documents.Primitives.Highlighting;
using Avalonia.Controls.Documents.Serialization.PlainText;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Input.Platform;
using Avalonia.Interactivity;
using Avalonia.Logging;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Metadata;
using Markdig;
using Markdig.Syntax;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using Avalonia.Threading;

namespace Avalonia.Controls
{
    /// <summary>
    /// OnApplyTemplate looks up both parts by these names, so a replacement template must keep
    /// them.
    /// </summary>
    [TemplatePart(Name = "PART_ScrollViewer", Type = typeof(ScrollViewer))]
    [TemplatePart(Name = "PART_TextView", Type = typeof(InteractiveTextView))]
    public class Markdown : TemplatedControl, IInteractiveTextHost, ITextViewHost
    {
        public static readonly StyledProperty<string?> TextProperty =
            AvaloniaProperty.Register<Markdown, string?>(nameof(Text));

        public static readonly StyledProperty<IBrush?> SelectionBrushProperty =
            TextBox.SelectionBrushProperty.AddOwner<Markdown>();

        public static readonly StyledProperty<IBrush?> CaretBrushProperty =
           TextBox.CaretBrushProperty.AddOwner<Markdown>();

        /// <summary>
        /// Read-only direct property shared with TextBox; its value changes only through the
        /// private CanCopy setter.
        /// </summary>
        public static readonly DirectProperty<Markdown, bool> CanCopyProperty =
            TextBox.CanCopyProperty.AddOwner<Markdown>(o => o.CanCopy, null, false);

        public static readonly RoutedEvent<RoutedEventArgs> CopyingToClipboardEvent =
            RoutedEvent.Register<Markdown, RoutedEventArgs>(nameof(CopyingToClipboard), RoutingStrategies.Bubble);

        /// <summary>
        /// Read-only; changes go through the private Document setter, and OnPropertyChanged keeps
        /// the logical children in step with it.
        /// </summary>
        public static readonly DirectProperty<Markdown, FlowDocument?> DocumentProperty =
            AvaloniaProperty.RegisterDirect<Markdown, FlowDocument?>(
                nameof(Document),
                o => o.Document);

        public static readonly StyledProperty<bool> AutoScrollToEndProperty =
            AvaloniaProperty.Register<Markdown, bool>(nameof(AutoScrollToEnd));

        /// <summary>
        /// These two are set in OnApplyTemplate; many members return early or report zero while
        /// they are null.
        /// </summary>
        private ScrollViewer? _scrollViewer;
        private InteractiveTextView? _interactiveTextView;
        /// <summary>
        /// The same instance as _interactiveTextView, seen through ITextView.
        /// </summary>
        private ITextView? _textView;
        /// <summary>
        /// These come from the inner view's own template, so they stay null until
        /// OnInteractiveTextViewTemplateApplied runs.
        /// </summary>
        private BlockAdornerLayer? _blockAdornerLayer;
        private CaretElement? _caretElement;
        /// <summary>
        /// Replaced by PrepareDocumentState whenever a document is installed, because it is bound
        /// to that document's text model.
        /// </summary>
        private TextSelection? _textSelection;
        private SelectionHighlightLayer? _selectionHighlightLayer;

        /// <summary>
        /// Starts as an empty FlowDocument; the Document! and document! accesses below assume it is
        /// set.
        /// </summary>
        private FlowDocument? _document;

        private readonly TextViewKeyboard _textViewKeyboard;
        private readonly TextViewMouse _textViewMouse;
        private readonly TextViewContextMenu _textViewContextMenu;

        /// <summary>
        /// Kept in registration order; GetComponent returns the first match.
        /// </summary>
        private readonly List<ITextViewComponent> _components = [];

        /// <summary>
        /// Built once on first use by GetPipeline and reused for every parse and streaming session.
        /// </summary>
        private MarkdownPipeline? _pipeline;
        /// <summary>
        /// Guards against double attach, since both OnApplyTemplate and OnAttachedToVisualTree call
        /// AttachComponents.
        /// </summary>
        private bool _bComponentsAttached;
        private bool _bCanCopy;
        /// <summary>
        /// Set by RenderMarkdownContent and cleared by ParseMarkdown, so several Text changes
        /// before the next layout pass give one parse.
        /// </summary>
        private bool _bPendingParse;

        /// <summary>
        /// Non-null while streaming; while it is set, Text changes are not parsed and the session
        /// fills Document.
        /// </summary>
        private MarkdownStreamingSession? _streamingSession;
        /// <summary>
        /// Completes the session once no AppendText call has arrived within the idle timeout.
        /// </summary>
        private DispatcherTimer? _completeTimer;

        static Markdown()
        {
            FocusableProperty.OverrideDefaultValue<Markdown>(false);
            SelectionBrushProperty.OverrideDefaultValue<Markdown>(SolidColorBrush.Parse("#FF086F9E"));
            // Runs once, before first use of the type; an exception thrown here makes the type
            // fail to initialize.
            RegisterLicense();
        }

        public Markdown()
        {
            _document = new FlowDocument();
            // Later document swaps are moved in and out of the logical tree by OnPropertyChanged.
            LogicalChildren.Add(_document);

            _textViewKeyboard = new TextViewKeyboard();
            _textViewMouse = new TextViewMouse();
            _textViewContextMenu = new TextViewContextMenu();

            // Registered before attachment; they receive OnAttach when AttachComponents runs.
            RegisterComponent(_textViewKeyboard);
            RegisterComponent(_textViewMouse);
            RegisterComponent(_textViewContextMenu);
        }

        [Content]
        public string? Text
        {
            get => GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public IBrush? SelectionBrush
        {
            get => GetValue(SelectionBrushProperty);
            set => SetValue(SelectionBrushProperty, value);
        }

        public IBrush? CaretBrush
        {
            get => GetValue(CaretBrushProperty);
            set => SetValue(CaretBrushProperty, value);
        }

        /// <summary>
        /// Null until the inner view's template is applied, and replaced with each new document, so
        /// holding on to it across document changes leaves a stale object.
        /// </summary>
        public TextSelection? Selection => _textSelection;

        public bool AutoScrollToEnd
        {
            get => GetValue(AutoScrollToEndProperty);
            set => SetValue(AutoScrollToEndProperty, value);
        }

        public bool CanCopy 
        {
            get => _bCanCopy;
            private set => SetAndRaise(CanCopyProperty, ref _bCanCopy, value);
        }

        public FlowDocument? Document
        {
            get => _document;
            private set => SetAndRaise(DocumentProperty, ref _document, value);
        }

        ITextView? ITextViewHost.TextView => _textView;

        /// <summary>
        /// Without a ScrollViewer the host reports zero sizes and a zero offset.
        /// </summary>
        Size ITextViewHost.Extent => _scrollViewer?.Extent ?? new Size();
        Size ITextViewHost.Viewport => _scrollViewer?.Viewport ?? new Size();
        Vector ITextViewHost.Offset
        {
            get => _scrollViewer?.Offset ?? Vector.Zero;
            set
            {
                if(_scrollViewer is null)
                    return;

                var viewport = _scrollViewer.Viewport;
                var extent = _scrollViewer.Extent;

                // Clamps each axis to the range from 0 to extent minus viewport; with extent
                // height 1000, viewport 300 and requested Y 900, Y becomes 700, and a negative
                // request becomes 0. Math.Max keeps the upper bound at 0 when the content is
                // smaller than the viewport.
                _scrollViewer.Offset = new Vector(
                    Math.Clamp(value.X, 0, Math.Max(0, extent.Width - viewport.Width)),
                    Math.Clamp(value.Y, 0, Math.Max(0, extent.Height - viewport.Height)));
            }
        }

        TextDocument IInteractiveTextHost.TextDocument => Document!.EnsureTextDocument();
        TextSelection? IInteractiveTextHost.Selection => _textSelection;
        InputElement IInteractiveTextHost.UIScope => _interactiveTextView!;

        public event EventHandler<RoutedEventArgs>? CopyingToClipboard
        {
            add => AddHandler(CopyingToClipboardEvent, value);
            remove => RemoveHandler(CopyingToClipboardEvent, value);
        }

        public event EventHandler? SelectionChanged;

        /// <summary>
        /// Handlers added to these two events are discarded, so they are never raised.
        /// </summary>
        event EventHandler IInteractiveTextHost.ContentChanged
        {
            add { } // ready only
            remove { } // ready only
        }

        event EventHandler IInteractiveTextHost.DocumentChanged
        {
            add { } // ready only
            remove { } // ready only
        }

        /// <summary>
        /// Being async void, it returns to the caller before the clipboard write finishes.
        /// </summary>
        public async void Copy()
        {
            if (!_bCanCopy)
                return;

            // Serializes only the selected range to plain text; an empty result copies nothing.
            var snapshot = _textSelection?.CreateSnapshot();
            if (snapshot is null)
                return;

            var serializer = new PlainTextSerializer();

            string text = serializer.Serialize(snapshot);
            if (string.IsNullOrEmpty(text))
                return;

            var evtArgs = new RoutedEventArgs(CopyingToClipboardEvent);
            // Raised before the clipboard write; a handler that sets Handled takes over and
            // nothing is written.
            RaiseEvent(evtArgs);
            if (!evtArgs.Handled)
            {
                var clipboard = TopLevel.GetTopLevel(this)?.Clipboard;
                if (clipboard is not null)
                    await clipboard.SetTextAsync(text);
            }
        }

        public void SelectAll()
        {
            _textSelection?.SelectAll();
        }

        public void ClearSelection()
        {
            if (_textSelection is not null && !_textSelection.IsEmpty)
            {
                // Collapses the selection to its start rather than discarding it.
                _textSelection.Select(_textSelection.Start, _textSelection.Start);
            }
        }

        public void ScrollToEnd()
        {
            ScrollToEndCore();
        }

        /// <summary>
        /// Installs a new empty document and selection, clears Text, then hands that document to
        /// the session that will fill it.
        /// </summary>
        public MarkdownStreamingSession BeginStreaming()
        {
            if (_streamingSession is not null)
                throw new InvalidOperationException("A streaming session is already active.");

            if (_interactiveTextView is null)
                throw new InvalidOperationException("Cannot begin streaming before the control template is applied.");

            // Node kinds are registered before any rendering, here and in ParseMarkdown.
            MarkdownNodeKinds.EnsureRegistered();

            var pipeline = GetPipeline();
            var document = new FlowDocument();
            Document = document;
            PrepareDocumentState();

            // Done after the session's document is installed; the Text change runs while
            // _streamingSession is still null, so the parse it schedules (and any already
            // pending) is dropped here.
            ClearValue(TextProperty);
            _bPendingParse = false;

            _streamingSession = new MarkdownStreamingSession(this, pipeline, document);
            // Hooks auto-scroll when AutoScrollToEnd is already on.
            AttachStreamingSession();

            return _streamingSession;
        }

        public void AppendText(string text, TimeSpan? idleTimeout = default)
        {
            // Null or empty text is ignored and does not restart the idle timer.
            if (string.IsNullOrEmpty(text))
                return;

            if (_streamingSession is null)
                _streamingSession = BeginStreaming();

            _streamingSession.Append(text);

            // Each call restarts the countdown; with the default two seconds and calls at 0 s and
            // 1.5 s, the session completes at about 3.5 s.
            var timeout = idleTimeout ?? TimeSpan.FromSeconds(2);
            if (_completeTimer is null)
            {
                // Background priority keeps the tick behind input and rendering work.
                _completeTimer = new DispatcherTimer(DispatcherPriority.Background)
                {
                    Interval = timeout
                };
                _completeTimer.Tick += OnCompleteTimerTick;
            }
            else
            {
                // Stop followed by Start resets the countdown and lets each call change the
                // interval.
                _completeTimer.Stop();
                _completeTimer.Interval = timeout;
            }

            _completeTimer.Start();
        }

        public void RegisterComponent(ITextViewComponent component)
        {
            _components.Add(component);

            // Components registered after attachment are attached at once, so late registration
            // still works.
            if (_bComponentsAttached)
            {
                component.OnAttach(this);
            }
        }

        public void UnregisterComponent(ITextViewComponent component)
        {
            // Detaches only an attached component; removing one that was never registered does
            // nothing.
            if (component.IsAttached)
            {
                component.OnDetach();
            }

            _components.Remove(component);
        }

        public T? GetComponent<T>()
            where T : class, ITextViewComponent
        {
            // Linear scan returning the first registered component assignable to T, or null.
            foreach (var component in _components)
            {
                if (component is T tComponent)
                    return tComponent;
            }

            return null;
        }

        protected override void OnGotFocus(FocusChangedEventArgs e)
        {
            base.OnGotFocus(e);

            if (_caretElement is not null)
                _caretElement.IsEnabled = true;

            UpdateCanCopy();
        }

        protected override void OnLostFocus(FocusChangedEventArgs e)
        {
            base.OnLostFocus(e);

            if (_caretElement is not null)
                _caretElement.IsEnabled = false;

            // Keeps the selection when focus moved into an open context flyout or menu, so copying
            // from that menu still has text to copy.
            if (ContextFlyout is not { IsOpen: true } && ContextMenu is not { IsOpen: true })
                ClearSelection();

            UpdateCanCopy();
        }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);

            // Components are detached and reattached around the part lookup so they bind to the
            // new template parts.
            DetachComponents();

            if (_interactiveTextView is not null)
                _interactiveTextView.TemplateApplied -= OnInteractiveTextViewTemplateApplied;

            _scrollViewer = e.NameScope.Get<ScrollViewer>("PART_ScrollViewer");
            _interactiveTextView = e.NameScope.Get<InteractiveTextView>("PART_TextView");
            _textView = _interactiveTextView;

            _interactiveTextView.TemplateApplied += OnInteractiveTextViewTemplateApplied;

            AttachComponents();
            // Schedules a parse now that the inner view exists; ParseMarkdown does nothing without
            // it.
            RenderMarkdownContent();
        }

        /// <summary>
        /// One-shot: unsubscribes itself, then picks up the adorner layer and caret that the inner
        /// view's template provides.
        /// </summary>
        private void OnInteractiveTextViewTemplateApplied(object? sender, TemplateAppliedEventArgs e)
        {
            if (_interactiveTextView is not null)
                _interactiveTextView.TemplateApplied -= OnInteractiveTextViewTemplateApplied;

            _blockAdornerLayer = _interactiveTextView?.AdornerLayer;
            _caretElement = _interactiveTextView?.CaretElement;

            // The caret is shown only while the control has focus.
            if (_caretElement is not null)
                _caretElement.IsEnabled = IsFocused;

            if (_blockAdornerLayer is not null && _textView is not null)
            {
                _blockAdornerLayer.TextView = _textView;

                _selectionHighlightLayer = new SelectionHighlightLayer();
                _blockAdornerLayer.HighlightLayers.Add(_selectionHighlightLayer);
                _blockAdornerLayer.Adorners.Add(new CopyCodeBlockAdorner());

                // Applies the current SelectionBrush now that the highlight layer exists.
                UpdateSelectionBrushes();
            }

            if (_textView is not null)
                PrepareDocumentState();
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            // Keeps only the current document in the logical tree.
            if (change.Property == DocumentProperty)
            {
                if (change.OldValue is FlowDocument oldDocument)
                    LogicalChildren.Remove(oldDocument);
                if (change.NewValue is FlowDocument newDocument)
                    LogicalChildren.Add(newDocument);
            }

            switch (change.Property.Name)
            {
                case nameof(Text):
                    // While streaming, the session owns the document, so Text changes are not
                    // parsed.
                    if (_streamingSession is null)
                        RenderMarkdownContent();
                    break;
                case nameof(SelectionBrush):
                    UpdateSelectionBrushes();
                    break;
                case nameof(AutoScrollToEnd):
                    // Re-evaluates the Updated subscription for the new value.
                    AttachStreamingSession();
                    break;
            }
        }


        /// <summary>
        /// Defers parsing to the next measure pass instead of parsing at once.
        /// </summary>
        private void RenderMarkdownContent()
        {
            _bPendingParse = true;
            InvalidateMeasure();
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // Parses before base measure so the template measures the new document.
            if (_bPendingParse)
                ParseMarkdown();

            return base.MeasureOverride(availableSize);
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);

            AttachComponents();
            // Reparses on re-entry because detaching replaced the document with an empty one.
            RenderMarkdownContent();
        }

        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnDetachedFromVisualTree(e);

            // Ends any streaming session and its timer so a detached control holds no live stream.
            if (_streamingSession is not null)
            {
                _streamingSession.Updated -= OnStreamingSessionUpdated;
                _streamingSession.Dispose();
                _streamingSession = null;
            }

            if (_completeTimer is not null)
            {
                _completeTimer.Stop();
                _completeTimer.Tick -= OnCompleteTimerTick;
                _completeTimer = null;
            }

            if (_textSelection is not null)
                _textSelection.Changed -= OnTextSelectionChanged;

            // Streamed content is dropped; after reattach Text is parsed again, and BeginStreaming
            // had cleared Text, so the streamed text does not come back.
            Document = new FlowDocument();
            DetachComponents();
        }

        internal void OnStreamingCompleted(MarkdownStreamingSession session)
        {
            // Computed before the field is cleared, because the check needs the active session.
            var wasAutoScrollEnabled = ReferenceEquals(_streamingSession, session) && AutoScrollToEnd;

            // Only the active session clears the field; a stale session still stops the timer.
            if (ReferenceEquals(_streamingSession, session))
            {
                session.Updated -= OnStreamingSessionUpdated;
                _streamingSession = null;
            }

            if (_completeTimer is not null)
            {
                _completeTimer.Stop();
                _completeTimer.Tick -= OnCompleteTimerTick;
                _completeTimer = null;
            }

            // One final scroll so the last streamed content is visible.
            if (wasAutoScrollEnabled)
                ScrollToEndCore();
        }

        bool ITextViewHost.BringRectIntoView(Rect rect)
        {
            if (_scrollViewer is null || _interactiveTextView is null)
                return false;

            // Maps the rect from text-view coordinates into scroll-viewer coordinates.
            var transform = _interactiveTextView.TransformToVisual(_scrollViewer);
            if (transform is null)
                return false;

            var globalRect = rect.TransformToAABB((Matrix)transform);
            var viewport = _scrollViewer.Viewport;
            var offset = _scrollViewer.Offset;
            double x = offset.X;
            double y = offset.Y;

            // Moves by the smallest amount that brings the edge into view, and bottom or right
            // overflow wins over top or left; with viewport height 300, offset Y 100 and rect
            // bottom 350, Y becomes 150.
            if (globalRect.Bottom > viewport.Height)
            {
                y = offset.Y + (globalRect.Bottom - viewport.Height);
            }
            else if (globalRect.Top < 0)
            {
                y = offset.Y + globalRect.Top;
            }

            if (globalRect.Right > viewport.Width)
            {
                x = offset.X + (globalRect.Right - viewport.Width);
            }
            else if (globalRect.Left < 0)
            {
                x = offset.X + globalRect.Left;
            }

            var newOffset = new Vector(x, y);
            // Returns true only when the offset actually changed.
            if (newOffset != offset)
            {
                _scrollViewer.Offset = newOffset;

                return true;
            }

            return false;
        }

        private void ParseMarkdown()
        {
            _bPendingParse = false;

            if (_interactiveTextView is null)
                return;

            MarkdownNodeKinds.EnsureRegistered();

            var pipeline = GetPipeline();
            // A null Text parses as empty and gives an empty document.
            var document = Markdig.Markdown.Parse(Text ?? "", pipeline);
            var builder = new SnapshotMarkdownRenderer();

            // Lets the pipeline's extensions install their renderers on the builder before it
            // renders.
            pipeline.Setup(builder);
            builder.Render(document);

            var flowDocument = FlowDocument.FromSnapshot(builder.Build());
            Document = flowDocument;

            // The new document needs a new selection.
            PrepareDocumentState();
        }

        /// <summary>
        /// Detaches the caret, moves the Changed subscription from the old selection to a new one
        /// over the current document's text model, then reattaches the caret. Before the template
        /// is applied it returns early, and OnInteractiveTextViewTemplateApplied calls it again
        /// later.
        /// </summary>
        private void PrepareDocumentState()
        {
            var document = _document;
            if (_textView is null)
                return;

            ((ITextViewComponent?)_caretElement)?.OnDetach();
            if (_textSelection is not null)
                _textSelection.Changed -= this.OnTextSelectionChanged;

            var textDocument = document!.EnsureTextDocument();
            _textSelection = new TextSelection(textDocument);
            _textSelection.Changed += this.OnTextSelectionChanged;

            ((ITextViewComponent?)_caretElement)?.OnAttach(this);
        }

        /// <summary>
        /// Highlight and CanCopy are refreshed before listeners are notified, so SelectionChanged
        /// handlers see current state.
        /// </summary>
        private void OnTextSelectionChanged(object? sender, EventArgs e)
        {
            UpdateSelectionHighlight();
            UpdateCanCopy();

            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        private void AttachComponents()
        {
            // The flag makes repeated calls no-ops until DetachComponents runs.
            if (_bComponentsAttached)
                return;

            _bComponentsAttached = true;

            foreach (var component in _components)
            {
                component.OnAttach(this);
            }
        }

        private void DetachComponents()
        {
            if (!_bComponentsAttached)
                return;

            _bComponentsAttached = false;

            foreach (var component in _components)
            {
                component.OnDetach();
            }
        }

        private void UpdateSelectionHighlight()
        {
            if(_selectionHighlightLayer is null || _textSelection is null)
                return;

            if (_textSelection.IsEmpty)
            {
                // An empty selection clears the highlight by passing nulls.
                _selectionHighlightLayer.UpdateSelection(null, null);
            }
            else
            {
                _selectionHighlightLayer.UpdateSelection(_textSelection.Start, _textSelection.End);
            }
        }

        private void UpdateSelectionBrushes()
        {
            if (_selectionHighlightLayer is not null)
            {
                // Falls back to LightBlue when SelectionBrush is null.
                _selectionHighlightLayer.SelectionBrush = SelectionBrush ?? Brushes.LightBlue;
            }
        }

        private void UpdateCanCopy()
        {
            var selection = _textSelection;
            CanCopy = selection is not null && !selection.IsEmpty;
        }

        private void AttachStreamingSession()
        {
            if (_streamingSession is null)
                return;

            // Unsubscribes first so repeated calls never add a second handler; it subscribes and
            // scrolls only when AutoScrollToEnd is true.
            _streamingSession.Updated -= OnStreamingSessionUpdated;

            if (!AutoScrollToEnd)
                return;

            _streamingSession.Updated += OnStreamingSessionUpdated;
            ScrollToEndCore();
        }

        private void OnCompleteTimerTick(object? sender, EventArgs e)
        {
            // Stops so the timer fires once, and completes only a session that is not already
            // completed.
            _completeTimer?.Stop();
            if (_streamingSession is { IsCompleted: false } session)
                session.Complete();
        }

        private void OnStreamingSessionUpdated(object? sender, EventArgs e)
        {
            if (_streamingSession is null || !AutoScrollToEnd)
                return;

            ScrollToEndCore();
        }

        /// <summary>
        /// Override to add Markdig extensions; it runs once per instance, the first time a pipeline
        /// is needed, so later changes in what it reads have no effect.
        /// </summary>
        protected virtual void ConfigurePipeline(MarkdownPipelineBuilder builder) { }

        private MarkdownPipeline GetPipeline()
        {
            if (_pipeline is not null)
                return _pipeline;

            var builder = new MarkdownPipelineBuilder().UseSupportedExtensions();
            ConfigurePipeline(builder);

            _pipeline = builder.Build();

            return _pipeline;
        }

        private void ScrollToEndCore()
        {
            if(_interactiveTextView is null)
                return;

            // The end position is captured now, and the scroll is queued at Background priority so
            // it runs after pending layout work.
            var textDocument = Document!.EnsureTextDocument();
            var end = textDocument.ContentEnd!;

            Dispatcher.InvokeAsync(() =>
                _interactiveTextView.EnsurePositionVisible(end), DispatcherPriority.Background);
        }

        /// <summary>
        /// Takes the matching license with the latest expiry from those found; throws
        /// LicenseException when none exist or none match, then validates build date, product and
        /// the license itself.
        /// </summary>
        private static void RegisterLicense()
        {
            var product = "Avalonia.Controls.Markdown";
            var buildDate = DateTimeOffset.FromUnixTimeSeconds(1785456000L);

            var query = new LicenseInfo.LicenseQuery();
            query.product = product;

            var licenses = LicenseInfo.FindLicenses(null);
            if (licenses.Count == 0)
                throw new LicenseException(CynoNor.Licensing.Strings.NoLicenseFound);

            var license = licenses
                .OrderByDescending(LicenseInfo.LicenseComparers.LicenseExpiryComparer.GetExpiry)
                .FirstOrDefault(query.Matches);
            if (license is null)
                throw new LicenseException(CynoNor.Licensing.Strings.ProductNotLicensed(query.product));

            license.ValidateBuildDate(buildDate);
            license.ValidateProduct(product);
            license.Validate(true, false);
        }
    }
}
