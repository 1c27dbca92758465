using System;
using System.Collections.Generic;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Input;
using LogicalDirection = Avalonia.Controls.Documents.TextModel.LogicalDirection;

namespace Avalonia.Controls.Documents.Primitives;

/// <summary>
/// A laid-out line of a text view.
/// </summary>
public interface ITextLine
{
    Rect Bounds { get; }

    object? ContainingElement { get; }

    StaticTextPointer StartPosition { get; }

    StaticTextPointer EndPosition { get; }

    bool HasLineBreak { get; }

    int Length { get; }
}

/// <summary>
/// A view that lays out a document and maps between points, lines and text positions.
/// </summary>
public interface ITextView
{
    TextDocument? TextDocument { get; }

    bool IsLayoutValid { get; }

    event EventHandler? LayoutUpdated;

    Rect GetRectangleFromTextPosition(TextPointer? position, LogicalDirection direction);

    TextPointer? GetTextPositionFromPoint(Point point, bool snapToText);

    ITextLine? GetLineFromPosition(TextPointer? position);

    ITextLine? GetNextLine(ITextLine? currentLine);

    ITextLine? GetPreviousLine(ITextLine? currentLine);

    TextPointer? GetPositionAtLineStart(TextPointer? position);

    TextPointer? GetPositionAtLineEnd(TextPointer? position);

    TextPointer? GetPositionAtLineX(ITextLine? line, double x);

    void EnsurePositionVisible(TextPointer? position);
}

/// <summary>
/// A control that hosts a text view and the components that make it interactive.
/// </summary>
public interface IInteractiveTextHost
{
    TextDocument TextDocument { get; }

    TextSelection? Selection { get; }

    /// <summary>The element that takes the input for the text.</summary>
    InputElement UIScope { get; }

    event EventHandler? SelectionChanged;

    event EventHandler ContentChanged;

    event EventHandler DocumentChanged;

    void RegisterComponent(ITextViewComponent component);

    void UnregisterComponent(ITextViewComponent component);

    T? GetComponent<T>() where T : class, ITextViewComponent;
}

/// <summary>
/// A host that scrolls its text view.
/// </summary>
public interface ITextViewHost
{
    ITextView? TextView { get; }

    Size Extent { get; }

    Size Viewport { get; }

    Vector Offset { get; set; }

    bool BringRectIntoView(Rect rect);
}

/// <summary>
/// A piece of behaviour (keyboard, mouse, caret, ...) attached to an interactive text host.
/// </summary>
public interface ITextViewComponent
{
    bool IsAttached { get; }

    void OnAttach(IInteractiveTextHost host);

    void OnDetach();
}

/// <summary>
/// An interactive text host that edits its document.
/// </summary>
public interface ITextEditorHost : IInteractiveTextHost
{
    bool IsReadOnly { get; }

    event EventHandler? IsReadOnlyChanged;

    bool AcceptsReturn { get; }

    bool AcceptsTab { get; }

    EditorSelectionFlyout? SelectionFlyout { get; }

    bool ShowSelectionFlyout { get; }

    ITextView? TextView { get; }

    void Undo();

    void Redo();

    /// <summary>The block the caret is in.</summary>
    Block? GetCurrentBlock();
}
