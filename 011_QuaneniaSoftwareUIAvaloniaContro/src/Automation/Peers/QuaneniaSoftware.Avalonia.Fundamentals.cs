namespace QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers
{
    /// <summary>
    /// Automation peer that presents the prompt's button row as a group of buttons.
    /// </summary>
    public class UserPromptButtonItemsControlAutomationPeer : global::Avalonia.Automation.Peers.ItemsControlAutomationPeer
    {
        public UserPromptButtonItemsControlAutomationPeer(global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.UserPromptButtonItemsControl owner) : base(owner) { }

        protected override string GetLocalizedControlTypeCore()
        {
            return "buttons";
        }
    }

    public class UserPromptControlAutomationPeer : global::Avalonia.Automation.Peers.ControlAutomationPeer, global::Avalonia.Automation.Provider.IExpandCollapseProvider, global::Avalonia.Automation.Provider.IToggleProvider
    {
        public UserPromptControlAutomationPeer(global::QuaneniaSoftware.UI.Avalonia.Controls.UserPromptControl owner) : base(owner) { }

        public void Collapse()
        {
            // Automation clients expect ElementNotEnabledException when they act on a disabled
            // element, rather than a silent no-op.
            if (!IsEnabled())
                throw new global::Avalonia.Automation.ElementNotEnabledException();

            if (Owner is global::QuaneniaSoftware.UI.Avalonia.Controls.UserPromptControl control)
                control.IsExpanded = false;
        }

        public void Expand()
        {
            if (!IsEnabled())
                throw new global::Avalonia.Automation.ElementNotEnabledException();

            if (Owner is global::QuaneniaSoftware.UI.Avalonia.Controls.UserPromptControl control)
                control.IsExpanded = true;
        }

        public global::Avalonia.Automation.ExpandCollapseState ExpandCollapseState
        {
            get
            {
                if (Owner is global::QuaneniaSoftware.UI.Avalonia.Controls.UserPromptControl control)
                {
                    return control.IsExpanded
                        ? global::Avalonia.Automation.ExpandCollapseState.Expanded
                        : global::Avalonia.Automation.ExpandCollapseState.Collapsed;
                }
                // When the owner is not a UserPromptControl, the peer reports Collapsed.
                return global::Avalonia.Automation.ExpandCollapseState.Collapsed;
            }
        }

        /// <summary>
        /// Expanding reveals content within the prompt, not a menu.
        /// </summary>
        bool global::Avalonia.Automation.Provider.IExpandCollapseProvider.ShowsMenu => false;

        public void Toggle()
        {
            if (!IsEnabled())
                throw new global::Avalonia.Automation.ElementNotEnabledException();

            if (Owner is global::QuaneniaSoftware.UI.Avalonia.Controls.UserPromptControl control)
                control.IsChecked = !control.IsChecked;
        }

        public global::Avalonia.Automation.Provider.ToggleState ToggleState
        {
            get
            {
                if (Owner is global::QuaneniaSoftware.UI.Avalonia.Controls.UserPromptControl control)
                {
                    return control.IsChecked
                        ? global::Avalonia.Automation.Provider.ToggleState.On
                        : global::Avalonia.Automation.Provider.ToggleState.Off;
                }
                // Indeterminate is reported only when the owner is not a UserPromptControl.
                return global::Avalonia.Automation.Provider.ToggleState.Indeterminate;
            }
        }

        protected override global::Avalonia.Automation.Peers.AutomationControlType GetAutomationControlTypeCore()
        {
            return global::Avalonia.Automation.Peers.AutomationControlType.Pane;
        }

        protected override string GetClassNameCore()
        {
            // The runtime type name is used, so subclasses report their own class name.
            return Owner.GetType().Name;
        }

        protected override string GetLocalizedControlTypeCore()
        {
            return "user prompt control";
        }

        protected override object GetProviderCore(global::System.Type providerType)
        {
            if (Owner is global::QuaneniaSoftware.UI.Avalonia.Controls.UserPromptControl control)
            {
                // Returning null hides the pattern, so screen readers offer expand and collapse
                // only when the control can expand.
                if (providerType == typeof(global::Avalonia.Automation.Provider.IExpandCollapseProvider) && !control.CanExpand)
                    return null;
                // The toggle pattern is exposed only when there is check box content to toggle.
                if (providerType == typeof(global::Avalonia.Automation.Provider.IToggleProvider) && !control.HasCheckBoxContent)
                    return null;
            }
            return base.GetProviderCore(providerType);
        }
    }

    public class UserPromptWindowAutomationPeer : global::Avalonia.Automation.Peers.WindowAutomationPeer
    {
        public UserPromptWindowAutomationPeer(global::QuaneniaSoftware.UI.Avalonia.Controls.UserPromptWindow owner) : base(owner) { }

        protected override string GetClassNameCore()
        {
            return Owner.GetType().Name;
        }
    }

    public class WindowControlAutomationPeer : global::Avalonia.Automation.Peers.ContentControlAutomationPeer
    {
        public WindowControlAutomationPeer(global::QuaneniaSoftware.UI.Avalonia.Controls.WindowControl owner) : base(owner) { }

        protected override global::Avalonia.Automation.Peers.AutomationControlType GetAutomationControlTypeCore()
        {
            return global::Avalonia.Automation.Peers.AutomationControlType.Window;
        }

        protected override string GetClassNameCore()
        {
            return Owner.GetType().Name;
        }

        protected override string GetLocalizedControlTypeCore()
        {
            return "windowcontrol";
        }

        protected override string GetNameCore()
        {
            // A non-empty Title becomes the accessible name. A null or empty Title falls back to
            // the base name.
            var title = (Owner as global::QuaneniaSoftware.UI.Avalonia.Controls.WindowControl)?.Title;
            if (!string.IsNullOrEmpty(title))
                return title;
            return base.GetNameCore();
        }

        /// <summary>
        /// The control is reported as both a content and a control element, so it appears in both
        /// automation views.
        /// </summary>
        protected override bool IsContentElementCore()
        {
            return true;
        }

        protected override bool IsControlElementCore()
        {
            return true;
        }
    }
}
namespace QuaneniaSoftware.UI.Avalonia.Animation
{
    /// <summary>
    /// Runs one property animation at a time on a control. A new run cancels the previous one.
    /// </summary>
    internal class AnimationRunner
    {
        private global::System.Threading.CancellationTokenSource? cancellationTokenSource;

