/*
 * Holds the string keys for docking commands as public constants, each made of the prefix
 * "Docking." and the constant's own name; for example, MoveToMdi is "Docking.MoveToMdi" and
 * CloseAll is "Docking.CloseAll".
 */
using Avalonia.Input;

namespace QuaneniaSoftware.Properties.Docking;

public static class CommandKeys
{
	/// <summary>
	/// These are const fields, so their values are copied at compile time into any assembly that
	/// reads them, and a changed value only takes effect there once that assembly is rebuilt.
	/// </summary>
	public const string Activate = "Docking.Activate";
	public const string AutoHide = "Docking.AutoHide";
	public const string Close = "Docking.Close";
	public const string CloseAll = "Docking.CloseAll";
	public const string CloseAllDocuments = "Docking.CloseAllDocuments";
	public const string CloseOthers = "Docking.CloseOthers";
	public const string Dock = "Docking.Dock";
	public const string Float = "Docking.Float";
	public const string FloatAll = "Docking.FloatAll";
	public const string KeepTabOpen = "Docking.KeepTabOpen";
	public const string MoveToMdi = "Docking.MoveToMdi";
	public const string MoveToNewHorizontalContainer = "Docking.MoveToNewHorizontalContainer";
	public const string MoveToNewVerticalContainer = "Docking.MoveToNewVerticalContainer";
	public const string MoveToNextContainer = "Docking.MoveToNextContainer";
	public const string MoveToPreviousContainer = "Docking.MoveToPreviousContainer";
	public const string MoveToPrimaryMdi = "Docking.MoveToPrimaryMdi";
	public const string PinTab = "Docking.PinTab";
	public const string SelectItem = "Docking.SelectItem";
}
