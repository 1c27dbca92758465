using global::Avalonia.Controls.Templates;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// The window of a document in a <see cref="StandardMdiHost"/>. It is a <see cref="WindowControl"/>, whose constructor checks the
/// licence: an invalid licence stops construction.
/// </summary>
public class StandardMdiWindowControl : HostWindowControlBase
{
	/// <summary>Identifies the <see cref="ContextContent"/> property.</summary>
	public static readonly StyledProperty<object?> ContextContentProperty = AvaloniaProperty.Register<StandardMdiWindowControl, object?>(nameof(ContextContent));
	/// <summary>Identifies the <see cref="ContextContentTemplate"/> property.</summary>
	public static readonly StyledProperty<IDataTemplate?> ContextContentTemplateProperty = AvaloniaProperty.Register<StandardMdiWindowControl, IDataTemplate?>(nameof(ContextContentTemplate));
	/// <summary>Identifies the <see cref="IsReadOnly"/> property.</summary>
	public static readonly StyledProperty<bool> IsReadOnlyProperty = AvaloniaProperty.Register<StandardMdiWindowControl, bool>(nameof(IsReadOnly));

	private StandardMdiHost? mdiHost;

	/// <summary>Gets or sets the title bar's context content.</summary>
	public object? ContextContent { get => GetValue(ContextContentProperty); set => SetValue(ContextContentProperty, value); }
	/// <summary>Gets or sets the template of the title bar's context content.</summary>
	public IDataTemplate? ContextContentTemplate { get => GetValue(ContextContentTemplateProperty); set => SetValue(ContextContentTemplateProperty, value); }
	/// <summary>Gets or sets whether the document is read-only.</summary>
	public bool IsReadOnly { get => GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }

	/// <summary>Gets the MDI host of the window.</summary>
	internal StandardMdiHost? GetMdiHost() => mdiHost;

	/// <summary>Sets the MDI host of the window.</summary>
	internal void SetMdiHost(StandardMdiHost? value) => mdiHost = value;
}
