/*
 * Ties SerializerBase to a per-user view options file, default.gnv, in the private application
 * data folder. Current state cannot be collected: both GetValue overrides throw
 * NotSupportedException, and the shared and backup paths throw NotImplementedException. The
 * IConfigurable SetValue assigns whatever value it is given as the element's ViewOptions, while
 * the general-configuration SetValue ignores its value.
 */
using System;
using System.IO;
using BriteMex.Kernel.Data.Types;
using BriteMex.Utility;
using BriteMex.Plugin;
using System.Xml.Serialization;


namespace BriteMex.Kernel.Logic.PluginManager
{
    public class ViewOptionsPersister : SerializerBase
    {
        /// <summary>
        /// defaultConfigFile is a const, so this initialiser sees it despite being declared first.
        /// </summary>
        private static readonly string defaultConfigPath = Path.Combine(SerializerBase.DefaultPrivatePath, defaultConfigFile);
        private const string defaultConfigFile = "default.gnv";
        /// <summary>
        /// The base constructor used here leaves UseLoadCompleteMarker false.
        /// </summary>
        public ViewOptionsPersister(BriteMex.Kernel.Data.Types.PluginCollection plugins, IConfigurable kernelOptions)
            : base(plugins, kernelOptions)
        {
        }

        public override string DefaultFilePath
        {
            get { return defaultConfigPath; }
        }

        internal override object GetValue(IGeneralConfiguration generalConfiguration)
        {
            throw new NotSupportedException("The ZalriVio is not supposed to save ViewOptions seperately anymore.");
        }

        internal override void SetValue(IGeneralConfiguration generalConfiguration, object val)
        {
        }

        internal override object GetValue(IConfigurable element)
        {
            throw new NotSupportedException("The ZalriVio is not supposed to save ViewOptions seperately anymore.");
        }

        internal override void SetValue(IConfigurable element, object val)
        {
            element.ViewOptions = val;
        }

        public override string SharedFolderFilePath
        {
            get { throw new NotImplementedException(); }
        }

        public override string BackUpSharedFolderFilePath
        {
            get { throw new NotImplementedException(); }
        }
    }
}
