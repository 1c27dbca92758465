/*
 * Overflow button of a ribbon tab item whose menu is built by the root Ribbon each time it opens.
 * OnOpening stores the disposables the Ribbon returns, and OnClosed disposes them later on the UI
 * thread; Interlocked.Exchange hands the list over so each list is taken out of the field once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Avalonia.Automation.Peers;
using Avalonia.Interactivity;
using Avalonia.Threading;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

[ToolboxItem(false)]
public class RibbonTabItemOverflowButton : BarPopupButtonBase
{
	private List<IDisposable> _ribbonMenuBindings;

	internal RibbonTabItem Owner => TemplatedParent as RibbonTabItem;

	private Ribbon Ribbon => BarControlService.GetRootBarControl(this) as Ribbon;

	static RibbonTabItemOverflowButton()
	{
		// Marks the button as a host for overflow menu items and gives it a default key tip text.
		BarControlService.IsOverflowMenuItemHostProperty.OverrideDefaultValue<RibbonTabItemOverflowButton>(defaultValue: true);
		BarPopupButtonBase.KeyTipTextProperty.OverrideDefaultValue<RibbonTabItemOverflowButton>("00");
		ScreenTipService.ConfigureScreenTipProperties<RibbonTabItemOverflowButton>();
	}

	private static void CleanupRibbonMenuBindings(List<IDisposable> bindings)
	{
		if (bindings == null)
		{
			return;
		}
		foreach (IDisposable item in bindings)
		{
			item?.Dispose();
		}
	}

	protected override void OnClosed(RoutedEventArgs e)
	{
		// Disposal is posted to the dispatcher, so the bindings outlive the close processing that
		// follows here.
		List<IDisposable> bindings = Interlocked.Exchange(ref _ribbonMenuBindings, null);
		if (bindings != null)
		{
			Dispatcher.UIThread.InvokeAsync(delegate
			{
				CleanupRibbonMenuBindings(bindings);
			});
		}
		base.OnClosed(e);
	}

	protected override AutomationPeer OnCreateAutomationPeer()
	{
		return new QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers.RibbonTabItemOverflowButtonAutomationPeer(this);
	}

	protected override void OnKeyTipOpening(KeyTipOpeningEventArgs e)
	{
		if (e.Source == this)
		{
			e.VerticalAlignment = KeyTipVerticalAlignment.KeyTipTopAtTargetBottom;
			e.Handled = true;
		}
	}

	protected override void OnOpening(CancelRoutedEventArgs e)
	{
		base.OnOpening(e);
		if (!e.Handled)
		{
			List<IDisposable> ribbonMenuBindings = Ribbon?.InitializeRibbonTabItemOverflowButtonMenu(this);
			// A list left from an earlier opening is disposed at once; without a root Ribbon the
			// stored list becomes null.
			CleanupRibbonMenuBindings(Interlocked.Exchange(ref _ribbonMenuBindings, ribbonMenuBindings));
		}
	}
}
