using System;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Threading;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Animation;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents the panel that hosts a <see cref="ToolWindowContainer" /> and its splitter within an auto-hide popup.
	/// </summary>
	internal class AutoHidePopupPanelPrimitive : Panel, IOrientedElement
	{
		/// <summary>
		/// Set when a close animation starts and cleared by the completion handler, so only a
		/// finished close animation closes the popup.
		/// </summary>
		private bool isClosing;
		private readonly AutoHideContainerSplitter autoHideContainerSplitter;
		private readonly DockHost dockHost;
		private readonly DockingAnimationHelper animator = new DockingAnimationHelper();

		/// <summary>
		/// Class handlers are registered once per type, so every instance reacts to focus,
		/// drag-over and tunnelled key presses without per-instance subscriptions.
		/// </summary>
		static AutoHidePopupPanelPrimitive()
		{
			IsKeyboardFocusWithinProperty.Changed.AddClassHandler<AutoHidePopupPanelPrimitive>(
				(x, e) => x.OnIsKeyboardFocusWithinChanged(e));
			DragDrop.DragOverEvent.AddClassHandler<AutoHidePopupPanelPrimitive>((x, _) => x.OnDragOver(),
				RoutingStrategies.Direct | RoutingStrategies.Bubble);
			// Tunnel routing lets the panel see key presses before the focused child inside the
			// popup can handle them.
			KeyDownEvent.AddClassHandler<AutoHidePopupPanelPrimitive>((x, e) => x.OnDockHostKeyDown(e),
				RoutingStrategies.Tunnel);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AutoHidePopupPanelPrimitive" /> class.
		/// </summary>
		/// <param name="dockHost">The parent dock host.</param>
		/// <exception cref="ArgumentNullException">
		/// dockHost
		/// </exception>
		public AutoHidePopupPanelPrimitive(DockHost dockHost)
		{
			this.dockHost = dockHost ?? throw new ArgumentNullException("dockHost");

			// ZIndex 1 keeps the splitter above the tool window container, which is inserted at
			// index 0 and would otherwise draw over it.
			autoHideContainerSplitter = new AutoHideContainerSplitter
			{
				ZIndex = 1,
			};
			Children.Add(autoHideContainerSplitter);

			// Drops must be allowed here or DragOver never reaches the panel and a drag could not
			// keep the popup open.
			DragDrop.SetAllowDrop(this, true);
		}

		/// <summary>
		/// Gets whether to trust the associated <see cref="DockSite" />'s auto-hide settings, or disable them.
		/// </summary>
		private static bool ShouldUseDockSiteAutoHideSettings(DockSite dockSite, bool isOpening)
		{
			// Outside clean mode the dock site's animation settings are ignored and open and close
			// happen without animation.
			if (!dockSite.IsCleanMode)
				return false;

			// On browser platform, disable animations when opening
			if (OperatingSystem.IsBrowser() && isOpening)
				return false;

			return true;
		}

		/// <summary>
		/// Gets the current <see cref="DockSite" />.
		/// </summary>
		private DockSite? DockSite => this.DockHost.DockSite;

		/// <summary>
		/// Gets the translate offset used for delta-based animations on the current placement.
		/// </summary>
		private double GetTranslateOffsetForTargetDock()
		{
			// The offset is one full popup extent toward the docked edge, so a 300 wide popup on
			// the left slides from -300 to 0.
			var offset = this.Placement switch
			{
				Dock.Left => -this.Width,
				Dock.Right => this.Width,
				Dock.Top => -this.Height,
				_ => this.Height,
			};

			return offset;
		}

		/// <summary>
		/// Gets the current size of the splitter.
		/// </summary>
		private double GetSplitterSize()
		{
			// Falls back to 5 when there is no dock site; values below 1 become 1 and fractions
			// are rounded so arrange rects stay on whole pixels.
			var size = DockSite?.SplitterSize ?? 5;
			return Math.Round(Math.Max(1, size));
		}

		private void OnDragOver()
		{
			// Keep open when drag-drop is over it
			this.dockHost.DockSiteAutoHideController.DisableBrowseHandling(); // KeepPopupOpen: the controller names it DisableBrowseHandling
		}

		/// <summary>
		/// Only losing focus releases the popup; gaining focus takes no action here.
		/// </summary>
		private void OnIsKeyboardFocusWithinChanged(AvaloniaPropertyChangedEventArgs e)
		{
			// Keep open when has focus
			if (!e.GetNewValue<bool>())
				this.dockHost.DockSiteAutoHideController.EnableBrowseHandling(); // AllowPopupToClose: the controller names it EnableBrowseHandling
		}

		/// <summary>
		/// Snaps the popup straight to its closed state: with a close animation configured it jumps
		/// to zero opacity at the edge offset, otherwise it keeps full opacity and no offset, with
		/// zero duration either way.
		/// </summary>
		internal void ForwardAnimationFinished()
		{
			var dockSite = DockSite;
			if (dockSite is not null &&
				ShouldUseDockSiteAutoHideSettings(dockSite, false) &&
				dockSite.AutoHidePopupCloseAnimationDuration > 0)
			{
				var toOffset = this.GetTranslateOffsetForTargetDock();
				this.OpenCloseExecuteAnimation(false, 0, 0, 0, toOffset, toOffset);
			}
			else
				this.OpenCloseExecuteAnimation(false, 0, 1, 1, 0, 0);
		}

		private void OnDockHostKeyDown(KeyEventArgs e)
		{
			var dockSite = DockSite;
			if (dockSite is { } && !dockSite.IsCleanMode && DockHost.IsMatch(e))
				dockSite.ProcessDockHostKeyDown(this.DockHost, e);
		}

		internal void BackwardAnimationStart()
		{
			var dockSite = DockSite;
			if (dockSite is not null && ShouldUseDockSiteAutoHideSettings(dockSite, false))
			{
				// Animate: fade out + slide toward target dock edge
				var animationDuration = dockSite.AutoHidePopupCloseAnimationDuration;
				var toOffset = this.GetTranslateOffsetForTargetDock();
				// The close runs with isClosing true, so its completion handler is what finally
				// closes the popup.
				this.OpenCloseExecuteAnimation(true, animationDuration, 1, 0, 0, toOffset);
			}
			else
				this.dockHost.CloseAutoHidePopup(true, false);
		}

		internal void ForwardAnimationStart()
		{
			var dockSite = DockSite;
			if (dockSite is not null && ShouldUseDockSiteAutoHideSettings(dockSite, true))
			{
				// Animate: fade in + slide from target dock edge to original position
				var animationDuration = dockSite.AutoHidePopupOpenAnimationDuration;
				var fromOffset = this.GetTranslateOffsetForTargetDock();
				this.OpenCloseExecuteAnimation(false, animationDuration, 0, 1, fromOffset, 0);
			}
		}

		private void RefreshSize()
		{
			var dockSite = DockSite;
			var container = this.autoHideContainerSplitter.ToolWindowContainer;
			var window = container?.SelectedWindow;
			var documentArea = this.dockHost.GetDocumentArea();
			// Sizing needs a selected window, a dock site and a document area; if any is missing
			// the current size is kept.
			if (container is null || window is null || dockSite is null || documentArea is null)
				return;

			var splitterSize = GetSplitterSize();

			var maxSizeExtent = this.GetSizeExtent(window.ContainerMaxSizeResolved);
			var minSizeExtent = this.GetSizeExtent(window.ContainerMinSizeResolved);
			// The window's stored popup size is clamped to its resolved min and max before the
			// splitter is added.
			var desiredSizeExtent = SizeHelper.Coerce(this.GetSizeExtent(container.GetAutoHidePopupSize()), minSizeExtent, maxSizeExtent);

			if (this.Orientation == Orientation.Horizontal)
			{
				var containerWidth = documentArea.Bounds.Width;
				// The splitter is added on top of the content extent, leaving at least 15 units of
				// the document area uncovered, but never shrinking below the splitter itself. For
				// example desired 400, splitter 5, area 300 gives 285. The cross axis is NaN so it
				// follows alignment.
				Width = Math.Max(splitterSize, Math.Min(desiredSizeExtent + splitterSize, containerWidth - 15));
				Height = double.NaN;
			}
			else
			{
				var containerHeight = documentArea.Bounds.Height;
				Width = double.NaN;
				Height = Math.Max(splitterSize, Math.Min(desiredSizeExtent + splitterSize, containerHeight - 15));
			}

			if (dockSite.IsCleanMode)
			{
				// In clean mode the popup hugs its dock edge and stretches along it; otherwise it
				// stretches both ways.
				this.HorizontalAlignment = this.autoHideContainerSplitter.Placement switch
				{
					Dock.Left => HorizontalAlignment.Left,
					Dock.Top => HorizontalAlignment.Stretch,
					Dock.Right => HorizontalAlignment.Right,
					_ => HorizontalAlignment.Stretch,
				};
				this.VerticalAlignment = this.autoHideContainerSplitter.Placement switch
				{
					Dock.Left => VerticalAlignment.Stretch,
					Dock.Top => VerticalAlignment.Top,
					Dock.Right => VerticalAlignment.Stretch,
					_ => VerticalAlignment.Bottom,
				};
			}
			else
			{
				this.HorizontalAlignment = HorizontalAlignment.Stretch;
				this.VerticalAlignment = VerticalAlignment.Stretch;
			}
		}

		/// <summary>
		/// Arranges the content of the <see cref="T:QuaneniaSoftware.Internal.AutoHidePopupPanelPrimitive" />.
		/// </summary>
		/// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
		/// <returns>The actual size that is used after the element is arranged in layout.</returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			var splitterSize = GetSplitterSize();

			var child = this.autoHideContainerSplitter.ToolWindowContainer;
			switch (this.autoHideContainerSplitter.Placement)
			{
				// Left and top put the content first and the splitter on the far side, next to the
				// document.
				case Dock.Left:
					child?.Arrange(new Rect(0, 0, (finalSize.Width - splitterSize).ClampToNonnegative(),
						finalSize.Height));
					this.autoHideContainerSplitter.Arrange(new Rect(finalSize.Width - splitterSize, 0, splitterSize,
						finalSize.Height));
					// Records the content extent excluding the splitter.
					this.autoHideContainerSplitter.NoTabDockSize =
						(finalSize.Width - splitterSize).ClampToNonnegative();
					break;
				case Dock.Top:
					child?.Arrange(new Rect(0, 0, finalSize.Width, (finalSize.Height - splitterSize).ClampToNonnegative()));
					this.autoHideContainerSplitter.Arrange(new Rect(0, finalSize.Height - splitterSize, finalSize.Width,
						splitterSize));
					this.autoHideContainerSplitter.NoTabDockSize =
						(finalSize.Height - splitterSize).ClampToNonnegative();
					break;
				// Right and bottom put the splitter first, on the side facing the document.
				case Dock.Right:
					var containerWidth = this.dockHost.GetDocumentArea()?.Bounds.Width ?? 0;
					this.autoHideContainerSplitter.Arrange(new Rect(0, 0, splitterSize, finalSize.Height));
					// Here the value is the document area left uncovered by the popup, not the
					// content extent; a missing document area counts as 0.
					this.autoHideContainerSplitter.NoTabDockSize = (containerWidth - finalSize.Width).ClampToNonnegative();
					child?.Arrange(new Rect(splitterSize, 0, (finalSize.Width - splitterSize).ClampToNonnegative(),
						finalSize.Height
					));
					break;
				default:
					var containerHeight = this.dockHost.GetDocumentArea()?.Bounds.Height ?? 0;
					this.autoHideContainerSplitter.Arrange(new Rect(0, 0, finalSize.Width, splitterSize));
					this.autoHideContainerSplitter.NoTabDockSize = (containerHeight - finalSize.Height).ClampToNonnegative();
					child?.Arrange(new Rect(0, splitterSize, finalSize.Width,
						(finalSize.Height - splitterSize).ClampToNonnegative()
					));
					break;
			}

			return finalSize;
		}

		public DockHost DockHost => this.dockHost;

		/// <summary>
		/// Measures the control.
		/// </summary>
		/// <param name="availableSize">The available size that parent can give to the child. The child can make its decision on the final size using this value.</param>
		/// <returns>The size that control determines it needs during layout, based on its calculations of child object allotted sizes.</returns>
		protected override Size MeasureOverride(Size availableSize)
		{
			var splitterSize = GetSplitterSize();
			// Extent is along the dock axis and ascent across it; both are floored to whole units.
			var availableExtent = Math.Floor(availableSize.GetSizeExtent(this));
			var availableAscent = Math.Floor(availableSize.GetSizeAscent(this));

			var desiredExtent = splitterSize;
			var desiredAscent = 0d;

			var container = this.autoHideContainerSplitter.ToolWindowContainer;
			if (container is not null)
			{
				// With unbounded extent the container is measured unconstrained, since subtracting
				// the splitter from infinity gains nothing.
				if (double.IsPositiveInfinity(availableSize.GetSizeExtent(this)))
					container.Measure(availableSize);
				else
					container.Measure(
						this.CreateSize((availableExtent - splitterSize).ClampToNonnegative(), availableAscent));
				// Desired extent is splitter plus content; the splitter adds no ascent.
				desiredExtent += container.DesiredSize.GetSizeExtent(this);
				desiredAscent += container.DesiredSize.GetSizeAscent(this);
			}

			this.autoHideContainerSplitter.Measure(this.CreateSize(splitterSize, availableAscent));

			return this.CreateSize(desiredExtent, desiredAscent);
		}

		public void OnWindowSizeChanged()
		{
			this.RefreshSize();
		}

		protected override global::Avalonia.Automation.Peers.AutomationPeer OnCreateAutomationPeer() =>
			new QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers.AutoHidePopupPanelAutomationPeer(this);

		/// <summary>
		/// Gets the <see cref="Orientation" />.
		/// </summary>
		public Orientation Orientation =>
			this.autoHideContainerSplitter.Placement is Dock.Left or Dock.Right ? Orientation.Horizontal : Orientation.Vertical;

		/// <summary>
		/// Gets or sets the side on which the popup is placed.
		/// </summary>
		public Dock Placement
		{
			get => this.autoHideContainerSplitter.Placement;
			set
			{
				var autoHideDock = this.autoHideContainerSplitter.Placement;
				if (autoHideDock == value)
					return;

				// Orientation is read from the new placement, so the placement must be set before
				// it.
				this.autoHideContainerSplitter.Placement = value;
				this.autoHideContainerSplitter.Orientation = this.Orientation;
				this.RefreshSize();
				this.InvalidateArrange();
			}
		}

		/// <summary>
		/// Gets or sets the current <see cref="T:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer" />.
		/// </summary>
		public ToolWindowContainer? ToolWindowContainer
		{
			get => this.autoHideContainerSplitter.ToolWindowContainer;
			set
			{
				if (this.autoHideContainerSplitter.ToolWindowContainer == value)
					return;

				var oldContainer = this.autoHideContainerSplitter.ToolWindowContainer;
				// The old container is removed before the splitter is told about the new one, so a
				// panel never holds two containers.
				if (oldContainer is not null)
					Children.Remove(oldContainer);

				this.autoHideContainerSplitter.ToolWindowContainer = value;

				var newContainer = this.autoHideContainerSplitter.ToolWindowContainer;
				if (newContainer is not null)
				{
					// Add as child
					this.Children.Insert(0, newContainer);

					this.RefreshSize();
				}
			}
		}

		private void OpenCloseExecuteAnimation(bool isClosing, double duration, double fromOpacity, double toOpacity,
			double fromOffset, double toOffset)
		{
			this.isClosing = isClosing;
			// A negative duration is treated as zero, which applies the end values at once.
			duration = duration.ClampToNonnegative();

			// The slide axis follows orientation: X for left or right, Y for top or bottom; the
			// cross axis is reset to 0.
			var offsetProperty = this.GetOrientedValue(TranslateTransform.XProperty, TranslateTransform.YProperty);
			var crossOffsetProperty = this.GetOrientedValue(TranslateTransform.YProperty, TranslateTransform.XProperty);

			this.animator.AnimateAsync(this,
				new ValueList<Setter>(new[]
				{
					new Setter(OpacityProperty, fromOpacity),
					new Setter(offsetProperty, fromOffset),
				}),
				new ValueList<Setter>(new[]
				{
					new Setter(OpacityProperty, toOpacity),
					new Setter(offsetProperty, toOffset),
					new Setter(crossOffsetProperty, 0d),
				}),
				TimeSpan.FromMilliseconds(duration),
				isClosing ? AnimationSettings.Instance.StandardExitEasing : AnimationSettings.Instance.StandardEnterEasing,
				null
			).ContinueWith(this.OnAnimationCompleted, TaskContinuationOptions.OnlyOnRanToCompletion);
		}

		protected override void OnPointerEntered(PointerEventArgs e)
		{
			base.OnPointerEntered(e);

			// Keep open while the pointer is over it
			this.dockHost.DockSiteAutoHideController.DisableBrowseHandling(); // KeepPopupOpen: the controller names it DisableBrowseHandling
		}

		protected override void OnPointerExited(PointerEventArgs e)
		{
			base.OnPointerExited(e);
			this.dockHost.DockSiteAutoHideController.EnableBrowseHandling(); // AllowPopupToClose: the controller names it EnableBrowseHandling
		}

		private void OnAnimationCompleted(Task task)
		{
			if (this.isClosing)
			{
				this.isClosing = false;
				// The continuation may run off the UI thread, so the close is marshalled onto the
				// dispatcher.
				Dispatcher.UIThread.Invoke(() => this.DockHost?.CloseAutoHidePopup(true, false));
			}
		}
	}
}
