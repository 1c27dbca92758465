/*
 * Names the user interface strings, grouped by prefix into tab control, command, switcher and tool
 * window container texts, and listed in alphabetical order.
 */
namespace QuaneniaSoftware.Properties.Docking;

public enum SRName
{
	/// <summary>
	/// No values are given, so each member takes its zero-based position: this first member is 0
	/// and the thirty-third, UIToolWindowContainerToggleAutoHideButtonText, is 32. Inserting a
	/// member shifts every later value.
	/// </summary>
	UIAdvancedTabControlScrollBackwardButtonText,
	UIAdvancedTabControlScrollForwardButtonText,
	UIAdvancedTabItemCloseButtonText,
	UIAdvancedTabItemKeepOpenButtonText,
	UIAdvancedTabItemToggleLayoutKindButtonText,
	UICommandActivateNextDocumentText,
	UICommandActivatePreviousDocumentText,
	UICommandActivatePrimaryDocumentText,
	UICommandCloseAllDocumentsText,
	UICommandCloseAllInContainerText,
	UICommandCloseOthersText,
	UICommandClosePrimaryDocumentText,
	UICommandCloseWindowText,
	UICommandFloatAllInContainerText,
	UICommandKeepTabOpenText,
	UICommandMakeDockedWindowText,
	UICommandMakeDocumentWindowText,
	UICommandMakeFloatingWindowText,
	UICommandMoveToNewHorizontalContainerText,
	UICommandMoveToNewVerticalContainerText,
	UICommandMoveToNextContainerText,
	UICommandMoveToPreviousContainerText,
	UICommandMoveToPrimaryMdiHostText,
	UICommandPinTabText,
	UICommandToggleWindowAutoHideStateText,
	UIStandardSwitcherDocumentsText,
	UIStandardSwitcherToolWindowsText,
	UIToolWindowContainerCloseButtonText,
	UIToolWindowContainerMaximizeButtonText,
	UIToolWindowContainerMinimizeButtonText,
	UIToolWindowContainerOptionsButtonText,
	UIToolWindowContainerRestoreButtonText,
	UIToolWindowContainerToggleAutoHideButtonText
}
