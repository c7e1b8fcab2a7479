using BriteMex.Diagnostics;
using BriteMex.Plugin.Immittance.FrameWorkFacadeAdapter;
using BriteMex.Plugin.Immittance.ImmittanceSettings;
using BriteMex.Plugin.Immittance.ActiveXViews;
using BriteMex.Utility;
using System;
using System.Windows.Forms;
using BriteMex.Plugin.Immittance.Logic;
using MSSCommon;

namespace BriteMex.Plugin.Immittance
{
    /// <summary>
    /// Abstract base class for Cellprober tests to provide shared functionality and general
    /// plugin persistence properties.  This class is abstract since you should never
    /// instantiate just this class.
    /// </summary>
    [CLSCompliant(false)]
    public abstract class TestModalityBase :
        ITestModality,
        ITestModalityUI,
        IPrintable,
        IConfigurable,
        IViewOptions,
        IMeasurementSettings,
        IForceMeasurementSettings,
        IDisposable
    {
        protected TestModalityViewFactory testModalityViewFactory;
        private MenuContainer menuContainer;

        private string helpNamespace;
        private string helpKeyword;

        /// <summary>
        /// Must be implemented in subclasses.
        /// </summary>
        public abstract void Dispose();

        /// <summary>
        /// Main constructor.
        /// </summary>
        public TestModalityBase()
        {

        }

        #region protected methods

        /// <summary>
        /// The control argument is not used; only the shared namespace and the given keyword are
        /// stored.
        /// </summary>
        protected void SetHelp(Control control, string helpKeyword)
        {
            this.HelpNamespace = HelpNamespaceProvider.HelpNamespace;
            this.HelpKeyword = helpKeyword;
        }
        
        /// <summary>
        /// Handler of HelpRequested event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="hlpevent"></param>
        protected void View_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Uses the namespace and keyword last stored by SetHelp, so SetHelp must run before
            // help is requested or both are null.
            HelpLogger.ShowHelp(sender.ToString(), this.HelpNamespace, this.HelpKeyword, hlpevent);
        }
        #endregion

        #region public properties

        /// <summary>
        /// Gets/sets the help namespace (e.g. "JALVETROHelpCenter")
        /// </summary>
        public string HelpNamespace
        {
            get { return this.helpNamespace; }
            set { this.helpNamespace = value; }
        }

        /// <summary>
        /// Gets/sets the help keyword (e.g. "ADC_EFT_")
        /// </summary>
        public string HelpKeyword
        {
            get { return this.helpKeyword; }
            set { this.helpKeyword = value; }
        }

        /// <summary>
        /// Returns an instance of the singleton TestModalityViewFactory.
        /// </summary>
        protected TestModalityViewFactory TestModalityViewFactory
        {
            get
            {
                return (TestModalityViewFactory.Instance());
            }
        }

        /// <summary>
        /// Returns an instance of the singleton MenuContainer.
        /// </summary>
        protected MenuContainer MenuContainer
        {
            // Each access goes through the singleton, so every modality shares one menu and one
            // set of toolstrips.
            get { return (MenuContainer.Instance(FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.Instance())); }
        }

        /// <summary>
        /// Get and set the ear state.
        /// </summary>
        public virtual EarStates EarState
        {
            get
            {
                // Any ear value other than the four mapped cases reads back as None.
                switch (FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.Instance().GetActiveEar())
                {
                    case TEarSelection.esBinaural: return EarStates.Binaural;
                    case TEarSelection.esLeftEar: return EarStates.Left;
                    case TEarSelection.esRightEar: return EarStates.Right;
                    case TEarSelection.esMonaural: return EarStates.Monaural;
                    default: return EarStates.None;
                }
            }
            set
            {
                // Binaural is the fallback, so setting None, Binaural or any combined flag value
                // selects both ears.
                TEarSelection ear = TEarSelection.esBinaural;
                switch(value)
                {
                    case EarStates.Left: ear = TEarSelection.esLeftEar; break;
                    case EarStates.Right: ear = TEarSelection.esRightEar; break;
                    case EarStates.Monaural: ear = TEarSelection.esMonaural; break;
                }
                // SWITCH TO THE SELECTED EAR
                FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.Instance().SetActiveEar(ear);
            }
        }

