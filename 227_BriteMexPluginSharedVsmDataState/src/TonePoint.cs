using System;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
    /// <summary>
    /// A TonePoint class that holds the informations needed for a point in an audiogram.
    /// </summary>
    public class TonePoint : ITonePoint, IFreqAndLevel, ICloneable
    {
        #region Private Data
        // 16 bit signed (short) data is the goal of the type constraints
        private int frequency = -short.MaxValue;
        private int level = -short.MaxValue;
        private bool deletable;
        private bool visible = true;  // For show of Ucl.
        private int maskingLevel = -short.MaxValue;
        private int initialLevel = -short.MaxValue;
        private bool noResponse;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="frequency"></param>
        /// <param name="level"></param>
        /// <param name="deletable"></param>
        /// <param name="visible"></param>
        /// <param name="maskingLevel"></param>
        /// <param name="noResponse"></param>
        public TonePoint(int frequency, int level, bool deletable, bool visible, int maskingLevel, bool noResponse)
        {
            LocalConstructor(frequency, level, deletable, visible, maskingLevel, noResponse);
        }

        public TonePoint(int frequency, int level, bool deletable, bool visible)
        {
            LocalConstructor(frequency, level, deletable, visible, this.maskingLevel, this.noResponse);
        }

        public TonePoint(int frequency, int level, bool deletable)
        {
            LocalConstructor(frequency, level, deletable, this.visible, this.maskingLevel, this.noResponse);
        }

        public TonePoint(int frequency, int level)
        {
            LocalConstructor(frequency, level, this.deletable, this.visible, this.maskingLevel, this.noResponse);
        }

        private void LocalConstructor(int frequency, int level, bool deletable, bool visible, int maskingLevel, bool noResponse)
        {
            Frequency = frequency;
            Level = level;
            // Remembers the construction level so ReinitalizePoint can restore it.
            initialLevel = level;
            Deletable = deletable;
            Visible = visible;
            MaskingLevel = maskingLevel;
            NoResponse = noResponse;
        }


        /// <summary>
        /// Frequency of the TonePoint
        /// </summary>
        public int Frequency
        {
            get { return (frequency); }
            private set
            {
                    // Frequency must be in 0..32767; the traced message shows the old field value,
                    // not the rejected one.
                    if (value < 0 || value > short.MaxValue)
                    {
                        OdsTrace.Instance.WriteError(string.Format("frequency must not exceed {0}. frequency = {1}", short.MaxValue, frequency));
                        throw new ArgumentOutOfRangeException(OdsResourceManager.Instance.GetString("strFrequencyOutOfRange"));
                    }
                    frequency = value;
            }
        }

        /// <summary>
        /// Level of the TonePoint in in 0.1 dB coded as
        /// level = dBHL * 10
        /// </summary>
        public int Level
        {
            get { return (level); }
            set
            {
                // Levels must fit in a 16-bit signed value, that is -3276.8 to 3276.7 dB.
                if (value < short.MinValue || value > short.MaxValue)
                {
                    OdsTrace.Instance.WriteError(string.Format("level must not exceed {0}. level = {1}", short.MaxValue, level));
                    throw new ArgumentOutOfRangeException(OdsResourceManager.Instance.GetString("strLevelOutOfRange"));
                }
                level = value;
            }
        }

        /// <summary>
        /// Indicates if the point can be deleted from a ToneAudiogramCurve
        /// </summary>
        public bool Deletable
        {
            get { return (deletable); }
            private set { deletable = value; }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        public int MaskingLevel
        {
            get { return (maskingLevel); }
            set
            {
                if (value < short.MinValue || value > short.MaxValue)
                {
                    OdsTrace.Instance.WriteError(string.Format("level must not exceed {0}. level = {1}", short.MaxValue, level));
                    throw new ArgumentOutOfRangeException(OdsResourceManager.Instance.GetString("strLevelOutOfRange"));
                }
                maskingLevel = value;
            }
        }


        /// <summary>
        /// IToneAudiogramCurve with NR is treated as no point
        /// </summary>
        public bool NoResponse
        {
            get { return noResponse; }
            set { noResponse = value; }
        }


        /// <summary>
        /// Static helperclass to convert dB HL values to scaled integer
        /// The level is by default coded as dBHL x 10
        /// </summary>
        /// <param name="newValue"> dB HL with 0.1 dB resolution</param>
        /// <returns></returns>
        public static int IntLevel(double newValue)
        {
            if (double.IsNaN(newValue)) return int.MinValue;
            // For example, 12.34 dB becomes 123. NaN maps to int.MinValue.
            return (int)Math.Round(newValue * 10.0);
        } 

        /// <summary>
        /// Static helperclass to convert internal scaled integer representation to dB HL
        /// </summary>
        /// <param name="newValue"> dB HL coded as internal integer</param>
        /// <returns></returns>
        public static double DoubleLevel(int newValue)
        {
            if (newValue == int.MinValue) return double.NaN;
            return newValue / 10.0;
        }

        /// <summary>
        /// Resets the point to its original level and hides it
        /// </summary>
        public void ReinitalizePoint()
        {
            // Writes the fields directly, so no range check and no event occur.
            level = initialLevel;
            visible = false;
        }

        #region "IClonable Interface Members"

        public object Clone()
        {
            // This is a shallow copy, which is a full copy here because all fields are value
            // types.
            return MemberwiseClone();
        }

        #endregion

        public override string ToString()
        {
            return string.Format("{0}@{1}", level, frequency);
        }
    }
}
