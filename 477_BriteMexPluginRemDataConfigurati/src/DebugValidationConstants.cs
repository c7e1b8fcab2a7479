/*
 * Holds eight independent boolean debug switches, all false by default. The getters and setters
 * only store and return the value, so any effect depends on the code that reads them through
 * IDebugValidation or through ReadOnly.DebugValidation.
 */
namespace BriteMex.Plugin.Rem.Data.Configuration
{
	public class DebugValidationConstants : IDebugValidation
	{
		private bool generateNoFft;
		private bool dontSignalFft;
		private bool generateNoVu;
		private bool dontSignalVu;
		private bool forceFftAfterSimulator;
		private bool forceFftBeforeSimulator;
		private bool showCalibrationDebugger;
		private bool useCsvLogger;

		public bool GenerateNoFft
		{
			get
			{
				return generateNoFft;
			}
			set
			{
				generateNoFft = value;
			}
		}

		public bool DontSignalFft
		{
			get
			{
				return dontSignalFft;
			}
			set
			{
				dontSignalFft = value;
			}
		}

		public bool GenerateNoVu
		{
			get
			{
				return generateNoVu;
			}
			set
			{
				generateNoVu = value;
			}
		}

		public bool DontSignalVu
		{
			get
			{
				return dontSignalVu;
			}
			set
			{
				dontSignalVu = value;
			}
		}

		/// <summary>
		/// The two Force flags are separate fields, and nothing here stops both of them from being
		/// true at once.
		/// </summary>
		public bool ForceFftAfterSimulator
		{
			get
			{
				return forceFftAfterSimulator;
			}
			set
			{
				forceFftAfterSimulator = value;
			}
		}

		public bool ForceFftBeforeSimulator
		{
			get
			{
				return forceFftBeforeSimulator;
			}
			set
			{
				forceFftBeforeSimulator = value;
			}
		}

		public bool ShowCalibrationDebugger
		{
			get
			{
				return showCalibrationDebugger;
			}
			set
			{
				showCalibrationDebugger = value;
			}
		}

		public bool UseCsvLogger
		{
			get
			{
				return useCsvLogger;
			}
			set
			{
				useCsvLogger = value;
			}
		}
	}
}
