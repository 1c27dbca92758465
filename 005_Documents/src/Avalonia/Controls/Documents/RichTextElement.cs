using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Collections;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.LogicalTree;
using Avalonia.Media;

namespace Avalonia.Controls.Documents
{
    /// <summary>
    /// Serves as a base class for all elements that can be used as item of a rich text document.
    /// </summary>
    public abstract class RichTextElement : StyledElement, global::ILogicalContainer, global::DocumentHost
    {
        /// <summary>
        /// Defines the <see cref="Background"/> property.
        /// </summary>
        public static readonly StyledProperty<IBrush?> BackgroundProperty =
            AvaloniaProperty.Register<RichTextElement, IBrush?>(nameof(Background));

        /// <summary>
        /// Defines the <see cref="TextBlock.FontFamily"/> property.
        /// </summary>
        public static readonly AttachedProperty<FontFamily> FontFamilyProperty =
            TextElement.FontFamilyProperty.AddOwner<RichTextElement>();

        /// <summary>
        /// Defines the <see cref="TextBlock.FontFeatures"/> property.
        /// </summary>
        public static readonly AttachedProperty<FontFeatureCollection> FontFeaturesProperty =
            TextElement.FontFeaturesProperty.AddOwner<RichTextElement>();

        /// <summary>
        /// Defines the <see cref="TextBlock.FontSize"/> property.
        /// </summary>
        public static readonly AttachedProperty<double> FontSizeProperty =
            TextElement.FontSizeProperty.AddOwner<RichTextElement>();

        /// <summary>
        /// Defines the <see cref="TextBlock.FontStyle"/> property.
        /// </summary>
        public static readonly AttachedProperty<FontStyle> FontStyleProperty =
            TextElement.FontStyleProperty.AddOwner<RichTextElement>();

        /// <summary>
        /// Defines the <see cref="TextBlock.FontWeight"/> property.
        /// </summary>
        public static readonly AttachedProperty<FontWeight> FontWeightProperty =
            TextElement.FontWeightProperty.AddOwner<RichTextElement>();

        /// <summary>
        /// Defines the <see cref="TextBlock.FontStretch"/> property.
        /// </summary>
        public static readonly AttachedProperty<FontStretch> FontStretchProperty =
            TextElement.FontStretchProperty.AddOwner<RichTextElement>();

        /// <summary>
        /// Defines the <see cref="TextBlock.Foreground"/> property.
        /// </summary>
        public static readonly AttachedProperty<IBrush?> ForegroundProperty =
            TextElement.ForegroundProperty.AddOwner<RichTextElement>();

        /// <summary>
        /// Defines the <see cref="TextBlock.LetterSpacing"/> property.
        /// </summary>
        public static readonly AttachedProperty<double> LetterSpacingProperty =
            TextElement.LetterSpacingProperty.AddOwner<RichTextElement>();

