using System;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone {
    /// <summary>
    /// This class calculates the height of the Expander control in ControlPanelToneT2.xaml
    /// This calculators purpose is to determine if there is space allocated for the Monitorlevel
    /// expander along with the Test options.
    /// </summary>
    internal sealed class ExpanderHeightCalculator {
        /// <summary>
        /// Extra height per expander for its header and footer, added to the content height.
        /// </summary>
        private const int MagicNumber = 36;

        private readonly double _standardMarginTop;
        private readonly double _quickSelectMinHeight;
        private readonly double _testOptionsMinHeight;
        private readonly double _monitorLevelMinHeight;
        
        internal ExpanderHeightCalculator(double standardMarginTop, double quickSelectMinHeight, double testOptionsMinHeight, double monitorLevelMinHeight) {
            this._standardMarginTop = standardMarginTop;
            this._quickSelectMinHeight = quickSelectMinHeight;
            this._testOptionsMinHeight = testOptionsMinHeight;
            this._monitorLevelMinHeight = monitorLevelMinHeight;
        }

        /// <summary>
        /// Compares the panel height with the sum of the three expanders, each taken at no less
        /// than its minimum height, so a collapsed expander still counts at its minimum.
        /// </summary>
        internal bool IsThereRoomForAllExpanders(ControlPanelToneT2 controlPanel) {
            double quickSelectHeight = this.GetExpanderHeight(controlPanel.QuickSelect.ActualHeight, this._quickSelectMinHeight);
            double testOptionsHeight = this.GetExpanderHeight(controlPanel.TestOptions.ActualHeight, this._testOptionsMinHeight);
            double monitorLevelSettingsHeight = this.GetExpanderHeight(controlPanel.MonitorLevel.ActualHeight, this._monitorLevelMinHeight);
            double totalExpanderHeight = quickSelectHeight + testOptionsHeight + monitorLevelSettingsHeight;

            return controlPanel.ActualHeight >= totalExpanderHeight;
        }
        /// <summary>
        /// The top margin is counted twice, once in headerFooterHeight and once here. With a margin
        /// of 5, actual 80 and minimum 116, the result is 116 + 5 + 36 + 5 = 162.
        /// </summary>
        private double GetExpanderHeight(double actualHeight, double minHeight) {
            double headerFooterHeight = MagicNumber + this._standardMarginTop; //Magic numer that describe the difference in height between the expander in AR (Avaialble Rectangle) and in the VS design section.
            return Math.Max(actualHeight, minHeight) + this._standardMarginTop + headerFooterHeight;
        }
    }
}
