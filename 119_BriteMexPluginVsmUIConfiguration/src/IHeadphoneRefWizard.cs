/*
 * Declares the operations a headphone calibration wizard exposes: per-ear start, stop and volume
 * control, storing offsets, help settings and a read-only reference level.
 */
namespace BriteMex.Plugin.Vsm.UI.ConfigurationCalibration
{
    public interface IHeadphoneRefWizard
    {
        void StartCalib(EarStates ear);
        void StopCalib();
        double GetVolume(EarStates ear);
        void SetVolume(EarStates ear, double vol);
        void AdjustVolume(EarStates ear, double deltaVal);
        void StoreCalibrationOffsets();
        string HelpNameSpace{get;set;}
        string HelpKeyWord{get;set;}
        bool ConfigurationWizard { get; set; }
        double HeadphoneCalibrationReferenceLevel { get; }
    }
}
