/*
 * Turns an S-record file into typed records and assembles their data into a contiguous byte image.
 * ReadSRecord parses each line, and ReadData places data records by address with fill in the gaps.
 * GetJalvetroSRecVersion reads a version out of the header record's text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace NorsaVel.Devices.ZodiacRaw
{
    /// <summary>
    /// One line of a Motorola S-record firmware file.
    /// </summary>
    public class SRecord
    {
        public SRecordType Type { get; set; }
        public uint Address { get; set; }
        public byte[] Data { get; set; }
    }

    /// <summary>
    /// Reads S-record firmware files (S0 header, S1-S3 data, S5/S6 count, S7-S9 termination).
    /// </summary>
    public static class SRecordReader
    {
        public static List<SRecord> ReadSRecord(string file)
        {
            // Lines that are not S-records are dropped, and a malformed hex pair in an S line
            // throws FormatException.
            return File.ReadAllLines(file).Select(Parse).Where(r => r.Type != SRecordType.NotSRecord).ToList();
        }

        private static SRecord Parse(string line)
        {
            line = line.Trim();
            if (line.Length < 4 || line[0] != 'S' || !char.IsDigit(line[1]))
            {
                return new SRecord { Type = SRecordType.NotSRecord };
            }
            int kind = line[1] - '0';
            // Collects all hex pairs after the type: byte count, address, data and the trailing
            // checksum, which is dropped below.
            byte[] bytes = Enumerable.Range(0, (line.Length - 2) / 2)
                .Select(i => byte.Parse(line.Substring(2 + 2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture)).ToArray();
            int addressLength = kind == 2 || kind == 8 ? 3 : kind == 3 || kind == 7 ? 4 : 2;
            uint address = 0;
            for (int i = 0; i < addressLength; i++)
            {
                address = (address << 8) | bytes[1 + i];
            }
            var type = kind == 0 ? SRecordType.Header : kind <= 3 ? SRecordType.Data : kind <= 6 ? SRecordType.Count : SRecordType.Termination;
            // The byte count covers address, data and checksum. For an S1 record with count 0x13,
            // the data is 0x13 - 2 - 1 = 16 bytes.
            return new SRecord { Type = type, Address = address, Data = bytes.Skip(1 + addressLength).Take(bytes[0] - addressLength - 1).ToArray() };
        }

        /// <summary>
        /// The data bytes at addresses from start up to (not including) end; gaps hold fill. With
        /// fromStart the bytes begin at start, else at the lowest address found.
        /// </summary>
        public static List<byte> ReadData(List<SRecord> records, uint start, uint end, byte fill, bool fromStart)
        {
            // Records are selected by start address only, so a record starting just below end
            // contributes all its bytes, even those past end.
            var data = records.Where(r => r.Type == SRecordType.Data && r.Address >= start && r.Address < end).ToList();
            var bytes = new List<byte>();
            if (data.Count == 0)
            {
                return bytes;
            }
            uint first = fromStart ? start : data.Min(r => r.Address);
            foreach (var record in data.OrderBy(r => r.Address))
            {
                // For example, with start 0x100, fromStart set and a first record at 0x104 holding
                // 2 bytes, four fill bytes come first and the data lands at indexes 4 and 5. A
                // later overlapping record overwrites earlier bytes.
                long offset = record.Address - first;
                while (bytes.Count < offset)
                {
                    bytes.Add(fill);
                }
                for (int i = 0; i < record.Data.Length; i++)
                {
                    if (offset + i < bytes.Count)
                        bytes[(int)offset + i] = record.Data[i];
                    else
                        bytes.Add(record.Data[i]);
                }
            }
            return bytes;
        }

        /// <summary>
        /// The firmware version the S0 header names, e.g. "Zodiac 1.2.3.4".
        /// </summary>
        public static Version GetJalvetroSRecVersion(string file)
        {
            // First throws InvalidOperationException if the file has no S0 record.
            var header = ReadSRecord(file).First(r => r.Type == SRecordType.Header);
            string text = Encoding.ASCII.GetString(header.Data);
            Version version = null;
            // After a leading v is stripped, the first word that parses wins: "Zodiac v1.2.3"
            // gives 1.2.3. A lone "5" fails because Version needs two parts.
            if (text.Split(' ', '_', '\0', ';').Any(word => Version.TryParse(word.TrimStart('v', 'V'), out version)))
            {
                return version;
            }
            throw new FormatException("No version in the header of " + file);
        }
    }
}
