using System;

namespace BriteMex.Kernel.UI.Process
{
    /// <summary>
    /// In the external-save tray mode the kernel does not save itself: a save asks the listener
    /// (the remote kernel's client) to fetch and store the data.
    /// </summary>
    public sealed class SaveControlSingleton
    {
        private static readonly SaveControlSingleton instance = new SaveControlSingleton();

        private SaveControlSingleton()
        {
        }

        public static SaveControlSingleton Instance
        {
            get { return instance; }
        }

        public event EventHandler SaveDataRequest;

        public void RequestExternalSaveData()
        {
            if (SaveDataRequest != null)
                SaveDataRequest(this, EventArgs.Empty);
        }
    }
}
