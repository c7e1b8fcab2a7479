using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace BriteMex.Questionnaires
{
  [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
  [DebuggerNonUserCode]
  internal class StringResource
  {
    private static ResourceManager resourceMan;

    private static CultureInfo resourceCulture;

    internal StringResource()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static ResourceManager ResourceManager
    {
      get
      {
        if (resourceMan == null)
        {
          resourceMan = new ResourceManager("BriteMex.Questionnaires.StringResource", typeof(StringResource).Assembly);
        }
        return resourceMan;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static CultureInfo Culture
    {
      get { return resourceCulture; }
      set { resourceCulture = value; }
    }

    internal static string Unknown
    {
      get { return ResourceManager.GetString("Unknown", resourceCulture); }
    }

    internal static string TinnitusTHI
    {
      get { return ResourceManager.GetString("TinnitusTHI", resourceCulture); }
    }

    internal static string TinnitusTFI
    {
      get { return ResourceManager.GetString("TinnitusTFI", resourceCulture); }
    }

    internal static string TinnitusTHS
    {
      get { return ResourceManager.GetString("TinnitusTHS", resourceCulture); }
    }

    internal static string TinnitusCTE
    {
      get { return ResourceManager.GetString("TinnitusCTE", resourceCulture); }
    }

    internal static string Incomplete
    {
      get { return ResourceManager.GetString("Incomplete", resourceCulture); }
    }

    internal static string NoEarChosen
    {
      get { return ResourceManager.GetString("NoEarChosen", resourceCulture); }
    }

    internal static string NoHandChosen
    {
      get { return ResourceManager.GetString("NoHandChosen", resourceCulture); }
    }

    internal static string QuestionNotAnswered
    {
      get { return ResourceManager.GetString("QuestionNotAnswered", resourceCulture); }
    }

    internal static string NoEvaluation
    {
      get { return ResourceManager.GetString("NoEvaluation", resourceCulture); }
    }

    internal static string Yes
    {
      get { return ResourceManager.GetString("Yes", resourceCulture); }
    }

    internal static string No
    {
      get { return ResourceManager.GetString("No", resourceCulture); }
    }

    internal static string Right
    {
      get { return ResourceManager.GetString("Right", resourceCulture); }
    }

    internal static string Left
    {
      get { return ResourceManager.GetString("Left", resourceCulture); }
    }

    internal static string Both
    {
      get { return ResourceManager.GetString("Both", resourceCulture); }
    }

    internal static string Skull
    {
      get { return ResourceManager.GetString("Skull", resourceCulture); }
    }

    internal static string Other
    {
      get { return ResourceManager.GetString("Other", resourceCulture); }
    }
  }
}
