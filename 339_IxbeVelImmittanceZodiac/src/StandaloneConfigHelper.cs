/*
 * Copies device configuration blocks between a Zodiac device and an XML file. Export asks the
 * device to copy each listed GUID block into DDR memory, waits for its reply event to learn the
 * block length, downloads the bytes and stores them behind a four-byte length, then writes the
 * file with a checksum. Import reads such a file, switches the device to STATE 3, uploads each
 * block through DDR, has the device program it into its GUID, and finally sends a software reset.
 * The version helpers pad the application version written into the export header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NorsaVel.GenericXmlSerializer;
using IxbeVel.Immittance.Zodiac.Commands;
using IxbeVel.Immittance.Zodiac.Interface;

namespace IxbeVel.Immittance.Zodiac
{
    internal static class StandaloneConfigHelper
    {
        private const int defaultTimeOut = 1000;
        private const string CMD_READ_GUID = "READFGUIDTODDR";

        /// <summary>
        /// _guids and _desc are parallel lists matched by index, so both must keep the same length
        /// and order.
        /// </summary>
        private static IList<string> _guids = new List<string>()
        {
            {"0x48000000"},
            {"0x49000000"},
            {"0x49000001"},
            {"0x49000002"},
            {"0x49000003"},
            {"0x49000004"},
            {"0x49000005"},
            {"0x4A000000"},

        };
        private static IList<string> _desc = new List<string>()
        {
            {"PROTOCOL_MANAGER"},
            {"PROTOCOL_PROFILE_CURRENT_SETTINGS"},
            {"PROTOCOL_PROFILE_ADULT"},
            {"PROTOCOL_PROFILE_PEDIATRIC"},
            {"PROTOCOL_PROFILE_INFANT"},
            {"PROTOCOL_PROFILE_PROTOCOL_1"},
            {"PROTOCOL_PROFILE_PROTOCOL_2"},
            {"DEVICE_SETTINGS"}
        };

        /// <summary>
        /// Nothing is rolled back: an exception partway leaves earlier blocks already programmed,
        /// and no SWRESET is sent. The SWRESET acknowledgement is not checked.
        /// </summary>
        public static void ImportConfiguration(ZodiacDevice dev, string filePath)
        {
            var config = GenericXmlSerializer.XmlFileToObject<StandaloneConfig>(filePath);

            // goto config state
            if ( !dev.ExecuteTextAck("STATE 3", defaultTimeOut))
            {
                throw new Exception("StandaloneConfigHelper.ImportConfiguration failed to set STATE 3");
            }

            foreach (var field in config.Fields)
            {
                var dataWithLen = field.DataBytes;
                // decompose the data
                uint len = BitConverter.ToUInt32(dataWithLen, 0);
                // The bytes after the length prefix can be longer than len, because export
                // downloads a padded size. Only len is passed to PROGFGUIDFROMDDR.
                byte[] data = new byte[dataWithLen.Length - 4];
                Buffer.BlockCopy(dataWithLen, 4, data, 0, data.Length);

                // upload bytes through DDR
                if ( ! dev.DDRUpload("0", data))
                {
                    throw new Exception("StandaloneConfigHelper.ImportConfiguration failed: DDRUpload");
                }

                // load bytes into guid
                if ( ! dev.ExecuteTextAck($"PROGFGUIDFROMDDR {field.Guid} {len}", defaultTimeOut))
                {
                    throw new Exception("StandaloneConfigHelper.ImportConfiguration failed: PROGFGUIDFROMDDR");
                }

            }

            // do a SW-reset
            dev.ExecuteTextAck("SWRESET", defaultTimeOut);
        }

        public static void ExportConfiguration(ZodiacDevice dev, ValdaVan.Modules.Common.ApplicationInfo.Interface.IReleaseInfo applicationReleaseInfo, string filePath)
        {
            if ( !dev.IsConnected)
            {
                throw new Exception("StandaloneConfigHandler.ExportConfiguration says Not connected");
            }
                  
            // The header is filled from the device's hardware and device info and the caller's
            // release info. ExportDate is local time.
            StandaloneConfig conf = new StandaloneConfig()
                                    {
                                        ExportDate =  DateTime.Now,
                                        FirmwareVersion =  dev.HardwareInfo.FirmwareVersion.ToString(),
                                        SoftwareVersion = GetApplicationVersionVersionAsString(applicationReleaseInfo.ApplicationVersion),
                                        License =  dev.HardwareInfo.DeviceSegment,
                                        InstrumentType =  dev.HardwareInfo.DeviceInstrumentType,
                                        SerialNumber = dev.DeviceInfo.SerialNumber,
                                        Fields = new List<StandaloneConfigField>()
                                    };

            
            // iterate all guids
            for ( int guidIdx = 0; guidIdx < _guids.Count; guidIdx++)
            { 
                // For each block, the reply event is registered before the read command is sent
                // and is waited for after the command is acknowledged.
                string guid = _guids[guidIdx];
                string desc = _desc[guidIdx];

                // look for the response
                dev.LookoutForEvent(CMD_READ_GUID);
                // If the device refuses the read, the method throws and writes no file.
                if ( ! dev.ExecuteTextAck($"READFGUIDTODDR {guid}", defaultTimeOut))
                {
                    throw new Exception("ExportConfiguration failed: READFGUIDTODDR");
                }

                string ret;
                // block and wait 1000ms
                if (!dev.WaitForEvent(CMD_READ_GUID, out ret, defaultTimeOut))
                {
                    throw new Exception("READFGUIDTODDR timeout");
                }

                // parse the string the retrieve the returned length
                uint len = uint.Parse(NorsaVel.Devices.ZodiacRaw.FwStringParser.SplitQuoted(ret, true)[1]);

                // The length is the second quoted field of the reply. The download size rounds it
                // up and always adds padding: 10 becomes 12, and 8 also becomes 12, because an
                // exact multiple of four still gains four bytes.
                if (len > 0)
                {
                    // store the length in little endian
                    byte[] dataLenBytes = BitConverter.GetBytes(len);

                    // round the length up to the next multiple of four
                    uint len4 = (len/4 + 1)*4;
                    byte[] data;

                    // get memory from DDR
                    if ( dev.DDRDownload((int)len4, "0", out data))
                    {
                        // insert the length and store the actual data
                        byte[] dataWithLen = new byte[data.Length + 4];
                        // The stored layout is the length followed by the padded data, which
                        // import splits again.
                        Buffer.BlockCopy(dataLenBytes, 0, dataWithLen, 0, 4);
                        Buffer.BlockCopy(data, 0, dataWithLen, 4, data.Length);
                        conf.Fields.Add(new StandaloneConfigField(guid, desc, dataWithLen));
                    }
                    else
                    {
                        throw new Exception("ExportConfiguration failed, could not get DDR ram data");
                    }
                }

                else
                {
                    // not sure what happens if length is 0. Assume an error
                    throw new Exception("ExportConfiguration failed, length is 0");
                }
            }

            // The checksum is computed only after every field has been added.
            conf.Checksum = conf.CalcChecksum();

            GenericXmlSerializer.ObjectToXmlFile(conf, filePath);
        }


        public static string FormatVersion(string text)
        {
            const char dot = '.';
            const int last = 2;

            var formatted = text.Split(dot);

            if (formatted.Length == 3)
            {
                string major = formatted[0];
                string minor = FormatString(formatted[1]);

                string buildMajor = "";
                string buildMinor = "";

                if (formatted[2].Length <= last)
                {
                    buildMajor = "00";
                    buildMinor = FormatString(formatted[2]);
                }
                else
                {
                    buildMajor = FormatString(formatted[2].Remove(formatted[2].Length - last));
                    buildMinor = FormatString(formatted[2].Substring(formatted[2].Length - last));
                }

                return major + dot + minor + dot + buildMajor + dot + buildMinor; ;
            }

            return text;
        }

        /// <summary>
        /// Pads a single character to two with a leading zero; empty or longer strings pass
        /// through.
        /// </summary>
        private static string FormatString(string text)
        {
            const int length = 1;
            const string zero = "0";
            return (text.Length == length)
                       ? zero + text
                       : text;
        }

        /// <summary>
        /// Version.ToString gives two to four parts depending on how the Version was built, and
        /// only the three-part form is reformatted.
        /// </summary>
        public static string GetApplicationVersionVersionAsString(Version version)
        {
            return FormatVersion(version.ToString());
        }

    }
}