        /// <summary>
        /// Each font, colour and spacing property is registered with DocumentProperties together
        /// with an invalidation mode; OnPropertyChanged relies on this registration to decide
        /// whether a change is forwarded to the document.
        /// </summary>
        static RichTextElement()
        {
            // Background and Foreground use mode b, while the properties that affect glyph shape
            // or size use mode d.
            global::DocumentProperties.Register(BackgroundProperty, global::PropertyInvalidationMode.Render);
            global::DocumentProperties.Register(FontFamilyProperty, global::PropertyInvalidationMode.Measure);
            global::DocumentProperties.Register(FontFeaturesProperty, global::PropertyInvalidationMode.Measure);
            global::DocumentProperties.Register(FontSizeProperty, global::PropertyInvalidationMode.Measure);
            global::DocumentProperties.Register(FontStyleProperty, global::PropertyInvalidationMode.Measure);
            global::DocumentProperties.Register(FontWeightProperty, global::PropertyInvalidationMode.Measure);
            global::DocumentProperties.Register(FontStretchProperty, global::PropertyInvalidationMode.Measure);
            global::DocumentProperties.Register(ForegroundProperty, global::PropertyInvalidationMode.Render);
            global::DocumentProperties.Register(LetterSpacingProperty, global::PropertyInvalidationMode.Measure);

            // The licence check runs once per process, when the type is first used, and any
            // failure throws from the static constructor.
            string product = "Avalonia.Controls.Documents";
            DateTimeOffset buildDate = DateTimeOffset.FromUnixTimeSeconds(1787184000L);
            var query = new global::LicenseInfo.LicenseQuery();
            query.product = product;
            // No licence at all is reported before any product-specific lookup is tried.
            IReadOnlyCollection<global::LicenseInfo> licenses = global::LicenseInfo.FindLicenses(null);
            if (licenses.Count == 0)
                throw new global::LicenseException(CynoNor.Licensing.Strings.NoLicenseFound);
            // Licences are tried in order of latest expiry first, so the first one that matches
            // the query is the longest-lived match.
            global::LicenseInfo? license = licenses
                .OrderByDescending<global::LicenseInfo, DateTimeOffset>(global::LicenseInfo.LicenseComparers.LicenseExpiryComparer.GetExpiry)
                .FirstOrDefault(query.Matches);
            // Licences exist, but none of them covers this product.
            if (license == null)
                throw new global::LicenseException(CynoNor.Licensing.Strings.ProductNotLicensed(query.product));
            // The found licence is then checked against the build date and the product name, in
            // that order.
            license.ValidateBuildDate(buildDate);
            license.ValidateProduct(query.product);
            license.Validate(true, false);
        }

        /// <summary>
        /// The setter is private; only Attach and Detach change the node, and they always change it
        /// together with the document.
        /// </summary>
        internal global::TextNode Node { get; private set; }
        global::TextNode global::DocumentHost.TextElementNode => Node;

        /// <summary>
        /// Gets the parent <see cref="TextDocument"/>.
        /// </summary>
        public TextDocument? TextDocument => _document;

        /// <summary>
        /// Gets whether this element is currently attached to a <see cref="TextDocument"/>.
        /// </summary>
        public bool IsAttachedToDocument
        {
            // Having a node is not enough to count as attached: the node must also have a parent
            // (Parent) or be the document root. A node that has been cut out of the tree therefore
            // reads as detached even while _document is still set.
            get
            {
                if (_document is null || Node is null)
                    return false;
                return Node.Parent != null || Node == _document.RootNode;
            }
        }

        /// <summary>
        /// Gets the start position of the element content.
        /// </summary>
        /// <remarks>
        /// This property will fail if the element is not attached to a <see cref="TextDocument"/>.
        /// And it might return null if the element was attached to a <see cref="TextDocument"/> in the past.
        /// </remarks>
        public TextPointer? ContentStart
        {
            // The cached pointer is reused only while the document's PositionVersion matches the
            // version stored in the pointer (Version). Any edit that moves positions forces a fresh
            // pointer to be built.
            get
            {
                if (!IsAttachedToDocument)
                    return null;
                long version = _document!.PositionVersion;
                if (_contentStart is { Version: var pointerVersion } && pointerVersion == version)
                    return _contentStart;
                // The assignment refreshes the cache and returns the new pointer in one step.
                return _contentStart = _document.GetForwardPointer(Node);
            }
        }

        /// <summary>
        /// Gets the end position of the element content.
        /// </summary>
        /// <remarks>
        /// This property will fail if the element is not attached to a <see cref="TextDocument"/>.
        /// And it might return null if the element was attached to a <see cref="TextDocument"/> in the past.
        /// </remarks>
        public TextPointer? ContentEnd
        {
            get
            {
                if (!IsAttachedToDocument)
                    return null;
                long version = _document!.PositionVersion;
                // This follows the same version rule as ContentStart, so the two ends can go stale
                // independently.
                if (_contentEnd is { Version: var pointerVersion } && pointerVersion == version)
                    return _contentEnd;
                return _contentEnd = _document.GetBackwardPointer(Node);
            }
        }

