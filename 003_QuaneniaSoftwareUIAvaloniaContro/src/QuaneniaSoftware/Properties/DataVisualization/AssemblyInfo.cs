#pragma warning disable 1591

namespace QuaneniaSoftware.Properties.DataVisualization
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
        ///    Gets a value identifying the product.
        /// </para>
        /// </summary>
        public override sealed int ProductId
        {
            get
            {
                return 976895;
            }
        }
        #endregion
    }
}

#pragma warning restore 1591
