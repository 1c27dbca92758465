/*
 * Drags a window to follow the pointer after a press and reports progress and the end of the drag
 * through the base detector's events. The constructor restores a maximized window to normal, keeps
 * any given start point, and starts the gesture, which captures the pointer and installs tunnel
 * key handlers. Each pointer move shifts the window by the pointer's offset from its start, raises
 * GestureChanged, then applies CurrentWindowScreenPosition as read after that event. Release
 * completes the drag; Escape, capture loss or disposal cancel it and put the window back where it
 * began. Ctrl and Shift are tracked per side, and a change to either also raises GestureChanged.
 */
namespace QuaneniaSoftware.Internal;

using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Input;

/// <summary>
/// Represents a class that detects touch gestures.
/// </summary>
internal class TouchGestureDetector : GestureDetectorBase
{
    #region Private Fields
    /// <summary>
    /// The element whose pointer events are followed: the element that already held capture, or
    /// else the window.
    /// </summary>
    private InputElement? eventTarget;
    private IPointer? inputPointer;
    /// <summary>
    /// Last pointer position read, exposed through CurrentPointerScreenPosition.
    /// </summary>
    private PixelPoint? inputPointerScreenPosition;
    /// <summary>
    /// Subscriptions returned by AddClassHandler; disposing them removes the key handlers.
    /// </summary>
    private IDisposable? keyDownHandler;
    private IDisposable? keyUpHandler;
    /// <summary>
    /// Guards start and completion so each runs once per capture.
    /// </summary>
    private bool isCaptured;
    /// <summary>
    /// Left and right keys are kept apart so that releasing one Ctrl while the other is held leaves
    /// IsCtrlKeyDown true.
    /// </summary>
    private bool isControlKeyPressedLeft;
    private bool isControlKeyPressedRight;
    private bool isShiftKeyPressedLeft;
    private bool isShiftKeyPressedRight;
    /// <summary>
    /// Comes from the constructor, else from the press event, else from the first pointer move.
    /// </summary>
    private PixelPoint? startPointerScreenPosition;
    /// <summary>
    /// Window position when capture began; the base for every move and the position restored on
    /// cancel.
    /// </summary>
    private PixelPoint? startWindowScreenPosition;
    #endregion

    #region Constructor
    internal TouchGestureDetector(Avalonia.Controls.Window? window, PointerPressedEventArgs e, PixelPoint? startScreenPosition)
        : base(window, e)
    {
        // Unmaximize the window
        if (window is not null && window.WindowState == Avalonia.Controls.WindowState.Maximized)
            window.WindowState = Avalonia.Controls.WindowState.Normal;

        // Set before StartTouchGesture so a caller-supplied start point is kept and the press
        // event is not read.
        this.startPointerScreenPosition = startScreenPosition;
        StartTouchGesture();
    }
    #endregion

    #region Private Members

