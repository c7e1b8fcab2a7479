// Stand-in for the Noah 4 host's module registration: registered modules are kept in Noah4/Modules.xml under the common application data folder.
namespace Himsa.Noah.Modules
{
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Serialization;

    public class RegistrationData
    {
        public string ModuleName { get; set; }
        public int ManufacturerId { get; set; }
        public int ManufacturerModuleId { get; set; }
        public string Version { get; set; }
        public string ExePath { get; set; }
        public string ButtonDLLPath { get; set; }
        public string HelpPath { get; set; }
        public string PrintHandler { get; set; }
        public string IMCServer { get; set; }
        public string UninstallCmd { get; set; }
        public int ModuleCategory { get; set; }
        public bool Show { get; set; }
        public List<Registration.Protocol> Protocols { get; set; }
        public List<Registration.ModuleAlias> ModuleAlias { get; set; }
        public List<Registration.DataType> ActionMake { get; set; }
        public List<Registration.DataType> ActionShow { get; set; }
    }

    public class Registration
    {
        public class DataType
        {
            public short DataTypeCode { get; set; }
            public short DataFmtStd { get; set; }
        }

        public class Protocol
        {
            public short Code { get; set; }
            public List<DataType> DataTypes { get; set; }
        }

        public class ModuleAlias
        {
            public short ManufacturerId { get; set; }
            public short ModuleId { get; set; }
        }

        /// <summary>Registers the module, replacing an earlier registration of the same ids.</summary>
        public void RegisterModule(RegistrationData data)
        {
            var modules = ModuleRegistry.Load();
            modules.RemoveAll(r => r.ManufacturerId == data.ManufacturerId && r.ManufacturerModuleId == data.ManufacturerModuleId);
            modules.Add(data);
            ModuleRegistry.Save(modules);
        }

        public void UnRegisterModule(int manufacturerId, int manufacturerModuleId)
        {
            var modules = ModuleRegistry.Load();
            if (modules.RemoveAll(r => r.ManufacturerId == manufacturerId && r.ManufacturerModuleId == manufacturerModuleId) > 0)
                ModuleRegistry.Save(modules);
        }
    }

    internal static class ModuleRegistry
    {
        internal static string FilePath
        {
            get
            {
                return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "Noah4", "Modules.xml");
            }
        }

        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(List<RegistrationData>));

        internal static List<RegistrationData> Load()
        {
            if (!File.Exists(FilePath))
                return new List<RegistrationData>();
            using (var stream = File.OpenRead(FilePath))
                return (List<RegistrationData>)serializer.Deserialize(stream);
        }

        internal static void Save(List<RegistrationData> modules)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            using (var stream = File.Create(FilePath))
                serializer.Serialize(stream, modules);
        }
    }
}
