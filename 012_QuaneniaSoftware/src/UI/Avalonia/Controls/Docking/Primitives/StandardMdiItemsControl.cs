/*
 * Creates a StandardMdiWindowControl container for every item and, when the item is a
 * DockingWindow, ties that container to the hosting StandardMdiHost, which is the templated parent
 * if it is one, otherwise the nearest visual ancestor. Preparation binds the window's title, icon,
 * button permissions, state and restored bounds to the docking window, seeds the size from stored
 * bounds and takes a z-index from the host. Clearing detaches the host and clears the same set of
 * properties plus the data context, so a recycled container is reset before it serves another
 * item.
 */
using System.ComponentModel;
using QuaneniaSoftware.Internal;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// Represents a standard MDI items control.
/// </summary>
/// <seealso cref="ItemsControl" />
[ToolboxItem(false)]
public class StandardMdiItemsControl : ItemsControl
{
	/// <summary>
	/// Gets the hosting control, considering either the templated parent (if specified) or the direct visual ancestor.
	/// </summary>
	/// <returns>The hosting control.</returns>
	private StandardMdiHost? GetHostControl() => (TemplatedParent as StandardMdiHost) ?? this.FindAncestorOfType<StandardMdiHost>();

	/// <inheritdoc/>
	protected override void ClearContainerForItemOverride(Control container)
	{
		if (container is StandardMdiWindowControl standardMdiWindowControl)
		{
			// Undoes the SetMdiHost call made during preparation; the ClearValue calls that follow
			// cover exactly the properties preparation binds.
			standardMdiWindowControl.SetMdiHost(null);
			standardMdiWindowControl.ClearValue(WindowControl.IconProperty);
			standardMdiWindowControl.ClearValue(WindowControl.IconTemplateProperty);
			standardMdiWindowControl.ClearValue(WindowControl.IsCloseButtonAllowedProperty);
			standardMdiWindowControl.ClearValue(WindowControl.IsMaximizeButtonAllowedProperty);
			standardMdiWindowControl.ClearValue(WindowControl.IsMaximizedFrameVisibleProperty);
			standardMdiWindowControl.ClearValue(WindowControl.IsMinimizeButtonAllowedProperty);
			standardMdiWindowControl.ClearValue(WindowControl.IsRestoreButtonAllowedProperty);
			standardMdiWindowControl.ClearValue(WindowControl.RestoredBoundsProperty);
			standardMdiWindowControl.ClearValue(WindowControl.TitleProperty);
			standardMdiWindowControl.ClearValue(WindowControl.WindowStateProperty);
			standardMdiWindowControl.ClearValue(StandardMdiWindowControl.ContextContentProperty);
			standardMdiWindowControl.ClearValue(StandardMdiWindowControl.ContextContentTemplateProperty);
			standardMdiWindowControl.ClearValue(StandardMdiWindowControl.IsReadOnlyProperty);
		}

		// Pairs with the data context assignment in preparation so the container no longer refers
		// to its old item.
		container.DataContext = null;

		base.ClearContainerForItemOverride(container);
	}

