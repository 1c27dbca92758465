/*
 * Pluggable input components for an interactive text host. OnAttach records the host and then
 * calls OnAttached, where each component adds routed handlers on the host's UIScope; OnDetached
 * removes them before the host is cleared. The keyboard component turns Copy, SelectAll and
 * navigation keys into moves of the host's TextSelection, and asks the host's ITextView for line
 * geometry. The mouse component places and drags the selection through hit tests on that same
 * view. The context menu reaches Copy through the host's keyboard component, and the typing
 * component edits the TextDocument inside a selection context and a change scope.
 */
using System;
using Avalonia.Controls.Documents.Primitives.Actions;
using Avalonia.Controls.Documents.Serialization.PlainText;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Input;
using Avalonia.Input.Platform;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using LogicalDirection = Avalonia.Controls.Documents.TextModel.LogicalDirection;

namespace Avalonia.Controls.Documents.Primitives.Components;

/// <summary>
/// Base of the components of an interactive text host: keeps the host while attached.
/// </summary>
public abstract class TextViewComponentBase : ITextViewComponent
{
    /// <summary>
    /// Null while detached. It is set only by OnAttach and cleared only by OnDetach, so subclasses
    /// can rely on Host! inside OnAttached and OnDetached.
    /// </summary>
    public IInteractiveTextHost? Host { get; private set; }

    public bool IsAttached => Host != null;

    /// <summary>
    /// If the component is already attached, even to the same host, it is detached first, so
    /// OnDetached removes the old handlers before Host is replaced.
    /// </summary>
    public void OnAttach(IInteractiveTextHost host)
    {
        if (IsAttached)
        {
            OnDetach();
        }

        // Host is assigned before OnAttached runs, so overrides can add handlers to Host.UIScope.
        Host = host;
        OnAttached();
    }

    public void OnDetach()
    {
        // A second call returns here without running OnDetached again.
        if (!IsAttached)
        {
            return;
        }

        // OnDetached runs while Host is still set, so overrides can remove their handlers from the
        // same UIScope they were added to.
        OnDetached();
        Host = null;
    }

    protected virtual void OnAttached()
    {
    }

    protected virtual void OnDetached()
    {
    }
}

/// <summary>
/// Keyboard navigation and copy for a text view: arrows, Home/End, Page keys, select all.
/// </summary>
public class TextViewKeyboard : TextViewComponentBase
{
    /// <summary>
    /// Both shortcuts assume an attached host, and Selection also assumes the host has a non-null
    /// selection.
    /// </summary>
    protected TextDocument TextSource => Host!.TextDocument;

    protected TextSelection Selection => Host!.Selection!;

    protected override void OnAttached()
    {
        base.OnAttached();
        // Added for the bubble phase without handledEventsToo, so keys already marked handled by
        // elements inside the scope never reach OnKeyDown.
        Host!.UIScope.AddHandler(InputElement.KeyDownEvent, OnKeyDown, RoutingStrategies.Bubble);
    }

    protected override void OnDetached()
    {
        Host!.UIScope.RemoveHandler(InputElement.KeyDownEvent, OnKeyDown);
        base.OnDetached();
    }

    protected virtual void OnKeyDown(object? sender, KeyEventArgs e)
    {
        if (Host?.Selection is not { } selection)
        {
            return;
        }

        // Shortcuts come from the platform settings of the scope's visual. Without them, Copy and
        // SelectAll are not recognised and only navigation keys work.
        PlatformHotkeyConfiguration? hotkeys = (Host.UIScope as Visual)?.GetPlatformSettings()?.HotkeyConfiguration;
        if (hotkeys != null && EditorHotkeys.Check(hotkeys.Copy, e))
        {
            Copy();
            e.Handled = true;
            return;
        }

        if (hotkeys != null && EditorHotkeys.Check(hotkeys.SelectAll, e))
        {
            selection.SelectAll();
            e.Handled = true;
            return;
        }

        bool extend = e.KeyModifiers.HasFlag(KeyModifiers.Shift);
        // Either host kind may supply the view. When neither does, Up, Down, and Home or End
        // without Control all yield null and the key is left unhandled.
        ITextView? view = (Host as ITextViewHost)?.TextView ?? (Host as ITextEditorHost)?.TextView;
        TextPointer caret = selection.CaretPosition;
        // Left and Right fall back to the caret at the document's edges, so the key is still
        // handled there. Up and Down keep the caret's x: they take the caret rectangle's X and
        // look up the position at that X on the previous or next line. Ctrl+Home and Ctrl+End jump
        // to the document's start and end.
        TextPointer? target = e.Key switch
        {
            Key.Left => TextSource.GetPreviousInsertionPosition(caret) ?? caret,
            Key.Right => TextSource.GetNextInsertionPosition(caret) ?? caret,
            Key.Up => view?.GetPositionAtLineX(view.GetPreviousLine(view.GetLineFromPosition(caret)), view.GetRectangleFromTextPosition(caret, caret.LogicalDirection).X),
            Key.Down => view?.GetPositionAtLineX(view.GetNextLine(view.GetLineFromPosition(caret)), view.GetRectangleFromTextPosition(caret, caret.LogicalDirection).X),
            Key.Home => e.KeyModifiers.HasFlag(KeyModifiers.Control) ? TextSource.ContentStart : view?.GetPositionAtLineStart(caret),
            Key.End => e.KeyModifiers.HasFlag(KeyModifiers.Control) ? TextSource.ContentEnd : view?.GetPositionAtLineEnd(caret),
            _ => null,
        };

        // Unmapped keys, or view lookups that return null, leave e.Handled false so other handlers
        // still see the key.
        if (target == null)
        {
            return;
        }

        if (extend)
        {
            // The anchor stays fixed. For example, with the anchor at 5 and the caret at 8,
            // Shift+Left selects 5 to 7.
            selection.Select(selection.AnchorPosition, target);
        }
        else if (!selection.IsEmpty && e.Key is Key.Left or Key.Right)
        {
            // A plain Left or Right with a non-empty selection collapses it to its near edge
            // instead of stepping from the caret. For example, selection 5..9 with Left puts the
            // caret at 5.
            selection.MoveTo(e.Key == Key.Left ? selection.Start : selection.End);
        }
        else
        {
            selection.MoveTo(target);
        }

        view?.EnsurePositionVisible(target);
        e.Handled = true;
    }

