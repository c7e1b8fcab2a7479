/*
 * Gives a lazily created, shared KernelAccess and defines NormAreas, the four tympanometry
 * norm-data file settings. Each Norm setter first stores a display value locally, which is the
 * bare file name when the file lies under the norm data folder. It then resolves the full path,
 * deserializes the file's XML into a TympNormDataOverlay and sends that overlay to the
 * configuration under the matching id. Empty names, missing files and XML that the serializer
 * rejects all yield an overlay built from three nulls.
 */
using System;
using System.ComponentModel;
using BriteMex.LowLevelUtility;
using BriteMex.Utility;
using IxbeVel.Immittance.Utility;

namespace BriteMex.Plugin.Immittance2.Configuration
{
  public static class Imm2KernelAccess
  {
    private static KernelAccess _kernelAccess;
    private static object _mutex = new object();

    public static KernelAccess Instance
    {
      get
      {
        // Creation and the flag reset happen under the lock, so only one KernelAccess is made; the
        // flag's own getter and setter are not locked.
        lock (_mutex)
        {
          if (_kernelAccess == null)
          {
            _kernelAccess = new KernelAccess();
            // The flag is reset to false only when the instance is first created, not on later
            // reads.
            IgnoreActionChangedOnKernelData = false;
          }
          return _kernelAccess;
        }
      }
    }

    public static bool IgnoreActionChangedOnKernelData { get; set; }
  }

  [TypeConverter(typeof(Imm2ExpandableObjectConverter<NormAreas, IxbeVel.Immittance.ViewOptions.Interface.TympScreening.TympScreeningViewOptionId>))]
  public sealed class NormAreas : Imm2ExpandableOption<IxbeVel.Immittance.ViewOptions.Interface.TympScreening.TympScreeningViewOptionId>
  {
    /// <summary>
    /// One slot per norm property: index 0 is Norm226, 1 Norm678, 2 Norm800, 3 Norm1000.
    /// </summary>
    internal const int NormMaxCount = 4;
    private static string _normDataDirectory;

    /// <summary>
    /// Holds the short or full file names shown in the grid, not the deserialized overlays.
    /// </summary>
    private string[] _normAreas = new string[NormMaxCount];

    static NormAreas()
    {
    }

    public NormAreas() : base(null, null, default(IxbeVel.Immittance.ViewOptions.Interface.TympScreening.TympScreeningViewOptionId))
    {
      SetDefaultValues();
    }
    public NormAreas(IConfigurationBase configuration) : base(configuration, null, default(IxbeVel.Immittance.ViewOptions.Interface.TympScreening.TympScreeningViewOptionId))
    {
      SetDefaultValues();
    }

    private void SetDefaultValues()
    {
      // Passes false so that the empty strings are stored even when the array already holds equal
      // values.
      SetAllNormAreas(new[] { string.Empty, string.Empty, string.Empty, string.Empty }, false);
    }

    internal static string NormDataDirectory
    {
      get
      {
        if (_normDataDirectory == null)
        {
          // Computed on first use and then cached for the life of the process; the read is not
          // locked.
          _normDataDirectory = System.IO.Path.Combine(InstalledInfo.BaseDirectory, "normdata", "Tympanometry");
        }
        return _normDataDirectory;
      }
    }

    private void SetNormArea(int index, string normAreaPath)
    {
      // Works on a copy and swaps the whole array, so SetAllNormAreas can compare the new contents
      // with the old ones.
      string[] normAreas = (string[])_normAreas.Clone();
      var value = GetValue(normAreaPath);
      normAreas[index] = value;
      SetAllNormAreas(normAreas);
    }

    /// <summary>
    /// Reverses GetValue: a name that does not exist as given is tried inside NormDataDirectory,
    /// and if neither exists the value comes back unchanged.
    /// </summary>
    internal static string GetPath(string value)
    {
      if (System.IO.File.Exists(value))
      {
        return value;
      }
      if (System.IO.File.Exists(System.IO.Path.Combine(NormDataDirectory, value)))
      {
        return System.IO.Path.Combine(NormDataDirectory, value);
      }
      return value;
    }

    /// <summary>
    /// Blank input becomes string.Empty; a path under the norm folder, e.g. NormDataDirectory +
    /// "\\Jerger.tnmd", is cut to "Jerger.tnmd"; any other path is kept whole.
    /// </summary>
    internal static string GetValue(string path)
    {
      if (string.IsNullOrWhiteSpace(path))
      {
        return string.Empty;
      }
      if (System.IO.Path.GetDirectoryName(path).StartsWith(NormDataDirectory, StringComparison.InvariantCultureIgnoreCase))
      {
        return System.IO.Path.GetFileName(path);
      }
      return path;
    }

