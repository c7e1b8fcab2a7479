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
    /// Tymp test implementation of ITestModality
    /// </summary>
    [PluginMetaAttribute(typeof(ResourceStrings), "Tymp", "TympDescription", null, "")]
    [ToolboxBitmap(typeof(Tymp), "res.BriteMex.Plugin.Immittance.Tymp.bmp")]
    [CLSCompliant(false)]
    public class Tymp : TestModalityBase , ISupportTypeCache
    {
        #region Members
        Control tympView;

        // Control panel control.
        Control controlPanel;
        private bool measurementSettingsRead = false;
        #endregion

        /// <summary>
        /// Standard Constructor
        /// </summary>
        public Tymp()
            : base()
        {
            // Delay setup of form til needed
            this.tympView = null;
        }

        #region Properties

        /// <summary>
        /// Gets the toolstrip associated with the tymp test
        /// </summary>
        public override ToolStrip ToolBar
        {
            // Return the toolstrip specific to the tymp test.
            get {
                return ((TympToolStrip)this.MenuContainer.GetToolStrip(MenuContainer.ToolStripType.Tymp)).GetToolStrip(this.FormView);
            }
        }

        /// <summary>
        /// Gets the form view: the tymp view of the view factory.
        /// </summary>
        public override Control FormView
        {
            get
            {
                if (this.tympView == null)
                {
                    this.tympView = this.TestModalityViewFactory.CreateTestModalityView(TestModalityViewFactory.TestModalityTypes.TYMPANOMETRY);
                    this.tympView.MinimumSize = new System.Drawing.Size(640, 480);
                }
                return this.tympView;
            }
        }

        /// <summary>
        /// Gets the control panel view
        /// </summary>
        public override Control ControlPanel
        {
            // Return the control panel used by the tymp test.
            get
            {
                if (this.controlPanel == null)
                {
                    // Lazily created once and kept until Dispose, which nulls it so a later access
                    // builds a new panel.
                    controlPanel = this.TestModalityViewFactory.CreateTestModalityView(TestModalityViewFactory.TestModalityTypes.Immittance);
                }
                return this.controlPanel;
            }
        }

        /// <summary>
        /// Returns the tymp view options
        /// </summary>
        public override Object ViewOptions
        {
            get { return SettingsManager.View.Tymp; }
            set { SettingsManager.View.Tymp = (TMTympSettings)value; }
        }
        Object ISupportTypeCache.ViewOptions
        {
            get { return this.ViewOptions; }
        }

        /// <summary>
        /// Dispose this.
        /// </summary>
        public override void Dispose()
        {
            if (this.tympView != null)
                this.tympView.Dispose();
            this.tympView = null;
            if (this.controlPanel != null)
            {
                this.controlPanel.Dispose();
                this.controlPanel = null;
            }
        }

        /// <summary>
        /// Get or set measurement settings.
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
                // Reading while connected is what lets the plain setter write; a read while
                // disconnected returns null and leaves writes locked.
                this.measurementSettingsRead = true;
                return SettingsManager.Measurement.Tymp;
            }
            set
            {
                // make sure that we're connected
                if (Service.Instance().ConnectionState != ConnectionStates.Connected)
                {
                    // if we are not connected, then just ignore this.
                    return;
                }
                // Writes are dropped until a connected read has happened at least once; the flag
                // is never reset, even after a reconnect.
                if (this.measurementSettingsRead)
                {
                    // Overwrite the measurement settings.
                    SettingsManager.Measurement.Tymp = (TMTympMeasurementSettings)value;
                }
            }
        }
        Object ISupportTypeCache.MeasurementSettings
        {
            // Reads straight from SettingsManager regardless of connection state and leaves the
            // read flag untouched.
            get { return SettingsManager.Measurement.Tymp; }
        }

        /// <summary>
        /// Get or set measurement settings.
        /// </summary>
        public override Object ForceMeasurementSettings
        {
            // Bypasses the read-first rule; only the connection check still applies.
            set
            {
                // make sure that we're connected
                if (Service.Instance().ConnectionState != ConnectionStates.Connected)
                {
                    // if we are not connected, then just ignore this.
                    return;
                }
                // Overwrite the measurement settings.
                SettingsManager.Measurement.Tymp = (TMTympMeasurementSettings)value;
            }
        }
        #endregion
    }
}
