using System;
using System.Collections.Generic;
using System.IO;
using BriteMex.Utility;
using IxbeVel.MediaConfiguration;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
    /// <summary>
    /// The sound library of the free-style measurements: the sounds described by the .mcf files
    /// of the Sounds folder beside the program, loaded on first use.
    /// </summary>
    public class SoundLibHelper
    {
        private static readonly object mutex = new object();
        private static SoundLibHelper instance;

        private readonly MediaConfigurationCache cache = new MediaConfigurationCache();

        private SoundLibHelper()
        {
            cache.Initialize(new List<string> { SoundFolder });
        }

        /// <summary>
        /// The folder holding the .mcf files and their sound files.
        /// </summary>
        public static string SoundFolder
        {
            get { return Path.Combine(InstalledInfo.BaseDirectory, "Sounds"); }
        }

        public static SoundLibHelper Instance
        {
            get
            {
                lock (mutex)
                {
                    if (instance == null)
                    {
                        instance = new SoundLibHelper();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// The sounds of the library, sorted by title.
        /// </summary>
        public IEnumerable<ISound> GetSounds()
        {
            return cache.GetSoundList(TestModalityFlag.FreeStyle);
        }

        /// <summary>
        /// The sound with the McfId (an unknown id gives the first sound by title); throws
        /// ArgumentException when the library holds no sound at all.
        /// </summary>
        public Sound GetSound(string mcfId)
        {
            Sound sound = cache.GetSound(mcfId);
            if (sound == null)
            {
                throw new ArgumentException("No sound '" + mcfId + "' in " + SoundFolder);
            }
            return sound;
        }
    }
}
