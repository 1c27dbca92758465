/*
 * Carries data for a tab-item event through getter/setter method pairs over private fields: the
 * pointer-pressed arguments, an optional screen position in pixels, an offset vector, a callback
 * and an enabled flag. None of these methods validates or derives anything; callers store values
 * and read them back unchanged.
 */
using System;
using Avalonia;
using Avalonia.Input;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

namespace QuaneniaSoftware.Internal;

internal class CoD : AdvancedTabItemEventArgs
{
	private PointerPressedEventArgs pointerPressedEventArgs;

	private PixelPoint? pointerScreenPosition;

	private Vector dragOffset;

	private Action completedAction;

	/// <summary>
	/// Starts true, so the event reads as enabled unless a handler clears it through zou.
	/// </summary>
	private bool isEnabled = true;

	internal PointerPressedEventArgs UoZ()
	{
		return pointerPressedEventArgs;
	}

	internal void qoQ(PointerPressedEventArgs value)
	{
		pointerPressedEventArgs = value;
	}

	internal PixelPoint? soU()
	{
		return pointerScreenPosition;
	}

	internal void Sog(PixelPoint? value)
	{
		pointerScreenPosition = value;
	}

	public Vector woA()
	{
		return dragOffset;
	}

	public void Wor(Vector value)
	{
		dragOffset = value;
	}

	public Action Vo2()
	{
		return completedAction;
	}

	public void Wop(Action value)
	{
		completedAction = value;
	}

	public bool nos()
	{
		return isEnabled;
	}

	public void zou(bool value)
	{
		isEnabled = value;
	}
}
