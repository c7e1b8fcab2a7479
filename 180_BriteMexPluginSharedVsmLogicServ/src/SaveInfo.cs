/*
 * The payload ChangeFftNotification expects in extraInfo for SaveData: the description and
 * snapshot flag passed on to VsmData.SaveLiveData. Both values can still be changed after
 * construction.
 */
namespace BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface
{
    internal class SaveInfo
    {
        private bool snapshot;
        private string description;

        public SaveInfo(string description, bool snapshot)
        {
            this.description = description;
            this.snapshot = snapshot;
        }

        public bool Snapshot
        {
            get { return snapshot; }
            set { snapshot = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }
    }
}
