using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Templates;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.VisualTree;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
	/// <summary>
	/// Provides helper methods for use within bar services and controls.
	/// </summary>
	internal static class BarsHelper
	{
		// Private static methods

		// Recursive helper to find the root popup anchor
		private static Control? GetRootPopupAnchor(Control element)
		{
			// Try to find a popup root
			if (element.FindAncestorOfType<PopupRoot>() is PopupRoot popupRoot &&
				popupRoot.Parent?.TemplatedParent is Control popupControl)
			{
				// Recurse into the popup's anchor
				return GetRootPopupAnchor(popupControl) ?? popupControl;
			}

			// If no popup root, there is no anchor
			return null;
		}

		/// <summary>
		/// Binds the to common properties from parent element.
		/// </summary>
		/// <param name="childObj">An <see cref="AvaloniaObject"/> that will receive the binding.</param>
		/// <param name="parentElement">A parent <see cref="Visual"/>.</param>
		/// <param name="additionalProperties">An array of additional <see cref="AvaloniaProperty"/> instances for which to bind.</param>
		public static void BindToCommonPropertiesFromParentElement(this AvaloniaObject childObj, Visual parentElement, params AvaloniaProperty[] additionalProperties)
		{
			if (parentElement != null && childObj != null)
			{
				// Union also removes duplicates, so an additional property already in the common
				// set is bound only once.
				var propertiesToBind = (additionalProperties == null
					? commonPropertiesArray
					: commonPropertiesArray.Union(additionalProperties)).ToArray();

				childObj.BindToPropertiesFromParentElement(parentElement, propertiesToBind);
			}
		}

		/// <summary>
		/// Binds the specified properties to properties from parent element.
		/// </summary>
		/// <param name="childObj">An <see cref="AvaloniaObject"/> that will receive the binding.</param>
		/// <param name="parentElement">A parent <see cref="Visual"/>.</param>
		/// <param name="properties">An array of <see cref="AvaloniaProperty"/> instances to which to bind.</param>
		public static void BindToPropertiesFromParentElement(this AvaloniaObject childObj, Visual parentElement, params AvaloniaProperty[] properties)
		{
			if (parentElement != null && childObj != null && properties != null)
			{
				foreach (var property in properties)
				{
					if (property != null)
					{
						// Only Visual children get a live one-way binding. Any other object
						// receives a one-time copy of the parent's current value and does not
						// follow later changes.
						if (childObj is Visual visualChildObj)
							visualChildObj.BindToProperty(property, parentElement, property, BindingMode.OneWay);
						else
							childObj.SetValue(property, parentElement.GetValue(property));
					}
				}
			}
		}

		/// <summary>
		/// Clears the common <see cref="Visual.VisualParent"/> property bindings.
		/// </summary>
		/// <param name="childObj">An <see cref="AvaloniaObject"/> that contains the bindings.</param>
		/// <param name="additionalProperties">An array of additional <see cref="AvaloniaProperty"/> instances for which to bind.</param>
		public static void ClearCommonParentElementPropertyBindings(this AvaloniaObject childObj, params AvaloniaProperty[] additionalProperties)
		{
			if (childObj != null)
			{
				// Uses the same common set plus extras as the bind method, so a matching call
				// clears exactly what was bound.
				var propertiesToClear = (additionalProperties == null
					? commonPropertiesArray
					: commonPropertiesArray.Union(additionalProperties)).ToArray();
				childObj.ClearParentElementPropertyBindings(propertiesToClear);
			}
		}

		/// <summary>
		/// Clears the specified <see cref="Visual.VisualParent"/> property bindings.
		/// </summary>
		/// <param name="childObj">An <see cref="AvaloniaObject"/> that contains the bindings.</param>
		/// <param name="properties">An array of <see cref="AvaloniaProperty"/> instances to which to bind.</param>
		public static void ClearParentElementPropertyBindings(this AvaloniaObject childObj, params AvaloniaProperty[] properties)
		{
			if (childObj != null && properties != null)
			{
				foreach (var property in properties)
				{
					if (property != null)
						childObj.ClearValue(property);
				}
			}
		}

		/// <summary>
		/// Creates an item container using the given template selector and item.
		/// </summary>
		/// <param name="templateSelector">An <see cref="ItemContainerTemplateSelector"/> which can provide templates based on the item.</param>
		/// <param name="parentItemsControl">The <see cref="ItemsControl"/> that will own the container.</param>
		/// <param name="item">The item</param>
		/// <returns>A <see cref="Control"/> container.</returns>
		public static Control? CreateItemsControlContainer(this IItemContainerTemplateSelector? templateSelector, ItemsControl? parentItemsControl, object? item)
		{
			// With no template for the item, a Control item is used as its own container. When
			// there is no template and the item is not a Control, this returns null.
			var dataTemplate = templateSelector?.SelectTemplate(item, parentItemsControl);
			if (dataTemplate == null)
			{
				if (item is Control controlItem)
					return controlItem;
			}

			return dataTemplate?.Build(item);
		}

		/// <summary>
		/// Executes an action on children (containers) of the specified <see cref="ItemsControl"/>.
		/// </summary>
		/// <typeparam name="T">The type of item to enumerate.</typeparam>
		/// <param name="itemsControl">The <see cref="ItemsControl"/>.</param>
		/// <param name="action">The action to execute.</param>
		public static void ExecuteOnItemsControlChildren<T>(ItemsControl itemsControl, Action<T> action) where T : Control
		{
			if (action != null)
			{
				foreach (var item in GetItemsControlChildren<T>(itemsControl))
					action(item);
			}
		}

		/// <summary>
		/// Gets an <see cref="IEnumerable{T}" /> containing the children (containers) of the specified <see cref="ItemsControl" />.
		/// </summary>
		/// <param name="itemsControl">The <see cref="ItemsControl"/>.</param>
		/// <returns>
		/// An <see cref="IEnumerable{T}"/> containing the children (containers) of the specified <see cref="ItemsControl" />.
		/// </returns>
		public static IEnumerable<T> GetItemsControlChildren<T>(ItemsControl itemsControl) where T : Control
		{
			if (itemsControl != null)
			{
				// Returns any pre-populated items that don't have a container
				for (var i = 0; i < itemsControl.Items.Count; i++)
				{
					// An item that is already a T is yielded as it is, even if it has not been
					// realized. Otherwise the realized container is used, and indexes with neither
					// are skipped.
					if (itemsControl.Items[i] is T container)
						yield return container;
					else if (itemsControl.ContainerFromIndex(i) is T potentialContainer)
						yield return potentialContainer;
				}
			}
		}

		/// <summary>
		/// Gets the root bar control for an element.
		/// </summary>
		/// <param name="element">An <see cref="Visual"/> from which to retrieve the root bar control.</param>
		/// <returns>The root bar control visual ancestor if available; otherwise, <c>null</c>.</returns>
		public static IRootBarControl? GetRootBarControlVisualAncestor(this Visual? element)
		{
			// Walks visual ancestors, not logical ones, so elements inside templates and popups
			// are covered. The three special cases below map overflow panels and popups back to
			// the control that owns them.
			var visualAncestors = element?.GetVisualAncestors();
			if (visualAncestors != null)
			{
				foreach (var parentVisual in visualAncestors)
				{
					if (parentVisual is IRootBarControl rootBarControl)
						return rootBarControl;
					else
					{
						if (parentVisual is ItemsPresenter itemsPresenter)
						{
							// This handles quick access toolbar overflow items panel
							if (itemsPresenter.TemplatedParent is Ribbon ribbon)
								return ribbon;
						}
						else if (parentVisual is RibbonQuickAccessToolBarOverflowPanel ribbonQuickAccessToolBarOverflowPanel)
						{
							// Quick access toolbar overflow items are treated as belonging to the
							// ribbon, not the toolbar.
							if (ribbonQuickAccessToolBarOverflowPanel.TemplatedParent is RibbonQuickAccessToolBar quickAccessToolBar)
								return quickAccessToolBar.Ribbon;
						}
						else if (parentVisual is PopupRoot popupRoot)
						{
							// Handle popups with control in between (e.g. date picker)
							return (popupRoot.Parent?.TemplatedParent as Visual).GetRootBarControlVisualAncestor();
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the root popup anchor invocation focus behavior for the specified element.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="behaviorSourceElement">
		/// When the method returns, contains the element that stores the invocation focus behavior.
		/// </param>
		/// <param name="behavior">
		/// When the method returns, contains the invocation focus behavior.
		/// </param>
		public static void GetRootPopupAnchorInvocationFocusBehavior(Control element, out Control? behaviorSourceElement, out InvocationFocusBehavior behavior)
		{
			// Defaults apply when the element is not inside a popup.
			behaviorSourceElement = null;
			behavior = InvocationFocusBehavior.Default;

			if (GetRootPopupAnchor(element) is Control primaryAnchorElement)
			{
				// For drop-down and gallery buttons, the behavior is read from the control that
				// owns the button rather than from the button itself. A collapsed gallery button
				// whose templated parent is not a RibbonGallery yields no source, and the default
				// is kept.
				Control? resultRootAnchor = primaryAnchorElement switch
				{
					BarComboBoxDropDownButton comboButton => comboButton.Owner,

					RibbonGalleryMoreButton moreBtn => moreBtn.Owner,

					RibbonGalleryCollapsedButton collapsedBtn =>
						collapsedBtn.TemplatedParent as RibbonGallery,

					_ => primaryAnchorElement
				};

				behaviorSourceElement = resultRootAnchor;

				if (behaviorSourceElement != null)
					behavior = BarControlService.GetInvocationFocusBehavior(behaviorSourceElement);
			}
		}

		/// <summary>
		/// Gets the specified item's <see cref="IBarControlTemplatedParent.ViewModel"/> value.
		/// </summary>
		/// <param name="itemOrControl">The item to check.</param>
		/// <returns>The <see cref="IBarControlTemplatedParent.ViewModel"/> value if the item is part of an <see cref="ItemsControl"/> container; otherwise, <c>null</c>.</returns>
		public static object? GetViewModel(object itemOrControl)
		{
			if (itemOrControl is Control itemOrControlAsControl)
			{
				var itemsControl = ItemsControl.ItemsControlFromItemContainer(itemOrControlAsControl);
				if (itemsControl != null)
				{
					var itemAsItem = itemsControl.ItemFromContainer(itemOrControlAsControl);
					// When the container is itself the item, or no item is found, there is no
					// separate view model. A non-Control argument is returned as its own view
					// model.
					if ((itemOrControl != itemAsItem) && (itemAsItem != AvaloniaProperty.UnsetValue))
						return itemAsItem;
				}

				return null;
			}

			return itemOrControl;
		}

		/// <summary>
		/// Gets the spacer extent around a child element.
		/// </summary>
		/// <param name="childElement">The <see cref="Control"/> child.</param>
		/// <param name="beforeSpacerExtent">When the method returns, contains the spacer extent before the child.</param>
		/// <param name="afterSpacerExtent">When the method returns, contains the spacer extent after the child.</param>
		public static void GetSpacerExtentAroundChild(Control childElement, out double beforeSpacerExtent, out double afterSpacerExtent)
		{
			// Both extents stay 0 unless the density is Spacious. For example, a child suggesting
			// Before and After gets 8 on each side, 16 in total.
			beforeSpacerExtent = 0;
			afterSpacerExtent = 0;

			// Only add space for certain density settings
			if (childElement != null && LayoutSettings.Instance.UserInterfaceDensity == UserInterfaceDensity.Spacious)
			{
				var spacingSuggestion = BarControlService.GetPanelSpacingSuggestion(childElement);
				if (spacingSuggestion.HasFlag(PanelSpacingSuggestion.Before))
					beforeSpacerExtent = 8;
				if (spacingSuggestion.HasFlag(PanelSpacingSuggestion.After))
					afterSpacerExtent = 8;
			}
		}

		/// <summary>
		/// Transfers the specified property value to a <see cref="Control"/> if it is the correct type.
		/// </summary>
		/// <typeparam name="T">The type of control to support.</typeparam>
		/// <param name="childObj">The <see cref="Control"/> child object to transfer to.</param>
		/// <param name="property">
		/// The <see cref="AvaloniaProperty"/> to transfer.  This property is expected to exist on both the <typeparamref name="T" /> instance and the <paramref name="childObj" />.
		/// </param>
		/// <param name="value">The new value.</param>
		public static void TransferPropertyValueToControlChild<T>(Control? childObj, AvaloniaProperty? property, object? value) where T : Control
		{
			// Children of any type other than T are left unchanged, so one call can safely target
			// mixed children.
			if (childObj is T && property != null)
				childObj.SetValue(property, value);
		}

		/// <summary>
		/// Transfers the specified property value to children (containers) of the specified <see cref="ItemsControl" />.
		/// </summary>
		/// <typeparam name="T">The type of child to support.</typeparam>
		/// <param name="itemsControl">The <see cref="ItemsControl"/>.</param>
		/// <param name="property">
		/// The <see cref="AvaloniaProperty"/> to transfer.  This property is expected to exist on both the <typeparamref name="T" /> children and the <paramref name="itemsControl" />.
		/// </param>
		/// <param name="elementValueFunc">A <see cref="Func{T, TResult}"/> that will be called to retrieve the new value for each child.</param>
		public static void TransferPropertyValueToItemsControlChildren<T>(ItemsControl itemsControl, AvaloniaProperty property, Func<T, object> elementValueFunc) where T : Control
		{
			if (itemsControl != null)
			{
				// Only realized containers are updated. Items without a container are skipped.
				for (var i = itemsControl.Items.Count - 1; i >= 0; i--)
					if (itemsControl.ContainerFromIndex(i) is T child)
						child.SetValue(property, elementValueFunc(child));
			}
		}

		/// <summary>
		/// Validates the container so that it can be wrapped within the detault context (e.g. a panel or overflow items control).
		/// </summary>
		/// <param name="container">
		/// The <see cref="Control"/> container to validate.  Ths may differ from the owner's container type (e.g. if it isn't part of an <see cref="ItemsControl"/>).
		/// </param>
		/// <exception cref="ArgumentException">The specified container is of a type that won't work within the context.</exception>
		public static void ValidateContainerForDefaultContext(Control? container)
		{
			// A non-null type is the suggested replacement control and causes rejection. Null,
			// including for a null container, means the container is accepted. BarSplitMenuItem is
			// matched before BarMenuItem.
			Type? type = container switch
			{
				BarSplitMenuItem item =>
					item.IsCheckable ? typeof(BarSplitToggleButton) : typeof(BarSplitButton),

				BarMenuItem item =>
					item.HasSubMenu ? typeof(BarPopupButton) :
					item.IsCheckable ? typeof(BarToggleButton) :
					typeof(BarButton),

				BarMenuGallery => container is RibbonGroup ? typeof(RibbonGallery) : typeof(BarComboBox),
				BarMenuControlWrapper => null, // Allowed
				BarMenuHeading => null, // Allowed

				_ => null
			};

			if (type != null)
				throw new ArgumentException($"The control '{container}' (type '{container!.GetType().Name}') cannot be used within a bar or ribbon context.  Please use the '{type.Name}' control instead.");
		}

		/// <summary>
		/// Validates the container so that it can be wrapped within a bar menu context.
		/// </summary>
		/// <param name="container">The <see cref="Control"/> container to validate.</param>
		/// <exception cref="ArgumentException">The specified container is of a type that won't work within the context.</exception>
		public static void ValidateContainerForMenuContext(Control? container)
		{
			// A menu item with a header may stand in for a bar control held in its data context,
			// so that control is the one checked.
			if (container is MenuItem menuItem && menuItem.Header != null)
			{
				// Could be an emulated menu item - check the data context
				if (menuItem.DataContext is Control dataContextControl)
					container = dataContextControl;
			}

			// Split buttons are checked first so they get the split menu item suggestion rather
			// than the plain menu item one.
			if (container is BarSplitButton)
			{
				// It is a split button
				throw new ArgumentException($"The control '{container}' (type '{container.GetType().Name}') cannot be used within a menu context.  Please use the '{typeof(BarSplitMenuItem).Name}' control instead.");
			}
			if (container is BarButton || container is BarPopupButton)
			{
				throw new ArgumentException($"The control '{container}' (type '{container.GetType().Name}') cannot be used within a menu context.  Please use the '{typeof(BarMenuItem).Name}' control instead.");
			}
			else if (container is BarComboBox || container is RibbonGallery)
			{
				// It is a combo box or ribbon gallery
				throw new ArgumentException($"The control '{container}' (type '{container.GetType().Name}') cannot be used within a menu context.  Please use the '{typeof(BarMenuGallery).Name}' control instead.");
			}
		}

		/// <summary>
		/// Validates the container so that it can be wrapped within the tool bar context (e.g. a tool bar overflow items control).
		/// </summary>
		/// <param name="container">The <see cref="Control"/> container to validate.</param>
		/// <exception cref="ArgumentException">The specified container is of a type that won't work within the context.</exception>
		public static void ValidateContainerForToolBarContext(Control container)
		{
			// Ribbon structural containers are rejected outright. Anything else also has to pass
			// the default context rules.
			if (container is RibbonTabItem || container is RibbonGroup || container is RibbonControlGroup || container is RibbonMultiRowControlGroup)
				throw new ArgumentException($"The control '{container}' (type '{container.GetType().Name}') cannot be used within a toolbar context.  Please place its contained controls directly within the toolbar instead.");
			else
				ValidateContainerForDefaultContext(container);
		}

		// Private constants and static fields
		private static readonly AvaloniaProperty[] commonPropertiesArray = new AvaloniaProperty[]
		{
			BarControlService.ItemContainerTemplateSelectorProperty,
			BarControlService.RootBarControlProperty,
			ThemeProperties.IsAnimationEnabledProperty,
		};
	}
}
