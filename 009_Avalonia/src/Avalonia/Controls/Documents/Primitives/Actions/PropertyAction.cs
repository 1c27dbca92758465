/*
 * Base for actions tied to one styled property. Derived types supply the property and the preset
 * values, and this class reads and writes the property through the host's selection. GetValue
 * tries four sources in a fixed order. SetValue and ClearValue act on the selection, and for an
 * empty selection ClearValue works on the springload store instead of the text. Execute is empty,
 * so values arrive through SetValue, for example via IPropertyAction.SetValueAsObject.
 */
using System.Collections.Generic;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.TextModel;

namespace Avalonia.Controls.Documents.Primitives.Actions;

/// <summary>
/// Base for actions that read and apply a text property on the selection.
/// </summary>
public abstract class PropertyAction<T> : EditorAction, IPropertyAction<T>
{
    protected abstract StyledProperty<T> Property { get; }

    public abstract IEnumerable<T> GetAvailableValues();

    public override bool CanExecute(ITextEditorHost host) => host.Selection is not null && !host.IsReadOnly;

    public override void Execute(ITextEditorHost host)
    {
    }

    /// <summary>
    /// Lookup order: for an empty selection, a springloaded value comes first. Next comes the
    /// selection's own value, then, again only for an empty selection, the value of the element
    /// that contains the caret. Last comes the document root's value, or default when there is no
    /// root.
    /// </summary>
    public virtual T? GetValue(ITextEditorHost host)
    {
        var selection = host.Selection;
        if (selection is not null)
        {
            if (selection.IsEmpty && selection.TryGetSpringloadProperty<T>(Property, out var springloaded))
                return springloaded;

            if (selection.TryGetPropertyValue<T>(Property, out var value))
                return value;

            // This point is reached when the selection gave no value. Only an empty selection
            // falls back to the caret's element; a non-empty selection goes straight to the root.
            if (selection.IsEmpty && TryGetCaretElementValue(selection, out var caretValue))
                return caretValue;
        }

        var rootElement = host.TextDocument?.RootNode?.Element;
        if (rootElement is not null)
            return rootElement.GetValue(Property);

        return default;
    }

    /// <summary>
    /// Returns false only when there is no caret or no containing element. Otherwise the element's
    /// effective value counts as found, even if it is inherited or the property default.
    /// </summary>
    private bool TryGetCaretElementValue(TextSelection selection, out T value)
    {
        value = default!;
        var caret = selection.CaretPosition;
        if (caret is null)
            return false;

        var element = caret.GetContainingElement();
        if (element is null)
            return false;

        value = element.GetValue(Property);
        return true;
    }

    public virtual void SetValue(ITextEditorHost host, T value)
    {
        var selection = host.Selection;
        // A null value is ignored rather than applied, so removing a value goes through
        // ClearValue.
        if (selection is not null && value is not null)
        {
            selection.ApplyPropertyValue(Property, value);
        }
    }

    public override object? GetState(ITextEditorHost host) => GetValue(host);

    void IPropertyAction.ClearValue(ITextEditorHost host)
    {
        var selection = host.Selection;
        if (selection is null)
            return;

        // A caret has no text to change, so only the pending springload value is dropped.
        if (selection.IsEmpty)
        {
            selection.ClearSpringloadProperty(Property);
            return;
        }

        selection.ClearPropertyValue(Property);
    }
}
