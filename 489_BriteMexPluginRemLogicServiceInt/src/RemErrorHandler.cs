/*
 * Holds two small internal types: an immutable record pairing an ID and an ear with a comment, and
 * an end-editing notification that stores the flag given to its Response override so a caller can
 * read it back afterwards through EditEnded.
 */
using NorsaVel.NoahDataTypeCodes;
using BriteMex;
using BriteMex.Diagnostics;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem.Logic;
using BriteMex.Plugin.Rem.Logic.SoundControl;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.Plugin.Rem.UI.RequiredMeasurements;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceControlTypes;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    #region UserCommentInfo

    /// <summary>
    /// All three values are set only in the constructor and exposed read-only, with no validation,
    /// so a null comment is kept as given.
    /// </summary>
    internal class UserCommentInfo
    {
        private int _id;
        private string _comment;
        private DataTypes.Ear _ear;

        public UserCommentInfo(int ID, DataTypes.Ear ear, string comment)
        {
            _id = ID;
            _comment = comment;
            _ear = ear;
        }

        public int ID
        {
            get { return _id; }
        }

        public string Comment
        {
            get { return _comment; }
        }

        public DataTypes.Ear Ear
        {
            get { return _ear; }
        }
    }
    #endregion UserCommentInfo
    #region LocalEndEditingNotification class

    internal class LocalEndEditingNotification : EndEditingNotification
    {
        private bool editEnded;

        internal LocalEndEditingNotification(DataType[] dataTypes, bool userRequest,
            string measurementDescription)
            : base(dataTypes, userRequest, measurementDescription)
        {
        }

        /// <summary>
        /// Stores the flag instead of acting on it; a later call overwrites an earlier one.
        /// </summary>
        public override void Response(bool accepted)
        {
            editEnded = accepted;
        }

        /// <summary>
        /// Reads false until Response has been called, because the field keeps its default.
        /// </summary>
        internal bool EditEnded
        {
            get { return editEnded; }
        }
    }
    #endregion LocalEndEditingNotification class
}
