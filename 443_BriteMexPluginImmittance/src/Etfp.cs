/*
 * Supplies the ETFP test modality's user interface and settings to the plugin host. Its main view
 * and control panel come from TestModalityViewFactory on first use and are kept until Dispose. The
 * tool bar is built around that view, so asking for it also creates the view. View options and
 * measurement settings are forwarded to SettingsManager under its ETFP and Etfp entries.
 * Measurement settings are available only while the service is Online, and an ordinary write takes
 * effect only after a successful read.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Immittance.ActiveXViews;
using BriteMex.Plugin.Immittance.Data.DeviceControl;
using BriteMex.Plugin.Immittance.ImmittanceSettings;
using BriteMex.Plugin.Immittance.Logic;
using BriteMex.Plugin.Immittance.UI;
using BriteMex.Utility;

namespace BriteMex.Plugin.Immittance
{
    [CLSCompliant(false)]
    [PluginMetaAttribute(typeof(ResourceStrings), "Etfp", "EtfpDescription")]
    [ToolboxBitmap(typeof(Etfp), "res.BriteMex.Plugin.Immittance.Etfp.bmp")]
    /// <summary>
    /// The Etfp test modality
    /// </summary>
    public class Etfp : TestModalityBase, ISupportTypeCache
    {
        /// <summary>
        /// Built on first read of FormView; Dispose sets it back to null, so a later read creates a
        /// new view.
        /// </summary>
        private System.Windows.Forms.Control eTFPView;
        /// <summary>
        /// Built on first read of ControlPanel and released in Dispose.
        /// </summary>
        private System.Windows.Forms.Control controlPanel;

        /// <summary>
        /// Initializes a new instance of the <see cref="Etfp"/> class.
        /// </summary>
        public Etfp()
            : base()
        {
            this.eTFPView = null;
        }

        #region ITestModalityUI Members

        /// <summary>
        /// Gets the form view.
        /// </summary>
        /// <value>The form view.</value>
        public override System.Windows.Forms.Control FormView
        {
            get
            {
                // Minimum size, help topic and help handler are set only when the view is created,
                // so they are applied once for each instance of the view.
                if (this.eTFPView == null)
                {
                    this.eTFPView = TestModalityViewFactory.CreateTestModalityView(TestModalityViewFactory.TestModalityTypes.Etfp);
                    this.eTFPView.MinimumSize = new System.Drawing.Size(640, 480);
                    SetHelp(this.eTFPView, HelpInfo.EtfpViewHelp);
                    this.eTFPView.HelpRequested += new System.Windows.Forms.HelpEventHandler(View_HelpRequested);
                }
                return this.eTFPView;
            }
        }

        /// <summary>
        /// Gets the tool bar.
        /// </summary>
        /// <value>The tool bar.</value>
        public override ToolStrip ToolBar
        {
            get
            {
                // Passing FormView makes sure the ETFP view exists before the tool strip is bound
                // to it.
                return ((ETFPToolStrip)this.MenuContainer.GetToolStrip(MenuContainer.ToolStripType.ETFP)).GetToolStrip(this.FormView);
            }
}

        /// <summary>
        /// Gets the control panel.
        /// </summary>
        /// <value>The control panel.</value>
        public override System.Windows.Forms.Control ControlPanel
        {
            get
            {
                if (this.controlPanel == null)
                {
                    this.controlPanel = TestModalityViewFactory.CreateTestModalityView(TestModalityViewFactory.TestModalityTypes.ControlPanel);
                }
                return this.controlPanel;
            }
        }

        /// <summary>
        /// Gets or sets the view options.
        /// </summary>
        /// <value>The view options.</value>
        public override object ViewOptions
        {
            get
            {
                return SettingsManager.View.ETFP;
            }
            set
            {
                // A value that is not TMETFPSettings throws InvalidCastException; null is stored
                // as is.
                SettingsManager.View.ETFP = (TMETFPSettings)value;
            }
        }

        object ISupportTypeCache.ViewOptions
        {
            get { return this.ViewOptions; }
        }

        /// <summary>
        /// Set by the first Online read of MeasurementSettings and never cleared; ordinary writes
        /// depend on it.
        /// </summary>
        private bool measurementSettingsRead = false;

        /// <summary>
        /// Gets or sets the measurement settings.
        /// </summary>
        /// <value>The measurement settings.</value>
        public override object MeasurementSettings
        {
            get
            {
                // When the device is not Online, null is returned and the flag stays unchanged.
                if (Service.Instance().ConnectionState != ConnectionStates.Online)
                {
                    return null;
                }
                measurementSettingsRead = true;
                return SettingsManager.Measurement.Etfp;
            }
            set
            {
                if (Service.Instance().ConnectionState != ConnectionStates.Online)
                {
                    return;
                }

                // A write that arrives before any successful read is discarded without error.
                if (measurementSettingsRead)
                {

                    SettingsManager.Measurement.Etfp = (TMETFPMeasurementSettings)value;
                }
            }
        }
        public override object ForceMeasurementSettings
        {
            set
            {
                if (Service.Instance().ConnectionState != ConnectionStates.Online)
                {
                    return;
                }
                else
                {
                    // This path skips the read check that MeasurementSettings applies, so it
                    // writes even if the settings were never read, as long as the device is
                    // Online.
                    SettingsManager.Measurement.Etfp = (TMETFPMeasurementSettings)value;
                }

            }
        }

        object ISupportTypeCache.MeasurementSettings
        {
            get
            {
                // No connection check here, and measurementSettingsRead is left unchanged.
                return SettingsManager.Measurement.Etfp;
            }
        }

        #endregion

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public override void Dispose()
        {
            if (this.eTFPView != null)
            {
                this.eTFPView.Dispose();
            }
            // After this, FormView builds a new view if it is read again.
            this.eTFPView = null;
            if (this.controlPanel != null)
            {
                this.controlPanel.Dispose();
                this.controlPanel = null;
            }
        }
    }
}
