using System;
using System.Xml.Serialization;
using BriteMex.Plugin.Rem.DataTypes;
using StateStore = BriteMex.Plugin.Rem.Data.StateStore;
using System.Collections.Generic;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>
    /// Probe-tube calibration per ear, with one IntVector161 per side plus the level and time of
    /// calibration.
    /// </summary>
    [XmlRootAttribute(Namespace = "BriteMex.Plugin.Rem.Data.Configuration")]
    public class TubeCalibration
    {
        private DateTime tubeCalibrationTime;
        private int levelLeft;
        private int levelRight;

        /// <summary>
        /// Both ears are created up front and never replaced, so the getters and the indexer never
        /// miss for Left or Right; any other Ear value throws KeyNotFoundException.
        /// </summary>
        private Dictionary<Ear, StateStore.IntVector161> side_ = new Dictionary<Ear, StateStore.IntVector161>()
            {
                    { Ear.Right, new StateStore.IntVector161() },
                    { Ear.Left, new StateStore.IntVector161() }
            };


        /// <summary>
        /// tube calibration for left ear
        /// </summary>
        public StateStore.IntVector161 TubeCalibrationLeft
        {
            // Returns the live vector, not a copy; edits made by callers change this calibration.
            get { return side_[Ear.Left]; }
        }

        /// <summary>
        /// tube calibration for right ear
        /// </summary>
        public StateStore.IntVector161 TubeCalibrationRight
        {
            get { return side_[Ear.Right]; }
        }

        /// <summary>
        /// Tube calibration indexer
        /// </summary>
        /// <remarks>Normally used with an enumerator to return the right or left ear object.
        /// This is essential to prevent having procedural code determine the ear before
        /// calling the ear specific routines.
        /// </remarks>
        public StateStore.IntVector161 this[Ear e]
        {
            get { return side_[e]; }
        }

        /// <summary>
        /// date and time of tube calibration
        /// Serializing this will cause the calibration to be seen as outdated immediately,
        /// causing crashes at export.
        /// </summary>
        [DiscardAtExport]
        public DateTime TubeCalibrationTime
        {
            get { return tubeCalibrationTime; }
            set { tubeCalibrationTime = value; }
        }

        /// <summary>
        /// current tube calibration level
        /// </summary>
        public int LevelLeft
        {
            get { return levelLeft; }
            set { levelLeft = value; }
        }

        /// <summary>
        /// current tube calibration level
        /// </summary>
        public int LevelRight
        {
            get { return levelRight; }
            set { levelRight = value; }
        }
    }
}
