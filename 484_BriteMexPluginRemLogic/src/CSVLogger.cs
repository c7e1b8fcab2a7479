/*
 * Writes semicolon-separated debug tables to a numbered text file, one file per ear and id. The
 * constructor stores the configuration and calls Init, which decides whether logging is on and
 * opens the file; every write method returns at once when it is off. A caller declares column
 * types with SetTableColTypes, then sets names with SetTableColNames and writes them with
 * WriteTableHeader, then emits rows with WriteTableLine, which checks each value against its
 * declared type. Every cell goes through WriteChunk, which pads it to width 7 and ends it with a
 * semicolon, and each line is flushed as it ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Data.Configuration;
using System.Globalization;

namespace BriteMex.Plugin.Rem.Logic
{
    public class CSVLogger : IDisposable
    {
        /// <summary>
        /// The scalar types dB and cB fill one cell each; the curve types fill a label cell plus
        /// one cell per value. The aliases share values with existing members, so Double and val
        /// are dB and Int32Array is cBCurve.
        /// </summary>
        public enum ColumnType { dB, cB, dBCurve, cBCurve, dBCurve161, boolCurve161,
            // Names the REM calibration logs (481) use: a double value, an int curve
            Double = dB, val = dB, Int32Array = cBCurve };

        /// <summary>
        /// Shared by all instances and read only in Init: unless the logger was built without a
        /// configuration, logging is enabled only when this and the configuration's DebuggerLog are
        /// both true. Changing it later does not affect a logger that is already open.
        /// </summary>
        public static bool DebuggerActive = false;

        #region Private Variable
        /// <summary>
        /// Column index to type, with keys 0..n-1 as set by SetTableColTypes; its count is what
        /// SetTableColNames and WriteTableLine check against.
        /// </summary>
        private Dictionary<int, ColumnType> columnTypes = null;
        /// <summary>
        /// Column index to header name, read only by WriteTableHeader, which needs a name for every
        /// index in columnTypes.
        /// </summary>
        private Dictionary<int, string> columnNames = null;
        /// <summary>
        /// Open file writer; it is only created when logging is enabled, which is why every writer
        /// method checks enabled first.
        /// </summary>
        private TextWriter log = null;

        private PersistedConfiguration pc = null;
        private Ear ear = Ear.Left;

        private string id = "";

        private string logFolder = "";

        /// <summary>
        /// Two-digit file number; -1 means no file has been opened yet, so Init scans the folder
        /// and creates one. Once a file is open, a later Init does not open another.
        /// </summary>
        private int counter = -1;

        private bool enabled = false;
        /// <summary>
        /// True when constructed without a configuration: the folder falls back to a logs folder
        /// under the user's Personal folder, and the DebuggerLog and DebuggerActive checks are
        /// skipped.
        /// </summary>
        private bool forceEnabled = false;

        /// <summary>
        /// Used only for double cells, so 12.34 is written as "   12,3;".
        /// </summary>
        private NumberFormatInfo ni = null;
        #endregion

        #region Constant
        /// <summary>
        /// Header frequencies in Hz written after the name of each dBCurve or cBCurve column.
        /// </summary>
        private int[] freq = new int[] { 125, 160, 200, 250, 315, 400, 500, 630, 800, 1000,
                                1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300, 8000, 10000 };

        /// <summary>
        /// Header frequencies for dBCurve161 and boolCurve161 columns; after the first eight values
        /// the list starts again from 125 Hz.
        /// </summary>
        private int[] freq161 = new int[] { 125, 160, 200, 250, 315, 400, 500, 630,

                                125, 128, 132, 136, 140, 145, 150, 155, 160, 165, 170, 175, 180,
                                185, 190, 195, 200, 206, 212, 218, 224, 230, 236, 243, 250, 258, 265, 272, 280, 290, 300, 307, 315, 325, 335, 345, 355,
                                365, 375, 387, 400, 412, 425, 437, 450, 462, 475, 487, 500, 515, 530, 545, 560, 580, 600, 615, 630, 650, 670, 690, 710,
                                730, 750, 775, 800, 825, 850, 875, 900, 925, 950, 975, 1000, 1030, 1060, 1090, 1120, 1150, 1180, 1220, 1250, 1280, 1320,
                                1360, 1400, 1450, 1500, 1550, 1600, 1650, 1700, 1750, 1800, 1850, 1900, 1950, 2000, 2060, 2120, 2180, 2240, 2300, 2360,
                                2430, 2500, 2580, 2650, 2720, 2800, 2900, 3000, 3070, 3150, 3250, 3350, 3450, 3550, 3650, 3750, 3870, 4000, 4120, 4250,
                                4370, 4500, 4620, 4750, 4870, 5000, 5150, 5300, 5450, 5600, 5800, 6000, 6150, 6300, 6500, 6700, 6900, 7100, 7300, 7500,
                                7750, 8000, 8250, 8500, 8750, 9000, 9250, 9500, 9750, 10000};
        #endregion

        public CSVLogger(PersistedConfiguration persistedConfiguration, string id, Ear ear)
        {
            this.pc = persistedConfiguration;
            this.id = id;
            this.ear = ear;

            this.columnTypes = new Dictionary<int, ColumnType>();
            this.columnNames = new Dictionary<int, string>();

            // The installed culture's format is read-only, so it is cloned before the decimal
            // separator is changed.
            ni = (NumberFormatInfo)System.Globalization.CultureInfo.InstalledUICulture.NumberFormat.Clone();
            ni.NumberDecimalSeparator = ",";

            // A null configuration forces logging on, and Init then never reads pc.
            this.forceEnabled = (pc == null);

            Init();
        }
        public bool Enabled
        {
            get
            {
                return enabled;
            }
        }

        /// <summary>
        /// Resolves the folder, decides enabled, and on the first successful pass opens the next
        /// numbered file. Example: for the left ear and id FD, with 04__L_FD.csv and 07__L_FD.csv
        /// present, the highest prefix is 7 and the new file is 08__L_FD.csv.
        /// </summary>
        public void Init()
        {
            if (forceEnabled == false)
            {
                logFolder = pc.DebuggerLogPath;
            }
            else
            {
                logFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "logs");
            }

            if (forceEnabled == false)
            {
                if (pc.DebuggerLog == false || CSVLogger.DebuggerActive == false)
                {
                    enabled = false;
                    return;
                }
            }

            // Both checks run in forced mode too; LogPathValid may create the folder as a side
            // effect.
            enabled = this.LogPathValid && this.IdValid;

            if (enabled == false)
            {
                return;
            }

            string fileTail = string.Format("_{0}_{1}.csv", (ear == Ear.Left ? "L" : "R"), id);

            if (counter == -1)
            {
                counter = 0;

                DirectoryInfo di = new DirectoryInfo(logFolder);
                // Any file whose name contains the tail is counted, and its first two characters
                // are parsed as its number; a prefix that does not parse counts as 0 and never
                // raises the maximum.
                foreach (FileInfo fi in di.GetFiles())
                {
                    if (fi.Name.IndexOf(fileTail) >= 0)
                    {
                        string count = fi.Name.Substring(0, 2);

                        int num = 0;
                        int.TryParse(count, out num);

                        if (num > counter)
                        {
                            counter = num;
                        }
                    }
                }

                // The next number after the highest found, so an empty folder gives 01, and 99
                // wraps to 00, whose file CreateText overwrites.
                counter = counter < 99 ? counter + 1 : 0;

                string fileName = string.Format("{0:D2}_{1}", counter, fileTail);
                string filePath = Path.Combine(logFolder, fileName);

                try
                {
                    FileInfo fi = new FileInfo(filePath);
                    log = fi.CreateText();
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("CSVLogger: Unable to create log file: " + filePath);
                    enabled = false;
                    // Resetting to -1 lets a later Init retry with a fresh folder scan.
                    counter = -1;
                }
            }
        }

        /// <summary>
        /// Replaces the whole column layout with indices 0..n-1, and callers may change it between
        /// rows. Names set earlier are kept, so SetTableColNames must be called again with the new
        /// count before WriteTableHeader.
        /// </summary>
        public void SetTableColTypes(params ColumnType[] colTypes)
        {
            if (enabled == false)
            {
                return;
            }

            columnTypes.Clear();
            for (int i = 0; i < colTypes.Length; i++)
            {
                columnTypes[i] = colTypes[i];
            }
        }

        public void SetTableColNames(params string[] colNames)
        {
            if (enabled == false)
            {
                return;
            }

            // The names must match the column count already set, so types have to be set first.
            if (colNames.Length != columnTypes.Count)
            {
                throw new Exception("Wrong number of column names");
            }

            columnNames.Clear();
            for (int i = 0; i < colNames.Length; i++)
            {
                columnNames[i] = colNames[i];
            }

        }

        /// <summary>
        /// Writes one padded cell: int and string right-aligned to width 7, doubles with one
        /// decimal and a comma, bools as X or blank. Any other type writes nothing.
        /// </summary>
        public void WriteChunk(object o)
        {
            if (enabled == false)
            {
                return;
            }

            if (o is int || o is string)
            {
                log.Write(string.Format("{0,7};", o));
            }
            else if (o is double)
            {
                log.Write(string.Format(ni, "{0,7:0.0};", (double)o));
            }
            else if (o is bool)
            {
                log.Write((bool)o == true ? "      X;" : "       ;");

            }
        }

        /// <summary>
        /// For each column it writes the name, then one cell per header frequency for curve types,
        /// then an empty separator cell, matching the label, values, blank shape of WriteTableLine.
        /// </summary>
        public void WriteTableHeader()
        {
            if (enabled == false)
            {
                return;
            }

            foreach (int k in columnTypes.Keys)
            {
                this.WriteChunk(columnNames[k]);

                if (columnTypes[k] == ColumnType.cBCurve || columnTypes[k] == ColumnType.dBCurve)
                {
                    foreach (int f in freq)
                    {
                        WriteChunk(f);
                    }
                }
                if (columnTypes[k] == ColumnType.dBCurve161 || columnTypes[k] == ColumnType.boolCurve161)
                {
                    foreach (int f in freq161)
                    {
                        WriteChunk(f);
                    }
                }
                this.WriteChunk("");
            }
            this.WriteLine();
        }
        public void WriteTableLine(string name, params object[] data)
        {
            if (enabled == false)
            {
                return;
            }

            // Each row must supply exactly one value per declared column. Values are type-checked
            // column by column as they are written, so a mismatch throws after earlier cells of
            // the same row have already been written.
            if (data.Length != columnTypes.Count)
            {
                throw new Exception("Wrong number of column data");
            }

            foreach (int k in columnTypes.Keys)
            {
                // Only dB and cB are single cells; every curve column starts with the row label
                // instead.
                bool first = (columnTypes[k] == ColumnType.dB || columnTypes[k] == ColumnType.cB);

                switch (columnTypes[k])
                {
                    case ColumnType.dB:
                        if (!(data[k] is double))
                        {
                            throw new Exception("Expected double");
                        }
                        break;
                    case ColumnType.cB:
                        if (!(data[k] is int))
                        {
                            throw new Exception("Expected int");
                        }
                        break;
                    case ColumnType.dBCurve:
                        if (!(data[k] is double[]))
                        {
                            throw new Exception("Expected double[]");
                        }
                        break;
                    case ColumnType.cBCurve:
                        if (!(data[k] is int[]))
                        {
                            throw new Exception("Expected int[]");
                        }
                        break;
                    case ColumnType.dBCurve161:
                        if (!(data[k] is double[]))
                        {
                            throw new Exception("Expected double[]");
                        }
                        break;
                    case ColumnType.boolCurve161:
                        if (!(data[k] is bool[]))
                        {
                            throw new Exception("Expected bool[]");
                        }
                        break;
                }
                if (first)
                {
                    this.WriteChunk(data[k]);
                }
                else
                {
                    this.WriteChunk(name);

                    if (data[k] is double[])
                    {
                        double[] da = (double[])data[k];
                        // A 21-element double curve skips element 0, leaving 20 values to line up
                        // with the 20 header frequencies; other lengths are written whole.
                        for (int i = (da.Length == 21 ? 1 : 0); i < da.Length; i++)
                        {
                            this.WriteChunk(da[i]);
                        }

                    }

                    if (data[k] is int[])
                    {
                        int[] ia = (int[])data[k];
                        for (int i = 0; i < ia.Length; i++)
                        {
                            this.WriteChunk(ia[i]);
                        }
                    }

                    if (data[k] is bool[])
                    {
                        bool[] ia = (bool[])data[k];
                        for (int i = 0; i < ia.Length; i++)
                        {
                            this.WriteChunk(ia[i]);
                        }
                    }


                }
                // Empty cell after each column, mirroring the header.
                WriteChunk("");

            }
            this.WriteLine();
        }

        public void WriteLine()
        {
            if (enabled == false)
            {
                return;
            }

            this.WriteLine("");
        }
        public void WriteLine(string s)
        {
            if (enabled == false)
            {
                return;
            }

            log.WriteLine(s);
            // Flushing after every line keeps the file current even if Dispose is never called.
            log.Flush();
        }

        public void Dispose()
        {
            if (enabled == false)
            {
                return;
            }

            log.Flush();
            log.Dispose();
        }

        #region Read Only Properties
        /// <summary>
        /// A null or empty folder is invalid. A missing folder is created, and any failure to
        /// create it makes the path invalid instead of throwing.
        /// </summary>
        private bool LogPathValid
        {
            get
            {
                if (logFolder == null || logFolder == "")
                {
                    return false;
                }

                if (System.IO.Directory.Exists(logFolder))
                {
                    return true;
                }

                try
                {
                    System.IO.Directory.CreateDirectory(logFolder);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// The id must be non-empty, because it forms the end of the file name.
        /// </summary>
        private bool IdValid
        {
            get
            {
                if (id == null || id == "")
                    return false;

                return true;
            }
        }
        #endregion

    }
}
