/*
 * Lazily builds one shared set of five ActiveX views (ETFP, decay, threshold, tympanometry and
 * control panel) and hands them out by modality. The constructor creates every control, parents
 * all five to a hidden one-pixel form and shows that form so their windows exist before any caller
 * asks for them. CreateTestModalityView returns the control itself and GetTMIUnknownPtr its
 * underlying ActiveX object, both chosen by a switch on TestModalityTypes. TheDispose tears the
 * instance down so a later Instance() call builds a fresh set.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;

using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Immittance.ActiveXViews
{
    /// <summary>
    /// TestModalityViewFactory: class used to create TestModality (control panels, TympView, ETFPView, decay, threshold) ActiveX controls
    /// This is a singleton
    /// </summary>
    public partial class TestModalityViewFactory
    {
        /// <summary>
        /// Shared by Instance, IsCreated, Created and TheDispose; null before the first Instance
        /// call and again after TheDispose.
        /// </summary>
        protected static TestModalityViewFactory m_pInstance = null;

        /// <summary>
        /// The first caller pays for building and showing all five ActiveX controls; later calls
        /// return the same object until TheDispose clears the field.
        /// </summary>
        public static TestModalityViewFactory Instance()
        {
            if (m_pInstance == null)
            {
                m_pInstance = new TestModalityViewFactory();
            }
            return m_pInstance;
        }

        /// <summary>
        /// The result is marshalled as a one-byte boolean for native callers; it is true only while
        /// an instance exists and never creates one.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsCreated()
        {
            return ((m_pInstance != null) ? true : false);
        }

        /// <summary>
        /// With no instance this only traces; otherwise MyDispose runs on the instance before the
        /// field is cleared, so the next Instance() call builds a new factory with new controls.
        /// </summary>
        public static void TheDispose()
        {
            OdsTrace.Instance.WriteVerbose("TestModalityViewFactory::TheDispose begin");

            if (m_pInstance != null)
            {
                m_pInstance.MyDispose();
            }
            m_pInstance = null;

            OdsTrace.Instance.WriteVerbose("TestModalityViewFactory::TheDispose Succeeded");
        }

        /// <summary>
        /// These values select the view in GetTMIUnknownPtr and CreateTestModalityView. The
        /// mixed-case members are aliases with equal values, so Etfp acts as ETFP and both
        /// ControlPanel and Immittance select the control panel.
        /// </summary>
        public enum TestModalityTypes
        {
            ETFP = 0,
            TYMPANOMETRY = 1,
            THRESHOLD = 2,
            DECAY = 3,
            CONTROLPANEL = 4,
            // The names the old immittance test modalities (443) use; Tymp and Threshold
            // create their control panel as Immittance
            Etfp = ETFP,
            Decay = DECAY,
            ControlPanel = CONTROLPANEL,
            Immittance = CONTROLPANEL,
        }

        /// <summary>
        /// Protected so only Instance() or a subclass constructs it. Each control's properties are
        /// set between BeginInit and EndInit, and EndInit is called only once all five have a
        /// parent.
        /// </summary>
        protected TestModalityViewFactory()
        {
            m_pAxETFPView = new AxTMImpETFPViewEx();
            m_pAxDecayView = new AxTMImpDecayViewEx();
            m_pAxThresholdView = new AxTMImpThresholdViewEx();
            m_pAxTympView = new AxTMImpTympViewEx();
            m_pAxControlPanel = new AxCPanelCtrlEx();

            Debug.Assert(m_pAxETFPView != null);
            Debug.Assert(m_pAxDecayView != null);
            Debug.Assert(m_pAxThresholdView != null);
            Debug.Assert(m_pAxTympView != null);
            Debug.Assert(m_pAxControlPanel != null);

            ((System.ComponentModel.ISupportInitialize)(this.m_pAxETFPView)).BeginInit();
            this.m_pAxETFPView.Enabled = true;
            this.m_pAxETFPView.Location = new System.Drawing.Point(13, 163);
            this.m_pAxETFPView.Name = "m_pAxETFPView";
            this.m_pAxETFPView.Size = new System.Drawing.Size(252, 91);
            this.m_pAxETFPView.TabIndex = 1;

            ((System.ComponentModel.ISupportInitialize)(this.m_pAxDecayView)).BeginInit();
            this.m_pAxDecayView.Enabled = true;
            this.m_pAxDecayView.Location = new System.Drawing.Point(13, 163);
            this.m_pAxDecayView.Name = "m_pAxDecayView";
            this.m_pAxDecayView.Size = new System.Drawing.Size(252, 91);
            this.m_pAxDecayView.TabIndex = 2;

            ((System.ComponentModel.ISupportInitialize)(this.m_pAxThresholdView)).BeginInit();
            this.m_pAxThresholdView.Enabled = true;
            this.m_pAxThresholdView.Location = new System.Drawing.Point(13, 163);
            this.m_pAxThresholdView.Name = "m_pAxThresholdView";
            this.m_pAxThresholdView.Size = new System.Drawing.Size(252, 91);
            this.m_pAxThresholdView.TabIndex = 3;

            ((System.ComponentModel.ISupportInitialize)(this.m_pAxTympView)).BeginInit();
            this.m_pAxTympView.Enabled = true;
            this.m_pAxTympView.Location = new System.Drawing.Point(13, 163);
            this.m_pAxTympView.Name = "m_pAxTympView";
            this.m_pAxTympView.Size = new System.Drawing.Size(252, 91);
            this.m_pAxTympView.TabIndex = 4;

            ((System.ComponentModel.ISupportInitialize)(this.m_pAxControlPanel)).BeginInit();
            this.m_pAxControlPanel.Enabled = true;
            this.m_pAxControlPanel.Location = new System.Drawing.Point(13, 163);
            this.m_pAxControlPanel.Name = "m_pAxControlPanel";
            this.m_pAxControlPanel.Size = new System.Drawing.Size(252, 91);
            this.m_pAxControlPanel.TabIndex = 5;

            // Gives the controls a parent form to sit in while no caller has placed them yet.
            dummyForm = new System.Windows.Forms.Form();

            dummyForm.Controls.Add(this.m_pAxETFPView);
            dummyForm.Controls.Add(this.m_pAxDecayView);
            dummyForm.Controls.Add(this.m_pAxThresholdView);
            dummyForm.Controls.Add(this.m_pAxTympView);
            dummyForm.Controls.Add(this.m_pAxControlPanel);

            this.m_pAxETFPView.Parent = this.dummyForm;
            this.m_pAxDecayView.Parent = this.dummyForm;
            this.m_pAxThresholdView.Parent = this.dummyForm;
            this.m_pAxTympView.Parent = this.dummyForm;
            this.m_pAxControlPanel.Parent = this.dummyForm;
            

            ((System.ComponentModel.ISupportInitialize)(this.m_pAxETFPView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pAxDecayView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pAxThresholdView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pAxTympView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pAxControlPanel)).EndInit();

            // All five controls share one position and size and overlap; the host form is shrunk
            // to one pixel at the origin before it is shown.
            this.dummyForm.Bounds = new System.Drawing.Rectangle(0,0,1,1);
            // Under Mono, which hosts no ActiveX, creating a view's window throws here (NotSupportedException) instead of hanging in Show.
            GC.KeepAlive(this.m_pAxTympView.Handle);
            // Reading Handle above forces the tympanometry view's window to be created now.
            // Showing the form creates the window handles of its controls, and the form is hidden
            // right after, so the controls are ready but unseen.
            this.dummyForm.Show();
            this.dummyForm.Visible = false;
        }

        /// <summary>
        /// Returns the COM object behind the chosen control via GetOcx. Any value outside the five,
        /// such as (TestModalityTypes)7, falls through the switch and throws an Exception.
        /// </summary>
        public Object GetTMIUnknownPtr(TestModalityTypes testModalityType)
        {
            switch (testModalityType)
            {
                case TestModalityTypes.ETFP:
                    return this.m_pAxETFPView.GetOcx();
                case TestModalityTypes.TYMPANOMETRY:
                    return this.m_pAxTympView.GetOcx();
                case TestModalityTypes.THRESHOLD:
                    return this.m_pAxThresholdView.GetOcx();
                case TestModalityTypes.DECAY:
                    return this.m_pAxDecayView.GetOcx();
                case TestModalityTypes.CONTROLPANEL:
                    return this.m_pAxControlPanel.GetOcx();
            }
            throw new Exception(" TestModalityViewFactory::CreateTestModalityView Not implemented for this input type");
        }

        public AxControlPanel.AxCPanelCtrl GetControlPanel()
        {
            return this.m_pAxControlPanel;
        }

        /// <summary>
        /// Nothing is created here: each call returns the shared control for that type, so two
        /// requests for TYMPANOMETRY yield one object. Adding it to another container takes it out
        /// of the hidden form. Unlisted values throw.
        /// </summary>
        public Control CreateTestModalityView(TestModalityTypes testModalityType)
        {
            switch (testModalityType)
            {
                case TestModalityTypes.ETFP:
                    return this.m_pAxETFPView;
                case TestModalityTypes.TYMPANOMETRY:
                    return this.m_pAxTympView;
                case TestModalityTypes.THRESHOLD:
                    return this.m_pAxThresholdView;
                case TestModalityTypes.DECAY:
                    return this.m_pAxDecayView;
                case TestModalityTypes.CONTROLPANEL:
                    return this.m_pAxControlPanel;
            }
            throw new Exception(" TestModalityViewFactory::CreateTestModalityView Not implemented for this input type");
        }

        /// <summary>
        /// Gives the same answer as the static IsCreated, reached through an instance; it is false
        /// if TheDispose ran after the caller got this reference.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Created(
            )
        {
            return (m_pInstance != null) ? true : false;
        }

        #region Variable declarations
        /// <summary>
        /// The activex ETFPView control   
        /// </summary>
        private AxTMImpETFPViewLib.AxTMImpETFPView m_pAxETFPView;

        /// <summary>
        /// The activex TympView control   
        /// </summary>
        private AxTMImpTympViewLib.AxTMImpTympView m_pAxTympView;

        /// <summary>
        /// The activex DecayView control   
        /// </summary>
        private AxTMImpDecayViewLib.AxTMImpDecayView m_pAxDecayView;

        /// <summary>
        /// The activex ThresholdView control   
        /// </summary>
        private AxTMImpThresholdViewLib.AxTMImpThresholdView m_pAxThresholdView;

        /// <summary>
        /// The activex ControlPanel control   
        /// </summary>
        private AxControlPanel.AxCPanelCtrl m_pAxControlPanel;

        /// <summary>
        /// Hidden one-pixel form that holds the five controls until a caller moves them elsewhere.
        /// </summary>
        private System.Windows.Forms.Form dummyForm = null;
        #endregion
    };
}
