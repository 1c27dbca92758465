namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides a base implementation for an <see cref="ICloneService"/>.
/// </summary>
public abstract class CloneServiceBase : ICloneService
{
	/// <summary>
	/// Creates a deep clone of the <see cref="AvaloniaProperty"/> of the <paramref name="source"/>.
	/// </summary>
	/// <param name="sourceAvaloniaProperty">The <see cref="AvaloniaProperty"/> to clone.</param>
	/// <param name="source">The source object instance.</param>
	/// <param name="target">The target object instance.</param>
	[RequiresUnreferencedCode("Cloning object properties makes heavy use of reflection and types that cannot be statically discovered.")]
	private void CloneSourcePropertyToTarget(
		AvaloniaObject source,
		AvaloniaObject target,
		AvaloniaProperty sourceAvaloniaProperty)
	{
		// Avalonia properties are first mapped to a target property, because a Button and a
		// MenuItem register differently named or separate properties for the same role.
		var targetAvaloniaProperty = ResolveTargetAvaloniaProperty(source, target, sourceAvaloniaProperty);
		TransferAvaloniaProperty(source, target, sourceAvaloniaProperty, targetAvaloniaProperty);
	}

	/// <summary>
	/// Creates a deep clone of the <see cref="PropertyDescriptor"/> of the <paramref name="source"/>.
	/// </summary>
	/// <param name="sourcePropertyDescriptor">The <see cref="PropertyDescriptor"/> to clone.</param>
	/// <param name="source">The source object instance.</param>
	/// <param name="target">The target object instance.</param>
	[RequiresUnreferencedCode("Cloning object properties makes heavy use of reflection and types that cannot be statically discovered.")]
	private void CloneSourcePropertyToTarget(
		object source,
		object target,
		PropertyDescriptor sourcePropertyDescriptor)
	{
		// The descriptor may resolve to null when the target type does not declare it, and
		// TransferProperty then skips the value.
		var targetPropertyDescriptor = ResolveTargetProperty(source, target, sourcePropertyDescriptor);
		TransferProperty(source, target, sourcePropertyDescriptor, targetPropertyDescriptor);
	}

	#region CanCloneAvaloniaPropertyValue

	/// <summary>
	/// Returns a value indicating of the provided <see cref="AvaloniaProperty"/> on the specified source object instance can
	/// be cloned.
	/// </summary>
	/// <param name="source">The source object instance.</param>
	/// <param name="property">The <see cref="AvaloniaProperty"/> to test.</param>
	/// <returns>
	/// <see langword="true"/> if the provided <see cref="AvaloniaProperty"/> on the specified source object instance can be
	/// cloned; otherwise, <see langword="false"/>.
	/// </returns>
	protected virtual bool CanCloneAvaloniaPropertyValue(AvaloniaObject source, AvaloniaProperty property)
	{
		// Never clone a direct/inherited property because initialization would fail due to missing dependency property
		if (property.IsDirect)
			return false;

		// Don't clone a property that has not been explicitly assigned
		return IsPropertyExplicitlyAssigned(source, property);
	}

	#endregion

	#region CreateClone

	/// <summary>
	/// Returns a clone of the provided <paramref name="original"/> object instance.
	/// </summary>
	/// <param name="original">The original object instance.</param>
	/// <returns>A clone of the provided <paramref name="original"/> object instance; otherwise <see langword="null"/> if no clone is available.</returns>
	[RequiresUnreferencedCode("Cloning object properties makes heavy use of reflection and types that cannot be statically discovered.")]
	public object? CreateClone(object? original)
		=> CreateCloneCore(original, null, null);

	/// <summary>
	/// Returns a clone of the provided <paramref name="original"/> object instance.
	/// </summary>
	/// <param name="original">The original object instance.</param>
	/// <param name="options">Provides options to give finer control over the cloning process.</param>
	/// <returns>A clone of the provided <paramref name="original"/> object instance; otherwise <see langword="null"/> if no clone is available.</returns>
	[RequiresUnreferencedCode("Cloning object properties makes heavy use of reflection and types that cannot be statically discovered.")]
	public object? CreateClone(object? original, CloneOptions? options)
		=> CreateCloneCore(original, options, null);

