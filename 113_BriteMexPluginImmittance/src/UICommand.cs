namespace BriteMex.Plugin.Immittance
{
	using System;
	using System.Windows.Forms;
    using BriteMex.Plugin.Immittance.FrameWorkFacadeAdapter;

	/// <summary>
	/// Superclass for all user interfrace listeners
	/// </summary>
	public abstract class UICommand: IUICommand, IDisposable
	{
        #region Private Data
        /// <summary>
        /// Hidden default Ctor
        /// </summary>
        protected UICommand ()
		{			
		}


        /// <summary>
        /// We need control for the frame work facade
        /// </summary>
        protected FrameWorkFacadeAdapter.FrameWorkFacadeAdapter frameworkFacade;
		
		/// <summary>
		/// The AxTMImpControl that contains the curves in question.
		/// </summary>
		protected System.Windows.Forms.Control pAxTMView;
        #endregion

        #region Public operations

        /// <summary>
        /// This method needs to be implemented by subclasses.
        /// It is used to execute some operation on the active curve.
        /// </summary>
        abstract public void Execute();

		/// <summary>
		/// Takes the view it acts on and the shared facade from FrameWorkFacadeAdapter.Instance().
		/// Subclasses built through the parameterless constructor have neither.
		/// </summary>
		protected UICommand (System.Windows.Forms.Control pAxTMView)
		{
			this.pAxTMView = pAxTMView;

			frameworkFacade = FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.Instance ();
		}

        /// <summary>
        /// Lets implicitly ail out of any responsibility for rubbish collecting
        /// </summary>
        protected virtual void Dispose(bool bDisposing)
        {
            // Only an explicit Dispose releases the view. A finalizer-driven call with false must
            // not touch other managed objects.
            if (bDisposing)
            {
                InternalDispose();
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Make me join the clearshave league
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // After Dispose(true) a finalizer has nothing left to release.
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Private operations
        private void InternalDispose()
        {
            // The command owns its view. Commands built on the same control each call Dispose on
            // it.
            if (pAxTMView != null) ((IDisposable)pAxTMView).Dispose();
            // Clearing the field makes a later Dispose do nothing here.
            pAxTMView = null;
        }
        #endregion
    }
}
