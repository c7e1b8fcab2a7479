/*
 * A COM-visible singleton that exposes the plugin's local configuration settings through the
 * ILocalSettings interface. It holds five settings objects, one each for tymp, ETFP, threshold,
 * decay and general settings. Callers assign these through the object-valued properties, and most
 * other members read or write a single value on one of them. Device registration, the selected COM
 * port and Bluetooth address, OtoAir use and resolve synchronisation are not stored here. Those
 * are looked up on every access in the static SettingsManager.ConfigurationSettings. The settings
 * objects must be assigned before any property that forwards to them is used, because the
 * forwarding members dereference the fields without a null check.
 */
using System;
using System.Runtime.InteropServices;
using BriteMex.Plugin.Immittance.Data.DeviceTypes;
using BriteMex.Plugin.Immittance.ActiveXViews;
using Interop.Settings;

namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
    /// <summary>
    /// This class is a facade class for the settings in the configuration file.
    /// It inherits the ILocalSettings interface and is implemented as a singleton.
    /// </summary>
	[ClassInterfaceAttribute(ClassInterfaceType.None)]
    [GuidAttribute("9AE7F4FA-2241-4ea8-8742-956EA2ADA5E2")]
    [ComVisible(true)]
    [CLSCompliant(false)]
    public class LocalSettingsFacade : ILocalSettings
    {
        /// <summary>
        /// Tymp settings object, used by the Tymp region, SelectedNormRegion,
        /// TMScrXAxisScale_AutoSave, erfmTMRxScrFrqMask and both norm-region methods; it stays null
        /// until TympSettings is assigned, so reading any of those members before that throws a
        /// NullReferenceException.
        /// </summary>
        private TMTympSettings tmTympSettings;
        /// <summary>
        /// ETFP settings object, read and written only by eexsTMEtfpXAxisScale; null until
        /// ETFPSettings is assigned.
        /// </summary>
        private TMETFPSettings tmETFPSettings;
        /// <summary>
        /// Threshold settings object behind the threshold Y-axis scale, setting and unit, the
        /// threshold frequency mask and TMThrXAxisScale_AutoSave; null until ThresholdSettings is
        /// assigned.
        /// </summary>
        private TMThresholdSettings tmThresholdSettings;
        /// <summary>
        /// Decay settings object behind the decay Y-axis scale, setting and unit, the decay X-axis
        /// scale, the decay frequency mask and TMDecayXAxisScale_AutoSave; null until DecaySettings
        /// is assigned.
        /// </summary>
        private TMDecaySettings tmDecaySettings;
        /// <summary>
        /// General settings object behind ear selection, ClearAction, DiscardResults and the
        /// window-state methods; null until TMGeneralSettings is assigned.
        /// </summary>
        private GeneralSettings generalSettings;

#region Singleton

        /// <summary>
        /// Private so that Instance is the only way to obtain the object; all five settings fields
        /// start out null here.
        /// </summary>
        private LocalSettingsFacade()
        {

        }
        private static LocalSettingsFacade instance;
        /// <summary>
        /// Creates the object on the first call and returns that same object on every later call,
        /// so settings objects assigned through one caller's reference are seen by every other
        /// caller.
        /// </summary>
        public static LocalSettingsFacade Instance()
        {
            if (instance == null)
            {
                instance = new LocalSettingsFacade();
            }
            return instance;
        }

#endregion

#region ILocalSettings Members

        /// <summary>
        /// The setter replaces the object reference itself. Every forwarding property reads through
        /// whatever object is assigned at the moment of the call, so reassigning redirects all of
        /// them at once.
        /// </summary>
        public TMTympSettings TympSettings
        {
            get
            {
                return tmTympSettings;
            }
            set
            {
                tmTympSettings = value;
            }
        }

        public TMThresholdSettings ThresholdSettings
        {
            get
            {
                return tmThresholdSettings;
            }
            set
            {
                tmThresholdSettings = value;
            }
        }
        public TMDecaySettings DecaySettings
        {
            get
            {
                return tmDecaySettings;
            }
            set
            {
                tmDecaySettings = value;
            }
        }
        public TMETFPSettings ETFPSettings
        {
            get
            {
                return tmETFPSettings;    
            }
            set
            {
                tmETFPSettings = value;
            }
        }
        public GeneralSettings TMGeneralSettings
        {
            get
            {
                return generalSettings;
            }
            set
            {
                generalSettings = value;
            }
        }


        #region ITMTympSettings Members

        /// <summary>
        /// Each property in this region stores nothing of its own and reads or writes the matching
        /// value on tmTympSettings at the moment it is called.
        /// </summary>
        public TMSettings.TTympYUnit TMTympYAxisUnit
        {
            get { return tmTympSettings.TympYUnit; }
            set { tmTympSettings.TympYUnit = value; }
        }

        public TMSettings.TTympYScale TMTympYAxisScale_Normalized
        {
            get { return tmTympSettings.TympYAxisScale_Normalized; }
            set { tmTympSettings.TympYAxisScale_Normalized = value; }
        }
        

        public TMSettings.TTympYScale TMTympYAxisScale_NotNormalized
        {
            get
            {
                return tmTympSettings.TympYAxisScale_NotNormalized;
            }
            set
            {
                tmTympSettings.TympYAxisScale_NotNormalized = value;
            }
        }

        public bool TympYAutoScale
        {
            get
            {
                return tmTympSettings.TympYAutoScale;
            }
            set
            {
                tmTympSettings.TympYAutoScale = value;
            }
        }

        public TMSettings.TTympXScale TMTympXAxisScale
        {
            get
            {
                return tmTympSettings.TMTympXAxisScale;

            }
            set
            {
                tmTympSettings.TMTympXAxisScale = value;
            }
        }

        public bool bMultipleCurves
        {
            get
            {
                return tmTympSettings.MultipleCurves;
            }
            set
            {
                tmTympSettings.MultipleCurves = value;
            }
        }

        public bool bTMTympShowNormData
        {
            get
            {
                return tmTympSettings.TympShowNormData;
            }
            set
            {
                tmTympSettings.TympShowNormData = value;
            }
        }

        public bool bShowTympCurveNormalized
        {
            get
            {
                return tmTympSettings.ShowTympCurveNormalized;
            }
            set
            {
                tmTympSettings.ShowTympCurveNormalized = value;
            }
        }

        public bool bTympYAutoScaleBaselined
        {
            get
            {
                return tmTympSettings.TympYAutoScaleBaselined;
            }
            set
            {
                tmTympSettings.TympYAutoScaleBaselined = value;
            }
        }

        public bool bTympYAutoScaleNonBaselined
        {
            get
            {
                return tmTympSettings.TympYAutoScaleNonBaselined;
            }
            set
            {
                tmTympSettings.TympYAutoScaleNonBaselined = value;
            }
        }

        public bool bNumericBaselineComp
        {
            get
            {
                return tmTympSettings.NumericBaselineComp;
            }
            set
            {
                tmTympSettings.NumericBaselineComp = value;
            }
        }

        public bool bTympSmoothingEnable
        {
            get
            {
                return tmTympSettings.TympSmoothingEnable;
            }
            set
            {
                tmTympSettings.TympSmoothingEnable = value;
            }
        }


#endregion

#region ITMThresholdSettings Members

        /// <summary>
        /// These forward to tmThresholdSettings; they share the TRxYSCale and TRxYSEtting enum
        /// types with the decay pair below but keep separate values.
        /// </summary>
        public TMSettings.TRxYSCale eryscTMRxThrYAxisScale
        {
            get
            {
                return tmThresholdSettings.EryscTMRxThrYAxisScale;
            }
            set
            {
                tmThresholdSettings.EryscTMRxThrYAxisScale = value;
            }
        }

        public TMSettings.TRxYSEtting eryseTMRxThrYAxisSetting
        {
            get
            {
                return tmThresholdSettings.EryseTMRxThrYAxisSetting;
            }
            set
            {
                tmThresholdSettings.EryseTMRxThrYAxisSetting = value;
            }
        }

#endregion

#region ITMDecaySettings Members

        /// <summary>
        /// Same pattern as the threshold pair, but backed by tmDecaySettings.
        /// </summary>
        public TMSettings.TRxYSCale eryscTMRxDyYAxisScale
        {
            get
            {
                return tmDecaySettings.EryscTMRxDyYAxisScale;
            }
            set
            {
                tmDecaySettings.EryscTMRxDyYAxisScale = value;
            }
        }

        public TMSettings.TRxYSEtting eryseTMRxDyYAxisSetting
        {
            get
            {
                return tmDecaySettings.EryseTMRxDyYAxisSetting;
            }
            set
            {
                tmDecaySettings.EryseTMRxDyYAxisSetting = value;
            }
        }
#endregion
        #region never switches

        /// <summary>
        /// Forwards to generalSettings, so it needs TMGeneralSettings to be assigned first.
        /// </summary>
        public MSSCommon.TEarSelection eesEarSelection
        {
            get
            {
                return generalSettings.EesEarSelection;
            }
            set
            {
                generalSettings.EesEarSelection = value;
            }
        }
        
        /// <summary>
        /// The getter reads the port from the currently selected registered device on every call
        /// instead of keeping a copy. It returns an empty string when no device is selected and
        /// also when any exception is thrown during the lookup.
        /// </summary>
        public string SelectedCOMPort
        {
            get
            {
                // Comport registry entry should not be defaulted to 1. The correct
                // port should be taken from the device registration.
                try
                {
                    if (SettingsManager.ConfigurationSettings.DeviceConfiguration.SelectedDevice != null)
                    {
                        return SettingsManager.ConfigurationSettings.DeviceConfiguration.SelectedDevice.ComPort;
                    }
                    return "";
                }
                catch
                {
                    return "";
                }
            }
            set
            {
            }
        }

        /// <summary>
        /// The getter dereferences SelectedDevice without checking it first. If no device is
        /// selected, the resulting exception is caught, so an empty string is returned for no
        /// device, a null address, or any other exception.
        /// </summary>
        public string SelectedBluetoothAddress
        {
            get
            {
                // Bluetoothaddress registry entry should not be defaulted to "".
                // The correct device should be taken from the device registration.
                try
                {
                    if (SettingsManager.ConfigurationSettings.DeviceConfiguration.SelectedDevice.BluetoothAddress != null) //This line might throw error.
                    {
                        return SettingsManager.ConfigurationSettings.DeviceConfiguration.SelectedDevice.BluetoothAddress;
                    }
                    return "";
                }
                catch
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Read-only; the value is read from the shared configuration on each access rather than
        /// from any of this class's settings objects.
        /// </summary>
        public bool UseOnlyOtoAir
        {
            get
            {
                return SettingsManager.ConfigurationSettings.UseOnlyOtoAir;
            }
        }

        /// <summary>
        /// The selected norm region index is stored on the tymp settings object, alongside the list
        /// that GetNoOfNormRegions and GetNormRegion expose.
        /// </summary>
        public int SelectedNormRegion
        {
            get
            {
                return tmTympSettings.SelectedNormRegion;
            }
            set
            {
                tmTympSettings.SelectedNormRegion = value;
            }
        }

        /// <summary>
        /// The interface enum and the stored TRefYUnitWrapped are converted by explicit enum casts,
        /// which map by underlying integer value. A member therefore corresponds to the other
        /// enum's member only where their numeric values agree.
        /// </summary>
        public TMSettings.TRefYUnit eryuTMRxDyYAxisUnit //Below only track the setting.
        {
            get
            {
                return (TMSettings.TRefYUnit)tmDecaySettings.EryuTMRxDyYAxisUnit;
            }
            set
            {
                tmDecaySettings.EryuTMRxDyYAxisUnit = (TRefYUnitWrapped)value;
            }
        }

        public TMSettings.TImpXScale eixuTMRxDyXAxisScale
        {
            get
            {
                return tmDecaySettings.EixuTMRxDyXAxisScale;
            }
            set
            {
                tmDecaySettings.EixuTMRxDyXAxisScale = value;
            }
        }

        /// <summary>
        /// Same integer-valued cast between TRefYUnit and TRefYUnitWrapped as the decay unit, but
        /// on the threshold settings object.
        /// </summary>
        public TMSettings.TRefYUnit eryuTMRxThrYAxisUnit
        {
            get
            {
                return (TMSettings.TRefYUnit)tmThresholdSettings.EryuTMRxThrYAxisUnit;
            }
            set
            {
                tmThresholdSettings.EryuTMRxThrYAxisUnit = (TRefYUnitWrapped)value;
            }
        }

        /// <summary>
        /// The mask is exposed through an object with an AsInt property. The setter writes into
        /// that existing mask object rather than replacing it, and the getter casts the stored
        /// integer back to TRxFrqMask.
        /// </summary>
        public TMSettings.TRxFrqMask erfmTMRxThrFrqMask
        {
            get
            {
                return (TMSettings.TRxFrqMask)tmThresholdSettings.ErfmTMRxThrFrqMask.AsInt;
            }
            set
            {
                tmThresholdSettings.ErfmTMRxThrFrqMask.AsInt = (int)value;
            }
        }

        /// <summary>
        /// Plain integer pass-through to the threshold settings; no range is enforced here.
        /// </summary>
        public int TMThrXAxisScale_AutoSave
        {
            get
            {
                return tmThresholdSettings.TMThrXAxisScale_AutoSave;
            }
            set
            {
                tmThresholdSettings.TMThrXAxisScale_AutoSave = value;
            }
        }

        /// <summary>
        /// Plain integer pass-through to the decay settings; no range is enforced here.
        /// </summary>
        public int TMDecayXAxisScale_AutoSave
        {
            get
            {
                return tmDecaySettings.TMDecayXAxisScale_AutoSave;
            }
            set
            {
                tmDecaySettings.TMDecayXAxisScale_AutoSave = value;
            }
        }

        /// <summary>
        /// Plain integer pass-through to the tymp settings; no range is enforced here.
        /// </summary>
        public int TMScrXAxisScale_AutoSave
        {
            get
            {
                return tmTympSettings.TMScrXAxisScale_AutoSave;
            }
            set
            {
                tmTympSettings.TMScrXAxisScale_AutoSave = value;
            }
        }

        /// <summary>
        /// Forwards to generalSettings with no conversion.
        /// </summary>
        public bool ClearAction
        {
            get
            {
                return generalSettings.ClearAction;
            }
            set
            {
                generalSettings.ClearAction = value;
            }
        }

        public bool DiscardResults
        {
            get
            {
                return generalSettings.DiscardResults;
            }
            set
            {
                generalSettings.DiscardResults = value;
            }
        }

        /// <summary>
        /// The getter substitutes fmHz220 when the stored mask integer is 0; any non-zero integer
        /// is cast straight back to the enum. The setter has no such check, so storing 0 keeps 0 in
        /// the decay settings, but every read still returns fmHz220.
        /// </summary>
        public TMSettings.TRxFrqMask erfmTMRxDeFrqMask
        {
            get
            {
                // We don't want to return a Probe frequency of 0. Safeguard against it.
                if (tmDecaySettings.ErfmTMRxDeFrqMask.AsInt == 0)
                {
                    return TMSettings.TRxFrqMask.fmHz220;
                }
                return (TMSettings.TRxFrqMask)tmDecaySettings.ErfmTMRxDeFrqMask.AsInt;
            }
            set
            {
                tmDecaySettings.ErfmTMRxDeFrqMask.AsInt = (int)value;
            }
        }

        /// <summary>
        /// Unlike the decay mask, a stored 0 here is returned as it is, cast to TRxFrqMask.
        /// </summary>
        public TMSettings.TRxFrqMask erfmTMRxScrFrqMask
        {
            get
            {
                return (TMSettings.TRxFrqMask)tmTympSettings.ErfmTMRxScrFrqMask.AsInt;
            }
            set
            {
                tmTympSettings.ErfmTMRxScrFrqMask.AsInt = (int)value;
            }
        }

        /// <summary>
        /// Forwards to tmETFPSettings, so ETFPSettings must be assigned first.
        /// </summary>
        public TMSettings.TETFPXScale eexsTMEtfpXAxisScale
        {
            get
            {
                return tmETFPSettings.EexsTMEtfpXAxisScale;
            }
            set
            {
                tmETFPSettings.EexsTMEtfpXAxisScale = value;
            }
        }

        #endregion
        #region used by ServiceClient

        #region Installed devices
        /// <summary>
        /// The installed-device members each pass their arguments straight to
        /// SettingsManager.ConfigurationSettings. Ref and out parameters are filled by that call
        /// and not by this class, and all of them are virtual, so a subclass can redirect them.
        /// </summary>
        public virtual void GetNoOfInstalledDevices(ref int number)
        {
            SettingsManager.ConfigurationSettings.GetNoOfInstalledDevices(ref number);
        }

        public virtual void RemoveInstalledDevice(string device)
        {
            SettingsManager.ConfigurationSettings.RemoveInstalledDevice(device);
        }

        public virtual void AddInstalledDevice(TInstalledDevice device)
        {
            SettingsManager.ConfigurationSettings.AddInstalledDevice(device);
        }

        public virtual void SetInstalledDeviceInfo(TInstalledDevice device)
        {
            SettingsManager.ConfigurationSettings.SetInstalledDeviceInfo(device);
        }

        /// <summary>
        /// The device is passed by ref, so the configuration call can both read the caller's value
        /// and replace it with the stored device information.
        /// </summary>
        public virtual void GetInstalledDeviceInfo(ref TInstalledDevice device)
        {
            SettingsManager.ConfigurationSettings.GetInstalledDeviceInfo(ref device);
        }

        /// <summary>
        /// Forwards the index unchanged; the out string is whatever the configuration settings
        /// return for that index.
        /// </summary>
        public virtual void GetPortDescription(out string description, ushort index)
        {
            SettingsManager.ConfigurationSettings.GetPortDescription(out description, index);
        }
        #endregion
        /// <summary>
        /// Window state is kept on the general settings object; both out values and the rectangle
        /// come from that object's own GetWindowState.
        /// </summary>
        public virtual void GetWindowState(out bool var1, out tagRECT rect, out bool var2)
        {
            generalSettings.GetWindowState(out var1, out rect, out var2);
        }

        /// <summary>
        /// Stores the rectangle and flag on the general settings object; the stored values are
        /// later returned by GetWindowState.
        /// </summary>
        public virtual void PutWindowState(tagRECT rect, bool var1)
        {
            generalSettings.PutWindowState(rect, var1);
        }

        /// <summary>
        /// The count is written into the caller's variable by the tymp settings object; it bounds
        /// the indexes valid for GetNormRegion.
        /// </summary>
        public virtual void GetNoOfNormRegions(ref int number)
        {
            tmTympSettings.GetNoOfNormRegions(ref number);
        }

        /// <summary>
        /// Returns the norm region at the given index from the tymp settings object.
        /// </summary>
        public virtual void GetNormRegion(uint number, out TMSettings.TNormRegion normRegion)
        {
            tmTympSettings.GetNormRegion(number, out normRegion);
        }

        public virtual void WriteDWORD(string Key, string name, uint value)
        {
        }

        public virtual void ReadDWORD(string Key, string name, out uint val)
        {
            val = 3;
        }

        public virtual void WriteBSTR(string Key, string name, string val)
        {
        }

        public virtual void ReadBSTR(string Key, string name, out string val)
        {
            val = "Don't call this method";
        }

      
        /// <summary>
        /// Reads and writes ResolveSynchronization on the shared configuration on every access, so
        /// no copy is held here and changes made elsewhere are seen at once.
        /// </summary>
        public virtual int ResolveSync
        {
            get
            {
                return SettingsManager.ConfigurationSettings.ResolveSynchronization;
            }
            set
            {
                SettingsManager.ConfigurationSettings.ResolveSynchronization = value;
            }
        }


        #endregion

    #endregion
    }
}
