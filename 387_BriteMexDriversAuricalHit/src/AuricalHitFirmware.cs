using System;
using System.IO;
using BriteMex.Utility;

namespace BriteMex.Drivers.AuricalHit
{
    /// <summary>
    /// The HIT box firmware image shipped with the program: the newest "&lt;version&gt;.bin" in
    /// Firmware\AuricalHit of the installation, read block by block for the upgrade.
    /// </summary>
    internal class AuricalHitFirmware
    {
        private readonly byte[] data;
        private int position;

        public AuricalHitFirmware()
        {
            Version = "0.0.0";
            data = new byte[0];
            string folder = Path.Combine(InstalledInfo.BaseDirectory, "Firmware\\AuricalHit");
            if (!Directory.Exists(folder))
                return;
            Version newest = null;
            string newestFile = null;
            foreach (string file in Directory.GetFiles(folder, "*.bin"))
            {
                Version v;
                if (System.Version.TryParse(Path.GetFileNameWithoutExtension(file), out v) && (newest == null || v > newest))
                {
                    newest = v;
                    newestFile = file;
                }
            }
            if (newestFile == null)
                return;
            Version = Path.GetFileNameWithoutExtension(newestFile);
            data = File.ReadAllBytes(newestFile);
        }

        public string Version { get; private set; }

        public int DataSize
        {
            get { return data.Length; }
        }

        /// <summary>
        /// The next count bytes of the image; fewer at its end, none after it.
        /// </summary>
        public byte[] ReadBytes(int count)
        {
            int n = Math.Max(0, Math.Min(count, data.Length - position));
            byte[] block = new byte[n];
            Array.Copy(data, position, block, 0, n);
            position += n;
            return block;
        }
    }
}
