/*
 * Defines the inline elements of the document model. Spans and their bold, italic, subscript and
 * superscript forms group child inlines in a collection created on first read. Each of those forms
 * sets its effect once in its constructor. RichRun keeps its text in a field while detached; once
 * attached it reads and writes through the TextDocument and copies the document text back into the
 * field when RunChanged is called. Line breaks, hosted controls and images each count as one unit
 * of content. RichHyperlink follows pointer handlers from its host control and turns a left press
 * followed by a release into a navigate request.
 */
using System;
using Avalonia.Controls.Documents.Imaging;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Metadata;

namespace Avalonia.Controls.Documents
{
    /// <summary>
    /// An inline element of a paragraph: text runs, spans, links, breaks, images and controls.
    /// </summary>
    public abstract class RichInline : RichTextElement
    {
        /// <summary>
        /// Nullable, so an inline with no decorations holds null rather than an empty collection.
        /// </summary>
        public static readonly StyledProperty<TextDecorationCollection?> TextDecorationsProperty =
            AvaloniaProperty.Register<RichInline, TextDecorationCollection?>(nameof(TextDecorations));

        public static readonly StyledProperty<BaselineAlignment> BaselineAlignmentProperty =
            AvaloniaProperty.Register<RichInline, BaselineAlignment>(nameof(BaselineAlignment));

        public TextDecorationCollection? TextDecorations
        {
            get => GetValue(TextDecorationsProperty);
            set => SetValue(TextDecorationsProperty, value);
        }

        public BaselineAlignment BaselineAlignment
        {
            get => GetValue(BaselineAlignmentProperty);
            set => SetValue(BaselineAlignmentProperty, value);
        }
    }

    /// <summary>
    /// An inline that groups other inlines.
    /// </summary>
    public class RichSpan : RichInline
    {
        private RichInlineCollection? _inlines;

        public RichSpan()
        {
        }

        /// <summary>
        /// Reading Inlines creates the collection, so this constructor always leaves a span with
        /// one child.
        /// </summary>
        public RichSpan(RichInline childInline)
        {
            Inlines.Add(childInline);
        }

        [Content]
        public RichInlineCollection Inlines => _inlines ??= new RichInlineCollection(this);

        /// <summary>
        /// The same lazy pattern as block containers: nothing is moved and length is 0 while
        /// Inlines was never read.
        /// </summary>
        protected override void MaterializePendingChildren() => _inlines?.MoveItemsToDocument();

        internal override int GetContentLength() => _inlines?.GetTextLength() ?? 0;
    }

    public sealed class RichBold : RichSpan
    {
        public RichBold()
        {
            // SetCurrentValue is used instead of SetValue so that a style or a local value set
            // later can still replace the bold weight.
            SetCurrentValue(FontWeightProperty, FontWeight.Bold);
        }
    }

    public sealed class RichItalic : RichSpan
    {
        public RichItalic()
        {
            SetCurrentValue(FontStyleProperty, FontStyle.Italic);
        }
    }

    public sealed class RichSubscript : RichSpan
    {
        public RichSubscript()
        {
            // Subscript and superscript are made only through baseline alignment; font size is not
            // set here.
            SetCurrentValue(BaselineAlignmentProperty, BaselineAlignment.Subscript);
        }
    }

    public sealed class RichSuperscript : RichSpan
    {
        public RichSuperscript()
        {
            SetCurrentValue(BaselineAlignmentProperty, BaselineAlignment.Superscript);
        }
    }

    /// <summary>
    /// A run of text. While attached, the text lives in the document and is read from there.
    /// </summary>
    public class RichRun : RichInline
    {
        /// <summary>
        /// Holds the text while the run is detached, and the last copy taken by RunChanged while it
        /// is attached.
        /// </summary>
        private string _text = string.Empty;

        public RichRun()
        {
        }

        public RichRun(string text)
        {
            // A null argument becomes the empty string, so the field is never null.
            _text = text ?? string.Empty;
        }

        [Content]
        public string Text
        {
            // Reads the node's span from the document, starting at Node.StartOffset and taking
            // Node.Span.Length characters.
            get => IsAttachedToDocument ? TextDocument!.GetText(Node.StartOffset, Node.Span.Length) : _text;
            set
            {
                value ??= string.Empty;
                if (IsAttachedToDocument)
                {
                    var document = TextDocument!;
                    // BeginChange returns a scope that the using block disposes, so the
                    // replacement happens inside one change; the field is left untouched here and
                    // is refreshed only through RunChanged.
                    using (document.BeginChange())
                    {
                        document.ReplaceText(Node.StartOffset, Node.Span.Length, value);
                    }
                }
                else
                {
                    _text = value;
                }
            }
        }

        /// <summary>
        /// Called when the document changed the run's text: the text is kept for when the run is
        /// detached again.
        /// </summary>
        internal void RunChanged()
        {
            if (IsAttachedToDocument)
            {
                _text = TextDocument!.GetText(Node.StartOffset, Node.Span.Length);
            }
        }

