/*
 * Groups six calibration inputs into one object filled by a single constructor call.
 */
namespace BriteMex.Plugin.Aud
{
    public class CalibrationSettings
    {
        /// <summary>
        /// The parameters come in a different order from the assignments below, with RetSplStandard
        /// before PatientOrientation in the signature.
        /// </summary>
        public CalibrationSettings(bool play, string fileName, FreeFieldOutputSelection outputSelection, CalibrationType calibrationType,RetSplStandard retSplStandard, PatientOrientation patientOrientation)
        {
            Play = play;
            FileName = fileName;
            OutputSelection = outputSelection;
            this.CalibrationType = calibrationType;
            this.PatientOrientation = patientOrientation;
            this.RetSplStandard = retSplStandard;
        }

        /// <summary>
        /// Play, FileName and OutputSelection are fixed once constructed, while CalibrationType,
        /// PatientOrientation and RetSplStandard keep public setters and can still change.
        /// </summary>
        public bool Play { get; private set; }

        public string FileName { get; private set; }

        public FreeFieldOutputSelection OutputSelection { get; private set; }

        public CalibrationType CalibrationType { get; set; }

        public PatientOrientation PatientOrientation { get; set; }

        public RetSplStandard RetSplStandard { get; set; }
    }
}
