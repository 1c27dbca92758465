using global::Avalonia.Controls.Templates;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Templates;

/// <summary>
/// Chooses the template that builds the container of an item.
/// </summary>
public interface IItemContainerTemplateSelector {

	/// <summary>Returns the template for the item's container, or <c>null</c>.</summary>
	IDataTemplate? SelectTemplate(object? item, Control container);
}

/// <summary>
/// Chooses the template that presents an item.
/// </summary>
public interface IDataTemplateSelector {

	/// <summary>Returns the template for the item, or <c>null</c>.</summary>
	IDataTemplate? SelectTemplate(object? item, Control container);
}
