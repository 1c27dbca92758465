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
        /// Clears any custom strings that have been set.
        /// </summary> 
        public static void ClearCustomStrings() {
            QuaneniaSoftware.Properties.Docking.SR.Instance.ClearCustomStringsCore();
        }
        
        /// <summary>
        /// Returns a value indicating whether a custom string has been set for the specified resource.
        /// </summary>
        /// <param name="name"> A resource name. </param>
        /// <returns> True if a custom string value is set; otherwise, false. </returns> 
        public static bool ContainsCustomString(QuaneniaSoftware.Properties.Docking.SRName name) {
            // The key is the SRName member's text, which every method here builds the same way, so
            // they all address one entry per member.
            return QuaneniaSoftware.Properties.Docking.SR.Instance.ContainsCustomStringCore(name.ToString());
        }
        
        /// <summary>
        /// Returns a custom string that has been set for the specified resource.
        /// </summary>
        /// <param name="name"> A resource name. </param>
        /// <returns> A customize string if a value has been previously set (used for debugging purposes only); otherwise, null. </returns> 
        public static string? GetCustomString(QuaneniaSoftware.Properties.Docking.SRName name) {
            return QuaneniaSoftware.Properties.Docking.SR.Instance.GetCustomStringCore(name.ToString());
        }
        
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
        /// Removes any custom string that has been set for the specified resource.
        /// </summary>
        /// <param name="name"> A resource name. </param>
        public static void RemoveCustomString(QuaneniaSoftware.Properties.Docking.SRName name) {
            QuaneniaSoftware.Properties.Docking.SR.Instance.RemoveCustomStringCore(name.ToString());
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
        
        /// <summary>
        /// Sets a custom string for the specified resource.
        /// </summary>
        /// <param name="name"> A resource name. </param>
        /// <param name="value"> A string value. </param>
        public static void SetCustomString(QuaneniaSoftware.Properties.Docking.SRName name, string value) {
            // A value stored here is found later by ContainsCustomString, GetCustomString and
            // RemoveCustomString, because all of them use the same name-based key.
            QuaneniaSoftware.Properties.Docking.SR.Instance.SetCustomStringCore(name.ToString(), value);
        }
    }
}