	/// <inheritdoc/>
	protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey)
		=> new StandardMdiWindowControl() ;

	/// <inheritdoc/>
	protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey)
		=> NeedsContainer<StandardMdiWindowControl>(item, out recycleKey);

	/// <inheritdoc/>
	protected override void PrepareContainerForItemOverride(Control container, object? item, int index)
	{
		base.PrepareContainerForItemOverride(container, item, index);
		// Set after the base call so the item becomes the container's data context whether or not
		// it is a DockingWindow.
		container.DataContext = item;

		// Prepare the standard MDI window
		if (container is StandardMdiWindowControl swc)
		{
			// Items that are not DockingWindow get only the data context: no host, bindings,
			// sizing or z-order.
			if (item is DockingWindow tw)
			{
				// GetHostControl can return null; the host-dependent steps further down are then
				// skipped.
				swc.SetMdiHost(this.GetHostControl());

				swc.BindToProperty(
					StandardMdiWindowControl.ContextContentProperty,
					tw,
					StyledElement.DataContextProperty,
					BindingMode.OneWay,
					new NonVisualConverter());

				swc.BindToProperty(
					StandardMdiWindowControl.ContextContentTemplateProperty,
					tw,
					DockingWindow.StandardMdiTitleBarContextContentTemplateProperty,
					BindingMode.OneWay);

				swc.BindToProperty(
					WindowControl.IconProperty,
					tw,
					DockingWindow.IconProperty,
					BindingMode.OneWay);

				swc.BindToProperty(
					WindowControl.IconTemplateProperty,
					tw,
					DockingWindow.IconTemplateProperty,
					BindingMode.OneWay);

				swc.BindToProperty(
					WindowControl.IsCloseButtonAllowedProperty,
					tw,
					DockingWindow.CanCloseResolvedProperty,
					BindingMode.OneWay);

				swc.BindToProperty(
					WindowControl.IsMaximizeButtonAllowedProperty,
					tw,
					DockingWindow.CanStandardMdiMaximizeResolvedProperty,
					BindingMode.OneWay);

				swc.BindToProperty(
					WindowControl.IsMinimizeButtonAllowedProperty,
					tw,
					DockingWindow.CanStandardMdiMinimizeResolvedProperty,
					BindingMode.OneWay);

				// Restore permission reuses the resolved maximize flag, so restore is allowed
				// exactly when maximize is.
				swc.BindToProperty(
					WindowControl.IsRestoreButtonAllowedProperty,
					tw,
					DockingWindow.CanStandardMdiMaximizeResolvedProperty,
					BindingMode.OneWay);

				// Two-way, so moving or resizing the control writes its bounds back to the docking
				// window's StandardMdiBounds.
				swc.BindToProperty(
					WindowControl.RestoredBoundsProperty,
					tw,
					DockingWindow.StandardMdiBoundsProperty,
					BindingMode.TwoWay);

				swc.BindToProperty(
					WindowControl.TitleProperty,
					tw,
					DockingWindow.TitleProperty,
					BindingMode.OneWay);

				swc.BindToProperty(
					WindowControl.WindowStateProperty,
					tw,
					DockingWindow.StandardMdiWindowStateProperty,
					BindingMode.TwoWay);

				// Only document windows supply IsReadOnly; for other docking windows it keeps its
				// default.
				if (tw is DocumentWindow)
				{
					swc.BindToProperty(
						StandardMdiWindowControl.IsReadOnlyProperty,
						tw,
						DocumentWindow.IsReadOnlyProperty,
						BindingMode.OneWay);
				}

				var mdiHost = swc.GetMdiHost();
				if (mdiHost is not null)
				{
					swc.BindToProperty(
						WindowControl.IsMaximizedFrameVisibleProperty,
						mdiHost,
						StandardMdiHost.AreMaximizedWindowFramesVisibleProperty,
						BindingMode.OneWay);

					// Explicit size applies only when the window is not maximized and StandardMdi
					// is not among its size-to-content modes; for example, stored bounds 400 by
					// 300 give Width 400 and Height 300.
					if (swc.WindowState != WindowState.Maximized &&
						!tw.SizeToContentModes.HasFlag(SizeToContentModes.StandardMdi))
					{
						// Ensure the dimensions are set before trying to position the window
						var bounds = tw.StandardMdiBounds;
						// Default bounds mean none were stored, so the control keeps sizing itself
						// from its content.
						if (bounds != default)
						{
							swc.Width = bounds.Width;
							swc.Height = bounds.Height;
						}
					}

					// Each prepared window is raised to the top of the host's z-order and the
					// returned value becomes its ZIndex.
					var zIndex = mdiHost.BringWindowToTopOfZOrder(tw);
					swc.ZIndex = zIndex;
				}
			}
		}
	}
}
