/*
 * Declares per-function licensing: a key is checked against a function GUID, keys and functions
 * are installed or removed, and subscribers to LicensingChanged hear of changes.
 */
using System;

namespace BriteMex.License
{
    public delegate void LicenseChangedEventHandler(object sender, LicenseChangedEventArgs ea);

    public interface IFunctionLicense
    {
        event LicenseChangedEventHandler LicensingChanged;
        bool IsValid(string key, Guid functionGuid);
        void InstallKey(Guid functionGuid, string functionName, string key);
        void InstallFunction(Function function);
        bool HasValidLicense(Type licensedType);
        void RemoveInstalledKey(Guid functionGuid, string functionName);
        void Dispose();
        Function[] Functions { get; }
    }
}
