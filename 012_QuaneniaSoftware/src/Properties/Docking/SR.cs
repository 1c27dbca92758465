namespace QuaneniaSoftware.Properties.Docking {
    
    /// <summary>
    /// Provides access to string resources.
    /// </summary> 
    public sealed class SR : QuaneniaSoftware.Properties.Shared.SRBase {
        
        #region Singleton
        
        /// <summary>
        /// Marked volatile so reads of the field are not served from a cached copy.
        /// </summary>
        private static volatile QuaneniaSoftware.Properties.Docking.SR? instance;
        
        //Don't let anyone instantiate this class
        private SR() {}
        
        /// <summary>
        /// Gets the only instance of this class.
        /// </summary> 
        private static QuaneniaSoftware.Properties.Docking.SR Instance {
            // Instance is private, so callers reach the shared string state only through the
            // static methods below.
            get {
                return QuaneniaSoftware.Properties.Docking.SR.instance ?? (QuaneniaSoftware.Properties.Docking.SR.instance = new QuaneniaSoftware.Properties.Docking.SR());
            }
        }
        
        #endregion
        /// <summary>
        /// Returns a string.
        /// </summary>
        /// <param name="name"> A resource name. </param>
        /// <param name="args"> An array of format strings. </param>
        /// <returns> The string value of the specified resource. </returns> 
        public static string? GetString(QuaneniaSoftware.Properties.Docking.SRName name, params object?[] args) {
            // With no extra arguments, params passes an empty array, never null.
            return QuaneniaSoftware.Properties.Docking.SR.Instance.GetStringCore(name.ToString(), args);
        }
        
        /// <summary>
        /// Gets the resource manager used to retrieve the resources of the current object.
        /// </summary> 
        public override System.Resources.ResourceManager ResourceManager {
            get {
                // Built-in strings come from this assembly's Resources.ResourceManager, not from
                // any ResourceManager of the base class.
                return QuaneniaSoftware.Properties.Docking.Resources.ResourceManager;
            }
        }
    }
}
