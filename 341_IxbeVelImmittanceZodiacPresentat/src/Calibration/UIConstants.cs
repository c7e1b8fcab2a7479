/*
 * Holds a shared fixed table column width of 85 for calibration views.
 */
namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration {
    static class UIConstants {
        public const int TableColWidth = 85;
    }
}
