using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using BriteMex.Kernel.Data.Noah;
using BriteMex.Kernel.Data.Types;
using System.Windows.Forms;

namespace BriteMex.Kernel.PostNoahInstall
{

    /// <summary>
    /// This class implements the installation of the Noah reports.
    /// Uses the OMSKernel's Noah Installer class.
    /// An instance of this class is created for each of the NoahInstall and NoahUninstall execute methods.
    /// We don't want to have to config (in non-installation time) the NoahInstaller to fire events
    /// </summary>
    public class NoahInstaller : IDisposable
    {
        IWin32Window parentWindowHandle;
        BriteMex.Kernel.Data.Noah.NoahInstaller dataNoahInstaller;

        /// <summary>
        /// Saved state lives in the install directory. A new instance is created per action, so
        /// this file is the only link between Install and a later rollback or uninstall.
        /// </summary>
        const string SavedStateFileName = "BriteMex.Installation.CustomActions.NoahInfo.xml";

        public NoahInstaller(IWin32Window parentWindowHandle)
        {
            this.parentWindowHandle = parentWindowHandle;
        }

        #region public members

        public BriteMex.Kernel.Data.Noah.NoahInstaller DataNoahInstaller 
        {
            get
            {
                // Created lazily with the parent window. Dispose nulls it, so a later access
                // builds a new one.
                if (dataNoahInstaller == null)
                    dataNoahInstaller = new BriteMex.Kernel.Data.Noah.NoahInstaller(parentWindowHandle);

                return dataNoahInstaller;
            }
        }
        
        public void Install(string installDir, LogMessageMethod logMessageMethod, List<OmsModule> modulesToInstall, bool installAsNoah3Module = false)
        {
            // Because we are not able to serialize a NoahInstaller in an Installation Aware Assembly
            // we reset the key point fields from NoahInstaller to a serializable NoahInfo
            NoahInfo noahInfo = new NoahInfo();
            // Install fills noahInfo. The state file is written only if it reports Initialized;
            // otherwise later calls receive null.
            DataNoahInstaller.Install(noahInfo, logMessageMethod, modulesToInstall, installAsNoah3Module);

            if (noahInfo.Initialized)
                SerializeNoahInfo(installDir, noahInfo);
        }

        public void InstallRollback(string installDir, LogMessageMethod logMessageMethod)
        {
            NoahInfo noahInfo = DeserializeNoahInfo(installDir);
            
            DataNoahInstaller.Rollback(noahInfo, logMessageMethod);
        }

        public void Uninstall(string installDir, LogMessageMethod logMessageMethod) 
        {
            NoahInfo noahInfo = DeserializeNoahInfo(installDir);

            DataNoahInstaller.Uninstall(noahInfo, logMessageMethod);
        }

        public void UninstallRollback(string installDir, LogMessageMethod logMessageMethod, List<OmsModule> modulesToInstall)
        {
            // Because we are not able to serialize a NoahInstaller in an Installation Aware Assembly
            // we reset the key point fields from NoahInstaller to a serializable NoahInfo
            NoahInfo noahInfo = new NoahInfo();
            // Re-registers the caller's modules, always without legacy mode, and rewrites the
            // state file so a later uninstall can read it.
            DataNoahInstaller.Install(noahInfo, logMessageMethod, modulesToInstall, false);

            if(noahInfo.Initialized)
                SerializeNoahInfo(installDir, noahInfo);
        }
        #endregion

        #region Serialize and De-serialize NoahInfo class

        private void SerializeNoahInfo(string InstallDir, NoahInfo noahInfo)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(NoahInfo));
            XmlTextWriter writer = new XmlTextWriter(Path.Combine(InstallDir, SavedStateFileName), Encoding.Default);
            serializer.Serialize(writer, noahInfo);
            writer.Close();
        }

        private NoahInfo DeserializeNoahInfo(string InstallDir)
        {
            // A missing file yields null, which is passed unchanged to Rollback or Uninstall.
            if (!File.Exists(Path.Combine(InstallDir, SavedStateFileName)))
                return null;

            XmlSerializer serializer = new XmlSerializer(typeof(NoahInfo));
            XmlTextReader reader = new XmlTextReader(Path.Combine(InstallDir, SavedStateFileName));
            // Stops the reader from resolving external resources referenced by the file.
            reader.XmlResolver = null;
            NoahInfo noahInfo = (NoahInfo)serializer.Deserialize(reader);
            reader.Close();

            // The file is deleted once read, so the saved state is consumed. A second rollback or
            // uninstall gets null.
            File.Delete(Path.Combine(InstallDir, SavedStateFileName));

            return noahInfo;
        }
        #endregion

        #region IDisposable Members

        ~NoahInstaller()
        {
        }

        public void Dispose()
        {
            if (dataNoahInstaller != null)
                dataNoahInstaller.Dispose();

            dataNoahInstaller = null;
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
