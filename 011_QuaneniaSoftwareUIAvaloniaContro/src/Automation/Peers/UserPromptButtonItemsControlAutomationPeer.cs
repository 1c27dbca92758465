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
}
