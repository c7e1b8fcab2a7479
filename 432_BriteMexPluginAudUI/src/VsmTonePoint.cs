/*
 * Stores one audiogram point: a frequency and a level in tenths, with deletable and visible flags.
 * It checks both values against the short range and remembers the level it was built with, so
 * ReinitalizePoint can restore it. Static helpers convert between whole-unit doubles and
 * tenth-unit ints, using Int32.MinValue and NaN for a missing value.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Aud.UI
{
	/// <summary>
	/// This class is a common data container for Air conduction thresholds, Bone Conductions thresholds and UCLs
	/// </summary>
	public class VsmTonePoint : IVsmTonePoint, ICloneable
	{
        private bool deletable;
        private int frequency = -32767;
        private int level = -32767;
        private bool visible = true;
        private int initialLevel = -32767;

        public VsmTonePoint(int frequency, int level, bool deletable, bool visible)
        {
            LocalConstructor(frequency, level, deletable, visible);
        }

        public VsmTonePoint(int frequency, int level, bool deletable)
        {
            LocalConstructor(frequency, level, deletable, true);
        }

        public VsmTonePoint(int frequency, int level)
        {
            LocalConstructor(frequency, level, true, true);
        }

        /// <summary>
        /// Initializes a threshold
        /// </summary>
        /// <param name="frequency">In Hz</param>
        /// <param name="level">In 1/10 dB HL</param>
        private void LocalConstructor(int frequency, int level, bool deletable, bool visible)
        {
            // Negative frequencies and any above 32767 are logged and rejected; for example, 40000
            // throws ArgumentOutOfRangeException before any field changes.
            if (frequency < 0 || frequency > short.MaxValue)
            {
                OdsTrace.Instance.WriteError(string.Format(
                        CultureInfo.InvariantCulture, "frequency must not exceed {0}. frequency = {1}", short.MaxValue, frequency));
                throw new ArgumentOutOfRangeException("frequency");
            }
            this.frequency = frequency;
            // Set through Level so the same range check applies; the accepted value also becomes
            // the initial level.
            Level = level;
            this.initialLevel = level;
            this.deletable = deletable;
            this.visible = visible;
        }

        #region Get and set properties

        /// <summary>
        /// Gets value of frequency
        /// </summary>
        /// <remarks>
        /// frequency is readonly property. You can set it in the constructor.
        /// </remarks>
        /// <value>In Hz</value>
        public int Frequency
        {
            get { return frequency; }
        }

        /// <value>Has dimension 1/10 dB revHL</value>
        public int Level
        {
            get { return level; }
            set
            {
                if (value < short.MinValue || value > short.MaxValue)
                {
                    OdsTrace.Instance.WriteError(string.Format(
                        CultureInfo.InvariantCulture,   "level must not exceed {0}. level = {1}", short.MaxValue, value));
                    throw new ArgumentOutOfRangeException("value");
                }
                level = value;
            }
        }

        public bool Deletable
        {
            get { return deletable; }
            set { deletable = value; }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        #endregion

        #region Conversion

        /// <summary>
        /// Use if you need unconditional rounding
        /// </summary>
        public static int IntLevel(double newValue)
		{
			if (Double.IsNaN(newValue))
			{
				return Int32.MinValue;
			}

			// Scales to tenths with Math.Round's default to-even rounding: 12.34 gives 123, while
			// 2.25 gives 22.5, which rounds to 22.
			return (int)Math.Round(10*newValue);
		}

		public static double DoubleLevel(int newValue)
		{
			if (newValue == Int32.MinValue)
			{
				return Double.NaN;
			}

			// Inverse of IntLevel: 123 gives 12.3, and the Int32.MinValue sentinel maps back to
			// NaN.
			return newValue/10.0D;
		}

        #endregion

        #region Public methods

		/// <summary>
		/// Writes the field directly, skipping the Level check, and hides the point; Deletable and
		/// Frequency are unchanged.
		/// </summary>
		public void ReinitalizePoint()
        {
            level = initialLevel;
            visible = false;
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // All fields are value types, so the shallow copy shares nothing with the original.
            return MemberwiseClone();
        }

        #endregion
    }
}
