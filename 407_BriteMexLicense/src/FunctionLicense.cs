using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace BriteMex.License
{
    /// <summary>
    /// Static access to the current customer's function keys; the private constructor prevents
    /// instances.
    /// </summary>
    public sealed class FunctionLicense
    {
        static public event LicenseChangedEventHandler LicensingChanged;

        #region Constructors

        private FunctionLicense() { }

        #endregion

        #region Public methods
        /// <summary>
        /// Validates a license key for a specific Guid (function).
        /// </summary>
        /// <param name="key">A license key</param>
        /// <param name="functionGuid">The Guid for a function</param>
        /// <returns>true if key is valid; otherwise false.</returns>
        static public bool IsValid(string key, Guid functionGuid)
        {
            // With no customer ID no key can validate, so false is returned without calling Keyer.
            string customerID = OdsLicenseProvider.Customer.Key;

            if (string.IsNullOrEmpty(customerID))
                return false;

            bool validKey = Keyer.IsValidFunctionKey(customerID, key, functionGuid);
            return validKey;
        }


        /// <summary>
        /// Gets a license key (if valid) based on a function guid.
        /// </summary>
        /// <param name="functionGuid">The function guid</param>
        /// <returns>The license or empty string.</returns>
        internal static string GetValidLicenseKey(Guid functionGuid)
        {
            string key = String.Empty;
            // Only the first function with a matching Guid is checked; an invalid key there gives
            // an empty string, and later duplicates are not tried.
            if (OdsLicenseProvider.Customer.Functions != null)
            {
                foreach (Function f in OdsLicenseProvider.Customer.Functions)
                {
                    if (f.Guid == functionGuid)
                    {
                        if (IsValid(f.Key, functionGuid))
                            key = f.Key;
                        break;
                    }
                }
            }
            return key;
        }


        /// <summary>
        /// Installs a validated license key for a specific Guid (function).
        /// </summary>
        /// <param name="functionGuid">The Guid for the specific function</param>
        /// <param name="functionName">Name of the function (that will be used in the LicenseChanged event)</param>
        /// <exception cref="ArgumentException">If key is not valid</exception>
        static public void InstallKey(Guid functionGuid, string functionName, string key)
        {
            Function f = GetFunctionFromGuid(functionGuid);
            // Validated against f.Guid, which equals functionGuid; an unknown Guid throws from
            // GetFunctionFromGuid before validation.
            if (IsValid(key, f.Guid))
            {
                f.Key = key;
                // Saving comes before the event, so listeners see the key already persisted.
                CustomerPersister.Save(OdsLicenseProvider.Customer);
                OnLicensingChanged(functionName);
            }
            else
                throw new ArgumentException(OdsResourceManager.Instance.GetString("strInvalidFunctionKey"), "key");
        }

        /// <summary>
        /// Installs a <see cref="Function"/> (containing a valid licence). 
        /// </summary>
        /// <param name="function">The function.</param>
        public static void InstallFunction(Function function)
        {
            // The function is appended without a validity check or duplicate check, and no
            // LicensingChanged event is raised.
            if (OdsLicenseProvider.Customer.Functions == null)
                OdsLicenseProvider.Customer.Functions = new Function[] { function };
            else
            {
                var functions = new Function[OdsLicenseProvider.Customer.Functions.Length + 1];
                for (int i = 0; i < OdsLicenseProvider.Customer.Functions.Length; i++)
                    functions[i] = OdsLicenseProvider.Customer.Functions[i];
                functions[OdsLicenseProvider.Customer.Functions.Length] = function;
                OdsLicenseProvider.Customer.Functions = functions;
            }
            CustomerPersister.Save(OdsLicenseProvider.Customer);
        }

        static public bool HasValidLicense(Type licensedType)
        {
            if (OdsLicenseProvider.Customer.Functions != null)
            {
                foreach (Function f in OdsLicenseProvider.Customer.Functions)
                {
                    if (f.Guid == licensedType.GUID)
                    {
                        // Only the first function with this Guid decides the result; a Type
                        // without a matching function gives false.
                        return f.IsValid;
                    }
                }
            }
            return false;
        }

        static Function GetFunctionFromGuid(Guid guid)
        {
            if (OdsLicenseProvider.Customer.Functions == null)
                throw new NullReferenceException(
                    "GetFunctionFromGuid says: OdsLicenseProvicer.Customer.Functions is null.");
            foreach (Function f in OdsLicenseProvider.Customer.Functions)
            {
                if (f.Guid == guid)
                    return f;
            }
            throw new ArgumentException("GetFunctionFromGuid says: I failed to look up this guid: " + guid);
        }


        /// <summary>
        /// Removes a specific key from a Guid (function)
        /// </summary>
        /// <param name="functionGuid">The Guid for the specific function</param>
        /// <param name="functionName">Name of the function (that will be used in the LicenseChanged event)</param>
        static public void RemoveInstalledKey(Guid functionGuid, string functionName)
        {
            GetFunctionFromGuid(functionGuid).Key = null; // This one will remove the saved key.
            CustomerPersister.Save(OdsLicenseProvider.Customer);
            OnLicensingChanged(functionName);
        }


        /// <summary>
        /// Gets the functions of the current customer.
        /// </summary>
        static public Function[] Functions
        {
            get { return OdsLicenseProvider.Customer.Functions; }
        }
        #endregion


        #region The LicensingChanged event
        /// <summary>
        /// The sender is null because the event is static.
        /// </summary>
        static private void OnLicensingChanged(string functionName)
        {
            if (LicensingChanged != null)
            {
                LicensingChanged(null, new LicenseChangedEventArgs(functionName));
            }
        }
        #endregion
    }

    /// <summary>
    /// Event args for <see cref="LicenseChangedEventHandler"/>.
    /// </summary>
    public class LicenseChangedEventArgs : EventArgs
    {
        private string functionName;

        public LicenseChangedEventArgs(string functionName) { this.functionName = functionName; }

        /// <summary>
        /// Gets or sets the function name.
        /// </summary>
        public string FunctionName
        {
            get { return functionName; }
            set { functionName = value; }
        }
    }
}
