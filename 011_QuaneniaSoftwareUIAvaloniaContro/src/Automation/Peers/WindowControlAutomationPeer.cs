/*
 * Exposes a WindowControl to UI automation as a Window-type control and content element, named by
 * its Title and falling back to the base content-control name.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers
{
    public class WindowControlAutomationPeer : global::Avalonia.Automation.Peers.ContentControlAutomationPeer
    {
        public WindowControlAutomationPeer(global::QuaneniaSoftware.UI.Avalonia.Controls.WindowControl owner) : base(owner) { }

        protected override global::Avalonia.Automation.Peers.AutomationControlType GetAutomationControlTypeCore()
        {
            return global::Avalonia.Automation.Peers.AutomationControlType.Window;
        }

        protected override string GetClassNameCore()
        {
            // The runtime type is used, so a subclass of WindowControl reports its own class name.
            return Owner.GetType().Name;
        }

        protected override string GetLocalizedControlTypeCore()
        {
            return "windowcontrol";
        }

        protected override string GetNameCore()
        {
            var title = (Owner as global::QuaneniaSoftware.UI.Avalonia.Controls.WindowControl)?.Title;
            // A null or empty title falls through to the base name rather than giving an empty
            // automation name.
            if (!string.IsNullOrEmpty(title))
                return title;
            return base.GetNameCore();
        }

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
