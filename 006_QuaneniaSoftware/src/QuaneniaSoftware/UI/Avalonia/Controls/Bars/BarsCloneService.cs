using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>Provides cloning services for the bars controls, including conversion between bar controls and menu items.</summary>
public class BarsCloneService : CloneServiceBase
{
	/// <summary>Creates a clone of the specified object.</summary>
	/// <param name="original">The original object.</param>
	/// <param name="options">Optional clone options, where <c>null</c> uses <see cref="CloneOptions"/>.</param>
	/// <param name="defaultType">The default type of clone to create.</param>
	/// <returns>The clone, or <c>null</c> if no clone instance can be created.</returns>
	[RequiresUnreferencedCode("Cloning object properties makes heavy use of reflection and types that cannot be statically discovered.")]
	protected override object? CreateCloneCore(object original, CloneOptions options, [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicParameterlessConstructor)] Type? defaultType) {
		// A null options object is replaced so the CloneType swap below always has an instance to
		// modify.
		if (options == null) options = new CloneOptions();

		// Create a standard clone
		var clone = base.CreateCloneCore(original, options, defaultType);

		// Handle BarMenuItem creating over MenuItem
		// This mimics BarMenuGalleryHostItemEntry
		if ((original is BarMenuGalleryHostBase sourceHost) && (clone is BarMenuItem targetMenuItem)) {
			// Clear ItemsSource and ItemTemplate to prevent auto-population from gallery's items
			targetMenuItem.ItemsSource = null;
			// Without this, the menu item would generate entries from the gallery's items in
			// addition to the explicit children added below.
			targetMenuItem.ItemTemplate = null;

			// Create the gallery clone
			var oldType = options.CloneType;
			// The shared options object is temporarily retargeted so the base clone produces a
			// BarMenuGallery from the same host; any later clone in this method would otherwise
			// inherit that type.
			options.CloneType = typeof(BarMenuGallery);
			var galleryClone = base.CreateCloneCore(original, options, null) as BarMenuGallery;
			// Restored before the above and below items are cloned, so those items are created
			// with the caller's clone type rather than as galleries.
			options.CloneType = oldType;

			// Manually handle properties that couldn't be cloned correctly
			if (galleryClone != null) {
				// Properties that return null on non-explicit access and/or fail to clone the underlying type
				var propertiesToHandle = new[] {
					BarMenuGalleryHostBase.MaxMenuColumnCountProperty,
				};

				// Only unassigned values are copied here, reading the effective value from the
				// host because the base clone skips properties that were never set explicitly.
				foreach (var property in propertiesToHandle) {
					// Skip if explicitly assigned; base clone logic would have handled it
					if (IsPropertyExplicitlyAssigned(sourceHost, property)) continue;

					// Routed through this service's own mapping, so the host's menu column count
					// lands on the gallery's MaxColumnCountProperty rather than a same-named
					// property.
					var targetProp = ResolveTargetAvaloniaProperty(sourceHost, galleryClone, property);
					if (targetProp != null) {
						galleryClone.SetValue(targetProp, sourceHost.GetValue(property));
					}
				}
			}

			// Add cloned above menu items to target menu item
			if (sourceHost.AboveMenuItems != null) {
				// Items that are not Visual instances are skipped; above items are added before
				// the gallery so the menu order is above items, then gallery, then below items.
				foreach (var item in sourceHost.AboveMenuItems.OfType<Visual>()) {
					var clonedItem = base.CreateCloneCore(item, options, null);
					if (clonedItem != null) targetMenuItem.Items.Add(clonedItem);
				}
			}

			// Add cloned gallery to target menu item
			if (galleryClone != null)
				targetMenuItem.Items.Add(galleryClone);

			// Add cloned below menu items to target menu item
			if (sourceHost.BelowMenuItems != null) {
				// Below items are appended last, after the gallery, keeping the same order the
				// host shows on its menu.
				foreach (var item in sourceHost.BelowMenuItems.OfType<Visual>()) {
					var clonedItem = base.CreateCloneCore(item, options, null);
					if (clonedItem != null) targetMenuItem.Items.Add(clonedItem);
				}
			}
		}
		// Handle ToggleButton to MenuItem conversion
		else if ((original is BarToggleButton || original is ToggleButton) && clone is MenuItem targetMenuItemToggle) {
			// Initialize type as toggle for safety
			targetMenuItemToggle.ToggleType = MenuItemToggleType.CheckBox;
		}

		// May be null when the base clone cannot create an instance; the gallery and toggle
		// handling then does not run.
		return clone;
	}

	/// <summary>Returns a value indicating whether the specified property is transferable between two objects.</summary>
	/// <param name="source">The source object.</param>
	/// <param name="target">The target object.</param>
	/// <param name="property">The property.</param>
	/// <returns><c>true</c> if the property is transferable; otherwise, <c>false</c>.</returns>
	protected override bool IsTransferableProperty(object source, object target, AvaloniaProperty property) {
		// Ignore attached properties that would cause a crash
		if ((property == BarControlService.HasLabelProperty)
			|| (property == BarControlService.RootBarControlProperty)
			|| (property == BarControlService.VariantSizeProperty)
			|| (property == ExternalHeaderPresenter.ExternalHeaderPresenterProperty)
			|| (property == ExternalHeaderPresenter.SourceElementProperty)
			|| (property == Ribbon.LayoutModeProperty))
			return false;

		// Ignore internal animation properties
		if (property.Name == "AnimationRunner" || property.Name == "CurrentAnimatedBounds" || property.Name == "TargetBounds")
			return false;

		return base.IsTransferableProperty(source, target, property);
	}

	/// <summary>Resolves the target property to assign the source's property value to.</summary>
	/// <param name="source">The source object.</param>
	/// <param name="target">The target object.</param>
	/// <param name="sourceProperty">The source property.</param>
	/// <returns>The resolved <see cref="AvaloniaProperty"/> to assign to.</returns>
	protected override AvaloniaProperty? ResolveTargetAvaloniaProperty(AvaloniaObject source, AvaloniaObject target, AvaloniaProperty sourceProperty) {
		// Helper local function to check if an object is a ribbon control that can be transformed
		bool isTransformableRibbonControl(object item) => (item is BarButton) || (item is BarPopupButton) || (item is BarMenuItem);

		// Map MenuItem properties to bar controls
		bool isSourceRibbon = isTransformableRibbonControl(source);
		// Mapping applies only when exactly one side is a transformable ribbon control; two ribbon
		// controls or two plain controls keep the base resolution.
		bool isTargetRibbon = isTransformableRibbonControl(target);
		if (!isSourceRibbon && isTargetRibbon) {
			// Only string headers map to a label, so a header holding a control or other content
			// falls through to the base resolution.
			if (sourceProperty == HeaderedItemsControl.HeaderProperty && source.GetValue(HeaderedItemsControl.HeaderProperty) is string)
				return BarControlService.LabelProperty;
			// An icon maps only when it is an Image with a source, since the bar side stores the
			// image itself rather than a control.
			if (sourceProperty == MenuItem.IconProperty && source.GetValue(MenuItem.IconProperty) is Image im && im.Source != null)
				return BarControlService.SmallIconProperty;
		}
		else if (isSourceRibbon && !isTargetRibbon) { // Reverse mapping - bar controls to MenuItem
			// Only MenuItem targets take the reverse mapping; other non-ribbon targets fall
			// through to the shared checks below.
			if (target is MenuItem) {
				if (sourceProperty == BarControlService.LabelProperty)
					return HeaderedItemsControl.HeaderProperty;
				if (sourceProperty == BarControlService.SmallIconProperty)
					return MenuItem.IconProperty;
			}
		}

		// Shortcut and check state are mapped by target kind alone, whether or not either side is
		// a ribbon control.
		if ((sourceProperty == MenuItem.InputGestureProperty) && (target is not MenuItem))
			return BarControlService.InputGestureProperty;
		if ((sourceProperty == BarControlService.InputGestureProperty) && (target is MenuItem))
			return MenuItem.InputGestureProperty;
		if ((sourceProperty == MenuItem.IsCheckedProperty) && (target is not MenuItem))
			return BarControlService.IsCheckedProperty;
		if ((sourceProperty == BarControlService.IsCheckedProperty) && (target is MenuItem))
			return MenuItem.IsCheckedProperty;

		// Specialized Galleries conversion logic
		if (target is BarMenuItem) {
			if (source is BarMenuGalleryHostBase) {
				if (sourceProperty == BarMenuGalleryHostBase.PopupClosedCommandProperty)
					return BarMenuItem.PopupClosedCommandProperty;
				if (sourceProperty == BarMenuGalleryHostBase.PopupOpeningCommandProperty)
					return BarMenuItem.PopupOpeningCommandProperty;
			}

			// Provide null context for properties that cross-over as actual items
			if ((source is ContentControl) && (sourceProperty == ContentControl.ContentProperty))
				return null;
		}
		else if (target is BarMenuGallery) {
			// Each host "OnMenu" or "Menu" setting maps to the matching gallery setting that drops
			// that part of the name.
			if (source is BarMenuGalleryHostBase) {
				if (sourceProperty == BarMenuGalleryHostBase.AreSurroundingSeparatorsAllowedOnMenuProperty)
					return BarMenuGallery.AreSurroundingSeparatorsAllowedProperty;
				if (sourceProperty == BarMenuGalleryHostBase.CanCategorizeOnMenuProperty)
					return BarMenuGallery.CanCategorizeProperty;
				if (sourceProperty == BarMenuGalleryHostBase.CanFilterOnMenuProperty)
					return BarMenuGallery.CanFilterProperty;
				if (sourceProperty == BarMenuGalleryHostBase.CategoryHeaderTemplateProperty)
					return BarMenuGallery.CategoryHeaderTemplateProperty;
				if (sourceProperty == BarMenuGalleryHostBase.HasCategoryHeadersOnMenuProperty)
					return BarMenuGallery.HasCategoryHeadersProperty;
				if (sourceProperty == BarMenuGalleryHostBase.ItemTemplateSelectorProperty)
					return BarMenuGallery.ItemTemplateSelectorProperty;
				if (sourceProperty == BarMenuGalleryHostBase.MaxMenuColumnCountProperty)
					return BarMenuGallery.MaxColumnCountProperty;
				if (sourceProperty == BarMenuGalleryHostBase.MinMenuColumnCountProperty)
					return BarMenuGallery.MinColumnCountProperty;
				if (sourceProperty == BarMenuGalleryHostBase.MenuResizeModeProperty)
					return BarMenuGallery.ResizeModeProperty;
				if (sourceProperty == BarMenuGalleryHostBase.SelectedFilterCategoryProperty)
					return BarMenuGallery.SelectedFilterCategoryProperty;
				if (sourceProperty == BarMenuGalleryHostBase.UseMenuItemAppearanceProperty)
					return BarMenuGallery.UseMenuItemAppearanceProperty;
				if (sourceProperty == BarMenuGalleryHostBase.UseMenuItemIndentProperty)
					return BarMenuGallery.UseMenuItemIndentProperty;
			}
		}

		// Any property not matched above keeps the base resolution, usually the same property on
		// the target.
		return base.ResolveTargetAvaloniaProperty(source, target, sourceProperty);
	}

	/// <summary>Transfers the specified property value from the source object to the target object corresponding to the target property.</summary>
	/// <param name="source">The source object.</param>
	/// <param name="target">The target object.</param>
	/// <param name="sourceProperty">The source property.</param>
	/// <param name="targetProperty">The target property.</param>
	[RequiresUnreferencedCode("Cloning object properties makes heavy use of reflection and types that cannot be statically discovered.")]
	protected override void TransferAvaloniaProperty(AvaloniaObject source, AvaloniaObject target, AvaloniaProperty sourceProperty, AvaloniaProperty targetProperty) {
		// Handle value substitution when transfering properties
		if (CanCloneAvaloniaPropertyValue(source, sourceProperty)) {
			// Substitution applies only when the value can be cloned; otherwise the base transfer
			// handles it unchanged.
			if (sourceProperty.OwnerType == typeof(BarControlService)) {
				// Convert an image to an image instance
				if ((sourceProperty == BarControlService.SmallIconProperty) && (targetProperty == MenuItem.IconProperty)) {
					if (source.GetValue(sourceProperty) is IImage im) {
						// A new Image is built for every transfer, so each menu item owns its own
						// icon control rather than sharing one visual parent.
						var icon = new Image {
							Source = im,
						};
						target.SetValue(targetProperty, icon);
						// Returns early so the base transfer does not overwrite the Image with the
						// raw image value.
						return;
					}
				}
			}
			else if (sourceProperty.OwnerType == typeof(MenuItem)) {
				// Convert an image instance to an image
				if ((sourceProperty == MenuItem.IconProperty) && (targetProperty == BarControlService.SmallIconProperty)) {
					// An Image without a source falls through to the base transfer instead of
					// assigning a null image.
					if (source.GetValue(sourceProperty) is Image icon && icon.Source is { } im)
					{
						target.SetValue(targetProperty, im);
						return;
					}
				}
			}
		}

		// Reached for every property that needs no icon conversion, including icons whose values
		// failed the type checks.
		base.TransferAvaloniaProperty(source, target, sourceProperty, targetProperty);
	}
}
