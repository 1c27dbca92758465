/*
 * Opens and positions the host's selection flyout next to a non-empty selection. Releasing the
 * left button over the UI scope opens it for the block holding the selection start, unless it was
 * closed earlier while that same block was selected. That dismissal, kept in dismissedBlock, lasts
 * until the selection becomes empty or moves to another block. While the flyout is open, selection
 * changes and text view layout updates re-run its placement, Escape closes it, and an empty
 * selection hides it. Placement anchors to a rectangle from the block's document node or the text
 * view and puts the flyout above the selection when there is room, otherwise below.
 */
using System;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Primitives.PopupPositioning;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Rendering;

namespace Avalonia.Controls.Documents.Primitives.Components;

public sealed class TextEditorSelectionFlyout : TextViewComponentBase
{
    /// <summary>
    /// The selection rectangle's top, in scope coordinates, must be at least this large for the
    /// flyout to go above it.
    /// </summary>
    private const double FlyoutAboveSelectionTopThreshold = 72.0;
    private const double FlyoutVerticalSpacing = 8.0;

    private ITextEditorHost? editorHost;
    /// <summary>
    /// Block the flyout was last opened for; cleared whenever the flyout closes or is hidden.
    /// </summary>
    private Block? flyoutBlock;
    /// <summary>
    /// Block whose flyout was closed while text was still selected; a release inside the same block
    /// does not reopen it.
    /// </summary>
    private Block? dismissedBlock;

    protected override void OnAttached()
    {
        editorHost = (ITextEditorHost)Host!;
        editorHost.SelectionChanged += OnSelectionChanged;

        if (editorHost.TextView != null)
        {
            editorHost.TextView.LayoutUpdated += OnTextViewLayoutUpdated;
        }

        // Tunnel routing lets Escape and pointer releases be seen before handlers on the editor's
        // content.
        editorHost.UIScope?.AddHandler(
            InputElement.KeyDownEvent,
            OnUIScopeKeyDown,
            RoutingStrategies.Tunnel);

        editorHost.UIScope?.AddHandler(
            InputElement.PointerReleasedEvent,
            OnUIScopePointerReleased,
            RoutingStrategies.Tunnel);

        if (editorHost.SelectionFlyout != null)
        {
            editorHost.SelectionFlyout.Closed += OnFlyoutClosed;
        }
    }

    protected override void OnDetached()
    {
        editorHost!.SelectionChanged -= OnSelectionChanged;

        if (editorHost.TextView != null)
        {
            editorHost.TextView.LayoutUpdated -= OnTextViewLayoutUpdated;
        }

        editorHost.UIScope?.RemoveHandler(
            InputElement.KeyDownEvent,
            OnUIScopeKeyDown);

        editorHost.UIScope?.RemoveHandler(
            InputElement.PointerReleasedEvent,
            OnUIScopePointerReleased);

        if (editorHost.SelectionFlyout != null)
        {
            editorHost.SelectionFlyout.Closed -= OnFlyoutClosed;
        }

        HideFlyout();
    }

    /// <summary>
    /// Any close with a non-empty selection, such as by Escape, marks the block as dismissed;
    /// HideFlyout only closes it when the selection is empty, so it sets no dismissal.
    /// </summary>
    private void OnFlyoutClosed(object? s, EventArgs _)
    {
        TextSelection? sel = editorHost!.Selection;

        if (sel != null && !sel.IsEmpty)
        {
            dismissedBlock = sel.Start.GetSelectableAncestor();
        }

        flyoutBlock = null;
    }

    /// <summary>
    /// Selection changes never open the flyout; they only reposition it when it is already open.
    /// </summary>
    private void OnSelectionChanged(object? s, EventArgs _)
    {
        TextSelection? sel = editorHost!.Selection;

        if (sel == null || sel.IsEmpty)
        {
            dismissedBlock = null;
            HideFlyout();

            return;
        }

        Block? selectedBlock = sel.Start.GetSelectableAncestor();

        if (dismissedBlock != null && selectedBlock != dismissedBlock)
        {
            dismissedBlock = null;
        }

        RefreshFlyoutPlacement();
    }

    /// <summary>
    /// Only left-button releases can open the flyout.
    /// </summary>
    private void OnUIScopePointerReleased(object? s, PointerReleasedEventArgs e)
    {
        if (e.InitialPressMouseButton != MouseButton.Left)
        {
            return;
        }

        TextSelection? sel = editorHost!.Selection;

        if (sel == null || sel.IsEmpty)
        {
            HideFlyout();

            return;
        }

        Block? selectedBlock = sel.Start.GetSelectableAncestor();

        if (selectedBlock == null)
        {
            HideFlyout();

            return;
        }

        if (selectedBlock == dismissedBlock)
        {
            return;
        }

        // Releasing again in the block that already shows the flyout only repositions it.
        if (selectedBlock == flyoutBlock)
        {
            if (editorHost.SelectionFlyout?.IsOpen == true)
            {
                RefreshFlyoutPlacement();

                return;
            }
        }

        flyoutBlock = selectedBlock;

        ShowSelectionFlyout(selectedBlock);
    }

    /// <summary>
    /// An Escape already handled elsewhere is ignored; closing an open flyout marks it handled.
    /// </summary>
    private void OnUIScopeKeyDown(object? s, KeyEventArgs e)
    {
        if (e.Handled || e.Key != Key.Escape)
        {
            return;
        }

        if (editorHost!.SelectionFlyout is { IsOpen: true } ff)
        {
            ff.Hide();
            e.Handled = true;
        }
    }

    private void OnTextViewLayoutUpdated(object? s, EventArgs _)
    {
        RefreshFlyoutPlacement();
    }