    /// <summary>
    /// Puts the selected text on the clipboard as plain text.
    /// </summary>
    public virtual async void Copy()
    {
        // Nothing is copied when the selection is missing or empty, or when no clipboard can be
        // reached through the scope's top level.
        if (Host?.Selection is not { IsEmpty: false } selection
            || TopLevel.GetTopLevel(Host.UIScope as Visual)?.Clipboard is not { } clipboard)
        {
            return;
        }

        // The selection is serialized from a snapshot, and an empty result skips the clipboard
        // write.
        string text = new PlainTextSerializer().Serialize(selection.CreateSnapshot());
        if (text.Length > 0)
        {
            await clipboard.SetTextAsync(text);
        }
    }
}

/// <summary>
/// Places the caret where the pointer is pressed and extends the selection while it is dragged.
/// </summary>
public class TextViewMouse : TextViewComponentBase
{
    /// <summary>
    /// Set by a left press that hits text and cleared by any release; pointer moves only extend the
    /// selection while it is set.
    /// </summary>
    private bool _isSelecting;

    protected override void OnAttached()
    {
        base.OnAttached();
        // Handlers are added for the tunnel phase, so the component sees presses before elements
        // inside the scope.
        Host!.UIScope.AddHandler(InputElement.PointerPressedEvent, OnPointerPressed, RoutingStrategies.Tunnel);
        Host.UIScope.AddHandler(InputElement.PointerMovedEvent, OnPointerMoved, RoutingStrategies.Tunnel);
        Host.UIScope.AddHandler(InputElement.PointerReleasedEvent, OnPointerReleased, RoutingStrategies.Tunnel);
    }

    protected override void OnDetached()
    {
        Host!.UIScope.RemoveHandler(InputElement.PointerPressedEvent, OnPointerPressed);
        Host.UIScope.RemoveHandler(InputElement.PointerMovedEvent, OnPointerMoved);
        Host.UIScope.RemoveHandler(InputElement.PointerReleasedEvent, OnPointerReleased);
        base.OnDetached();
    }

    private TextPointer? HitTest(PointerEventArgs e)
    {
        ITextView? view = (Host as ITextViewHost)?.TextView ?? (Host as ITextEditorHost)?.TextView;
        if (view is not Visual visual)
        {
            return null;
        }

        // The pointer position is taken relative to the view's own visual, because that is the
        // coordinate space GetTextPositionFromPoint is queried in.
        return view.GetTextPositionFromPoint(e.GetPosition(visual), true);
    }

    private void OnPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        // Only presses with the left button pressed start a placement or a drag.
        if (Host?.Selection is not { } selection || !e.GetCurrentPoint(Host.UIScope as Visual).Properties.IsLeftButtonPressed)
        {
            return;
        }

        if (HitTest(e) is { } position)
        {
            // Shift+press extends from the existing anchor; a plain press moves the caret to the
            // hit position.
            if (e.KeyModifiers.HasFlag(KeyModifiers.Shift))
            {
                selection.Select(selection.AnchorPosition, position);
            }
            else
            {
                selection.MoveTo(position);
            }

            _isSelecting = true;
            // Focusing the scope routes later key and text input through the element where the
            // keyboard and typing components listen.
            Host.UIScope.Focus();
        }
    }

    private void OnPointerMoved(object? sender, PointerEventArgs e)
    {
        if (_isSelecting && Host?.Selection is { } selection && HitTest(e) is { } position)
        {
            // Every move reselects from the anchor to the current hit, so dragging back past the
            // anchor reverses the selection.
            selection.Select(selection.AnchorPosition, position);
        }
    }

    private void OnPointerReleased(object? sender, PointerReleasedEventArgs e) => _isSelecting = false;
}

