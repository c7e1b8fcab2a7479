/*
 * Exposes the static FunctionLicense API through the IFunctionLicense instance interface by
 * forwarding each call unchanged. The constructor subscribes to the static LicensingChanged event
 * and re-raises it with this wrapper as sender. Dispose unsubscribes; until then the static event
 * keeps a reference to the wrapper.
 */
using System;

namespace BriteMex.License
{
    public class FunctionLicenseWrapper : IFunctionLicense
    {
        public FunctionLicenseWrapper()
        {
            FunctionLicense.LicensingChanged += FunctionLicense_LicensingChanged;
        }

        public Function[] Functions => FunctionLicense.Functions;

        public event LicenseChangedEventHandler LicensingChanged;

        public bool HasValidLicense(Type licensedType)
        {
            return FunctionLicense.HasValidLicense(licensedType);
        }

        public void InstallFunction(Function function)
        {
            FunctionLicense.InstallFunction(function);
        }

        public void InstallKey(Guid functionGuid, string functionName, string key)
        {
            FunctionLicense.InstallKey(functionGuid, functionName, key);
        }

        public bool IsValid(string key, Guid functionGuid)
        {
            return FunctionLicense.IsValid(key, functionGuid);
        }

        public void RemoveInstalledKey(Guid functionGuid, string functionName)
        {
            FunctionLicense.RemoveInstalledKey(functionGuid, functionName);
        }

        public void Dispose()
        {
            FunctionLicense.LicensingChanged -= FunctionLicense_LicensingChanged;
        }

        /// <summary>
        /// Replaces the static event's null sender with this instance and passes the same event
        /// args through.
        /// </summary>
        private void FunctionLicense_LicensingChanged(object sender, LicenseChangedEventArgs ea)
        {
            LicensingChanged?.Invoke(this, ea);
        }
    }
}