    internal void ShowSelectionFlyout(
        Block selectedBlock)
    {
        if (editorHost!.UIScope is not Control scope)
        {
            return;
        }

        if (!editorHost.ShowSelectionFlyout)
        {
            return;
        }

        EditorSelectionFlyout? editorContextFlyout = editorHost.SelectionFlyout;

        if (editorContextFlyout == null)
        {
            return;
        }

        if (editorContextFlyout.IsOpen)
        {
            return;
        }

        // The local handler removes itself on the first close and does nothing else.
        editorContextFlyout.Closed += OnContextFlyoutClosed;

        void OnContextFlyoutClosed(object? s, EventArgs e)
        {
            editorContextFlyout.Closed -= OnContextFlyoutClosed;
        }

        ApplyFlyoutPlacement(scope, editorContextFlyout);

        editorContextFlyout.ShowAt(scope);
    }

    private void ApplyFlyoutPlacement(Control scope, EditorSelectionFlyout flyout)
    {
        // Lets input over the scope pass through the flyout's overlay to the editor.
        flyout.OverlayInputPassThroughElement = scope;

        bool hasSelectionRect = TryGetSelectionRect(scope, out Rect selectionRect);

        flyout.Popup.PlacementRect = hasSelectionRect
                                         ? selectionRect
                                         : null;

        // Example: a selection top of 100 places the flyout above with a vertical offset of +8; a
        // top of 40, or no rectangle, places it below with -8. FlipY lets the positioner flip it
        // vertically when it does not fit.
        bool showAboveSelection = hasSelectionRect && selectionRect.Top >= FlyoutAboveSelectionTopThreshold;

        flyout.Placement = showAboveSelection
                               ? PlacementMode.TopEdgeAlignedLeft
                               : PlacementMode.BottomEdgeAlignedLeft;

        flyout.PlacementAnchor = showAboveSelection
                                     ? PopupAnchor.TopLeft
                                     : PopupAnchor.BottomLeft;

        flyout.PlacementGravity = showAboveSelection
                                      ? PopupGravity.Top
                                      : PopupGravity.Bottom;

        flyout.HorizontalOffset = -6;
        flyout.VerticalOffset = showAboveSelection
                                    ? FlyoutVerticalSpacing
                                    : -FlyoutVerticalSpacing;

        flyout.PlacementConstraintAdjustment =
            PopupPositionerConstraintAdjustment.FlipY;
    }

    private void RefreshFlyoutPlacement()
    {
        EditorSelectionFlyout? flyout = editorHost!.SelectionFlyout;

        if (flyout is not { IsOpen: true })
        {
            return;
        }

        if (editorHost.UIScope is not Control scope)
        {
            return;
        }

        ApplyFlyoutPlacement(scope, flyout);
    }

    private void HideFlyout()
    {
        EditorSelectionFlyout? flyout = editorHost!.SelectionFlyout;

        if (flyout is { IsOpen: true })
        {
            flyout.Hide();
        }

        flyoutBlock = null;
    }

    /// <summary>
    /// Tries the block's document node first, then the text view's rectangle at the selection
    /// start; fails when layout is invalid, the selection is empty, the rectangle is default or
    /// translation fails. Width and height are at least 1, so a zero-width caret rectangle still
    /// anchors.
    /// </summary>
    private bool TryGetSelectionRect(
        Control targetControl,
        out Rect anchorRect)
    {
        anchorRect = default;

        if (editorHost!.TextView is not TextViewBase view)
        {
            return false;
        }

        if (!view.IsLayoutValid)
        {
            return false;
        }

        TextSelection? sel = editorHost.Selection;

        if (sel == null || sel.IsEmpty)
        {
            return false;
        }

        Block? selectedBlock = sel.Start.GetSelectableAncestor();

        if (selectedBlock != null
            && TryGetDocumentNodeRect(
                view,
                targetControl,
                selectedBlock,
                sel.Start,
                out anchorRect))
        {
            return true;
        }

        Rect textRect = view.GetRectangleFromTextPosition(
            sel.Start, LogicalDirection.Forward);

        // A default rectangle is taken as no position available.
        if (textRect == default)
        {
            return false;
        }

        Point? topLeft = view.TranslatePoint(
            textRect.TopLeft, targetControl);

        if (!topLeft.HasValue)
        {
            return false;
        }

        double width = Math.Max(1, textRect.Width);
        double height = Math.Max(1, textRect.Height);

        anchorRect = new Rect(
            topLeft.Value,
            new Size(width, height));

        return true;
    }

    /// <summary>
    /// The rectangle comes from the node's own coordinates and is translated from the node to the
    /// target control.
    /// </summary>
    private static bool TryGetDocumentNodeRect(
        TextViewBase view,
        Control targetControl,
        Block block,
        TextPointer cursorPos,
        out Rect anchorRect)
    {
        anchorRect = default;
        DocumentNode? documentNode = view.GetInsertionPositionDocumentNode(block);

        if (documentNode == null)
        {
            return false;
        }

        Rect? nodeRect = documentNode.GetRectFromTextPointer(
            cursorPos, LogicalDirection.Forward);

        if (!nodeRect.HasValue)
        {
            return false;
        }

        Point? topLeft = documentNode.TranslatePoint(
            nodeRect.Value.TopLeft, targetControl);

        if (!topLeft.HasValue)
        {
            return false;
        }

        double width = Math.Max(1, nodeRect.Value.Width);
        double height = Math.Max(1, nodeRect.Value.Height);

        anchorRect = new Rect(
            topLeft.Value,
            new Size(width, height));

        return true;
    }
}
