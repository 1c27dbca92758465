using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Avalonia.Collections;
using Avalonia.Controls.Documents.Serialization;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Metadata;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.Utilities;
using Avalonia.Media.TextFormatting;
using System.Threading;
using System.Threading.Tasks;

namespace Avalonia.Controls.Documents
{
    /// <summary>
    /// FlowDocument container for arbitrary content.
    /// </summary>
    public class FlowDocument : StyledElement, IAddChild<Block>, IAddChild<Control>,
        IAddChild<RichInline>, IChildIndexProvider, ILogicalContainer, DocumentHost
    {
        /// <summary>
        /// AddOwner reuses the RichTextElement property instead of registering a new one, so both
        /// types share one property identity.
        /// </summary>
        public static readonly AttachedProperty<FontFamily> FontFamilyProperty
            = RichTextElement.FontFamilyProperty.AddOwner<FlowDocument>();

        public static readonly AttachedProperty<FontStyle> FontStyleProperty
            = RichTextElement.FontStyleProperty.AddOwner<FlowDocument>();

        public static readonly AttachedProperty<FontWeight> FontWeightProperty
            = RichTextElement.FontWeightProperty.AddOwner<FlowDocument>();

        public static readonly AttachedProperty<FontStretch> FontStretchProperty
            = RichTextElement.FontStretchProperty.AddOwner<FlowDocument>();

        public static readonly AttachedProperty<double> FontSizeProperty
            = RichTextElement.FontSizeProperty.AddOwner<FlowDocument>();

        public static readonly AttachedProperty<IBrush> ForegroundProperty
            = RichTextElement.ForegroundProperty.AddOwner<FlowDocument>();

        public static readonly StyledProperty<IBrush> BackgroundProperty
            = RichTextElement.BackgroundProperty.AddOwner<FlowDocument>();

        public static readonly AttachedProperty<TextAlignment> TextAlignmentProperty
            = Block.TextAlignmentProperty.AddOwner<FlowDocument>();

        /// <summary>
        /// Gets or sets padding on the page that contains the document content.
        /// </summary>
        public static readonly StyledProperty<Thickness> PagePaddingProperty
            = AvaloniaProperty.Register<FlowDocument, Thickness>(nameof(PagePadding));

        /// <summary>
        /// Gets or sets the width of the document viewport.
        /// </summary>
        public static readonly StyledProperty<double> PageWidthProperty
            = AvaloniaProperty.Register<FlowDocument, double>(nameof(PageWidth), double.NaN);

        /// <summary>
        /// Gets or sets the height of the document viewport.
        /// </summary>
        public static readonly StyledProperty<double> PageHeightProperty
            = AvaloniaProperty.Register<FlowDocument, double>(nameof(PageHeight), double.NaN);

        /// <summary>
        /// Null until InitializeTextDocument runs or a TextDocument is passed to the constructor.
        /// </summary>
        private TextDocument? _textDocument;
        private BlockCollection? _blocks;
        private TextSpanBounds? _pendingCaret;


        /// <summary>
        /// Runs once, before the first use of the type. An exception thrown here reaches callers as
        /// TypeInitializationException, and the type stays unusable for the rest of the process.
        /// </summary>
        static FlowDocument()
        {
            var product = "Avalonia.Controls.Documents";
            var buildDate = DateTimeOffset.FromUnixTimeSeconds(1787184000L);

            var licenses = LicenseInfo.FindLicenses(null);
            // An empty result stops type initialization before any product matching takes place.
            if (licenses.Count == 0)
            {
                throw new LicenseException(CynoNor.Licensing.Strings.NoLicenseFound);
            }

            // When several licences cover the product, the one with the latest expiration is
            // picked. FirstOrDefault yields null when none is valid for the product.
            var license = licenses
                .OrderByDescending(x => x.ExpirationDate)
                .FirstOrDefault(x => x.IsValidForProduct(product));
            if (license is null)
            {
                throw new LicenseException(CynoNor.Licensing.Strings.ProductNotLicensed(product));
            }

            // Only the selected licence is validated. Other matching licences are not tried if
            // these checks throw.
            license.ValidateBuildDate(buildDate);
            license.ValidateProduct(product);
            license.Validate(true, false);
        }

        /// <summary>
        /// Initializes new instance of <see cref="FlowDocument"/>.
        /// </summary>
        public FlowDocument()
        {
        }

        /// <summary>
        /// Initializes new instance of <see cref="FlowDocument"/> with specified <see cref="TextDocument"/> instance.
        /// </summary>
        /// <param name="textDocument">An instance of <see cref="TextDocument"/> that represents flow document content.</param>
        public FlowDocument(TextDocument textDocument)
        {
            if (textDocument is null)
            {
                throw new ArgumentNullException(nameof(textDocument));
            }

            _textDocument = textDocument;

            // Unlike InitializeTextDocument, this constructor does not push page settings into the
            // text document. FromSnapshot relies on later property sets to do that.
            textDocument.RootNode.SetOwner(this);

            textDocument.Changed += HandleFlowDocumentChange;
        }

        /// <summary>
        /// Represents the event that is raised when a logical child is added to or removed from this <see cref="FlowDocument" />.
        /// </summary>
        public event EventHandler<ChildIndexChangedEventArgs>? ChildIndexChanged;

        /// <summary>
        /// Gets or sets the font family used for the text contained in the <see cref="FlowDocument"/>.
        /// </summary>
        public FontFamily FontFamily
        {
            get => GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }

        /// <summary>
        /// Gets or sets font style used for the text contained in the <see cref="FlowDocument"/>.
        /// </summary>
        public FontStyle FontStyle
        {
            get => GetValue(FontStyleProperty);
            set => SetValue(FontStyleProperty, value);
        }

        /// <summary>
        /// Gets or sets font weight used for the text contained in the <see cref="FlowDocument"/>.
        /// </summary>
        public FontWeight FontWeight
        {
            get => GetValue(FontWeightProperty);
            set => SetValue(FontWeightProperty, value);
        }

        /// <summary>
        /// Gets or sets font stretch used for the text contained in the <see cref="FlowDocument"/>.
        /// </summary>
        public FontStretch FontStretch
        {
            get => GetValue(FontStretchProperty);
            set => SetValue(FontStretchProperty, value);
        }

        /// <summary>
        /// Gets or sets font size used for the text contained in the <see cref="FlowDocument"/>.
        /// </summary>
        public double FontSize
        {
            get => GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        /// <summary>
        /// Gets or sets brush used for the text contained in the <see cref="FlowDocument"/>.
        /// </summary>
        public IBrush? Foreground
        {
            get => GetValue(ForegroundProperty);
            set => SetValue(ForegroundProperty, value);
        }

        /// <summary>
        /// Gets or sets background brush used for the content contained in the <see cref="FlowDocument"/>.
        /// </summary>
        public IBrush? Background
        {
            get => GetValue(BackgroundProperty);
            set => SetValue(BackgroundProperty, value);
        }

        /// <summary>
        /// Gets or sets text alignment used for the text contained in the <see cref="FlowDocument"/>.
        /// </summary>
        public TextAlignment TextAlignment
        {
            get => GetValue(TextAlignmentProperty);
            set => SetValue(TextAlignmentProperty, value);
        }

        /// <summary>
        /// Gets or sets padding on the page that contains the document content.
        /// </summary>
        public Thickness PagePadding
        {
            get => GetValue(PagePaddingProperty);
            set => SetValue(PagePaddingProperty, value);
        }

        /// <summary>
        /// Gets or sets the width of the document viewport.
        /// </summary>
        public double PageWidth
        {
            get => GetValue(PageWidthProperty);
            set => SetValue(PageWidthProperty, value);
        }

        /// <summary>
        /// Gets or sets height of the document viewport.
        /// </summary>
        public double PageHeight
        {
            get => GetValue(PageHeightProperty);
            set => SetValue(PageHeightProperty, value);
        }

        /// <summary>
        /// Returns associated <see cref="TextDocument"/> object if it's initialized, otherwise null.
        /// </summary>
        public TextDocument? TextDocument
        {
            get { return _textDocument; }
        }

        /// <summary>
        /// Gets value that indicates if <see cref="TextDocument"/> has been initialized and attached to current <see cref="FlowDocument"/> instance.
        /// </summary>
        public bool IsDocumentInitialized
        {
            get { return _textDocument is not null; }
        }

        /// <summary>
        /// Gets a collection of top-level block elements of a <see cref="FlowDocument" />.
        /// </summary>
        [Content]
        public BlockCollection Blocks
        {
            get
            {
                // Created lazily, so Blocks never returns null.
                if (_blocks is null)
                {
                    _blocks = new BlockCollection(this);
                }
                return _blocks;
            }
        }

        /// <summary>
        /// Returns <see cref="TextPointer"/> instance that points to the start of the document content.
        /// </summary>
        /// <remarks>
        /// Returns null, if <see cref="IsDocumentInitialized"/> is false.
        /// </remarks>
        public TextPointer? ContentStart => _textDocument?.ContentStart;

        /// <summary>
        /// Returns <see cref="TextPointer"/> instance that points to the end of the document content.
        /// </summary>
        /// <remarks>
        /// Returns null, if <see cref="IsDocumentInitialized"/> is false.
        /// </remarks>
        public TextPointer? ContentEnd => _textDocument?.ContentEnd;

        /// <summary>
        /// Returns <see cref="TextRange"/> of the full document content.
        /// </summary>
        /// <remarks>
        /// Returns null, if <see cref="IsDocumentInitialized"/> is false.
        /// </remarks>
        public TextRange? ContentRange => _textDocument?.ContentRange;

        IAvaloniaList<ILogical> ILogicalContainer.LogicalChildrenOfContainer => LogicalChildren;

        int IChildIndexProvider.GetChildIndex(ILogical child)
        {
            if (child is Block childAsBlock)
            {
                if (Blocks.Contains(childAsBlock))
                {
                    return Blocks.IndexOf(childAsBlock);
                }
            }
            else if (child is Control childAsControl)
            {
                // A control is found only as the direct child of a top-level BlockUIContainer. The
                // index returned is that container's index in Blocks.
                var containerBlock = Blocks.FirstOrDefault(x => x is BlockUIContainer container && container.Child == childAsControl);

                if (containerBlock is not null)
                {
                    return Blocks.IndexOf(containerBlock);
                }
            }

            // Returned for blocks not in Blocks, unwrapped controls, and any other logical type.
            return -1;
        }

        bool IChildIndexProvider.TryGetTotalCount(out int count)
        {
            // The count is always known, so this never reports failure.
            count = Blocks.Count;
            return true;
        }

        void IAddChild<Block>.AddChild(Block child)
        {
            Blocks.Add(child);
        }

        void IAddChild<Control>.AddChild(Control child)
        {
            // Each control becomes its own block, so two controls added in a row occupy two
            // indexes.
            Blocks.Add(new BlockUIContainer(child));
        }

        void IAddChild<RichInline>.AddChild(RichInline child)
        {
            // Inlines go into the last block only when it is a Paragraph. If the last block is,
            // say, a BlockUIContainer, a new paragraph is appended and later inlines join it.
            var paragraph = Blocks.LastOrDefault() as Paragraph;

            if (paragraph is null)
            {
                paragraph = new Paragraph();
                Blocks.Add(paragraph);
            }

            paragraph.Inlines.Add(child);
        }

        bool DocumentHost.IsAttachedToDocument => _textDocument is not null;

        TextDocument? DocumentHost.TextDocument => _textDocument;

        TextNode? DocumentHost.TextElementNode => _textDocument?.RootNode;

        /// <summary>
        /// Creates a new instance of <see cref="TextDocument"/> class that contains content of current <see cref="FlowDocument"/> object.
        /// </summary>
        /// <remarks>
        /// Typically you don't need to use this method directly.
        /// </remarks> 
        public TextDocument InitializeTextDocument()
        {
            // Repeated calls return the same instance and never subscribe to Changed twice.
            if (_textDocument is not null)
            {
                return _textDocument;
            }

            var root = NodeFactory.CreateRoot();
            _textDocument = new TextDocument(root);
            _textDocument.AttachElement(root, this);

            // A collection exists here only if Blocks was read before initialization.
            if (_blocks is not null)
            {
                _blocks.ClearTextDocumentReferences();
            }

            _textDocument.Changed += HandleFlowDocumentChange;

            // Needed because OnPropertyChanged ignored page settings while _textDocument was null.
            ApplyDocumentFormatting(_textDocument);

            return _textDocument;
        }

        /// <summary>
        /// First initializes <see cref="TextDocument"/> if it's non-initialized yet, then returns its instance.
        /// </summary>
        /// <remarks>
        /// Typically you don't need to use this method directly.
        /// </remarks> 
        public TextDocument EnsureTextDocument()
        {
            return _textDocument ?? InitializeTextDocument();
        }

        /// <summary>
        /// Asynchronously loads a flow document from the specified stream using the provided serializer.
        /// </summary>
        /// <param name="stream">The stream containing the serialized document data.</param>
        /// <param name="serializer">The serializer used to deserialize the document from the stream.</param>
        /// <param name="cancellationToken">An optional cancellation token used to cancel the operation.</param>
        /// <returns>A task representing the asynchronous operation, which yields the loaded flow document.</returns>
        public static async Task<FlowDocument> LoadAsync(
            Stream stream,
            IDocumentSerializer serializer,
            CancellationToken cancellationToken = default)
        {
            // Because this method is async, these exceptions are stored in the returned task
            // rather than thrown at the call.
            if (stream is null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            if (serializer is null)
            {
                throw new ArgumentNullException(nameof(serializer));
            }

            // With ConfigureAwait(true), FromSnapshot runs on the caller's synchronization
            // context.
            var snapshot = await serializer.DeserializeAsync(stream, cancellationToken)
                .ConfigureAwait(true);

            return FromSnapshot(snapshot);
        }

        public DocumentSnapshot CreateSnapshot()
        {
            var document = EnsureTextDocument();
            // Page settings are written into the text document just before the snapshot, so the
            // snapshot carries the current values.
            ApplyDocumentFormatting(document);
            return document.CreateSnapshot();
        }

        /// <summary>
        /// Serialize current <see cref="FlowDocument"/> into given stream.
        /// </summary>
        public void Save(Stream stream, IDocumentSerializer serializer)
        {
            if (stream is null)
            {
                throw new ArgumentNullException(nameof(stream));
            }
            if (serializer is null)
            {
                throw new ArgumentNullException(nameof(serializer));
            }

            var document = EnsureTextDocument();
            ApplyDocumentFormatting(document);
            var snapshot = document.CreateSnapshot();
            // Blocks the calling thread until the serializer finishes. GetResult rethrows the
            // serializer's exception directly, not wrapped in AggregateException.
            serializer.SerializeAsync(snapshot, stream).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Serialize current <see cref="FlowDocument"/> into given stream asynchronously.
        /// </summary>
        public Task SaveAsync(Stream stream, IDocumentSerializer serializer, CancellationToken cancellationToken = default)
        {
            if (stream is null)
            {
                throw new ArgumentNullException(nameof(stream));
            }
            if (serializer is null)
            {
                throw new ArgumentNullException(nameof(serializer));
            }

            var document = EnsureTextDocument();
            ApplyDocumentFormatting(document);
            var snapshot = document.CreateSnapshot();
            // This method is not async, so the argument checks above throw at the call. Serializer
            // failures surface through the returned task.
            return serializer.SerializeAsync(snapshot, stream, cancellationToken);
        }

        private void HandleFlowDocumentChange(object? sender, DocumentChangedEventArgs e)
        {
            // Any document change is reported as a full reset, not as individual index changes.
            ChildIndexChanged?.Invoke(this, ChildIndexChangedEventArgs.ChildIndexesReset);
        }

        internal void SetPendingCaret(int layoutOffset, int totalLength, int characterHit)
        {
            _pendingCaret = new TextSpanBounds(layoutOffset, totalLength, characterHit);
        }

        /// <summary>
        /// The range of top-level lines the last change touched. Changes are reported as a full
        /// reset, so no range is known and views update all lines.
        /// </summary>
        internal TextSpanBounds? GetLineChange() => null;

        /// <summary>
        /// The pending caret can be taken only once. A second call returns null until
        /// SetPendingCaret is called again.
        /// </summary>
        internal TextSpanBounds? TakePendingCaret()
        {
            var pendingCaret = _pendingCaret;
            _pendingCaret = default;
            return pendingCaret;
        }

        private void ApplyDocumentFormatting(TextDocument textDocument)
        {
            var padding = PagePadding;
            // A zero Thickness on all sides is stored as null rather than as zero padding.
            var hasPagePadding = padding != default;
            textDocument.PagePadding = hasPagePadding ? padding : null;

            // NaN (the default), infinity, and any value of 1 or less all count as "not fixed".
            // For example, PageWidth = 0.5 leaves IsPageWidthFixed false, while 800 fixes the
            // width at 800.
            var hasPageWidth = double.IsFinite(PageWidth) && PageWidth > 1;
            var wasFixedPageWidth = textDocument.IsPageWidthFixed;
            textDocument.IsPageWidthFixed = hasPageWidth;

            if (hasPageWidth)
            {
                textDocument.PageWidth = PageWidth;
            }
            else if (wasFixedPageWidth)
            {
                textDocument.PageWidth = null;
            }

            var hasPageHeight = double.IsFinite(PageHeight) && PageHeight > 1;
            var wasFixedPageHeight = textDocument.IsPageHeightFixed;
            textDocument.IsPageHeightFixed = hasPageHeight;

            if (hasPageHeight)
            {
                textDocument.PageHeight = PageHeight;
            }
            else if (wasFixedPageHeight)
            {
                textDocument.PageHeight = null;
            }
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            // Page settings changed before initialization are ignored here. InitializeTextDocument
            // pushes them through ApplyDocumentFormatting later.
            if (_textDocument is null)
            {
                return;
            }

            if (change.Property == PagePaddingProperty
                || change.Property == PageWidthProperty
                || change.Property == PageHeightProperty)
            {
                ApplyDocumentFormatting(_textDocument);
            }
        }

        /// <summary>
        /// Loads a serialized <see cref="FlowDocument"/> using the provided serializer.
        /// </summary>
        /// <param name="stream">The stream to read.</param>
        /// <param name="serializer">The serializer used to deserialize the stream.</param>
        /// <returns>A loaded <see cref="FlowDocument"/>.</returns>
        /// <remarks>
        /// This method blocks until the underlying deserialization completes.
        /// Prefer <see cref="LoadAsync"/> in UI or platform sandbox contexts, where synchronous waits should be avoided.
        /// </remarks>
        public static FlowDocument Load(Stream stream, IDocumentSerializer serializer)
        {
            if (stream is null)
            {
                throw new ArgumentNullException(nameof(stream));
            }
            if (serializer is null)
            {
                throw new ArgumentNullException(nameof(serializer));
            }

            // Blocks until deserialization completes. Exceptions come out unwrapped.
            var snapshot = serializer.DeserializeAsync(stream).GetAwaiter().GetResult();
            return FromSnapshot(snapshot);
        }

        public static FlowDocument FromSnapshot(DocumentSnapshot snapshot, Action<RichTextElement, SnapshotNode>? formatCallback = null)
        {
            if (snapshot is null)
            {
                throw new ArgumentNullException(nameof(snapshot));
            }

            var textDocument = TextDocument.FromSnapshot(snapshot, formatCallback);
            var flowDocument = new FlowDocument(textDocument);

            // These assignments run after construction, so OnPropertyChanged forwards them into
            // the already attached text document.
            if (snapshot.DocumentFormatting.PagePadding is { } padding)
            {
                flowDocument.PagePadding = padding;
            }

            // A width stored as not fixed is dropped, which leaves PageWidth at NaN.
            if (snapshot.DocumentFormatting.IsPageWidthFixed && snapshot.DocumentFormatting.PageWidth is { } pageWidth)
            {
                flowDocument.PageWidth = pageWidth;
            }

            if (snapshot.DocumentFormatting.IsPageHeightFixed && snapshot.DocumentFormatting.PageHeight is { } pageHeight)
            {
                flowDocument.PageHeight = pageHeight;
            }

            return flowDocument;
        }

        /// <summary>
        /// Clone this <see cref="FlowDocument"/>
        /// </summary>
        /// <returns>Cloned <see cref="FlowDocument"/></returns>
        /// <remarks>
        /// Useful for converting between <see cref="FlowDocument"/> and <see cref="DocumentSnapshot"/>
        /// </remarks>
        public FlowDocument Clone()
        {
            // The copy goes through a snapshot, so it gets its own TextDocument. No format
            // callback is passed.
            return FromSnapshot(CreateSnapshot());
        }

        /// <summary>
        /// Every property is either set or cleared, so applying formatting replaces any earlier
        /// local values. A missing value returns the property to its inherited or default value.
        /// </summary>
        public static void ApplyTextElementFormatting(RichTextElement element, TextElementFormatting formatting)
        {
            if (formatting.FontWeight.HasValue)
            {
                element.FontWeight = formatting.FontWeight.Value;
            }
            else
            {
                element.ClearValue(RichTextElement.FontWeightProperty);
            }

            if (formatting.FontStyle.HasValue)
            {
                element.FontStyle = formatting.FontStyle.Value;
            }
            else
            {
                element.ClearValue(RichTextElement.FontStyleProperty);
            }

            if (formatting.FontStretch.HasValue)
            {
                element.FontStretch = formatting.FontStretch.Value;
            }
            else
            {
                element.ClearValue(RichTextElement.FontStretchProperty);
            }

            // Zero or negative sizes are treated as missing. For example, FontSize 0 clears the
            // property rather than setting it.
            if (formatting.FontSize.HasValue && formatting.FontSize.Value > 0)
            {
                element.FontSize = formatting.FontSize.Value;
            }
            else
            {
                element.ClearValue(RichTextElement.FontSizeProperty);
            }

            // Both null and empty family names clear the property.
            if (!string.IsNullOrEmpty(formatting.FontFamily))
            {
                element.FontFamily = new FontFamily(formatting.FontFamily!);
            }
            else
            {
                element.ClearValue(RichTextElement.FontFamilyProperty);
            }

            if (formatting.HasForeground)
            {
                // HasForeground is relied on to mean ForegroundArgb has a value. If it does not,
                // Value throws InvalidOperationException.
                element.Foreground = new SolidColorBrush(Color.FromUInt32(formatting.ForegroundArgb!.Value));
            }
            else
            {
                element.ClearValue(RichTextElement.ForegroundProperty);
            }

            if (formatting.BackgroundArgb is { } bg)
            {
                // The background is stored as an immutable brush.
                element.Background = new SolidColorBrush(Color.FromUInt32(bg)).ToImmutable();
            }
            else
            {
                element.ClearValue(RichTextElement.BackgroundProperty);
            }

            if (formatting.LetterSpacing.HasValue)
            {
                element.LetterSpacing = formatting.LetterSpacing.Value;
            }
            else
            {
                element.ClearValue(RichTextElement.LetterSpacingProperty);
            }

            // A null or empty feature array clears the property.
            if (formatting.FontFeatures is { Length: > 0 })
            {
                element.FontFeatures = new FontFeatureCollection(formatting.FontFeatures);
            }
            else
            {
                element.ClearValue(RichTextElement.FontFeaturesProperty);
            }
        }

        public static void ApplyInlineFormatting(RichInline inline, InlineFormatting formatting)
        {
            // None is treated the same as null and clears any decorations.
            if (formatting.TextDecorations is { } decorationFlags && decorationFlags != TextDecorationFlags.None)
            {
                inline.TextDecorations = BuildTextDecorations(decorationFlags);
            }
            else
            {
                inline.ClearValue(RichInline.TextDecorationsProperty);
            }

            // Precedence is explicit BaselineAlignment first, then IsSuperscript, then
            // IsSubscript. If both superscript and subscript are set, superscript wins.
            if (formatting.BaselineAlignment is { } alignment)
            {
                inline.BaselineAlignment = alignment;
            }
            else if (formatting.IsSuperscript)
            {
                inline.BaselineAlignment = BaselineAlignment.Superscript;
            }
            else if (formatting.IsSubscript)
            {
                inline.BaselineAlignment = BaselineAlignment.Subscript;
            }
            else
            {
                inline.ClearValue(RichInline.BaselineAlignmentProperty);
            }
        }

        /// <summary>
        /// The flags combine. Underline | Overline yields both decoration sets, added in the order
        /// underline, strikethrough, overline.
        /// </summary>
        private static TextDecorationCollection BuildTextDecorations(TextDecorationFlags flags)
        {
            var decorations = new TextDecorationCollection();

            if ((flags & TextDecorationFlags.Underline) != 0)
            {
                decorations.AddRange(TextDecorations.Underline);
            }

            if ((flags & TextDecorationFlags.Strikethrough) != 0)
            {
                decorations.AddRange(TextDecorations.Strikethrough);
            }

            if ((flags & TextDecorationFlags.Overline) != 0)
            {
                decorations.AddRange(TextDecorations.Overline);
            }

            return decorations;
        }

        public static void ApplyBlockFormatting(Block block, BlockFormatting formatting)
        {
            if (formatting.TextAlignment is { } textAlignment)
            {
                block.TextAlignment = textAlignment;
            }
            else
            {
                block.ClearValue(Block.TextAlignmentProperty);
            }

            // A line height of 0 is treated as missing and clears the property.
            if (formatting.LineHeight is { } lineHeight && lineHeight != 0)
            {
                block.LineHeight = lineHeight;
            }
            else
            {
                block.ClearValue(Block.LineHeightProperty);
            }

            if (formatting.Margin is { } margin)
            {
                block.Margin = margin;
            }
            else
            {
                block.ClearValue(Block.MarginProperty);
            }

            if (formatting.Padding is { } padding)
            {
                block.Padding = padding;
            }
            else
            {
                block.ClearValue(Block.PaddingProperty);
            }

            if (formatting.FlowDirection is { } flowDirection)
            {
                block.FlowDirection = flowDirection;
            }
            else
            {
                block.ClearValue(Block.FlowDirectionProperty);
            }

            ApplyCommonBlockBorder(block, formatting);
        }

        private static void ApplyCommonBlockBorder(Block block, BlockFormatting formatting)
        {
            // A thickness of zero on every side clears the property instead of storing an empty
            // border.
            if (formatting.BorderThickness is { } borderThickness && borderThickness != default)
            {
                block.BorderThickness = borderThickness;
            }
            else
            {
                block.ClearValue(Block.BorderThicknessProperty);
            }

            // An ARGB value of 0 (fully transparent) is treated as no brush and clears the
            // property.
            if (formatting.BorderBrushArgb is { } argb && argb != 0)
            {
                block.BorderBrush = new SolidColorBrush(Color.FromUInt32(argb));
            }
            else
            {
                block.ClearValue(Block.BorderBrushProperty);
            }
        }

        /// <summary>
        /// Mirrors ApplyBlockFormatting except that border settings are not applied to list items.
        /// </summary>
        public static void ApplyListItemFormatting(ListItem item, BlockFormatting formatting)
        {
            if (formatting.TextAlignment is { } textAlignment)
            {
                item.TextAlignment = textAlignment;
            }
            else
            {
                item.ClearValue(Block.TextAlignmentProperty);
            }

            if (formatting.LineHeight is { } lineHeight && lineHeight != 0)
            {
                item.LineHeight = lineHeight;
            }
            else
            {
                item.ClearValue(Block.LineHeightProperty);
            }

            if (formatting.Margin is { } margin)
            {
                item.Margin = margin;
            }
            else
            {
                item.ClearValue(Block.MarginProperty);
            }

            if (formatting.Padding is { } padding)
            {
                item.Padding = padding;
            }
            else
            {
                item.ClearValue(Block.PaddingProperty);
            }

            if (formatting.FlowDirection is { } flowDirection)
            {
                item.FlowDirection = flowDirection;
            }
            else
            {
                item.ClearValue(Block.FlowDirectionProperty);
            }
        }

        /// <summary>
        /// Cells use the TableCell properties and add vertical alignment and spans to the block
        /// settings.
        /// </summary>
        public static void ApplyTableCellFormatting(TableCell cell, BlockFormatting formatting)
        {
            if (formatting.TextAlignment is { } textAlignment)
            {
                cell.TextAlignment = textAlignment;
            }
            else
            {
                cell.ClearValue(TableCell.TextAlignmentProperty);
            }

            if (formatting.LineHeight is { } lineHeight && lineHeight != 0)
            {
                cell.LineHeight = lineHeight;
            }
            else
            {
                cell.ClearValue(TableCell.LineHeightProperty);
            }

            if (formatting.Padding is { } padding)
            {
                cell.Padding = padding;
            }
            else
            {
                cell.ClearValue(TableCell.PaddingProperty);
            }

            if (formatting.BorderThickness is { } borderThickness && borderThickness != default)
            {
                cell.BorderThickness = borderThickness;
            }
            else
            {
                cell.ClearValue(TableCell.BorderThicknessProperty);
            }

            if (formatting.BorderBrushArgb is { } argb && argb != 0)
            {
                cell.BorderBrush = new SolidColorBrush(Color.FromUInt32(argb));
            }
            else
            {
                cell.ClearValue(TableCell.BorderBrushProperty);
            }

            if (formatting.FlowDirection is { } flowDirection)
            {
                cell.FlowDirection = flowDirection;
            }
            else
            {
                cell.ClearValue(TableCell.FlowDirectionProperty);
            }

            if (formatting.VerticalAlignment is { } verticalAlignment)
            {
                cell.VerticalAlignment = verticalAlignment;
            }
            else
            {
                cell.ClearValue(TableCell.VerticalAlignmentProperty);
            }

            // A span of 1 or less clears the property. For example, ColumnSpan 3 covers three
            // columns, while 1 or 0 leaves the default.
            if (formatting.ColumnSpan is { } columnSpan && columnSpan > 1)
            {
                cell.ColumnSpan = columnSpan;
            }
            else
            {
                cell.ClearValue(TableCell.ColumnSpanProperty);
            }

            if (formatting.RowSpan is { } rowSpan && rowSpan > 1)
            {
                cell.RowSpan = rowSpan;
            }
            else
            {
                cell.ClearValue(TableCell.RowSpanProperty);
            }
        }

        public static void ApplyTableRowFormatting(TableRow row, BlockFormatting formatting)
        {
            // The stored MinHeight becomes the row's Height. Zero or negative values clear it.
            if (formatting.MinHeight is { } minHeight && minHeight > 0)
            {
                row.Height = minHeight;
            }
            else
            {
                row.ClearValue(TableRow.HeightProperty);
            }
        }
    }
}
