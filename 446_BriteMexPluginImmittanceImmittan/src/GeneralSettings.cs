#region Using Directives

using System;
using System.ComponentModel;

using MSSCommon;

using Interop.Settings;

using BriteMex.Utility;

#endregion

namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
    /// <summary>
    /// Configuration settings for this assembly.
    /// </summary>

    [CLSCompliant( false )]
    [Serializable]
    public class GeneralSettings : ViewSettingsBase
    {
        // What ear(s) that should be analyzed with EES
        private TEarSelection eesEarSelection;
        // When a new patient is choosen from the OTOAir plugin the property says if new patient info should be added to the OTOAir device.
        private bool bClearAction;
        // When a new patient is choosen from the OTOAir plugin the property says if old measure results from the current patient
        // should be discarded or if one would like to have it in a sort of history.
        private bool bDiscardResults;

        /// <summary>
        /// The flag is only stored here; it is not serialized in any special way and is hidden from
        /// the property grid.
        /// </summary>
        private bool myIsLegacyImported = false;

        public GeneralSettings()
            : base()
        {
            // default constructor
        }

        [Browsable(false)]
        public bool IsLegacyImported
        {
            get { return myIsLegacyImported; }
            set { myIsLegacyImported = value; }
        }


        [GlobalizedProperty("EesEarSelection", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsGeneral", Category = "General")]
        [Browsable(false)]
        public TEarSelection EesEarSelection
        {
            get { return eesEarSelection; }
            set { eesEarSelection = value; }
        }

        [GlobalizedProperty("ClearAction", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsGeneral", Category = "General")]
        [Browsable(false)]
        [TypeConverter( typeof( YesNoConverter ) )]
        public bool ClearAction
        {
            get { return bClearAction; }
            set { bClearAction = value; }
        }


        [GlobalizedProperty("DiscardResults", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsGeneral", Category = "General")]
        [Browsable(false)]
        [TypeConverter( typeof( YesNoConverter ) )]
        public bool DiscardResults
        {
            get { return bDiscardResults; }
            set { bDiscardResults = value; }
        }

	    [DefaultValueAttribute(0)]
        [Browsable( false )]
        public int ResolveSynchronization
        {
            // Always reports 0 and ignores assignments, so this value is never stored here;
            // ConfigurationSettings keeps its own.
            get { return 0; }
            set { }
        }

        /// <summary>
        /// Reports the state last put: first time until PutWindowState has been called, then the
        /// stored rectangle and maximized flag. The state is kept in memory only.
        /// </summary>
        public virtual void GetWindowState(out bool firstFlag, out tagRECT rect, out bool secondFlag)
        {
            firstFlag = !myWindowStatePut;
            rect = myWindowRect;
            secondFlag = myWindowMaximized;
        }
        public virtual void PutWindowState( tagRECT rect, bool firstFlag )
        {
            myWindowRect = rect;
            myWindowMaximized = firstFlag;
            myWindowStatePut = true;
        }

        [NonSerialized]
        private tagRECT myWindowRect;
        [NonSerialized]
        private bool myWindowMaximized;
        [NonSerialized]
        private bool myWindowStatePut;
    }
}
