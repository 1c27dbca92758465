using System.Collections;
using System.Collections.Generic;

namespace Avalonia.Controls.Documents.Primitives.Actions;

/// <summary>
/// An <see cref="IPropertyAction"/> that works with a strongly-typed value.
/// </summary>
public interface IPropertyAction<T> : IPropertyAction
{
    /// <summary>
    /// Gets the current value at the caret or selection.
    /// </summary>
    T GetValue(ITextEditorHost host);

    /// <summary>
    /// Sets the current value on the selection.
    /// </summary>
    void SetValue(ITextEditorHost host, T value);

    /// <summary>
    /// Gets available values for UI binding.
    /// </summary>
    IEnumerable<T> GetAvailableValues();

    /// <summary>
    /// Untyped callers get the value boxed; a value type T is never returned as null here.
    /// </summary>
    object? IPropertyAction.GetValueAsObject(ITextEditorHost host) => GetValue(host);

    void IPropertyAction.SetValueAsObject(ITextEditorHost host, object? value)
    {
        // A value that is not a T, including null, is ignored without error, so an untyped caller
        // gets no failure signal.
        if (value is T typed)
            SetValue(host, typed);
    }

    /// <summary>
    /// Untyped callers get the same sequence; its elements are boxed when enumerated.
    /// </summary>
    IEnumerable? IPropertyAction.GetAvailableValuesAsObjects() => GetAvailableValues();
}
