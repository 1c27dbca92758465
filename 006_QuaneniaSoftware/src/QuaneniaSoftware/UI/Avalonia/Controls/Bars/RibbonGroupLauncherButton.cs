using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using P = QuaneniaSoftware.Properties.Bars.AssemblyInfo;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{

    /// <summary>
    /// Represents a ribbon group launcher button.
    /// </summary>
    [ToolboxItem(false)]
    public class RibbonGroupLauncherButton : Button, Primitives.ISupportsCoerceKeyTipText, Primitives.ISupportsCoerceLabel, IVariantSizeItem
    {

        /// <summary>
        /// Identifies the <see cref="Key"/> dependency property.
        /// </summary>
        public static readonly StyledProperty<string?> KeyProperty = BarControlService.KeyProperty.AddOwner<RibbonGroupLauncherButton>();

        /// <summary>
        /// Identifies the <see cref="KeyTipText"/> dependency property.
        /// </summary>
        public static readonly StyledProperty<string?> KeyTipTextProperty = KeyTipService.KeyTipTextProperty.AddOwner<RibbonGroupLauncherButton>();

        /// <summary>
        /// Identifies the <see cref="Label"/> dependency property.
        /// </summary>
        public static readonly StyledProperty<string?> LabelProperty = BarControlService.LabelProperty.AddOwner<RibbonGroupLauncherButton>();

        /// <summary>
        /// Identifies the <see cref="ScreenTipFooter"/> dependency property.
        /// </summary>
        public static readonly StyledProperty<object?> ScreenTipFooterProperty = ScreenTipService.ScreenTipFooterProperty.AddOwner<RibbonGroupLauncherButton>();

        /// <summary>
        /// Identifies the <see cref="ScreenTipHeader"/> dependency property.
        /// </summary>
        public static readonly StyledProperty<object?> ScreenTipHeaderProperty = ScreenTipService.ScreenTipHeaderProperty.AddOwner<RibbonGroupLauncherButton>();

        /// <summary>
        /// Identifies the <see cref="SmallIcon"/> dependency property.
        /// </summary>
        public static readonly StyledProperty<object?> SmallIconProperty = BarControlService.SmallIconProperty.AddOwner<RibbonGroupLauncherButton>();

        /// <summary>
        /// Identifies the <see cref="Title"/> dependency property.
        /// </summary>
        public static readonly StyledProperty<string?> TitleProperty = BarControlService.TitleProperty.AddOwner<RibbonGroupLauncherButton>();

        /// <summary>
        /// Initializes static members of the <see cref="RibbonGroupLauncherButton"/> class.
        /// </summary>
        static RibbonGroupLauncherButton() {
      // Sets up the screen tip properties that ScreenTipHeaderProperty and ScreenTipFooterProperty
      // take part in for this class.
      ScreenTipService.ConfigureScreenTipProperties<RibbonGroupLauncherButton>();

      // The handler is registered per class, so every instance gets key tip handling without
      // subscribing to events.
      KeyTipService.KeyTipInvokedEvent.AddClassHandler<RibbonGroupLauncherButton>(static (s, e) => s?.OnKeyTipInvoked(e));
    }

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonGroupLauncherButton"/> class.
        /// </summary>
        public RibbonGroupLauncherButton() {
            // Runs before any other setup, so license validation happens for each instance as it
            // is created.
            P.Instance.ValidateLicense(this);

            // Force the coerces to run (some property change event handlers may not have run)
            this.CoerceValue(KeyProperty);
        }

        /// <inheritdoc/>
        int IVariantSizeItem.GetVariantStepCount(VariantSize variantSize) => 1;

        /// <inheritdoc/>
        bool IVariantSizeItem.IsVariantSizeSupported(IVariantSizeItemContainer container, VariantSize variantSize) {
            // This control only supports the small size
            return (variantSize == VariantSize.Small);
        }

        /// <inheritdoc/>
        Size IVariantSizeItem.MeasureDesiredSize(IVariantSizeItemContainer container, Size availableSize) {
            // Size depends only on normal measurement, because this control has a single fixed
            // Small variant.
            this.Measure(availableSize);
            return this.DesiredSize;
        }

        /// <inheritdoc/>
        int IVariantSizeItem.VariantStepIndex {
            // There is one variant step (GetVariantStepCount returns 1), so the index is always 0
            // and any assigned value is dropped.
            get => 0;
            set {}
        }

        /// <inheritdoc/>
        VariantSize IVariantSizeItem.VariantSize {
            // Fixed at Small; a container's attempt to resize it is ignored, which matches
            // IsVariantSizeSupported accepting only Small.
            get => VariantSize.Small;
            set {}
        }

        /// <summary>
        /// Gets or sets the shortcut key associated with this control.
        /// </summary>
        /// <value>A <see cref="string"/> value indicating the shortcut key associated with this control.</value>
        public string? Key {
            get => this.GetValue(KeyProperty);
            set => this.SetValue(KeyProperty, value);
        }

        /// <inheritdoc/>
        public string? KeyTipText {
            get => this.GetValue(KeyTipTextProperty);
            set => this.SetValue(KeyTipTextProperty, value);
        }

        /// <inheritdoc/>
        public string? Label {
            get => this.GetValue(LabelProperty);
            set => this.SetValue(LabelProperty, value);
        }

        /// <inheritdoc/>
        protected override AutomationPeer OnCreateAutomationPeer() {
            return new RibbonGroupLauncherButtonAutomationPeer(this);
        }

        /// <inheritdoc/>
        protected override void OnGettingFocus(FocusChangingEventArgs e) {
            // Focus from the pointer can be blocked so that clicking the launcher does not take
            // keyboard focus away from the content.
            if (BarsFocusManager.CanBlockFocusWithPointer(this, e))
                e.TryCancel();
        }

        /// <summary>
        /// Raises the <see cref="KeyTipService.KeyTipInvokedEvent"/> routed event.
        /// </summary>
        /// <param name="e">The event data for the event.</param>
        protected virtual void OnKeyTipInvoked(KeyTipInvokedEventArgs e) {
            // Only handles key tips aimed at this button; events bubbling up from other sources go
            // on.
            if (e.Source == this) {
                // We can restore focus to the control on which the key(s) were pressed (which has the AccessText instances)
                e.CanRestoreFocus = true;
                // Marked handled before OnClick so the key tip is not also processed by ancestors.
                e.Handled = true;
                // OnClick raises Click and runs Command the same way a pointer click does.
                this.OnClick();
            }
        }

        /// <summary>
        /// Gets or sets the screen tip footer.
        /// </summary>
        public object? ScreenTipFooter {
            get => this.GetValue(ScreenTipFooterProperty);
            set => this.SetValue(ScreenTipFooterProperty, value);
        }

        /// <summary>
        /// Gets or sets the screen tip header.
        /// </summary>
        public object? ScreenTipHeader {
            get => this.GetValue(ScreenTipHeaderProperty);
            set => this.SetValue(ScreenTipHeaderProperty, value);
        }

        /// <summary>
        /// Gets or sets an icon to be shown in <see cref="VariantSize.Small"/> mode.
        /// </summary>
        public object? SmallIcon {
            get => this.GetValue(SmallIconProperty);
            set => this.SetValue(SmallIconProperty, value);
        }

        /// <inheritdoc cref="BarControlService.TitleProperty"/>
        public string? Title {
            get => this.GetValue(TitleProperty);
            set => this.SetValue(TitleProperty, value);
        }

        /// <inheritdoc/>
        public override string ToString() {
            return this.GetType().FullName + "[Label='" + this.Label + "']";
        }

        /// <inheritdoc/>
        protected override void UpdateDataValidation(AvaloniaProperty property, BindingValueType state, Exception? error) {
            // A broken Command binding is ignored here, so it does not show validation error state
            // on the button; other properties and states still go to the base class.
            if ((property == CommandProperty) && (state == BindingValueType.BindingError))
                return;
            base.UpdateDataValidation(property, state, error);
        }
    }
}
