/*
 * View-option singleton that stores which loudness-scaling norm data file to use. Files inside the
 * installed NormData\LoudnessScaling folder are stored by file name only, and other files by the
 * path given. NormDataPath resolves the stored value back to an existing file. The nested editor
 * opens its file dialog on that same folder.
 */
using BriteMex.Utility;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace BriteMex.Plugin.Aud.Data.Configuration;

public class LoudnessScalingViewOptions : BaseViewOptionsSingleton<LoudnessScalingViewOptions>, ILoudnessScalingViewOptions
{
    private string _normDataFile = string.Empty;

    [PropertyOrder(1)]
    [Editor(typeof(LsNormDataFileNameEditor), typeof(UITypeEditor))]
    [GlobalizedProperty("LsNormData", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
    public string NormDataFile
    {
        get => _normDataFile;
        set
        {
            // If the chosen file sits directly in the norm data folder (compared
            // case-insensitively), only its name is kept. For example,
            // "<base>\NormData\LoudnessScaling\x.nrm" becomes "x.nrm". The catch leaves the value
            // unchanged when GetDirectoryName throws on a malformed path or returns null for a
            // root path.
            var relpath = value;
            if (!string.IsNullOrWhiteSpace(relpath))
            {
                try
                {
                    var dir = Path.GetDirectoryName(relpath);
                    if (dir.Equals(normDataDir, System.StringComparison.InvariantCultureIgnoreCase))
                        relpath = Path.GetFileName(relpath);
                }
                catch
                { }
            }
            SetAndNotify(ref _normDataFile, relpath);
        }
    }

    private static readonly string normDataDir = Path.Combine(InstalledInfo.BaseDirectory, "NormData\\LoudnessScaling");

    /// <summary>
    /// Tries the value as a name inside the norm data folder first, then as given (absolute or
    /// relative to the current directory). Path.Combine returns an absolute NormDataFile unchanged.
    /// Returns null when neither exists.
    /// </summary>
    public string NormDataPath()
    {
        var path = Path.Combine(normDataDir, NormDataFile);
        if (File.Exists(path))
            return path;

        if (File.Exists(NormDataFile))
            return NormDataFile;

        return null;
    }

    public class LsNormDataFileNameEditor : FileNameEditor
    {
        protected override void InitializeDialog(OpenFileDialog openFileDialog)
        {
            base.InitializeDialog(openFileDialog);
            openFileDialog.Filter = StringResource.NormDataFileFilter;
            openFileDialog.InitialDirectory = normDataDir;
            openFileDialog.CheckFileExists = true;
            openFileDialog.Multiselect = false;
        }
    }
}
