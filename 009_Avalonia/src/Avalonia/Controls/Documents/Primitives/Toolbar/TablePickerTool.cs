using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Controls.Documents.Primitives.Actions;

namespace Avalonia.Controls.Documents.Primitives.Toolbar;

/// <summary>
/// A grid-based picker tool for selecting the dimensions (rows and columns) of a new table to insert.
/// </summary>
public class TablePickerTool : ActionTool
{
    /// <summary>
    /// Identifies the <see cref="SelectedColumns"/> property, which represents the number of selected columns.
    /// </summary>
    public static readonly StyledProperty<int> SelectedColumnsProperty =
        AvaloniaProperty.Register<TablePickerTool, int>(nameof(SelectedColumns), 0);

    /// <summary>
    /// Identifies the <see cref="SelectedRows"/> property, which represents the number of selected rows.
    /// </summary>
    public static readonly StyledProperty<int> SelectedRowsProperty =
        AvaloniaProperty.Register<TablePickerTool, int>(nameof(SelectedRows), 0);

    /// <summary>
    /// Identifies the <see cref="SizeLabel"/> property, which holds the dynamic display label e.g. "4 x 3 Table".
    /// </summary>
    public static readonly StyledProperty<string> SizeLabelProperty =
        AvaloniaProperty.Register<TablePickerTool, string>(nameof(SizeLabel), "Insert Table");

    /// <summary>
    /// Identifies the <see cref="IconOpacity"/> property, dimming the button icon when inserting tables is disabled.
    /// </summary>
    public static readonly StyledProperty<double> IconOpacityProperty =
        AvaloniaProperty.Register<TablePickerTool, double>(nameof(IconOpacity), 1.0);

    /// <summary>
    /// The maximum number of columns supported by the picker grid.
    /// </summary>
    public const int MaxColumns = 8;

    /// <summary>
    /// The maximum number of rows supported by the picker grid.
    /// </summary>
    public const int MaxRows = 6;

    /// <summary>
    /// The pseudo-class applied to highlighted grid cells.
    /// </summary>
    private const string SelectedPseudoClass = ":grid-cell-selected";

    /// <summary>
    /// The reusable button field.
    /// </summary>
    private Button? _button;

    /// <summary>
    /// The reusable grid container field.
    /// </summary>
    private Panel? _gridContainer;

    /// <summary>
    /// The reusable cells field.
    /// </summary>
    private IReadOnlyList<Control>? _cells;

    /// <summary>
    /// The reusable applying field.
    /// </summary>
    private bool _isApplying;

    /// <summary>
    /// Gets or sets the number of columns currently selected by the user.
    /// </summary>
    public int SelectedColumns
    {
        get => GetValue(SelectedColumnsProperty);
        set => SetValue(SelectedColumnsProperty, value);
    }

    /// <summary>
    /// Gets or sets the number of rows currently selected by the user.
    /// </summary>
    public int SelectedRows
    {
        get => GetValue(SelectedRowsProperty);
        set => SetValue(SelectedRowsProperty, value);
    }

    /// <summary>
    /// Gets or sets the display label showing the selected dimensions.
    /// </summary>
    public string SizeLabel
    {
        get => GetValue(SizeLabelProperty);
        set => SetValue(SizeLabelProperty, value);
    }

    /// <summary>
    /// Gets or sets the icon opacity value.
    /// </summary>
    public double IconOpacity
    {
        get => GetValue(IconOpacityProperty);
        set => SetValue(IconOpacityProperty, value);
    }

    /// <inheritdoc />
    protected override void OnApplyTemplate(Avalonia.Controls.Primitives.TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);

        // Handlers from a previous template are detached first, so re-templating never leaves the
        // old container raising events into this tool.
        if (_gridContainer != null)
        {
            _gridContainer.PointerMoved -= OnPointerMoved;
            _gridContainer.PointerExited -= OnPointerExited;
            _gridContainer.PointerPressed -= OnPointerPressed;
        }

        _button = e.NameScope.Find<Button>("PART_Button");
        _gridContainer = e.NameScope.Find<Panel>("PART_GridContainer");

        if (_gridContainer != null)
        {
            // Snapshot cells for fast pseudo-class updates.
            var cells = new Control[_gridContainer.Children.Count];
            for (int i = 0; i < cells.Length; i++)
            {
                cells[i] = _gridContainer.Children[i];
            }

            _cells = cells;

            // Register attached pointer events on the container to calculate coordinates
            _gridContainer.PointerMoved += OnPointerMoved;
            _gridContainer.PointerExited += OnPointerExited;
            _gridContainer.PointerPressed += OnPointerPressed;
        }

