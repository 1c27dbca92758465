/*
 * Lets UI Automation clients see a BarcodePresenter as a custom control and read or write its
 * barcode value. The peer reports the owner's runtime class name and a fixed localized control
 * type. It forwards IValueProvider reads and writes straight to the presenter's Value property.
 */
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;
using QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Automation.Peers;

/// <summary>
/// Exposes an <see cref="BarcodePresenter"/> to UI Automation clients.
/// </summary>
public class BarcodePresenterAutomationPeer : ControlAutomationPeer, IValueProvider
{
    public BarcodePresenterAutomationPeer(BarcodePresenter owner)
        : base(owner)
    {
    }

    /// <summary>
    /// This cast holds because the only constructor accepts a BarcodePresenter as the owner.
    /// </summary>
    private BarcodePresenter Presenter
        => (BarcodePresenter)Owner;

    protected override AutomationControlType GetAutomationControlTypeCore()
        => AutomationControlType.Custom;

    protected override string GetClassNameCore()
        => Owner.GetType().Name;

    protected override string GetLocalizedControlTypeCore()
        => "barcode presenter";

    public bool IsReadOnly
        => false;

    void IValueProvider.SetValue(string value)
    {
        var owner = this.Presenter;

        owner.Value = value;
    }

    public string Value
        => this.Presenter.Value;
}
