using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using BriteMex.Diagnostics;

namespace BriteMex.License
{
    /// <summary>
    /// Licence provider of the licensed classes ([LicenseProvider(typeof(OdsLicenseProvider))]):
    /// a class is licensed when the customer's licence file (license.config) holds a valid key
    /// for the function whose Guid is the class's GuidAttribute. Without one the check refuses.
    /// </summary>
    public class OdsLicenseProvider : LicenseProvider
    {
        private static readonly object mutex = new object();
        private static Customer customer;

        /// <summary>
        /// The customer's licence data, loaded from CustomerPersister.FilePath on first use.
        /// </summary>
        public static Customer Customer
        {
            get
            {
                lock (mutex)
                {
                    if (customer == null)
                        customer = CustomerPersister.Load();
                    return customer;
                }
            }
        }

        public override System.ComponentModel.License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            string refusal = null;
            if (type.GetCustomAttributes(typeof(GuidAttribute), false).Length == 0)
                refusal = type.FullName + " names no function (GuidAttribute)";
            else if (!FunctionLicense.HasValidLicense(type))
                refusal = type.FullName + " has no valid licence";

            if (refusal == null)
                return new FunctionLicenseKey(type.FullName);

            OdsTrace.Instance.WriteWarning("OdsLicenseProvider says: " + refusal);
            if (allowExceptions)
                throw new JalvetroLicenseException(type, instance, refusal);
            return null;
        }

        /// <summary>
        /// The licence handed out for a licensed class.
        /// </summary>
        private sealed class FunctionLicenseKey : System.ComponentModel.License
        {
            private readonly string key;

            public FunctionLicenseKey(string key)
            {
                this.key = key;
            }

            public override string LicenseKey
            {
                get { return key; }
            }

            public override void Dispose()
            {
            }
        }
    }

    /// <summary>
    /// A licensed class was used without a valid licence.
    /// </summary>
    [Serializable]
    public class JalvetroLicenseException : LicenseException
    {
        public JalvetroLicenseException(Type type, object instance, string message)
            : base(type, instance, message)
        {
        }

        protected JalvetroLicenseException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// The licence data of the customer as license.config stores it: the base (CD) key, the
    /// licensed functions and the trial counter.
    /// </summary>
    [Serializable]
    public class Customer
    {
        public string Key { get; set; }

        public Function[] Functions { get; set; }

        /// <summary>Days of the trial period used.</summary>
        public int TrialCount { get; set; }
    }

    /// <summary>
    /// A licensed function (feature) and the key installed for it.
    /// </summary>
    [Serializable]
    public class Function
    {
        public string Name { get; set; }

        public Guid Guid { get; set; }

        public string Key { get; set; }

        /// <summary>
        /// The installed key is valid for this function and the customer's base key.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool IsValid
        {
            get { return !string.IsNullOrEmpty(Key) && FunctionLicense.IsValid(Key, Guid); }
        }
    }

    /// <summary>
    /// The trial period of the licensed functions.
    /// </summary>
    public static class TrialCounter
    {
        /// <summary>Length of the trial period in days.</summary>
        public const int TrialDays = 30;

        /// <summary>Days of the trial period used so far.</summary>
        public static int Count
        {
            get { return OdsLicenseProvider.Customer.TrialCount; }
        }

        public static bool IsTrialPeriod
        {
            get { return Count < TrialDays; }
        }
    }
}
