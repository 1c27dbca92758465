using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using Avalonia.Interactivity;
using Avalonia.Input;

#nullable enable

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
	/// <summary>
	/// Represents an item that can be used to select, add, or remove <see cref="TaskTabControl"/> content.
	/// </summary>
	public class TaskTabItem : TabItem
	{
		#region Static Members
		
		/// <summary>
		/// Identifies the Key attached property.
		/// </summary>
		public static readonly StyledProperty<string> KeyProperty = BarControlService.KeyProperty.AddOwner<TaskTabItem>();
		
		/// <summary>
		/// Identifies the KeyTipText attached property.
		/// </summary>
		public static readonly StyledProperty<string> KeyTipTextProperty = KeyTipService.KeyTipTextProperty.AddOwner<TaskTabItem>();
		
		/// <summary>
		/// Identifies the Label attached property.
		/// </summary>
		public static readonly StyledProperty<string> LabelProperty = BarControlService.LabelProperty.AddOwner<TaskTabItem>(new StyledPropertyMetadata<string>(coerce: (obj, value) =>
		{
			// Coerce to Header if no value was provided
			if (string.IsNullOrEmpty(value))
			{
				// Falls back to the Header's text first; only when that is null does the shared
				// label coercion run. An empty Header string stops the fallback, so the original
				// empty value is kept.
				string? label = null;
				if (obj is TaskTabItem item)
					label = item.Header?.ToString();
				label ??= BarControlService.CoerceLabelPropertyValue(obj, value);
				if (!string.IsNullOrEmpty(label))
					return label;
			}
			
			// A non-empty value is returned as given, so an explicit Label always wins over the
			// Header.
			return value;
		}));
		
		/// <summary>
		/// Identifies the LargeIcon attached property.
		/// </summary>
		public static readonly StyledProperty<object?> LargeIconProperty = BarControlService.LargeIconProperty.AddOwner<TaskTabItem>();
		
		/// <summary>
		/// Initializes static members of the <see cref="TaskTabItem"/> class.
		/// </summary>
		static TaskTabItem()
		{
			// Key Tips
			KeyTipService.KeyTipInvokedEvent.AddClassHandler<TaskTabItem>((sender, e) => sender?.OnKeyTipInvoked(e));
			// Both handlers check that the event source is this item, so key tip events bubbling
			// up from descendants are left alone.
			KeyTipService.KeyTipOpeningEvent.AddClassHandler<TaskTabItem>((sender, e) => sender?.OnKeyTipOpening(e));
		}
		
		#endregion
		
		#region Constructors
		
		/// <summary>
		/// Initializes a new instance of the <see cref="TaskTabItem"/> class.
		/// </summary>
		public TaskTabItem()
		{
			// Coerce Key to read attached property if assigned
			this.CoerceValue(KeyProperty);
		}
		
		#endregion
		
		#region Public Properties
		
		/// <summary>
		/// Gets or sets the key associated with this element.
		/// </summary>
		/// <value>The key associated with the element.</value>
		public string? Key
		{
			get { return this.GetValue(KeyProperty); }
			set { this.SetValue(KeyProperty, value); }
		}
		
		/// <summary>
		/// Gets or sets the key tip text.
		/// </summary>
		/// <value>The key tip text.</value>
		public string? KeyTipText
		{
			get { return this.GetValue(KeyTipTextProperty); }
			set { this.SetValue(KeyTipTextProperty, value); }
		}
		
		/// <summary>
		/// Gets or sets the Label.
		/// </summary>
		/// <value>The Label.</value>
		public string? Label
		{
			get { return this.GetValue(LabelProperty); }
			set { this.SetValue(LabelProperty, value); }
		}
		
		/// <summary>
		/// Gets or sets the large icon.
		/// </summary>
		/// <value>The large icon.</value>
		public object? LargeIcon
		{
			get { return this.GetValue(LargeIconProperty); }
			set { this.SetValue(LargeIconProperty, value); }
		}
		
		#endregion
		
		#region Protected Methods
		
		/// <summary>
		/// Returns class-specific <see cref="AutomationPeer"/> implementations for the Avalonia automation infrastructure.
		/// </summary>
		/// <returns>
		/// The class-specific <see cref="AutomationPeer"/> subclass to return.
		/// </returns>
		protected override AutomationPeer OnCreateAutomationPeer() => new TaskTabItemAutomationPeer(this);

		/// <summary>
		/// Invoked when an unhandled <see cref="InputElement.KeyDownEvent"/> attached event reaches an element in its route that is derived from this class. Implement this method to add class handling for this event.
		/// </summary>
		/// <param name="e">The <see cref="KeyEventArgs" /> that contains the event data.</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// The base handler runs first; if it marks the key as handled, Enter and Space do not
			// select the tab.
			base.OnKeyDown(e);

			if (!e.Handled)
			{
				switch (e.Key)
				{
					case global::Avalonia.Input.Key.Enter:
					case global::Avalonia.Input.Key.Space:
						this.IsSelected = true;
						break;
				}
			}
		}

		/// <summary>
		/// Called after the KeyTipInvoked event reaches an element.
		/// </summary>
		protected virtual void OnKeyTipInvoked(KeyTipInvokedEventArgs e)
		{
			if (e.Source == this)
			{
				// Selecting first lets the tab control switch its presented content before the key
				// tip scope moves into it.
				this.IsSelected = true;

				var parentTabControl = ItemsControl.ItemsControlFromItemContainer(this) as TaskTabControl;
				e.Handled = true;
				// Key tip navigation continues inside the selected content; when the item is not
				// in a TaskTabControl, the scope is null.
				e.TargetScope = parentTabControl?.SelectedContentPresenter;
			}
		}

		/// <summary>
		/// Called before the KeyTipOpening event occurs.
		/// </summary>
		protected virtual void OnKeyTipOpening(KeyTipOpeningEventArgs e)
		{
			if (e.Source == this)
			{
				e.HorizontalAlignment = KeyTipHorizontalAlignment.KeyTipLeftAtTargetLeft;
				// Puts the tip 40 units right of the tab's left edge and 2 units above its top, so
				// it sits over the header text instead of on the tab border.
				e.HorizontalOffset = 40.0;
				e.VerticalAlignment = KeyTipVerticalAlignment.KeyTipTopAtTargetTop;
				e.VerticalOffset = -2.0;
			}
		}
		
		#endregion
	}
}
