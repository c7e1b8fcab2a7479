namespace BriteMex.Kernel.Data.NoahBase
{
    /// <summary>
    /// Provides a container for the paramters used in the installation of a Noah channel.
    /// </summary>
    internal class InstallParams
    {
        #region Public Constructors
        /// <summary>
        /// Defaults to a visible installation.
        /// </summary>
        public InstallParams(string inifilePath)
            :
            this(inifilePath, true)
        {
        }

        /// <summary>
        /// Both values are fixed once constructed. The path is stored as given, without any check.
        /// </summary>
        public InstallParams(string inifilePath, bool visible)
        {
            InifilePath = inifilePath;
            Visible = visible;
        }
        #endregion Public Constructors

        #region Instance Properties
        public string InifilePath { get; private set; }

        public bool Visible { get; private set; }
        #endregion
    }
}
