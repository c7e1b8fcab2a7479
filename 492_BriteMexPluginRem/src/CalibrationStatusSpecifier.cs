/*
 * Carries calibration status through events as flag values: the Is extension tests flags, and the
 * event argument holds a Specifier fixed at construction and a separate Status that can be set at
 * any time.
 */
using System;

namespace BriteMex.Plugin.Rem
{
    public static class CalibrationStatusSpecifierHelper
    {
        /// <summary>
        /// True only when every bit of value is also set in specifier, so a value of zero always
        /// yields true.
        /// </summary>
        public static bool Is(this CalibrationStatusSpecifier specifier, CalibrationStatusSpecifier value)
        {
            return (specifier & value) == value;
        }
    }

    public class CalibrationStatusEventArg : EventArgs
    {
        private readonly CalibrationStatusSpecifier specifier;

        public CalibrationStatusSpecifier Specifier
        {
            get { return this.specifier; }
        }
        public CalibrationStatusEventArg()
        {
        }
        public CalibrationStatusEventArg(CalibrationStatusSpecifier specifier)
        {
            this.specifier = specifier;
        }

        private CalibrationStatusSpecifier status;
        public CalibrationStatusSpecifier Status
        {
            get { return status; }
            set { status = value; }
        }

    }
}
