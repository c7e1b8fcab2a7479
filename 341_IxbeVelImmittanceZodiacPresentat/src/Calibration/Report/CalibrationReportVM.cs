/*
 * Builds the main calibration report. The first page holds three tables: device details, usage
 * counts and pressure sensor calibration. Probe and contra reflex pages follow as child pages when
 * the settings ask to print everything and the matching data exists. The constructor numbers the
 * pages and fills the tables from the base's DeviceDetails and ReadModel, and Teardown releases
 * the children and the tables. Static helpers format the application version for the device
 * details table.
 */
namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration.Report
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Jalvetro.Framework.DI.Interface.Register;
	using IxbeVel.Immittance.DeviceValues.Interface;
	using IxbeVel.Immittance.TestModel.Interface;
	using IxbeVel.Immittance.Zodiac.Interface.Calibration.Model;
	using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
	using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;
	using ValdaVan.Modules.Common.ApplicationInfo.Interface;

	[RegisterResource("Calibration\\Report\\ReportResources.xaml")]
	[RegisterType(typeof(ICalibrationReportVM))]
	public class CalibrationReportVM: ReportPageBaseVM, ICalibrationReportVM
	{
		/// <summary>
		/// Read only by FillDeviceDetails, so it must be assigned before that call in the
		/// constructor.
		/// </summary>
		private readonly IReleaseInfo _applicationReleaseInfo;

		/// <summary>
		/// Builds no children or tables and leaves the release info null.
		/// </summary>
		internal CalibrationReportVM()
		{
		}

		public CalibrationReportVM(
			ICalibrationModelRepository                      repository,
			IDeviceDetailsProvider                           deviceDetailsProvider,
			IReleaseInfo                                     applicationReleaseInfo
		): base(GetReadModel(repository), deviceDetailsProvider)
		{
			this._applicationReleaseInfo = applicationReleaseInfo;
			// Counts pages as they are added. The main page is 1 and each child takes the next
			// number, so a skipped page leaves no gap: with PrintAll set and only the second probe
			// data and the supra contra phone present, those children get pages 2 and 3.
			int page = 1;
			this.Page = page;
			this.HeadLine = StringResource.CYROTIAZodiac + " " + StringResource.Tympanometer;
			this.Children = new List<IMultipageReportElement>();
            CalibrationSettings settings = this.ReadModel.Settings;
			// PrintAll gates every extra page, so when it is false the report is the main page
			// alone. The flag passed to ProbeCalibrationData is passed to the child too, so the
			// child shows that same data set.
			if (ReadModel.ProbeCalibrationData(true) != null && settings.PrintAll)
			{
				this.Pages++;
				this.Children.Add(
					new ProbeCalibrationVM(this.ReadModel, deviceDetailsProvider, true)
					{
						Parent = this,
						Page = ++page
					}
				);
			}
			if (ReadModel.ProbeCalibrationData(false) != null && settings.PrintAll)
			{
				this.Pages++;
				this.Children.Add(
					new ProbeCalibrationVM(this.ReadModel, deviceDetailsProvider, false)
					{
						Parent = this,
						Page = ++page
					}
				);
			}
			// True here matches what InsertContraCalibrationVM passes, and the supra contra page
			// below passes false, as SupraContraCalibrationVM does.
			if (ReadModel.InsertContraPhone != null && settings.PrintAll)
			{
				this.Pages++;
				this.Children.Add(
					new ReflexContraCalibrationVM(this.ReadModel, deviceDetailsProvider, true)
					{
						Parent = this,
						Page = ++page
					}
				);
			}
			if (ReadModel.SupraContraPhone != null && settings.PrintAll)
			{
				this.Pages++;
				this.Children.Add(
					new ReflexContraCalibrationVM(this.ReadModel, deviceDetailsProvider, false)
					{
						Parent = this,
						Page = ++page
					}
				);
			}
			// The final counter is the total page count, written here and to every child so each
			// page prints the same total.
			this.Pages = page;

			foreach (var report in Children)
			{
				(report as ReportPageBaseVM).Pages = page;
			}

			// These read DeviceDetails and ReadModel, which the base constructor sets, and the
			// release info assigned above.
			FillDeviceDetails();
			FillMeasurementStatistics();
			FillDevicePressureVM();
		}

		public override void Teardown()
		{
			// Children are torn down before the list is cleared, then the three tables, then the
			// base.
			foreach (var child in this.Children)
			{
				(child as NorsaVel.WpfMvvm.ViewModelBase).Teardown();
			}
			this.Children.Clear();
			this.DeviceDetailsVM.Teardown();
			this.MeasurementStatisticsVM.Teardown();
			this.DevicePressureVM.Teardown();
			base.Teardown();
		}

		private void FillDevicePressureVM()
		{
			DevicePressureVM = new MultiPropertyListVM(4, 60)
			{
				MainHeader = StringResource.PressureSensorCalibration,
				Header1 = StringResource.PressureTarget,
				Header2 = StringResource.PressureDevice,
				Header3 = StringResource.PressureCorrection,
				Header4 = StringResource.PressureGaugeReading
			};

			// The correction column is device value minus gauge reading: a value of 102.4 and a
			// reading of 100.0 give 2.4. The target uses no decimals and the other columns one.
			DevicePressureVM.InitializeTable(
				((ICalibrationData)ReadModel).DevicePressureCalibration.Select(
			p =>
				new MultiPropertyListEntryVM()
					{
						Value1 = Utils.ToNiceNaNString(p.Target, "F0"),
						Value2 = Utils.ToNiceNaNString(p.Value, "F1"),
						Value3 = Utils.ToNiceNaNString(p.Value - p.Reading, "F1"),
						Value4 = Utils.ToNiceNaNString(p.Reading, "F1")
					}
			));
		}

		private void FillDeviceDetails()
		{
			DeviceDetailsVM = new PropertyListVM()
			{
				MainHeader = StringResource.DeviceDetails
			};

			// Dates use the current culture's short date format, and the software version goes
			// through FormatVersion.
			DeviceDetailsVM.Table = new System.Collections.ObjectModel.ObservableCollection<PropertyListEntryVM>()
			{
				new PropertyListEntryVM(StringResource.DeviceName, DeviceDetails.DeviceName),
				new PropertyListEntryVM(StringResource.ZodiacDeviceSegmentLicense, DeviceDetails.HardwareInfo.DeviceSegment),
				new PropertyListEntryVM(StringResource.SerialNumber, DeviceDetails.SerialNumber),
				new PropertyListEntryVM(StringResource.HardwareVersion, DeviceDetails.HardwareInfo.HardwareVersion),
				new PropertyListEntryVM(StringResource.FirmwareVersion, DeviceDetails.HardwareInfo.FirmwareVersion.ToString()),
				new PropertyListEntryVM(StringResource.DeviceType, ToString(DeviceDetails.DeviceSubType)),
				new PropertyListEntryVM(StringResource.PressureCalibrationDate, DeviceDetails.HardwareInfo.PressureCalibrationDate.ToShortDateString()),
				new PropertyListEntryVM(StringResource.PressureCalibrationOperatorId, DeviceDetails.HardwareInfo.PressureCalibrationOperatorId),
				new PropertyListEntryVM(StringResource.ProductionDate, DeviceDetails.HardwareInfo.ProductionDate.ToShortDateString()),
				new PropertyListEntryVM(StringResource.ZalriVioSoftwareVersion, GetApplicationVersionVersionAsString(_applicationReleaseInfo.ApplicationVersion))
			};
		}

		public static string FormatVersion(string text)
		{
			string[] parts = text.Split('.');
			if (parts.Length == 3)
			{
				string first = parts[0];
				string second = FormatString(parts[1]);
				string third = "";
				string fourth = "";
				// One or two characters fill only the fourth field, so the third becomes 00.
				if (parts[2].Length <= 2)
				{
					third = "00";
					fourth = FormatString(parts[2]);
				}
				else
				{
					third = FormatString(parts[2].Remove(parts[2].Length - 2));
					fourth = FormatString(parts[2].Substring(parts[2].Length - 2));
				}
				return first + "." + second + "." + third + "." + fourth;
			}

			return text;
		}

		/// <summary>
		/// Pads single-character text with a leading zero; empty or longer text is returned as is.
		/// </summary>
		private static string FormatString(string text)
		{
			if (text.Length != 1)
			{
				return text;
			}

			return "0" + text;
		}

		/// <summary>
		/// Version.ToString leaves out undefined build and revision parts, so only a version with
		/// exactly three parts is reformatted.
		/// </summary>
		public static string GetApplicationVersionVersionAsString(Version version)
		{
			return FormatVersion(version.ToString());
		}

		private void FillMeasurementStatistics()
		{
			MeasurementStatisticsVM = new PropertyListVM()
			{
				MainHeader = StringResource.MeasurementStatistics
			};

			MeasurementStatisticsVM.Table = new System.Collections.ObjectModel.ObservableCollection<PropertyListEntryVM>()
			{
				new PropertyListEntryVM(StringResource.TympFull, DeviceDetails.NumberOfTymps + ""),
				new PropertyListEntryVM(StringResource.ReflexScreening, DeviceDetails.NumberOfReflexScreenings + ""),
				new PropertyListEntryVM(StringResource.ReflexThreshold, DeviceDetails.NumberOfReflexThresholds + ""),
				new PropertyListEntryVM(StringResource.ReflexDecay, DeviceDetails.NumberOfReflexDecays + ""),
				new PropertyListEntryVM(StringResource.ProbeCheck, DeviceDetails.NumberOfProbeChecks + ""),
				new PropertyListEntryVM(StringResource.AdmittanceCalibration, DeviceDetails.NumberOfAdmittanceCalibrations + ""),
			};
		}

		/// <summary>
		/// Any subtype other than the two listed shows na.
		/// </summary>
		private static string ToString(DeviceSubType subtype)
		{
			switch(subtype)
			{
				default:
					return "na";
				case DeviceSubType.Zodiac:
					return StringResource.ZodiacStandalone;
				case DeviceSubType.PcBasedZodiac:
					return StringResource.ZodiacPcBased;
			}
		}
        private int GetPages()
        {
            return 2;
        }

		/// <summary>
		/// The three table properties are built by the constructor and torn down in Teardown.
		/// </summary>
		public PropertyListVM DeviceDetailsVM
		{
			get;
			set;
		}

		public PropertyListVM MeasurementStatisticsVM
		{
			get;
			set;
		}

		public MultiPropertyListVM DevicePressureVM
		{
			get;
			set;
		}
	}
}
