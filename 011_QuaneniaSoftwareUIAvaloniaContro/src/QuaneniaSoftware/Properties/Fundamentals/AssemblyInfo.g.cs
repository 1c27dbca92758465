#pragma warning disable 1591

namespace QuaneniaSoftware.Properties.Fundamentals
{
    /// <summary>
    /// <para>
    ///    Encapsulates the assembly information for this product.
    /// </para>
    /// </summary>
    public sealed class AssemblyInfo : QuaneniaSoftware.Properties.Shared.UI.UIAssemblyInfoBase
    {
        #region Private Static Fields
        private static AssemblyInfo _instance;
        #endregion

        #region Private Constructors
        private AssemblyInfo()
          : base()
        { }
        #endregion

        #region Public Static Properties
        /// <summary>
        /// <para>
        ///    Gets the single instance of the <see cref="AssemblyInfo"/> class.
        /// </para>
        /// </summary>
        /// <value>
        /// <para>
        ///    The single instance of the <see cref="AssemblyInfo"/> class.
        /// </para>
        /// </value>
        public static AssemblyInfo Instance
        {
            get
            {
                return _instance = _instance ?? new AssemblyInfo();
            }
        }
        #endregion

        #region Public Overridable Properties

        /// <summary>
        /// <para>
        ///    When overridden in a derived class, gets a value identifying the product. 
        /// </para>
        /// </summary>
        /// <value>
        ///    A value identifying the product.
        /// </value>
        public override sealed int ProductId
        {
            get
            {
                return 976895;
            }
        }

        #endregion

        #region Public Overridable Methods

        /// <summary>
        /// <para>
        ///    Creates a control theme resource dictionary.
        /// </para>
        /// </summary>
        /// <param name="owner">
        ///    The owner.
        /// </param>
        /// <returns>
        ///    An <see cref="IControlThemeResourceDictionary"/> for accessing control theme resources.
        /// </returns>
        protected override QuaneniaSoftware.UI.Avalonia.Themes.IControlThemeResourceDictionary CreateControlThemeResourceDictionary(QuaneniaSoftware.UI.Avalonia.Themes.ModernTheme owner)
            => new QuaneniaSoftware.UI.Avalonia.Themes.FundamentalsThemeResourceDictionary(owner);
        #endregion    
    }
}

#pragma warning restore 1591
