using Avalonia;
using Avalonia.Input;
using System;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Represents a pressed event argument.
	/// </summary>
	internal class AdvancedTabStripPressedEventArgs : AdvancedTabItemEventArgs {
		private PointerPressedEventArgs event_;
		/// <summary>
		/// Null when no viewport origin was captured for the pressed tab.
		/// </summary>
		private PixelPoint? pressedTabClientLogicalViewportOrigin_;
		private Vector offset_;
		/// <summary>
		/// May stay null when no handler asks to be told of completion.
		/// </summary>
		private Action completeCallback_;
		/// <summary>
		/// Starts as true, so dragging counts as canceled unless a handler sets it to false.
		/// </summary>
		private bool draggingCanceled_ = true;

		/// <summary>
		/// Gets or sets a value indicating whether the dragging was canceled.
		/// </summary>
		/// <value>
		/// <c>true</c> if the dragging was canceled; otherwise, <c>false</c>.
		/// </value>
		public bool DraggingCanceled { get => draggingCanceled_; set => draggingCanceled_ = value; }

		/// <summary>
		/// Gets or sets the completed callback.
		/// </summary>
		public Action CompletedCallback { get => completeCallback_; set => completeCallback_ = value; }
		/// <summary>
		/// Gets or sets the offset used to generate the potential drag effects for this pressed event.
		/// </summary>
		public Vector Offset { get => offset_; set => offset_ = value; }
		/// <summary>
		/// Gets or sets the event.
		/// </summary>
		internal PointerPressedEventArgs Event {
			get { return event_; }
			set { event_ = value; }
		}
		/// <summary>
		/// Gets or sets the pressed tab client logical viewport origin.
		/// </summary>
		/// <value>The pressed tab client logical viewport origin.</value>
		internal PixelPoint? PressedTabClientLogicalViewportOrigin {
			get { return pressedTabClientLogicalViewportOrigin_; }
			set { pressedTabClientLogicalViewportOrigin_ = value; }
		}
	}
}
