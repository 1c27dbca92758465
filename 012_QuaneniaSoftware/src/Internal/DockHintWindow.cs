/*
 * A borderless, transparent, non-activating window that is hidden from the taskbar and floats over
 * a target control to show a docking preview. ShowPreview stores the chosen Dock side, or none,
 * and UpdateDesiredBounds turns that side into a rectangle over the target. That rectangle is
 * converted to screen pixels and scaled through the _hintHost layout transform when the target is
 * transformed or, on Windows, when the window and screen scaling differ. The window is then shown,
 * owned by the main window if one was set. When excludePreviewState and excludeFromDropTarget are
 * both true and a parent window exists, the hint re-runs UpdateDesiredBounds on that window's
 * size, position and flow-direction changes until it closes.
 */
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Controls;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using System;
using System.Linq;

namespace QuaneniaSoftware.Internal
{
	internal class DockHintWindow : Window
	{
		/// <summary>
		/// Side passed to the last ShowPreview call; null makes the preview cover the whole target,
		/// widened by PreviewContentMargin.
		/// </summary>
		private Dock? _currentAlignment;
		private readonly bool _excludeFromDropTarget;
		private readonly LayoutTransformControl _hintHost = new LayoutTransformControl();
		/// <summary>
		/// Set once handlers are added to _mainWindow, so SetMainWindow only removes handlers that
		/// were really added.
		/// </summary>
		private bool _isAttached;
		private readonly Control _targetElement;
		private Thickness _offset;
		private Window _mainWindow;

        /// <summary>
        /// Initializes a new instance of the <see cref="DockHintWindow"/> class.
        /// </summary>
        /// <param name="targetElement">The target element.</param>
        /// <param name="child">The child.</param>
        /// <param name="excludeFromDropTarget">if set to <c>true</c> [exclude from drop target].</param>
        /// <param name="excludePreviewState">if set to <c>true</c> [exclude preview state].</param>
        /// <param name="isTopmost">if set to <c>true</c> [is topmost].</param>
        /// <exception cref="ArgumentNullException">child
        /// or
        /// targetElement</exception>
		public DockHintWindow(Control targetElement, Control child, bool excludeFromDropTarget, bool excludePreviewState, bool isTopmost)
		{
            if (child == null) throw new ArgumentNullException(nameof(child));
            if (targetElement == null) throw new ArgumentNullException(nameof(targetElement));

			Child = child;
			_targetElement = targetElement;
			_excludeFromDropTarget = excludeFromDropTarget;

            // A topmost parent window forces the hint to be topmost too, otherwise the hint could
            // sit behind its parent.
            var parentWindow = targetElement.FindAncestorOfType<Window>();
            if (parentWindow != null)
                isTopmost |= parentWindow.Topmost;

            #region Window Attributes
            IsHitTestVisible = excludeFromDropTarget;
            MinWidth = 0;
            MinHeight = 0;
            ShowActivated = false;
            ShowInTaskbar = false;
            Topmost = isTopmost;
            Background = Brushes.Transparent;
            CanResize = false;
            WindowDecorations = WindowDecorations.None;
            TransparencyLevelHint = new []{WindowTransparencyLevel.Transparent};
            Focusable = false;
            FlowDirection = targetElement.FlowDirection;
            #endregion

            // Only here is the parent recorded as owner; otherwise _mainWindow stays null and
            // ShowPreviewInternal opens the hint without an owner.
            if (excludePreviewState)
            {
                SetMainWindow(parentWindow);
            }

			// Everything shown goes through _hintHost so that UpdateDesiredBounds can scale it
			// with a LayoutTransform.
			Content = _hintHost;
		}

		private Control Child
		{
			get { return _hintHost.Child; }
			set { _hintHost.Child = value; }
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);

			// Passing null unhooks the main window's events, and clearing Child releases the
			// preview content once the window is closed.
			SetMainWindow(null);
			Child = null;
		}

        /// <summary>
        /// Unhooks the previous window first, then subscribes to the new one only when the hint was
        /// built with excludeFromDropTarget; with null it just clears the reference.
        /// </summary>
        private void SetMainWindow(Window aValue)
		{
			var mw = _mainWindow;
			if (mw != null && _isAttached)
            {
                mw.SizeChanged -= MainWindow_SizeChanged;
                mw.PositionChanged -= MainWindow_PositionChanged;
                mw.PropertyChanged -= MainWindow_PropertyChanged;
            }

			_mainWindow = aValue;
			if (_excludeFromDropTarget && aValue != null)
			{
				_isAttached = true;
				aValue.SizeChanged += MainWindow_SizeChanged;
                aValue.PositionChanged += MainWindow_PositionChanged;
				aValue.PropertyChanged += MainWindow_PropertyChanged;
			}
		}
		private void MainWindow_PositionChanged(object sender, EventArgs e)
		{
			UpdateDesiredBounds();
		}

