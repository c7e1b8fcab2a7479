/*
 * Helps build printable questionnaire documents and find questionnaire text files on disk. The WPF
 * helpers create numbered headers and wrap header and body elements into FixedDocument pages of a
 * fixed size. They also build styled TextBlocks from inline XAML, optionally placed in Grid cells
 * over background bands. The lookup code scans the folder once, caches the sorted result, and
 * picks a file for a version by sub path, then language, then English, then version alone.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Data.Questionnaire_0_0;
using BriteMex.Diagnostics;
using BriteMex.Utility;

#pragma warning disable 1591

namespace BriteMex.Questionnaires
{
  public static class QuestionnaireUtils
  {
    /// <summary>
    /// Gives page texts from "1 / n" to "n / n", e.g. 3 yields "1 / 3", "2 / 3", "3 / 3"; 0 yields
    /// an empty list.
    /// </summary>
    public static List<FrameworkElement> CreateHeaders(Actors actors, DateTime date, int nHeaders)
    {
      var headers = new List<FrameworkElement>();

      for (int i = 1; i <= nHeaders; i++)
        headers.Add(new DocumentHeader(actors, date, i + " / " + nHeaders));

      return headers;
    }

    /// <summary>
    /// Builds one fixed page per body element, pairing bodyPages[i] with headers[i], so headers
    /// needs at least as many entries as bodyPages.
    /// </summary>
    public static FixedDocument FixedDocumentFactory(List<FrameworkElement> bodyPages, List<FrameworkElement> headers)
    {
      var nPages = bodyPages.Count;
      var da = new FixedDocument();
      da.DocumentPaginator.PageSize = new Size(793.76, 1056.0);

      for (int i = 0; i < nPages; i++)
      {
        var bodyContent = bodyPages[i];
        var header = headers[i];

        header.VerticalAlignment = VerticalAlignment.Top;
        header.HorizontalAlignment = HorizontalAlignment.Stretch;

        bodyContent.VerticalAlignment = VerticalAlignment.Stretch;
        bodyContent.HorizontalAlignment = HorizontalAlignment.Center;

        var grid = new Grid();
        grid.RowDefinitions.Add(new RowDefinition {Height = System.Windows.GridLength.Auto});
        grid.RowDefinitions.Add(new RowDefinition());

        Grid.SetRow(header, 0);
        // A WPF element can have only one parent, so no header or body may already sit in another
        // panel when added here.
        grid.Children.Add(header);
        Grid.SetRow(bodyContent, 1);
        grid.Children.Add(bodyContent);

        var page0 = new FixedPage();
        page0.Children.Add(grid);

        var page1 = new PageContent();
        ((IAddChild) page1).AddChild(page0);
        da.Pages.Add(page1);

        grid.Width = da.DocumentPaginator.PageSize.Width;
        grid.Height = da.DocumentPaginator.PageSize.Height;
      }

      return da;
    }

    /// <summary>
    /// Builds a single-page document with the optional header stacked above the body; a null body
    /// is replaced by a placeholder label.
    /// </summary>
    public static FixedDocument FixedDocumentFactory(FrameworkElement body, FrameworkElement header)
    {
      if (body == null)
        body = new Label {Content = "Empty content"};

      body.HorizontalAlignment = HorizontalAlignment.Center;
      body.VerticalAlignment = VerticalAlignment.Top;

      var content = new StackPanel();
      content.Orientation = Orientation.Vertical;

      if (header != null)
        content.Children.Add(header);

      content.Children.Add(body);

      var da = new FixedDocument();

      var page0 = new FixedPage();
      page0.Children.Add(content);
      // Binding the panel's width to the page's actual width spans the content across the page, so
      // the centred body is centred on the page.
      var binding = new System.Windows.Data.Binding("ActualWidth") {Source = page0};
      content.SetBinding(FrameworkElement.WidthProperty, binding);

      var page1 = new PageContent();
      ((IAddChild) page1).AddChild(page0);
      da.DocumentPaginator.PageSize = new Size(793.76, 1056.0);
      da.Pages.Add(page1);

      return da;
    }

    /// <summary>
    /// Wraps inlineText in a TextBlock element of the WPF presentation namespace and parses it with
    /// XamlReader, so inline markup such as Bold, Run or LineBreak is rendered. The text must
    /// therefore be valid XML content, with characters like &amp; and &lt; escaped. The block then
    /// gets black, left-aligned, wrapping Tahoma text, and only the formatting arguments that are
    /// given override these defaults.
    /// </summary>
    public static TextBlock CreateTextBlock(string inlineText, System.Windows.FontWeight? fontWeight = null, System.Windows.FontStyle? fontStyle = null, Thickness? margin = null, VerticalAlignment? alignment = null, double fontSize = 12.0)
    {
      var trial2 = new StringBuilder();
      trial2.AppendLine("<TextBlock xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" >");
      trial2.AppendLine(inlineText);
      trial2.AppendLine("</TextBlock>");

      var tb = XamlReader.Parse(trial2.ToString()) as TextBlock;
      tb.FontSize = fontSize; //NO_INTERNA_ENHETER
      tb.Foreground = Brushes.Black;
      tb.FontFamily = new FontFamily("Tahoma");
      tb.TextAlignment = TextAlignment.Left;
      tb.TextWrapping = TextWrapping.Wrap;

      if (fontWeight != null)
        tb.FontWeight = (System.Windows.FontWeight) fontWeight;

      if (fontStyle != null)
        tb.FontStyle = (System.Windows.FontStyle) fontStyle;

      // When no margin is given the block is centred vertically; an explicit alignment
      // overrides either case.
      if (margin != null)
        tb.Margin = (Thickness) margin;
      else
        tb.VerticalAlignment = VerticalAlignment.Center;


      if (alignment != null)
        tb.VerticalAlignment = (VerticalAlignment) alignment;

      return tb;
    }

    /// <summary>
    /// Adds a background band over one row across every column. Grid draws later children above
    /// earlier ones, so the band must be added before that row's text to stay behind it.
    /// </summary>
    public static void CreateBorder(Grid grid, int rowNumber, Brush brush)
    {
      var border = new Border();
      if (grid.ColumnDefinitions != null && grid.ColumnDefinitions.Count > 0)
        Grid.SetColumnSpan(border, grid.ColumnDefinitions.Count);

      Grid.SetRow(border, rowNumber);
      border.Background = brush;
      grid.Children.Add(border);
    }

    public static void CreateTextBlock(string inlinetext, Grid grid, int row = 0, int col = 0, int colSpan = 1, FontWeight? fontWeight = null, FontStyle? fontStyle = null, Thickness? margin = null, VerticalAlignment? alignment = null, double fontSize = 12.0)
    {
      var tb = CreateTextBlock(inlinetext, fontWeight, fontStyle, margin, alignment, fontSize);

      Grid.SetRow(tb, row);
      Grid.SetColumn(tb, col);
      Grid.SetColumnSpan(tb, colSpan);

      grid.Children.Add(tb);
    }

    //default questionnaire reference
    public static Panel CreateRefContent(string referenceText)
    {
      // Both blocks start at the default size of 12 and are reduced to 9 here. The bullet docks
      // left, and the text, as last child, fills the remaining width so it wraps beside the
      // bullet.
      var refContent = new DockPanel();

      var tb = CreateTextBlock(referenceText);
      tb.FontSize = 9; //INTERNA ENHETER
      tb.HorizontalAlignment = HorizontalAlignment.Left;
      tb.TextWrapping = TextWrapping.Wrap;
      tb.Margin = new Thickness(0, 3, 0, 0);

      var bullet = CreateTextBlock("●");
      bullet.FontSize = 9; //INTERNA ENHETER
      bullet.Margin = new Thickness(0, 3, 3, 0);
      bullet.VerticalAlignment = VerticalAlignment.Top;

      refContent.Children.Add(bullet);
      refContent.Children.Add(tb);

      return refContent;
    }

    /// <summary>
    /// Returns the text up to the first space, e.g. "3. Do you hear" gives "3."; with no space the
    /// whole text comes back, and a leading space gives "".
    /// </summary>
    public static string TextPre(string text)
    {
      if (string.IsNullOrWhiteSpace(text)) return "";

      var nlen = 0;

      while (nlen < text.Length && text[nlen] != ' ') ++nlen;

      return text.Substring(0, nlen);
    }

    /// <summary>
    /// Returns what follows the first space: "3. Do you hear" gives "Do you hear", while text with
    /// no space gives "".
    /// </summary>
    public static string TextMain(string text)
    {
      if (string.IsNullOrWhiteSpace(text)) return "";

      var nlen = 0;

      while (nlen < text.Length && text[nlen] != ' ') ++nlen;

      if (nlen >= text.Length) return "";

      return text.Substring(nlen + 1);
    }

    public static string ToString(VersionId versionId)
    {
      switch (versionId)
      {
        case VersionId.NotDefined:
          return StringResource.Unknown;
        case VersionId.TinnitusTHI:
          return StringResource.TinnitusTHI;
        case VersionId.TinnitusTFI:
          return StringResource.TinnitusTFI;
        case VersionId.TinnitusTHS:
          return StringResource.TinnitusTHS;
        case VersionId.TinnitusCTE:
          return StringResource.TinnitusCTE;
        default:
          return versionId.ToString();
      }
    }

    #region Find Questionnaires

    /// <summary>
    /// Orders files by language with a culture-sensitive string comparison, then by the numeric
    /// order of VersionId.
    /// </summary>
    private class QuestionnaireTextFileSort : Comparer<QuestionnaireTextFile>
    {
      public override int Compare(QuestionnaireTextFile x, QuestionnaireTextFile y)
      {
        if (x.QText.Language != y.QText.Language) return x.QText.Language.CompareTo(y.QText.Language);

       
        return x.QText.VersionId.CompareTo(y.QText.VersionId);
      }
    }

    /// <summary>
    /// Loads the list on first access only; later reads return the cache until
    /// UpdateAvailableQuestionnaires is called again.
    /// </summary>
    public static ReadOnlyCollection<QuestionnaireTextFile> AvailableQuestionnaires
    {
      get
      {
        if (_availableQuestionnairesCached == null) UpdateAvailableQuestionnaires();
        return _availableQuestionnairesCached;
      }
    }

    private static ReadOnlyCollection<QuestionnaireTextFile> _availableQuestionnairesCached;

    public static void UpdateAvailableQuestionnaires()
    {
      var qList = new List<QuestionnaireTextFile>();
      var filePaths = Directory.EnumerateFiles(QuestionnaireTextFile.GetFolderPath(), "*.xml", SearchOption.AllDirectories).ToList();

      // Skipping the folder path plus one separator turns each full path into the sub path the
      // constructor expects, e.g. thi.xml in subfolder sv yields "sv\thi.xml".
      var basepathLen = QuestionnaireTextFile.GetFolderPath().Length + 1;
      foreach (var path in filePaths)
      {
        var sub = path.Remove(0, basepathLen);
        try
        {
          qList.Add(new QuestionnaireTextFile(sub));
        }
        catch (Exception exception)
        {
          OdsTrace.Instance.WriteError("UpdateAvailableQuestionnaires file = " + path + ": " + exception.Message);
        }
      
      }

      qList.Sort(new QuestionnaireTextFileSort());
      _availableQuestionnairesCached = new ReadOnlyCollection<QuestionnaireTextFile>(qList);
    }

    public static QuestionnaireTextFile GetQuestionnaireTextFile(IList<string> attributes, VersionId versionId)
    {
      return GetQuestionnaireTextFile(attributes, versionId, AvailableQuestionnaires.ToList());
    }

    /// <summary>
    /// Tries ever looser matches for versionId and returns the first hit. It tries attributes[0] as
    /// a case-insensitive sub path, then attributes[1] as a language, then English, then any file
    /// of that version. For example, {"x.xml", "Swedish"} with neither match falls through to an
    /// English file. The English step runs only with at least two attributes; an empty list tries
    /// only the version match, and no match at all throws InvalidOperationException.
    /// </summary>
    internal static QuestionnaireTextFile GetQuestionnaireTextFile(IList<string> attributes, VersionId versionId, List<QuestionnaireTextFile> files)
    {
      if (attributes.Count > 0)
      {
        var subPath = attributes[0];

        foreach (var qc in files)
        {
          if (qc.SubPath.Equals(subPath, StringComparison.InvariantCultureIgnoreCase) && qc.QText.VersionId == versionId) return qc;
        }
        OdsTrace.Instance.WriteWarning("GetQuestionnaireTextFile could not find subPath: " + subPath + " will use language match instead");
      }

      if (attributes.Count > 1)
      {
        var language = attributes[1];

        foreach (var qc in files)
        {
          if (qc.QText.Language.Equals(language, StringComparison.InvariantCultureIgnoreCase) && qc.QText.VersionId == versionId) return qc;
        }

        OdsTrace.Instance.WriteWarning("GetQuestionnaireTextFile could not find language: " + language + " will use English language match instead");
      }

      if (attributes.Count > 1)
      {
        var language = "English";

        foreach (var qc in files)
        {
          if (qc.QText.Language.Equals(language, StringComparison.InvariantCultureIgnoreCase) && qc.QText.VersionId == versionId) return qc;
        }
        OdsTrace.Instance.WriteWarning("GetQuestionnaireTextFile could not find language: " + language + " will use versionId match instead");
      }

      foreach (var qc in files)
      {
        if (qc.QText.VersionId == versionId) return qc;
      }

      throw new InvalidOperationException("Could not find any questionnaire text file for: " + versionId);
    }

    #endregion
  }

}
