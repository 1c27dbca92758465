using QuaneniaSoftware.UI.Avalonia.Markup;
using QuaneniaSoftware.Properties.Shared;

namespace QuaneniaSoftware.Properties.Bars {
	/// <summary>Provides access to localized string resources.</summary>
	public sealed class SR : SRBase {

		// Fields 
		private static volatile SR instance;

		/// <summary>Initializes a new instance of the <see cref="SR" /> class.</summary>
		private SR() {
		}

		/// <summary>Gets the single instance of the <see cref="SR" /> class.</summary>
		private static SR Instance {
			get {
				// Created on first use; every static member of this class goes through this one
				// instance.
				return instance ?? (instance = new SR());
			}
		}

		/// <summary>Gets the <see cref="System.Resources.ResourceManager" /> for this instance.</summary>
		/// <value>The <see cref="System.Resources.ResourceManager" /> for this instance.</value>
		public override global::System.Resources.ResourceManager ResourceManager {
			get {
				// Returns the generated Resources manager, so lookups read the same embedded
				// resource set and cache as its typed properties.
				return Resources.ResourceManager;
			}
		}

		/// <summary>Clears all custom strings from the localization manager.</summary>
		public static void ClearCustomStrings() {
			SR.Instance.ClearCustomStringsCore();
		}
		
		/// <summary>Returns whether the single instance of the <see cref="SR" /> class contains a custom string with the specified name.</summary>
		/// <param name="name">A localization item name.</param>
		/// <returns><c>true</c> if the single instance of the <see cref="SR" /> class has a custom string with the specified name; otherwise, <c>false</c>.</returns>
		public static bool ContainsCustomString(SRName name) {
			// The text of name is the key, so each SRName member must match a resource name such
			// as UIApplicationButtonText exactly.
			return SR.Instance.ContainsCustomStringCore(name.ToString());
		}

		/// <summary>Returns the string value of the identified resource.</summary>
		/// <param name="name">A localization item name.</param>
		/// <returns>The localized string value or <c>null</c> if it does not exist.</returns>
		public static string GetCustomString(SRName name) {
			return SR.Instance.GetCustomStringCore(name.ToString());
		}
		
		/// <summary>Returns the formatted string value of the identified localized resource string.</summary>
		/// <param name="name">A localization item name.</param>
		/// <param name="args">Arguments to use when formatting the string.</param>
		/// <returns>The localized formatted string value.</returns>
		public static string GetString(SRName name, params object[] args) {
			// With no format arguments, params supplies an empty array rather than null.
			return SR.Instance.GetStringCore(name.ToString(), args);
		}

		/// <summary>Removes the custom string for the specified name if it exists in the localization manager.</summary>
		/// <param name="name">A localization item name.</param>
		public static void RemoveCustomString(SRName name) {
			SR.Instance.RemoveCustomStringCore(name.ToString());
		}

		/// <summary>Sets the custom string for the specified name in the localization manager.</summary>
		/// <param name="name">A localization item name.</param>
		/// <param name="value">The custom string value to set.</param>
		public static void SetCustomString(SRName name, string value) {
			SR.Instance.SetCustomStringCore(name.ToString(), value);
		}

	} // SR

} // QuaneniaSoftware.Properties.Bars
