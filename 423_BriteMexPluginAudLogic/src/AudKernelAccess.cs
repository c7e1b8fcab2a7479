namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// The audiometry plug-in's one access to the kernel (actions, data changes, kernel window,
    /// notifications); AudPlugin connects it to its notification channel.
    /// </summary>
    public sealed class AudKernelAccess : KernelAccess
    {
        private static readonly AudKernelAccess _instance = new AudKernelAccess();

        private AudKernelAccess()
        {
        }

        public static AudKernelAccess Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The test of the test modality the kernel has selected: that of the service's active
        /// test modality when it is the selected one, else Unknown.
        /// </summary>
        public static TM GetSelectedTm()
        {
            string selected = Instance.GetSelectedTestModality();
            IAudTestModality active = AudService.Instance.ActiveTestModality;
            if (active != null && selected != null && active.GetType().FullName == selected)
                return active.TestModality;
            return TM.Unknown;
        }
    }
}
