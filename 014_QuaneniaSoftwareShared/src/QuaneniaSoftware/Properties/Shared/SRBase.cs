using System.Globalization;
using System.Resources;

namespace QuaneniaSoftware.Properties.Shared;

/// <summary>
/// Looks up an assembly's localized strings; custom strings set at run time take precedence.
/// </summary>
public abstract class SRBase {

	private readonly Dictionary<string, string> customStrings = new();

	/// <summary>Gets the resource manager that holds the assembly's strings.</summary>
	public abstract ResourceManager ResourceManager { get; }

	/// <summary>Removes every custom string.</summary>
	protected void ClearCustomStringsCore() {
		lock (this.customStrings)
			this.customStrings.Clear();
	}

	/// <summary>Returns whether a custom string is set for the name.</summary>
	protected bool ContainsCustomStringCore(string name) {
		lock (this.customStrings)
			return this.customStrings.ContainsKey(name);
	}

	/// <summary>Returns the custom string set for the name, or <c>null</c>.</summary>
	protected string? GetCustomStringCore(string name) {
		lock (this.customStrings)
			return this.customStrings.TryGetValue(name, out var value) ? value : null;
	}

	/// <summary>Removes the custom string set for the name.</summary>
	protected void RemoveCustomStringCore(string name) {
		lock (this.customStrings)
			this.customStrings.Remove(name);
	}

	/// <summary>Sets the custom string for the name; <c>null</c> removes it.</summary>
	protected void SetCustomStringCore(string name, string? value) {
		if (value is null) {
			this.RemoveCustomStringCore(name);
			return;
		}
		lock (this.customStrings)
			this.customStrings[name] = value;
	}

	/// <summary>
	/// Returns the custom string for the name, else the resource string, else the name itself; formatted with the arguments when there are any.
	/// </summary>
	protected string GetStringCore(string name, params object?[] args) {
		var text = this.GetCustomStringCore(name);
		if (text is null) {
			try {
				text = this.ResourceManager?.GetString(name, CultureInfo.CurrentUICulture);
			}
			catch (MissingManifestResourceException) {
				text = null;
			}
		}
		text ??= name;
		return args is { Length: > 0 } ? string.Format(CultureInfo.CurrentCulture, text, args) : text;
	}
}