        public async global::System.Threading.Tasks.Task RunAsync(global::Avalonia.Controls.Control animationTarget, global::System.Collections.Generic.IEnumerable<global::Avalonia.Styling.Setter> fromSetters, global::System.Collections.Generic.IEnumerable<global::Avalonia.Styling.Setter> toSetters, global::System.Nullable<global::System.TimeSpan> duration = default, global::Avalonia.Animation.Easings.Easing? easing = null)
        {
            // FillMode.Forward keeps the final key frame's values on the target after the
            // animation ends, so the properties do not snap back.
            var animation = new global::Avalonia.Animation.Animation
            {
                FillMode = global::Avalonia.Animation.FillMode.Forward
            };

            // With animations disabled, Duration and Easing stay at their defaults and the
            // explicit duration and easing arguments are ignored.
            if (global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeProperties.GetIsAnimationEnabled(animationTarget))
            {
                animation.Duration = duration ?? AnimationSettings.Instance.ValueChangeDuration;
                animation.Easing = easing ?? AnimationSettings.Instance.ValueChangeEasing;
            }

            // Either setter list may be null. With only the end frame present, the animation
            // starts from the target's current values.
            if (fromSetters != null)
            {
                var fromKeyFrame = new global::Avalonia.Animation.KeyFrame { Cue = new global::Avalonia.Animation.Cue(0d) };
                fromKeyFrame.Setters.AddRange(fromSetters);
                animation.Children.Add(fromKeyFrame);
            }

            if (toSetters != null)
            {
                var toKeyFrame = new global::Avalonia.Animation.KeyFrame { Cue = new global::Avalonia.Animation.Cue(1d) };
                toKeyFrame.Setters.AddRange(toSetters);
                animation.Children.Add(toKeyFrame);
            }

            // Cancelling the earlier source stops any animation this runner still has in flight,
            // so only the latest call drives the target. The old source is replaced without being
            // disposed.
            cancellationTokenSource?.Cancel();
            cancellationTokenSource = new global::System.Threading.CancellationTokenSource();
            var cancellationToken = cancellationTokenSource.Token;

            // The await returns when the animation finishes or is cancelled by a later call.
            await animation.RunAsync(animationTarget, cancellationToken);
        }
    }
}
namespace QuaneniaSoftware.UI.Avalonia.Images
{
    /// <summary>
    /// A 48 by 48 vector logo. Its drawing is defined in the matching XAML file.
    /// </summary>
    public class FundamentalsLogo48 : global::Avalonia.Media.DrawingImage
    {
        public FundamentalsLogo48(global::System.IServiceProvider? serviceProvider = default(global::System.IServiceProvider))
        {
            // Loads the XAML drawing into this instance. The service provider may be null.
            global::Avalonia.Markup.Xaml.AvaloniaXamlLoader.Load(serviceProvider, this);
        }
    }
}
