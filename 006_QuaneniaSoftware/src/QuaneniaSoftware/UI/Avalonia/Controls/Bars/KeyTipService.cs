using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using QuaneniaSoftware.Logging;
using QuaneniaSoftware.UI.Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
    /// <summary>
    /// Provides accessibility support with a keyboard interface for accessing application bar commands.
    /// </summary>
    public partial class KeyTipService
    {
        /// <summary>
        /// The states of key tip mode.
        /// </summary>
        private enum KeyTipModeState
        {
            /// <summary>
            /// Stopped means no shortcut is held and the scope stack is empty; the state is derived
            /// in KeyTipMode from those two fields, never stored.
            /// </summary>
            Stopped = 0,
            /// <summary>
            /// Select means Alt is still held down after starting; badges are not yet shown and
            /// releasing the key moves to KeyTipsVisible.
            /// </summary>
            Select = 1,
            /// <summary>
            /// KeyTipsVisible means at least one scope is on the stack and typed letters are
            /// matched against the shown badges.
            /// </summary>
            KeyTipsVisible = 2,
        }

        /// <summary>
        /// One instance per thread, so each UI thread keeps its own scope stack and tracked roots.
        /// </summary>
        [ThreadStatic]
        static KeyTipService? current;

        static readonly Logger logger = LoggerFactory.DefaultInstance.CreateLogger<KeyTipService>();

        /// <summary>
        /// Defaults to every shortcut; a flag cleared here makes the matching key down fall through
        /// untouched.
        /// </summary>
        static KeyTipModeShortcuts allowedKeyTipModeShortcuts = KeyTipModeShortcuts.All;

        /// <summary>
        /// Identifies the <c>KeyTipInvoked</c> routed event.
        /// </summary>
        public static readonly RoutedEvent<KeyTipInvokedEventArgs> KeyTipInvokedEvent
            = RoutedEvent.Register<KeyTipInvokedEventArgs>("KeyTipInvoked", RoutingStrategies.Bubble, typeof(KeyTipService));

        /// <summary>
        /// Identifies the <c>KeyTipOpening</c> routed event.
        /// </summary>
        public static readonly RoutedEvent<KeyTipOpeningEventArgs> KeyTipOpeningEvent
            = RoutedEvent.Register<KeyTipOpeningEventArgs>("KeyTipOpening", RoutingStrategies.Bubble, typeof(KeyTipService));

        /// <summary>
        /// Identifies the <c>AlternateRootKeyTipScopeContainer</c> attached property.
        /// </summary>
        public static readonly AttachedProperty<Control?> AlternateRootKeyTipScopeContainerProperty
            = AvaloniaProperty.RegisterAttached<Visual, Control?>("AlternateRootKeyTipScopeContainer", typeof(KeyTipService));

        /// <summary>
        /// Identifies the <c>IsActiveRootKeyTipScope</c> attached property.
        /// </summary>
        private static readonly AttachedProperty<bool> IsActiveRootKeyTipScopeProperty
            = AvaloniaProperty.RegisterAttached<Visual, bool>("IsActiveRootKeyTipScope", typeof(KeyTipService));

        /// <summary>
        /// Identifies the <c>IsKeyTipBoundary</c> attached property.
        /// </summary>
        public static readonly AttachedProperty<bool> IsKeyTipBoundaryProperty
            = AvaloniaProperty.RegisterAttached<Visual, bool>("IsKeyTipBoundary", typeof(KeyTipService));

        /// <summary>
        /// Identifies the <c>IsRootKeyTipScope</c> attached property.
        /// </summary>
        public static readonly AttachedProperty<bool> IsRootKeyTipScopeProperty
            = AvaloniaProperty.RegisterAttached<Visual, bool>("IsRootKeyTipScope", typeof(KeyTipService));

        /// <summary>
        /// Identifies the <c>KeyTipText</c> attached property.
        /// </summary>
        public static readonly AttachedProperty<string?> KeyTipTextProperty
            = AvaloniaProperty.RegisterAttached<Visual, string?>("KeyTipText", typeof(KeyTipService), string.Empty, false, BindingMode.OneWay,
                ValidateKeyTipTextPropertyValue, CoerceKeyTipTextPropertyValue);

        /// <summary>
        /// Top levels whose input handlers are attached, held weakly so a closed window can be
        /// collected; dead entries are pruned in UpdateInputEvents.
        /// </summary>
        readonly List<WeakReference<TopLevel>> inputBindingTopLevels = new List<WeakReference<TopLevel>>();
        /// <summary>
        /// Controls whose IsActiveRootKeyTipScope is true, held weakly and pruned whenever a target
        /// has been collected.
        /// </summary>
        readonly List<WeakReference<InputElement>> windowKeyTipRoots = new List<WeakReference<InputElement>>();
        /// <summary>
        /// The top of the stack is the scope whose badges are shown; Escape pops one level and an
        /// empty stack means the mode has stopped.
        /// </summary>
        readonly Stack<ScopeData> keyTipStack = new Stack<ScopeData>();
        IDictionary<string, KeyTipItem>? currentKeyTipItems = null;
        Window? parentWindow;
        /// <summary>
        /// A shortcut whose next key up is consumed instead of stopping the mode, such as the
        /// release of the F10 press that started it.
        /// </summary>
        KeyTipModeShortcuts shortcutAwaitingKeyUp;
        /// <summary>
        /// The Alt key being held in Select state; None whenever the mode is not persistent.
        /// </summary>
        KeyTipModeShortcuts persistentShortcutTracker;
        string currentTypedText = string.Empty;

        static KeyTipService()
        {
            // Class handlers are registered once per type, so every control's change reaches the
            // single tracking list.
            IsActiveRootKeyTipScopeProperty.Changed.AddClassHandler<Control>(OnHasActiveKeyTipScopePropertyChanged);
            IsRootKeyTipScopeProperty.Changed.AddClassHandler<Control>(OnIsRootKeyTipScopePropertyChanged);
        }

        public KeyTipService()
        {
        }

        /// <summary>
        /// Gets the singleton instance for this service.
        /// </summary>
        internal static KeyTipService Current => current ??= new KeyTipService();

        /// <summary>
        /// Gets the alternate root key tip scope container for the specified object.
        /// </summary>
        /// <param name="obj">The object from which to read the property value.</param>
        /// <returns>The property value.</returns>
        internal static Control? GetAlternateRootKeyTipScopeContainer(AvaloniaObject obj)
            => obj.GetValue(AlternateRootKeyTipScopeContainerProperty);

        /// <summary>
        /// Sets the alternate root key tip scope container for the specified object.
        /// </summary>
        /// <param name="obj">The object on which to set the property value.</param>
        /// <param name="value">The property value.</param>
        internal static void SetAlternateRootKeyTipScopeContainer(AvaloniaObject obj, Control? value)
            => obj.SetValue(AlternateRootKeyTipScopeContainerProperty, value);

        /// <summary>
        /// Updates the window whose deactivation, movement or resizing stops key tip mode.
        /// </summary>
        /// <param name="window">The new window, if any.</param>
        private void UpdateWindowKeyTipsRoot(Window? window)
        {
            // Swapping handlers only on a real change keeps a window from getting the same handler
            // twice.
            if (this.parentWindow != window)
            {
                if (this.parentWindow != null)
                {
                    // Moving or resizing the window would leave badges at stale positions, so all
                    // three events stop the mode.
                    this.parentWindow.Deactivated -= this.OnParentWindowDeactivated;
                    this.parentWindow.PositionChanged -= this.OnParentWindowDeactivated;
                    this.parentWindow.SizeChanged -= this.OnParentWindowDeactivated;
                }

                this.parentWindow = window;

                if (this.parentWindow != null)
                {
                    this.parentWindow.Deactivated += this.OnParentWindowDeactivated;
                    this.parentWindow.PositionChanged += this.OnParentWindowDeactivated;
                    this.parentWindow.SizeChanged += this.OnParentWindowDeactivated;
                }
            }
        }

        /// <summary>
        /// Coerces the KeyTipText property value in the specified object.
        /// </summary>
        /// <param name="obj">The object on which to coerce the property.</param>
        /// <param name="value">The value to coerce.</param>
        /// <returns>The coerced value.</returns>
        internal static string? CoerceKeyTipTextPropertyValue(AvaloniaObject obj, string? value)
        {
            // Coercion only applies to types implementing ISupportsCoerceKeyTipText; other values
            // pass through unchanged.
            if (TryCoerceKeyTipTextPropertyValue(obj, value, true, out var coercedValue))
                return coercedValue;

            return value;
        }

        /// <summary>
        /// Returns whether a key tip scope owned by the specified object is on the stack.
        /// </summary>
        /// <param name="scopeOwnerObject">The scope owner to look for.</param>
        /// <returns><see langword="true"/> if a matching scope is on the stack; otherwise, <see langword="false"/>.</returns>
        private bool HasKeyTipScope(Visual scopeOwnerObject)
            => this.keyTipStack.Any(scopeData => scopeData.ScopeOwnerObject.Equals(scopeOwnerObject));

        /// <summary>
        /// Ensures key tip mode is stopped.
        /// </summary>
        internal void EnsureKeyTipModeStopped()
        {
            if (this.KeyTipMode != KeyTipModeState.Stopped)
                this.StopKeyTipMode(false);
        }

        /// <summary>
        /// Returns a collection of <see cref="KeyTipItem"/> instances that match the specified prefix.
        /// </summary>
        /// <param name="prefix">The prefix used to find matches.</param>
        /// <returns>A collection of matching <see cref="KeyTipItem"/> instances.</returns>
        List<KeyTipItem>? FindMatchingKeyTipItems(string prefix)
        {
            // Null rather than an empty list when nothing matches, so callers must test for null.
            List<KeyTipItem>? result = null;

            if (this.currentKeyTipItems != null)
            {
                foreach (KeyTipItem item in this.currentKeyTipItems.Values)
                {
                    if (item.StartsWith(prefix))
                    {
                        result ??= [];
                        result.Add(item);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets a collection of input elements owned by a parent element.
        /// </summary>
        /// <param name="parentObject">The visual parent that to search for elements.</param>
        /// <param name="list">The collection of input elements to populate.</param>
        static void GetOwnedKeyTipInputElements(Visual? parentObject, IList<InputElement> list)
        {
            if (parentObject != null)
            {
                // If we have a ribbon, collect elements from the external Quick Access Toolbar host
                if (parentObject is Ribbon ribbon)
                {
                    GetOwnedKeyTipInputElements(ribbon.ExternalQuickAccessToolBarHost, list);
                }

                // Look at the visual children
                foreach (var child in parentObject.GetVisualChildren())
                    if ((child is InputElement element) && child.IsEffectivelyVisible)
                    {
                        // If we have input element with key tip text, add it
                        if (HasKeyTipText(element))
                            list.Add(element);
                        // Recurse if not a boundary
                        else if (!KeyTipService.GetIsKeyTipBoundary(element))
                            GetOwnedKeyTipInputElements(element, list);
                    }
            }
        }

        /// <summary>
        /// Returns the key tip modifier key for a specified key event.
        /// </summary>
        /// <param name="e">The <see cref="KeyEventArgs"/> that details the event.</param>
        /// <returns>A <see cref="KeyTipModeShortcuts"/> member that indicates the key tip modifier key.</returns>
        private static KeyTipModeShortcuts GetKeyTipModeShortcuts(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F10:
                case Key.LeftAlt:
                case Key.RightAlt:
                    // Shift or Ctrl with these keys is a different gesture and does not start key
                    // tip mode.
                    if (!e.KeyModifiers.HasFlag(KeyModifiers.Shift) && !e.KeyModifiers.HasFlag(KeyModifiers.Control))
                        return e.Key switch
                        {
                            Key.F10 => KeyTipModeShortcuts.F10,
                            Key.LeftAlt => KeyTipModeShortcuts.LeftAlt,
                            Key.RightAlt => KeyTipModeShortcuts.RightAlt,
                            _ => KeyTipModeShortcuts.None,
                        };
                    break;
            }
            return KeyTipModeShortcuts.None;
        }

        /// <summary>
        /// Gets the alternate root key tip scope for the control's topmost <see cref="TopLevel"/>.
        /// </summary>
        /// <param name="control">The <see cref="Control"/> for which to find its root key tip scope.</param>
        /// <param name="isPopupTopLevel"><see langword="true"> if the found <see cref="TopLevel"/> is a <see cref="PopupRoot"/>; otherwise, <see langword="false".</param>
        /// <returns>The control's key <see cref="TopLevel"/> root key tip scope.</returns>
        private static Control? GetRootKeyTipScope(Control? control, out bool isPopupTopLevel)
        {
            isPopupTopLevel = false;
            Control? keyTipScopeControl = null;
            if (control != null)
            {
                // Popups climb to their owning top level, so pressing Alt inside a menu resolves
                // to the main window.
                keyTipScopeControl = GetRootKeyTipScopeTopLevel(control, out isPopupTopLevel);
                if (keyTipScopeControl != null)
                {
                    var alternateRootKeyTipScopeContainer = GetAlternateRootKeyTipScopeContainer(keyTipScopeControl);
                    // A container set on the top level replaces it as the scope root.
                    if (alternateRootKeyTipScopeContainer != null)
                        return alternateRootKeyTipScopeContainer;
                }
            }
            return keyTipScopeControl;
        }

        /// <summary>
        /// Gets the topmost <see cref="TopLevel"/> in the visual tree for the specified control.
        /// </summary>
        /// <param name="control">The <see cref="Control"/> for which to find its key tip scope.</param>
        /// <param name="isPopupTopLevel"><see langword="true"> if the found <see cref="TopLevel"/> is a <see cref="PopupRoot"/>; otherwise, <see langword="false".</param>
        /// <returns>The control's key <see cref="TopLevel"/>.</returns>
        private static TopLevel? GetRootKeyTipScopeTopLevel(Control control, out bool isPopupTopLevel)
        {
            isPopupTopLevel = false;
            var topLevel = TopLevel.GetTopLevel(control);
            // Walks nested popups outward until a non-popup top level, or a popup without a
            // parent, is reached.
            while (topLevel != null)
            {
                if (topLevel is not PopupRoot popupRoot)
                    break;

                // Set once any popup is crossed, even if the walk then stops at a popup without a
                // parent.
                isPopupTopLevel = true;

                var newTopLevel = popupRoot.ParentTopLevel;
                if (newTopLevel == null)
                    break;

                topLevel = newTopLevel;
            }

            return topLevel;
        }

        /// <summary>
        /// Gets whether the specified object has valid key tip text.
        /// </summary>
        /// <param name="obj">The object to check.</param>
        /// <returns><see langword="true"> if the specified object has valid key tip text; otherwise, <see langword="false".</returns>
        private static bool HasKeyTipText(AvaloniaObject obj)
            => !string.IsNullOrEmpty(KeyTipService.GetKeyTipText(obj));

        /// <summary>
        /// Gets a value indicating whether the <see cref="Current"/> service instance has any attached InputElements.
        /// </summary>
        private static bool HasAttachedInputElements
            => Current.windowKeyTipRoots.Count > 0;

        /// <summary>
        /// Collapses all current key tips.
        /// </summary>
        private void CollapseKeyTips()
        {
            if (this.currentKeyTipItems != null)
            {
                foreach (var keyTipItem in this.currentKeyTipItems.Values)
                    keyTipItem.Collapse();
                this.currentKeyTipItems = null;
            }
        }

        /// <summary>
        /// Removes any key tip items from the <see cref="currentKeyTipItems"/> that do not match the specified prefix.
        /// </summary>
        private void RemoveNonMatchingKeyTipItems(string prefix)
        {
            if (this.currentKeyTipItems != null)
            {
                // Iterates over a copy because entries are removed during the loop.
                foreach (var item in this.currentKeyTipItems.ToArray())
                    if (!item.Value.StartsWith(prefix))
                    {
                        this.currentKeyTipItems.Remove(item.Key);
                        item.Value.Collapse();
                    }

                // An empty dictionary becomes null so later checks treat "nothing shown" the same
                // way.
                if (this.currentKeyTipItems.Count == 0)
                    this.currentKeyTipItems = null;
            }
        }

        /// <summary>
        /// Sets the value of the has active key tip scope property for the control.
        /// </summary>
        /// <param name="obj">The object for which to set the property value.</param>
        /// <param name="value">The property value.</param>
        static void SetHasActiveKeyTipScope(AvaloniaObject obj, bool value)
        {
            obj.SetValue(IsActiveRootKeyTipScopeProperty, value);
        }

        /// <summary>
        /// Returns whether the specified key tip modifier shortcut does not need to be held down.
        /// </summary>
        /// <param name="shortcut">The <see cref="KeyTipModeShortcuts"/> enumeration member to check.</param>
        /// <returns><see langword="true"/> if the shortcut is not persistent; otherwise, <see langword="false"/>.</returns>
        private static bool IsNonPersistentShortcut(KeyTipModeShortcuts shortcut)
            => shortcut == KeyTipModeShortcuts.F10;

        /// <summary>
        /// Returns whether the specified key tip modifier shortcut is allowed.
        /// </summary>
        /// <param name="shortcut">The <see cref="KeyTipModeShortcuts"/> enumeration member to check.</param>
        /// <returns><see langword="true"> if the key tip modifier shortcut is allowed; otherwise, <see langword="false".</returns>
        private static bool IsKeyTipModeShortcutAllowed(KeyTipModeShortcuts shortcut)
            => AllowedKeyTipModeShortcuts.HasFlag(shortcut);

        /// <summary>
        /// Occurs when the key tip scope property changes.
        /// </summary>
        /// <param name="d">The <see cref="AvaloniaObject"/> on which the value changed.</param>
        /// <param name="e">The event arguments.</param>
        private static void OnHasActiveKeyTipScopePropertyChanged(AvaloniaObject d, AvaloniaPropertyChangedEventArgs e)
        {
            // Removes collected targets along with any existing entry for this control, so it is
            // never listed twice; it is added back only when the new value is true.
            for (var i = Current.windowKeyTipRoots.Count - 1; i >= 0; i--)
                if (!Current.windowKeyTipRoots[i].TryGetTarget(out var target) || ReferenceEquals(target, d))
                    Current.windowKeyTipRoots.RemoveAt(i);

            if (true.Equals(e.NewValue))
                if (d is InputElement inputElement)
                    Current.windowKeyTipRoots.Add(new WeakReference<InputElement>(inputElement));

            // Handlers are reattached after every change so each top level hosting a root receives
            // input.
            Current.UpdateInputEvents();
        }

        /// <summary>
        /// Occurs when the key tip scope property changes.
        /// </summary>
        /// <param name="d">The <see cref="AvaloniaObject"/> on which the value changed.</param>
        /// <param name="e">The event arguments.</param>
        private static void OnIsRootKeyTipScopePropertyChanged(AvaloniaObject d, AvaloniaPropertyChangedEventArgs e)
        {
            if (d is Control control)
                UpdateIsActiveRootKeyTipScope(control);
        }

        /// <summary>
        /// Called when the parent window is deactivated, moved or resized.
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        void OnParentWindowDeactivated(object? sender, EventArgs e)
        {
            this.StopKeyTipMode(true);
        }

        /// <summary>
        /// Occurs when it is time to pop the key tip scope back one level.
        /// </summary>
        private void PopKeyTipScope()
        {
            // The logger may be null, so the using scope is null-conditional.
            using var measureTime = logger?.BeginScope();

            // Clear key tips
            currentTypedText = string.Empty;
            this.CollapseKeyTips();

            // Remove the current scope
            if (keyTipStack.Count > 1)
            {
                var currentScopeData = keyTipStack.Pop();
                // Pop actions, such as closing an opened menu, run before the parent's badges are
                // shown again.
                currentScopeData.CallPopScopeActions();

                if (keyTipStack.Count > 0)
                {
                    var parentScopeData = keyTipStack.Peek();
                    // Passing true defers showing the parent badges to the dispatcher so the pop
                    // actions can settle first.
                    this.SetupTypeInKeyTips(parentScopeData, true);
                }
                else
                    this.StopKeyTipMode(true);
            }
            else
                this.StopKeyTipMode(true);
        }

        /// <summary>
        /// Occurs when the window receives a key down event that may start key tip mode.
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void OnPreviewWindowKeyDown(object? sender, KeyEventArgs e)
        {
            // Nothing to do until a control has registered as a root scope.
            if (!HasAttachedInputElements)
                return;

            if (this.KeyTipMode == KeyTipModeState.Stopped && !e.Handled)
            {
                var keyTipModeShortcut = GetKeyTipModeShortcuts(e);
                if (keyTipModeShortcut != KeyTipModeShortcuts.None)
                {
                    var keyTipScope = GetRootKeyTipScope(e.Source as Control, out var isPopupTopLevel);
                    if ((keyTipScope != null) && IsKeyTipModeShortcutAllowed(keyTipModeShortcut))
                    {
                        // Marked handled even when the shortcut comes from a popup, so an Alt
                        // press inside a drop-down menu is swallowed without starting the mode.
                        e.Handled = true;

                        if (isPopupTopLevel)
                            // Ignore if we're coming from within a drop down menu
                            return;

                        this.StartKeyTipMode(keyTipScope, keyTipModeShortcut, true, true);
                    }
                }
            }
        }

        /// <summary>
        /// Occurs when the window previews a key down event while key tip mode is active.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnWindowKeyDown(object? sender, KeyEventArgs e)
        {
            if (this.KeyTipMode == KeyTipModeState.Stopped)
                return;

            // While Alt is held, keys either stop the mode or are typed as badge letters.
            if (e.KeyModifiers.HasFlag(KeyModifiers.Alt))
            {
                switch (e.Key)
                {
                    case Key.Escape:
                    case Key.Space:
                    case Key.NumLock:
                    case Key.LeftShift:
                    case Key.RightShift:
                        // Escape, Space, NumLock or Shift with Alt cancels the mode and restores
                        // the prior focus.
                        this.StopKeyTipMode(true);
                        break;

                    case Key.Tab:
                    case Key.Left:
                    case Key.Up:
                    case Key.Right:
                    case Key.Down:
                        // Navigation keys stop the mode without restoring focus, so the key can
                        // move focus from where it is.
                        this.StopKeyTipMode(false);
                        break;

                    case Key.Enter:
                        e.Handled = true;
                        this.StopKeyTipMode(true);
                        break;

                    default:
                        // Numpad digits with Alt are treated as character codes rather than badge
                        // input.
                        if ((e.Key >= Key.NumPad0) && (e.Key <= Key.NumPad9))
                            this.StopKeyTipMode(true);
                        else if ((e.Key >= Key.D0) && (e.Key <= Key.Z))
                        {
                            // Type in the key while the modifier is still held down
                            var text = (e.Key <= Key.D9) ? ((char)('0' + (e.Key - Key.D0))).ToString() : e.Key.ToString();
                            // Read before typing, because OnTextInput switches to non-persistent
                            // mode and clears the tracker.
                            var persistentShortcut = this.persistentShortcutTracker;
                            this.OnTextInput(sender, new TextInputEventArgs { Text = text });
                            if (this.KeyTipMode == KeyTipModeState.KeyTipsVisible)
                                this.shortcutAwaitingKeyUp = persistentShortcut;
                        }
                        break;
                }
                return;
            }

            switch (e.Key)
            {
                case Key.Escape:
                    // Escape steps back one scope, or stops the mode at the root.
                    this.PopKeyTipScope();
                    break;

                case Key.Tab:
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    this.StopKeyTipMode(false);
                    break;

                case Key.Enter:
                case Key.Space:
                    // Enter or Space on a focused button or menu item is left to that control, so
                    // the mode stops without handling the key.
                    if (BarsFocusManager.IsFocusedOnActionableButtonOrMenuItem(sender as TopLevel))
                    {
                        this.StopKeyTipMode(false);
                        break;
                    }
                    e.Handled = true;
                    this.StopKeyTipMode(true);
                    break;
            }
        }

        /// <summary>
        /// Occurs when the window previews a key up event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        void OnPreviewWindowKeyUp(object? sender, KeyEventArgs e)
        {
            if (this.KeyTipMode == KeyTipModeState.Stopped)
                return;

            var shortcut = GetKeyTipModeShortcuts(e);

            // Releasing the held Alt with nothing typed turns Select into visible badges.
            if ((this.KeyTipMode == KeyTipModeState.Select) && (this.persistentShortcutTracker == shortcut))
            {
                var scopeData = this.keyTipStack.Count > 0 ? this.keyTipStack.Peek() : null;
                if (scopeData != null)
                {
                    // The shortcut was released, so continue in non-persistent key tip mode
                    e.Handled = true;
                    // isPersistent false clears the tracker, so KeyTipMode becomes KeyTipsVisible.
                    this.StartKeyTipMode(scopeData.ScopeOwnerObject, this.persistentShortcutTracker, false, true);
                }
                else
                {
                    this.StopKeyTipMode(true);
                }
            }
            else if (shortcut != KeyTipModeShortcuts.None)
            {
                //	Tracking mechanism to track whether the user typed the shortcut again once KeyTipMode is entered.
                e.Handled = true;
                // A release matching the expected shortcut is consumed once; any other press of a
                // shortcut key toggles the mode off.
                if ((this.shortcutAwaitingKeyUp != KeyTipModeShortcuts.None) && (this.shortcutAwaitingKeyUp == shortcut))
                {
                    this.shortcutAwaitingKeyUp = KeyTipModeShortcuts.None;
                }
                else
                {
                    this.StopKeyTipMode(true);
                }
            }
        }

        /// <summary>
        /// Occurs when the pointer is pressed.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        void OnPointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (this.KeyTipMode == KeyTipModeState.Stopped)
                return;

            // Any click ends the mode, leaving focus where the click puts it.
            this.StopKeyTipMode(false);
        }

        /// <summary>
        /// Occurs when the pointer wheel changes.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        void OnPointerWheelChanged(object? sender, PointerWheelEventArgs e)
        {
            switch (this.KeyTipMode)
            {
                case KeyTipModeState.Select:
                    this.StopKeyTipMode(true);
                    break;

                case KeyTipModeState.KeyTipsVisible:
                    // While badges are visible, wheel input is swallowed so content cannot scroll
                    // away beneath them.
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Occurs when text is entered.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnTextInput(object? sender, TextInputEventArgs e)
        {
            var text = e.Text;

            using var measureTime = logger?.BeginScope();

            // Whitespace is ignored, so Space reaches the key down handling instead.
            if (!string.IsNullOrEmpty(text) && !text.Any(char.IsWhiteSpace))
            {
                if (this.KeyTipMode == KeyTipModeState.Select)
                {
                    // Switch to non-persistent key tip mode when a key is typed
                    var scopeData = this.keyTipStack.Count > 0 ? this.keyTipStack.Peek() : null;
                    // Typing while Alt is held shows the badges at once, without waiting for Alt's
                    // release.
                    if (scopeData != null)
                        this.StartKeyTipMode(scopeData.ScopeOwnerObject, this.persistentShortcutTracker, false, false);
                }

                if (this.KeyTipMode == KeyTipModeState.KeyTipsVisible)
                {
                    e.Handled = true;
                    // Matching is case-insensitive: typing "h" after "F" gives "FH".
                    var newTypedText = (currentTypedText + text).ToUpperInvariant();

                    var matchedKeyTipItems = this.FindMatchingKeyTipItems(newTypedText);
                    if (matchedKeyTipItems?.Count > 0)
                    {
                        // Get the first matched key tip item and check whether we should invoke it.
                        var keyTipItem = matchedKeyTipItems.First();
                        if (keyTipItem.FullKeyTipText == newTypedText) // The input matches the tag exactly.
                        {
                            this.InvokeKeyTipItem(keyTipItem);
                        }
                        else
                        {
                            // Setup the KeyTipItems to reflect the input.
                            this.SetupTypeInKeyTips(newTypedText);
                        }
                    }
                    else
                    {
                        // With no match at this level, the letters may still match an item inside
                        // a nested scope such as a gallery.
                        var hasNestedMatches = this.FindNestedMatchingKeyTipItems(
                            newTypedText,
                            out var parentKeyTipItem, out var matchingKeyTipItem);
                        // Comparing against true and false keeps the null result, a partial nested
                        // match, from doing anything.
                        if (hasNestedMatches == true)
                        {
                            if (parentKeyTipItem != null && matchingKeyTipItem != null)
                            {
                                if (this.InvokeKeyTipItem(parentKeyTipItem))
                                {
                                    // The nested item is invoked after the parent's new scope has
                                    // been pushed and processed.
                                    Dispatcher.UIThread.InvokeAsync(() => this.InvokeKeyTipItem(matchingKeyTipItem));
                                }
                            }
                        }
                        else if (hasNestedMatches == false)
                        {
                            // There are no key tip items matching the combined text, so show an alert.
                            this.ShowKeyTipAlertFeedback();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pushes a scope for another round of key tips.
        /// </summary>
        private void PushKeyTipScope(ScopeData scopeData, bool isInputTyped)
        {
            using var measureTime = logger?.BeginScope();

            this.currentTypedText = string.Empty;
            this.CollapseKeyTips();

            // Remove any older scopes that have our key tip source
            while (this.HasKeyTipScope(scopeData.ScopeOwnerObject))
                if (this.keyTipStack.Pop().ScopeOwnerObject == scopeData.ScopeOwnerObject)
                    break;

            this.keyTipStack.Push(scopeData);

            // Refresh current scope
            if (this.KeyTipMode == KeyTipModeState.KeyTipsVisible)
                this.SetupTypeInKeyTips(scopeData, isInputTyped);
        }

        /// <summary>
        /// Invokes the handler for the specified keytip item.
        /// </summary>
        /// <param name="keyTipItem">The <see cref="KeyTipItem"/> instance that is firing the event.</param>
        /// <returns><see langword="true"> if key tip items were pushed onto the scope; otherwise, <see langword="false".</returns>
        private bool InvokeKeyTipItem(KeyTipItem keyTipItem)
        {
            using var measureTime = logger?.BeginScope();

            // A disabled element gets an alert flash on its badge instead of running.
            if (keyTipItem.InvokingElement.IsEffectivelyEnabled)
            {
                var eventArgs = new KeyTipInvokedEventArgs();
                keyTipItem.InvokingElement.RaiseEvent(eventArgs);

                // The handler may itself have stopped the mode, so the state is read again after
                // raising the event.
                if (this.KeyTipMode == KeyTipModeState.KeyTipsVisible)
                {
                    // A target scope opens another level unless this element already owns a scope
                    // on the stack.
                    if ((eventArgs.TargetScope != null) && !this.HasKeyTipScope(keyTipItem.InvokingElement))
                    {
                        var scopeData = new ScopeData(keyTipItem.InvokingElement);
                        scopeData.AddSource(eventArgs.TargetScope, eventArgs.PopScopeAction);
                        this.PushKeyTipScope(scopeData, true);

                        return true;
                    }

                    // Handlers decide whether focus goes back to where it was before key tip mode.
                    this.StopKeyTipMode(eventArgs.CanRestoreFocus);
                    // When focus is not restored and the handler did nothing, the element itself
                    // takes keyboard focus.
                    if (!eventArgs.Handled && !eventArgs.CanRestoreFocus)
                        if (!keyTipItem.InvokingElement.IsKeyboardFocusWithin)
                            keyTipItem.InvokingElement.Focus(NavigationMethod.Unspecified);
                }
            }
            else
            {
                var alertProvider = keyTipItem.GetKeyTip();
                alertProvider?.ShowAlertFeedback();
            }
            return false;
        }

        /// <summary>
        /// Shows the alert indication on all key tips.
        /// </summary>
        private void ShowKeyTipAlertFeedback()
        {
            using var measureTime = logger?.BeginScope();

            if (this.currentKeyTipItems != null)
                foreach (var keyTipItem in this.currentKeyTipItems.Values)
                {
                    var alertProvider = keyTipItem.GetKeyTip();
                    alertProvider?.ShowAlertFeedback();
                }
        }

        /// <summary>
        /// Sets the current scope by typing the text.
        /// </summary>
        private void SetupTypeInKeyTips(string typedText)
        {
            using var measureTime = logger?.BeginScope();

            // Narrowing only hides non-matching badges; the remaining ones keep their full text.
            this.RemoveNonMatchingKeyTipItems(typedText);
            this.currentTypedText = typedText;
        }

        /// <summary>
        /// Shows the key tips for the specified scope, deferring it when input was typed.
        /// </summary>
        /// <param name="scopeData">The scope whose key tips are shown.</param>
        /// <param name="isInputTyped">Whether the key tips should be shown asynchronously.</param>
        private void SetupTypeInKeyTips(ScopeData scopeData, bool isInputTyped)
        {
            using var measureTime = logger?.BeginScope();

            if (isInputTyped)
            {
                // Deferred so elements shown by the invocation, such as an opened menu, are laid
                // out before they are searched.
                Dispatcher.UIThread.InvokeAsync(() => this.ShowKeyTips(scopeData));
                return;
            }

            this.ShowKeyTips(scopeData);
        }

        /// <summary>
        /// Shows the key tips for the specified scope if it is the current scope.
        /// </summary>
        /// <param name="scopeData">The scope whose key tips are shown.</param>
        private void ShowKeyTips(ScopeData scopeData)
        {
            using var measureTime = logger?.BeginScope();

            // The scope must still be current when a deferred call runs, since the mode may have
            // stopped or moved on.
            if ((this.KeyTipMode == KeyTipModeState.KeyTipsVisible) && (this.keyTipStack.Count > 0) && (this.keyTipStack.Peek() == scopeData))
            {
                var keyTipElements = new List<InputElement>();
                foreach (var source in scopeData.GetKeyTipSources())
                    GetOwnedKeyTipInputElements(source, keyTipElements);

                this.currentKeyTipItems = KeyTipItem.GetKeyTipItems(keyTipElements);
                if (this.currentKeyTipItems.Any())
                    foreach (var keyTipItem in this.currentKeyTipItems.Values)
                        keyTipItem.Show();
            }
        }

        /// <summary>
        /// Requests that the TextProperty value be coerced in the specified object.
        /// </summary>
        /// <param name="obj">The object on which to coerce the property.</param>
        internal static void RequestCoerceKeyTipTextPropertyValue(AvaloniaObject obj)
        {
            obj.CoerceValue(KeyTipTextProperty);
        }

        /// <summary>
        /// Starts key tip mode.
        /// </summary>
        /// <param name="targetObject">The input element that is target of key tip mode.</param>
        /// <param name="keyTipModeShortcut">The specific key tip shortcut modifier key that was pressed.</param>
        /// <param name="isPersistent">Whether the new mode should be persistent.</param>
        /// <param name="animateKeyTipCollapse">Whether the key tips should be shown asynchronously.</param>
        private void StartKeyTipMode(Visual targetObject, KeyTipModeShortcuts keyTipModeShortcut, bool isPersistent, bool animateKeyTipCollapse)
        {
            using var measureTime = logger?.BeginScope();

            // F10 is not held, so its own key up is expected and ignored instead of being tracked
            // as held.
            if (isPersistent)
                if (IsNonPersistentShortcut(keyTipModeShortcut))
                {
                    // F10 does not need to be held down, so ignore its next key up
                    this.persistentShortcutTracker = KeyTipModeShortcuts.None;
                    this.shortcutAwaitingKeyUp = keyTipModeShortcut;
                }
                else
                {
                    this.persistentShortcutTracker = keyTipModeShortcut;
                    this.shortcutAwaitingKeyUp = KeyTipModeShortcuts.None;
                }
            else
            {
                this.persistentShortcutTracker = KeyTipModeShortcuts.None;
                this.shortcutAwaitingKeyUp = KeyTipModeShortcuts.None;
            }

            // Create the initial scope
            var scopeData = new ScopeData(targetObject);

            // Persistent Alt mode only records the owner; sources are collected when the badges
            // become visible.
            if (this.persistentShortcutTracker == KeyTipModeShortcuts.None)
            {
                // Find if any ribbon application button is open in the backstage
                RibbonApplicationButton? ribbonApplicationButton = null;
                for (var i = 0; i < this.windowKeyTipRoots.Count; i++)
                {
                    if (this.windowKeyTipRoots[i].TryGetTarget(out var inputElement))
                    {
                        // Only roots in the top level that received the shortcut take part.
                        if (TopLevel.GetTopLevel(inputElement) != targetObject)
                            continue;

                        if (inputElement is not Ribbon ribbon ||
                            !ribbon.IsBackstageOpen)
                            continue;

                        ribbonApplicationButton = ribbon.ApplicationButton;
                        if (ribbonApplicationButton == null)
                            continue;

                        scopeData.AddSource(ribbon, null);

                        break;
                    }

                    // Reached only when the weak target is gone; i-- keeps the index on the next
                    // entry.
                    this.windowKeyTipRoots.RemoveAt(i--);
                }

                // Otherwise, collect the key tip sources of all visible roots in the same top level
                if (ribbonApplicationButton == null)
                    for (var i = 0; i < this.windowKeyTipRoots.Count; i++)
                    {
                        if (this.windowKeyTipRoots[i].TryGetTarget(out var inputElement) &&
                            inputElement.IsVisible && (TopLevel.GetTopLevel(inputElement) == targetObject))
                        {
                            var ea = new KeyTipInvokedEventArgs();
                            inputElement.RaiseEvent(ea);
                            // A root's invoked handler can send its badges to another element;
                            // otherwise the root itself is the source.
                            scopeData.AddSource(ea.TargetScope ?? inputElement, ea.PopScopeAction);
                        }
                    }

                // If no key tip is available, then return (do nothing)
                if (!scopeData.GetKeyTipSources().Any())
                {
                    // No sources means no badges, so the mode is not left running empty.
                    this.StopKeyTipMode(true);
                    return;
                }

                // If a ribbon application button is currently open in its backstage, push it into the scope if its keytips are available
                if (ribbonApplicationButton != null)
                {
                    // The ribbon level goes under the application button's level, so Escape
                    // returns to the ribbon badges.
                    this.PushKeyTipScope(scopeData, animateKeyTipCollapse);
                    scopeData = new ScopeData(ribbonApplicationButton);

                    // We raise event also for RibbonApplicationButton
                    // so that the invoke code can set root scope and related properties.
                    var eventArgs = new KeyTipInvokedEventArgs();
                    ribbonApplicationButton.RaiseEvent(eventArgs);

                    if (eventArgs.TargetScope != null)
                        scopeData.AddSource(eventArgs.TargetScope, eventArgs.PopScopeAction);
                }
            }
            this.PushKeyTipScope(scopeData, animateKeyTipCollapse);

            // Registered last, since stopping the mode above already clears this subscription.
            this.UpdateWindowKeyTipsRoot(TopLevel.GetTopLevel(targetObject) as Window);
        }

        /// <summary>
        /// Gets the current key tip mode.
        /// </summary>
        private KeyTipModeState KeyTipMode
        {
            get
            {
                // A tracked held shortcut takes precedence over a non-empty stack, so Select wins.
                if (this.persistentShortcutTracker != KeyTipModeShortcuts.None)
                    return KeyTipModeState.Select;

                if (this.keyTipStack.Count > 0)
                    return KeyTipModeState.KeyTipsVisible;

                return KeyTipModeState.Stopped;
            }
        }

        private void StopKeyTipMode(bool canRestoreFocus)
        {
            using var measureTime = logger?.BeginScope();

            //	Update the indicator according to stopping KeyTipMode (do this first,
            //	since it depends on KeyTipMode for the shortcut checking).
            var currentKeyTipMode = this.KeyTipMode;
            // Stack enumeration runs top to bottom, so LastOrDefault is the bottom, root scope.
            var currentKeyTipScopeData = this.keyTipStack.LastOrDefault();
            // Unsubscribes window events first so resetting state cannot stop the mode again.
            this.UpdateWindowKeyTipsRoot(null);

            // Reset the shortcut tracking
            this.persistentShortcutTracker = KeyTipModeShortcuts.None;
            this.shortcutAwaitingKeyUp = KeyTipModeShortcuts.None;

            // Reset current settings
            this.currentTypedText = string.Empty;
            this.CollapseKeyTips();

            // Clean up
            this.keyTipStack.Clear();

            // Restore focus as needed
            if (canRestoreFocus && (currentKeyTipMode == KeyTipModeState.KeyTipsVisible) && (currentKeyTipScopeData?.FocusWhenExiting == true))
                BarsFocusManager.RestoreFocusToMainFocusScope();
        }

        /// <summary>
        /// Tries to coerce the KeyTipText property value in the specified object.
        /// </summary>
        /// <param name="obj">The object on which to coerce the property.</param>
        /// <param name="value">The value to coerce.</param>
        /// <param name="verifySupport">Whether to verify IKeyTipHost support.</param>
        /// <param name="coercedValue">The coerced value.</param>
        /// <returns><see langword="true"> if the value was coerced; otherwise, <see langword="false".</returns>
        internal static bool TryCoerceKeyTipTextPropertyValue(AvaloniaObject obj, string? value, bool verifySupport, [NotNullWhen(true)] out string? coercedValue)
        {
            // Empty text on a supporting type is replaced by text generated from its label.
            if (!verifySupport || obj is ISupportsCoerceKeyTipText)
                if (string.IsNullOrEmpty(value))
                {
                    var label = BarControlService.GetLabel(obj);
                    var coercedKeyTipText = BarControlService.KeyTipTextGenerator.FromLabel(label);
                    if (!string.IsNullOrEmpty(coercedKeyTipText))
                    {
                        coercedValue = coercedKeyTipText;
                        return true;
                    }
                }

            coercedValue = null;
            return false;
        }

        /// <summary>
        /// Returns a value indicating whether there are matching nested key tip elements.
        /// </summary>
        /// <param name="newTypedText">The key tip text.</param>
        /// <param name="parentKeyTipItem">The parent key tip item.</param>
        /// <param name="matchingKeyTipItem">The matching child key tip item.</param>
        /// <returns><see langword="true"> if at least one matching nested key tip element is found; <see langword="false"> if there are nested key tip elements but none match; otherwise, <see langword="null".</returns>
        private bool? FindNestedMatchingKeyTipItems(string newTypedText, [NotNullWhen(true)] out KeyTipItem? parentKeyTipItem, [NotNullWhen(true)] out KeyTipItem? matchingKeyTipItem)
        {
            parentKeyTipItem = null;
            matchingKeyTipItem = null;

            // Make sure we have a key tip scope that supports nested key tip elements
            if (this.keyTipStack.Count > 0 && this.keyTipStack.Peek() is { } scopeData)
            {
                // Find all key tip items at the current key tip scope
                var scopeKeyTipElements = new List<InputElement>();
                foreach (var source in scopeData.GetKeyTipSources())
                    GetOwnedKeyTipInputElements(source, scopeKeyTipElements);
                if (scopeKeyTipElements.Count > 0)
                {
                    // Check all key tip items at the current key tip scope
                    foreach (var scopeKeyTipItem in KeyTipItem.GetKeyTipItems(scopeKeyTipElements).Values)
                    {
                        // If the item at the current scope supports nested key tip elements, find its key tip items
                        if (scopeKeyTipItem.InvokingElement is IHasNestedKeyTipElements hasNestedKeyTipElements &&
                            hasNestedKeyTipElements.GetNestedKeyTipScope() is { } nestedKeyTipElementsRoot)
                        {
                            // Get the nested key tip items
                            var nestedKeyTipElements = new List<InputElement>();
                            GetOwnedKeyTipInputElements(nestedKeyTipElementsRoot, nestedKeyTipElements);

                            if (nestedKeyTipElements.Count > 0)
                            {
                                // Check any nested key tip items that match
                                foreach (var nestedKeyTipItem in KeyTipItem.GetKeyTipItems(nestedKeyTipElements).Values)
                                {
                                    if (nestedKeyTipItem.StartsWith(newTypedText))
                                    {
                                        // We found a nested element.  Now determine if there's an exact match.
                                        parentKeyTipItem = scopeKeyTipItem;
                                        matchingKeyTipItem = nestedKeyTipItem;
                                        // A prefix match returns null, so the caller neither
                                        // invokes nor alerts and waits for more letters.
                                        return nestedKeyTipItem.FullKeyTipText == newTypedText
                                            ? true
                                            : default;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Updates the inputs events for the specified control.
        /// </summary>
        /// <param name="control">The <see cref="TopLevel"/> that should have its input events updated.</param>
        /// <param name="attach"><see langword="true"> to attach the events; <see langword="false"> to detach the events.</param>
        internal void UpdateAttachedInputEvents(Control control, bool attach)
        {
            if (attach)
            {
                // Bubble only sees key downs no child handled, so shortcut keys used by focused
                // controls do not start the mode.
                control.AddHandler(InputElement.KeyDownEvent, this.OnPreviewWindowKeyDown, RoutingStrategies.Bubble);
                // Tunnel runs before any child, so the mode's keys win while it is active.
                control.AddHandler(InputElement.KeyDownEvent, this.OnWindowKeyDown, RoutingStrategies.Tunnel);
                control.AddHandler(InputElement.KeyUpEvent, this.OnPreviewWindowKeyUp, RoutingStrategies.Tunnel);
                control.AddHandler(InputElement.PointerPressedEvent, this.OnPointerPressed, RoutingStrategies.Tunnel);
                control.AddHandler(InputElement.PointerWheelChangedEvent, this.OnPointerWheelChanged, RoutingStrategies.Tunnel);
                control.AddHandler(InputElement.TextInputEvent, this.OnTextInput, RoutingStrategies.Tunnel);
            }
            else
            {
                control.RemoveHandler(InputElement.KeyDownEvent, this.OnPreviewWindowKeyDown);
                control.RemoveHandler(InputElement.KeyDownEvent, this.OnWindowKeyDown);
                control.RemoveHandler(InputElement.KeyUpEvent, this.OnPreviewWindowKeyUp);
                control.RemoveHandler(InputElement.PointerPressedEvent, this.OnPointerPressed);
                control.RemoveHandler(InputElement.PointerWheelChangedEvent, this.OnPointerWheelChanged);
                control.RemoveHandler(InputElement.TextInputEvent, this.OnTextInput);
            }
        }

        /// <summary>
        /// Adds/removes top levels in <see cref="inputBindingTopLevels"/> based on whether they host a key tip root.
        /// </summary>
        private void UpdateInputEvents()
        {
            var updatedRootControls = new HashSet<TopLevel>();
            // Iterated backward so dead entries can be removed in place.
            for (var i = this.windowKeyTipRoots.Count - 1; i >= 0; i--)
                if (this.windowKeyTipRoots[i].TryGetTarget(out var windowForKeyTipIsRoot))
                {
                    var rootWindow = TopLevel.GetTopLevel(windowForKeyTipIsRoot);
                    if (rootWindow != null)
                        updatedRootControls.Add(rootWindow);
                }
                else
                    this.windowKeyTipRoots.RemoveAt(i);

            for (var i = this.inputBindingTopLevels.Count - 1; i >= 0; i--)
                if (this.inputBindingTopLevels[i].TryGetTarget(out var context))
                    if (updatedRootControls.Contains(context))
                        updatedRootControls.Remove(context);
                    else
                    {
                        // Remove context only if a window that is a parent is not registered to have key tips
                        this.inputBindingTopLevels.RemoveAt(i);
                        this.UpdateAttachedInputEvents(context, false);
                    }
                else
                    this.inputBindingTopLevels.RemoveAt(i);

            // Register the additional recently added root controls
            foreach (var updatedRoot in updatedRootControls)
            {
                this.inputBindingTopLevels.Add(new WeakReference<TopLevel>(updatedRoot));
                this.UpdateAttachedInputEvents(updatedRoot, true);
            }
        }

        /// <summary>
        /// Validates whether the specified KeyTipText property value is valid.
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <returns><see langword="true"> if the value is valid; otherwise, <see langword="false".</returns>
        internal static bool ValidateKeyTipTextPropertyValue(string? value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                // At most three letters or digits; null or empty is valid and means no badge.
                if (value.Length > 3)
                    return false;

                if (value.All(char.IsLetterOrDigit) == false)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Gets or sets the key tip mode shortcuts that are allowed.
        /// </summary>
        public static KeyTipModeShortcuts AllowedKeyTipModeShortcuts
        {
            get => allowedKeyTipModeShortcuts;
            set => allowedKeyTipModeShortcuts = value;
        }

        /// <summary>
        /// Gets whether the specified object is a key tip boundary.
        /// </summary>
        /// <param name="obj">The object from which to read the property value.</param>
        /// <returns>The property value.</returns>
        public static bool GetIsKeyTipBoundary(AvaloniaObject obj)
            => obj.GetValue(IsKeyTipBoundaryProperty);

        /// <summary>
        /// Sets whether the specified object is a key tip boundary.
        /// </summary>
        /// <param name="obj">The object on which to set the property value.</param>
        /// <param name="value">The property value.</param>
        public static void SetIsKeyTipBoundary(AvaloniaObject obj, bool value)
            => obj.SetValue(IsKeyTipBoundaryProperty, value);

        /// <summary>
        /// Gets whether the specified object is a root key tip scope.
        /// </summary>
        /// <param name="obj">The object from which to read the property value.</param>
        /// <returns>The property value.</returns>
        public static bool GetIsRootKeyTipScope(AvaloniaObject obj)
            => obj.GetValue(IsRootKeyTipScopeProperty);

        /// <summary>
        /// Sets whether the specified object is a root key tip scope.
        /// </summary>
        /// <param name="obj">The object on which to set the property value.</param>
        /// <param name="value">The property value.</param>
        public static void SetIsRootKeyTipScope(AvaloniaObject obj, bool value)
            => obj.SetValue(IsRootKeyTipScopeProperty, value);

        /// <summary>
        /// Adds a handler for the <c>KeyTipInvoked</c> routed event.
        /// </summary>
        /// <param name="obj">The object to which the handler is added.</param>
        /// <param name="handler">The handler to add.</param>
        public static void AddKeyTipInvokedHandler(Interactive obj, EventHandler<KeyTipInvokedEventArgs> handler)
            => obj.AddHandler(KeyTipInvokedEvent, handler, RoutingStrategies.Direct | RoutingStrategies.Bubble);

        /// <summary>
        /// Removes a handler for the <c>KeyTipInvoked</c> routed event.
        /// </summary>
        /// <param name="obj">The object from which the handler is removed.</param>
        /// <param name="handler">The handler to remove.</param>
        public static void RemoveKeyTipInvokedHandler(Interactive obj, EventHandler<KeyTipInvokedEventArgs> handler)
            => obj.RemoveHandler(KeyTipInvokedEvent, handler);

        /// <summary>
        /// Adds a handler for the <c>KeyTipOpening</c> routed event.
        /// </summary>
        /// <param name="obj">The object to which the handler is added.</param>
        /// <param name="handler">The handler to add.</param>
        public static void AddKeyTipOpeningHandler(Interactive obj, EventHandler<KeyTipOpeningEventArgs> handler)
            => obj.AddHandler(KeyTipOpeningEvent, handler, RoutingStrategies.Direct | RoutingStrategies.Bubble);

        /// <summary>
        /// Removes a handler for the <c>KeyTipOpening</c> routed event.
        /// </summary>
        /// <param name="obj">The object from which the handler is removed.</param>
        /// <param name="handler">The handler to remove.</param>
        public static void RemoveKeyTipOpeningHandler(Interactive obj, EventHandler<KeyTipOpeningEventArgs> handler)
            => obj.RemoveHandler(KeyTipOpeningEvent, handler);

        /// <summary>
        /// Gets the key tip text of the specified object.
        /// </summary>
        /// <param name="obj">The object from which to read the property value.</param>
        /// <returns>The property value.</returns>
        public static string? GetKeyTipText(AvaloniaObject obj)
            => obj.GetValue(KeyTipTextProperty);

        /// <summary>
        /// Sets the key tip text of the specified object.
        /// </summary>
        /// <param name="obj">The object on which to set the property value.</param>
        /// <param name="value">The property value.</param>
        public static void SetKeyTipText(AvaloniaObject obj, string? value)
            => obj.SetValue(KeyTipTextProperty, value);

        /// <summary>
        /// Updates the is active root key tip scope property for the control based on the control state.
        /// </summary>
        /// <param name="control">The control for which to update the property.</param>
        public static void UpdateIsActiveRootKeyTipScope(Control control)
        {
            // Has active key tip scope only if it's a root and currently in the visual tree
            var newValue = GetIsRootKeyTipScope(control) && control.IsAttachedToVisualTree();
            // A root that leaves the visual tree is dropped from tracking through the change
            // handler.
            SetHasActiveKeyTipScope(control, newValue);
        }
    }
}
