/*
 * Edits the border of the block at the editor's caret: which sides carry a border and how thick it
 * is. Two styled properties, SelectedSides and SelectedThickness, link three places: the
 * template's side toggles and thickness combo, the current block's BorderThickness, and
 * ApplyBorderConfiguration, which writes them back to the block inside an undo unit. Host
 * selection, read-only and content events pull the block's border into the properties. Property
 * changes push values into the template parts, and user changes to the parts set the properties
 * and apply them. The _isFlyoutSyncing flag breaks the loops this would create by making handlers
 * return early while code is setting values.
 */
using System;
using Avalonia.Collections;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Undo;
using Avalonia.Controls.Primitives;
using Avalonia.Input;

namespace Avalonia.Controls.Documents.Primitives.Toolbar
{
    public class BorderFlyoutTool : ActionTool
    {
        /// <summary>
        /// Default 1.0, which is also the fallback SyncSelectionFromHost uses when the current
        /// block has no border.
        /// </summary>
        public static readonly StyledProperty<double> SelectedThicknessProperty =
            AvaloniaProperty.Register<BorderFlyoutTool, double>(nameof(SelectedThickness), 1.0);

        public static readonly StyledProperty<EditorBorderSides> SelectedSidesProperty =
            AvaloniaProperty.Register<BorderFlyoutTool, EditorBorderSides>(nameof(SelectedSides), EditorBorderSides.All);

        public BorderFlyoutTool()
        {
            // Built on ApplyBorderConfiguration, which checks the host, read-only state and block
            // itself, so invoking it when nothing applies changes nothing.
            ApplyBorderConfigurationCommand = new RelayCommand(ApplyBorderConfiguration, null);
        }

        public System.Windows.Input.ICommand ApplyBorderConfigurationCommand { get; }

        public double SelectedThickness
        {
            get => GetValue(SelectedThicknessProperty);
            set => SetValue(SelectedThicknessProperty, value);
        }

        public EditorBorderSides SelectedSides
        {
            get => GetValue(SelectedSidesProperty);
            set => SetValue(SelectedSidesProperty, value);
        }

        /// <summary>
        /// True while properties or template parts are being set from code; ToggleSide, the combo
        /// handler, SyncSelectionFromHost and ApplyBorderConfiguration all return early while it is
        /// set.
        /// </summary>
        private bool _isFlyoutSyncing;
        private ToggleButton? _leftSideButton;
        private ToggleButton? _topSideButton;
        private ToggleButton? _rightSideButton;
        private ToggleButton? _bottomSideButton;
        private ComboBox? _thicknessCombo;

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            // Pushes property changes into the template parts; the Update methods set the sync
            // flag so the parts' own change events do not apply the value again.
            if (change.Property == SelectedSidesProperty)
            {
                UpdateSidesVisualState();
            }

