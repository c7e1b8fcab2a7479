/*
 * Prints the calibration date and serial number of the device behind the current audiogram as one
 * rotated line of small text. DrawGraph builds the line from DeviceDataProvider, or with blank
 * values when Data holds no audiogram. It saves and restores the graphics state so that the
 * rotation does not carry over into later drawing on the same surface.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using Font=System.Drawing.Font;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    public class TO_Calibration_SN : GraphBase
    {
        public TO_Calibration_SN()
        {
        }

        protected override void DrawGraph(System.Windows.Forms.PaintEventArgs e)
        {
            var meas = ServiceUtil.GetAudiogramFrom(Data);
            String output = String.Empty;
            if (meas == null)
            {
                output = GetOutputString("  ", String.Empty);
            }
            else
            {
                output = GetOutputString(GetCalibrationDate(meas), GetSerialNumber(meas));
            }

            Graphics g = e.Graphics;
            GraphicsState state = e.Graphics.Save();
            DrawVerticalText(g, output);
            g.Restore(state);
        }

        private String GetOutputString(String calibrationDate, String serialNumber)
        {
            return StringResource.Calibrated + ": " + calibrationDate + "  " + StringResource.SerialNumber + ": " + serialNumber;

        }

        private String GetCalibrationDate(IAudioMeasurement meas)
        {
            return DeviceDataProvider.Instance.GetCalibrationDate(meas, false);
        }

        private String GetSerialNumber(IAudioMeasurement meas)
        {
            return DeviceDataProvider.Instance.GetSerialNumber(meas);
        }

        /// <summary>
        /// The translation and rotation are prepended, so the start point (-180, 0) lands at (0,
        /// 270) and the text reads upward along the left edge.
        /// </summary>
        private void DrawVerticalText(Graphics g, String txt)
        {
            Font f = new Font("Arial", 7, FontStyle.Regular);
            g.TranslateTransform(0, (90));
            g.RotateTransform(-90);
            g.DrawString(txt, f, Brushes.Black, -180, 0);
        }

        public override string OptionsType
        {
            get { return "BriteMex.Plugin.Aud.ToneAudiogram"; }
        }

        /// <summary>
        /// Returns null when the view options are not ToneViewOptions.
        /// </summary>
        public IToneViewOptions GetToneViewOptions()
        {
            if (ViewOptions is ToneViewOptions)
            {
                return (ViewOptions as IToneViewOptions);
            }
            return null;
        }
    }
}