		private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Unlike position and flow-direction changes, size changes are posted to the UI
			// dispatcher at Send priority instead of being handled inline.
			Dispatcher.UIThread.InvokeAsync(UpdateDesiredBounds, DispatcherPriority.Send);
		}

		public void ShowPreview(Dock alignment)
		{
			ShowPreviewInternal(alignment);
		}

		public void ShowPreview()
		{
			ShowPreviewInternal(null);
		}

		private static bool AreClose(Size size1, Size size2)
		{
			return size1.NearlyEquals(size2);
		}

		private void MainWindow_PropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e)
		{
            // Flow direction decides the right-to-left x shift in UpdateDesiredBounds, so a change
            // needs new bounds.
            if (e.Property == Visual.FlowDirectionProperty)
            {
				UpdateDesiredBounds();
			}
		}

		/// <summary>
		/// Bounds are computed before Show so the window first appears at its final size and place.
		/// </summary>
		private void ShowPreviewInternal(Dock? alignment)
		{
			_currentAlignment = alignment;
			UpdateDesiredBounds();

			if (_mainWindow == null)
            {
                Show();
			}
            else { 
				Show(_mainWindow);
			}
		}
        #region Public properties
        #region PreviewContentMargin

        public Thickness PreviewContentMargin
        {
            get { return _offset; }
            set { _offset = value; }
        }

        #endregion
        #endregion

        protected override void ArrangeCore(Rect finalRect)
        {
            base.ArrangeCore(finalRect);
            // On Linux the current Position is written back after each arrange, sending it to the
            // platform window again.
            if (OperatingSystem.IsLinux())
            {
                Position = Position;
            }
        }

        public void UpdateDesiredBounds()
		{
			// With a missing or hidden target the window keeps its previous size and position.
			if (_targetElement == null || !_targetElement.IsVisible) return;

			double childWidth = Child?.Width ?? 0;
			double childHeight = Child?.Height ?? 0;
            Rect bounds = _targetElement.Bounds;
            // Example: a 300x200 target with an 80-wide child gives Dock.Right (220,0,80,200);
            // with no side and a margin of 4 on every edge it gives (-4,-4,308,208).
            Rect area = _currentAlignment switch
            {
                Dock.Left => new Rect(0, 0, childWidth, bounds.Height),
                Dock.Top => new Rect(0, 0, bounds.Width, childHeight),
                Dock.Right => new Rect(bounds.Width - childWidth, 0, childWidth, bounds.Height),
                Dock.Bottom => new Rect(0, bounds.Height - childHeight, bounds.Width, childHeight),
                _ => new Rect(
                    -PreviewContentMargin.Left,
                    -PreviewContentMargin.Top,
                    bounds.Width + PreviewContentMargin.Left + PreviewContentMargin.Right,
                    bounds.Height + PreviewContentMargin.Top + PreviewContentMargin.Bottom),
            };


            // reverse x if it's a Right to Left container
            if (_targetElement.FlowDirection == FlowDirection.RightToLeft)
            {
                // Moves x to the rectangle's far edge, e.g. the Dock.Right case above becomes x =
                // 220 + 80 = 300.
                area = area.WithX(area.X + area.Width);
            }

            // Determine the desired X, Y
            var pendingWindowShowLocation = _targetElement.PointToScreen(area.Position);

            // Determine if we need to apply a transform scaling
            var scaleValue = new Size(1, 1);
            // Starts at 1:1 and is multiplied up by any visual transform and, on Windows, by the
            // DPI ratio.
            var transformScale = scaleValue;

            Window targetWindow = null;
            var topLevel = TopLevel.GetTopLevel(_targetElement);
            if (topLevel != null)
            {
                targetWindow = topLevel as Window;
                if (_targetElement.TransformToVisual(topLevel) is { } tt)
                {
                    // Mapping a unit rectangle through the target-to-top-level transform yields
                    // the scale factors; Abs keeps mirrored axes positive, so a 2x scale gives
                    // 2x2.
                    var topLevelBounds = new Rect(0d, 0d, 1, 1).Transform(tt);
                    transformScale = new Size(Math.Abs(topLevelBounds.Size.Width), Math.Abs(topLevelBounds.Size.Height));
                }
            }

            if (OperatingSystem.IsWindows() && targetWindow != null)
            {
                var screenSize = _targetElement.SizeToScreen(area.Size);
                var screen = Screens.ScreenFromBounds(new PixelRect(pendingWindowShowLocation, screenSize));
                
                // The IsZero check keeps the division below from running with a zero screen
                // scaling.
                if (screen is not null && targetWindow.RenderScaling != screen.Scaling && !screen.Scaling.IsZero())
                {
                    // Example: window render scaling 1.5 on a screen at 1.0 multiplies the scale
                    // by 1.5.
                    var renderScaling = targetWindow.RenderScaling / screen.Scaling;
                    transformScale = new Size(transformScale.Width * renderScaling, transformScale.Height * renderScaling);
                }
            }

            var desiredSize = area.Size;
            // try to avoid using a transform if possible, since it can degrade render quality
            if (AreClose(transformScale, scaleValue))
            {
                _hintHost.LayoutTransform = null;
            }
            else
            {
                _hintHost.LayoutTransform = new ScaleTransform(transformScale.Width, transformScale.Height);
                // The window size grows with the scale, e.g. 308x208 at 1.5 becomes 462x312.
                desiredSize = new Size(desiredSize.Width * transformScale.Width, desiredSize.Height * transformScale.Height);
            }
            
            Width = desiredSize.Width;
            Height = desiredSize.Height;

            bool requiresHack = false;
            // Only checked before the window is first loaded, and only needed when at least two
            // screens have different scaling.
            if (!IsLoaded)
            {
				//Hack to fix the issue where the preview window is not positioned correctly when the window is loaded on a screen with a different scaling factor
                var screens= Screens.All;
                if (screens.Count > 1)
                {
                    var mainScreenScale = screens[0].Scaling;
                    requiresHack = !screens.All(x=>x.Scaling == mainScreenScale);
                }
            }
                
            if(requiresHack)
            {
                // The content is hidden and the window parked at the origin; the real position is
                // applied in a later dispatcher callback, which then shows the content again.
                _hintHost.IsVisible = false;
                Position = PixelPoint.Origin;
                Dispatcher.UIThread.InvokeAsync(()=>
                {
                    Position = pendingWindowShowLocation;
                    _hintHost.IsVisible = true;
                });
            }
            else
            {
                Position = pendingWindowShowLocation;
            }
        }
    }
}
