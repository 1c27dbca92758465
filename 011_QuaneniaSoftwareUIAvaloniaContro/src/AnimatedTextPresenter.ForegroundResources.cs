namespace QuaneniaSoftware.UI.Avalonia.Controls;

using QuaneniaSoftware.UI.Avalonia.Controls.Rendering;
using QuaneniaSoftware.UI.Avalonia.Internal;
using global::Avalonia.Media;

/// <summary>
/// Presents animated text.
/// </summary>
public partial class AnimatedTextPresenter : CanvasControl
{
	/// <summary>
	/// Represents the transition endpoint color resources.
	/// </summary>
	/// <typeparam name="T">The type of brush resource, such as <see cref="IBrush"/>.</typeparam>
	/// <param name="oldForegroundResource">The old foreground resource.</param>
	/// <param name="newForegroundResource">The new foreground resource.</param>
	/// <param name="transitionForegroundResource">The opacity transition resource.</param>
	internal readonly struct TextTransitionForegroundResources<T>(
		T? oldForegroundResource,
		T? newForegroundResource,
		T? transitionForegroundResource = null) where T : class
	{
		/// <summary>
		/// Gets the current foreground resource.
		/// </summary>
		public T? NewForegroundResource { get; } = newForegroundResource;

		/// <summary>
		/// Gets the outgoing foreground resource.
		/// </summary>
		public T? OldForegroundResource { get; } = oldForegroundResource;

		/// <summary>
		/// Gets the transient opacity-transition foreground resource, if opacity transition rendering is used.
		/// </summary>
		public T? TransitionForegroundResource { get; } = transitionForegroundResource;

		/// <summary>
		///  Gets a value indicating whether the endpoints share one resource.
		/// </summary>
		public bool UsesSharedResource => ReferenceEquals(this.OldForegroundResource, this.NewForegroundResource);
	}
}
