using QuaneniaSoftware.Properties.Bars;
using QuaneniaSoftware.Properties.Shared;
using Avalonia.Metadata;

namespace QuaneniaSoftware.Properties.Bars {
	/// <summary>Provides an easy way to embed a localized string in XAML.</summary>
	public class SRExtension : SRExtensionBase<SRName> {

		// Fields
		private SRName name;

		/// <summary>
		/// Initializes a new instance of the <see cref="SRExtension"/> class.
		/// </summary>
		public SRExtension() {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SRExtension"/> class.
		/// </summary>
		/// <param name="name">A localization item name.</param>
		public SRExtension(SRName name)
			: base(name) {
		}

		/// <summary>Gets or sets the localization item name.</summary>
		[ConstructorArgument("name")]
		public override SRName Name {
			get { return name; }
			set { name = value; }
		}

		/// <summary>Returns the string for the resource.</summary>
		/// <returns>The string for the resource.</returns>
		public override string ProvideValue() {
			// The string is fetched once, when the markup is evaluated; later custom-string
			// changes do not alter a value already provided.
			return SR.GetString(Name);
		}

	} // SRExtension

} // QuaneniaSoftware.Properties.Bars
