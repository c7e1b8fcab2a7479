/*
 * Base view model for calibration report pages that supplies page header data (page number and
 * count, device serial, date, headline), a logo, calibration settings and a fixed page size for
 * multi-page report layout. The parameterless constructor fills sample values for the designer.
 * The other reads settings from a calibration read model and the serial from a device details
 * provider, then loads the logo from the settings' logo path. Header values go through the base
 * class's GetValue and SetValue under string keys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Media.Imaging;
using NorsaVel.FeatureLicense.Util;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.Zodiac.Interface.Calibration.Model;
using NorsaVel.DataModel.Interface;
using IxbeVel.Immittance.ConfigurationSettings.Interface;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.Zodiac.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration.Report
{
    public class ReportPageBaseVM : ViewModelBase, IMultipageReportElement
    {
        /// <summary>
        /// Source of Settings in the runtime constructor; null when the design-time constructor is
        /// used.
        /// </summary>
        protected readonly ICalibrationReadModel ReadModel;
        protected readonly IDeviceDetails DeviceDetails;

        /// <summary>
        /// Design time instance
        /// </summary>
        public ReportPageBaseVM()
        {
            
            // Sample values for the designer only; here ReadModel and DeviceDetails stay null and
            // InstanceId keeps its default empty Guid.
            Page = 1;
            Pages = 6;
            Serial = "27272772727272";

            HeadLine = "Fabrikam Zodiac DIMSE dut blib blob";

            DateString = DateTime.Now.ToShortDateString();
            // A null path is passed here, unlike the runtime constructor, which passes the
            // settings' logo file path.
            LogoBitmap = Utils.GetLogoBitmap(null);
            Settings = InitialCalibrationSettingsUtil.CreateDefault();

            SinglePage = false;
            ShowLogo = true;
        }

        public bool SinglePage { get; protected set; }

        public bool ShowLogo { get; protected set; }

        public ReportPageBaseVM(ICalibrationReadModel readModel, IDeviceDetailsProvider deviceDetailsProvider)
        {
            InstanceId = Guid.NewGuid();

            ReadModel = readModel;
            // Device details are read once from the provider and kept, so Serial reflects them as
            // they were at construction.
            DeviceDetails = deviceDetailsProvider.DeviceDetails;
            DateString = DateTime.Now.ToShortDateString();
            Serial = DeviceDetails.SerialNumber;

            // Settings must be assigned before the logo is loaded, because the logo path comes
            // from them.
            Settings = ReadModel.Settings;
                

            LogoBitmap = Utils.GetLogoBitmap(Settings.LogoFilePath);
            SinglePage = false;
            ShowLogo = true;
        }

        public override void Teardown()
        {
            // Drops the logo bitmap reference before the base teardown runs.
            LogoBitmap = null;
            base.Teardown();
        }

        protected static ICalibrationReadModel GetReadModel(ICalibrationModelRepository repository)
        {
            IDictionary<string, CalibrationId> calModelDescriptors = repository.GetDescriptors();
            // Takes the first descriptor the dictionary enumerates; First throws
            // InvalidOperationException when the repository returns no descriptors.
            return repository.GetReadModel(calModelDescriptors.First().Value);
        }

        private void UpdateDeviceDetails()
        {
            Serial = DeviceDetails.SerialNumber;
        }

        public BitmapSource LogoBitmap { get; protected set; }

        public CalibrationSettings Settings { get; protected set; }

        public Guid InstanceId { get; private set; }

        #region ViewBoxScale

        /// <summary>
        /// The minimum size equals the fixed page size of 697 by 960.
        /// </summary>
        public double MinWidth
        {
            get { return OriginalWidth; }
        }

        public double MinHeight
        {
            get { return OriginalHeight; }
        }

        public double OriginalWidth
        {
            get { return 697.0; }
        }

        public double OriginalHeight
        {
            get { return 960.0; }
        }

        #endregion


        #region MultiPageElement stuff

        public string DisplayName
        {
            get { return "ProbeCalibrationVM"; }
        }

        public double ActualHeight
        {
            // Reports the fixed page height of 960 whatever the content.
            get { return MinHeight; }
        }

        public IMultipageReportElement Parent { get; internal set; }

        public ICollection<IMultipageReportElement> Children { get; internal set; }

        public void Initialize(ReportElementSettingsVO settings)
        {
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
        }

        #endregion


        public int Page
        {
            get { return GetValue<int>("Page"); }
            set { SetValue("Page", value); }
        }

        public int Pages
        {
            get { return GetValue<int>("Pages"); }
            set { SetValue("Pages", value); }
        }

        public string Serial
        {
            get { return GetValue<string>("Serial"); }
            set { SetValue("Serial", value); }
        }

        public string DateString
        {
            // Stored under the key "Date", not under the property name.
            get { return GetValue<string>("Date"); }
            set { SetValue("Date", value); }
        }

        public string HeadLine
        {
            get { return GetValue<string>("HeadLine"); }
            set { SetValue("HeadLine", value); }
        }
    }
}
