using System.Collections.Generic;
using System.IO;
using System.Linq;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// What an entry of the speech player's selectors stands for.
    /// </summary>
    public enum SpeechPlayerItemType
    {
        /// <summary>A sound file, a word list of the material or a CD track: selecting it plays from it.</summary>
        SoundFile,
        /// <summary>A speech material (word list folder); its path is the folder or a file in it.</summary>
        SpeechMaterial,
        /// <summary>Opens the folder browser to pick another material.</summary>
        BrowserLauncher,
        /// <summary>Saves the current levels into the speech files.</summary>
        FileSaveLevel,
        /// <summary>A CD drive.</summary>
        Cd,
        /// <summary>A text shown in place of a material.</summary>
        DefaultText
    }

    /// <summary>
    /// An entry of the speech player's material or word-list selector: the text shown, the file or
    /// folder it stands for and its kind. Speech materials are folders that hold a word list
    /// definition; they are found in the default word list folder of the installation and in the
    /// folders the user has browsed to (PluginConfiguration.BrowsedWordLists).
    /// </summary>
    public class SpeechPlayerItem
    {
        public SpeechPlayerItem(string text, SpeechPlayerItemType type)
            : this(text, null, type)
        {
        }

        public SpeechPlayerItem(string text, string path, SpeechPlayerItemType type)
        {
            Text = text;
            Path = path;
            Type = type;
        }

        public string Text { get; private set; }

        public string Path { get; private set; }

        public SpeechPlayerItemType Type { get; private set; }

        /// <summary>
        /// The folder the entry stands for (the material selector shows it as tool tip): the path
        /// itself when it is a folder, else the folder of the file; null without a path.
        /// </summary>
        public string PathAsDirectory
        {
            get
            {
                if (string.IsNullOrEmpty(Path))
                {
                    return null;
                }

                return System.IO.Directory.Exists(Path) ? Path : System.IO.Path.GetDirectoryName(Path);
            }
        }

        public override string ToString()
        {
            return Text;
        }

        /// <summary>The entry that opens the folder browser.</summary>
        public static SpeechPlayerItem GetBrowserItem()
        {
            return new SpeechPlayerItem(AudStringResources.Browse, SpeechPlayerItemType.BrowserLauncher);
        }

        /// <summary>The word list folders installed with the program (WordLists under the install folder).</summary>
        public static IEnumerable<string> GetDefaultDirectoryPaths()
        {
            var wordLists = System.IO.Path.Combine(InstalledInfo.BaseDirectory, "WordLists");
            if (Directory.Exists(wordLists))
            {
                yield return wordLists;
            }
        }

        /// <summary>
        /// The name of the word list a word list definition or a sound file belongs to: the name in
        /// the definition of its folder, else the folder's name.
        /// </summary>
        public static string GetWordListName(string file)
        {
            string definition = file;
            if (!file.EndsWith(SpeechMaterialHelper.WordListExtension))
            {
                var folder = System.IO.Path.GetDirectoryName(file);
                definition = Directory.Exists(folder)
                    ? Directory.GetFiles(folder, "*" + SpeechMaterialHelper.WordListExtension).FirstOrDefault()
                    : null;
            }
            var material = definition == null ? null : SpeechMaterialHelper.DeserializeFromFile(definition);
            if (material != null && !string.IsNullOrEmpty(material.Name))
            {
                return material.Name;
            }
            return new DirectoryInfo(System.IO.Path.GetDirectoryName(file) ?? file).Name;
        }

        /// <summary>One speech material entry for each folder with a word list definition in the default folders.</summary>
        public static List<SpeechPlayerItem> GetListFromDefaultDirectoryPaths()
        {
            var items = new List<SpeechPlayerItem>();
            foreach (var directory in GetDefaultDirectoryPaths())
            {
                var folders = new[] { directory }.Concat(Directory.GetDirectories(directory));
                foreach (var folder in folders)
                {
                    var item = GetMaterialItem(folder);
                    if (item != null)
                    {
                        items.Add(item);
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// The material selector's entries: the default materials, then the browsed folders that
        /// still exist, then the browser entry.
        /// </summary>
        public static List<SpeechPlayerItem> GetListFrom(IConfiguration config, List<SpeechPlayerItem> itemsFromDefaultDirectories)
        {
            var items = new List<SpeechPlayerItem>(itemsFromDefaultDirectories);
            foreach (var folder in config.PluginConfiguration.BrowsedWordLists)
            {
                if (!Directory.Exists(folder) || items.Any(item => item.Path == folder))
                {
                    continue;
                }
                items.Add(GetMaterialItem(folder) ?? new SpeechPlayerItem(new DirectoryInfo(folder).Name, folder, SpeechPlayerItemType.SpeechMaterial));
            }
            items.Add(GetBrowserItem());
            return items;
        }

        /// <summary>The word-list selector's entries for a material: one per word list, by name.</summary>
        public static List<SpeechPlayerItem> GetListFrom(SpeechMaterial material)
        {
            var items = new List<SpeechPlayerItem>();
            foreach (Wordlist wordlist in material.Wordlists)
            {
                items.Add(new SpeechPlayerItem(wordlist.Name, material.FolderPath, SpeechPlayerItemType.SoundFile));
            }
            return items;
        }

        /// <summary>The word-list selector's entries for sound files outside any material: one per file, by file name.</summary>
        public static List<SpeechPlayerItem> GetListFrom(IEnumerable<string> soundFiles)
        {
            return (soundFiles ?? Enumerable.Empty<string>())
                .Select(file => new SpeechPlayerItem(System.IO.Path.GetFileName(file), file, SpeechPlayerItemType.SoundFile))
                .ToList();
        }

        private static SpeechPlayerItem GetMaterialItem(string folder)
        {
            var definition = Directory.GetFiles(folder, "*" + SpeechMaterialHelper.WordListExtension).FirstOrDefault();
            if (definition == null)
            {
                return null;
            }
            return new SpeechPlayerItem(GetWordListName(definition), folder, SpeechPlayerItemType.SpeechMaterial);
        }
    }
}
