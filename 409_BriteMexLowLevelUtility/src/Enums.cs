using System;
using System.Runtime.InteropServices;


namespace BriteMex.LowLevelUtility
{
    /// <summary>
    /// Enum for Jalvetro.LowLevelUtility.MessageBoxes.MsgBox.ShowAllowForbid()
    /// </summary>
    public enum AllowForbid
    {
        Allow,
        Forbid
    }
    /// <summary>
    /// Enum for Jalvetro.LowLevelUtility.MessageBoxes.MsgBox.ShowAllNothingSomething()
    /// </summary>
    public enum AllNothingSomething
    {
        Nothing,
        Something,
        All
    }
    /// <summary>
    /// Enum for Jalvetro.LowLevelUtility.MessageBoxes.MsgBox.ShowNonePoorFairGood()
    /// </summary>
    public enum NonePoorFairGood
    {
        None,
        Poor,
        Fair,
        Good
    }
    /// <summary>
    /// Enum for Jalvetro.LowLevelUtility.MessageBoxes.MsgBox.ShowOnTemporarilyOff()
    /// </summary>
    public enum OnTemporarilyOff
    {
        On,
        Off,
        TemporarilyOff,
        // The names the user-test lock page uses.
        Yes = On,
        No = Off,
        TurnedOn = TemporarilyOff
    }
    /// <summary>
    /// Enum for Jalvetro.LowLevelUtility.MessageBoxes.MsgBox.ShowYesNoCancel()
    /// </summary>
    public enum YesNoCancel
    {
        Yes,
        No,
        Cancel
    }

    public enum UpDown
    {
        Up,
        Down,
        // Names 433 uses (other version)
        up = Up, down = Down
    }

    public enum PauseStopPlay
    {
        Pause,
        Stop,
        Play,
        // The QuickSIN score control's sentence play states (433 QuickSINScoreControl.DisplayPause/DisplayPlay):
        // paused after the rewind to the sentence start (the view's Stop button) is Stop, paused mid-sentence is Pause
        PauseRewind = Stop, PausePlay = Pause, PlayPlay = Play,
    }

    public enum RightLeft
    {
        Right,
        Left,
    }

    public enum RightLeftUpDown
    {
        RightUp,
        RightDown,
        LeftUp,
        LeftDown,
        Right = 4,
        Left = 5,
        Up = 6,
        Down = 7,
    }

    public enum Operation
    {
        Addition,
        Subtraction,
        Multiplication,
        Division,
    }

    /// <summary>
    /// Windows enums for file access (see msdn)
    /// </summary>
    [CLSCompliant(false)]
    [Flags]
    public enum FileAccessMode : uint
    {
        /// <summary>
        /// These are the Win32 CreateFile access rights; the flags may be combined.
        /// </summary>
        GENERIC_READ = 0x80000000,
        GENERIC_WRITE = 0x40000000,
        GENERIC_EXECUTE = 0x20000000,
        GENERIC_ALL = 0x10000000
    }
    /// <summary>
    /// Windows enums for file access (see msdn)
    /// </summary>
    [CLSCompliant(false)]
    [Flags]
    public enum FileShareMode : uint
    {
        /// <summary>
        /// Zero means no sharing, so other opens of the file are refused while this handle is open.
        /// </summary>
        FILE_SINGLE = 0x00,
        FILE_SHARE_READ = 0x01,
        FILE_SHARE_WRITE = 0x02,
        FILE_SHARE_DELETE = 0x04,
    }
    /// <summary>
    /// Windows enums for file creation (see msdn)
    /// </summary>
    [CLSCompliant(false)]
    public enum FileCreateMode : uint
    {
        /// <summary>
        /// These creation modes are plain values, not flags; exactly one is passed.
        /// </summary>
        CREATE_NEW = 1,
        CREATE_ALWAYS = 2,
        OPEN_EXISTING = 3,
        OPEN_ALWAYS = 4,
        TRUNCATE_EXISTING = 5
    }
    /// <summary>
    /// Windows enums for file access (see msdn)
    /// </summary>
    [CLSCompliant(false)]
    [Flags]
    public enum FileFlagsAndAttributes : int
    {
        /// <summary>
        /// These flags are declared as int, unlike the uint file enums, so the unchecked cast keeps
        /// the high bit.
        /// </summary>
        FILE_FLAG_NO_BUFFERING = unchecked((int)0x20000000),
        FILE_FLAG_OVERLAPPED = unchecked((int)0x40000000),
    }
    /// <summary>
    /// Windows enums for return value of CreateEvents and other event sync methods
    /// </summary>
    [CLSCompliant(false)]
    public enum WAIT : uint
    {
        /// <summary>
        /// These values match the Win32 WaitForSingleObject results.
        /// </summary>
        WAIT_ABANDONED = 0x00000080,
        WAIT_OBJECT_0 = 0x00000000,
        WAIT_TIMEOUT = 0x00000102
    }

    /// <summary>
    /// Struct for use with SetupDiEnumDeviceInterfaces
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [CLSCompliant(false)]
    public struct SP_DEVICE_INTERFACE_DATA
    {
        public uint cbSize;
        public Guid InterfaceClassGuid;
        public uint Flags;
        public IntPtr Reserved;
    }
    /// <summary>
    /// Struct for device information data of the SetupDi... methods
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [CLSCompliant(false)]
    public struct SP_DEVINFO_DATA
    {
        public uint cbSize;
        public Guid ClassGuid;
        public uint DevInst;
        public IntPtr Reserved;
    }

    /// <summary>
    /// Flags for SetupDi... methods; all flags as [Flags] mask.
    /// </summary>
    [CLSCompliant(false)]
    [Flags]
    public enum DevClassFlags : uint
    {
        /// <summary>
        /// These values may be combined. DIGCF_PRESENT limits results to connected devices, and
        /// DIGCF_DEVICEINTERFACE makes the GUID an interface class.
        /// </summary>
        DIGCF_DEFAULT = 0x01,
        DIGCF_PRESENT = 0x02,
        DIGCF_ALLCLASSES = 0x04,
        DIGCF_PROFILE = 0x08,
        DIGCF_DEVICEINTERFACE = 0x10,
    }

    /// <summary>
    /// Interface for controls that directy or indirectly change size (and need repaint) by wheel.
    /// </summary>
    public interface iWheelOver
    {
        /// <summary>
        /// Method to be used by wheel event handler for directly changing the size of the control that implements it.
        /// </summary>
        /// <param name="delta">positive for wheel up and negative for wheel down</param>
        /// <returns>true if change applied, false if not allowed</returns>
        bool WheelChanged(int delta);
    }
}
