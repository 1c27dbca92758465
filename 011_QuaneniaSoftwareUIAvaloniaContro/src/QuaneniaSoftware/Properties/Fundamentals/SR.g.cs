#pragma warning disable 1591

namespace QuaneniaSoftware.Properties.Fundamentals
{
	/// <summary>
	///    Provides strongly typed and custom string resource lookup and override support.
	/// </summary>
	public sealed class SR : QuaneniaSoftware.Properties.Shared.SRBase
	{
		#region Private Static Fields
		private static volatile SR _instance = null;
		#endregion

		#region Private Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="SR"/> class.
		/// </summary>
		private SR() : base() { }
		#endregion

		#region Private Static Properties
		/// <summary>
		/// Gets the single instance of the <see cref="SR"/> class.
		/// </summary>
		private static SR Instance
		{
			get { return _instance ?? (_instance = new SR()); }
		}
		#endregion

		#region Public Static Methods
		/// <summary>
		/// Clears the custom strings, which removes all custom string names and values from the current <see cref="SR"/> instance.
		/// </summary>
		public static void ClearCustomStrings()
		{
			Instance.ClearCustomStringsCore();
		}
		
		/// <summary>
		/// Returns a value indicating if the specified custom string name is defined on the current <see cref="SR"/> instance.
		/// </summary>
		/// <param name="name">The name of the custom string.</param>
		/// <returns>
		/// <b>true</b> if the specified custom string name is defined on the current <see cref="SR"/> instance; otherwise, <b>false</b>.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <i>name</i> is null.
		/// </exception>
		public static bool ContainsCustomString(SRName name)
		{
			return Instance.ContainsCustomStringCore(name.ToString());
		}
		
		/// <summary>
		/// Gets the custom string associated with the specified name.
		/// </summary>
		/// <param name="name">The name of the custom string.</param>
		/// <returns>
		/// The custom string associated with the specified name; otherwise, <b>null</b>.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <i>name</i> is null.
		/// </exception>
		public static string GetCustomString(SRName name)
		{
			return Instance.GetCustomStringCore(name.ToString());
		}
		
		/// <summary>
		/// Gets the localized and formatted string associated with the specified name that are derived from the resources of the current <see cref="SR"/> instance.
		/// </summary>
		/// <param name="name">The name of the custom string.</param>
		/// <param name="args">An object array containing zero or more objects to format or <b>null</b>.</param>
		/// <returns>
		/// The custom string associated with the specified name; otherwise the non-custom fallback from the resources.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <i>name</i> is null.
		/// </exception>
		public static string GetString(SRName name, params object[] args)
		{
			return Instance.GetStringCore(name.ToString(), args);
		}

		/// <summary>
		/// Removes the specified custom string from the current <see cref="SR"/> instance.
		/// </summary>
		/// <param name="name">The name of the custom string.</param>
		/// <exception cref="ArgumentNullException">
		/// <i>name</i> is null.
		/// </exception>
		public static void RemoveCustomString(SRName name)
		{
			Instance.RemoveCustomStringCore(name.ToString());
		}
		
		/// <summary>
		/// Sets the specified custom string in the current <see cref="SR"/> instance.
		/// </summary>
		/// <param name="name">The name of the custom string.</param>
		/// <param name="value">The custom string value or <b>null</b> to remove the custom string.</param>
		/// <exception cref="ArgumentNullException">
		/// <i>name</i> is null.
		/// </exception>
		public static void SetCustomString(SRName name, string value)
		{
			Instance.SetCustomStringCore(name.ToString(), value);
		}
		#endregion

		#region Public Overridable Properties
		/// <summary>
		/// Gets the <see cref="System.Resources.ResourceManager"/> for the current object.
		/// </summary>
		/// <value>
		/// The <see cref="System.Resources.ResourceManager"/> for the current object.
		/// </value>
		public override System.Resources.ResourceManager ResourceManager
		{
			get { return Resources.ResourceManager; }
		}
		#endregion
    }

    public class SRExtension : QuaneniaSoftware.Properties.Shared.SRExtensionBase<SRName>
    {
		#region Private Fields
		private SRName _name;
		#endregion

		#region Public Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="SRExtension"/> class.
		/// </summary>
		public SRExtension() : base() { }
		
		/// <summary>
		/// Initializes a new instance of the <see cref="SRExtension"/> class.
		/// </summary>
		/// <param name="name">The name of the custom string.</param>
		public SRExtension(SRName name) : base(name) { }
		#endregion
		
		#region Public Overridable Properties
		/// <summary>
		/// Gets or sets the managed type of the custom resource string.
		/// </summary>
		/// <value>
		/// The managed type of the custom resource string.
		/// </value>
		[global::Avalonia.Metadata.ConstructorArgument("name")]
		public override SRName Name
		{
			get { return _name; }
			set { _name = value; }
		}
		#endregion
		
		#region Public Overridable Methods
		/// <summary>
		/// When implemented in a derived class, returns an object that is provided as the
		/// value of the target property for the markup extension.
		/// </summary>
		/// <returns>
		/// The object value to set on the property where the markup extension is applied.
		/// </returns>
		public override string ProvideValue()
		{
			return SR.GetString(Name);
		}
		#endregion
	}
}

#pragma warning restore 1591
