/*
 * Holds shared lookup tables for the converter: fixed frequency lists and a set of frequency-keyed
 * curves, each a Curve of points that pair a frequency in hertz with a value. Every curve carries
 * the same 25 frequencies, 100 Hz followed by the 24 entries of DslFrequencies, so the tables line
 * up point for point. All members are static and hand out one shared instance, so a caller that
 * edits an array or a curve changes it for every later reader. Iso_389_7 is the only member built
 * on first use; the rest exist as soon as the class is initialized.
 */
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;

namespace ValdaVan.Modules.Common.Hl2Spl.HlSplConverter
{
    public class Constants
    {
        /// <summary>
        /// Backing field for Iso_389_7; it stays null until the getter first runs.
        /// </summary>
        private static int[] iso_389_7 = null;

        public static int[] Iso_389_7
        {
            get
            {
                // Builds the array only on the first read; later reads return that same array, so
                // its 11 values are created once and shared by all callers.
                if (iso_389_7 == null)
                {
                    iso_389_7 = new int[] { 227, 110, 38, 20, 26, -4, -15, -56, -72, 28, 113 };
                }
                return iso_389_7;
            }
        }

        /// <summary>
        /// Twenty-four frequencies in rising order, forming the union of OneThirdOctaveFrequencies
        /// and AudiometricFrequencies. For example, 750 and 1500 come only from the audiometric
        /// list, while 125 and 160 come only from the one-third-octave list.
        /// </summary>
        public static readonly int[] DslFrequencies = new int[] { 125, 160, 200, 250, 315, 400, 500, 630, 750,	800, 1000, 1250, 1500, 1600, 2000, 2500, 3000, 3150, 4000, 5000, 6000, 6300, 8000, 10000 };
        /// <summary>
        /// Twenty frequencies from 125 to 10000 Hz, each also found in DslFrequencies, which adds
        /// 750, 1500, 3000 and 6000 to this list.
        /// </summary>
        public static readonly int[] OneThirdOctaveFrequencies = new int[] { 125, 160, 200, 250, 315, 400, 500, 630, 800, 1000, 1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300, 8000, 10000 };
        /// <summary>
        /// Ten frequencies, each also found in DslFrequencies; the list covers only 250 through
        /// 8000 Hz, so it has no entry below 250 and none at 10000.
        /// </summary>
        public static readonly int[] AudiometricFrequencies = new int[] { 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };

        #region 6cc to Real Ear
        /// <summary>
        /// The 100 Hz point repeats the 125 Hz value (-19), so the curve is flat between those two
        /// frequencies. Values stay negative up to 400 Hz (-0.2) and are positive from 500 Hz up.
        /// </summary>
        public static ICurve RealEarTo6ccTransform = new Curve() {
            new Point(100,-19),
            new Point(125,-19),
            new Point(160,-15),
            new Point(200,-11.4),
            new Point(250,-7.8),
            new Point(315,-4.3),
            new Point(400,-0.2),
            new Point(500,1.6),
            new Point(630,2.1),
            new Point(750,2.3),
            new Point(800,2.4),
            new Point(1000,2.8),
            new Point(1250,2.7),
            new Point(1500,3.7),
            new Point(1600,4.0),
            new Point(2000,6.3),
            new Point(2500,7.1),
            new Point(3000,6.7),
            new Point(3150,6.6),
            new Point(4000,5.1),
            new Point(5000,-0.6),
            new Point(6000,2.2),
            new Point(6300,3.0),
            new Point(8000,3.0),
            new Point(10000,3.0)
        };

        #endregion

        #region Transducer TDH/IP30/SF0/SF45/SF90
        /// <summary>
        /// As in every curve here, the 100 Hz point copies the 125 Hz value, which is 45 in this
        /// curve. All values are positive, falling to a low of 7.5 from 1000 to 1500 Hz and peaking
        /// at 21 at 6300 Hz.
        /// </summary>
        public static ICurve Transducer_TDHHeadphone = new Curve() { 
            new Point(100, 45),
            new Point(125, 45),
            new Point(160, 38.5),
            new Point(200, 32.5),
            new Point(250, 27),
            new Point(315, 22),
            new Point(400, 17),
            new Point(500, 13.5),
            new Point(630, 10.5),
            new Point(750, 9),
            new Point(800, 8.5),
            new Point(1000, 7.5),
            new Point(1250, 7.5),
            new Point(1500, 7.5),
            new Point(1600, 8),
            new Point(2000, 9),
            new Point(2500, 10.5),
            new Point(3000, 11.5),
            new Point(3150, 11.5),
            new Point(4000, 12),
            new Point(5000, 11),
            new Point(6000, 16),
            new Point(6300, 21),
            new Point(8000, 15.5),
            new Point(10000, 10.4)
        };

