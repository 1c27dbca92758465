/*
 * Offers two alignment values: Near, which is 0 and the type's default, and Far, which is 1.
 */
using Avalonia.Controls;
using Avalonia.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

public enum ContextContentAlignment
{
	Near,
	Far
}
