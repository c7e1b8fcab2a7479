/*
 * Print variant that also removes the bottom padding of the X unit label and sets its right margin
 * to -10.
 */
namespace BriteMex.Plugin.Aud.UILibrary {
    public class PediatricAudiogramPrint : PediatricAudiogramGraphWResponses {
        protected override void SetupMargins() {
            base.SetupMargins();

            // Thickness is a struct, so it is copied, changed and assigned back.
            var labelPadding = xUnit.Padding;
            labelPadding.Bottom = 0.0;
            xUnit.Padding = labelPadding;

            var labelMargin = xUnit.Margin;
            labelMargin.Right = -10.0;
            xUnit.Margin = labelMargin;
        }
    }
}
