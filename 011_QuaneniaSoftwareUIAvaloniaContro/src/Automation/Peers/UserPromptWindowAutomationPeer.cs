/*
 * Exposes a UserPromptWindow to UI automation as a window peer, reporting the owner's runtime type
 * name as its class name.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers
{
    public class UserPromptWindowAutomationPeer : global::Avalonia.Automation.Peers.WindowAutomationPeer
    {
        public UserPromptWindowAutomationPeer(global::QuaneniaSoftware.UI.Avalonia.Controls.UserPromptWindow owner) : base(owner) { }

        protected override string GetClassNameCore()
        {
            return Owner.GetType().Name;
        }
    }
}
