/*
 * Loads sentence-material settings from XML config files in folders whose paths are stored as
 * values under a local-machine registry key, and tracks one selected material. A lazily created
 * single instance fills a dictionary keyed by material name in its constructor. After loading, the
 * first material in sorted name order becomes the selection if none is set. Selecting a different
 * name replaces the selection and raises SelectedMaterialChanged.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Aud.Logic
{
    public class LIPreadMaterialHandler
    {
        private const string ConfigFileName = "LIPreadSentence.config";
        private const string RegistryAddress = @"Software\GN Jaltatec\ZalriVio\LIPread";

        /// <summary>
        /// Created on first read of Instance; the getter has no locking.
        /// </summary>
        private static LIPreadMaterialHandler instance;
        private SortedDictionary<string, LIPreadSentenceSettings> materials;
        
        public static LIPreadMaterialHandler Instance
        {
            get
            {
                if (null == instance)
                { instance = new LIPreadMaterialHandler(); }

                return instance;
            }
        }

        private LIPreadMaterialHandler()
        {
            SelectedMaterial = null;
            UpdateMaterials();

        }

        public event System.Action SelectedMaterialChanged;
        public LIPreadSentenceSettings SelectedMaterial { get ; private set; }

        public bool IsMaterialSelected { get { return null != SelectedMaterial; } }
        public bool SetSelectedMaterial(string name)
        {
            // Unknown or null names leave the selection unchanged and return false.
            if (null == name || false == Materials.ContainsKey(name)) return false;

            // The event fires only when the name differs, so reselecting the current material
            // returns true silently.
            if (SelectedMaterial.Name != name)
            {
                SelectedMaterial = Materials[name];

                if (null != SelectedMaterialChanged)
                { SelectedMaterialChanged(); }
            }

            return true;
        }

        public SortedDictionary<string, LIPreadSentenceSettings> Materials
        {
            get
            {
                // The constructor has already filled the dictionary, so this rebuild runs only if
                // it is still null.
                if (null == materials)
                { UpdateMaterials(); }
                return materials;
            }
        }

        private void UpdateMaterials()
        {
            // A fresh dictionary is assigned first, so when the registry key or its values are
            // missing the result is an empty dictionary, not null.
            materials = new SortedDictionary<string, LIPreadSentenceSettings>(); 

            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(RegistryAddress);
            if (null == regKey)
            {
                OdsTrace.Instance.WriteVerbose("LIPread Configuration keys not found in registry: " + RegistryAddress);
                return;
            }

            string[] path_keys = regKey.GetValueNames();
            if (path_keys.Length == 0)
            {
                OdsTrace.Instance.WriteVerbose("LIPread Material Paths not found in registry: " + regKey);
                return;
            }

            List<string> paths = new List<string>();

            // The value names themselves are ignored; only each value's data is used as a folder
            // path.
            foreach (string key in path_keys)
            {
                string path = Convert.ToString(regKey.GetValue(key, ""));
                paths.Add(path);
            }

            foreach (string path in paths)
            {
                string configFile = Path.Combine(path, ConfigFileName);
                if (File.Exists(configFile))
                {
                    try
                    {
                        LIPreadSentenceSettings settings = ReadSettings(configFile);
                        // Add throws on a repeated material name, so the first folder with that
                        // name wins and later ones are logged below.
                        materials.Add(settings.Name, settings);
                    }
                    catch (Exception e)
                    {
                        // One bad file is logged and skipped, so the remaining folders still load.
                        OdsTrace.Instance.WriteWarning("LIPread Material Invalid: " + configFile + " : " + e.Message);
                    }
                }
            }


            //Update material if there is none selected
            if (!IsMaterialSelected && Materials.Count > 0)
            { SelectedMaterial = Materials.Values.First(); }
        }

        static private LIPreadSentenceSettings ReadSettings(string configFilePath)
        {
            OdsTrace.Instance.WriteVerbose("Reading LIPread settings from " + configFilePath);

            if (!File.Exists(configFilePath))
            {
                throw new FileNotFoundException("File not found: " + configFilePath);
            }

            LIPreadSentenceSettings settings;

            using (var stream = new StreamReader(configFilePath))
            {
                var serializer = new XmlSerializer(typeof(LIPreadSentenceSettings));
                settings = (LIPreadSentenceSettings)serializer.Deserialize(stream);
                // Gets the folder holding the config file, so settings can work with paths
                // relative to that folder.
                settings.PostDeserialize(Path.GetDirectoryName(configFilePath));
            }
            
            return settings;
        }
    }
}