        internal override void OnAttached(TextDocument document)
        {
            base.OnAttached(document);
            // Text is inserted only when the node's span is still empty, so a node that already
            // holds text does not get it twice; for example, a run "abc" attached to an empty node
            // gets three characters inserted at position 0 of that node.
            if (_text.Length > 0 && Node.Span.Length == 0)
            {
                document.InsertTextAtNode(Node, 0, _text.AsMemory());
            }
        }

        /// <summary>
        /// The length comes from the field, not from the document.
        /// </summary>
        internal override int GetContentLength() => _text.Length;
    }

    public sealed class RichLineBreak : RichInline
    {
        /// <summary>
        /// One unit of content for the break.
        /// </summary>
        internal override int GetContentLength() => 1;
    }

    /// <summary>
    /// An inline that holds one control.
    /// </summary>
    public class RichInlineUIContainer : RichInline
    {
        public static readonly StyledProperty<Control?> ChildProperty =
            AvaloniaProperty.Register<RichInlineUIContainer, Control?>(nameof(Child));

        [Content]
        public Control? Child
        {
            get => GetValue(ChildProperty);
            set => SetValue(ChildProperty, value);
        }

        /// <summary>
        /// Counts as one unit of content whatever Child holds, including null.
        /// </summary>
        internal override int GetContentLength() => 1;
    }

    /// <summary>
    /// An inline image.
    /// </summary>
    public class RichImage : RichInline
    {
        public static readonly StyledProperty<DocumentImageSource?> SourceProperty =
            AvaloniaProperty.Register<RichImage, DocumentImageSource?>(nameof(Source));

        /// <summary>
        /// Width and Height default to double.NaN, like the block length properties.
        /// </summary>
        public static readonly StyledProperty<double> WidthProperty =
            AvaloniaProperty.Register<RichImage, double>(nameof(Width), double.NaN);

        public static readonly StyledProperty<double> HeightProperty =
            AvaloniaProperty.Register<RichImage, double>(nameof(Height), double.NaN);

        public static readonly StyledProperty<string?> AltTextProperty =
            AvaloniaProperty.Register<RichImage, string?>(nameof(AltText));

        public DocumentImageSource? Source
        {
            get => GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public double Width
        {
            get => GetValue(WidthProperty);
            set => SetValue(WidthProperty, value);
        }

        public double Height
        {
            get => GetValue(HeightProperty);
            set => SetValue(HeightProperty, value);
        }

        public string? AltText
        {
            get => GetValue(AltTextProperty);
            set => SetValue(AltTextProperty, value);
        }

        internal override int GetContentLength() => 1;
    }

    /// <summary>
    /// A link: a click raises <see cref="RequestNavigateEvent"/> with its <see cref="NavigateUri"/>.
    /// </summary>
    public class RichHyperlink : RichSpan
    {
        public static readonly StyledProperty<Uri?> NavigateUriProperty =
            AvaloniaProperty.Register<RichHyperlink, Uri?>(nameof(NavigateUri));

        public static readonly RoutedEvent<RequestNavigateEventArgs> RequestNavigateEvent =
            RoutedEvent.Register<RichHyperlink, RequestNavigateEventArgs>(nameof(RequestNavigate), RoutingStrategies.Bubble);

        /// <summary>
        /// Set by a left-button press and cleared by leave or release, so navigation needs both a
        /// press and a release.
        /// </summary>
        private bool _isPressed;

        public Uri? NavigateUri
        {
            get => GetValue(NavigateUriProperty);
            set => SetValue(NavigateUriProperty, value);
        }

        public event EventHandler<RequestNavigateEventArgs>? RequestNavigate;

        /// <summary>
        /// Shows the hand cursor while the pointer is over the link; LeaveHandler resets the cursor
        /// to null.
        /// </summary>
        internal void EnterHandler(Control sender, PointerEventArgs e) => sender.Cursor = new Cursor(StandardCursorType.Hand);

        internal void MoveHandler(Control sender, PointerEventArgs e)
        {
        }

        internal void LeaveHandler(Control sender, PointerEventArgs e)
        {
            // Leaving cancels a pending press, so pressing on the link, moving off and releasing
            // does not navigate.
            _isPressed = false;
            sender.Cursor = null;
        }

        internal void PressHandler(Control sender, PointerPressedEventArgs e)
        {
            // Only the left button starts a press; other buttons leave _isPressed unchanged.
            if (e.GetCurrentPoint(sender).Properties.IsLeftButtonPressed)
            {
                _isPressed = true;
            }
        }

        internal void ReleaseHandler(Control sender, PointerReleasedEventArgs e)
        {
            // A release with no matching press on this link does nothing.
            if (!_isPressed)
            {
                return;
            }

            _isPressed = false;
            // Without a NavigateUri the press is consumed and no event is raised.
            if (NavigateUri is { } uri)
            {
                var args = new RequestNavigateEventArgs(uri) { Source = sender };
                // Handlers of the CLR event run first; the routed event bubbles up from the sender
                // only if none of them sets Handled.
                RequestNavigate?.Invoke(this, args);
                if (!args.Handled)
                {
                    sender.RaiseEvent(args);
                }
            }
        }
    }
}