        /// <summary>
        /// Is called from the outside when this modality is enabled.
        /// </summary>
        public bool Active
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the connection states in which this test modality is allowed to work.
        /// </summary>
        public virtual ConnectionStates ValidConnectionStates
        {
            get
            {
                OdsTrace.Instance.WriteInfo("ValidConnectionStates: return ConnectionStates.Connected | ConnectionStates.Disconnected");
                // Reports both states as valid, so the modality is offered whether or not a device
                // is attached; connection checks happen inside the settings accessors instead.
                return (ConnectionStates.Connected | ConnectionStates.Disconnected);
            }
        }
        
        /// <summary>
        /// hey call this if the active modality returns true.
        /// </summary>
        public bool IsControlPanelSupported
        {
            get { return true; }
        }

        /// <summary>
        /// dummy -- never called.
        /// </summary>
        /// <param name="question"></param>
        /// <returns></returns>
        public YesNo AnswerQuestion(Question question)
        {
            return YesNo.None;
        }
        
        /// <summary>
        /// Defines the ear states in which this test modality is allowed to work.
        /// Default returns both ears.  Implementers will be required to override to specialize.
        /// </summary>
        public virtual EarStates ValidEarStates
        {
            // Flag combination: both single ears are accepted, but Binaural and Monaural are not
            // unless a subclass overrides this.
            get { return EarStates.Right | EarStates.Left; }
        }

        public void KeyDown(ref ExtKeyEventArgs e)
        {
        }
        public void KeyUp(ref ExtKeyEventArgs e)
        {
        }

        /// <summary>
        /// Gets the control panel for the JALVETRO window region KblCpanelRegn.  through the ViewOptions
        /// Property we can initialize the control panel when its used for test modalities that support
        /// it.
        /// </summary>
        public virtual Control ControlPanel
        {
            // Every virtual member that throws here must be overridden by a concrete modality
            // before the framework touches it.
            get { throw new Exception("The method or operation is not implemented."); }
        }
        
        /// <summary>
        /// Gets the FormView
        /// </summary>
        public virtual Control FormView
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Implemented only to assign a menu to the application.  The device will not call any other 
        /// provider of a control panel.
        /// </summary>
        public virtual Menu Menu
        {
            get
            {
                // Also caches the shared container in a field, although the MenuContainer property
                // always goes back to the singleton.
                this.menuContainer = MenuContainer.Instance(FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.Instance());
                return this.menuContainer.Menu;
            }
        }

        /// <summary>
        /// The toolstrip for the Cellprober framework.
        /// </summary>
        public virtual ToolStrip ToolBar
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Draws the visual element.  Resizes as necessary.
        /// </summary>
        /// <param name="pe">Holds general drawing state used when the client area is painted.</param>
        public virtual void Draw(PaintEventArgs pe)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Get and set view options.  It's assumed these are applied when applicable during a call
        /// to PropertiesChanged<P>.  The idea is that depending on the change, not every item in view
        /// options or measurement options require the test to be stopped and started to take effect.
        /// </summary>
        public virtual Object ViewOptions
        {
            get { throw new Exception("The method or operation is not implemented."); }
            set { throw new Exception("The method or operation is not implemented."); }
        }
        
        /// <summary>
        /// Get and set measurement options.  It's assumed these are applied when applicable during a call
        /// to PropertiesChanged<P>.  The idea is that depending on the change, not every item in view
        /// options or measurement options require the test to be stopped and started to take effect.
        /// </summary>
        public virtual Object MeasurementSettings
        {
            get { throw new Exception("The method or operation is not implemented."); }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Set measurement settings forcing an update to the underlying measurement settings.
        /// </summary>
        public virtual Object ForceMeasurementSettings
        {
            set { throw new Exception("The method or operation is not implemented."); }
        }

        #endregion
    }
}
