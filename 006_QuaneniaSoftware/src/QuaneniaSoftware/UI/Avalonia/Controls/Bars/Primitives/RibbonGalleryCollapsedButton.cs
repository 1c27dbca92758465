using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Media;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>Represents a gallery button control with a collapsed state.</summary>
/// <threadsafety static="true" instance="false" />
[SuppressMessage("ReSharper", "RedundantExtendsListEntry")]
[ToolboxItem(false)]
public class RibbonGalleryCollapsedButton : BarPopupButton {
  /// <summary>When implemented in a derived class, returns class-specific <see cref="T:Avalonia.Automation.Peers.AutomationPeer" /> subclass to return in the call to <see cref="M:Avalonia.Controls.Primitives.TemplatedControl.OnCreateAutomationPeer" />.</summary>
  /// <returns>The class-specific <see cref="T:Avalonia.Automation.Peers.AutomationPeer" /> subclass to return in the call to <see cref="M:Avalonia.Controls.Primitives.TemplatedControl.OnCreateAutomationPeer" />.</returns>
  protected override AutomationPeer OnCreateAutomationPeer() => new RibbonGalleryCollapsedButtonAutomationPeer(this);
}
