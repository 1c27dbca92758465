using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Generators;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Media;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Templates;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{

    /// <summary>
    /// Represents an arranged set of Ribbon controls which can be used within a <see cref="RibbonGroup"/> when it has been placed in
    /// <see cref="RibbonGroupLayoutMode.Double">Double row</see> or <see cref="RibbonGroupLayoutMode.Triple">Triple row</see> mode.
    /// </summary>
    [ToolboxItem(false)]
    public class RibbonMultiRowControlGroup : ItemsControl
    {

        /// <summary>
        /// Identifies the <see cref="LayoutMode"/> dependency property.
        /// </summary>
        public static readonly StyledProperty<RibbonLayoutMode> LayoutModeProperty =
            Ribbon.LayoutModeProperty.AddOwner<RibbonMultiRowControlGroup>();

        /// <summary>
        /// Identifies the <see cref="SeparatorBrush"/> dependency property.
        /// </summary>
        public static readonly StyledProperty<IBrush> SeparatorBrushProperty =
            AvaloniaProperty.Register<RibbonMultiRowControlGroup, IBrush>("SeparatorBrush");

        /// <summary>
        /// Identifies the <see cref="ThreeRowItemSortOrder"/> dependency property.
        /// </summary>
        public static readonly StyledProperty<ICollection<int>> ThreeRowItemSortOrderProperty =
            AvaloniaProperty.Register<RibbonMultiRowControlGroup, ICollection<int>>("ThreeRowItemSortOrder");

        /// <summary>
        /// Identifies the <see cref="VariantSize"/> dependency property.
        /// </summary>
        public static readonly StyledProperty<VariantSize> VariantSizeProperty =
            BarControlService.VariantSizeProperty.AddOwner<RibbonMultiRowControlGroup>(new StyledPropertyMetadata<VariantSize>(VariantSize.Large));

        /// <summary>
        /// Initializes static members of the <see cref="RibbonMultiRowControlGroup"/> class.
        /// </summary>
        static RibbonMultiRowControlGroup() {
            // Separators are drawn in Render rather than by child visuals, so a brush change needs
            // only a repaint, not a new layout pass.
            Visual.AffectsRender<RibbonMultiRowControlGroup>(RibbonMultiRowControlGroup.SeparatorBrushProperty);
            
      // A layout mode change can change both the container variant sizes and the panel layout
      // mode, so it runs its own handler instead of only invalidating measure.
      LayoutModeProperty.Changed.AddClassHandler<RibbonMultiRowControlGroup>((x, _) => x.OnLayoutModeChanged());
      // The sort order and variant size feed only the panel's measure, so these changes go
      // straight to remeasuring the host panel.
      ThreeRowItemSortOrderProperty.Changed.AddClassHandler<RibbonMultiRowControlGroup>((x, _) => x.InvalidateItemsHostPanelMeasure());
      VariantSizeProperty.Changed.AddClassHandler<RibbonMultiRowControlGroup>((x, _) => x.InvalidateItemsHostPanelMeasure());
    }

        /// <summary>
        /// In Simplified mode every child is stacked horizontally, so Automatic sizes are pinned to
        /// Small first; children already set to an explicit size keep it.
        /// </summary>
        private void OnLayoutModeChanged() {
            if (this.LayoutMode == Controls.Bars.RibbonLayoutMode.Simplified) {
                // Ensure VariantSize is applied to all containers (explicitly set to Small, when applicable)
                BarsHelper.ExecuteOnItemsControlChildren<Control>(this, c => {
                    // Only Automatic is replaced, and nothing here restores Automatic when leaving
                    // Simplified, so children keep Small afterwards.
                    if (BarControlService.GetVariantSize(c) == Controls.Bars.VariantSize.Automatic)
                        BarControlService.SetVariantSize(c, Controls.Bars.VariantSize.Small);
                });
            }
            // Runs in both branches because PanelLayoutMode depends on LayoutMode even when no
            // container sizes were touched.
            this.InvalidateItemsHostPanelMeasure();
        }

        /// <summary>
        /// Invalidates our panel's measurement and arrangement.
        /// </summary>
        private void InvalidateItemsHostPanelMeasure() {
            // Before the template is applied, or with a custom items panel of another type, there
            // is no host panel and nothing to invalidate.
            var panel = this.ItemsHostPanel;
            if (panel == null)
                return;

            // Measure is invalidated along the visual path up to this control, because the panel's
            // size change must reach the group that hosts it.
            panel.InvalidateMeasureForVisualAncestorPath<RibbonMultiRowControlGroup>(true);
            // Separators are drawn from panel layout, so the panel is also repainted.
            panel.InvalidateVisual();
        }

        /// <summary>
        /// Gets whether this control can be sized to the specified variant size.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="variantSize">The variant size to test against.</param>
        /// <returns>
        /// <see langword="true"/> if this element or any child element is set to <paramref name="variantSize"/>; otherwise, <see langword="false"/>.
        /// </returns>
        internal bool IsVariantSizeSupported(IVariantSizeItemContainer container, VariantSize variantSize) {
            // Simplified mode stacks children horizontally, so any requested size is accepted.
            if (this.LayoutMode == RibbonLayoutMode.Simplified)
                return true;
            // With no items there is nothing to restrict the size, so it is supported.
            if (this.Items.Count > 0) {
                // We traverse in reverse order on the assumption that the user may have placed intentional XAML overrides that he wants
                // to preserve, which usually should be placed towards the end
                for (var index = this.Items.Count - 1; index >= 0; index--) {
                    // Uses the realized container when there is one, otherwise the item itself if
                    // it is a control; an entry that is not an IVariantSizeItem counts as
                    // supporting every size.
                    if ((this.ContainerFromIndex(index) ?? this.Items[index] as Control) is not IVariantSizeItem item || item.IsVariantSizeSupported(container, variantSize))
                        return true;
                }
                // Reached only when every item is an IVariantSizeItem and each one rejects the
                // size.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the layout panel.
        /// </summary>
        /// <value>The layout panel.</value>
        internal RibbonMultiRowControlGroupPanel ItemsHostPanel => this.ItemsPanelRoot as RibbonMultiRowControlGroupPanel;

    /// <summary>
    /// Gets the panel layout mode.
    /// </summary>
    /// <value>The panel layout mode.</value>
    internal RibbonGroupPanelLayoutMode PanelLayoutMode {
      get {
        // Simplified overrides VariantSize entirely, so the row count below does not apply.
        if (this.LayoutMode == RibbonLayoutMode.Simplified)
          // We want our children to all be arranged horizontally
          return RibbonGroupPanelLayoutMode.HorizontalStacking;
        // Automatic and Large both give two rows; Medium and Small give three.
        return (this.VariantSize == VariantSize.Automatic) || (this.VariantSize == VariantSize.Large)
          ? RibbonGroupPanelLayoutMode.TwoRow
          : RibbonGroupPanelLayoutMode.ThreeRow;
      }
    }

    /// <summary>
    /// Clears the property bindings that were set on the specified container.
    /// </summary>
    /// <param name="container">The element that was previously used as a container for the specified item.</param>
    protected override void ClearContainerForItemOverride(Control container) {
            // Must clear the same property list that PrepareContainerForItemOverride binds, or
            // recycled containers keep a binding to this group's layout mode.
            BarsHelper.ClearCommonParentElementPropertyBindings(container, new[] {Ribbon.LayoutModeProperty});
            base.ClearContainerForItemOverride(container);
        }

        /// <inheritdoc/>
        protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey) {
            var selector = BarControlService.GetItemContainerTemplateSelector(this);
            // A template selector from BarControlService takes priority; a null selector or a null
            // result falls back to the default container.
            var container = (selector != null) ? BarsHelper.CreateItemsControlContainer(selector, this, item) : null;
            return container ?? base.CreateContainerForItemOverride(item, index, recycleKey);
        }

        /// <summary>
        /// Gets or sets the layout mode for the <see cref="RibbonMultiRowControlGroup"/>.
        /// </summary>
        public RibbonLayoutMode LayoutMode {
            get => this.GetValue(LayoutModeProperty);
            private set => this.SetValue(LayoutModeProperty, value);
        }

        /// <summary>
        /// Returns whether the specified item is (or is eligible to be) its own container.
        /// </summary>
        protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey) {
            // Visuals are used directly as their own containers and are never recycled, so they
            // get no recycle key.
            if (item is Visual) {
                recycleKey = null;
                return false;
            }
            else {
                recycleKey = DefaultRecycleKey;
                return true;
            }
        }

        /// <inheritdoc/>
        protected override AutomationPeer OnCreateAutomationPeer() {
            return new RibbonMultiRowControlGroupAutomationPeer(this);
        }

        /// <inheritdoc/>
        protected override void PrepareContainerForItemOverride(Control container, object? item, int index) {
            // Containers are checked first, then bound to this group's LayoutMode before the base
            // preparation runs.
            BarsHelper.ValidateContainerForDefaultContext(container);
            BarsHelper.BindToCommonPropertiesFromParentElement(container, this, new[] {Ribbon.LayoutModeProperty});
            base.PrepareContainerForItemOverride(container, item, index);
        }

        /// <inheritdoc/>
        public override void Render(DrawingContext context) {
            base.Render(context);

            // The panel draws the separators, but in this control's coordinate space; this is why
            // SeparatorBrush is registered with AffectsRender on this class.
            var panel = this.ItemsHostPanel;
            if (panel is IRenderingControl renderingControl) {
                // TransformToVisual returns null when the panel is not in the same visual tree,
                // and in that case no separators are drawn.
                var matrix = panel.TransformToVisual(this);
                if (matrix != null) {
                    using (context.PushTransform((Matrix)matrix))
                        renderingControl.Render(context);
                }
            }
        }

        /// <summary>
        /// Gets or sets the brush to use for separators.
        /// </summary>
        /// <value>A <see cref="Brush"/>.</value>
        public IBrush SeparatorBrush {
            get => this.GetValue(SeparatorBrushProperty);
            set => this.SetValue(SeparatorBrushProperty, value);
        }

        /// <summary>
        /// Gets or sets the three-row item sort order to use when in <see cref="RibbonMultiRowControlGroup.VariantSize">Three-Row mode</see>.
        /// </summary>
        /// <value>An <see cref="ICollection{Int32}"/>.</value>
        public ICollection<int> ThreeRowItemSortOrder {
            get => this.GetValue(ThreeRowItemSortOrderProperty);
            set => this.SetValue(ThreeRowItemSortOrderProperty, value);
        }

        /// <inheritdoc/>
        public override string ToString() {
            return this.GetType().FullName + "[" + this.Items.Count + " items]";
        }

        /// <summary>
        /// Gets or sets the <see cref="VariantSize"/>.
        /// </summary>
        public VariantSize VariantSize {
            get => this.GetValue(VariantSizeProperty);
            set => this.SetValue(VariantSizeProperty, value);
        }
    }
}
