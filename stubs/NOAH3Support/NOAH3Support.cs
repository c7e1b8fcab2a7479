// Stand-in for NOAH3Support, the COM class of the Noah 3 host: creating it succeeds only where the host registered it.
using System.Runtime.InteropServices;
using Microsoft.Win32;

public class NOAH3Support
{
    /// <summary>
    /// Key under HKEY_CLASSES_ROOT that the host's setup writes, as COM activation looks the class up.
    /// </summary>
    public const string RegistrationKey = "NOAH3Support";

    private const int ClassNotRegistered = unchecked((int)0x80040154);

    public NOAH3Support()
    {
        using (var key = Registry.ClassesRoot.OpenSubKey(RegistrationKey))
        {
            if (key == null)
            {
                throw new COMException("Class not registered", ClassNotRegistered);
            }
        }
    }
}
