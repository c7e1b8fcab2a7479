/*
 * Keeps one shared MonitorAndLevelHandler that owns an optional always-on-top MonitorAndLevelForm.
 * It caches the latest configuration and full measurement settings and forwards updates to the
 * form only while it is visible. The cached values are used when the dialog is created. The form's
 * commands are relayed through the Command event. When the form closes, its position is saved to
 * the process settings and restored on the next opening if it still lies on a screen.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriteMex.Plugin.Aud.Logic;
using Aud = BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.UI
{
    public class MonitorAndLevelHandler : Component
    {
        private IMeasurementSettings _lastFullMeasSetting;
        private Data.Configuration.IConfiguration _lastconfig;
        private MonitorAndLevelForm form;

        /// <summary>
        /// Created on the first read of Instance; IsInstantiated checks it without creating one.
        /// </summary>
        private static MonitorAndLevelHandler monitorAndLevelHandler;
        public static MonitorAndLevelHandler Instance
        {
            get
            {
                return monitorAndLevelHandler ?? (monitorAndLevelHandler = new MonitorAndLevelHandler());
            }
            // Only assigning null has an effect: it disposes the current instance and clears it,
            // so the next read creates a fresh one. Any non-null value is ignored.
            set
            {
                if (value == null
                    && monitorAndLevelHandler != null)
                {
                    monitorAndLevelHandler.Dispose(true);
                    monitorAndLevelHandler = null;
                }
            }
        }

        public static bool IsInstantiated
        {
            get
            {
                return monitorAndLevelHandler != null;
            }
        }

        private MonitorAndLevelHandler()
        {
        }

        internal Aud.TM ActiveTm;

        /// <summary>
        /// Starts with an empty delegate so it can be raised without a null check.
        /// </summary>
        public event EventHandler<System.EventArgs> Command = delegate { };

        public bool DialogShown
        {
            set
            {
                // Showing needs a configuration received through UpdateControls. Before that, or
                // when a form already exists, setting true does nothing.
                if (value)
                {
                    if (form == null && _lastconfig != null)
                    {
                        CreateDialog();
                    }
                }
                else {
                    if (form != null) {
                        form.Close();
                        form = null;
                    }                    
                }
            }
            // True only when a form exists and is visible.
            get { return form != null && form.Visible; }
        }

        public void UpdateControls(Data.Configuration.IConfiguration config)
        {
            // Cached even while the dialog is hidden, so CreateDialog can open the form with the
            // latest values.
            _lastconfig = config;
            if (DialogShown)
            {
                form.UpdateControl(config);
            }
        }

        public void UpdateControls(BriteMex.Plugin.Aud.IMeasurementSettings fullMeasSettings,
                     BriteMex.Plugin.Aud.IDeltaMeasurementSettings deltaMeasurementSettings)
        {
            _lastFullMeasSetting = fullMeasSettings;
            if (DialogShown)
            {               
                form.UpdateControl(fullMeasSettings, deltaMeasurementSettings);
            }
        }

        /// <summary>
        /// The saved top-left corner is used only if it lies within some screen's working area,
        /// with the left and top edges inclusive and the right and bottom edges exclusive. For a
        /// working area at X 0 with width 1920, a left of 1919 passes and 1920 fails. If no screen
        /// matches, 600, 400 is returned.
        /// </summary>
        private static System.Drawing.Point GetStartUpLocation()
        {
            int left = UI.Properties.ProcessSettings.Default.MonitorAndLevelDialogLeft;
            int top = UI.Properties.ProcessSettings.Default.MonitorAndLevelDialogTop;

            foreach (Screen scrn in Screen.AllScreens)
            {
                if (left >= scrn.WorkingArea.X && left < (scrn.WorkingArea.X + scrn.WorkingArea.Width))
                {
                    if (top >= scrn.WorkingArea.Y && top < (scrn.WorkingArea.Y + scrn.WorkingArea.Height))
                    {
                        return new System.Drawing.Point(left, top);
                    }
                }
            }

            //if default location is not on the current screens, return hard-coded default location
            return new System.Drawing.Point(600, 400);
        }

        private void CreateDialog()
        {
            // The form starts with the cached configuration and the last full settings, which can
            // still be null if no measurement settings have arrived.
            form = new MonitorAndLevelForm(_lastconfig, _lastFullMeasSetting)
                       {
                           StartPosition = FormStartPosition.Manual,
                           Location = GetStartUpLocation()
                       };

            form.Command += form_Command;
            form.Closing += form_Closing;
            form.Visible = true;
            form.TopMost = true;
        }

        /// <summary>
        /// Saves the current position for GetStartUpLocation and marks the dialog as closed in the
        /// runtime state. It then drops the form reference, so DialogShown reports false and a
        /// later show creates a new form.
        /// </summary>
        private void form_Closing(object sender, CancelEventArgs e)
        {
            UI.Properties.ProcessSettings.Default.MonitorAndLevelDialogLeft = form.Location.X;
            UI.Properties.ProcessSettings.Default.MonitorAndLevelDialogTop = form.Location.Y;
            UI.Properties.ProcessSettings.Default.Save();

            _lastconfig.RuntimeState.MonitorAndLevelDialogOpen = false;
            form = null;
        }

        private void form_Command(object sender, EventArgs<CPCommandDescriptor> e)
        {
            Command(sender, e);
        }
    }
}
