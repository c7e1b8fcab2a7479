namespace IxbeVel.Immittance.Presentation
{
    /// <summary>
    /// The texts of the screens, looked up by key in StringResource.resx (culture of the UI thread).
    /// </summary>
    internal class StringResource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("IxbeVel.Immittance.Presentation.StringResource", typeof(StringResource).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string AdmittanceCalDate => ResourceManager.GetString("AdmittanceCalDate", Culture);

        internal static string BBN => ResourceManager.GetString("BBN", Culture);

        internal static string CalibrationDate => ResourceManager.GetString("CalibrationDate", Culture);

        internal static string CalibrationOperatorId => ResourceManager.GetString("CalibrationOperatorId", Culture);

        internal static string CalibrationStandard => ResourceManager.GetString("CalibrationStandard", Culture);

        internal static string Contra => ResourceManager.GetString("Contra", Culture);

        internal static string ContraPhoneType => ResourceManager.GetString("ContraPhoneType", Culture);

        internal static string ContralateralPhone => ResourceManager.GetString("ContralateralPhone", Culture);

        internal static string DecaPascal => ResourceManager.GetString("DecaPascal", Culture);

        internal static string DeviceName => ResourceManager.GetString("DeviceName", Culture);

        internal static string DeviceType => ResourceManager.GetString("DeviceType", Culture);

        internal static string DiagnosticProbe => ResourceManager.GetString("DiagnosticProbe", Culture);

        internal static string ETFPClosePrefix => ResourceManager.GetString("ETFPClosePrefix", Culture);

        internal static string ETFPOpenPrefix => ResourceManager.GetString("ETFPOpenPrefix", Culture);

        internal static string FeatureIsNotEnabledForDevice => ResourceManager.GetString("FeatureIsNotEnabledForDevice", Culture);

        internal static string FirmwareVersion => ResourceManager.GetString("FirmwareVersion", Culture);

        internal static string ForeignData => ResourceManager.GetString("ForeignData", Culture);

        internal static string HBN => ResourceManager.GetString("HBN", Culture);

        internal static string HardwareVersion => ResourceManager.GetString("HardwareVersion", Culture);

        internal static string Idle => ResourceManager.GetString("Idle", Culture);

        internal static string InsertContraPhone => ResourceManager.GetString("InsertContraPhone", Culture);

        internal static string Ipsi => ResourceManager.GetString("Ipsi", Culture);

        internal static string LBN => ResourceManager.GetString("LBN", Culture);

        internal static string Leak => ResourceManager.GetString("Leak", Culture);

        internal static string MainBoard => ResourceManager.GetString("MainBoard", Culture);

        internal static string NR => ResourceManager.GetString("NR", Culture);

        internal static string NT => ResourceManager.GetString("NT", Culture);

        internal static string Negative => ResourceManager.GetString("Negative", Culture);

        internal static string NoLicenseToShowBandG => ResourceManager.GetString("NoLicenseToShowBandG", Culture);

        internal static string NotConnected => ResourceManager.GetString("NotConnected", Culture);

        internal static string Occluded => ResourceManager.GetString("Occluded", Culture);

        internal static string Positive => ResourceManager.GetString("Positive", Culture);

        internal static string Pressure => ResourceManager.GetString("Pressure", Culture);

        internal static string PressureCalibrationDate => ResourceManager.GetString("PressureCalibrationDate", Culture);

        internal static string PressureCalibrationOperatorId => ResourceManager.GetString("PressureCalibrationOperatorId", Culture);

        internal static string ProductionDate => ResourceManager.GetString("ProductionDate", Culture);

        internal static string QuickCheckProbe => ResourceManager.GetString("QuickCheckProbe", Culture);

        internal static string Ratio => ResourceManager.GetString("Ratio", Culture);

        internal static string ReflexDecay => ResourceManager.GetString("ReflexDecay", Culture);

        internal static string ReflexStimulusWarning => ResourceManager.GetString("ReflexStimulusWarning", Culture);

        internal static string ReflexStimulusWarningTitle => ResourceManager.GetString("ReflexStimulusWarningTitle", Culture);

        internal static string ReflexThreshold => ResourceManager.GetString("ReflexThreshold", Culture);

        internal static string Seal => ResourceManager.GetString("Seal", Culture);

        internal static string SecondsShort => ResourceManager.GetString("SecondsShort", Culture);

        internal static string SerialNumber => ResourceManager.GetString("SerialNumber", Culture);

        internal static string StandaloneConfigFileFilter => ResourceManager.GetString("StandaloneConfigFileFilter", Culture);

        internal static string StandaloneConfigSaveFileDialog => ResourceManager.GetString("StandaloneConfigSaveFileDialog", Culture);

        internal static string StandaloneConfigUploadFileDialog => ResourceManager.GetString("StandaloneConfigUploadFileDialog", Culture);

        internal static string StaticAdmittance => ResourceManager.GetString("StaticAdmittance", Culture);

        internal static string StaticCompliance => ResourceManager.GetString("StaticCompliance", Culture);

        internal static string SupraAuralContraPhone => ResourceManager.GetString("SupraAuralContraPhone", Culture);

        internal static string SweepSpeed100 => ResourceManager.GetString("SweepSpeed100", Culture);

        internal static string SweepSpeed200 => ResourceManager.GetString("SweepSpeed200", Culture);

        internal static string SweepSpeed400 => ResourceManager.GetString("SweepSpeed400", Culture);

        internal static string SweepSpeed50 => ResourceManager.GetString("SweepSpeed50", Culture);

        internal static string SweepSpeed600 => ResourceManager.GetString("SweepSpeed600", Culture);

        internal static string SweepSpeedManual => ResourceManager.GetString("SweepSpeedManual", Culture);

        internal static string TestDatePlusColon => ResourceManager.GetString("TestDatePlusColon", Culture);

        internal static string Tymp => ResourceManager.GetString("Tymp", Culture);

        internal static string TympanicWidth => ResourceManager.GetString("TympanicWidth", Culture);

        internal static string TypeUnknown => ResourceManager.GetString("TypeUnknown", Culture);

        internal static string Unknown => ResourceManager.GetString("Unknown", Culture);

        internal static string ZodiacDeviceSegmentLicense => ResourceManager.GetString("ZodiacDeviceSegmentLicense", Culture);

        internal static string ZodiacPcBased => ResourceManager.GetString("ZodiacPcBased", Culture);

        internal static string ZodiacStandalone => ResourceManager.GetString("ZodiacStandalone", Culture);

        internal static string _1000Hz => ResourceManager.GetString("_1000Hz", Culture);

        internal static string _2000Hz => ResourceManager.GetString("_2000Hz", Culture);

        internal static string _4000Hz => ResourceManager.GetString("_4000Hz", Culture);

        internal static string _500Hz => ResourceManager.GetString("_500Hz", Culture);

        internal static string strStimulusEarLeft => ResourceManager.GetString("strStimulusEarLeft", Culture);

        internal static string strStimulusEarRight => ResourceManager.GetString("strStimulusEarRight", Culture);

        internal static string MenuFile => ResourceManager.GetString("MenuFile", Culture);

        internal static string MenuEdit => ResourceManager.GetString("MenuEdit", Culture);

        internal static string MenuMeasurement => ResourceManager.GetString("MenuMeasurement", Culture);

        internal static string MenuTools => ResourceManager.GetString("MenuTools", Culture);

        internal static string MenuHelp => ResourceManager.GetString("MenuHelp", Culture);

        internal static string NewBlankImmittance => ResourceManager.GetString("NewBlankImmittance", Culture);

        internal static string ImportConfiguration => ResourceManager.GetString("ImportConfiguration", Culture);

        internal static string ExportConfiguration => ResourceManager.GetString("ExportConfiguration", Culture);

        internal static string RetrieveData => ResourceManager.GetString("RetrieveData", Culture);

        internal static string ProbeCheck => ResourceManager.GetString("ProbeCheck", Culture);

        internal static string AdmittanceCalibration => ResourceManager.GetString("AdmittanceCalibration", Culture);

        internal static string YearlyCalibration => ResourceManager.GetString("YearlyCalibration", Culture);

        internal static string Screendump => ResourceManager.GetString("Screendump", Culture);

        internal static string AboutDevice => ResourceManager.GetString("AboutDevice", Culture);

        internal static string AutoScale => ResourceManager.GetString("AutoScale", Culture);

        internal static string BinauralView => ResourceManager.GetString("BinauralView", Culture);

        internal static string CurvePresentation => ResourceManager.GetString("CurvePresentation", Culture);

        internal static string ConnectDevice => ResourceManager.GetString("ConnectDevice", Culture);

        internal static string TakeControl => ResourceManager.GetString("TakeControl", Culture);

        internal static string DesktopMode => ResourceManager.GetString("DesktopMode", Culture);

        internal static string Connecting => ResourceManager.GetString("Connecting", Culture);

        internal static string SequenceOptions => ResourceManager.GetString("SequenceOptions", Culture);

        internal static string StopSequence => ResourceManager.GetString("StopSequence", Culture);

        internal static string StopPump => ResourceManager.GetString("StopPump", Culture);

        internal static string ResetPressure => ResourceManager.GetString("ResetPressure", Culture);

        internal static string Criterion => ResourceManager.GetString("Criterion", Culture);

        internal static string Verification => ResourceManager.GetString("Verification", Culture);

        internal static string VerificationNone => ResourceManager.GetString("VerificationNone", Culture);

        internal static string VerificationRepeat => ResourceManager.GetString("VerificationRepeat", Culture);

        internal static string VerificationNextLevel => ResourceManager.GetString("VerificationNextLevel", Culture);

        internal static string VerificationNextTwoLevels => ResourceManager.GetString("VerificationNextTwoLevels", Culture);

        internal static string StartLevel => ResourceManager.GetString("StartLevel", Culture);

        internal static string StartLevelNoise => ResourceManager.GetString("StartLevelNoise", Culture);

        internal static string MaxLevel => ResourceManager.GetString("MaxLevel", Culture);

        internal static string _226Hz => ResourceManager.GetString("_226Hz", Culture);

        internal static string _678Hz => ResourceManager.GetString("_678Hz", Culture);

        internal static string _800Hz => ResourceManager.GetString("_800Hz", Culture);

        internal static string Noise => ResourceManager.GetString("Noise", Culture);

        internal static string RemoveFromComparison => ResourceManager.GetString("RemoveFromComparison", Culture);

        internal static string RemoveEarFromComparison => ResourceManager.GetString("RemoveEarFromComparison", Culture);
    }
}
