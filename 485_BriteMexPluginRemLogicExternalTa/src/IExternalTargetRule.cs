using System;
namespace BriteMex.Plugin.Rem.Logic.ExternalTargetRule
{
	/// <summary>
	/// Interface of every implementation of an external target rule.
	/// </summary>
	public interface IExternalTargetRule
	{
		/// <summary> Gets target rule properties.	</summary>
		RuleProperties RuleProperties { get; }
		
		/// <summary> Sets the client's age in months.	</summary>
		int AgeInMonths { set; }
		/// <summary> Sets the type of the client.	</summary>
		ClientType ClientType { set; }
		/// <summary> Sets the client's gender.	</summary>
		Gender Gender { set; }
		
		/// <summary> Sets the fitting mode.	</summary>
		FittingMode FittingMode { set; }
		/// <summary> Sets the hearing instrument type.	</summary>
		H_I_Type H_I_Type { set; }
		/// <summary> Sets the venting type.	</summary>
		Venting Venting { set; }
		/// <summary> Sets the binaural amplification flag.	</summary>
		bool BinauralAmplification { set; }
		/// <summary> Sets the hearing instrument program type.	</summary>
		H_I_ProgramType H_I_ProgramType { set; }
		/// <summary> Sets the number of channels.	</summary>
		int NoOfChannels { set; }
		/// <summary> Sets the compression type.	</summary>
		CompressionType CompressionType { set; }
		/// <summary> Sets the transducer type.	</summary>
		Transducer Transducer { set; }
		/// <summary> Sets the bone conduction flag.	</summary>
		bool UseBoneConduction { set; }
		/// <summary> Sets the ear piece type.	</summary>
		EarPiece EarPiece { set; }
		/// <summary> Sets the coupler adapter type.	</summary>
		CouplerAdapter CouplerAdapter { set; }
		/// <summary> Sets the REUG orientation.	</summary>
		ReugOrientation ReugOrientation { set; }
		/// <summary> Sets the signal level.	</summary>
		double SignalLevel { set; }
		/// <summary> Sets the signal type.	</summary>
		SignalType SignalType { set; }

		/// <summary>
		/// Sets the specified curve.
		/// </summary>
		/// <param name="curveId">Identifies the curve.</param>
		/// <param name="curve">The curve.</param>
		void SetCurve(CurveId curveId, Curve24 curve);
		/// <summary>
		/// Sets the status of the specified curve.
		/// </summary>
		/// <param name="curveId">Identifies the curve.</param>
		/// <param name="curve">The curve.</param>
		void SetCurveStatus(CurveId curveId, Curve24Status curve);
		/// <summary>
		/// Gets the specified curve curve.
		/// </summary>
		/// <param name="curveId">Identifies the curve</param>
		/// <returns>The curve</returns>
		Curve24 GetCurve(CurveId curveId);
		/// <summary>
		/// Runs the target rule calculation.
		/// </summary>
		void Calculate();
		/// <summary>
		/// This function is only used for A/B testing. It should
		/// dump all cached elements for from previous "Calculate" call to Excel.
		/// </summary>
		void WriteAllCacheElementsToExcel();


		// Added for LoudnessScaling
		/// <summary>
		/// Call this function before calling "Calculate" for the first time,
		/// if "Calculate" will be called repeatly.
		/// </summary>
		void ReplicateLoudnessScalingUI(int count);


		// Added for LoudnessScaling
		/// <summary>
		/// Call this function before calling "Calculate" for the first time
		/// if "Calculate" will be called only once.
		/// </summary>
		void InitializeIsReplicated(int count);

		// Added for LoudnessScaling
		DateTime LoudnessScalingActionDate { set; }
		// Added for LoudnessScaling
		LoudnessScalingMethod LoudnessScalingMethod { set; }
		// Added for LoudnessScaling
		TransducerSelection LoudnessScalingTransducer { set; }
		// Added for LoudnessScaling
		LS_Signal LoudnessScalingSignal { set; }
		// Added for LoudnessScaling
		LS_SignalOutput LoudnessScalingSignalOutput { set; }
		// Added for LoudnessScaling
		AidedCondition LoudnessScalingAidedCondition { set; }
		// Added for LoudnessScaling
		int LoudnessScalingUCLOffset { set; }
		// Added for LoudnessScaling
		int LoudnessScalingsCount { set; }
		// Added for LoudnessScaling
		int LoudnessScalingsOffsetBetweenMeasurements { set; }

		// Helper function to set LoudnessScalingsCount for testing
		void SetLoudnessScalingCount(int value);

		// Added for LoudnessScaling
		string LoudnessScalingMeasurementID { set; }
	}
}
