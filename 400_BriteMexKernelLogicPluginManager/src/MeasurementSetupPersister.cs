/*
 * Load-only persister for the measurement setup in default.gnm under
 * SerializerBase.DefaultPrivatePath. Loading writes the value into an element's
 * MeasurementSettings and ignores the general configuration. Both GetValue overloads throw
 * NotSupportedException, so values are never saved through this class.
 */
namespace BriteMex.Kernel.Logic.PluginManager
{
    using System;
    using System.IO;
    using Data.Types;
    using Plugin;

    public class MeasurementSetupPersister : SerializerBase
    {
        private const string defaultConfigFile = "default.gnm";
        private static readonly string defaultConfigPath =  Path.Combine(DefaultPrivatePath, "default.gnm");
   
        /// <summary>
        /// Takes an IConfigurable rather than an IGeneralConfiguration and uses the two-argument
        /// base constructor, unlike the other persisters.
        /// </summary>
        public MeasurementSetupPersister(PluginCollection plugins, IConfigurable kernelOptions) : base(plugins, kernelOptions)
        {
        }

        /// <summary>
        /// Get the default path when serializing
        /// </summary>
        public override string DefaultFilePath
        {
            get
            {
                return defaultConfigPath;
            }
        }

        internal override object GetValue(IGeneralConfiguration generalConfiguration)
        {
            // Any attempt to read a value for saving fails with this exception.
            throw new NotSupportedException("The ZalriVio is not supposed to save measurementSettings seperately anymore.");
        }

        internal override void SetValue(IGeneralConfiguration generalConfiguration, object val)
        {
            //ignore: This persister doesn't load settings for the program as such.
        }

        internal override object GetValue(IConfigurable element)
        {
            throw new NotSupportedException("The ZalriVio is not supposed to save measurementSettings seperately anymore.");
        }

        internal override void SetValue(IConfigurable element, object val)
        {
            // KernelOptions ignores writes to MeasurementSettings, so loading into a KernelOptions
            // has no effect.
            element.MeasurementSettings = val;
        }

        public override string SharedFolderFilePath
        {
            get
            {
                throw new System.NotImplementedException();
            }
        }

        public override string BackUpSharedFolderFilePath
        {
            get
            {
                throw new System.NotImplementedException();
            }
        }
    }
}