        /// <summary>
        /// Gets the range between <see cref="ContentStart"/> and <see cref="ContentEnd"/>.
        /// </summary>
        /// <remarks>
        /// This property will fail if the element is not attached to a <see cref="TextDocument"/>.
        /// </remarks>
        public TextRange? ContentRange
        {
            // This returns null when either end is unavailable, so a detached element never yields
            // a half-built range.
            get
            {
                var startPos = ContentStart;
                var endPos = ContentEnd;
                if (startPos is null || endPos is null)
                    return null;
                return new TextRange(startPos, endPos);
            }
        }

        /// <summary>
        /// Gets the length of the element content.
        /// </summary>
        public int ContentLength
        {
            // Once detached, the length comes from the element itself through GetContentLength,
            // which is 0 unless overridden. Once attached, it comes from the node (Span.Length), so the
            // two values can differ for the same element.
            get
            {
                if (!IsAttachedToDocument)
                    return GetContentLength();
                return Node!.Span.Length;
            }
        }

        /// <summary>
        /// Gets or sets the background paint that is applied to the content of this node.
        /// </summary>
        public IBrush? Background
        {
            get { return GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font family for this element.
        /// </summary>
        public FontFamily FontFamily
        {
            get { return GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font features for this element.
        /// </summary>
        public FontFeatureCollection FontFeatures
        {
            get { return GetValue(FontFeaturesProperty); }
            set { SetValue(FontFeaturesProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font size for this element.
        /// </summary>
        public double FontSize
        {
            get { return GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font style for this element.
        /// </summary>
        public FontStyle FontStyle
        {
            get { return GetValue(FontStyleProperty); }
            set { SetValue(FontStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font weight for this element.
        /// </summary>
        public FontWeight FontWeight
        {
            get { return GetValue(FontWeightProperty); }
            set { SetValue(FontWeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font stretch for this element.
        /// </summary>
        public FontStretch FontStretch
        {
            get { return GetValue(FontStretchProperty); }
            set { SetValue(FontStretchProperty, value); }
        }

        /// <summary>
        /// Gets or sets the foreground paint that is used to draw the text.
        /// </summary>
        public IBrush? Foreground
        {
            get { return GetValue(ForegroundProperty); }
            set { SetValue(ForegroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the spacing between characters.
        /// </summary>
        public double LetterSpacing
        {
            get { return GetValue(LetterSpacingProperty); }
            set { SetValue(LetterSpacingProperty, value); }
        }

        /// <summary>
        /// Gets this element's next sibling.
        /// </summary>
        /// <returns>This element's next sibling, or null if this element is the last child of its parent.</returns>
        public RichTextElement? NextElement
        {
            // Siblings are read from the document tree, not from the logical tree, so this returns
            // null whenever the element is detached.
            get
            {
                if (!IsAttachedToDocument || Node?.Parent is null)
                    return null;
                var parentNode = Node.Parent;
                var index = Node.GetIndexInParent();
                // A negative index from GetIndexInParent() means the node was not found among its parent's
                // children. The upper bound guards against reading past the last child.
                if (index >= 0 && index + 1 < parentNode.ChildNodes.Count)
                {
                    var sibling = parentNode.ChildNodes[index + 1];
                    // An existing element (Element) is preferred; EnsureElement() is only the fallback when a node
                    // has no element yet. Nodes that do not map to a RichTextElement yield null.
                    return (sibling.Element ?? sibling.EnsureElement()) as RichTextElement;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets this element's previous sibling.
        /// </summary>
        /// <returns>This element's previous sibling, or null if this element is the first child of its parent.</returns>
        public RichTextElement? PreviousElement
        {
            get
            {
                if (!IsAttachedToDocument || Node?.Parent is null)
                    return null;
                var index = Node.GetIndexInParent();
                // An index of 0 or below covers both the first child and the not-found case.
                if (index > 0)
                {
                    var sibling = Node.Parent.ChildNodes[index - 1];
                    return (sibling.Element ?? sibling.EnsureElement()) as RichTextElement;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the first child of this element.
        /// </summary>
        /// <returns>This element's first child, or null if this element has no children.</returns>
        public RichTextElement? FirstChildElement
        {
            // Children are read from the document nodes (ChildNodes); logical children that were never
            // materialized into nodes are not seen here.
            get
            {
                if (!IsAttachedToDocument || Node is null)
                    return null;
                if (Node.ChildNodes.Count > 0)
                {
                    var child = Node.ChildNodes[0];
                    return (child.Element ?? child.EnsureElement()) as RichTextElement;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the last child of this element.
        /// </summary>
        /// <returns>This element's last child, or null if this element has no children.</returns>
        public RichTextElement? LastChildElement
        {
            get
            {
                if (!IsAttachedToDocument || Node is null)
                    return null;
                if (Node.ChildNodes.Count > 0)
                {
                    var child = Node.ChildNodes[Node.ChildNodes.Count - 1];
                    return (child.Element ?? child.EnsureElement()) as RichTextElement;
                }
                return null;
            }
        }

        private TextDocument? _document;

        internal IAvaloniaList<ILogical> ChildLogicals
        {
            get => LogicalChildren;
        }

        internal RichTextElement? ParentElement { get; set; }

        internal global::ElementOwner? Owner { get; set; }

        /// <summary>
        /// The rule follows ContentLength, so an element can be empty while detached and non-empty
        /// once attached.
        /// </summary>
        internal bool IsEmpty
        {
            get => ContentLength == 0;
        }

        private TextPointer? _contentStart;
        private TextPointer? _contentEnd;


        /// <summary>
        /// This only records the document and node; children are materialized later by OnAttached.
        /// </summary>
        internal void Attach(TextDocument document, global::TextNode node)
        {
            _document = document;
            Node = node;
        }

        /// <summary>
        /// The node releases this element (ReleaseElement) first, while Node is still set. The cached pointers
        /// are then cleared so that no stale position survives a later re-attach.
        /// </summary>
        internal void Detach()
        {
            Node?.ReleaseElement(this);
            _document = null;
            Node = null!;
            _contentStart = null;
            _contentEnd = null;
        }

        /// <summary>
        /// Overrides that extend this should call the base method so that pending children are
        /// still materialized.
        /// </summary>
        internal virtual void OnAttached(TextDocument document)
        {
            MaterializePendingChildren();
        }

        internal virtual void OnContentChanging()
        {
        }

        internal virtual void OnContentChanged()
        {
        }

        /// <summary>
        /// The change notification is sent with the current node; when detached, _document is null
        /// and nothing is sent.
        /// </summary>
        internal virtual void RemoveChild(RichTextElement child)
        {
            ChildLogicals.Remove(child);

            // Force an immediate refresh
            _document?.NotifyContentChanged(Node);
        }

        protected virtual void MaterializePendingChildren()
        {
        }

        internal virtual int GetContentLength() => 0;

        internal virtual void AddChild(RichTextElement child)
        {
            global::DocumentProperties.OnChildAdded(this, child);
        }

        /// <summary>
        /// Changes are ignored while detached, and only properties registered through
        /// DocumentProperties reach the document.
        /// </summary>
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (!IsAttachedToDocument)
                return;

            if (global::DocumentProperties.IsRegistered(e.Property))
            {
                _document?.OnElementPropertyChanged(this, e);
            }
        }

        IAvaloniaList<ILogical> global::ILogicalContainer.LogicalChildrenOfContainer => LogicalChildren;
    }
}