    /////////////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Begins input capture for the detector.
    /// </summary>
    private void AcquireInputCapture()
    {
        inputPointer = originalPressedEventArgs.Pointer;

        // Capture input
        // We need to respond to the first window we can identify
        eventTarget = inputPointer.Captured as InputElement;
        // If some element already holds capture, its events are followed and capture is not taken
        // for the window.
        if (eventTarget is null)
        {
            var sourceWindow = this.Window;
            if (sourceWindow is not null)
            {
                eventTarget = sourceWindow;
                // Capturing to the window keeps pointer events arriving while the pointer is
                // outside its bounds.
                inputPointer.Capture(sourceWindow);
            }
        }

        if (eventTarget is not null)
        {
            eventTarget.PointerCaptureLost += OnPointerCaptureLost;
            eventTarget.PointerMoved += OnPointerMoved;
            eventTarget.PointerReleased += OnPointerReleased;
        }
        // With handledEventsToo set on the tunnel route, these see key events on every
        // InputElement, even handled ones, so Escape and modifiers are seen wherever focus is.
        keyDownHandler = InputElement.KeyDownEvent.AddClassHandler<InputElement>(OnKeyDown, Avalonia.Interactivity.RoutingStrategies.Tunnel, true);
        keyUpHandler = InputElement.KeyUpEvent.AddClassHandler<InputElement>(OnKeyUp, Avalonia.Interactivity.RoutingStrategies.Tunnel, true);
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Handles changes to input.
    /// </summary>
    private void HandleInputChange(PointerEventArgs e)
    {
        // Also refreshes the cached position behind CurrentPointerScreenPosition.
        var pointerScreenPosition = this.GetPointerScreenPosition(e);
        if (pointerScreenPosition.HasValue)
        {
            var physicalScreenPosition = pointerScreenPosition.GetValueOrDefault();
            if (!this.startPointerScreenPosition.HasValue)
                this.startPointerScreenPosition = physicalScreenPosition;

            // Nothing moves unless the gesture is captured and both start positions and a window
            // exist.
            if (isCaptured
               && this.startPointerScreenPosition is { } startPointerScreenPosition
               && this.startWindowScreenPosition.HasValue
               && this.Window is { } window)
            {
                // For example, pointer start (100,50) and current (130,40) give offset (30,-10); a
                // window that started at (400,300) goes to (430,290).
                var offsetX = physicalScreenPosition.X - startPointerScreenPosition.X;
                var offsetY = physicalScreenPosition.Y - startPointerScreenPosition.Y;

                var newWindowScreenPosition = this.startWindowScreenPosition.GetValueOrDefault()
                  .WithX(this.startWindowScreenPosition.GetValueOrDefault().X + offsetX)
                  .WithY(this.startWindowScreenPosition.GetValueOrDefault().Y + offsetY);

                // When the window already sits at the computed position, neither the event nor the
                // assignment happens.
                if (!window.Position.Equals(newWindowScreenPosition))
                {
                    this.CurrentWindowScreenPosition = newWindowScreenPosition;
                    this.GestureChanged?.Invoke(this);
                    // Read after GestureChanged, so a handler that changes
                    // CurrentWindowScreenPosition decides where the window goes; if it is null,
                    // the computed position is used.
                    window.Position = this.CurrentWindowScreenPosition.GetValueOrDefault(newWindowScreenPosition);
                }
            }
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Handles the PointerCaptureLost event.
    /// </summary>
    private void OnPointerCaptureLost(object? sender, PointerCaptureLostEventArgs e)
    {
        // Posted so the cancel runs later on the UI thread rather than inside the capture-lost
        // event; if the gesture has completed by then, the isCaptured guard makes it do nothing.
        Avalonia.Threading.Dispatcher.UIThread.Post(CancelTouchGesture);
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Handles the PointerMoved event.
    /// </summary>
    private void OnPointerMoved(object? sender, PointerEventArgs e)
    {
        this.HandleInputChange(e);
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Handles the PointerReleased event.
    /// </summary>
    private void OnPointerReleased(object? sender, PointerReleasedEventArgs e)
    {
        // Completing without cancel leaves the window where it was dragged.
        this.CompleteTouchGesture(false);
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Handles the KeyDown event.
    /// </summary>
    private void OnKeyDown(InputElement sender, KeyEventArgs e)
    {
        // Snapshot of the combined state, so only a change in overall Ctrl or Shift state raises
        // GestureChanged, not a second key of the same kind.
        var wasControlKeyDown = this.IsCtrlKeyDown;
        var wasShiftKeyDown = this.IsShiftKeyDown;

        switch (e.Key)
        {
            case Key.Escape:
                // Marked handled so later handlers on the route see Escape as consumed; the drag
                // is canceled and the window restored.
                e.Handled = true;
                this.CompleteTouchGesture(true);
                break;

            case Key.LeftCtrl:
                this.isControlKeyPressedLeft = true;
                break;

            case Key.RightCtrl:
                this.isControlKeyPressedRight = true;
                break;

            case Key.LeftShift:
                this.isShiftKeyPressedLeft = true;
                break;

            case Key.RightShift:
                this.isShiftKeyPressedRight = true;
                break;
        }

        // If we have a change to modifiers, send gesture changed
        if ((wasControlKeyDown != this.IsCtrlKeyDown) || (wasShiftKeyDown != this.IsShiftKeyDown))
            this.GestureChanged?.Invoke(this);
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Handles the KeyUp event.
    /// </summary>
    private void OnKeyUp(InputElement sender, KeyEventArgs e)
    {
        // Same snapshot as in OnKeyDown; key up has no Escape case, so releasing Escape does
        // nothing here.
        var wasControlKeyDown = this.IsCtrlKeyDown;
        var wasShiftKeyDown = this.IsShiftKeyDown;

        switch (e.Key)
        {
            case Key.LeftCtrl:
                this.isControlKeyPressedLeft = false;
                break;

            case Key.RightCtrl:
                this.isControlKeyPressedRight = false;
                break;

            case Key.LeftShift:
                this.isShiftKeyPressedLeft = false;
                break;

            case Key.RightShift:
                this.isShiftKeyPressedRight = false;
                break;
        }

        // If we have a change to modifiers, send gesture changed
        if ((wasControlKeyDown != this.IsCtrlKeyDown) || (wasShiftKeyDown != this.IsShiftKeyDown))
            this.GestureChanged?.Invoke(this);
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Releases the input capture for the detector.
    /// </summary>
    private void ReleaseInputCapture()
    {
        // Release handlers
        keyDownHandler?.Dispose();
        keyUpHandler?.Dispose();
        if (eventTarget is not null)
        {
            // Detaches from the same element attached in AcquireInputCapture, whether that was the
            // window or the element that held capture.
            eventTarget.PointerCaptureLost -= OnPointerCaptureLost;
            eventTarget.PointerMoved -= OnPointerMoved;
            eventTarget.PointerReleased -= OnPointerReleased;
        }

        // Release input capture
        if (inputPointer is not null)
        {
            // Clears the pointer's capture whichever element holds it, then drops the pointer so
            // this runs at most once.
            inputPointer.Capture(null);
            inputPointer = null;
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Starts the touch gesture.
    /// </summary>
    private void StartTouchGesture()
    {
        // The constructor is the only caller, so capture begins once per detector.
        if (!isCaptured)
        {
            isCaptured = true;
            this.Canceled = false;
            this.AcquireInputCapture();

            // Null when there is no window, in which case HandleInputChange never moves anything.
            this.startWindowScreenPosition = this.Window?.Position;

            if (!this.startPointerScreenPosition.HasValue)
                this.startPointerScreenPosition = this.GetPointerScreenPosition(this.originalPressedEventArgs);
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Completes the touch gesture; this lets go of input capture and sets the value of Canceled to the specified value.
    /// </summary>
    private void CompleteTouchGesture(bool forceCancel)
    {
        // Makes later calls do nothing, for example disposal after Escape, so Completed is raised
        // once per gesture.
        if (isCaptured)
        {
            isCaptured = false;
            // Canceled is set before Completed fires, so handlers see whether the drag was
            // aborted.
            this.Canceled = forceCancel;

            this.ReleaseInputCapture();

            // If we have a window and we canceled, move it back to its start window position
            var wnd = this.Window;
            if (wnd is not null && forceCancel)
            {
                if (this.startWindowScreenPosition.HasValue)
                {
                    var screenPosition = this.startWindowScreenPosition.GetValueOrDefault();
                    // A canceled drag puts the window back at its position from when capture
                    // began.
                    this.Window!.Position = screenPosition;
                }
            }
            // Raised after capture is released and any restore is done.
            this.Completed?.Invoke(this);
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Returns the screen position of the pointer.
    /// </summary>
    private PixelPoint? GetPointerScreenPosition(PointerEventArgs e)
    {
        // Caches the converted position so CurrentPointerScreenPosition returns the last value
        // read.
        this.inputPointerScreenPosition = this.GetPositionFromPointerEventArgs(e);
        return this.inputPointerScreenPosition;
    }
    #endregion

    #region Public Properties
    //////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Gets the current pointer screen position.
    /// </summary>
    public override PixelPoint? CurrentPointerScreenPosition { get => inputPointerScreenPosition; }

    //////////////////////////////////////////////////////////////////////////////////////////
    /// <inheritdoc/>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Disposing during a drag cancels it and restores the window; after completion this
            // does nothing.
            this.CompleteTouchGesture(true);
        }

        base.Dispose(disposing);
    }

    /////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Gets a value indicating whether the Ctrl key is pressed during the gesture.
    /// </summary>
    public override bool IsCtrlKeyDown => isControlKeyPressedLeft || isControlKeyPressedRight;
    
    /////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Gets a value indicating whether the Shift key is pressed during the gesture.
    /// </summary>
    public override bool IsShiftKeyDown => isShiftKeyPressedLeft || isShiftKeyPressedRight;
    #endregion

    /// <summary>
    /// Wraps the cancel as a method with no parameters so it can be passed to Dispatcher.Post.
    /// </summary>
    private void CancelTouchGesture()
    {
        CompleteTouchGesture(true);
    }
}