        // A fresh template starts with no highlighted cells and the default label, whatever was
        // selected before.
        ResetSelection();
    }

    /// <inheritdoc />
    protected override void UpdateState()
    {
        if (EditorHost != null)
        {
            var action = EditorActions.InsertTable;
            IsEnabled = action.CanExecute(EditorHost);
        }
        else
        {
            IsEnabled = false;
        }

        // The icon is dimmed to 0.4 whenever insertion is unavailable, including when no editor
        // host is set.
        SetCurrentValue(IconOpacityProperty, IsEnabled ? 1.0 : 0.4);
    }

    private void OnPointerMoved(object? sender, PointerEventArgs e)
    {
        if (_gridContainer is null)
        {
            return;
        }

        var point = e.GetPosition(_gridContainer);
        var bounds = _gridContainer.Bounds;
        UpdateSelection(point, bounds);
    }

    private void OnPointerExited(object? sender, PointerEventArgs e)
    {
        if (_gridContainer is null)
        {
            return;
        }

        // Exiting also goes through UpdateSelection, so a pointer leaving past an edge is clamped
        // to the nearest valid size instead of clearing the selection.
        var point = e.GetPosition(_gridContainer);
        var bounds = _gridContainer.Bounds;
        UpdateSelection(point, bounds);
    }

    private void UpdateSelection(Point point, Rect bounds)
    {
        // A container not yet measured has zero size; dividing by it would give infinite cell
        // sizes and meaningless indices.
        if (bounds.Width <= 0 || bounds.Height <= 0)
        {
            return;
        }

        var cellWidth = bounds.Width / MaxColumns;
        var cellHeight = bounds.Height / MaxRows;

        // Cell indices are zero-based, so one is added to get a count. For example, on a 160-wide
        // grid each cell is 20 wide, and X = 45 gives 45 / 20 = 2, so 3 columns.
        var x = (int)(point.X / cellWidth) + 1;
        var y = (int)(point.Y / cellHeight) + 1;

        // Positions outside the grid produce counts below 1 or above the maximum; clamping keeps
        // the selection at least 1 x 1 and within 8 x 6.
        var columns = Clamp(x, 1, MaxColumns);
        var rows = Clamp(y, 1, MaxRows);
        SetCurrentValue(SelectedColumnsProperty, columns);
        SetCurrentValue(SelectedRowsProperty, rows);
        SetCurrentValue(SizeLabelProperty, $"{columns} x {rows} Table");
        UpdateHighlights(columns, rows);
    }

    private async void OnPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        var columns = SelectedColumns;
        var rows = SelectedRows;
        // Zero rows or columns means the pointer has not yet hovered a cell since the last reset,
        // so a press inserts nothing.
        if (columns >= 1 && rows >= 1)
        {
            // A press that arrives while an earlier insert is still awaited is ignored, so one
            // table is inserted per completed action.
            if (_isApplying)
            {
                return;
            }

            _isApplying = true;
            try
            {
                await ApplyTableAction(rows, columns);
            }
            finally
            {
                _isApplying = false;
            }

            // The flyout is closed and the selection reset only after the insert has finished, and
            // these steps also run when nothing was inserted because the action could not execute.
            if (_button?.Flyout is Flyout flyout)
            {
                flyout.Hide();
            }
            ResetSelection();
        }
    }

    private async Task ApplyTableAction(int rows, int cols)
    {
        if (EditorHost != null)
        {
            var action = EditorActions.InsertTable;
            if (action.CanExecute(EditorHost))
            {
                // Only InsertTableAction accepts a size; any other action is executed without the
                // picked rows and columns.
                if (action is InsertTableAction tableAction)
                {
                    tableAction.ExecuteWithSize(EditorHost, rows, cols);
                }
                else
                {
                    // Compatibility path for custom IEditorAction implementations.
                    await action.ExecuteAsync(EditorHost);
                }
            }
        }
    }

    private void UpdateHighlights(int columns, int rows)
    {
        if (_cells == null)
        {
            return;
        }

        var count = _cells.Count;
        for (int i = 0; i < count; i++)
        {
            // Maps a flat child index to grid coordinates. For example, index 10 is row 1, column
            // 2 when there are 8 columns.
            var row = i / MaxColumns;
            var col = i % MaxColumns;

            var selected = col < columns && row < rows;
            _cells[i].Classes.Set(SelectedPseudoClass, selected);
        }
    }

    private void ResetSelection()
    {
        SetCurrentValue(SelectedColumnsProperty, 0);
        SetCurrentValue(SelectedRowsProperty, 0);
        SetCurrentValue(SizeLabelProperty, "Insert Table");
        UpdateHighlights(0, 0);
    }

    private static int Clamp(int value, int min, int max)
    {
        if (value < min)
        {
            return min;
        }

        if (value > max)
        {
            return max;
        }

        return value;
    }
}
