/*
 * Overflow panel for the standalone tool bar that adds nothing to its base panel.
 */
using System.ComponentModel;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

[ToolboxItem(false)]
public class StandaloneToolBarOverflowPanel : OverflowingItemsControlOverflowPanel
{
}
