/*
 * Saves the floating camera window's placement as one user setting of five semicolon-separated
 * fields (left, top, width, height, window state) and restores it. Numbers are written and read
 * with the invariant culture, so a value saved under one locale still parses under another.
 */
using System;
using System.Globalization;
using System.Windows;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.UI.Properties;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>Keeps the floating camera window's position and state in the user settings between sessions.</summary>
    internal class PropertyHandler
    {
        public WindowPositionAndState GetOtocamWindowInfo()
        {
            string[] p = (ProcessSettings.Default.OtocamWindow ?? "").Split(';');
            // A null or empty setting splits into a single field, and any count other than five
            // gives Empty. For example "10;20;300;200;Normal" gives five fields. A field that is
            // not a number or a state name throws instead.
            if (p.Length != 5)
                return WindowPositionAndState.Empty;
            return new WindowPositionAndState(double.Parse(p[0], CultureInfo.InvariantCulture), double.Parse(p[1], CultureInfo.InvariantCulture),
                double.Parse(p[2], CultureInfo.InvariantCulture), double.Parse(p[3], CultureInfo.InvariantCulture), (WindowState)Enum.Parse(typeof(WindowState), p[4]));
        }

        public void StoreOtocamWindowInfo(WindowPositionAndState info)
        {
            // An invalid info is stored as the empty string, which the reader turns back into
            // Empty.
            ProcessSettings.Default.OtocamWindow = info.IsValid
                ? string.Format(CultureInfo.InvariantCulture, "{0};{1};{2};{3};{4}", info.Left, info.Top, info.Width, info.Height, info.WindowState)
                : "";
            ProcessSettings.Default.Save();
        }
    }
}
