/*
 * Holds one layout finding for a control inside a parent user control: its text, status, overflow
 * amounts and any overlapping control. The constructor derives a key Id from the parent, the
 * control name and the status, so repeated findings about the same control and problem get the
 * same key. The overlapping control and the overflow values are not part of the key.
 */
using System;

namespace NorsaVel.MeasureControls.Shared
{
    public class LogItem
    {
        public LogItem(string controlName, string controlType, string userControlName, string userControlType, string text, ControlLayoutStatus errorType, double overflowWidth, double overflowHeight, string overlappingControlName = "", string overlappingControlType = "")
        {
            // Id is computed once here from the constructor arguments, so later changes to the
            // name properties or ErrorType do not update it.
            this.Id = CreateLogItemKey(userControlName, userControlType, controlName, errorType);
            this.ControlText = text;
            this.ControlName = controlName;
            this.ControlType = controlType;
            this.UserControlName = userControlName;
            this.UserControlType = userControlType;
            this.ErrorType = errorType;
            this.OverlappingControlName = overlappingControlName;
            this.OverlappingControlType = overlappingControlType;
            this.OverflowWidth = overflowWidth;
            this.OverflowHeight = overflowHeight;
        }
        public String Id { get; set; }
        public String ControlText { get; set; }
        public String ControlName { get; set; }
        public String ControlType { get; set; }
        public String UserControlName { get; set; }
        public String UserControlType { get; set; }
        public ControlLayoutStatus ErrorType { get; set; }
        public String OverlappingControlName { get; set; }
        public String OverlappingControlType { get; set; }
        public double OverflowWidth { get; set; }
        public double OverflowHeight { get; set; }

        /// <summary>
        /// Example: userControlName "", userControlType "MainView", controlName "okButton" and
        /// ControlsOverlap give "MainView-okButton-ControlsOverlap".
        /// </summary>
        private static string CreateLogItemKey(string userControlName, string userControlType, string controlName, ControlLayoutStatus errorType)
        {
            string usrName = userControlName;
            // Null, empty and whitespace-only parent names all fall back to the parent's type, so
            // unnamed parents are keyed by type.
            if (string.IsNullOrWhiteSpace(userControlName))
            {
                usrName = userControlType;
            }
            // The status is formatted by its enum member name, not its number.
            return string.Format("{0}-{1}-{2}", usrName, controlName, errorType);          
        }    
    }
}
