/*
 * Shows the editor's paragraph alignment as four separate flags and runs one of four alignment
 * actions when a flyout button is clicked. OnApplyTemplate wires the template's toggle buttons to
 * click handlers, and each handler passes its matching EditorActions entry to
 * ExecuteAlignmentAction. After every attempt, whether it succeeds or fails, UpdateState re-reads
 * each alignment action's checked state from the host and writes it into the styled properties the
 * template binds to. Clicks share the _isApplying flag, so only one action runs at a time.
 */
using System;
using Avalonia.Collections;
using Avalonia.Controls.Documents.Primitives.Actions;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace Avalonia.Controls.Documents.Primitives.Toolbar
{
    public class AlignmentFlyoutTool : ActionTool
    {
        public static readonly StyledProperty<bool> IsAlignLeftProperty =
            AvaloniaProperty.Register<AlignmentFlyoutTool, bool>(nameof(IsAlignLeft), true);

        public static readonly StyledProperty<bool> IsAlignCenterProperty =
            AvaloniaProperty.Register<AlignmentFlyoutTool, bool>(nameof(IsAlignCenter), false);

        public static readonly StyledProperty<bool> IsAlignRightProperty =
            AvaloniaProperty.Register<AlignmentFlyoutTool, bool>(nameof(IsAlignRight), false);

        public static readonly StyledProperty<bool> IsAlignJustifyProperty =
            AvaloniaProperty.Register<AlignmentFlyoutTool, bool>(nameof(IsAlignJustify), false);

        /// <summary>
        /// False when there is no host or when no alignment action reports itself checked;
        /// IsAlignLeft is still forced true in those cases, so only this flag tells a real left
        /// alignment apart from the fallback.
        /// </summary>
        public static readonly StyledProperty<bool> IsAlignmentKnownProperty =
            AvaloniaProperty.Register<AlignmentFlyoutTool, bool>(nameof(IsAlignmentKnown), false);

        public static readonly StyledProperty<double> IconOpacityProperty =
            AvaloniaProperty.Register<AlignmentFlyoutTool, double>(nameof(IconOpacity), 1.0);

        public bool IsAlignLeft
        {
            get => GetValue(IsAlignLeftProperty);
            set => SetValue(IsAlignLeftProperty, value);
        }

        public bool IsAlignCenter
        {
            get => GetValue(IsAlignCenterProperty);
            set => SetValue(IsAlignCenterProperty, value);
        }

        public bool IsAlignRight
        {
            get => GetValue(IsAlignRightProperty);
            set => SetValue(IsAlignRightProperty, value);
        }

        public bool IsAlignJustify
        {
            get => GetValue(IsAlignJustifyProperty);
            set => SetValue(IsAlignJustifyProperty, value);
        }

        public bool IsAlignmentKnown
        {
            get => GetValue(IsAlignmentKnownProperty);
            set => SetValue(IsAlignmentKnownProperty, value);
        }

        public double IconOpacity
        {
            get => GetValue(IconOpacityProperty);
            set => SetValue(IconOpacityProperty, value);
        }

        private ToggleButton? _alignLeftButton;
        private ToggleButton? _alignCenterButton;
        private ToggleButton? _alignRightButton;
        private ToggleButton? _alignJustifyButton;
        private Button? _toggleButton;
        /// <summary>
        /// Set while an alignment action is being awaited; ExecuteAlignmentAction ignores further
        /// clicks until the finally block clears it.
        /// </summary>
        private bool _isApplying;

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);

            // Detach from the previous template's buttons first, so a reapplied template neither
            // leaves handlers on old parts nor subscribes the same parts twice.
            if (_alignLeftButton != null)
                _alignLeftButton.Click -= OnAlignLeftClick;
            if (_alignCenterButton != null)
                _alignCenterButton.Click -= OnAlignCenterClick;
            if (_alignRightButton != null)
                _alignRightButton.Click -= OnAlignRightClick;
            if (_alignJustifyButton != null)
                _alignJustifyButton.Click -= OnAlignJustifyClick;

            _alignLeftButton = e.NameScope.Find<ToggleButton>("PART_AlignLeftButton");
            _alignCenterButton = e.NameScope.Find<ToggleButton>("PART_AlignCenterButton");
            _alignRightButton = e.NameScope.Find<ToggleButton>("PART_AlignRightButton");
            _alignJustifyButton = e.NameScope.Find<ToggleButton>("PART_AlignJustifyButton");
            // Not subscribed to; it is kept only so its Flyout can be closed after an action
            // succeeds.
            _toggleButton = e.NameScope.Find<Button>("PART_Button");

            if (_alignLeftButton != null)
                _alignLeftButton.Click += OnAlignLeftClick;
            if (_alignCenterButton != null)
                _alignCenterButton.Click += OnAlignCenterClick;
            if (_alignRightButton != null)
                _alignRightButton.Click += OnAlignRightClick;
            if (_alignJustifyButton != null)
                _alignJustifyButton.Click += OnAlignJustifyClick;
        }

        protected override void UpdateState()
        {
            IsEnabled = EditorHost != null;

            if (EditorHost == null)
            {
                // Without a host the tool is disabled and shows left alignment as a neutral
                // default, marked as not known.
                ApplyAlignmentState(leftChecked: true, centerChecked: false, rightChecked: false, justifyChecked: false);
                SetCurrentValue(IsAlignmentKnownProperty, false);
                SetCurrentValue(IconOpacityProperty, 1.0);
                return;
            }

            var host = EditorHost;
            // An action that is not an IToggleAction counts as unchecked; IsChecked is called only
            // when the pattern matches.
            var leftChecked = EditorActions.AlignLeft is IToggleAction leftToggle && leftToggle.IsChecked(host);
            var centerChecked = EditorActions.AlignCenter is IToggleAction centerToggle && centerToggle.IsChecked(host);
            var rightChecked = EditorActions.AlignRight is IToggleAction rightToggle && rightToggle.IsChecked(host);
            var justifyChecked = EditorActions.AlignJustify is IToggleAction justifyToggle && justifyToggle.IsChecked(host);

            var anyState = leftChecked || centerChecked || rightChecked || justifyChecked;

            // Example: if none of the four report checked, the result is left=true, the rest
            // false, and IsAlignmentKnown=false.
            if (!anyState)
            {
                leftChecked = true;
            }

            SetCurrentValue(IsAlignmentKnownProperty, anyState);
            SetCurrentValue(IconOpacityProperty, 1.0);
            // Flags are written as reported, so more than one can be true if several actions
            // report checked.
            ApplyAlignmentState(leftChecked, centerChecked, rightChecked, justifyChecked);
        }

        private void ApplyAlignmentState(bool leftChecked, bool centerChecked, bool rightChecked, bool justifyChecked)
        {
            SetCurrentValue(IsAlignLeftProperty, leftChecked);
            SetCurrentValue(IsAlignCenterProperty, centerChecked);
            SetCurrentValue(IsAlignRightProperty, rightChecked);
            SetCurrentValue(IsAlignJustifyProperty, justifyChecked);
        }

        /// <summary>
        /// Each click handler is async void and only forwards its own action to
        /// ExecuteAlignmentAction.
        /// </summary>
        private async void OnAlignLeftClick(object? sender, RoutedEventArgs e)
        {
            await ExecuteAlignmentAction(EditorActions.AlignLeft);
        }

        private async void OnAlignCenterClick(object? sender, RoutedEventArgs e)
        {
            await ExecuteAlignmentAction(EditorActions.AlignCenter);
        }

        private async void OnAlignRightClick(object? sender, RoutedEventArgs e)
        {
            await ExecuteAlignmentAction(EditorActions.AlignRight);
        }

        private async void OnAlignJustifyClick(object? sender, RoutedEventArgs e)
        {
            await ExecuteAlignmentAction(EditorActions.AlignJustify);
        }

        /// <summary>
        /// Runs one alignment action against the host, skipping it when there is no host, another
        /// action is in flight, or CanExecute rejects it.
        /// </summary>
        private async System.Threading.Tasks.Task ExecuteAlignmentAction(IEditorAction action)
        {
            if (EditorHost == null)
                return;

            if (_isApplying)
                return;

            if (!action.CanExecute(EditorHost))
                return;

            _isApplying = true;

            try
            {
                await action.ExecuteAsync(EditorHost);

                // The flyout is hidden only after the await completes without throwing, and only
                // when the button's flyout is a Flyout.
                if (_toggleButton?.Flyout is Flyout flyout)
                {
                    flyout.Hide();
                }
            }
            catch (Exception)
            {
                // A failed action is not rethrown from the click handlers; the flyout stays open.
            }
            finally
            {
                // Clearing the flag and refreshing in finally means a failed action still
                // re-enables clicks and resyncs the flags to the editor's actual alignment.
                _isApplying = false;
                UpdateState();
            }
        }
    }
}
