namespace QuaneniaSoftware.Properties.Fundamentals;

/// <summary>
/// Provides friendly strings mapped to standard fundamentals resource names.
/// </summary>
public enum SRName
{
	/// <summary>
	/// The UIExceptionPromptCopyButtonText resource.
	/// </summary>
	UIExceptionPromptCopyButtonText,

	/// <summary>
	/// The UIExceptionPromptDetailsLabelText resource.
	/// </summary>
	UIExceptionPromptDetailsLabelText,

	/// <summary>
	/// The UIExceptionPromptToggleDetailsCollapsedText resource.
	/// </summary>
	UIExceptionPromptToggleDetailsCollapsedText,

	/// <summary>
	/// The UIExceptionPromptToggleDetailsExpandedText resource.
	/// </summary>
	UIExceptionPromptToggleDetailsExpandedText,
}
