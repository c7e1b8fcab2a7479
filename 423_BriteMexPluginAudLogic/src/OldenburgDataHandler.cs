using System;
using BriteMex.Plugin.Aud.Data.OtherInfoDataHandler;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// The plug-in's one handler of the Oldenburg results: the OtherInfo actions read and written
    /// through the audiometry kernel access. Each Oldenburg result is an OtherInfo sub-action whose
    /// data type is dataGuid.
    /// </summary>
    public sealed class OldenburgDataHandler : OtherInfoDataHandler
    {
        /// <summary>
        /// The data type of an Oldenburg sub-action in an OtherInfo action. It is stored with the
        /// result, so it must never change.
        /// </summary>
        public static readonly Guid dataGuid = new Guid("3b0f6c52-7d1e-4a8f-b2c4-5e9a1d07f6a3");

        /// <summary>
        /// The device type the audiometry plug-in writes into its OtherInfo actions, the handler's
        /// own default.
        /// </summary>
        private const short AudPluginId = 3;

        private static readonly OldenburgDataHandler instance = new OldenburgDataHandler();

        private OldenburgDataHandler() : base(AudKernelAccess.Instance, AudPluginId)
        {
        }

        public static OldenburgDataHandler Instance
        {
            get { return instance; }
        }
    }
}
