using System.Windows.Input;
using global::Avalonia.Controls.Templates;
using QuaneniaSoftware.UI.Avalonia.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

/// <summary>
/// A docking window that docks to the sides of a <see cref="DockHost"/>, auto-hides, floats or shows as a document.
/// </summary>
public class ToolWindow : DockingWindow
{
	/// <summary>Identifies the <see cref="ContainerAutoHideSize"/> property.</summary>
	public static readonly StyledProperty<Size> ContainerAutoHideSizeProperty = AvaloniaProperty.Register<ToolWindow, Size>(nameof(ContainerAutoHideSize));
	/// <summary>Identifies the <see cref="HasTitleBarResolved"/> property.</summary>
	public static readonly StyledProperty<bool> HasTitleBarResolvedProperty = AvaloniaProperty.Register<ToolWindow, bool>(nameof(HasTitleBarResolved), true);
	/// <summary>Identifies the <see cref="IsAutoHidePopupOpen"/> property.</summary>
	public static readonly StyledProperty<bool> IsAutoHidePopupOpenProperty = AvaloniaProperty.Register<ToolWindow, bool>(nameof(IsAutoHidePopupOpen));
	/// <summary>Identifies the <see cref="ToolWindowContainerTabContextContentTemplate"/> property.</summary>
	public static readonly StyledProperty<IDataTemplate?> ToolWindowContainerTabContextContentTemplateProperty = AvaloniaProperty.Register<ToolWindow, IDataTemplate?>(nameof(ToolWindowContainerTabContextContentTemplate));

	private DelegateCommand<object?>? autoHideCommand;
	private DelegateCommand<object?>? dockCommand;

	/// <summary>Gets or sets the side the window docks to by default.</summary>
	public Dock DefaultDockSide { get; set; } = Dock.Right;
	/// <summary>Gets or sets the size of the auto-hide popup; an empty size takes the docked size.</summary>
	public Size ContainerAutoHideSize { get => GetValue(ContainerAutoHideSizeProperty); set => SetValue(ContainerAutoHideSizeProperty, value); }
	/// <summary>Gets whether the container shows a title bar for this window.</summary>
	public bool HasTitleBarResolved => GetValue(HasTitleBarResolvedProperty);
	/// <summary>Gets whether the auto-hide popup shows this window.</summary>
	public bool IsAutoHidePopupOpen { get => GetValue(IsAutoHidePopupOpenProperty); internal set => SetValue(IsAutoHidePopupOpenProperty, value); }
	/// <summary>Gets or sets the template of the tab's context content.</summary>
	public IDataTemplate? ToolWindowContainerTabContextContentTemplate { get => GetValue(ToolWindowContainerTabContextContentTemplateProperty); set => SetValue(ToolWindowContainerTabContextContentTemplateProperty, value); }
	/// <summary>Gets or sets whether the window can auto-hide; <c>null</c> takes the default.</summary>
	public bool? CanAutoHide { get; set; }
	/// <summary>Gets whether the window can auto-hide.</summary>
	public bool CanAutoHideResolved => CanAutoHide ?? true;
	/// <summary>Gets or sets whether the title bar has an options button; <c>null</c> takes the default.</summary>
	public bool? HasOptionsButton { get; set; }
	/// <summary>Gets whether the title bar has an options button.</summary>
	public bool HasOptionsButtonResolved => HasOptionsButton ?? true;
	/// <summary>Gets or sets whether a layout save includes the window.</summary>
	public bool CanSerialize { get; set; } = true;

	/// <summary>Gets the command that auto-hides the window.</summary>
	public ICommand AutoHideCommand => autoHideCommand ??= new(_ => DockSite?.LayoutService.AutoHide(this, null), _ => CanAutoHideResolved);
	/// <summary>Gets the command that docks the window.</summary>
	public ICommand DockCommand => dockCommand ??= new(_ => DockSite?.LayoutService.SetState(this, DockingWindowState.Docked, null), _ => CanDockResolved);

	/// <summary>Gets the tool window container that holds the window.</summary>
	internal ToolWindowContainer? HostContainer => ParentContainer as ToolWindowContainer;

	/// <summary>Gets the side of the host the window is docked or auto-hidden on, or <c>null</c>.</summary>
	public Dock? GetCurrentSide() => HostContainer is { } container ? container.DockHost?.GetSide(container) : null;
}