/// <summary>
/// Gives the host's input element a context menu with Copy.
/// </summary>
public class TextViewContextMenu : TextViewComponentBase
{
    /// <summary>
    /// The menu this component installed, kept so that detaching removes only its own menu.
    /// </summary>
    private ContextMenu? _menu;

    protected override void OnAttached()
    {
        base.OnAttached();
        // An existing context menu is left untouched; no menu is created then, and _menu stays
        // null.
        if (Host!.UIScope is Control control && control.ContextMenu == null)
        {
            var copy = new MenuItem { Header = "Copy" };
            // The keyboard component is looked up at click time, so the item does nothing if the
            // host has none.
            copy.Click += (_, _) => Host?.GetComponent<TextViewKeyboard>()?.Copy();
            _menu = new ContextMenu { ItemsSource = new[] { copy } };
            control.ContextMenu = _menu;
        }
    }

    protected override void OnDetached()
    {
        // The menu is cleared only if it is still the one installed here; a menu someone else set
        // meanwhile is kept.
        if (Host!.UIScope is Control control && ReferenceEquals(control.ContextMenu, _menu))
        {
            control.ContextMenu = null;
        }

        _menu = null;
        base.OnDetached();
    }
}

/// <summary>
/// Inserts typed text at the caret, replacing the selection, and breaks paragraphs and lines.
/// </summary>
public class TextEditorTyping : TextViewComponentBase
{
    /// <summary>
    /// U+2028 LINE SEPARATOR, which breaks a line inside a paragraph.
    /// </summary>
    private const string LineSeparator = "\u2028";

    protected override void OnAttached()
    {
        base.OnAttached();
        Host!.UIScope.AddHandler(InputElement.TextInputEvent, OnTextInput, RoutingStrategies.Bubble);
    }

    protected override void OnDetached()
    {
        Host!.UIScope.RemoveHandler(InputElement.TextInputEvent, OnTextInput);
        base.OnDetached();
    }

    private void OnTextInput(object? sender, TextInputEventArgs e)
    {
        // Empty input, read-only editor hosts and hosts without a selection return early and leave
        // the event unhandled.
        if (string.IsNullOrEmpty(e.Text) || Host is ITextEditorHost { IsReadOnly: true } || Host?.Selection is not { } selection)
        {
            return;
        }

        InsertText(selection.CaretPosition, e.Text);
        e.Handled = true;
    }

    /// <summary>
    /// Inserts text at a position (replacing the selection when it is not empty) and moves the
    /// caret after it.
    /// </summary>
    public void InsertText(TextPointer position, string text)
    {
        if (Host?.Selection is not { } selection)
        {
            return;
        }

        TextDocument document = Host.TextDocument;
        // Both scopes wrap the delete and the insert; the change scope is disposed first, then the
        // selection context.
        using (document.BeginSelectionContext(selection))
        using (document.BeginChange())
        {
            if (!selection.IsEmpty)
            {
                // For a non-empty selection, the passed position is replaced by the position
                // DeleteText returns, so the text lands where the selection was.
                position = new TextRange(selection.Start, selection.End).DeleteText();
            }

            TextPointer end = document.InsertText(position, text);
            // The caret is rebuilt as a Backward pointer at the returned end's offset, tying it to
            // the inserted text. For example, if end has offset 6, the caret becomes a Backward
            // pointer at 6.
            selection.MoveTo(document.CreatePointer(end.Offset, LogicalDirection.Backward));
        }
    }

    /// <summary>Ends the paragraph at the caret and starts a new one.</summary>
    public void InsertParagraphBreak()
    {
        if (Host?.Selection is not { } selection)
        {
            return;
        }

        TextDocument document = Host.TextDocument;
        using (document.BeginSelectionContext(selection))
        using (document.BeginChange())
        {
            // The same delete-first rule applies, and the caret moves to whatever position SplitAt
            // returns.
            TextPointer position = selection.IsEmpty ? selection.CaretPosition : new TextRange(selection.Start, selection.End).DeleteText();
            selection.MoveTo(document.SplitAt(position));
        }
    }

    /// <summary>Breaks the line at the caret without ending the paragraph.</summary>
    public void InsertLineSeparator()
    {
        if (Host?.Selection is { } selection)
        {
            // This goes through InsertText, so a selection is replaced and the caret lands after
            // the separator in the same paragraph.
            InsertText(selection.CaretPosition, LineSeparator);
        }
    }
}
