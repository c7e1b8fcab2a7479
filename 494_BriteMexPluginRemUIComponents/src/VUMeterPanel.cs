/*
 * A Windows Forms panel that holds at most one VU meter per ear and lays them out when resized.
 * Each meter is sized to 70 percent of its slot and centred in it. The two slots sit side by side
 * in an order set by the view, or both meters share one full-width slot.
 */
using System.Windows.Forms;
using BriteMex.Plugin.Rem.DataTypes;
using static BriteMex.Plugin.Rem.Types;

namespace BriteMex.Plugin.Rem.UI.Components
{
    public class VUMeterPanel : Panel
    {
        VUMeter vuMeterLeft;      // Vu meter for left ear
        VUMeter vuMeterRight;     // Vu meter for right ear

        /// <summary>
        /// Set while a resize runs so that a nested call returns at once; the finally block clears
        /// it even if a step throws.
        /// </summary>
        bool resizing;

        public void AddVUMeter(VUMeter vuMeter, Ear ear)
        {
            switch (ear)
            {
                case Ear.Left:
                    // A later meter for an ear that already has one is ignored, and the first
                    // stays in Controls.
                    if (vuMeterLeft != null)
                    {
                        return;
                    }
                    vuMeterLeft = vuMeter;
                    Controls.Add(vuMeterLeft);

                    break;
                case Ear.Right:
                    if (vuMeterRight != null)
                    {
                        return;
                    }
                    vuMeterRight = vuMeter;
                    Controls.Add(vuMeterRight);

                    break;
            }
        }

        public void ResizeVuMeterView(DualGraphView dualGraphView, bool showBoth)
        {
            if (resizing)
            {
                return;
            }

            try
            {
                resizing = true;

                int halfWidth;

                if (showBoth)
                    halfWidth = Width / 2;
                else
                    halfWidth = Width;

                float vuMeterScale = 0.7f; // 1.0 for fill whole view, 0.7 for fill view to 70 percent
                int vuMeterWidth = (int)(halfWidth * vuMeterScale);

                // Both meters must have been added before this runs.
                vuMeterLeft.Width = vuMeterWidth;
                vuMeterRight.Width = vuMeterWidth;

                // For example, a Width of 400 with both shown gives halfWidth 200, meter width 140
                // and border 30, so the second slot's meter starts at 230.
                var hBorder = (int)((1 - vuMeterScale) / 2 * halfWidth);

                if (showBoth == false)
                {
                    // Both meters get the same position and overlap in the one slot.
                    vuMeterLeft.Left = hBorder;
                    vuMeterRight.Left = hBorder;
                }
                else if (dualGraphView == DualGraphView.BestLeft)
                {
                    vuMeterLeft.Left = hBorder;
                    vuMeterRight.Left = halfWidth + hBorder;
                }
                else if (dualGraphView == DualGraphView.BestRight)
                {
                    vuMeterRight.Left = hBorder;
                    vuMeterLeft.Left = halfWidth + hBorder;
                }
            }
            finally
            {
                resizing = false;
            }
        }
    }
}
