using System;
using System.Drawing;
using BriteMex.Plugin.Immittance.FrameWorkFacadeAdapter;
using BriteMex.Plugin.Immittance.Logic;
using BriteMex.Plugin.Immittance.AxControls;
using BriteMex.Plugin.Immittance.UI.Forms;
using BriteMex.Plugin.Immittance.IAttachSettings;
using BriteMex.Plugin.Immittance.ImmittanceSettings;
using BriteMex.Plugin.Immittance.ActiveXViews;
using System.Resources;
using System.Windows.Forms;

namespace BriteMex.Plugin.Immittance
{
    /// <summary>
    /// Threshold test modality
    /// </summary>
    [PluginMetaAttribute(typeof(ResourceStrings), "Threshold", "ThresholdDescription", null, "")]
    [ToolboxBitmap(typeof(Threshold), "res.BriteMex.Plugin.Immittance.Threshold.bmp")]
    [CLSCompliant(false)]
    public class Threshold : TestModalityBase, ISupportTypeCache
    {
        #region Members

        Control thresholdView;
        // Control panel control.
        Control controlPanel;
        private bool measurementSettingsRead = false;
        #endregion

        /// <summary>
        /// Standard Constructor
        /// </summary>
        public Threshold()
            : base()
        {

        }

        #region Properties

        /// <summary>
        /// Gets the toolstrip associated with the Threshold test
        /// </summary>
        public override ToolStrip ToolBar
        {
            // Return the toolstrip specific to the Threshold test.
            get {
                // The cast holds only because GetToolStrip maps Threshold to a ThresholdToolStrip;
                // changing that mapping breaks this cast at run time.
                return ((ThresholdToolStrip)this.MenuContainer.GetToolStrip(MenuContainer.ToolStripType.Threshold)).GetToolStrip(this.FormView);
             }
        }

        /// <summary>
        /// Gets the form view: the threshold view of the view factory.
        /// </summary>
        public override Control FormView
        {
            get
            {
                if (this.thresholdView == null)
                {
                    this.thresholdView = this.TestModalityViewFactory.CreateTestModalityView(TestModalityViewFactory.TestModalityTypes.THRESHOLD);
                    this.thresholdView.MinimumSize = new System.Drawing.Size(640, 480);
                }
                return this.thresholdView;
            }
        }

        /// <summary>
        /// Gets the control panel view
        /// </summary>
        public override Control ControlPanel
        {
            // Return the control panel used by the Threshold test.
            get {
                if (this.controlPanel == null)
                {
                    // Created once on first access and reused until Dispose; the Threshold and
                    // Tymp modalities each create their own panel.
                    controlPanel = this.TestModalityViewFactory.CreateTestModalityView(TestModalityViewFactory.TestModalityTypes.Immittance);
                }
                return this.controlPanel;
            }
        }

        /// <summary>
        /// Gets and sets the view settings for the  threshold test.
        /// </summary>
        public override object ViewOptions
        {
            get
            {
                return SettingsManager.View.Threshold;
            }
            set
            {
                SettingsManager.View.Threshold = (TMThresholdSettings)value;
            }
        }


        /// <summary>
        /// Gets and sets the measurement settings for the Threshold test modality.
        /// </summary>
        public override Object MeasurementSettings
        {
            get
            {
                // make sure that we're connected
                if (Service.Instance().ConnectionState != ConnectionStates.Connected)
                {
                    // if we are not connected, then just ignore this.
                    return null;
                }
                // Records that settings came from the device, which unlocks the normal setter
                // below.
                this.measurementSettingsRead = true;
                return SettingsManager.Measurement.Threshold;
            }
            set
            {
                // make sure that we're connected
                if (Service.Instance().ConnectionState != ConnectionStates.Connected)
                {
                    // if we are not connected, then just ignore this.
                    return;
                }
                // Without a prior read the write is silently dropped, so stale settings are not
                // pushed to a device whose values were never loaded.
                if (this.measurementSettingsRead)
                {
                    // Overwrite the measurement settings.
                    SettingsManager.Measurement.Threshold = (TMThresholdMeasurementSettings)value;
                }
            }
        }

        /// <summary>
        /// Gets and sets the measurement settings for the Threshold test modality.
        /// </summary>
        public override Object ForceMeasurementSettings
        {
            // Unlike MeasurementSettings, this writes without a prior read, and is still ignored
            // while disconnected.
            set
            {
                // make sure that we're connected
                if (Service.Instance().ConnectionState != ConnectionStates.Connected)
                {
                    // if we are not connected, then just ignore this.
                    return;
                }
                // Overwrite the measurement settings.
                SettingsManager.Measurement.Threshold = (TMThresholdMeasurementSettings)value;
            }
        }
        #endregion

        #region Public methods
        public override void Dispose()
        {
            if (thresholdView != null)
                thresholdView.Dispose();
            thresholdView = null;

            if (this.controlPanel != null)
            {
                this.controlPanel.Dispose();
                this.controlPanel = null;
            }
        }

        #endregion

        Object ISupportTypeCache.MeasurementSettings
        {
            // Unlike the public getter, this reads without a connection check and does not set
            // measurementSettingsRead, so caching never unlocks writes.
            get { return SettingsManager.Measurement.Threshold; }
        }

        Object ISupportTypeCache.ViewOptions
        {
            get { return this.ViewOptions; }
        }
    }
}
