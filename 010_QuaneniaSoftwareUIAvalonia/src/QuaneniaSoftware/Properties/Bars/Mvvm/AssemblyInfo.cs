[assembly: global::System.Reflection.AssemblyVersionAttribute("26.2.0.0")]
[assembly: global::System.Reflection.AssemblyFileVersionAttribute("26.2.0.0")]
namespace QuaneniaSoftware.Properties.Bars.Mvvm {
    
    /// <summary>
    /// Represents product information for the <strong>QuaneniaSoftware.Avalonia.Bars.Mvvm</strong> assembly.
    /// </summary> 
    // UIAssemblyInfoBase is the shared layer's, in QuaneniaSoftware.Properties.Shared.UI.
    public sealed class AssemblyInfo : QuaneniaSoftware.Properties.Shared.UI.UIAssemblyInfoBase {
        
        #region Singleton
        
        /// <summary>
        /// Created on the first read of Instance and then kept in this static field.
        /// </summary>
        private static AssemblyInfo? instance;
        
        //Don't let anyone instantiate this class
        private AssemblyInfo() {}
        
        /// <summary>
        /// Gets the only instance of this class.
        /// </summary> 
        public static AssemblyInfo Instance {
            get {
                // Builds the instance only when the field is still null; every later read returns
                // the stored one.
                return QuaneniaSoftware.Properties.Bars.Mvvm.AssemblyInfo.instance ?? (QuaneniaSoftware.Properties.Bars.Mvvm.AssemblyInfo.instance = new QuaneniaSoftware.Properties.Bars.Mvvm.AssemblyInfo());
            }
        }
        #endregion
        
        /// <summary>
        /// Gets the product ID.
        /// </summary> 
        public sealed override int ProductId {
            get {
                return 0;
            }
        }
    }
}
