using System.Collections.Specialized;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Documents.Primitives.Toolbar;

namespace Avalonia.Controls.Documents.Primitives.Toolbar;

/// <summary>
/// A container tool that hosts a group of child tools in a panel.
/// </summary>
[TemplatePart(PartItemsHost, typeof(Panel))]
public class ToolbarGroup : EditorTool
{
    /// <summary>
    /// The default part name containing the item host panel.
    /// </summary>
    public const string PartItemsHost = "PART_ItemsHost";

    /// <summary>
    /// Identifies the <see cref="ToolSpacing"/> styled property.
    /// Gets or sets the spacing between inner tools.
    /// </summary>
    public static readonly StyledProperty<double> ToolSpacingProperty =
        AvaloniaProperty.Register<ToolbarGroup, double>(nameof(ToolSpacing), 0.0);

    /// <summary>
    /// The reusable hosted tools field.
    /// </summary>
    private readonly ToolbarItemsController _hostedTools;

    /// <summary>
    /// Initializes a new instance of the <see cref="ToolbarGroup"/> class.
    /// </summary>
    public ToolbarGroup()
    {
        _hostedTools = new ToolbarItemsController();
        // Validation is subscribed here and the controller subscribes in its own constructor, so
        // on each add the controller handler runs before this one and may already place the tool
        // in the panel.
        _hostedTools.Tools.CollectionChanged += ValidateTools;
    }

    /// <summary>
    /// Gets or sets the spacing between inner tools.
    /// </summary>
    public double ToolSpacing
    {
        get => GetValue(ToolSpacingProperty);
        set => SetValue(ToolSpacingProperty, value);
    }

    /// <summary>
    /// Gets the child tools regrouped inside this container.
    /// </summary>
    [Avalonia.Metadata.Content]
    public Avalonia.Collections.AvaloniaList<EditorTool> Tools => _hostedTools.Tools;

    /// <inheritdoc />
    protected override void OnPropertyChanged(Avalonia.AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);
        if (change.Property == ToolSpacingProperty)
        {
            // ItemsHost is null until a template with the host part is applied, and this call
            // passes it through as is.
            EditorToolbar.ApplyToolSpacing(_hostedTools.ItemsHost, ToolSpacing);
        }
    }

    /// <inheritdoc />
    protected override void OnApplyTemplate(Avalonia.Controls.Primitives.TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);

        var panel = e.NameScope.Find<Panel>(PartItemsHost);
        if (panel != null)
        {
            _hostedTools.AttachToPanel(panel);
            // Spacing is reapplied to each newly attached panel, because a property change that
            // happened before the template was applied had no panel to reach.
            EditorToolbar.ApplyToolSpacing(panel, ToolSpacing);
        }
    }

    private static void ValidateTools(object? sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.NewItems == null)
        {
            return;
        }

        foreach (var item in e.NewItems)
        {
            // Only groups added directly are rejected; tools inside them are not inspected. Items
            // added through a reset carry no NewItems and are not checked.
            if (item is ToolbarGroup)
            {
                throw new System.InvalidOperationException("Nested ToolbarGroup instances are not supported. Add an EditorTool directly.");
            }
        }
    }
}
