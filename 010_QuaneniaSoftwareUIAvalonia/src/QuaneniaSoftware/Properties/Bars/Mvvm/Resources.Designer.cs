namespace QuaneniaSoftware.Properties.Bars.Mvvm {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal static class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                return resourceMan ??= new global::System.Resources.ResourceManager("QuaneniaSoftware.Properties.Bars.Mvvm.Resources", typeof(Resources).Assembly);
            }
        }
    }
}
