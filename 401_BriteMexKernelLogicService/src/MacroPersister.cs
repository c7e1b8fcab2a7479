/*
 * Reads and writes Macro objects as XML and lists the macro files available in a directory. A
 * single XmlSerializer per instance is built with every plugin macro step type and the given
 * kernel types. Load and Save reuse it, so any step type not known at construction cannot be
 * handled. The static scan reads each file only up to its first Macro element to get the macro's
 * name, without deserializing it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

using BriteMex.Plugin;
using System.Reflection;
using BriteMex.LowLevelUtility;
using System.Collections.Specialized;
using BriteMex.Kernel.Data.Types;
using System.Xml;
using BriteMex.Diagnostics;
using Macro = BriteMex.Plugin.Macro;

namespace BriteMex.Kernel.Logic.Service
{
    internal class MacroPersister
    {
        private readonly XmlSerializer xs;

        /// <summary>
        /// Plugin step types are collected first, then kernel types; the combined array becomes the
        /// serializer's extra known types for polymorphic steps.
        /// </summary>
        internal MacroPersister(Type[] kernelMacroTypes)
        {
            IList<Type> extraMacroTypes = new List<Type>();
            foreach (Type type in ServiceInterface.Instance.Plugins.AllPluginMacroStepTypes)
                extraMacroTypes.Add(type);
            foreach (Type type in kernelMacroTypes)
                extraMacroTypes.Add(type);

            Type[] extraTypes = new Type[extraMacroTypes.Count];
            extraMacroTypes.CopyTo(extraTypes, 0);

            xs = new XmlSerializer(typeof(Plugin.Macro), extraTypes);
        }

        /// <summary>
        /// Maps macro name to file path. NameValueCollection keeps duplicate names under one key,
        /// so two files declaring the same name both stay listed. A file that fails to parse is
        /// logged and skipped, but a missing directory makes GetFiles throw to the caller.
        /// </summary>
        public static NameValueCollection ScanMacroFiles(string subDir)
        {
            // Get the path where the kernel files are
            string baseDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string searchDir = Path.Combine(baseDir, subDir);
            OdsTrace.Instance.WriteVerbose("Reading macros in directory: " + searchDir);

            // Search for all macro files in the directory
            string[] fileNames = Directory.GetFiles(searchDir, "*.macro");

            // Now open each file
            NameValueCollection result = new NameValueCollection(fileNames.Length);

            HiPerfTimer inspectMacroFiles = new HiPerfTimer();
            inspectMacroFiles.Start();

            
            foreach (string fileName in fileNames)
            {
                try
                {
                    string macroName;
                    ScanMacro(fileName, out macroName);
                    if (macroName != null)
                    {
                        result.Add(macroName, fileName);
                    }
                }
                catch (Exception e)
                {
                    OdsTrace.Instance.WriteWarning("Macro file " + fileName + " skipped: " + e.ToString());
                }
            }
            inspectMacroFiles.Stop();
            // Duration is scaled by 1000 for milliseconds; for example, 0.0426 becomes 42.6 and
            // Convert.ToInt32 rounds it to 43.
            OdsTrace.Instance.WriteInfo(string.Format("Scanning macro files took {0}mS", Convert.ToInt32(inspectMacroFiles.Duration * 1000)));
            inspectMacroFiles = null;

            return result;
        }

        /// <summary>
        /// Stops at the first node named Macro and returns its Name attribute, which is null if
        /// that attribute is absent. The finally closes the reader on both the early return and the
        /// fall-through.
        /// </summary>
        protected static void ScanMacro(string fileName, out string name)
        {
            XmlTextReader textReader = new XmlTextReader(fileName);
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            textReader.XmlResolver = null;

            try
            {
                while (textReader.Read())
                {
                    if (textReader.Name == "Macro")
                    {
                        name = textReader.GetAttribute("Name");
                        return; // Success !
                    }
                }
            }
            finally
            {
                textReader.Close();
            }
            // Reached only when the whole file was read without meeting a Macro node; the caller
            // then leaves the file out of the list.
            name = null; // Failure
        }

        public Macro Load(string fileName)
        {
            OdsTrace.Instance.WriteInfo("Load " + fileName + " BEGIN");
            try
            {
                Macro macro;
                lock (fileName)
                {
                    using (Stream temp = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    {
                        macro = (Macro)this.xs.Deserialize(temp);
                    }
                }

                // Step descriptions are normalized only when the macro itself has a description;
                // otherwise they stay exactly as stored.
                if (macro.Description != null)
                {
                    macro.Description = DosifyString(macro.Description);
                    if (macro.Steps != null)
                    {
                        foreach (MacroStep step in macro.Steps)
                        {
                            step.Description = DosifyString(step.Description);
                        }
                    }
                }

                return macro;
            }
            catch (Exception e)
            {
                OdsTrace.Instance.WriteError("Load END (FAIL) : " + e.Message);
                // The failure is logged and then rethrown unchanged, so callers still receive the
                // original exception.
                throw;
            }
        }

        /// <summary>
        /// Converts bare LF to CRLF without doubling existing CRLF: "a\nb" becomes "a\r\nb", while
        /// "a\r\nb" first becomes "a\r\r\nb" and then collapses back to "a\r\nb".
        /// </summary>
        static string DosifyString(string str)
        {
            if (str == null)
                return null;

            return str.Replace("\n", "\r\n").Replace("\r\r", "\r");
        }

        public void Save(string fileName, Macro macro)
        {
            OdsTrace.Instance.WriteInfo("Save " + fileName + " BEGIN");
            try
            {
                lock (fileName)
                {
                    // FileMode.Create truncates an existing file, so the old content is replaced
                    // as soon as the stream opens.
                    using (Stream temp = new FileStream(fileName, FileMode.Create))
                    {
                        this.xs.Serialize(temp, macro);
                    }
                }
            }
            catch (Exception e)
            {
                OdsTrace.Instance.WriteError("Save END (FAIL) : " + e.Message);
                throw;
            }
        }
    }
}
