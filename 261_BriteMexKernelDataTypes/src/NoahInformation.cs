using System;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Plugin;

namespace BriteMex.Kernel.Data.Types
{
    /// <summary>
    /// Provides launch information
    /// </summary>
    public struct NoahInformation
    {

        #region Ctor

        /// <summary>Constructor.</summary>
        public NoahInformation(NoahLaunchMode noahLaunchMode)
            : this()
        {
            // ": this()" lets a struct constructor assign auto-properties.
            // default(NoahInformation) skips this constructor, so NoahMainVersion then gets its
            // zero value, not necessarily Undef.
            NoahLaunchMode = noahLaunchMode;
            NoahMainVersion = NoahMainVersion.Undef;
            LaunchedAction = null;
            ModuleId = null;
            // A struct is copied on assignment, so setting a property on a copy leaves the
            // original unchanged.
            SupportsFastView = false;
        }

        #endregion


        /// <summary>
        /// Starting mode of Noah. Could be silent or normal;
        /// </summary>
        public NoahLaunchMode NoahLaunchMode { get; set; }
        
        /// <summary>
        /// Main version of Noah (Noah version NPM 1M2C, is 1M). 
        /// </summary>
        public NoahMainVersion NoahMainVersion { get; set; }

        /// <summary>
        /// Contains Action data. Used for context launch.
        /// </summary>
        public ActionData LaunchedAction { get; set; }
        /// <summary>
        /// ModuleId of the TM modality
        /// </summary>
        public short? ModuleId { get; set; }

        /// <summary>
        /// True to support of fast view data.
        /// </summary>
        public bool SupportsFastView { get; set; }

    }
}
