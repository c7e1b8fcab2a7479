/*
 * Normalizes and compares device name strings by grouping aliases and demo names into device
 * families. GetRealDeviceName and GetDeviceNameForOldenburg both fold a name into one
 * representative of its family, but they differ: the Oldenburg variant returns "Aurical" rather
 * than "AURICAL Aud" for that family and leaves the two Dragonfly names as they are. Equals
 * compares two names by family membership, and IsEasyPanelAvailable tests for the Astera family.
 * All matching is exact and case-sensitive.
 */
namespace BriteMex.Plugin.Aud
{
    public static class DeviceNameUtil
    {
        public const string AuricalAud = "AURICAL Aud";
        public const string Aurical = "Aurical";
        public const string Alligator = "Alligator";
        public const string Astera = "Astera";
        public const string Dragonfly = "Jaltatec Cyrotia A450";

        /// <summary>
        /// Plain Demo belongs to no family: the mapping methods return it unchanged, and Equals
        /// matches it only against itself.
        /// </summary>
        public const string Demo = "Demo";
        public const string T1Demo = "T1 Demo";
        public const string T2Demo = "T2 Demo";
        public const string DragonflyDemo = "Jaltatec Cyrotia A450 Demo";

        //some other devices
        public const string Manual = "Manual";
        public const string Sparc = "Sparc";

        public const string Itera = "Itera";
        public const string Xeta = "Xeta";

        public const string NoDevice = "NoDevice";

        /// <summary>
        /// Names outside every listed family, null included, fall through to default and come back
        /// unchanged. For example, "T1 Demo" gives "Astera", "Sparc" gives "AURICAL Aud", and
        /// "Xeta" gives "Xeta".
        /// </summary>
        public static string GetRealDeviceName(this string deviceName)
        {
            switch (deviceName)
            {
                case Alligator:
                case Astera:
                case T1Demo:
                    return Astera;
                case Aurical:
                case AuricalAud:
                case Sparc:
                case T2Demo:
                    return AuricalAud;
                case Dragonfly:
                case DragonflyDemo:
                    return Dragonfly;
                default:
                    return deviceName;
            }
        }

        /// <summary>
        /// For example, "T2 Demo" gives "Aurical" here but "AURICAL Aud" from GetRealDeviceName,
        /// and DragonflyDemo is returned as is instead of being folded into Dragonfly.
        /// </summary>
        public static string GetDeviceNameForOldenburg(this string deviceName)
        {
            switch (deviceName)
            {
                case Alligator:
                case Astera:
                case T1Demo:
                    return Astera;
                case Aurical:
                case AuricalAud:
                case Sparc:
                case T2Demo:
                    return Aurical;
                default:
                    return deviceName;
            }
        }

        public static bool Equals(string deviceName1, string deviceName2)
        {
            // Null and empty count as the same: two missing names are equal, while one missing and
            // one present are not.
            if (string.IsNullOrEmpty(deviceName1))
            {
                return string.IsNullOrEmpty(deviceName2);
            }
            else
            {
                if (string.IsNullOrEmpty(deviceName2))
                {
                    return false;
                }
            }

            switch (deviceName1)
            {
                case Alligator:
                case Astera:
                case T1Demo:
                    return deviceName2.Equals(Alligator) || deviceName2.Equals(Astera) || deviceName2.Equals(T1Demo);

                case Demo:
                    return deviceName2.Equals(Demo);

                case Sparc:
                case AuricalAud:
                case T2Demo:
                case Aurical:
                    return deviceName2.Equals(Sparc) || deviceName2.Equals(AuricalAud) || deviceName2.Equals(Aurical) || deviceName2.Equals(T2Demo);

                case Dragonfly:
                case DragonflyDemo:
                    return deviceName2.Equals(Dragonfly) || deviceName2.Equals(DragonflyDemo);

                case Itera:
                    return deviceName2.Equals(Itera);

                case Manual:
                    return deviceName2.Equals(Manual);

                case Xeta:
                    return deviceName2.Equals(Xeta);

                case NoDevice:
                    return deviceName2.Equals(NoDevice);

                // A name not listed in a case above is never equal to anything, not even to an
                // identical string, so a new device name needs its own case here.
                default:
                    return false;
            }
        }

        /// <summary>
        /// True only for the three exact names of the Astera family; any other spelling or casing
        /// gives false.
        /// </summary>
        public static bool IsEasyPanelAvailable(string deviceName)
        {
            return (deviceName == Alligator || deviceName == Astera || deviceName == T1Demo);
        }
    }
}
