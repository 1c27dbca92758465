using System.Windows.Input;
using Avalonia.Controls.Templates;

namespace QuaneniaSoftware.UI.Avalonia.Input;

/// <summary>
/// Creates the menus and menu items that controls show.
/// </summary>
public abstract class MenuFactory {

	/// <summary>Gets the factory in use; it builds plain menu flyouts and menu items.</summary>
	public static MenuFactory Current { get; } = new MenuFactory<MenuFlyout, MenuItem, Separator>();

	/// <summary>Creates a menu holding the options' items.</summary>
	public abstract MenuFlyout CreateMenu(MenuFactoryMenuOptions options);

	/// <summary>Creates a menu item from the options.</summary>
	public abstract Control CreateMenuItem(MenuFactoryMenuItemOptions options);
}

/// <summary>
/// Creates menus of type <typeparamref name="TMenu"/> and menu items of type <typeparamref name="TMenuItem"/>.
/// </summary>
public class MenuFactory<TMenu, TMenuItem, TSeparator> : MenuFactory
	where TMenu : MenuFlyout, new()
	where TMenuItem : MenuItem, new()
	where TSeparator : Separator, new() {

	/// <summary>Gets or sets whether menu items show icons.</summary>
	public bool AllowIcons { get; set; } = true;

	/// <summary>Gets or sets whether menu items show their input gestures.</summary>
	public bool AllowInputGestures { get; set; } = true;

	/// <inheritdoc/>
	public override MenuFlyout CreateMenu(MenuFactoryMenuOptions options) {
		var menu = new TMenu();
		foreach (var item in options.MenuItems)
			menu.Items.Add(item);
		return menu;
	}

	/// <inheritdoc/>
	public override Control CreateMenuItem(MenuFactoryMenuItemOptions options) => this.CreateMenuItemCore(options);

	/// <summary>Creates and sets up the menu item.</summary>
	protected virtual TMenuItem CreateMenuItemCore(MenuFactoryMenuItemOptions options) {
		var result = new TMenuItem {
			Header = this.ResolveHeaderText(options.Text, options.AllowAccessKey),
			Tag = options.Tag,
			Command = options.Command,
			CommandParameter = options.CommandParameter,
		};
		if (options.Key?.Length > 0)
			result.Name = options.Key;
		if (this.AllowInputGestures && options.InputGesture is not null)
			result.InputGesture = options.InputGesture;
		if (this.AllowIcons) {
			var icon = this.ResolveIcon(options);
			result.Icon = options.IconTemplate is { } template ? this.CreateIconControl(icon, template) : icon;
		}
		if (options.IsChecked is { } isChecked) {
			result.ToggleType = options.ToggleType;
			result.IsChecked = isChecked;
		}
		return result;
	}

	/// <summary>Returns the header text; without access keys, underscores are doubled so that they show as written.</summary>
	protected string? ResolveHeaderText(string? text, bool allowAccessKey) =>
		text is null || allowAccessKey ? text : text.Replace("_", "__");

	/// <summary>Returns the icon of the options.</summary>
	protected object? ResolveIcon(MenuFactoryMenuItemOptions options) => options.Icon;

	/// <summary>Builds the icon control from the template.</summary>
	protected object? CreateIconControl(object? icon, IDataTemplate template) => icon is null ? null : template.Build(icon);
}

/// <summary>
/// The options of a menu created by a <see cref="MenuFactory"/>.
/// </summary>
public class MenuFactoryMenuOptions {

	/// <summary>Gets the object the menu belongs to.</summary>
	public object? Owner { get; init; }

	/// <summary>Gets the menu's items.</summary>
	public IEnumerable<Control> MenuItems { get; init; } = [];
}

/// <summary>
/// The options of a menu item created by a <see cref="MenuFactory"/>.
/// </summary>
public class MenuFactoryMenuItemOptions {

	/// <summary>Gets the object the item belongs to.</summary>
	public object? Owner { get; init; }

	/// <summary>Gets the item's tag.</summary>
	public object? Tag { get; init; }

	/// <summary>Gets the item's key, which also names it.</summary>
	public string Key { get; init; } = string.Empty;

	/// <summary>Gets the item's text.</summary>
	public string? Text { get; init; }

	/// <summary>Gets the item's description.</summary>
	public string? Description { get; init; }

	/// <summary>Gets whether an underscore in the text marks an access key.</summary>
	public bool AllowAccessKey { get; init; } = true;

	/// <summary>Gets the item's command.</summary>
	public ICommand? Command { get; init; }

	/// <summary>Gets the command parameter.</summary>
	public object? CommandParameter { get; init; }

	/// <summary>Gets whether the item is checked; <c>null</c> makes it no toggle.</summary>
	public bool? IsChecked { get; init; }

	/// <summary>Gets the item's icon.</summary>
	public object? Icon { get; init; }

	/// <summary>Gets the template that turns the icon into a control.</summary>
	public IDataTemplate? IconTemplate { get; init; }

	/// <summary>Gets the item's input gesture.</summary>
	public KeyGesture? InputGesture { get; init; }

	/// <summary>Gets how the item toggles.</summary>
	public MenuItemToggleType ToggleType { get; init; }
}
