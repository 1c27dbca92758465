using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Avalonia.Input;

namespace Avalonia.Controls.Documents.Primitives.Actions;

/// <summary>
/// A command of the editor: toolbars, menus and shortcuts run it on an editor host.
/// </summary>
public interface IEditorAction
{
    bool CanExecute(ITextEditorHost host);

    Task ExecuteAsync(ITextEditorHost host);

    /// <summary>The action's current state for a tool to show (checked, current value, ...).</summary>
    object? GetState(ITextEditorHost host);
}

/// <summary>
/// An action that is on or off for the current selection.
/// </summary>
public interface IToggleAction
{
    bool IsChecked(ITextEditorHost host);
}

/// <summary>
/// An action that reads and sets a value on the selection.
/// </summary>
public interface IPropertyAction
{
    object? GetValueAsObject(ITextEditorHost host);

    void SetValueAsObject(ITextEditorHost host, object? value);

    IEnumerable? GetAvailableValuesAsObjects();

    void ClearValue(ITextEditorHost host);
}

/// <summary>
/// A property action on the selected blocks.
/// </summary>
public interface IBlockPropertyAction<T> : IPropertyAction<T>
{
    /// <summary>Whether all selected blocks have the same value.</summary>
    bool HasConsistentValue(ITextEditorHost host);
}

public abstract class EditorAction : IEditorAction
{
    public abstract string Id { get; }

    public abstract string DisplayName { get; }

    public virtual KeyGesture? Gesture => null;

    public abstract bool CanExecute(ITextEditorHost host);

    public abstract void Execute(ITextEditorHost host);

    public virtual Task ExecuteAsync(ITextEditorHost host)
    {
        if (CanExecute(host))
        {
            Execute(host);
        }

        return Task.CompletedTask;
    }

    public virtual object? GetState(ITextEditorHost host) => null;
}

/// <summary>
/// An action that switches a text property between an on value and an off value.
/// </summary>
public abstract class FormattingToggleAction<T> : PropertyAction<T>, IToggleAction
{
    protected abstract T OnValue { get; }

    protected abstract T OffValue { get; }

    public override IEnumerable<T> GetAvailableValues() => new[] { OnValue, OffValue };

    public bool IsChecked(ITextEditorHost host) => EqualityComparer<T>.Default.Equals(GetValue(host)!, OnValue);

    public override void Execute(ITextEditorHost host)
    {
        if (host.Selection is not { } selection)
        {
            return;
        }

        selection.TogglePropertyValue(Property, OnValue, OffValue);
    }

    public override object? GetState(ITextEditorHost host) => IsChecked(host);
}

/// <summary>
/// An action that reads and sets a property of the selected blocks.
/// </summary>
public abstract class BlockPropertyAction<T> : EditorAction, IBlockPropertyAction<T>
{
    protected abstract StyledProperty<T> Property { get; }

    public override bool CanExecute(ITextEditorHost host) => !host.IsReadOnly && ResolveTargetElements(host).Length > 0;

    public override void Execute(ITextEditorHost host)
    {
    }

    /// <summary>The values a tool offers; the members of an enum property by default.</summary>
    public virtual IEnumerable<T> GetAvailableValues()
        => typeof(T).IsEnum ? (IEnumerable<T>)Enum.GetValues(typeof(T)) : Array.Empty<T>();

    /// <summary>The elements the property is read from and set on.</summary>
    protected virtual RichTextElement[] ResolveTargetElements(ITextEditorHost host)
        => EditorActions.GetSelectedElements(host, TextModel.TextDocumentNodeKind.Paragraph);

    public T GetValue(ITextEditorHost host)
    {
        RichTextElement[] targets = ResolveTargetElements(host);
        return targets.Length > 0 ? targets[0].GetValue(Property) : default!;
    }

    public void SetValue(ITextEditorHost host, T value)
    {
        RichTextElement[] targets = ResolveTargetElements(host);
        if (targets.Length == 0)
        {
            return;
        }

        using (host.TextDocument.BeginChange())
        {
            foreach (RichTextElement element in targets)
            {
                element.SetValue(Property, value);
            }
        }
    }

    public bool HasConsistentValue(ITextEditorHost host)
    {
        RichTextElement[] targets = ResolveTargetElements(host);
        for (int i = 1; i < targets.Length; i++)
        {
            if (!EqualityComparer<T>.Default.Equals(targets[i].GetValue(Property), targets[0].GetValue(Property)))
            {
                return false;
            }
        }

        return targets.Length > 0;
    }

    void IPropertyAction.ClearValue(ITextEditorHost host)
    {
        RichTextElement[] targets = ResolveTargetElements(host);
        using (host.TextDocument.BeginChange())
        {
            foreach (RichTextElement element in targets)
            {
                element.ClearValue(Property);
            }
        }
    }

    public override object? GetState(ITextEditorHost host) => GetValue(host);
}
