namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The wizard that imports the measurements of the portable device (432
    /// GetOfflineMeasurementsWizard), as its welcome and transfer pages use it.
    /// </summary>
    public interface IGetOfflineMeasWizard
    {
        /// <summary>The client list file the welcome page offers first.</summary>
        string DefaultPath { get; }

        /// <summary>Stores the device's measurements from the welcome page's path and date.</summary>
        void StoreMeasurements();

        /// <summary>The transfer page asks for the subject wizard to be opened afterwards.</summary>
        bool OpenSubjectWizard { get; }

        void CleanUp();
    }

    /// <summary>
    /// The pages of the offline measurement wizard, in order (their index in the page collection).
    /// </summary>
    public enum GetOfflineMeasPageType
    {
        Welcome = 0,
        Transfer = 1
    }
}
