/*
 * Talks to a USB camera through two native libraries. A register library handles the 300M1 light,
 * heater, button and cradle bits, and a Cam300 library has 32- and 64-bit entry points, one set of
 * which is chosen and cached. The static constructor sets the DLL search directory before any
 * native call resolves. Register access shares one lock and an initialized flag: InitAlc sets the
 * flag and UnInitAlc clears it, while ReadFromAlc and WriteToAlc initialize on demand under the
 * lock. Bit helpers decode the single two-byte value at address 32 and encode light and heat
 * changes into it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using DirectShowLib;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.Utility;

namespace BriteMex.Drivers.OTOcamJalvetro
{
    public static class DeviceUtil
    {
        /// <summary>
        /// Guards every ALC call and alcInitialized; C# locks are reentrant, so ReadFromAlc can
        /// call InitAlc while already holding this lock.
        /// </summary>
        private static readonly object alcLocker = new object();
        /// <summary>
        /// True between a successful InitAlc and a successful UnInitAlc; lets repeated InitAlc
        /// calls return at once without touching the native library.
        /// </summary>
        private static bool alcInitialized;

        /// <summary>
        /// Register address read and written with a two-byte length; the constants after it are
        /// single-bit masks within that register's value.
        /// </summary>
        private const ushort _300M1_ADDRESS = 32;
        private const ushort _300M1__HEATER = 2;
        private const ushort _300M1_RIGHT_EAR = 8;
        private const ushort _300M1_LEFT_EAR = 32;
        private const ushort _300M1_LIGHT = 64;
        private const ushort _300M1_CRADLE = 32768;

        /// <summary>
        /// Cached result of ShouldWeUse64bitMethods, valid only while haveDevicesBeenEnumerated is
        /// true.
        /// </summary>
        private static bool shouldWeUse64bitMethods;
        /// <summary>
        /// Cleared by Init300dll on a nonzero result so the next call makes the choice again.
        /// </summary>
        private static bool haveDevicesBeenEnumerated;

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetDllDirectory(string lpPathName);

        [DllImport("ACamDll.dll")]
        private static extern int ALC_Initialization();

        [DllImport("ACamDll.dll")]
        private static extern bool ALC_UnInitialization();

        [DllImport("ACamDll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool ALC_ProcReadFromISP(ushort wAddr, ushort length, ref IntPtr pValue);

        [DllImport("ACamDll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool ALC_ProcWriteToISP(ushort wAddr, ushort length, ref IntPtr pValue);

        [DllImport("BriteMex.Drivers.OTOcamJalvetro.Cam300.dll", EntryPoint = "?Init300dll@Cam300@@QAEHXZ")]
        private static extern int Init300dll_32bit();

        [DllImport("BriteMex.Drivers.OTOcamJalvetro.Cam300.dll", EntryPoint = "?Init300dll@Cam300_64bit@@QAEHXZ")]
        private static extern int Init300dll_64bit();

        [DllImport("BriteMex.Drivers.OTOcamJalvetro.Cam300.dll", EntryPoint = "?GetButtonState@Cam300@@QAEHXZ")]
        private static extern int ReadButtonState300dll_32bit();

        [DllImport("BriteMex.Drivers.OTOcamJalvetro.Cam300.dll", EntryPoint = "?GetButtonState@Cam300_64bit@@QAEHXZ")]
        private static extern int ReadButtonState300dll_64bit();

        [DllImport("BriteMex.Drivers.OTOcamJalvetro.Cam300.dll", EntryPoint = "?ReadRegisterZero@Cam300_64bit@@QAEHXZ")]
        private static extern int ReadRegisterZero300dll_64bit();

        /// <summary>
        /// Runs before any member is used, so the search directory is set before the first call
        /// into ACamDll loads the library.
        /// </summary>
        static DeviceUtil()
        {
            SetSearchDirForACamDll();
        }

        public static bool IsOTOcam(DsDevice dev)
        {
            // Matches five vendor/product ID pairs as substrings of the device path; both halves
            // of one pair must appear in the path.
            string path = dev.DevicePath;
            return (path.Contains("pid_0300") && path.Contains("vid_0932"))
                || (path.Contains("pid_0408") && path.Contains("vid_05e1"))
                || (path.Contains("pid_0300") && path.Contains("vid_0c33"))
                || (path.Contains("pid_0302") && path.Contains("vid_0c33"))
                || (path.Contains("pid_0320") && path.Contains("vid_0c33"));
        }

        /// <summary>
        /// Sets or clears only the light (64) and heater (2) bits and keeps every other bit; e.g.
        /// read 0x0A with lightOn true and heatOn false gives 0x0A|0x40 = 0x4A, and clearing bit 2
        /// then gives 0x48.
        /// </summary>
        internal static int GetValueWrittenToCamera(int valueReadFromCamera, bool lightOn, bool heatOn)
        {
            int value = lightOn ? valueReadFromCamera | _300M1_LIGHT : valueReadFromCamera & ~_300M1_LIGHT;
            return heatOn ? value | _300M1__HEATER : value & ~_300M1__HEATER;
        }

        /// <summary>
        /// Treats a read as plausible only if the low byte is nonzero and bits 8 to 11 are all
        /// zero; e.g. 0x28 passes, but 0x128 fails because 0x128 &amp; 0xF00 = 0x100.
        /// </summary>
        private static bool isValueSensible(int valueReadFromCamera)
        {
            bool lowByteSet = (valueReadFromCamera & 0xFF) != 0;
            bool middleBitsClear = (valueReadFromCamera & 0xF00) == 0;
            return lowByteSet & middleBitsClear;
        }

        /// <summary>
        /// A button counts as pressed when its bit is clear; e.g. 0x08 has the left-ear bit (32)
        /// clear and passes the sanity check, so it reports left pressed.
        /// </summary>
        internal static bool IsLeftButtonPressed(int valueReadFromCamera)
        {
            return (valueReadFromCamera & _300M1_LEFT_EAR) == 0 && isValueSensible(valueReadFromCamera);
        }

        internal static bool IsRightButtonPressed(int valueReadFromCamera)
        {
            return (valueReadFromCamera & _300M1_RIGHT_EAR) == 0 && isValueSensible(valueReadFromCamera);
        }

        /// <summary>
        /// The cradle bit (32768) lies outside the bits isValueSensible checks, so it never affects
        /// the sanity test.
        /// </summary>
        internal static bool IsCamInCradle(int valueReadFromCamera)
        {
            return (valueReadFromCamera & _300M1_CRADLE) == 0 && isValueSensible(valueReadFromCamera);
        }

        /// <summary>
        /// Returns null when the register can't be read; otherwise it decodes the cradle bit and
        /// releases ALC afterwards.
        /// </summary>
        internal static bool? IsCamInCradle()
        {
            int? value = ReadFromAlc();
            if (!value.HasValue)
            {
                OdsTrace.Instance.WriteError("IsCamInCradle says: ALC read failed. I''m out of here");
                return null;
            }
            bool inCradle = IsCamInCradle(value.Value);
            UnInitAlc();
            return inCradle;
        }

        /// <summary>
        /// Only the 300M1 state touches hardware. Disconnected returns 789 and 300M2 returns 0
        /// without any native call, while the two plain-300 states are treated as caller errors and
        /// throw with the full call stack attached.
        /// </summary>
        public static int SetLightAndHeat(bool lightOn, bool heatOn)
        {
            switch (OTOcamMonitor.Instance.CamConnectionState)
            {
                case OTOcamConnectionState.Disconnected:
                    return 789;
                case OTOcamConnectionState.Cam300Connected:
                case OTOcamConnectionState.Cam300StrangeConnected:
                    string message = string.Format("DeviceUtil.SetLightAndHeat says: I was called with bad connection was connection state.ConnectionState = {0}. lightOn = {1}. heatOn = {2}. ", OTOcamMonitor.Instance.CamConnectionState, lightOn, heatOn);
                    string callStack = OdsTrace.Instance.GetCompleteCallStack();
                    throw new ArgumentException(message + "Here's a dump of the stack trace leading up to this error: " + callStack);
                case OTOcamConnectionState.Cam300M1Connected:
                    return SetLightAndHeat300M1(lightOn, heatOn);
                case OTOcamConnectionState.Cam300M2Connected:
                    return 0;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Runs init, read, modify, write and uninit in that order. A result of 1234 means the
        /// value was written. It becomes 12340, or -6666 becomes -66660, when the final UnInitAlc
        /// fails. -42 is an init failure and -4848 is a read failure.
        /// </summary>
        private static int SetLightAndHeat300M1(bool lightOn, bool heatOn)
        {
            OdsTrace.Instance.WriteVerbose("SetLightAndHeat300M1 says hello. lightOn = " + lightOn + ". heatOn = " + heatOn);
            if (InitAlc() != AlcStatus.Success)
            {
                UnInitAlc();
                return -42;
            }
            // ReadFromAlc calls InitAlc again, but that returns at once here because the flag is
            // already set.
            int? value = ReadFromAlc();
            if (!value.HasValue)
            {
                return -4848;
            }
            if (WriteToAlc(GetValueWrittenToCamera(value.Value, lightOn, heatOn)) != AlcStatus.Success)
            {
                int failFactor = UnInitAlc() == AlcStatus.Success ? 1 : 10;
                return -6666 * failFactor;
            }
            int factor = UnInitAlc() == AlcStatus.Success ? 1 : 10;
            return 1234 * factor;
        }

        private static void SetSearchDirForACamDll()
        {
            SetDllDirectory(Path.Combine(InstalledInfo.BaseDirectory, "OTOcamDeliveries"));
        }

        /// <summary>
        /// Maps the native result codes: 0 is success, 1290 is device not found, 1291 is multiple
        /// devices, and anything else is unknown.
        /// </summary>
        internal static AlcStatus InitAlcWithoutLock()
        {
            int result = ALC_Initialization();
            if (result == 0)
                return AlcStatus.Success;
            if (result == 1290)
                return AlcStatus.DeviceNotFound;
            if (result == 1291)
                return AlcStatus.MultipleDevicesFound;
            return AlcStatus.UnknownError;
        }

        /// <summary>
        /// Retries up to 10 times with 50 ms pauses, so a persistent failure holds the lock for
        /// about half a second, and then reports the status from the last attempt.
        /// </summary>
        internal static AlcStatus InitAlc()
        {
            lock (alcLocker)
            {
                if (alcInitialized)
                    return AlcStatus.Success;

                int attempts = 0;
                bool success = false;
                AlcStatus lastError = AlcStatus.UnknownError;
                while (!success && attempts < 10)
                {
                    AlcStatus status = InitAlcWithoutLock();
                    success = status == AlcStatus.Success;
                    if (!success)
                    {
                        lastError = status;
                        attempts++;
                        Thread.Sleep(50);
                    }
                }
                if (success)
                {
                    alcInitialized = true;
                    return AlcStatus.Success;
                }
                return lastError;
            }
        }

        private static AlcStatus UnInitAlcWithoutLock()
        {
            return ALC_UnInitialization() ? AlcStatus.Success : AlcStatus.UnknownError;
        }

        /// <summary>
        /// Succeeds at once when nothing is initialized; on a native failure the flag stays set so
        /// a later call can retry the release.
        /// </summary>
        internal static AlcStatus UnInitAlc()
        {
            lock (alcLocker)
            {
                if (alcInitialized)
                {
                    AlcStatus status = UnInitAlcWithoutLock();
                    if (status != AlcStatus.Success)
                    {
                        OdsTrace.Instance.WriteWarning("ALC un-initialization failed: " + status);
                        return status;
                    }
                    alcInitialized = false;
                }
                return AlcStatus.Success;
            }
        }

        internal static int? ReadFromAlc()
        {
            IntPtr value = IntPtr.Zero;
            bool ok;
            lock (alcLocker)
            {
                // Initialization runs inside the same lock as the read, so another thread's
                // UnInitAlc cannot slip in between them.
                if (InitAlc() != AlcStatus.Success)
                    return null;
                ok = ALC_ProcReadFromISP(_300M1_ADDRESS, 2, ref value);
            }
            if (!ok)
                return null;
            // The native call fills the pointer-sized slot with the register contents, and only
            // its low 32 bits are returned.
            return value.ToInt32();
        }

        internal static AlcStatus WriteToAlc(int value)
        {
            bool ok;
            // The value travels in the pointer slot itself, passed by reference, in the same way
            // that ReadFromAlc receives data.
            IntPtr pValue = new IntPtr(value);
            lock (alcLocker)
            {
                InitAlc();
                ok = ALC_ProcWriteToISP(_300M1_ADDRESS, 2, ref pValue);
            }
            if (ok)
                OdsTrace.Instance.WriteVerbose("WriteToAlc says: Written to OTOcam: " + value.ToString("X"));
            else
                OdsTrace.Instance.WriteWarning("WriteToAlc says: Write to OTOcam failed!");
            return ok ? AlcStatus.Success : AlcStatus.UnknownError;
        }

        /// <summary>
        /// On a 64-bit OS this always picks the 64-bit entry points. On a 32-bit OS it picks them
        /// only when the enumerated device names include one specific driver file. The answer stays
        /// cached until Init300dll clears it.
        /// </summary>
        private static bool ShouldWeUse64bitMethods()
        {
            if (haveDevicesBeenEnumerated)
                return shouldWeUse64bitMethods;

            if (Environment.Is64BitOperatingSystem)
            {
                OdsTrace.Instance.WriteVerbose("ShouldWeUse64bitMethods says: 64 bit OS. Returning true.");
                haveDevicesBeenEnumerated = shouldWeUse64bitMethods = true;
                return true;
            }

            List<string> deviceNames = DeviceHelper.GetDeviceNames();
            if (deviceNames == null || deviceNames.Count == 0)
            {
                OdsTrace.Instance.WriteErrorAndFail("ShouldWeUse64bitMethod says: No device names found!");
            }
            bool isNewDriverInUse = deviceNames.Contains("Jaltatecstkflt.sys");
            OdsTrace.Instance.WriteVerbose("ShouldWeUse64bitMethods says: isNewDriverInUse = " + isNewDriverInUse + ". I'm returning this.");
            shouldWeUse64bitMethods = isNewDriverInUse;
            haveDevicesBeenEnumerated = true;
            return isNewDriverInUse;
        }

        /// <summary>
        /// A nonzero result clears the cache, so the next call repeats the OS and driver check.
        /// </summary>
        internal static int Init300dll()
        {
            int result = ShouldWeUse64bitMethods() ? Init300dll_64bit() : Init300dll_32bit();
            if (result != 0)
                haveDevicesBeenEnumerated = false;
            return result;
        }

        internal static int ReadButtonState300dll()
        {
            return ShouldWeUse64bitMethods() ? ReadButtonState300dll_64bit() : ReadButtonState300dll_32bit();
        }

        /// <summary>
        /// Reads the cached flag directly, so it logs only after ShouldWeUse64bitMethods has chosen
        /// the 64-bit path.
        /// </summary>
        internal static void LogRegisterZero()
        {
            if (!shouldWeUse64bitMethods)
                return;
            int registerZero = ReadRegisterZero300dll_64bit();
            OdsTrace.Instance.WriteVerbose("LogRegisterZero says: register zero = " + registerZero + ". (48 is bad. 49 is good.)");
        }

        /// <summary>
        /// Mask 2 is left and mask 1 is right, and a clear bit means pressed; e.g. state 1 gives
        /// left pressed and right not pressed.
        /// </summary>
        internal static bool IsLeftButtonPressed300(int buttonState)
        {
            return (buttonState & 2) == 0 && IsButtonStateSensible300(buttonState);
        }

        internal static bool IsRightButtonPressed300(int buttonState)
        {
            return (buttonState & 1) == 0 && IsButtonStateSensible300(buttonState);
        }

        /// <summary>
        /// A state with both low bits clear, such as 0 or 4, is rejected and logged, because it
        /// would otherwise read as both buttons pressed at once.
        /// </summary>
        private static bool IsButtonStateSensible300(int buttonState)
        {
            bool sensible = (buttonState & 3) != 0;
            if (!sensible)
                OdsTrace.Instance.WriteWarning("IsButtonStateSensible300 says: Bad button state: " + buttonState);
            return sensible;
        }
    }
}
