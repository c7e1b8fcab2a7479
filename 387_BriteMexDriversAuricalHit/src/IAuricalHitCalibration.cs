/*
 * Declares reading and writing of calibration data for the reference and coupler microphones. It
 * covers dates and technician identities, plus per-microphone notes, software versions, serial
 * numbers, a frequency calibration table and a 1 kHz offset. HitBoxMicrophone selects the
 * microphone.
 */
using System;

namespace BriteMex.Drivers.AuricalHit
{
    public interface IAuricalHitCalibration : IAuricalHitCalibrationInfo
    {
        DateTime DateOfRefMicCalibration { get; set; }
        DateTime DateOfCouplerMicCalibration { get; set; }
        string IdentityOfRefMicCalibTechnician { get; set; }
        string IdentityOfCouplerMicCalibTechnician { get; set; }

        string GetPeNote(HitBoxMicrophone mic);
        void SetPeNote(HitBoxMicrophone mic, string note);

        string GetProdSwVersion(HitBoxMicrophone mic);
        void SetProdSwVersion(HitBoxMicrophone mic, string productionSwVersion);

		string GetProdSwAgileNumber(HitBoxMicrophone mic);
		void SetProdSwAgileNumber(HitBoxMicrophone mic, string agileNumber);

		long GetMicSerialNumber(HitBoxMicrophone mic);
        void SetMicSerialNumber(HitBoxMicrophone mic, long serialNumber);

        /// <summary>
        /// The table comes back as two out arrays; SetMicFreqCalibration takes the same pair.
        /// </summary>
        void GetMicFreqCalibration(HitBoxMicrophone mic, out double[] frequencies, out double[] levels);
        void SetMicFreqCalibration(HitBoxMicrophone mic, double[] frequencies, double[] levels);
        void SetMic1kHzOffset(HitBoxMicrophone mic, double offsetAt1kHz);
        double GetMic1kHzOffset(HitBoxMicrophone mic);
    }
}
