namespace BriteMex.Kernel.UI.Process
{
    public static class ProcessUtil
    {
        /// <summary>
        /// Puts the program into the tray (true) or shows it (false).
        /// </summary>
        public static void SetTrayMode(bool tray)
        {
            TrayControlSingleton.Instance.Tray = tray;
        }
    }
}
