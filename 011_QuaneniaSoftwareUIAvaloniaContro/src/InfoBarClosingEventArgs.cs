using Avalonia.Interactivity;

namespace QuaneniaSoftware.UI.Avalonia.Controls
{
    /// <summary>
    /// Provides data for the <see cref="InfoBar.Closing"/> event.
    /// </summary>
    public class InfoBarClosingEventArgs : CancelRoutedEventArgs
    {
        /// <summary>
        /// The reason is fixed at construction and has no setter, so every handler of one Closing
        /// event sees the same value even when an earlier handler cancels.
        /// </summary>
        private readonly InfoBarCloseReason reason;

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoBarClosingEventArgs"/> class.
        /// </summary>
        /// <param name="reason">The reason the info bar is being closed.</param>
        public InfoBarClosingEventArgs(InfoBarCloseReason reason)
        {
            this.reason = reason;
        }

        /// <summary>
        /// Gets the reason the info bar is being closed.
        /// </summary>
        /// <value>
        /// One of the <see cref="InfoBarCloseReason"/> values that specifies the reason the info bar is being closed.
        /// </value>
        public InfoBarCloseReason Reason => reason;
    }
}
