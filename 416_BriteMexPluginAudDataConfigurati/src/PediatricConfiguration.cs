/*
 * Stores the pediatric test options: the VRA device choice and five on/off flags. Every property
 * setter stores its value and raises OptionsChanged with PediatricConfigurationChanged, even when
 * the value is unchanged. Initialize copies all six values from another instance straight into the
 * fields and raises nothing.
 */
using System;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    [Serializable]
    public class PediatricConfiguration
    {
        /// <summary>
        /// Applied in the constructor through the VraDevice setter. The event raised there reaches
        /// no one, since no handler can be attached before construction ends.
        /// </summary>
        const VraDeviceType VraDeviceDefault = VraDeviceType.Fish;

        private VraDeviceType vraDevice;
        private bool enableCenterDevice;
        private bool enable6kHz;
        /// <summary>
        /// EnableSdt and both store options start true; EnableCenterDevice and Enable6kHz start
        /// false.
        /// </summary>
        private bool enableSdt = true;
        private bool storeUnmaskedSfAsUnspecifiedEar = true;
        private bool storeUnmaskedBcAsUnspecifiedEar = true;

        public PediatricConfiguration ()
        {
            VraDevice = VraDeviceDefault;
        }

        public event EventHandler OptionsChanged;
        /// <summary>
        /// Keeps the caller's sender but replaces the arguments with the
        /// PediatricConfigurationChanged notification.
        /// </summary>
        private void OnOptionsChanged(object sender, EventArgs e)
        {
            if (OptionsChanged != null)
            {
                OptionsChanged(sender, new EventArgs<ConfigNotificationID>(ConfigNotificationID.PediatricConfigurationChanged));
            }
        }
        
        public VraDeviceType VraDevice
        {
            get { return vraDevice; }
            set
            {
                // Fw01 and Fw02 are stored as SylviaLeftFw01 and SylviaLeftFw02, so the getter
                // never returns Fw01 or Fw02 after a set. Other values are kept as given.
                switch (value)
                {
                    case VraDeviceType.Fw01:
                        vraDevice = VraDeviceType.SylviaLeftFw01;
                        break;
                    case VraDeviceType.Fw02:
                        vraDevice = VraDeviceType.SylviaLeftFw02;
                        break;
                    default:
                        vraDevice = value;
                        break;
                }
                // Always refresh, even if setting is the same
                OnOptionsChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Derived from VraDevice and left out of XML serialization. It is true for SylviaLeftFw01,
        /// SylviaRightFw01 and Kermit, so setting Fw01 makes it true, while Fw02 maps to
        /// SylviaLeftFw02 and gives false.
        /// </summary>
        [XmlIgnore]
        public bool IsVraDeviceAnimatronic
        {
            get
            {
                switch (VraDevice)
                {
                    case VraDeviceType.SylviaLeftFw01:
                    case VraDeviceType.SylviaRightFw01:
                    case VraDeviceType.Kermit:
                        return true;
                }
                return false;
            }
        }
        

        public bool EnableCenterDevice
        {
            get { return enableCenterDevice; }
            set
            {
                enableCenterDevice = value;
                OnOptionsChanged(this, new EventArgs());
            }
        }

        public bool EnableSdt
        {
            get { return enableSdt; }
            set
            {
                enableSdt = value;
                OnOptionsChanged(this, new EventArgs());
            }
        }

         public bool Enable6kHz
        {
            get { return enable6kHz; }
            set
            {
                 enable6kHz = value;
                 OnOptionsChanged(this, new EventArgs());
            }
        }

        public bool StoreUnmaskedSfAsUnspecifiedEar
        {
            get { return storeUnmaskedSfAsUnspecifiedEar; }
            set
            {
                storeUnmaskedSfAsUnspecifiedEar = value;
                OnOptionsChanged(this, new EventArgs());
            }
        }
        
        public bool StoreUnmaskedBcAsUnspecifiedEar
        {
            get { return storeUnmaskedBcAsUnspecifiedEar; }
            set
            {
                storeUnmaskedBcAsUnspecifiedEar = value;
                OnOptionsChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Writes the fields directly, so no OptionsChanged is raised and callers must notify
        /// listeners themselves if that is needed. The device is read through the source's getter,
        /// where its setter has already mapped it. A null argument throws.
        /// </summary>
        public void Initialize(PediatricConfiguration initialObject)
        {
            vraDevice = initialObject.VraDevice;
            enableCenterDevice = initialObject.EnableCenterDevice;
            enableSdt = initialObject.EnableSdt;
            enable6kHz = initialObject.Enable6kHz;
            storeUnmaskedSfAsUnspecifiedEar = initialObject.StoreUnmaskedSfAsUnspecifiedEar;
            storeUnmaskedBcAsUnspecifiedEar = initialObject.StoreUnmaskedBcAsUnspecifiedEar;
        }
    }
}
