using System.Resources;

namespace QuaneniaSoftware.Properties.Shared;

/// <summary>
/// The names of the strings shared by the suite.
/// </summary>
public enum SRName {
	MessageBoxTitleError,
	MessageBoxTitleGeneral,
	MessageBoxTitleInformation,
	MessageBoxTitleQuestion,
	MessageBoxTitleWarning,
}

/// <summary>
/// Provides the strings shared by the suite.
/// </summary>
public sealed class SR : SRBase {

	private static readonly Lazy<SR> instance = new(() => new SR());

	private SR() {
	}

	/// <inheritdoc/>
	public override ResourceManager ResourceManager { get; } = new SharedResourceManager();

	/// <summary>Returns the string for the name, formatted with the arguments when there are any.</summary>
	public static string GetString(SRName name, params object[] args) => instance.Value.GetStringCore(name.ToString(), args);

	/// <summary>Holds the shared texts in code; this assembly carries no resource file.</summary>
	private sealed class SharedResourceManager : ResourceManager {
		private static readonly Dictionary<string, string> Texts = new() {
			[nameof(SRName.MessageBoxTitleError)] = "Error",
			[nameof(SRName.MessageBoxTitleGeneral)] = "",
			[nameof(SRName.MessageBoxTitleInformation)] = "Information",
			[nameof(SRName.MessageBoxTitleQuestion)] = "Question",
			[nameof(SRName.MessageBoxTitleWarning)] = "Warning",
		};

		public override string? GetString(string name, System.Globalization.CultureInfo? culture) => Texts.TryGetValue(name, out var text) ? text : null;
	}
}
