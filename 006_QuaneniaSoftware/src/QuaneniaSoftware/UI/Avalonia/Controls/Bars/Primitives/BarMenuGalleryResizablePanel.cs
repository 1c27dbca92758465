using System;
using System.ComponentModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Themes;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives
{
	/// <summary>
	/// Represents a panel used by the <see cref="BarMenuGallery"/> that allows for resizing of its custom scrollable panel.
	/// </summary>
	[ToolboxItem(false)]
	public class BarMenuGalleryResizablePanel : Panel
	{
		private double minimumMeasureWidth;
		private Size? requestedSize;
		
		/// <summary>
		/// Gets the minimum height.
		/// </summary>
		/// <returns>The minimum height.</returns>
		private double GetMinHeight()
		{
			// Account for top and bottom borders
			double minHeight = 2 * this.ScrollViewerBorderWidth;
			
			// Measure the toolbar by measuring the first container
			var gallery = GetTemplatedParentAutomation();
			// The first container stands in for one row height, plus 26 when categorizing.
			var container = gallery?.ContainerFromIndex(0);
			if ((container != null) && container.IsVisible)
			{
				minHeight = Math.Max(minHeight, 
					(gallery.IsCategorizing ? 26 : 0) + container.Bounds.Height);
			}
			return minHeight;
		}
		
		/// <summary>
		/// Gets or sets the minimum measure width.
		/// </summary>
		internal double MinimumMeasureWidth
		{
			get => this.minimumMeasureWidth;
			set => this.minimumMeasureWidth = value;
		}

		private BarMenuGallery GetTemplatedParentAutomation()
		{
			return this.TemplatedParent as BarMenuGallery;
		}

		/// <summary>
		/// Gets or sets the requested size from the parent gallery.
		/// </summary>
		internal Size? RequestedSize
		{
			get => this.requestedSize;
			set => this.requestedSize = value;
		}
		
		/// <summary>
		/// Resets the requested size and triggers a new measure pass.
		/// </summary>
		internal void ResetRequestedSize()
		{
			this.RequestedSize = null;
			this.MinimumMeasureWidth = 0;
			this.InvalidateMeasure();
		}
		
		private double ScrollViewerBorderWidth
		{
			get
			{
				// If the theme does not supply a double-valued scroll bar thickness, this falls
				// back to 20. The look-up takes the panel's actual theme variant.
				if (this.TryGetResource(ThemeResourceKind.ScrollBarThickness.ToResourceKey(), this.ActualThemeVariant, out var value) && (value is double width))
					return width;
				return 20.0;
			}
		}

		#region Base class overrides
		
		/// <summary>
		/// Arranges the content of a <see cref="Panel"/> element.
		/// </summary>
		/// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
		/// <returns>The actual size that is used after the element is arranged in layout.</returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			// Arrange children
			foreach (var child in this.Children.Where(e => e.IsVisible))
				child.Arrange(new Rect(new Point(), finalSize));
			
			// Update the requested size with the final size
			if (this.RequestedSize != null)
				this.RequestedSize = finalSize;
			
			return finalSize;
		}

		/// <summary>
		/// Measures the child elements of a <see cref="Panel"/> in anticipation of arranging them during the <see cref="Panel.ArrangeOverride(Size)"/> pass.
		/// </summary>
		/// <param name="constraint">The available size.</param>
		/// <returns>The desired size of the panel, based on the child elements' sizes and the layout implementation.</returns>
		protected override Size MeasureOverride(Size constraint)
		{
			// Enforce a minimum width and height
			double desiredWidth = 0;
			double desiredHeight = 0;
			
			if (this.RequestedSize != null)
			{
				// Width adds room for the vertical scroll bar to the larger of the requested width
				// and the content minimum. Height never drops below one row, and both stay within
				// the constraint.
				constraint = new Size(
					Math.Min(constraint.Width, Math.Max(this.minimumMeasureWidth, this.RequestedSize.Value.Width) + this.ScrollViewerBorderWidth), 
					Math.Min(constraint.Height, Math.Max(this.GetMinHeight(), this.RequestedSize.Value.Height)));
			}

			foreach (var child in this.Children.Where(e => e.IsVisible))
			{
				child.Measure(constraint);
				desiredWidth = Math.Max(desiredWidth, Math.Round(child.DesiredSize.Width, MidpointRounding.AwayFromZero));
				desiredHeight = Math.Max(desiredHeight, Math.Round(child.DesiredSize.Height, MidpointRounding.AwayFromZero));
			}
			
			if (this.RequestedSize != null)
			{
				// The requested size acts as a floor on the desired size, then the constraint caps
				// it again below.
				desiredWidth = Math.Max(desiredWidth, this.RequestedSize.Value.Width);
				desiredHeight = Math.Max(desiredHeight, this.RequestedSize.Value.Height);
			}
				
			if (!double.IsPositiveInfinity(constraint.Width))
				desiredWidth = Math.Min(constraint.Width, desiredWidth);
			if (!double.IsPositiveInfinity(constraint.Height))
				desiredHeight = Math.Min(constraint.Height, desiredHeight);
			return new Size(desiredWidth, desiredHeight);
		}
		
		#endregion

	} // Class
	
} // Namespace
