using System;
using System.Collections.Generic;
using System.IO;
using BriteMex.Diagnostics;
using BriteMex.Drivers;

///<summary> The main plugin's namespace </summary>
namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Parses a firmware file. The header line gives the version, and the body lines form the data
    /// blocks sent to the device.
    /// </summary>
    class FirmwareFile
    {
        /// <summary>
        /// Data are stored as list of string items. 
        /// </summary>
        private List<string> Data;
        private Version version;
        private string path;

        /// <summary>
        /// Firmware file constructor
        /// </summary>
        /// <param name="path">path of the firmware .exo file</param>
        internal FirmwareFile(string path)
        {
            this.path = path;
            // Reads only the header here; the data lines load on first access through DataLines.
            ReadFile(true);
        }

        /// <summary>
        /// Read firmware file
        /// </summary>
        /// <param name="onlyHeader">shows if we are interest only for reading of the header info or all data (header + data with block identificators)</param>
        internal void ReadFile(bool onlyHeader)
        {
            // A missing file yields version 0.0 with no data and no exception.
            if (!File.Exists(path))
            {
                OdsTrace.Instance.WriteError("Error reading firmware file: " + path);
                version = new Version();
                return;
            }
            OdsTrace.Instance.WriteVerbose("Reading firmware file: "+path);

            using (StreamReader sr = new StreamReader(path))
            {
                Data = new List<string>();
                string mLine;
                while ((mLine = sr.ReadLine()) != null)
                {
                    if (mLine.Contains("Main program version"))
                    {
                        // find last : before the version
                        int ver_index = mLine.LastIndexOf(":");
                        if (ver_index > -1)
                        {
                            string ver = mLine.Substring(ver_index + 1).Trim();

                            OdsTrace.Instance.WriteVerbose("Firmware file version: " + ver);
                            // Throws if the text after the last colon is not a valid dotted
                            // version.
                            version = new Version(ver);
                            //if we need entire file
                            if (!onlyHeader)
                                continue;                            
                            
                            // Header-only mode discards the partial data list, so DataLines later
                            // triggers a full read.
                            Data = null;                            
                            break; // I found the version stop the reading
                        }
                    }
                    else // else we are in the body of the file
                    {
                        // Lines shorter than two characters are skipped. Each block gets a
                        // carriage return appended as its terminator.
                        if (mLine.Length > 1)
                        {
                            if ((mLine[0] == 'N') || (mLine[0] == 'S')) // Normal data block or boot block
                                Data.Add(mLine + "\r");
                        }
                        // Escape (27) after the final block marks the end of the transfer.
                        if (mLine.Length > 1 && mLine[0] == 'M') // This is the very last message
                            Data.Add(mLine + "\r" + (char)27);
                    }
                }
                // Raised when the file exists but has no version line.
                if (version == null)
                    throw new DeviceException("Invalid file format");
            }
        }
        /// <summary>
        /// Version(property) of the firmware file
        /// </summary>
        public Version DiskVersion
        {
            get { return version; }
        }
        
        /// <summary>
        /// Data(property) of the firmware file
        /// </summary>
        public List<string> DataLines
        {
            get
            {
                // Null after a header-only read, so the full file is read once and cached. It
                // stays null if the file has since disappeared.
                if (Data == null)
                    ReadFile(false);
                return Data;
            }
        }
    }
}
