/*
 * Tab control for task panes that makes item containers through the bar container template
 * selector when one is set, and a TaskTabItem otherwise. Each container is bound to this control's
 * common properties when prepared, and the bindings are cleared when it is released. The
 * template's selected content host is marked as a key tip boundary.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a control to arrange multiple tabs in a task pane.
/// </summary>
[TemplatePart(Name = "PART_SelectedContentHost", Type = typeof(ContentPresenter))]
public class TaskTabControl : TabControl {
	private ContentPresenter? _selectedContentPresenter;

	/// <summary>
	/// Initializes a new instance of the type.
	/// </summary>
	public TaskTabControl() {
		AssemblyInfo.Instance.ValidateLicense(this);
	}

	/// <summary>
	/// Gets or sets the selected content presenter.
	/// </summary>
	internal ContentPresenter? SelectedContentPresenter {
		get => this._selectedContentPresenter;
		set {
			// The boundary flag is only set on a change to a non-null presenter; it is never
			// cleared on a presenter that gets replaced.
			if (this._selectedContentPresenter != value) {
				this._selectedContentPresenter = value;
				if (this._selectedContentPresenter != null)
					KeyTipService.SetIsKeyTipBoundary(this._selectedContentPresenter, true);
			}
		}
	}

	/// <inheritdoc/>
	protected override void ClearContainerForItemOverride(Control element) {
		element.ClearCommonParentElementPropertyBindings();
		base.ClearContainerForItemOverride(element);
	}

	/// <inheritdoc/>
	protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey) {
		var templateSelector = BarControlService.GetItemContainerTemplateSelector(this);
		var container = (templateSelector != null) ? BarsHelper.CreateItemsControlContainer(templateSelector, this, item) : null;

		// Used when no selector is set, or when the selector yields no container.
		return container ?? new TaskTabItem();
	}

	/// <inheritdoc/>
	protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey) {
		// Separators get no container and show as they are; every other item that needs one shares
		// DefaultRecycleKey.
		if (base.NeedsContainerOverride(item, index, out recycleKey) && item is not Separator) {
			recycleKey = DefaultRecycleKey;
			return true;
		}
		recycleKey = null;
		return false;
	}

	/// <inheritdoc/>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);
		// Find is used, so the part is optional and this may be null.
		this.SelectedContentPresenter = e.NameScope.Find<ContentPresenter>("PART_SelectedContentHost");
	}

	/// <inheritdoc/>
	protected override AutomationPeer OnCreateAutomationPeer() => new TaskTabControlAutomationPeer(this);

	/// <inheritdoc/>
	protected override void PrepareContainerForItemOverride(Control element, object? item, int index) {
		element.BindToCommonPropertiesFromParentElement(this);
		base.PrepareContainerForItemOverride(element, item, index);
	}

	/// <inheritdoc/>
	protected override bool RegisterContentPresenter(ContentPresenter presenter) {
		// Claims the selected content host without passing it to the base implementation.
		if (presenter.Name == "PART_SelectedContentHost")
			return true;
		return base.RegisterContentPresenter(presenter);
	}
}
