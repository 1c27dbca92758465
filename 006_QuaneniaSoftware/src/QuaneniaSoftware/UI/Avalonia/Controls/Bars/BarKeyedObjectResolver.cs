using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Logging;
using Avalonia;
using Avalonia.Controls;
using Avalonia.VisualTree;

#nullable enable

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
	/// <summary>
	/// Depth-first search for an object by key, walking logical items where known and visual
	/// children otherwise.
	/// </summary>
	internal static class BarKeyedObjectResolver
	{
		#region Private Fields
		
		private static readonly Logger? _log = LoggerFactory.DefaultInstance.CreateLogger(typeof(BarKeyedObjectResolver));
		/// <summary>
		/// One shared empty sequence, so leaf nodes allocate nothing.
		/// </summary>
		private static readonly IEnumerable<AvaloniaObject> _empty = System.Array.Empty<AvaloniaObject>();
		
		#endregion
		
		#region Private Methods
		
		/// <summary>
		/// Gets an enumerable of child objects.
		/// </summary>
		/// <param name="obj">The parent object.</param>
		private static IEnumerable<AvaloniaObject> GetChildren(AvaloniaObject obj) => obj switch
		{
			Ribbon ribbon => GetItemsEnumerable(ribbon.QuickAccessToolBar?.Items)
				.Concat(GetItemsEnumerable(ribbon.QuickAccessToolBar?.CommonItems))
				.Concat(GetItemsEnumerable(ribbon.Items))
				.Concat(GetItemsEnumerable(ribbon.Backstage?.Items)),
			BarButton => _empty,
			ContentControl contentControl => GetContentEnumerable(contentControl.Content),
			ItemsControl itemsControl => GetItemsEnumerable(itemsControl.Items),
			_ => GetVisualChildrenEnumerable(obj as Visual),
		};
		
		/// <summary>
		/// Gets all visual children of a visual in enumerable form.
		/// </summary>
		/// <param name="obj">The parent object.</param>
		private static IEnumerable<Visual> GetVisualChildrenEnumerable(Visual? obj)
		{
			// https://github.com/AvaloniaUI/Avalonia/issues/17397
			if (obj is not null)
			{
				// Enumerated lazily, so visual children are only read when the search actually
				// gets this far.
				foreach (var child in obj.GetVisualChildren())
					yield return child;
			}
		}
		
		/// <summary>
		/// Gets all items of an enumerable in enumerable form.
		/// </summary>
		/// <param name="enumerable">The parent enumerable.</param>
		private static IEnumerable<AvaloniaObject> GetItemsEnumerable(IEnumerable? enumerable) => enumerable?.OfType<AvaloniaObject>() ?? _empty;

		/// <summary>
		/// Gets a content control's content in enumerable form.
		/// </summary>
		/// <param name="obj">The parent object.</param>
		private static IEnumerable<AvaloniaObject> GetContentEnumerable(object? obj) => (obj as AvaloniaObject)?.Wrap() ?? _empty;
		
		#endregion
		
		/// <summary>
		/// Finds the first element in the visual tree by its key.
		/// </summary>
		/// <param name="rootElement">The root element to search.</param>
		/// <param name="key">The key to find.</param>
		/// <returns>Either the first element found or <c>null</c>.</returns>
		public static object? Find(AvaloniaObject? rootElement, string key)
		{
			// The root is checked before its children, so a root that matches is returned without
			// walking the tree.
			if (rootElement is null)
				return null;
			
			// Check if initial element matches key
			if (GetObjectKey(rootElement) == key)
				return rootElement;
			
			// Recursively check in visual tree
			using (_log?.BeginScope())
			{
				if (GetChildren(rootElement) is { } children)
				{
					foreach (var child in children)
					{
						// Returns the first match in child order. For a Ribbon, quick access items
						// come before tabs and backstage, so a duplicate key in the quick access
						// toolbar wins.
						var result = Find(child, key);
						if (result is not null)
							return result;
					}
				}
			}
			
			// Not found
			return null;
		}

		/// <summary>
		/// Gets the key associated with an object.
		/// </summary>
		/// <param name="item">The item to resolve the key for.</param>
		/// <returns>Either the key for the specified item or <c>null</c> if it is not resolved or resolvable.</returns>
		public static string? GetObjectKey(object? item)
		{
			// Non-Avalonia objects have no key and yield null, which never equals a non-null key.
			// GetKey is a plain static method of BarControlService, not an extension.
			return item is AvaloniaObject obj ? BarControlService.GetKey(obj) : null;
		}
	}
}
