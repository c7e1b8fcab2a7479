// Stand-in for the Noah 3 host's module installation server (COM): module descriptions and their installation into the host's module list (Noah3/Modules.xml).
namespace ModuleInstallationServer
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Serialization;

    public interface DataType
    {
        short Code { get; set; }
        short Format { get; set; }
    }

    public class DataTypeClass : DataType
    {
        public short Code { get; set; }
        public short Format { get; set; }
    }

    public interface CanReplaceModule
    {
        int CanReplaceModuleID { get; set; }
    }

    public class CanReplaceModuleClass : CanReplaceModule
    {
        public int CanReplaceModuleID { get; set; }
    }

    public interface Protocol
    {
        short Number { get; set; }
        List<DataType> DataTypes { get; }
    }

    public class ProtocolClass : Protocol
    {
        private readonly List<DataType> dataTypes = new List<DataType>();
        public short Number { get; set; }
        public List<DataType> DataTypes { get { return dataTypes; } }
    }

    public interface Protocols : IEnumerable
    {
        void Add(Protocol protocol);
    }

    public class ProtocolsClass : List<Protocol>, Protocols
    {
    }

    public interface ModuleCategory
    {
        string Name { get; }
    }

    internal class ModuleCategoryClass : ModuleCategory
    {
        public string Name { get; set; }
    }

    public interface Module
    {
        string CLSID { get; set; }
        string Name { get; set; }
        short ManufacturerID { get; set; }
        short LocalID { get; set; }
        string Path { get; set; }
        string LogoDLLPath { get; set; }
        string PrintHandler { get; set; }
        string IMCServer { get; set; }
        string UninstallCmd { get; set; }
        bool Show { get; set; }
        ModuleCategory Category { get; set; }
        Protocols Protocols { get; set; }
        List<CanReplaceModule> CanReplaceModules { get; }
        List<DataType> CanMake { get; }
        List<DataType> CanShow { get; }
    }

    public class ModuleClass : Module
    {
        private readonly List<CanReplaceModule> canReplaceModules = new List<CanReplaceModule>();
        private readonly List<DataType> canMake = new List<DataType>();
        private readonly List<DataType> canShow = new List<DataType>();

        public string CLSID { get; set; }
        public string Name { get; set; }
        public short ManufacturerID { get; set; }
        public short LocalID { get; set; }
        public string Path { get; set; }
        public string LogoDLLPath { get; set; }
        public string PrintHandler { get; set; }
        public string IMCServer { get; set; }
        public string UninstallCmd { get; set; }
        public bool Show { get; set; }
        public ModuleCategory Category { get; set; }
        public Protocols Protocols { get; set; }
        public List<CanReplaceModule> CanReplaceModules { get { return canReplaceModules; } }
        public List<DataType> CanMake { get { return canMake; } }
        public List<DataType> CanShow { get { return canShow; } }
    }

    public interface ModuleInstServer
    {
        void Initialize();
        IEnumerable ModuleCategories { get; }
        void InstallModule(string manufacturer, Module module);
        void UninstallModule(short manufacturerID, short localID);
    }

    /// <summary>One line of the host's module list.</summary>
    public class InstalledModule
    {
        public string Manufacturer { get; set; }
        public string Name { get; set; }
        public short ManufacturerID { get; set; }
        public short LocalID { get; set; }
        public string Path { get; set; }
        public string Category { get; set; }
        public bool Show { get; set; }
    }

    public class ModuleInstServerClass : ModuleInstServer
    {
        private static readonly string[] categoryNames = { "Fitting", "Measurement", "Other" };
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(List<InstalledModule>));
        private List<InstalledModule> modules;

        private static string FilePath
        {
            get { return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Noah3", "Modules.xml"); }
        }

        public void Initialize()
        {
            modules = new List<InstalledModule>();
            if (File.Exists(FilePath))
                using (var stream = File.OpenRead(FilePath))
                    modules = (List<InstalledModule>)serializer.Deserialize(stream);
        }

        public IEnumerable ModuleCategories
        {
            get
            {
                foreach (var name in categoryNames)
                    yield return new ModuleCategoryClass { Name = name };
            }
        }

        public void InstallModule(string manufacturer, Module module)
        {
            CheckInitialized();
            modules.RemoveAll(m => m.ManufacturerID == module.ManufacturerID && m.LocalID == module.LocalID);
            // Only these fields are kept. The module's CLSID, protocols, data types, replaceable
            // modules, logo, print handler and uninstall command are dropped, although the host's
            // server takes the whole description into its registration.
            modules.Add(new InstalledModule
            {
                Manufacturer = manufacturer,
                Name = module.Name,
                ManufacturerID = module.ManufacturerID,
                LocalID = module.LocalID,
                Path = module.Path,
                Category = module.Category != null ? module.Category.Name : null,
                Show = module.Show,
            });
            Save();
        }

        public void UninstallModule(short manufacturerID, short localID)
        {
            CheckInitialized();
            if (modules.RemoveAll(m => m.ManufacturerID == manufacturerID && m.LocalID == localID) > 0)
                Save();
        }

        private void CheckInitialized()
        {
            if (modules == null)
                throw new InvalidOperationException("The module installation server is not initialized");
        }

        private void Save()
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(FilePath));
            using (var stream = File.Create(FilePath))
                serializer.Serialize(stream, modules);
        }
    }
}
