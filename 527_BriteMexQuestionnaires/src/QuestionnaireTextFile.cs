/*
 * Describes one questionnaire text file under the Questionnaire folder of the install directory.
 * The public constructor combines that folder with a relative sub path and deserializes the file
 * into QText, and FriendlyText builds display names from it. The folder path is worked out once
 * and kept in a static field. TryCreate turns any load failure into a logged error and a null
 * result.
 */
using System;
using System.IO;
using NorsaVel.GenericXmlSerializer;
using BriteMex.Data.Questionnaire_0_0;
using BriteMex.Diagnostics;
using BriteMex.Utility;

namespace BriteMex.Questionnaires
{
  public class QuestionnaireTextFile
  {
    private static string _folderPath;
    public static QuestionnaireTextFile TryCreate(string subPath)
    {
      try
      {
        return new QuestionnaireTextFile(subPath);
      }
      catch (Exception exception)
      { 
        OdsTrace.Instance.WriteError("QuestionnaireTextFile.TryCreate(" + subPath + "): " + exception.Message);
        return null;
      }

    }
    /// <summary>
    /// Gets folder where the config files is stored.
    /// </summary>
    /// <returns>Folder path.</returns>
    public static string GetFolderPath()
    {
      if (!string.IsNullOrEmpty(_folderPath)) return _folderPath;

      _folderPath = Path.Combine(InstalledInfo.BaseDirectory, "Questionnaire");

      return _folderPath;
    }


    public QuestionnaireTextFile(string subPath)
    {
      SubPath = subPath;
      LocalPath = Path.Combine(GetFolderPath(), SubPath);
      QText = GenericXmlSerializer.XmlFileToObject<QuestionnaireText>(LocalPath);
    }

    public QuestionnaireText QText { get; private set; }
    public string SubPath { get; private set; }
    public string LocalPath { get; private set; }

    public string FriendlyText { get { return QuestionnaireUtils.ToString(QText.VersionId) + " - " + QText.Language + " - " + QText.Title; } }
    public string FriendlyTextShort { get { return QuestionnaireUtils.ToString(QText.VersionId) + " - " + QText.Language; } }

    /// <summary>
    /// Builds the description in memory without reading a file, so LocalPath and the title stay
    /// unset.
    /// </summary>
    internal QuestionnaireTextFile(string subPath, string language, VersionId id)
    {
      SubPath = subPath;
      QText = new QuestionnaireText();
      QText.VersionId = id;
      QText.Language = language;
    }
  }
}
