using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Templates;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a flyout that displays a menu of items.
/// </summary>
public class BarMenuFlyout : MenuFlyout
{
	/// <summary>
	/// Identifies the <see cref="ItemContainerTemplateSelector"/> property.
	/// </summary>
	public static readonly StyledProperty<IItemContainerTemplateSelector?> ItemContainerTemplateSelectorProperty = BarControlService.ItemContainerTemplateSelectorProperty.AddOwner<BarMenuFlyout>();

	/// <summary>
	/// Initializes a new instance of the <see cref="BarMenuFlyout"/> class.
	/// </summary>
	public BarMenuFlyout()
	{
		// See if the visual style indicates pass-through
		if (Application.Current is Application application &&
			application.TryFindResource(ThemeResourceKind.MenuFlyoutOverlayDismissEventPassThrough.ToResourceKey(), out var value) &&
			value is bool passThrough)
			this.SetValue(PopupFlyoutBase.OverlayDismissEventPassThroughProperty, passThrough, BindingPriority.Style);
	}

	/// <summary>
	/// Gets or sets a styling helper that chooses a <see cref="Templates.ItemContainerTemplate"/> based on item content.
	/// </summary>
	/// <remarks>
	/// <para>When an item container template selector is specified and will select a valid item container template, the <see cref="ItemTemplate"/>, <see cref="IItemTemplateSelector"/>, or <see cref="IDataTemplate"/> that may be specified are ignored and may be <see langword="null"/>.</para>
	/// </remarks>
	public IItemContainerTemplateSelector? ItemContainerTemplateSelector
	{
		// Reads the effective value from the styled property, so a style or binding can supply the
		// selector when no local value has been set.
		get => this.GetValue(ItemContainerTemplateSelectorProperty);
		// Sets at local priority, which overrides any value applied by a style until the local
		// value is cleared.
		set => this.SetValue(ItemContainerTemplateSelectorProperty, value, BindingPriority.LocalValue);
	}

	/// <inheritdoc />
	protected override Control CreatePresenter() =>
		new BarMenuFlyoutPresenter()
		{
			[!ItemsControl.ItemContainerThemeProperty] = this[!ItemContainerThemeProperty],
			[!ItemsControl.ItemTemplateProperty] = this[!ItemTemplateProperty],
			[!BarMenuFlyoutPresenter.ItemContainerTemplateSelectorProperty] = this[!ItemContainerTemplateSelectorProperty],
			[!BarControlService.RootBarControlProperty] = this[!BarControlService.RootBarControlProperty],
			ItemsSource = this.Items,
		};
}
