/*
 * Maps each of the six numbered MeasureButton values to its integer ID, from 1 to 6. Any other
 * value, such as None, has no ID: ContainsID returns false for it and GetID throws.
 */
using System;
using System.Collections.Generic;
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources

{
    public class MeasureButtonHelper
    {
        /// <summary>
        /// Fixed lookup table that both static methods read; a value missing here has no ID.
        /// </summary>
        static Dictionary<MeasureButton, int> _buttonIDs = new Dictionary<MeasureButton, int>()
        {
            {MeasureButton.Button1, 1},
            {MeasureButton.Button2, 2},
            {MeasureButton.Button3, 3},
            {MeasureButton.Button4, 4},
            {MeasureButton.Button5, 5},
            {MeasureButton.Button6, 6},
        };

        public static bool ContainsID(MeasureButton measureButton) { return _buttonIDs.ContainsKey(measureButton); }
        public static int GetID(MeasureButton measureButton)
        {
            // Checking first means an unlisted button raises ArgumentException instead of
            // KeyNotFoundException.
            if (!_buttonIDs.ContainsKey(measureButton))
            {
                throw new ArgumentException("Can not get ID");
            }
            return _buttonIDs[measureButton];
        }

    }
}
