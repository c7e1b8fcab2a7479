/*
 * Keeps one shared handler that owns a floating text window listing ambient noise per band. It
 * caches every reading pushed to it, so a newly created window is filled at once. Each Update
 * method stores its value and calls Refresh, which does nothing while no window exists.
 * UpdateControls ties the window's visibility to the configuration's ShowAmbientNoiseDialog flag.
 * Closing the window clears that flag on the last configuration seen.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Process-wide holder of the floating ambient-noise (sound level meter) dialog; keeps the last
    /// noise readings so a new dialog opens up to date.
    /// </summary>
    public class SoundLevelMeterHandler : Component
    {
        /// <summary>
        /// Created on the first read of Instance. IsInstantiated lets callers check for it without
        /// creating it.
        /// </summary>
        private static SoundLevelMeterHandler instance;
        /// <summary>
        /// Null whenever no window is open. The FormClosed handler resets it, so the next show
        /// builds a new form.
        /// </summary>
        private Form form;
        private TextBox text;
        /// <summary>
        /// The configuration last given to UpdateControls, written back when the window closes.
        /// </summary>
        private IConfiguration _lastconfig;
        private BackgroundNoiseMeasurementByMeansOfRemNotification.SoundLevelMeterStateEnum connState;
        private bool enclosureApplicable;
        private Status status;
        /// <summary>
        /// The number of table rows comes from this curve, and the other two curves are read by the
        /// same band index.
        /// </summary>
        private AmbientNoiseLevelCurve maximumCurve = new AmbientNoiseLevelCurve();
        private AmbientNoiseStatusCurve levelCurve = new AmbientNoiseStatusCurve();
        private AmbientNoiseStatusCurve statusCurve = new AmbientNoiseStatusCurve();

        public static SoundLevelMeterHandler Instance
        {
            get { return instance ?? (instance = new SoundLevelMeterHandler()); }
        }

        public static bool IsInstantiated
        {
            get { return instance != null; }
        }

        public event EventHandler Command = delegate { };

        public bool DialogShown
        {
            get { return form != null && form.Visible; }
            // Setting true while already open, or false while closed, does nothing. Closing runs
            // FormClosed, which nulls the field.
            set
            {
                if (value && form == null)
                {
                    text = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };
                    form = new Form { Text = "Ambient noise", Width = 360, Height = 420, TopMost = true };
                    form.Controls.Add(text);
                    // Clearing the flag here keeps the next UpdateControls from reopening a window
                    // the user just closed.
                    form.FormClosed += (s, e) =>
                    {
                        form = null;
                        if (_lastconfig != null)
                            _lastconfig.GeneralMeasurementSettings.ShowAmbientNoiseDialog = false;
                    };
                    // Filled before Show, so the first paint already has the cached readings.
                    Refresh();
                    form.Show();
                }
                else if (!value && form != null)
                    form.Close();
            }
        }

        public void UpdateControls(IConfiguration config)
        {
            // Stored first, so a close started by this same call clears the flag on this
            // configuration.
            _lastconfig = config;
            DialogShown = config.GeneralMeasurementSettings.ShowAmbientNoiseDialog;
        }

        public void ForceCloseSoundLevelMeterDialog(bool close)
        {
            // False is ignored, so this call can only close the window, never open it.
            if (close)
                DialogShown = false;
        }

        public void UpdateNoiseReducingEnclosureIsApplicablestate(bool applicable) { enclosureApplicable = applicable; Refresh(); }
        public void UpdateMaximumAmbientNoiseCurve(AmbientNoiseLevelCurve curve) { maximumCurve = curve; Refresh(); }
        public void UpdateAmbientNoiseConnectionStatus(BackgroundNoiseMeasurementByMeansOfRemNotification.SoundLevelMeterStateEnum state) { connState = state; Refresh(); }
        public void UpdateAmbientNoiseStatus(Status value) { status = value; Refresh(); }
        /// <summary>
        /// Manual and measured status share one field, so whichever came last is shown.
        /// </summary>
        public void UpdateManuallyAmbientNoiseStatus(Status value) { status = value; Refresh(); }
        public void UpdateAmbientNoiseLevelCurve(AmbientNoiseStatusCurve curve) { levelCurve = curve; Refresh(); }
        public void UpdateAmbientNoiseStatusCurve(AmbientNoiseStatusCurve curve) { statusCurve = curve; Refresh(); }

        /// <summary>Band by band: centre frequency, measured level, permitted maximum and status.</summary>
        private void Refresh()
        {
            if (form == null)
                return;
            StringBuilder sb = new StringBuilder();
            // The header joins the meter state and the overall status, and adds "enclosure" only
            // when the enclosure applies.
            sb.AppendLine(connState + ", " + status + (enclosureApplicable ? ", enclosure" : ""));
            AmbientNoiseStatusCurve levels = levelCurve;
            for (int ix = 0; ix < maximumCurve.Length; ix++)
            {
                // No level curve gives NaN for the band, so the level column shows NaN for every
                // row.
                Tuple<double, Status> level = levels != null ? levels[ix] : null;
                Tuple<double, Status> state = statusCurve[ix];
                // Formatting uses the current culture. For example, a band with level 32.46 and
                // maximum 35 prints "<freq> Hz\t32.5\t35.0\t<status>", and a missing status entry
                // prints Unknown.
                sb.AppendLine(string.Format("{0} Hz\t{1:0.0}\t{2:0.0}\t{3}", AmbientNoiseBaseCurve.Centerfrequency(ix),
                    level != null ? level.Item1 : double.NaN, maximumCurve[ix], state != null ? state.Item2 : Status.Unknown));
            }
            text.Text = sb.ToString();
        }

        protected override void Dispose(bool disposing)
        {
            // Only the open form is disposed; the static instance field keeps its reference.
            if (disposing && form != null)
                form.Dispose();
            base.Dispose(disposing);
        }
    }
}
