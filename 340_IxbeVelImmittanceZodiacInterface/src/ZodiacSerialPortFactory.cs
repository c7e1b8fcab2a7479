using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.Zodiac.Interface
{
    /// <summary>
    /// Declares the IZodiacSerialPortFactory interface.
    /// </summary>
    public interface IZodiacSerialPortFactory : IDependency
    {
        /// <summary>
        /// Create the serial port object to communicate with Zodiac.
        /// </summary>
        /// <returns></returns>
        IZodiacSerialPort CreateSerialPort();
    }
}

namespace IxbeVel.Immittance.Zodiac.Interface.Calibration
{
	/// <summary>Specifies the device Calibration cavities</summary>
	public enum CalibrationCavity
	{
		/// <summary>0.5 cc cavity</summary>
		Volume_0_5_cc,
		/// <summary>2.0 cc cavity</summary>
		Volume_2_0_cc,
		/// <summary>Cavity for reflex calibration</summary>
		Volume_5_0_cc, 
		/// <summary>HF Resistor</summary>
		HF_Resistor,
		// Members of the version the callers use (imm).
		ENS8,
		Small,
		Large,
		Neonate,
		// Members of the version 339 (the Zodiac device) uses.
		Cavity_0_4ml = 8,
		Cavity_2_0ml = 9,
		Cavity_2_0ml_variant2 = 10,
		Cavity_0_4ml_variant2 = 11,
		// Members of the version the presentation (341) uses.
		Cavity_05cc = Volume_0_5_cc,
		Cavity_20cc = Volume_2_0_cc,
		Cavity_50cc = Volume_5_0_cc,
		Cavity_HF = HF_Resistor,
	}

	/// <summary>Represents the device calibration cavity states</summary>
	public enum CalibrationCavityStatus
	{
		/// <summary>Calibartion cavity is requested</summary>
		Request,
		/// <summary>Device is measuring with the calibration cavity</summary>
		Measuring,
		/// <summary>Device has found the cavity</summary>
		Done,
		// Members of the version the callers use (imm).
		Required,
		Complete,
		// Members of the version 339 (the Zodiac device) uses.
		NotInSchedule = 5,
		OverDue = 6,
		DueSoon = 7,
		// Members of the version the presentation (341) uses.
		Waiting = 8,
	}

	/// <summary>Specifies the coupler used for calibration</summary>
	public enum CalibrationCoupler
	{
		/// <summary>Coupler is not known</summary>
		Unknown,
		/// <summary>Insert phone coupler HA-1, 2 cc</summary>
		Insert_HA_1_2cc,
		/// <summary>Insert phone coupler HA-2, 2 cc</summary>
		Insert_HA_2_2cc,
		/// <summary>Supra-aural phone coupler IEC 303, 6 cc</summary>
		SupraAural_IEC_303_6cc,
		/// <summary>Supra-aural phone ear simulator IEC 318</summary>
		SupraAural_IEC_318_EAS,
		// Members of the version the callers use (imm).
		None,
		IEC318,
		// Members of the version 339 (the Zodiac device) uses.
		HA1 = Insert_HA_1_2cc,
		HA2 = Insert_HA_2_2cc,
		IEC303_6cc = SupraAural_IEC_303_6cc,
		Coupler_2cc_HC = 7,
		Coupler_1cc_LC = 8,
		Coupler_2cc_LC = 9,
		Coupler_2cc_LC_Unofficial = 10,
		IEC711 = 11,
		IEC711Ear = 12,
		NN = 13,
		// Members of the version the presentation (341) uses.
		IECEarCanalSimulator = IEC711Ear,
		ANSIAndIEC = 14,
		SupraauralRight = 15,
		SupraauralLeft = 16,
		InsertRight = 17,
		InsertLeft = 18,
		Coupler1 = 19,
		Coupler2 = 20,
	}

}
