using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents.Primitives.Actions;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;

namespace Avalonia.Controls.Documents.Primitives.Toolbar;

/// <summary>
/// A tool that shows and switches an on/off state of its editor action through a toggle button.
/// </summary>
public class ToggleTool : ActionTool
{
    /// <summary>
    /// Identifies the <see cref="IsChecked"/> property.
    /// </summary>
    public static readonly StyledProperty<bool> IsCheckedProperty =
        AvaloniaProperty.Register<ToggleTool, bool>(nameof(IsChecked), false);

    /// <summary>
    /// The reusable button field.
    /// </summary>
    private ToggleButton? _button;

    /// <summary>
    /// The reusable updating field.
    /// </summary>
    private bool _isUpdating;

    /// <summary>
    /// The reusable applying field.
    /// </summary>
    private bool _isApplying;

    /// <summary>
    /// Gets or sets a value indicating whether this tool is currently checked or toggled on.
    /// </summary>
    public bool IsChecked
    {
        get => GetValue(IsCheckedProperty);
        set => SetValue(IsCheckedProperty, value);
    }

    /// <inheritdoc />
    protected override void OnApplyTemplate(Avalonia.Controls.Primitives.TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);
        if (_button != null)
        {
            _button.Click -= OnClick;
        }

        _button = e.NameScope.Find<Avalonia.Controls.Primitives.ToggleButton>("PART_ToggleButton");
        if (_button != null)
        {
            _button.Click += OnClick;
        }

        UpdateState();
    }

    /// <inheritdoc />
    protected override void UpdateState()
    {
        // The base update runs before the re-entry guard so it still runs on nested calls; only
        // the checked-state sync below is skipped.
        base.UpdateState();
        // Setting IsChecked on the button can raise change notifications that call back into
        // UpdateState, and this flag stops that recursion.
        if (_isUpdating)
        {
            return;
        }

        _isUpdating = true;
        try
        {
            if (Action != null && EditorHost != null)
            {
                var state = Action.GetState(EditorHost);
                // Only a boxed true counts as checked; null, a non-bool value or false all leave
                // the tool unchecked.
                SetCurrentValue(IsCheckedProperty, state is bool b && b);
            }
            else
            {
                // Context-ful toggles must fail closed: unresolved host means off.
                SetCurrentValue(IsCheckedProperty, false);
            }

            if (_button != null)
            {
                // The template button is set explicitly because it toggles itself on click, and
                // the action's reported state must win over that.
                _button.IsChecked = IsChecked;
            }
        }
        finally
        {
            _isUpdating = false;
        }
    }

    /// <summary>
    /// Clicks while an action is running are dropped, so repeated clicks cannot queue overlapping
    /// toggles.
    /// </summary>
    private async void OnClick(object? sender, RoutedEventArgs e)
    {
        if (Action == null || EditorHost == null || _isApplying)
        {
            return;
        }

        BeginUiActionExecution();
        _isApplying = true;
        try
        {
            await Action.ExecuteAsync(EditorHost);
        }
        finally
        {
            _isApplying = false;
            // State is refreshed in finally so the button shows the real action state even if
            // execution threw.
            UpdateState();
        }
    }
}
