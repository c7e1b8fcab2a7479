#region Using Directives

using System;
using System.Collections.Generic;
using System.Reflection;

using BriteMex.Plugin.Immittance.LegacyImporter;
using BriteMex.Plugin.Immittance.Data;
using BriteMex.Plugin.Immittance.Data.DeviceTypes;

#endregion

namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
    public class LegacySettingsImporter
    {
        [CLSCompliant(false)]
        public static void Import( string toPath, LocalSettingsFacade lsf )
        {
            // The measurement settings are imported to the path first; the local settings are read
            // and applied afterwards.
            Reader.ImportMeasurementSettings( toPath );
            ICollection<ILocalSettingsElement> localSettingorsElements = Reader.ImportLocalSettings();
            ParseLocalSettingsElements( lsf, localSettingorsElements );
        }

        [CLSCompliant( false )]
        public static void Import( ConfigurationSettings cs )
        {
            // The result lists the devices; a SelectedCOMPort element may appear among them.
            ICollection<ILocalSettingsElement> localSettingorsElements = Reader.ImportDevices();
            ParseDevicesElements( cs, localSettingorsElements );
        }

        /// <summary>
        /// Unknown names pass through unchanged and are then matched directly against the facade's
        /// properties.
        /// </summary>
        static string TranslatePropertyName( string name )
        {
            // Local settings property names are sometimes changed to fit Immittance
            // data structures, to reflect the change these names are translated to match
            // Local Setting Facade properties.
            switch ( name )
            {
                case "MultipleCurves": return "bMultipleCurves";
                case "RxDeFrqMask": return "erfmTMRxDeFrqMask";
                case "RxDyYAxisScale": return "eryscTMRxDyYAxisScale";
                case "RxDyYAxisUnit": return "eryuTMRxDyYAxisUnit";
                case "RxScrTblFrqMask": return "erfmTMRxScrFrqMask";
                case "RxThrFrqMask": return "erfmTMRxThrFrqMask";
                case "RxThrYAxisUnit": return "eryuTMRxThrYAxisUnit";
                case "RxYSCale": return "eryscTMRxThrYAxisScale";
                case "ShowTympCurveNormalized": return "bShowTympCurveNormalized";
                case "TympShowNormData": return "bTMTympShowNormData";
                case "TympYUnit": return "TMTympYAxisUnit";

                default: return name;
            }
        }

        static void ParseLocalSettingsElements( LocalSettingsFacade lsf, ICollection<ILocalSettingsElement> lse )
        {
            Type lsfType = typeof(LocalSettingsFacade);
            foreach ( ILocalSettingsElement element in lse )
            {
                string localSettingsElementName = TranslatePropertyName(element.Name);

                // A property that is not public, or whose translated name does not exist, is
                // silently skipped.
                PropertyInfo pi = lsfType.GetProperty( localSettingsElementName );

                // If pi is null the facade has no property with that name.
                if ( pi != null )
                {
                    SetPropertyValue( lsf, element, pi );
                }
            }
        }

        static void ParseDevicesElements( ConfigurationSettings cs, ICollection<ILocalSettingsElement> lse )
        {
            // A device is marked selected only if SelectedCOMPort comes before it in the
            // collection; a later entry never selects devices already added.
            string selectedCOMPort = "None";
            // Iterate over all local settings elements retrieved from LocalSettings.dat, 
            foreach ( ILocalSettingsElement element in lse )
            {
                // Getting the selected COM port requires a special handling, 
                // the rest of the settings concerns the devices, 
                // and will be added to the "list" of devices
                // DeviceConfiguration.KnownDevices
                if ( element.Name == "SelectedCOMPort" )
                {
                    // The as cast yields null for a value that is not a string, and then no device
                    // matches.
                    selectedCOMPort = element.Value as string;
                }
                else
                {
                    DeviceInfo di = CreateDeviceInfo( cs, element );
                    // if we did create a device and it is not already known, add it to the collection
                    if ( di != null && !IsKnownDevise( cs, di ) )
                    {
                        cs.DeviceConfiguration.KnownDevices.Add( di );
                        // if the device was selected, then note this in the configuration
                        if ( selectedCOMPort == di.ComPort )
                        {
                            cs.DeviceConfiguration.SelectedDevice = di;
                        }
                    }
                }
            }
        }

        static bool IsKnownDevise( ConfigurationSettings cs, DeviceInfo di )
        {
            foreach ( DeviceInfo kd in cs.DeviceConfiguration.KnownDevices )
            {
                // Any single matching field counts as known; for example, the same name on a
                // different port is still treated as a duplicate.
                if ( kd.ComPort == di.ComPort )
                {
                    return true;
                }
                if ( kd.Name == di.Name )
                {
                    return true;
                }
                // Devices created here take their name and friendly name from the same value, so
                // this usually mirrors the name check.
                if ( kd.BluetoothFriendlyName == di.BluetoothFriendlyName )
                {
                    return true;
                }
            }
            return false;
        }

        static DeviceInfo CreateDeviceInfo( ConfigurationSettings configurationSettings, ILocalSettingsElement settingsElement )
        {
            // Only nested element collections describe a device; scalar elements yield null.
            if ( settingsElement.Value is ICollection<ILocalSettingsElement> )
            {
                ICollection<ILocalSettingsElement> localSettings = settingsElement.Value as ICollection<ILocalSettingsElement>;

                // Filter out the demo
                if ( settingsElement.Name.Equals( "DEMO" ) )
                {
                    return null;
                }

                // Skips the entry for the port of the currently selected device, which is the demo
                // after construction.
                if ( configurationSettings.DeviceConfiguration.SelectedDevice.ComPort == settingsElement.Name )
                {
                    return null;
                }

                // create the device info
                DeviceInfo di = new DeviceInfo();

                // the settings element name is the com port
                di.ComPort = settingsElement.Name;

                // iterate all local settings and setup the device
                foreach ( ILocalSettingsElement localElement in localSettings )
                {
                    switch ( localElement.Name )
                    {
                        case "FriendlyName":
                            // The friendly name serves both as the Bluetooth name and as the
                            // display name.
                            di.BluetoothFriendlyName = localElement.Value as string;
                            di.Name = localElement.Value as string;
                            break;
                        case "SerialNo":
                            di.SerialNumber = localElement.Value as string;
                            break;
                    }
                }

                // Fields missing from the element stay at their DeviceInfo defaults.
                return di;
            }
            return null;
        }
        /// <summary>
        /// This method consider the type of the property 
        /// and passes it to the approperiate property setter method.
        /// </summary>
        /// <param name="lsf">Reference to the local settings instance 
        /// to which the new value should be applied.</param>
        /// <param name="e">The data containing property name 
        /// and value to be applied.</param>
        /// <param name="pi">Reference to the local settings property 
        /// that is set.</param>
        static void SetPropertyValue( LocalSettingsFacade lsf, ILocalSettingsElement e, PropertyInfo pi )
        {
            // Types other than bool, enum or int are ignored without notice.
            if ( pi.PropertyType == typeof( bool ) )
            {
                SetBooleanValue( lsf, e, pi );
            }
            else if ( pi.PropertyType.IsEnum )
            {
                SetEnumValue( lsf, e, pi );
            }
            else if ( pi.PropertyType == typeof( int ) )
            {
                SetInt32Value( lsf, e, pi );
            }
        }

        static void SetInt32Value( LocalSettingsFacade lsf, ILocalSettingsElement e, PropertyInfo pi )
        {
            // No conversion is done; a boxed value of another type makes SetValue throw
            // ArgumentException.
            pi.SetValue( lsf, e.Value, null );
        }

        static void SetEnumValue( LocalSettingsFacade lsf, ILocalSettingsElement e, PropertyInfo pi )
        {
            // Passed through as is, so the stored value must already be of the enum type or its
            // exact underlying boxed type.
            pi.SetValue( lsf, e.Value, null );
        }

        /// <summary>
        /// Set a boolean value
        /// The property might be in one of two formats, as an boolean or as string object
        /// The first one is updated through the local settings, while the second
        /// one is fetched from the settings XML file. Therefore, the value must be converted
        /// from a string into a boolean value.
        /// </summary>
        /// <param name="lsf">Reference to the local settings instance 
        /// to which the new value should be applied.</param>
        /// <param name="e">The data containing property name and value to be applied.</param>
        /// <param name="pi">Reference to the local settings property that is set.</param>
        static void SetBooleanValue( LocalSettingsFacade lsf, ILocalSettingsElement e, PropertyInfo pi )
        {
            // Convert.ToBoolean accepts a bool or the text "True"/"False" in any case; any other
            // text throws FormatException.
            pi.SetValue( lsf, Convert.ToBoolean( e.Value ), null );
        }
    }
}
