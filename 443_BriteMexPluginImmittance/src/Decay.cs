/*
 * Supplies the Decay test modality's user interface and settings to the plugin host. The main view
 * and the control panel are each built through TestModalityViewFactory on first access and kept
 * until Dispose releases them. The tool bar is bound to the main view, so reading it also builds
 * that view. View options and measurement settings are passed through to SettingsManager.
 * Measurement settings can only be read or written while the service is Online, and an ordinary
 * write is ignored until a read has succeeded.
 */
using System;
using System.Drawing;
using BriteMex.Plugin.Immittance.ActiveXViews;
using BriteMex.Plugin.Immittance.ImmittanceSettings;
using BriteMex.Plugin.Immittance.Logic;
using BriteMex.Plugin.Immittance.UI;
using BriteMex.Utility;

namespace BriteMex.Plugin.Immittance
{
    /// <summary>
    /// The Decay test modality
    /// </summary>
    [CLSCompliant(false)]
    [PluginMetaAttribute(typeof(ResourceStrings), "Decay", "DecayDescription")]
    [ToolboxBitmap(typeof(Decay), "res.BriteMex.Plugin.Immittance.Decay.bmp")]
    public class Decay : TestModalityBase, ISupportTypeCache
    {
        /// <summary>
        /// Built on first read of FormView; after Dispose it is null again, so a later read builds
        /// a fresh view.
        /// </summary>
        private System.Windows.Forms.Control decayView;
        /// <summary>
        /// Built on first read of ControlPanel and released in Dispose.
        /// </summary>
        private System.Windows.Forms.Control controlPanel;

        /// <summary>
        /// Initializes a new instance of the <see cref="Decay"/> class.
        /// </summary>
        public Decay()
            : base()
        {
            this.decayView = null;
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
                // Size, help topic and help handler are applied only when the view is built, so
                // they are set once for each instance of the view.
                if (this.decayView == null)
                {
                    this.decayView = TestModalityViewFactory.CreateTestModalityView(TestModalityViewFactory.TestModalityTypes.Decay);
                    this.decayView.MinimumSize = new System.Drawing.Size(640, 480);
                    SetHelp(this.decayView, HelpInfo.DecayViewHelp);
                    this.decayView.HelpRequested += new System.Windows.Forms.HelpEventHandler(View_HelpRequested);
                }
                return this.decayView;
            }
        }

        /// <summary>
        /// Gets the tool bar.
        /// </summary>
        /// <value>The tool bar.</value>
        public override System.Windows.Forms.ToolStrip ToolBar
        {
            get
            {
                // Reading FormView here builds the decay view if it does not exist yet, so the
                // tool strip is always tied to a live view.
                return ((DecayToolStrip)this.MenuContainer.GetToolStrip(MenuContainer.ToolStripType.Decay)).GetToolStrip(this.FormView);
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
                return SettingsManager.View.Decay;
            }
            set
            {
                // A value of any type other than TMDecaySettings throws InvalidCastException; null
                // passes the cast and is stored.
                SettingsManager.View.Decay = (TMDecaySettings)value;
            }
        }

        object ISupportTypeCache.ViewOptions
        {
            get { return this.ViewOptions; }
        }

        /// <summary>
        /// Becomes true on the first Online read of MeasurementSettings and is never reset, so it
        /// gates every later ordinary write.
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
                // When the device is not Online, callers get null instead of stored settings.
                if (Service.Instance().ConnectionState != ConnectionStates.Online)
                {
                    return null;
                }
                measurementSettingsRead = true;
                return SettingsManager.Measurement.Decay;               
            }
            set
            {
                if (Service.Instance().ConnectionState != ConnectionStates.Online)
                {
                    return;
                }

                // A write that comes before any successful read is dropped silently.
                if (measurementSettingsRead)
                {

                    SettingsManager.Measurement.Decay = (TMDecayMeasurementSettings)value;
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
                    // Unlike the MeasurementSettings setter, this writes even if the settings were
                    // never read; only the Online check still applies.
                    SettingsManager.Measurement.Decay = (TMDecayMeasurementSettings)value;
                }

            }
        }

        object ISupportTypeCache.MeasurementSettings
        {
            get
            {
                // Reads the stored settings directly, with no connection check, and does not set
                // measurementSettingsRead.
                return SettingsManager.Measurement.Decay;
            }
        }

        #endregion

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public override void Dispose()
        {
            if (this.decayView != null)
            {
                this.decayView.Dispose();
            }
            // Clearing the field lets FormView build a new view if it is read after disposal.
            this.decayView = null;
            if (this.controlPanel != null)
            {
                this.controlPanel.Dispose();
                this.controlPanel = null;
            }
        }
    }
}