        /// <summary>
        /// The value is 0 at 1000 and 1500 Hz and turns negative from 6000 Hz up, reaching -4.9 at
        /// 10000.
        /// </summary>
        public static ICurve Transducer_InsertPhoneHA1 = new Curve() {
            new Point(100, 26.5),
            new Point(125, 26.5),
            new Point(160, 22),
            new Point(200, 19.5),
            new Point(250, 14.5),
            new Point(315, 15),
            new Point(400, 10.5),
            new Point(500, 6),
            new Point(630, 4.5),
            new Point(750, 2),
            new Point(800, 1.5),
            new Point(1000, 0),
            new Point(1250, 1),
            new Point(1500, 0),
            new Point(1600, 1.5),
            new Point(2000, 2.5),
            new Point(2500, 4.5),
            new Point(3000, 2.5),
            new Point(3150, 2.5),
            new Point(4000, 0),
            new Point(5000, 1.5),
            new Point(6000, -2.5),
            new Point(6300, -2),
            new Point(8000, -3.5),
            new Point(10000, -4.9)
        };

        /// <summary>
        /// Uses the same frequency grid as the HA1 curve and shares some of its values, such as 0
        /// at 1000 Hz and 1.5 at 800. It differs most at the top end; for example, 4000 Hz is 5.5
        /// here against 0 for HA1.
        /// </summary>
        public static ICurve Transducer_InsertPhoneHA2 = new Curve() {
            new Point(100, 26),
            new Point(125, 26),
            new Point(160, 22),
            new Point(200, 18),
            new Point(250, 14),
            new Point(315, 12),
            new Point(400, 9),
            new Point(500, 5.5),
            new Point(630, 4),
            new Point(750, 2),
            new Point(800, 1.5),
            new Point(1000, 0),
            new Point(1250, 2),
            new Point(1500, 2),
            new Point(1600, 2),
            new Point(2000, 3),
            new Point(2500, 5),
            new Point(3000, 3.5),
            new Point(3150, 4),
            new Point(4000, 5.5),
            new Point(5000, 5),
            new Point(6000, 2),
            new Point(6300, 2),
            new Point(8000, 0),
            new Point(10000, -1.9)
        };

        /// <summary>
        /// Values drop below zero from 2500 to 4000 Hz, bottoming at -4.5, then climb to 15.5 at
        /// 10000 Hz.
        /// </summary>
        public static ICurve Transducer_SoundField0 = new Curve { //NIOSHSoundField_Frontal
            new Point(100, 24),
            new Point(125, 24),
            new Point(160, 20),
            new Point(200, 16.5),
            new Point(250, 13),
            new Point(315, 10.5),
            new Point(400, 8),
            new Point(500, 6),
            new Point(630, 4.5),
            new Point(750, 4),
            new Point(800, 4),
            new Point(1000, 4),
            new Point(1250, 3.5),
            new Point(1500, 2.5),
            new Point(1600, 2),
            new Point(2000, 0.5),
            new Point(2500, -2),
            new Point(3000, -4),
            new Point(3150, -4.5),
            new Point(4000, -4.5),
            new Point(5000, -1),
            new Point(6000, 4.5),
            new Point(6300, 6),
            new Point(8000, 13.5),
            new Point(10000, 15.5)
        };


        /// <summary>
        /// Sits 0.5 below the frontal curve at 100 and 125 Hz and reaches its lowest value, -9.5,
        /// at 3150 Hz.
        /// </summary>
        public static ICurve Transducer_SoundField45 = new Curve() { //SIOSHoundField_45az
            new Point(100, 23.5),
            new Point(125, 23.5),
            new Point(160, 19),
            new Point(200, 15.5),
            new Point(250, 12),
            new Point(315, 9),
            new Point(400, 5.5),
            new Point(500, 3),
            new Point(630, 1),
            new Point(750, 0.5),
            new Point(800, 0.5),
            new Point(1000, 0),
            new Point(1250, -0.5),
            new Point(1500, -1),
            new Point(1600, -1.5),
            new Point(2000, -2.5),
            new Point(2500, -5.5),
            new Point(3000, -9),
            new Point(3150, -9.5),
            new Point(4000, -8.5),
            new Point(5000, -7),
            new Point(6000, -3),
            new Point(6300, -1.5),
            new Point(8000, 8),
            new Point(10000, 11)
        };

        /// <summary>
        /// Both 100 and 125 Hz hold 23. Every value from 630 through 6300 Hz is negative, with the
        /// lowest, -6.5, at both 3000 and 3150 Hz.
        /// </summary>
        public static ICurve Transducer_SoundField90 = new Curve { //NIOSHSoundField_90az
            new Point(100, 23),
            new Point(125, 23),
            new Point(160, 18.5),
            new Point(200, 15),
            new Point(250, 11),
            new Point(315, 8),
            new Point(400, 4.5),
            new Point(500, 1.5),
            new Point(630, -0.5),
            new Point(750, -1),
            new Point(800, -1),
            new Point(1000, -1.5),
            new Point(1250, -2.5),
            new Point(1500, -2.5),
            new Point(1600, -2.5),
            new Point(2000, -1.5),
            new Point(2500, -4),
            new Point(3150, -6.5),
            new Point(3000, -6.5),
            new Point(4000, -4),
            new Point(5000, -5),
            new Point(6000, -5),
            new Point(6300, -4),
            new Point(8000, 5.5),
            new Point(10000, 9.5)
        };
        #endregion
    }
}
