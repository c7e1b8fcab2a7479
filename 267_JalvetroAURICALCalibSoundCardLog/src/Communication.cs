/*
 * Talks to the AURICAL over the shared driver connection. Each setter builds a command and
 * executes it on the device, then writes the same value into the persisted configuration once
 * Execute returns. Each getter answers only from that configuration, so it reports what this class
 * last wrote or what was saved with the configuration, not the device's live state. The serial
 * number and license are the exceptions, read from the device. The microphone password lives in
 * the current user's registry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using BriteMex.Drivers;
using BriteMex.Plugin.Aud.Data;
using Jalvetro.AURICALCalibSoundCard.Logic.SignalProcessing;
using Microsoft.Win32;

namespace Jalvetro.AURICALCalibSoundCard.Logic
{
    /// <summary>
    /// The speaker-mode commands sent to the connected AURICAL (Connection.SparcDevice); speaker n is equalizer FFx n.
    /// The driver (420) has no command that reads the speaker mode settings back: what was last written is kept in
    /// the configuration (Kept, saved with it) and read from there.
    /// </summary>
    public static class Communication
    {
        private const string RoomTuneKey = @"Software\GN Jaltatec\ZalriVio\RoomTune";
        /// <summary>
        /// ReadLicenseFromDevice requests blocks 0 to 15 and appends each block's bytes in that
        /// order.
        /// </summary>
        private const int LicenseBlocks = 16;

        private static SparcAudDevice Device
        {
            get { return Connection.SparcDevice; }
        }

        private static PersistedConfiguration Kept
        {
            get { return Configuration.PersistedConfiguration; }
        }

        public static void Set_DeviceInSpkMode()
        {
            Device.Execute((IDeviceCommand)Device.GetService(typeof(ISetSpeakerModeCommand)));
        }

        public static void Disable_Calibration(SpeakerChannel spk)
        {
            Device.Execute(new WriteSpeakerModeEqValidCommand { FFx = (int)spk, valid = false });
            // Stored only after Execute returns, so if the command throws, the kept flag keeps its
            // previous value.
            Kept.EqValid[(int)spk] = false;
        }

        public static void Set_EQscaling(SpeakerChannel spk, double scaling_dB)
        {
            // Math.Round rounds halves to even, so 2.5 dB is sent as 2 and 3.5 dB as 4. The
            // scaling is not kept in the configuration.
            Device.Execute(new WriteSpeakerModeEqMiscCommand { FFx = (int)spk, EqScaling = (int)Math.Round(scaling_dB) });
        }

        /// <summary>
        /// Sends the coefficients in Common.Npackets packets of Common.NcoeffOnLine (the last one padded with 0),
        /// stores them and marks the equalizer valid.
        /// </summary>
        public static void WriteEQcoeffToDevice(SpeakerChannel spk, List<double> coefs)
        {
            for (int packet = 0; packet < Common.Npackets; packet++)
            {
                var values = new string[Common.NcoeffOnLine];
                for (int i = 0; i < values.Length; i++)
                {
                    // Gives the coefficient index for this slot; with NcoeffOnLine = 8, packet 2
                    // slot 3 carries coefs[19]. Coefficients past Npackets * NcoeffOnLine are
                    // never sent.
                    int n = packet * Common.NcoeffOnLine + i;
                    // Invariant culture keeps a dot as the decimal separator whatever the locale,
                    // so 0.5 is sent as 0.5 and never as 0,5.
                    values[i] = (n < coefs.Count ? coefs[n] : 0).ToString(CultureInfo.InvariantCulture);
                }
                Device.Execute(new DownloadSpeakerEqCommand { FFx = (int)spk, PacketNo = packet, Coefficients = values });
            }
            // The data commit follows all packets and precedes the valid flag, so the equalizer is
            // marked valid only after its coefficients are sent.
            Device.Execute(new WriteSpeakerModeEqDataCommand { FFx = (int)spk });
            Device.Execute(new WriteSpeakerModeEqValidCommand { FFx = (int)spk, valid = true });
            Kept.EqValid[(int)spk] = true;
        }

        public static void Set_CalibDateTime()
        {
            // Uses local time in the invariant general format MM/dd/yyyy HH:mm:ss. The same string
            // goes to the device and to the configuration.
            string date = DateTime.Now.ToString(CultureInfo.InvariantCulture);
            Device.Execute(new WriteSpeakerModeEqDateCommand { Date = date });
            Kept.CalibDateTime = date;
        }

        public static void Set_MicOffset(double offset_dB)
        {
            var command = new WriteSpeakerTalkBackMicOffsetCommand { Offset = (int)Math.Round(offset_dB), Date = DateTime.Now.ToString(CultureInfo.InvariantCulture) };
            Device.Execute(command);
            // The rounded value is kept, so Set_MicOffset(1.4) makes Get_MicOffset return 1.
            Kept.MicOffset = command.Offset;
            Kept.MicCalibDate = command.Date;
        }

        public static void Set_SpkConfigInDevice(SpeakerConfig config)
        {
            // Built-in PMM gives mono without line out, and spk_1_2_lineOut gives stereo with line
            // out. Every other value, None included, gives stereo without line out.
            Device.Execute(new WriteSpeakerModeOutputConfigCommand { StereoMode = config != SpeakerConfig.spk_PMM_builtIn, LineOut = config == SpeakerConfig.spk_1_2_lineOut });
            Kept.SpeakerConfig = config;
        }

        public static bool ReadLicenseFromDevice(out byte[] license)
        {
            license = null;
            if (!Device.Connected)
                return false;
            // One command object is reused for all blocks; only BlockNo changes between
            // executions.
            var command = (IReadLicenseDataCommand)Device.GetService(typeof(IReadLicenseDataCommand));
            var data = new List<byte>();
            for (int block = 0; block < LicenseBlocks; block++)
            {
                command.BlockNo = block;
                Device.Execute(command);
                data.AddRange(command.LicenseData);
            }
            license = data.ToArray();
            return true;
        }

        public static long GetSerialNumber()
        {
            // -1 stands for no connected device.
            return Device.Connected ? Device.DeviceInfo.SerialNumber : -1;
        }

        public static SpeakerConfig Get_SpkConfigFromDevice()
        {
            return Kept.SpeakerConfig;
        }

        /// <summary>The PMM set-up equalizes speaker 1 (for both outputs), the others speakers 1 and 2.</summary>
        public static EQstatus Get_CalibStateFromDevice()
        {
            bool spk1 = Kept.EqValid[(int)SpeakerChannel.Speaker_1], spk2 = Kept.EqValid[(int)SpeakerChannel.Speaker_2];
            switch (Kept.SpeakerConfig)
            {
                case SpeakerConfig.None:
                    return EQstatus.None;
                case SpeakerConfig.spk_PMM_builtIn:
                    return spk1 ? EQstatus.Spk_PMM_ValidEQ : EQstatus.Spk_PMM_NoEQ;
                default:
                    // For example, with EqValid true for speaker 1 and false for speaker 2, a
                    // two-speaker setup gives Spk_1_ValidEQ_Spk_2_NoEQ.
                    return spk1 ? (spk2 ? EQstatus.Spk_1_2_ValidEQ : EQstatus.Spk_1_ValidEQ_Spk_2_NoEQ)
                                : (spk2 ? EQstatus.Spk_1_NoEQ_Spk_2_ValidEQ : EQstatus.Spk_1_2_NoEQ);
            }
        }

        public static string Get_CalibDateTime()
        {
            return Kept.CalibDateTime;
        }

        public static double Get_MicOffset()
        {
            return Kept.MicOffset;
        }

        public static string Get_MicCalibDate()
        {
            return Kept.MicCalibDate;
        }

        /// <summary>The microphone calibration password, kept in the registry; empty before the first calibration.</summary>
        public static string Get_MicCalibPassword()
        {
            // A missing key and a missing value both yield an empty string.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RoomTuneKey))
                return key == null ? "" : (string)key.GetValue("MicPassword", "");
        }

        public static void Set_MicCalibPassword(string password)
        {
            // CreateSubKey opens the key for writing and creates it first if it is absent.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RoomTuneKey))
                key.SetValue("MicPassword", password);
        }
    }
}
