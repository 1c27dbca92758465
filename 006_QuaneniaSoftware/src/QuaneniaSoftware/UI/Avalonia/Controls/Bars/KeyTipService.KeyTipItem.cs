using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using QuaneniaSoftware.UI.Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
    partial class KeyTipService
    {
        /// <summary>
        /// Represents a key tip that can be invoked from the keyboard.
        /// </summary>
        private class KeyTipItem
        {
            private KeyTip? keyTipVisual;
            private int keyTipIndex;
            private Control? keyTipAdornerContainer;

            private string? keyTipText;
            private KeyTipItem? nextSibling;
            private InputElement invokingElement;

            /// <summary>
            /// Initializes a new instance of the <see cref="KeyTipItem"/> class.
            /// </summary>
            /// <param name="targetElement">The target invoking element.</param>
            /// <param name="keyTipText">The key tip text.</param>
            public KeyTipItem(InputElement targetElement, string? keyTipText)
            {
                this.keyTipText = keyTipText;
                this.invokingElement = targetElement ?? throw new ArgumentNullException(nameof(targetElement));
            }

            /// <summary>
            /// Gets or sets the key tip text.
            /// </summary>
            public string? KeyTipText { get => this.keyTipText; set => this.keyTipText = value; }

            /// <summary>
            /// Gets the key tip text, including the index used for disambiguation.
            /// </summary>
            public string FullKeyTipText => this.KeyTipText + (this.Index > 0 ? this.Index.ToString() : null);

            /// <summary>
            /// Gets the index of the key tip item for disambiguation.
            /// </summary>
            public int Index => this.keyTipIndex;
            private void SetIndex(int value) => this.keyTipIndex = value;

            /// <summary>
            /// Returns a collection of <see cref="KeyTipItem"/> instances that represent key tip items for all key tipped elements in the specified collection of input elements.
            /// </summary>
            /// <param name="inputElements">The collection of input elements to return key tips for.</param>
            /// <returns>A collection of <see cref="KeyTipItem"/> instances that represent key tip items for all key tipped elements in the specified collection.</returns>
            public static IDictionary<string, KeyTipItem> GetKeyTipItems(IList<InputElement> inputElements)
            {
                var result = new Dictionary<string, KeyTipItem>();

                if (inputElements.Count > 0)
                {
                    // Numbers Quick Access Toolbar items in the order they are found across the
                    // whole list.
                    var qatOverflowButtonKeyTipCount = 0;
                    foreach (var element in inputElements)
                    {
                        var keyTipString = GetKeyTipText(element, ref qatOverflowButtonKeyTipCount);
                        if (!string.IsNullOrEmpty(keyTipString))
                            if (result.TryGetValue(keyTipString!, out var existingKeyTipItem))
                            {
                                // The first duplicate renumbers the whole chain from 1 and appends
                                // a new sibling at the end.
                                var index = 1;
                                existingKeyTipItem.SetIndex(index++);
                                while (existingKeyTipItem.NextSibling != null)
                                {
                                    existingKeyTipItem = existingKeyTipItem.NextSibling;
                                    existingKeyTipItem.SetIndex(index++);
                                }

                                // At most nine items share one text; later duplicates get no
                                // badge.
                                if (index <= 9)
                                {
                                    var siblingKeyTipItem = new KeyTipItem(element, keyTipString);
                                    siblingKeyTipItem.SetIndex(index);
                                    existingKeyTipItem.NextSibling = siblingKeyTipItem;
                                }
                            }
                            else
                                result[keyTipString!] = new KeyTipItem(element, keyTipString);
                    }
                }

                // Build the resulting dictionary manually to support keys with an appended index.
                var finalResult = new Dictionary<string, KeyTipItem>(result.Count);
                foreach (var keyTipItem in result.Values)
                {
                    var keyTipItemThatIsTheRoot = keyTipItem;
                    while (keyTipItemThatIsTheRoot != null)
                    {
                        // Each item is keyed by its full text, so "H1" and "H2" become separate
                        // keys.
                        finalResult[keyTipItemThatIsTheRoot.FullKeyTipText] = keyTipItemThatIsTheRoot;
                        keyTipItemThatIsTheRoot = keyTipItemThatIsTheRoot.NextSibling;
                    }
                }
                return finalResult;
            }

            private static string? GetKeyTipText(InputElement element, ref int qatOverflowButtonKeyTipCount)
            {
                if (BarControlService.GetIsInRibbonQuickAccessToolBar(element))
                    switch (element)
                    {
                        case RibbonQuickAccessToolBarCustomizeButton customizeButton:
                            return customizeButton.KeyTipText;

                        case RibbonQuickAccessToolBarOverflowButton overflowButton:
                            return overflowButton.KeyTipText;

                        default:
                            // Toolbar items number 1 to 9, then 01 to 09, then 0A to 0Z: the tenth
                            // item gets prefix plus "01", the nineteenth prefix plus "0A".
                            if (qatOverflowButtonKeyTipCount >= 0)
                            {
                                var prefix = (BarControlService.GetRootBarControl(element) as Ribbon)?
                                    .QuickAccessToolBar?.KeyTipTextPrefix;
                                if (qatOverflowButtonKeyTipCount < 9)
                                    return $"{prefix}{++qatOverflowButtonKeyTipCount}";

                                if (qatOverflowButtonKeyTipCount < 18)
                                    return $"{prefix}0{(++qatOverflowButtonKeyTipCount - 9):D}";

                                if (qatOverflowButtonKeyTipCount < 44)
                                    return $"{prefix}0{(char)('A' + (qatOverflowButtonKeyTipCount++ - 18))}";
                            }

                            // After 44 items the rest get no badge.
                            return null;
                    }

                var keyTipString = KeyTipService.GetKeyTipText(element);
                // Trimmed and upper-cased so matching against typed text is uniform.
                return keyTipString?.Trim().ToUpperInvariant();
            }

            /// <summary>
            /// Calculates the position of the keytip given the user-supplied alignment and offset.
            /// </summary>
            /// <param name="keyTipOpeningEventArgs">The <see cref="KeyTipOpeningEventArgs"/> that contains the event data.</param>
            public void CalculateKeyTipPosition(KeyTipOpeningEventArgs keyTipOpeningEventArgs)
            {
                if (this.keyTipVisual != null && this.invokingElement != null)
                {
                    // Measured with unlimited space so DesiredSize is the badge's natural size.
                    this.keyTipVisual.Measure(new(double.PositiveInfinity, double.PositiveInfinity));

                    // Calculate alignment point in relation to element
                    var elementSize = (keyTipOpeningEventArgs.PlacementTarget ?? this.invokingElement).Bounds.Size;
                    var keyTipSize = this.keyTipVisual.DesiredSize;

                    double relativeLeft;
                    switch (keyTipOpeningEventArgs.HorizontalAlignment)
                    {
                        case KeyTipHorizontalAlignment.KeyTipLeftAtTargetLeft:
                            relativeLeft = 0;
                            break;

                        case KeyTipHorizontalAlignment.KeyTipLeftAtTargetCenter:
                            relativeLeft = elementSize.Width / 2;
                            break;

                        case KeyTipHorizontalAlignment.KeyTipLeftAtTargetRight:
                            relativeLeft = elementSize.Width;
                            break;

                        case KeyTipHorizontalAlignment.KeyTipRightAtTargetLeft:
                            relativeLeft = -keyTipSize.Width;
                            break;

                        case KeyTipHorizontalAlignment.KeyTipRightAtTargetCenter:
                            relativeLeft = elementSize.Width / 2 - keyTipSize.Width;
                            break;

                        case KeyTipHorizontalAlignment.KeyTipRightAtTargetRight:
                            relativeLeft = elementSize.Width - keyTipSize.Width;
                            break;

                        case KeyTipHorizontalAlignment.KeyTipCenterAtTargetLeft:
                            relativeLeft = -keyTipSize.Width / 2;
                            break;

                        case KeyTipHorizontalAlignment.KeyTipCenterAtTargetRight:
                            relativeLeft = elementSize.Width - keyTipSize.Width / 2;
                            break;

                        default: // keyTipOpeningEventArgs.HorizontalAlignment == KeyTipHorizontalAlignment.KeyTipCenterAtTargetCenter
                            relativeLeft = elementSize.Width / 2 - keyTipSize.Width / 2;
                            break;
                    }

                    double relativeTop;
                    switch (keyTipOpeningEventArgs.VerticalAlignment)
                    {
                        case KeyTipVerticalAlignment.KeyTipTopAtTargetTop:
                            relativeTop = 0;
                            break;

                        case KeyTipVerticalAlignment.KeyTipTopAtTargetCenter:
                            relativeTop = elementSize.Height / 2;
                            break;

                        case KeyTipVerticalAlignment.KeyTipTopAtTargetBottom:
                            relativeTop = elementSize.Height;
                            break;

                        case KeyTipVerticalAlignment.KeyTipBottomAtTargetTop:
                            relativeTop = -keyTipSize.Height;
                            break;

                        case KeyTipVerticalAlignment.KeyTipBottomAtTargetCenter:
                            relativeTop = elementSize.Height / 2 - keyTipSize.Height;
                            break;

                        case KeyTipVerticalAlignment.KeyTipBottomAtTargetBottom:
                            relativeTop = elementSize.Height - keyTipSize.Height;
                            break;

                        case KeyTipVerticalAlignment.KeyTipCenterAtTargetTop:
                            relativeTop = -keyTipSize.Height / 2;
                            break;

                        case KeyTipVerticalAlignment.KeyTipCenterAtTargetBottom:
                            relativeTop = elementSize.Height - keyTipSize.Height / 2;
                            break;

                        default: // keyTipOpeningEventArgs.VerticalAlignment == KeyTipVerticalAlignment.KeyTipCenterAtTargetCenter
                            relativeTop = elementSize.Height / 2 - keyTipSize.Height / 2;
                            break;
                    }

                    // Rounded to whole units: a 40-wide target with a 15-wide badge centered gives
                    // 12.5, which rounds to 13.
                    var offset = new TranslateTransform(
                        Math.Round(relativeLeft + keyTipOpeningEventArgs.HorizontalOffset, MidpointRounding.AwayFromZero),
                        Math.Round(relativeTop + keyTipOpeningEventArgs.VerticalOffset, MidpointRounding.AwayFromZero));

                    this.keyTipVisual.RenderTransform = offset;
                }
            }

            /// <summary>
            /// Gets the keytip adorner container if the key tip was shown.
            /// </summary>
            public Control? GetKeyTipAdornerContainer() => this.keyTipAdornerContainer;
            private void SetKeyTipAdornerContainer(Control? value) => this.keyTipAdornerContainer = value;

            /// <summary>
            /// Collapses the key tip, if it is visible.
            /// </summary>
            public void Collapse()
            {
                // Only a shown badge has both set, so repeated calls are harmless.
                if (this.keyTipAdornerContainer != null && this.keyTipVisual != null)
                {
                    (this.keyTipAdornerContainer.Parent as AdornerLayer)?.Children.Remove(this.keyTipAdornerContainer);
                    this.keyTipAdornerContainer.ClearValue(AdornerLayer.AdornedElementProperty);
                    this.keyTipAdornerContainer.ClearValue(AdornerLayer.IsClipEnabledProperty);
                    this.SetKeyTipAdornerContainer(null);
                    this.SetKeyTip(null);
                }
            }

            /// <summary>
            /// Gets the key tip.
            /// </summary>
            public KeyTip? GetKeyTip() => this.keyTipVisual;
            private void SetKeyTip(KeyTip? value) => this.keyTipVisual = value;

            /// <summary>
            /// Returns the next sibling <see cref="KeyTipItem"/>, if any.
            /// </summary>
            public KeyTipItem? NextSibling { get => this.nextSibling; set => this.nextSibling = value; }
            /// <summary>
            /// Shows the key tip.
            /// </summary>
            public void Show()
            {
                var eventArgs = new KeyTipOpeningEventArgs
                {
                    PlacementTarget = this.invokingElement
                };
                this.invokingElement.RaiseEvent(eventArgs);
                // An opening handler can hide the badge or move it to another placement target.
                if (eventArgs.IsVisible)
                {
                    var element = (eventArgs.PlacementTarget ?? this.invokingElement);
                    var adorner = AdornerLayer.GetAdornerLayer(element);
                    // Without an adorner layer the badge is not created, and Collapse later skips
                    // it.
                    if (adorner != null)
                    {
                        this.SetKeyTip(new KeyTip
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            IsEnabled = this.invokingElement.IsEffectivelyEnabled,
                            Text = this.FullKeyTipText,
                            VerticalAlignment = VerticalAlignment.Top
                        });

                        var keyTipAdornerContainer = new Canvas();
                        keyTipAdornerContainer.Children.Add(this.keyTipVisual!);
                        keyTipAdornerContainer.SetValue(AdornerLayer.AdornedElementProperty, element);
                        // Clipping is off so badges hanging outside their target stay visible.
                        keyTipAdornerContainer.SetValue(AdornerLayer.IsClipEnabledProperty, false);
                        adorner.Children.Add(keyTipAdornerContainer);
                        this.SetKeyTipAdornerContainer(keyTipAdornerContainer);

                        this.CalculateKeyTipPosition(eventArgs);
                    }
                }
            }

            /// <summary>
            /// Determines whether the beginning of this string instance matches the text in a specified value.
            /// </summary>
            /// <param name="value">The string to compare.</param>
            /// <returns><see langword="true"> if the beginning of this string instance matches the text in the specified value; otherwise, <see langword="false".</returns>
            public bool StartsWith(string value)
                => this.FullKeyTipText.StartsWith(value, StringComparison.InvariantCultureIgnoreCase);

            /// <summary>
            /// Returns the <see cref="InputElement"/> that is invoked by this <see cref="KeyTipItem"/>.
            /// </summary>
            public InputElement InvokingElement { get => this.invokingElement; private set => this.invokingElement = value; }

            /// <summary>
            /// Returns a <see cref="String"/> that represents the current <see cref="Object"/>.
            /// </summary>
            /// <returns>A <see cref="String"/> representing the current object.</returns>
            public override string ToString()
            {
                return $"{this.GetType().Name}[TargetElement='{this.InvokingElement}']";
            }
        }
    }
}
