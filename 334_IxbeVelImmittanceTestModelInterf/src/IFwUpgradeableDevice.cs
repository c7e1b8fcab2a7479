/*
 * Firmware upgrade contract. A device checks for an update and whether it is compatible, exposes
 * its current and new version strings, and runs the upgrade while reporting steps to the sink set
 * beforehand.
 */
namespace IxbeVel.Immittance.TestModel.Interface
{
    public interface IFwUpgradeSink
    {
        /// <summary>
        /// Reports the current step against the total; for example, step 3 with totalSteps 10 means
        /// 30 percent done.
        /// </summary>
        void UpgradeFirmwareProgress(int step, int totalSteps,  string description);
    }

    public interface IFwUpgradeableDevice : IImmittanceDevice
    {
        void SetFwUpgradeSink(IFwUpgradeSink sink);
        bool CheckForFirmwareUpdate();
        bool FirmwareUpdateCompatible();
        string CurrentFirmwareVersion { get; }
        string NewFirmwareVersion { get; }
        void FirmwareUpgrade();
    }
}
