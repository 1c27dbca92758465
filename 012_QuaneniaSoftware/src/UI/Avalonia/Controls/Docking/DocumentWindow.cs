namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

/// <summary>
/// A docking window that shows as a document in the MDI host of a <see cref="Workspace"/>.
/// </summary>
public class DocumentWindow : DockingWindow
{
	/// <summary>Identifies the <see cref="IsReadOnly"/> property.</summary>
	public static readonly StyledProperty<bool> IsReadOnlyProperty = AvaloniaProperty.Register<DocumentWindow, bool>(nameof(IsReadOnly));

	/// <summary>Initializes a new instance of the <see cref="DocumentWindow"/> class.</summary>
	public DocumentWindow() => StateCore = DockingWindowState.Document;

	/// <summary>Gets or sets the file shown in the window.</summary>
	public string? FileName { get; set; }
	/// <summary>Gets or sets whether the document is read-only.</summary>
	public bool IsReadOnly { get => GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }
	/// <summary>Gets or sets whether a layout save includes the window.</summary>
	public bool CanSerialize { get; set; } = true;
}
