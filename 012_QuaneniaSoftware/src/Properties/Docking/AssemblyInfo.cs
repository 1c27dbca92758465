using QuaneniaSoftware.Properties.Shared.UI;

namespace QuaneniaSoftware.Properties.Docking {

	/// <summary>Obtains version information for the Docking suite of components.</summary>
	public sealed class AssemblyInfo : UIAssemblyInfoBase {

		// Fields
		private static AssemblyInfo? instance;

		/// <summary>Initializes a new instance of the <see cref="AssemblyInfo" /> class.</summary>
		private AssemblyInfo() {
		}

		/// <summary>Gets the single instance of the <see cref="AssemblyInfo" /> class.</summary>
		public static AssemblyInfo Instance {
			get {
				return instance ?? (instance = new AssemblyInfo());
			}
		}

		/// <summary>Gets the product identifier.</summary>
		/// <value>The product identifier.</value>
		public sealed override int ProductId {
			get {
				return 976895;
			}
		}

	} // AssemblyInfo

} // QuaneniaSoftware.Properties.Docking