    private void SetAllNormAreas(string[] normAreas, bool onlyUpdateIfDifferent = true)
    {
      // Arrays of the wrong length are ignored silently instead of throwing.
      if (normAreas == null || normAreas.Length != NormMaxCount)
      {
        return;
      }

      if (onlyUpdateIfDifferent == true && _normAreas.AreEqual(normAreas))
      {
        return;
      }

      _normAreas = normAreas;
    }

    private string GetDefaultNorm(int probeTone)
    {
      // Only 226 has a named default file; 1000 and any other tone get an empty string.
      switch (probeTone)
      {
        case 226:
          return "Jerger.tnmd";
        case 1000:
          return string.Empty;
      }
      return string.Empty;
    }

    [GlobalizedProperty("Norm226", Table = @"BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
    [PropertyOrder(1)]
    [Editor(typeof(TympNormDataFileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public string Norm226
    {
      get
      {
        // The default applies only when the slot holds null; an empty string is returned as it is.
        return _normAreas[0] ?? GetDefaultNorm(226);
      }
      set
      {
        // The two overloads have different roles: the index one updates the displayed name and the
        // id one pushes the parsed overlay to the configuration.
        SetNormArea(0, value);
        SetNormArea(value, IxbeVel.Immittance.ViewOptions.Interface.TympScreening.TympScreeningViewOptionId.Norm226);
      }
    }

    [GlobalizedProperty("Norm678", Table = @"BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
    [PropertyOrder(2)]
    [Editor(typeof(TympNormDataFileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public string Norm678
    {
      get
      {
        return _normAreas[1];
      }
      set
      {
        SetNormArea(1, value);
        SetNormArea(value, IxbeVel.Immittance.ViewOptions.Interface.TympScreening.TympScreeningViewOptionId.Norm678);
      }
    }

    [GlobalizedProperty("Norm800", Table = @"BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
    [PropertyOrder(3)]
    [Editor(typeof(TympNormDataFileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public string Norm800
    {
      get
      {
        return _normAreas[2];
      }
      set
      {
        SetNormArea(2, value);
        SetNormArea(value, IxbeVel.Immittance.ViewOptions.Interface.TympScreening.TympScreeningViewOptionId.Norm800);
      }
    }

    [GlobalizedProperty("Norm1000", Table = @"BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
    [PropertyOrder(4)]
    [Editor(typeof(TympNormDataFileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public string Norm1000
    {
      get
      {
        return _normAreas[3] ?? GetDefaultNorm(1000);
      }
      set
      {
        SetNormArea(3, value);
        SetNormArea(value, IxbeVel.Immittance.ViewOptions.Interface.TympScreening.TympScreeningViewOptionId.Norm1000);
      }
    }

    private void SetNormArea(string value, IxbeVel.Immittance.ViewOptions.Interface.TympScreening.TympScreeningViewOptionId id)
    {
      // Resolve to a full path before loading, since the stored display value may be only a file
      // name.
      var overlay = ValidateNorm(GetPath(value));
      SetPropertyValue(overlay, id);
    }

    private IxbeVel.Immittance.Interface.Tymp.TympNormDataOverlay ValidateNorm(string filePath)
    {
      return DeserializeFile(filePath);
    }

    private static IxbeVel.Immittance.Interface.Tymp.TympNormDataOverlay DeserializeFile(string filePath)
    {
      // Null gives a null overlay, unlike empty or missing names, which give an overlay of three
      // nulls.
      if (filePath == null)
      {
        return null;
      }
      if (string.IsNullOrEmpty(filePath))
      {
        return new IxbeVel.Immittance.Interface.Tymp.TympNormDataOverlay(null, null, null);
      }

      if (System.IO.File.Exists(filePath) == false)
      {
        return new IxbeVel.Immittance.Interface.Tymp.TympNormDataOverlay(null, null, null);
      }
      return DeserializeString(System.IO.File.ReadAllText(filePath));
    }

    private static IxbeVel.Immittance.Interface.Tymp.TympNormDataOverlay DeserializeString(string xml)
    {
      // Create an instance of the XmlSerializer class;
      // specify the type of object to be deserialized.
      System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(IxbeVel.Immittance.Interface.Tymp.TympNormDataOverlay));
      var settings = new System.Xml.XmlReaderSettings();
      // No settings need modifying here.
      using (var textReader = new System.IO.StringReader(xml))
      {
        using (var xmlReader = System.Xml.XmlReader.Create(textReader, settings))
        {
          try
          {
            return (IxbeVel.Immittance.Interface.Tymp.TympNormDataOverlay)serializer.Deserialize(xmlReader);
          }
          catch (InvalidOperationException)
          {
            return new IxbeVel.Immittance.Interface.Tymp.TympNormDataOverlay(null, null, null);
          }
        }
      }
    }

    public override object Clone()
    {
      return Clone(this);
    }
  }
}