	/// <summary>
	/// Returns a clone of the provided <paramref name="original"/> object instance.
	/// </summary>
	/// <typeparam name="T">The type of the clone.</typeparam>
	/// <param name="original">The original object instance.</param>
	/// <returns>A clone of the provided <paramref name="original"/> object instance; otherwise, <see langword="null"/>.</returns>
	[RequiresUnreferencedCode("Cloning object properties makes heavy use of reflection and types that cannot be statically discovered.")]
	public T? CreateClone<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicParameterlessConstructor)] T>(object? original)
		where T : class
		=> CreateCloneCore(original, null, typeof(T)) as T;

	/// <summary>
	/// Returns a clone of the provided <paramref name="original"/> object instance.
	/// </summary>
	/// <typeparam name="T">The type of the clone.</typeparam>
	/// <param name="original">The original object instance.</param>
	/// <param name="options">Provides options to give finer control over the cloning process.</param>
	/// <returns>A clone of the provided <paramref name="original"/> object instance; otherwise, <see langword="null"/>.</returns>
	[RequiresUnreferencedCode("Cloning object properties makes heavy use of reflection and types that cannot be statically discovered.")]
	public T? CreateClone<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicParameterlessConstructor)] T>(object? original, CloneOptions? options)
		where T : class
		=> CreateCloneCore(original, options, typeof(T)) as T;

	/// <summary>
	/// Returns a clone of the provided <paramref name="original"/> object instance.
	/// </summary>
	/// <param name="original">The original object instance.</param>
	/// <param name="options">Provides options to give finer control over the cloning process.</param>
	/// <param name="defaultType">The default type to clone when the clone type is not found in <paramref name="options"/>.</param>
	/// <returns>
	/// A clone of the provided <paramref name="original"/> object instance; otherwise, <see langword="null"/>.
	/// </returns>
	[RequiresUnreferencedCode("Cloning object properties makes heavy use of reflection and types that cannot be statically discovered.")]
	protected virtual object? CreateCloneCore(
		object? original,
		CloneOptions? options,
		[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicParameterlessConstructor)] Type? defaultType)
	{
		// A null options argument behaves exactly like default CloneOptions, so later steps never
		// need to check options for null.
		options ??= new CloneOptions();

		// Try to delegate to `ICloneable`
		if (original is ICloneable cloneableOriginal && !options.IgnoreCloneableObjects)
			return cloneableOriginal.Clone();

		// Only visuals are copied property by property. Any other value falls through to the
		// options check below, so it is either shared as-is or dropped.
		if (original is Visual)
		{
			// The instance may still be null if no factory result, clone type, default type or
			// runtime type yields one. The null check below covers that case for descriptors.
			var clone = CreateInstance(original, options, defaultType);

			// Clone `AvaloniaProperty` instances
			AvaloniaProperty[]? sourceAvaloniaProperties = null;
			// This array stays null when either side is not an AvaloniaObject. The descriptor pass
			// below then treats no name as already handled.
			if (original is AvaloniaObject originalAvaloniaObject &&
				clone is AvaloniaObject cloneAvaloniaObject)
			{
				// Attached properties come before the type's own registered ones, so a later
				// property with the same name overwrites an earlier one on the target.
				sourceAvaloniaProperties = GetAvaloniaProperties(originalAvaloniaObject)?.ToArray();
				if (sourceAvaloniaProperties is { Length: > 0 })
				{
					foreach (var sourceAvaloniaProperty in sourceAvaloniaProperties)
					{
						// The filter is checked before any value is read, so excluded properties
						// such as IsDropDownOpen are never cloned, even when they are set.
						if (IsTransferableProperty(originalAvaloniaObject, cloneAvaloniaObject, sourceAvaloniaProperty))
							CloneSourcePropertyToTarget(originalAvaloniaObject, cloneAvaloniaObject, sourceAvaloniaProperty);
					}
				}
			}

			// Clone `PropertyDescriptor` instances
			if (clone != null)
			{
				// Materialized once, because the loop below reads it for every descriptor.
				var propertyDescriptors = GetProperties(original)?.ToArray();
				if (propertyDescriptors is { Length: > 0 })
				{
					foreach (var sourcePropertyDescriptor in propertyDescriptors)
					{
						// A CLR wrapper whose name matches an Avalonia property was already
						// transferred above. Copying it again would overwrite the value at local
						// priority, or append a second time to lists.
						if ((sourceAvaloniaProperties is null || !sourceAvaloniaProperties.Any(x => x.Name == sourcePropertyDescriptor.Name)) &&
							IsTransferableProperty(original, sourcePropertyDescriptor))
							CloneSourcePropertyToTarget(original, clone, sourcePropertyDescriptor);
					}
				}
			}

			// The clone is returned even when some properties were skipped, so callers get a
			// partial copy rather than null.
			return clone;
		}

		// This lets callers put non-visual values such as strings or commands straight into the
		// clone. Without this option those values come back as null.
		if (options.UseOriginalObjectWhenCloneUnavailable)
			return original;

		return null;
	}

	/// <summary>
	/// Creates an instance of type appropriate for the clone.
	/// </summary>
	/// <param name="original">The original object instance.</param>
	/// <param name="options">Provides options to give finer control over the cloning process.</param>
	/// <param name="defaultType">The default type to clone when the clone type is not found in <paramref name="options"/>.</param>
	/// <returns>An instance of type appropriate for the clone.</returns>
	protected virtual object? CreateInstance(
		object? original,
		CloneOptions? options,
		[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicParameterlessConstructor)] Type? defaultType)
	{
		// A factory takes precedence over CloneType. If the factory returns null, type-based
		// creation is used.
		var result = options?.InstanceFactory?.Invoke();
		if (result is null)
		{
			// Precedence is options.CloneType, then the generic T, then the original's own runtime
			// type.
			var type = options?.CloneType ?? defaultType ?? original?.GetType();
			if (type is not null)
				result = TrustedCodeService.CreateInstance(type);
		}

		return result;
	}

	/// <summary>
	/// Returns an enumerable collection of <see cref="AvaloniaProperty"/> instances for the provided <paramref name="source"/> object
	/// instance.
	/// </summary>
	/// <param name="source">The original object instance.</param>
	/// <returns>An enumerable collection of <see cref="AvaloniaProperty"/> instances.</returns>
	protected virtual IEnumerable<AvaloniaProperty> GetAvaloniaProperties(AvaloniaObject source)
	{
		// Attached properties are looked up by type, while the object's own properties are looked
		// up by instance.
		foreach (var avaloniaProperty in AvaloniaPropertyRegistry.Instance.GetRegisteredAttached(source.GetType()))
			yield return avaloniaProperty;

		foreach (var avaloniaProperty in AvaloniaPropertyRegistry.Instance.GetRegistered(source))
			yield return avaloniaProperty;
	}

	/// <summary>
	/// Returns an enumerable collection of <see cref="PropertyDescriptor"/> instances for the provided <paramref name="source"/> object
	/// instance.
	/// </summary>
	/// <param name="source">The original object instance.</param>
	/// <returns>An enumerable collection of <see cref="PropertyDescriptor"/> instances.</returns>
	[RequiresUnreferencedCode("PropertyDescriptor's PropertyType cannot be statically discovered.")]
	protected virtual IEnumerable<PropertyDescriptor>? GetProperties(object source)
		=> TypeDescriptor.GetProperties(source).OfType<PropertyDescriptor>();

	/// <summary>
	/// Returns a value indicating if the provided <paramref name="property"/> has been explicitly assigned for the specified
	/// source object instance.
	/// </summary>
	/// <param name="source">The source object instance.</param>
	/// <param name="property">The <see cref="AvaloniaProperty"/> to test.</param>
	/// <returns>
	/// <see langword="true"/> if the provided <paramref name="property"/> has been explicitly assigned for the specified
	/// source object instance; otherwise, <see langword="false"/>.
	/// </returns>
	protected virtual bool IsPropertyExplicitlyAssigned(AvaloniaObject source, AvaloniaProperty property)
	{
		// Only values set at base priority count. Animated values and default values are not
		// assigned, so they are not cloned.
		if (source.GetBaseValue(property) is UnsetValueType)
			return false;

		return true;
	}

	/// <summary>
	/// Returns a value indicating if the provided Avalonia <paramref name="property"/> can be transferred between the specified
	/// source and target object instances.
	/// </summary>
	/// <param name="source">The source object instance.</param>
	/// <param name="target">The target object instance.</param>
	/// <param name="property">The property to test.</param>
	/// <returns>
	/// <see langword="true"/> if the provided <paramref name="property"/> can be transferred between the specified source and
	/// target object instances; otherwise, <see langword="false"/>.
	/// </returns>
	protected virtual bool IsTransferableProperty(object source, object target, AvaloniaProperty property)
	{
		// Avoid UserControl.Content and Window.Content because the original/clone relationship gets setup as parent/child relation
		if (source is UserControl || source is Window)
		{
			// Copying Content would move the child visual into the clone, because a visual can
			// have only one parent.
			if (property == ContentControl.ContentProperty)
				return false;
		}

		// Avoid transferring other specific `AvaloniaProperty` instances
		if (property == ComboBox.IsDropDownOpenProperty ||
			property == DataValidationErrors.ErrorsProperty ||
			property == KeyboardNavigation.TabIndexProperty ||
			property == KeyboardNavigation.TabOnceActiveElementProperty ||
			property == MenuItem.IsSubMenuOpenProperty ||
			property == ThemeProperties.CopyClassesFromProperty)
			return false;

		// Avoid transferring other specific `AvaloniaProperty` instances to non-matching source and target type
		if (source.GetType() != target.GetType())
		{
			// When the types differ, such as Button to MenuItem, these layout and appearance
			// values are skipped so the target keeps its own theme styling.
			if (property == ContentControl.HorizontalContentAlignmentProperty ||
				property == ContentControl.VerticalContentAlignmentProperty ||
				property == Layoutable.HeightProperty ||
				property == Layoutable.HorizontalAlignmentProperty ||
				property == Layoutable.MarginProperty ||
				property == Layoutable.MaxHeightProperty ||
				property == Layoutable.MaxWidthProperty ||
				property == Layoutable.MinHeightProperty ||
				property == Layoutable.MinWidthProperty ||
				property == Layoutable.VerticalAlignmentProperty ||
				property == Layoutable.WidthProperty ||
				property == StyledElement.ThemeProperty ||
				property == TemplatedControl.BackgroundProperty ||
				property == TemplatedControl.BorderBrushProperty ||
				property == TemplatedControl.BorderThicknessProperty ||
				property == TemplatedControl.CornerRadiusProperty ||
				property == TemplatedControl.ForegroundProperty ||
				property == TemplatedControl.FontFamilyProperty ||
				property == TemplatedControl.FontFeaturesProperty ||
				property == TemplatedControl.FontSizeProperty ||
				property == TemplatedControl.FontStretchProperty ||
				property == TemplatedControl.FontStyleProperty ||
				property == TemplatedControl.FontWeightProperty ||
				property == TemplatedControl.PaddingProperty ||
				property == TemplatedControl.TemplateProperty ||
				property == ThemeProperties.IsAnimationEnabledProperty ||
				property == Visual.OpacityMaskProperty ||
				property == Visual.OpacityProperty ||
				property == Visual.ZIndexProperty)
				return false;
		}

		// Every property not excluded above can be transferred. Whether it is actually copied also
		// depends on CanCloneAvaloniaPropertyValue and on whether the target property is
		// read-only.
		return true;
	}

	/// <summary>
	/// Returns a value indicating if the provided <paramref name="property"/> can be transferred between the specified
	/// <paramref name="source"/>.
	/// </summary>
	/// <param name="source">The source object instance.</param>
	/// <param name="property">The property to test.</param>
	/// <returns>
	/// <see langword="true"/> if the provided <paramref name="property"/> can be transferred; otherwise, <see langword="false"/>.
	/// </returns>
	protected virtual bool IsTransferableProperty(object source, PropertyDescriptor property)
	{
		// Avoid StyledElement.Resources as they are complicated and won't be needed on elements that are bound to another
		//   resources (e.g. application resources)
		if (source is StyledElement && property.Name == "Resources")
			return false;

		// Avoid cloning ItemsControl.Items when ItemsControl.ItemsSource is provided
		if (source is ItemsControl itemsControl &&
			property.Name == "Items" &&
			typeof(ItemCollection).IsAssignableFrom(property.PropertyType) &&
			itemsControl.ItemsSource != null)
		{
			// With ItemsSource set, Items is a read-only view. Copying it would duplicate the
			// generated items.
			return false;
		}

		return true;
	}

	/// <summary>
	/// Attempts to resolve the target <see cref="AvaloniaProperty"/> to which the source property is cloned.
	/// </summary>
	/// <param name="source">The source object instance.</param>
	/// <param name="target">The target object instance.</param>
	/// <param name="sourceProperty">The sourceProperty that is being cloned.</param>
	/// <returns>The resolved target property.</returns>
	protected virtual AvaloniaProperty ResolveTargetAvaloniaProperty(
		AvaloniaObject source,
		AvaloniaObject target,
		AvaloniaProperty sourceProperty)
	{
		// Ensure resolution is needed
		if (!source.GetType().IsAssignableFrom(target.GetType()))
		{
			// Handle command-related properties for Button and MenuItem
			if (sourceProperty.Name == Button.CommandProperty.Name &&
				(target is Button || target is MenuItem))
			{
				// Matching is by name, so a Button Command maps onto MenuItem.CommandProperty,
				// which is a separate registration.
				return target is Button
					? Button.CommandProperty
					: MenuItem.CommandProperty;
			}
			else if (sourceProperty.Name == Button.CommandParameterProperty.Name &&
				(target is Button || target is MenuItem))
			{
				return target is Button
					? Button.CommandParameterProperty
					: MenuItem.CommandParameterProperty;
			}

			// Handle checked-related properties for ToggleButton and MenuItem
			else if (sourceProperty.Name == ToggleButton.IsCheckedProperty.Name &&
				(target is ToggleButton || target is MenuItem))
			{
				return target is ToggleButton
					? ToggleButton.IsCheckedProperty
					: MenuItem.IsCheckedProperty;
			}

			// Handle source as ContentControl with Image content
			if (target is MenuItem targetMenuItem &&
				source is ContentControl sourceContentControl &&
				sourceProperty == ContentControl.ContentProperty)
			{
				// Image content is placed as the menu icon. Any other content becomes the header
				// text or object.
				if (sourceContentControl.Content is Image)
					return MenuItem.IconProperty;
				else
					return HeaderedItemsControl.HeaderProperty;
			}
		}

		// Same-type or derived targets use the source property unchanged.
		return sourceProperty;
	}

	/// <summary>
	/// Attempts to resolve the target <see cref="PropertyDescriptor"/> to which the source property is cloned.
	/// </summary>
	/// <param name="source">The source object instance.</param>
	/// <param name="target">The target object instance.</param>
	/// <param name="sourceProperty">The sourceProperty that is being cloned.</param>
	/// <returns>The resolved target property; otherwise, <see langword="null"/>.</returns>
	protected virtual PropertyDescriptor? ResolveTargetProperty(
		object source,
		object target,
		PropertyDescriptor sourceProperty)
	{
		// The descriptor is reused only when the target derives from the type that declares it.
		// There is no name matching across unrelated types.
		if (sourceProperty.ComponentType.IsAssignableFrom(target.GetType()))
			return sourceProperty;

		return null;
	}

	/// <summary>
	/// Clones the specified <see cref="AvaloniaProperty"/> on the source object instance to the target object instance.
	/// </summary>
	/// <param name="source">The source object instance.</param>
	/// <param name="target">The target object instance.</param>
	/// <param name="sourceProperty">The <see cref="AvaloniaProperty"/> to clone.</param>
	/// <param name="targetProperty">The target <see cref="AvaloniaProperty"/> to clone to.</param>
	[RequiresUnreferencedCode("Cloning object properties makes heavy use of reflection and types that cannot be statically discovered.")]
	protected virtual void TransferAvaloniaProperty(
		AvaloniaObject source,
		AvaloniaObject target,
		AvaloniaProperty sourceProperty,
		AvaloniaProperty? targetProperty)
	{
		ArgumentNullException.ThrowIfNull(source);
		ArgumentNullException.ThrowIfNull(target);
		ArgumentNullException.ThrowIfNull(sourceProperty);

		if (CanCloneAvaloniaPropertyValue(source, sourceProperty) &&
			targetProperty is not null &&
			targetProperty.IsReadOnly == false)
		{
			var sourcePropertyValue = source.GetValue(sourceProperty);
			// A property that refers to its owner is pointed at the target itself. Cloning it
			// would recurse back into this same object.
			if(source == sourcePropertyValue)
				target.SetValue(targetProperty, target, BindingPriority.Style);
			else
			{
				// The value goes through the public CreateClone with default options, so plain
				// values that cannot be cloned become null.
				var clonedPropertyValue = CreateClone(sourcePropertyValue);
				target.SetValue(targetProperty, clonedPropertyValue, BindingPriority.Style);
			}
		}
	}

	/// <summary>
	/// Clones the specified <see cref="PropertyDescriptor"/> on the source object instance to the target object instance.
	/// </summary>
	/// <param name="source">The source object instance.</param>
	/// <param name="target">The target object instance.</param>
	/// <param name="sourcePropertyDescriptor">The <see cref="PropertyDescriptor"/> to clone.</param>
	/// <param name="targetPropertyDescriptor">The target <see cref="PropertyDescriptor"/> to clone to.</param>
	[RequiresUnreferencedCode("Cloning object properties makes heavy use of reflection and types that cannot be statically discovered.")]
	protected virtual void TransferProperty(
		object source,
		object target,
		PropertyDescriptor? sourcePropertyDescriptor,
		PropertyDescriptor? targetPropertyDescriptor)
	{
		if (targetPropertyDescriptor == null)
			return;

		// If content property and list instance, copy list to new list
		if (targetPropertyDescriptor.Attributes.OfType<ContentAttribute>().Any() &&
			(sourcePropertyDescriptor?.GetValue(source) is IList sourceList) &&
			targetPropertyDescriptor.GetValue(target) is IList targetList)
		{
			// The elements are appended to the list the target already owns. A read-only list is
			// left empty, rather than being replaced.
			if (!targetList.IsReadOnly)
			{
				foreach (var sourceValue in sourceList)
				{
					var clonedValue = CreateClone(sourceValue);
					targetList.Add(clonedValue);
				}
			}
		}

		// Prevent StyledElement.CurrentThemeVariantClasses from being handled here because
		//   setting them (i.e. `StyledElement.Classes`) in code is problematic.  They shouldn't need to be cloned anyway because
		//   the actualized element will automatically have the appropriate variant classes.
		else if (source is StyledElement sourceStyledElement &&
			target is StyledElement targetStyledElement &&
			sourcePropertyDescriptor?.Name == "Classes" &&
			targetPropertyDescriptor.Name == "Classes")
		{
			// Classes starting with ':' are pseudo-classes owned by the control, and Classes
			// rejects adding them from code.
			targetStyledElement.Classes.AddRange(sourceStyledElement.Classes.Where(x => !x.StartsWith(':')));
		}

		// Attempt to assign clone
		else
		{
			if (!targetPropertyDescriptor.IsReadOnly)
			{
				// A null source descriptor reads as null, so null is written to the target.
				var sourcePropertyValue = sourcePropertyDescriptor?.GetValue(source);
				var clonedPropertyValue = CreateClone(sourcePropertyValue);
				targetPropertyDescriptor.SetValue(target, clonedPropertyValue);
			}
		}
	}
	#endregion
}
