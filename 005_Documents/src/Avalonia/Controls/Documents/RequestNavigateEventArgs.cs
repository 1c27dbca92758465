using System;
using Avalonia.Interactivity;
using Avalonia.Threading;

namespace Avalonia.Controls.Documents
{
    /// <summary>
    /// Provides data for the RequestNavigate event.
    /// </summary>
    public class RequestNavigateEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RequestNavigateEventArgs"/> class.
        /// </summary>
        /// <param name="uri">
        /// The <see cref="Uri"/> to navigate to.
        /// </param>
        public RequestNavigateEventArgs(Uri uri) : base(RichHyperlink.RequestNavigateEvent)
        {
            // A null URI is rejected at construction, so Uri is never null.
            Uri = uri ?? throw new ArgumentNullException(nameof(uri));
        }

        /// <summary>
        /// Gets the <see cref="Uri"/> to navigate to.
        /// </summary>
        public Uri Uri { get; }
    }
}
