using BriteMex.Plugin;

namespace BriteMex.Kernel.Data.Types
{
	/// <summary>
	/// If you have plugin-dependent features that will be supported by some plugins and not by others you should use this.
	/// v4.03
	/// </summary>
	public class RunningMode : IRunningMode
	{
		/// <summary>
		/// Set only by the constructor. CurrentTrayMode reads through it on every call, so a null
		/// trayControl makes that getter throw NullReferenceException.
		/// </summary>
		private readonly ITrayControl _trayControl;
		#region IRunningMode Members
		/// <summary>
		/// The constructor always overwrites this initial value.
		/// </summary>
		private bool _standalone =  true;

	    /// <summary>
		/// This property shall set and get if the module is installed in standalone mode. 
		/// </summary>
		public bool Standalone
		{
			get{return _standalone;}
			set{_standalone = value;}
		}

		private NoahMainVersion _noahVersion;
		/// <summary>
		/// This property shall set and get the noah main version. 
		/// </summary>
		public NoahMainVersion NoahMainVersion
		{
			get { return _noahVersion; }
			set { _noahVersion = value; }
		}

		/// <summary>
		/// This property shall set and get if the module is installed as independent module or not. 
		/// </summary>
		public bool ImcServer { get;set;}

		/// <summary>
		/// This property shall set and get if TrayCab independent module or not. 
		/// </summary>
		public bool TrayEnabled { get;set;}

		private BriteMex.Plugin.TrayModeType _trayModeType;
		/// <summary>
		/// This property shall set TrayCabModeType, normal / silent. 
		///</summary>
		public BriteMex.Plugin.TrayModeType TrayModeType
		{
			get { return _trayModeType; }
			set { _trayModeType = value;}
		}

		/// <summary>
        /// The current tray mode.
		/// </summary>
		/// <returns>Returns TRUE if the client System Template contains a tray mode switch,
        /// and the tray mode was enabled, otherwise FALSE</returns>
		public bool CurrentTrayMode
		{
			// Not cached; the tray control is asked again on each read.
			get{return _trayControl.CurrentTrayMode;}
		}

		#endregion

		public RunningMode(bool standAlone, ITrayControl trayControl)
		{
			TrayEnabled = false;
			ImcServer = false;
			_trayControl = trayControl;
			_standalone = standAlone;
		}
	}
}
