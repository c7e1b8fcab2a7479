namespace BriteMex.Plugin.Cam.Logic
{
    /// <summary>
    /// The plug-in's one KernelAccess, created on first use and shared by its data handler and
    /// test modalities; the plug-in connects it to the kernel.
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
