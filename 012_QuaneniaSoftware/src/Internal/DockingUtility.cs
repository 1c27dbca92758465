using QuaneniaSoftware.Logging;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
using Avalonia;
using Avalonia.Controls;
using System;

namespace QuaneniaSoftware.Internal
{
	/// <summary>Manages common docking behaviors for all <see cref="DockHost"/> features.</summary>
	internal abstract partial class DockingUtility : upK
	{
		protected internal readonly Logger logger;
		private DockHost dockHost;

		/// <summary>Initializes a new instance of the DockingUtility class.</summary>
		/// <param name="dockHost">The dock host.</param>
		protected DockingUtility(DockHost dockHost)
		{
			// The logger is created for the runtime type, so entries name the concrete subclass.
			this.logger = LoggerFactory.DefaultInstance.CreateLogger(this.GetType());

			// This goes through the setter, so the host's event subscriptions are made right away.
			this.DockHost = dockHost ?? throw new ArgumentNullException(nameof(dockHost));
		}

		private void OnCloseFlyoutsRequested(object sender, EventArgs e)
		{
			this.CloseFlyouts();
		}

		private void OnDeactivateMenuKeyRequested(object sender, EventArgs e)
		{
			this.DeactivateMenuKey();
		}

		private void OnDockSiteChanged(object sender, rl7 e)
		{
			this.HandleDockSiteChanged(e);
		}

		private void OnDeactivateMenuEscapeRequested(object sender, EventArgs e)
		{
			this.DeactivateMenuEscape();
		}

		private void OnDeactivateAccessKeysRequested(object sender, EventArgs e)
		{
			this.DeactivateAccessKeys();
		}

		private void OnDeactivateToolTipsRequested(object sender, EventArgs e)
		{
			this.DeactivateToolTips();
		}

		/// <summary>Gets the <see cref="DockHost"/>.</summary>
		/// <value>The <see cref="DockHost"/>.</value>
		public DockHost DockHost
		{
			get { return this.dockHost; }
			protected set
			{
				// If the same host is assigned again, the code returns early so handlers are not
				// attached twice.
				if (this.dockHost == value)
					return;

				// Handlers must be removed from the old host before the field changes, or the old
				// host would keep this instance alive and keep calling it.
				if (this.dockHost != null)
				{
					this.dockHost.YfO(new EventHandler(this.OnCloseFlyoutsRequested));
					this.dockHost.Ofk(new EventHandler(this.OnDeactivateMenuKeyRequested));
					this.dockHost.wfY -= new EventHandler<rl7>(this.OnDockSiteChanged);
					this.dockHost.NfK(new EventHandler(this.OnDeactivateMenuEscapeRequested));
					this.dockHost.NfE(new EventHandler(this.OnDeactivateAccessKeysRequested));
					this.dockHost.cfB(new EventHandler(this.OnDeactivateToolTipsRequested));
				}

				this.dockHost = value;

				if (this.dockHost != null)
				{
					this.dockHost.hfj(new EventHandler(this.OnCloseFlyoutsRequested));
					this.dockHost.ffb(new EventHandler(this.OnDeactivateMenuKeyRequested));
					this.dockHost.wfY += new EventHandler<rl7>(this.OnDockSiteChanged);
					this.dockHost.IfR(new EventHandler(this.OnDeactivateMenuEscapeRequested));
					this.dockHost.LfF(new EventHandler(this.OnDeactivateAccessKeysRequested));
					this.dockHost.LfJ(new EventHandler(this.OnDeactivateToolTipsRequested));
				}
			}
		}

		/// <summary>Gets the dock site of the <see cref="DockHost"/>.</summary>
		/// <value>The dock site, or null.</value>
		public DockSite DockSite => this.DockHost?.DockSite;

		/// <summary>Restricts the <see cref="Rect"/> within another <see cref="Rect"/>.</summary>
		/// <param name="bounds">The source <see cref="Rect"/> to restrict.</param>
		/// <param name="otherBounds">The outer <see cref="Rect"/> bounding the source.</param>
		/// <param name="minOffset">The minimum offset.</param>
		public static Rect EnforceBounds(Rect bounds, Rect otherBounds, double minOffset)
		{
			// A bounding area with zero or negative size leaves the bounds unchanged.
			if ((otherBounds.Width > 0) && (otherBounds.Height > 0))
			{
				// Limit offset to minimum
				minOffset = Math.Max(20, minOffset);

				// Right side
				if (bounds.Right > otherBounds.Right)
				{
					// Crosses right side
					if (bounds.Left < otherBounds.Right)
					{
						// Left side could be pushed beyond
						if (bounds.Left + minOffset > otherBounds.Right)
							bounds = bounds.WithX(bounds.X + (otherBounds.Right - bounds.Left - minOffset));
					}

					// Push bounds back inside
					else
						bounds = bounds.WithX(bounds.X + (otherBounds.Right - bounds.Right));
				}

				// Left side
				if (bounds.Left < otherBounds.Left)
				{
					// Crosses left side
					if (bounds.Right > otherBounds.Left)
					{
						// Right side could be pushed beyond
						if (bounds.Right - minOffset < otherBounds.Left)
							bounds = bounds.WithX(bounds.X + (otherBounds.Left - bounds.Right + minOffset));
					}

					// Push bounds back inside
					else
						bounds = bounds.WithX(bounds.X + (otherBounds.Left - bounds.Left));
				}

				// Bottom
				if (bounds.Bottom > otherBounds.Bottom)
				{
					// Crosses bottom
					if (bounds.Top < otherBounds.Bottom)
					{
						// Top could be pushed beyond
						if (bounds.Top + minOffset > otherBounds.Bottom)
							bounds = bounds.WithY(bounds.Y + (otherBounds.Bottom - bounds.Top - minOffset));
					}

					// Push bounds back inside
					else
						bounds = bounds.WithY(bounds.Y + (otherBounds.Bottom - bounds.Bottom));
				}

				// Top
				if (bounds.Top < otherBounds.Top)
				{
					// Crosses top
					if (bounds.Bottom > otherBounds.Top)
					{
						// Bottom could be pushed beyond
						if (bounds.Bottom - minOffset < otherBounds.Top)
							bounds = bounds.WithY(bounds.Y + (otherBounds.Top - bounds.Bottom + minOffset));
					}

					// Push bounds back inside
					else
						bounds = bounds.WithY(bounds.Y + (otherBounds.Top - bounds.Top));
				}
			}

			return bounds;
		}

		/// <summary>Gets the <see cref="Window"/> object that contains the <see cref="DockHost"/>.</summary>
		/// <value>
		/// The <see cref="Window"/> object that contains the
		/// <see cref="QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockHost"/>.
		/// </value>
		public virtual Window ParentWindow
		{
			// The base returns null. Subclasses supply the hosting window when one exists.
			get { return null; }
		}

		/// <summary>
		/// Gets the <see cref="FloatingWindowControl"/> object that contains the
		/// <see cref="DockHost"/>.
		/// </summary>
		/// <value>
		/// The <see cref="FloatingWindowControl"/> object that contains the
		/// <see cref="QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockHost"/>.
		/// </value>
		public virtual FloatingWindowControl ParentFloatingWindowControl
		{
			get { return null; }
		}
	}
}