            if (change.Property == SelectedThicknessProperty)
            {
                UpdateThicknessVisualState();
            }
        }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);

            _leftSideButton = e.NameScope.Find<ToggleButton>("PART_LeftSide");
            _topSideButton = e.NameScope.Find<ToggleButton>("PART_TopSide");
            _rightSideButton = e.NameScope.Find<ToggleButton>("PART_RightSide");
            _bottomSideButton = e.NameScope.Find<ToggleButton>("PART_BottomSide");
            _thicknessCombo = e.NameScope.Find<ComboBox>("PART_ThicknessCombo");

            RegisterSideButton(_leftSideButton, EditorBorderSides.Left);
            RegisterSideButton(_topSideButton, EditorBorderSides.Top);
            RegisterSideButton(_rightSideButton, EditorBorderSides.Right);
            RegisterSideButton(_bottomSideButton, EditorBorderSides.Bottom);

            if (_thicknessCombo != null)
            {
                // A SelectedItem that is not a double, such as null, is ignored; a real pick sets
                // the thickness and applies it right away.
                _thicknessCombo.SelectionChanged += (_, _) =>
                {
                    if (_isFlyoutSyncing)
                    {
                        return;
                    }

                    if (_thicknessCombo.SelectedItem is double thickness)
                    {
                        SetCurrentValue(SelectedThicknessProperty, thickness);
                        ApplyBorderConfiguration();
                    }
                };
            }

            // Pull the block's current border first, so the newly found parts show it rather than
            // the defaults.
            SyncSelectionFromHost();
            UpdateSidesVisualState();
            UpdateThicknessVisualState();
        }

        private void RegisterSideButton(ToggleButton? toggleButton, EditorBorderSides side)
        {
            if (toggleButton == null)
            {
                return;
            }

            // A null IsChecked counts as unchecked because only true compares equal.
            toggleButton.IsCheckedChanged += (_, _) =>
            {
                ToggleSide(side, toggleButton.IsChecked == true);
            };
        }

        private void ToggleSide(EditorBorderSides side, bool isChecked)
        {
            if (_isFlyoutSyncing)
            {
                return;
            }

            var current = SelectedSides;
            // Example: with All selected, unchecking Top clears that bit; checking a side that is
            // already set leaves the value unchanged and returns without touching the block.
            var updated = isChecked ? current | side : current & ~side;

            if (updated == current)
            {
                return;
            }

            SetCurrentValue(SelectedSidesProperty, updated);
            ApplyBorderConfiguration();
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);

            // The host is cast to IInteractiveTextHost for its selection and content events; all
            // three subscriptions lead to SyncSelectionFromHost.
            if (EditorHost != null)
            {
                ((IInteractiveTextHost)EditorHost).SelectionChanged += OnEditorStateChanged;
                EditorHost.IsReadOnlyChanged += OnEditorStateChanged;
                ((IInteractiveTextHost)EditorHost).ContentChanged += OnEditorStateChanged;
            }

            UpdateState();
        }

        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnDetachedFromVisualTree(e);

            // Mirrors the subscriptions made in OnAttachedToVisualTree with the same handler, so a
            // detached tool stops reacting to this host.
            if (EditorHost != null)
            {
                ((IInteractiveTextHost)EditorHost).SelectionChanged -= OnEditorStateChanged;
                EditorHost.IsReadOnlyChanged -= OnEditorStateChanged;
                ((IInteractiveTextHost)EditorHost).ContentChanged -= OnEditorStateChanged;
            }
        }

        /// <summary>
        /// Only re-reads the border; the enabled state is refreshed through UpdateState, not here.
        /// </summary>
        private void OnEditorStateChanged(object? sender, EventArgs e)
        {
            SyncSelectionFromHost();
        }

        protected override void UpdateState()
        {
            var host = EditorHost;
            // Enabled only when a writable host has a current block, the same conditions
            // ApplyBorderConfiguration checks.
            IsEnabled = host != null
                && !host.IsReadOnly
                && host.GetCurrentBlock() != null;
        }

        private void UpdateSidesVisualState()
        {
            // All four side parts are required; if any one is missing, none are updated.
            if (_leftSideButton == null || _topSideButton == null || _rightSideButton == null || _bottomSideButton == null)
            {
                return;
            }

            try
            {
                _isFlyoutSyncing = true;
                _leftSideButton.IsChecked = SelectedSides.HasFlag(EditorBorderSides.Left);
                _topSideButton.IsChecked = SelectedSides.HasFlag(EditorBorderSides.Top);
                _rightSideButton.IsChecked = SelectedSides.HasFlag(EditorBorderSides.Right);
                _bottomSideButton.IsChecked = SelectedSides.HasFlag(EditorBorderSides.Bottom);
            }
            finally
            {
                _isFlyoutSyncing = false;
            }
        }

        private void UpdateThicknessVisualState()
        {
            if (_thicknessCombo == null)
            {
                return;
            }

            try
            {
                _isFlyoutSyncing = true;
                _thicknessCombo.SelectedItem = SelectedThickness;
            }
            finally
            {
                _isFlyoutSyncing = false;
            }
        }

        private void SyncSelectionFromHost()
        {
            // Skipped while code is setting values or an apply is running, so a host event that
            // arrives during ApplyBorderConfiguration's write does not overwrite the selection
            // being applied.
            if (_isFlyoutSyncing || EditorHost == null)
            {
                return;
            }

            try
            {
                _isFlyoutSyncing = true;
                var block = EditorHost.GetCurrentBlock();
                if (block == null)
                {
                    return;
                }

                var thickness = block.GetValue(Block.BorderThicknessProperty);
                // The thickest side becomes the selected thickness. Example: Thickness(0,2,0,3)
                // gives 3 and sides Top|Bottom; an all-zero border gives thickness 1 and sides
                // None.
                var maxThickness = Math.Max(Math.Max(thickness.Left, thickness.Top), Math.Max(thickness.Right, thickness.Bottom));

                SetCurrentValue(SelectedThicknessProperty, maxThickness > 0 ? maxThickness : 1);
                SetCurrentValue(SelectedSidesProperty, ResolveSides(thickness));
            }
            finally
            {
                _isFlyoutSyncing = false;
            }
        }

        /// <summary>
        /// Each side with a positive width counts as bordered; zero or negative widths do not.
        /// </summary>
        private EditorBorderSides ResolveSides(Thickness thickness)
        {
            var sides = EditorBorderSides.None;
            if (thickness.Left > 0) sides |= EditorBorderSides.Left;
            if (thickness.Top > 0) sides |= EditorBorderSides.Top;
            if (thickness.Right > 0) sides |= EditorBorderSides.Right;
            if (thickness.Bottom > 0) sides |= EditorBorderSides.Bottom;
            return sides;
        }

        public void ApplyBorderConfiguration()
        {
            // Does nothing while syncing, without a host, when the host is read-only, or when the
            // caret is in no block.
            if (_isFlyoutSyncing || EditorHost == null || EditorHost.IsReadOnly)
            {
                return;
            }

            var block = EditorHost.GetCurrentBlock();
            if (block == null)
            {
                return;
            }

            var thickness = GetThickness(SelectedSides, SelectedThickness);

            // An undo unit is opened only when the host is a RichTextEditor; otherwise transaction
            // is null, using skips disposal, and the change is made without undo grouping.
            var undoManager = (EditorHost as RichTextEditor)?.UndoManager;
            var transaction = undoManager?.BeginUndoUnit("Configure Block Border");

            try
            {
                _isFlyoutSyncing = true;

                using (transaction)
                {
                    block.SetValue(Block.BorderThicknessProperty, thickness);

                    // When every side is zero or less, the brush is cleared too, so the block
                    // keeps no leftover border colour.
                    if (thickness.Left <= 0 && thickness.Top <= 0 && thickness.Right <= 0 && thickness.Bottom <= 0)
                    {
                        block.ClearValue(Block.BorderBrushProperty);
                    }
                }
            }
            finally
            {
                _isFlyoutSyncing = false;
            }
        }

        /// <summary>
        /// Selected sides get the chosen width and the rest get zero. Example: Left|Top with 2
        /// gives Thickness(2,2,0,0).
        /// </summary>
        private Thickness GetThickness(EditorBorderSides sides, double thickness)
        {
            return new Thickness(
                sides.HasFlag(EditorBorderSides.Left) ? thickness : 0,
                sides.HasFlag(EditorBorderSides.Top) ? thickness : 0,
                sides.HasFlag(EditorBorderSides.Right) ? thickness : 0,
                sides.HasFlag(EditorBorderSides.Bottom) ? thickness : 0);
        }

    }
}
