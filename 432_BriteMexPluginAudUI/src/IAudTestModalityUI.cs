using System;
using System.Drawing;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The screen of one audiometry test as a process (ProcessBase) drives it: the kernel's
    /// ITestModalityUI parts plus the audiometry control panel, view and intercom.
    /// </summary>
    public interface IAudTestModalityUI : ITestModalityUI, IUpdateControl, IDisposable
    {
        /// <summary>
        /// The audiometry control panel of the screen; not to be disposed by the caller.
        /// </summary>
        IControlPanel AudControlPanel { get; }

        /// <summary>
        /// Raised when the screen has built another control panel.
        /// </summary>
        event EventHandler ControlPanelChanged;

        /// <summary>
        /// Raised for the commands of the screen, its menu and its dialogs.
        /// </summary>
        event EventHandler AudTmUiCommand;

        /// <summary>
        /// The view that shows the measurement (notes, PTA, SII, context menu).
        /// </summary>
        IView View { get; }

        /// <summary>
        /// Whether the audiometer is connected.
        /// </summary>
        bool Connected { get; set; }

        /// <summary>
        /// Where the talk forward dialog opens.
        /// </summary>
        System.Drawing.Point TalkForwardStartPoint { get; set; }

        /// <summary>
        /// Shows the given audiogram in the views of the screen.
        /// </summary>
        void UpdateTMViews(IAudioMeasurement audiogram);

        /// <summary>
        /// Passes the measurement settings to the talk forward and monitor dialogs.
        /// </summary>
        void UpdateInterCom(IMeasurementSettings fullMeasSettings, IDeltaMeasurementSettings deltaMeasSettings);

        /// <summary>
        /// Shows the microphone level of the talk forward dialog.
        /// </summary>
        void VuMeterChanged(Object sender, VUMeterChangedEventArgs e);

        /// <summary>
        /// Called when the test becomes active or inactive.
        /// </summary>
        void Activate(bool activate);
    }
}
