using System;
using System.Linq.Expressions;
using Avalonia;
using Avalonia.Input;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
using Avalonia.Threading;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents an auto-hide popup object.
	/// </summary>
	class AutoHidePopup
	{
		private readonly DockHost dockHost;
		private Boolean isBrowseHandlingDisabled;
		private DispatcherTimer closeTimer;
		private DispatcherTimer openTimer;
		private ToolWindow pendingToolWindow;

		/// <summary>
		/// Initializes a new <see cref="AutoHidePopup" /> instance.
		/// </summary>
		/// <param name="dockHost">The <see cref="DockHost" /> to which the popup is bound.</param>
		public AutoHidePopup(DockHost dockHost)
		{
			// Check for argument nulls
			if (dockHost == null)
				throw new ArgumentNullException("dockHost");

			// Store parameters in fields
			this.dockHost = dockHost;
		}

		private void OnCloseTimerTick(object sender, Object e)
		{
			// Stop further attempts to invoke close
			StopCloseTimer();

			// Skip code if no auto-hide popup is open or popup handling is disabled
			if ((dockHost.IsAutoHidePopupOpen) && !this.isBrowseHandlingDisabled)
			{
				// Check if a different tool window is pending
				if ((this.pendingToolWindow == null) ||
					(dockHost.AutoHidePopupToolWindow != this.pendingToolWindow))
				{
					if (!dockHost.IsAutoHidePopupFocusWithin())
						dockHost.CloseAutoHidePopup(false, false);
				}
			}
		}

		private void OnOpenTimerTick(object sender, Object e)
		{
			// Stop further attempts to invoke open
			StopOpenTimer();

			// Activate pending tool window
			this.pendingToolWindow?.Activate(false);
		}

		private Double GetCloseDelay()
		{
			// Resolve the reasonable closing delta for a dock site
			DockSite dockSite = dockHost.DockSite;
			if (dockSite == null)
				return 500;  // Default
			// Delays are kept at 100 ms or more; with no dock site the defaults are 500 ms to
			// close and 200 ms to open.
			return Double.Max(100, dockSite.AutoHidePopupCloseDelay);
		}

		private Double GetOpenDelay()
		{
			// Resolve the reasonable opening delta for a dock site
			DockSite dockSite = dockHost.DockSite;
			if (dockSite == null)
				return 200;  // Default
			return Double.Max(100, dockSite.AutoHidePopupOpenDelay);
		}

		private void StartCloseTimer()
		{
			if (this.closeTimer == null)
			{
				this.closeTimer = new DispatcherTimer();
				this.closeTimer.Tick += this.OnCloseTimerTick;
			}
			// A close timer that is already running is not restarted, so repeated close requests
			// do not push the close further out.
			if (!this.closeTimer.IsEnabled)
			{
				this.closeTimer.Interval = TimeSpan.FromMilliseconds(this.GetCloseDelay());
				this.closeTimer.Start();
			}
		}

		private void StartOpenTimer()
		{
			// Begin with timed open
			StopOpenTimer();
			if (this.openTimer == null)
			{
				this.openTimer = new DispatcherTimer();
				this.openTimer.Tick += this.OnOpenTimerTick;
			}
			this.openTimer.Interval = TimeSpan.FromMilliseconds(this.GetOpenDelay());
			this.openTimer.Start();
		}

		private void StopCloseTimer()
		{
			this.closeTimer?.Stop();
		}

		private void StopOpenTimer()
		{
			this.openTimer?.Stop();
		}

		/// <summary>
		/// Disables the auto-hide popup browse handling.
		/// </summary>
		public void DisableBrowseHandling()
		{
			this.isBrowseHandlingDisabled = true;
			if (dockHost.IsAutoHidePopupOpen)
			{
				// Stop further attempts to invoke close
				StopCloseTimer();
			}
		}

		/// <summary>
		/// Enables the auto-hide popup browse handling.
		/// </summary>
		public void EnableBrowseHandling()
		{
			this.isBrowseHandlingDisabled = false;
			if ((dockHost != null) &&
				(dockHost.IsAutoHidePopupOpen) && 
				(dockHost.DockSite != null) && 
				(!dockHost.IsAutoHidePopupFocusWithin()))
			{
				StartCloseTimer();
			}
		}

		/// <summary>
		/// Enqueues a request to open.
		/// </summary>
		/// <param name="toolWindow">The <see cref="ToolWindow" /> for the popup to select.</param>
		/// <param name="ignoreDelay">Indicates whether to ignore the open delay.</param>
		public void QueueOpen(ToolWindow toolWindow, Boolean ignoreDelay)
		{
			// Re-enable browse handling
			this.isBrowseHandlingDisabled = false;

			// Disable close delta
			if ((toolWindow != null) && (dockHost.AutoHidePopupToolWindow == toolWindow))
			{
				// Stop further attempts to invoke close
				StopCloseTimer();
			}

			// Check for a valid tool window and dock site
			if ((toolWindow != null) && (dockHost.DockSite != null))
			{
				if ((ignoreDelay) || (dockHost.DockSite.AutoHidePopupOpensOnMouseHover))
				{
					// Start timed open
					if (dockHost.AutoHidePopupToolWindow != toolWindow)
					{
						this.pendingToolWindow = toolWindow;
						StartOpenTimer();
						// The open is queued only if it is immediate or opens on hover; in every other
						// case, including a popup that already shows this window, any pending open is
						// cancelled.
						return;
					}
				}
			}
			
			this.pendingToolWindow = null;
			StopOpenTimer();
		}

		/// <summary>
		/// Enqueues a request to close.
		/// </summary>
		/// <param name="toolWindow">The <see cref="ToolWindow" /> that is losing activation.</param>
		/// <param name="ignoreDelay">Indicates whether to ignore the delay.</param>
		public void QueueClose(ToolWindow toolWindow, Boolean ignoreDelay)
		{
			// Re-enable browse handling
			this.isBrowseHandlingDisabled = false;
			this.pendingToolWindow = null;

			// Stop further attempts to invoke open
			StopOpenTimer();

			// Check if popup is open
			if ((dockHost != null) &&
				(dockHost.IsAutoHidePopupOpen) &&
				(dockHost.DockSite != null) &&
				(!dockHost.IsAutoHidePopupFocusWithin()))
			{
				// Invoke delta, but allow for browse logic to cancel hide
				if ((ignoreDelay) || (dockHost.DockSite.AutoHidePopupOpensOnMouseHover) || ((toolWindow != null) && (!toolWindow.IsActive)))
				{
					StartCloseTimer();
				}
			}
		}
	}
}
