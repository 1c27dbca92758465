namespace QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers
{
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
}
