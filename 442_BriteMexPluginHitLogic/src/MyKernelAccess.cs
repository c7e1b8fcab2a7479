namespace BriteMex.Plugin.Hit.Logic
{
    /// <summary>
    /// The plug-in's one KernelAccess, created on first use and shared by its data handler and
    /// test screens.
    /// </summary>
    public static class MyKernelAccess
    {
        private static readonly object mutex = new object();
        private static KernelAccess kernelAccess;

        public static KernelAccess Instance
        {
            get
            {
                lock (mutex)
                {
                    if (kernelAccess == null)
                    {
                        kernelAccess = new KernelAccess();
                    }
                    return kernelAccess;
                }
            }
        }
    }
}
