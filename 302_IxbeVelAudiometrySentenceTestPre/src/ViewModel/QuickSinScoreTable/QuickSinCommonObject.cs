/*
 * Builds the view data for a sentence score table and renders its sentences in WPF.
 * QuickSinScoreData turns one QuickSIN or LIPread test into a localized test caption, an ear label
 * and a list of Sentenses, each pairing a list label with its sentences. When the attached
 * QuickSinList property of QuickSinScoreStyleManager is set on a TextBlock, its change handler
 * rewrites the TextBlock's inlines word by word. In that text, scored and scorable words are
 * highlighted.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NorsaVel.WpfMvvm;
using Jalvetro.Tools.CustomTool.Interface;
using System;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.LipReadModel.Interface;
using IxbeVel.Audiometry.QuickSinModel.Interface;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.SentenceTestPresentation.ViewModel.QuickSinScoreTable
{
	/// <summary>
	/// Each key named here is read through the nested Lang class below.
	/// </summary>
	[GenerateLangText("TestCaption", "Test")]
	[GenerateLangText("EarCaption", "Ear:")]
	[GenerateLangText("ListCaption", "List")]
	[GenerateLangText("BinuralEar", "Both")]
	[GenerateLangText("NoDataCaption", "No Data")]
	[GenerateLangText("QuickSinTestCaption", "QuickSIN")]
	[GenerateLangText("LipReadTestCaption", "LIPread")]
	public class QuickSinScoreData : ViewModelBase
	{
		/// <summary>
		/// The value is stored under the key "TestNumber", so anything reading it by key must use
		/// that name.
		/// </summary>
		public string TestDescription
		{
			get { return GetValue<string>("TestNumber"); }
			set { SetValue("TestNumber", value); }
		}

		public string TargetEar
		{
			get { return GetValue<string>("TargetEar"); }
			set { SetValue("TargetEar", value); }
		}

		public ObservableCollection<Sentenses> SentenceList
		{
			get { return GetValue<ObservableCollection<Sentenses>>("SentenceList"); }
			set { SetValue("SentenceList", value); }
		}

		/// <summary>
		/// Placeholder row with the no-data caption; TargetEar and SentenceList are left unset.
		/// </summary>
		public QuickSinScoreData()
		{
			TestDescription = Lang.NoDataCaption();
		}

		/// <summary>
		/// listCount is the caller's running test count and is repeated in every list label of this
		/// test. Example with the attribute captions: test number 3 of type HFELP, listCount 2 and
		/// list ids 5 and 6 give "QuickSIN Test 3, HFE-LP" and the labels "List 2:5" and "List
		/// 2:6".
		/// </summary>
		public QuickSinScoreData( QuickSinTest test, int listCount)
		{
			TestDescription = string.Format("{0} {1} {2}, {3}", Lang.QuickSinTestCaption(), Lang.TestCaption(), test.TestNumber, Convert(test.TestType));
			TargetEar = string.Format("{0} {1}", Lang.EarCaption(), GetEar(test.TargetEar));
			SentenceList = new ObservableCollection<Sentenses>();
			foreach (var sentenceList in test.SentenceList.SentenceList)
			{
				var listPrefix = string.Format("{0} {1}:{2}", Lang.ListCaption(), listCount, sentenceList.ListId);
				SentenceList.Add(new Sentenses(listPrefix, sentenceList.SentenceData));
			}
		}

		/// <summary>
		/// Maps the test type to a fixed English label that is not read from resources. Any value
		/// outside the six listed ones throws ArgumentOutOfRangeException, which aborts building
		/// the row.
		/// </summary>
		private static string Convert(QuickSinTestType testType)
		{
			switch (testType)
			{
				case QuickSinTestType.Standard:
					return "Standard";
				case QuickSinTestType.Omni:
					return "Omni";
				case QuickSinTestType.Directional:
					return "Directional";
				case QuickSinTestType.HFE:
					return "HFE";
				case QuickSinTestType.HFELP:
					return "HFE-LP";
				case QuickSinTestType.Practice:
					return "Practice";
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Unlike the QuickSIN overload, the caption uses count rather than a test number, and the
		/// whole test becomes one Sentenses entry built from RawSentenceList. Example: count 2,
		/// material "M" and list name "List 4" give "LIPread Test 2." and "List: M 4".
		/// </summary>
		public QuickSinScoreData(LipReadTest test, int count)
		{
			TestDescription = string.Format("{0} {1} {2}.", Lang.LipReadTestCaption(), Lang.TestCaption(), count);
			TargetEar = string.Format("{0} {1}", Lang.EarCaption(), GetEar(test.TargetEar));
			SentenceList = new ObservableCollection<Sentenses>();
			var listPrefix = string.Format("{0}: {1} {2}", Lang.ListCaption(), test.MaterialName, GetListNumber(test.ListName));
			SentenceList.Add(new Sentenses(listPrefix, test.SentencesList.RawSentenceList));
		}

		/// <summary>
		/// Returns the second part only when the name splits into exactly two space-separated
		/// parts. "List 4" gives "4", while "List", "List 4 b", null and empty all give an empty
		/// string.
		/// </summary>
		private string GetListNumber(string listName)
		{
			if (!string.IsNullOrEmpty(listName))
			{
				var array = listName.Split(' ');
				if (array.Length == 2)
				{
					return array[1];
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Left and Right use the enum member names and so are not localized, while Binaural uses
		/// the localized caption. Any other value gives an empty string, leaving just the ear
		/// caption.
		/// </summary>
		private string GetEar(Ears ear)
		{
			switch (ear)
			{
				case Ears.Left:
					return Ears.Left.ToString();
				case Ears.Right:
					return Ears.Right.ToString();
				case Ears.Binaural:
					return Lang.BinuralEar();
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Reads captions from this assembly's QuickSinScoreData resource set for the current UI
		/// culture. GetString throws InvalidOperationException instead of returning null when a key
		/// is missing.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
		private static class Lang
		{
			private static System.Resources.ResourceManager _resourceManager =
				new System.Resources.ResourceManager("IxbeVel.Audiometry.SentenceTestPresentation.ViewModel.QuickSinScoreTable.QuickSinScoreData", typeof(QuickSinScoreData).Assembly);

			public static string TestCaption() { return GetString("TestCaption"); }
			public static string EarCaption() { return GetString("EarCaption"); }
			public static string ListCaption() { return GetString("ListCaption"); }
			public static string BinuralEar() { return GetString("BinuralEar"); }
			public static string NoDataCaption() { return GetString("NoDataCaption"); }
			public static string QuickSinTestCaption() { return GetString("QuickSinTestCaption"); }
			public static string LipReadTestCaption() { return GetString("LipReadTestCaption"); }

			private static string GetString(string key)
			{
				var text = _resourceManager.GetString(key);
				if (text == null)
				{
					throw new InvalidOperationException("Could not find string resource with key: " + key);
				}
				return text;
			}
		}
	}

	/// <summary>
	/// Read-only pairing of a list label with its sentences; the sequence reference is kept as
	/// given, not copied.
	/// </summary>
	public class Sentenses
	{
		public string ListNumber
		{
			get;
			private set;
		}

		public IEnumerable<SentenceData> SentenceData
		{
			get;
			private set;
		}

		public Sentenses(string listNumber, IEnumerable<SentenceData> sentenceData)
		{
			ListNumber = listNumber;
			SentenceData = sentenceData;
		}
	}

	[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
	public class QuickSinScoreStyleManager
	{
		/// <summary>
		/// Attached property holding the sentences to render. AffectsMeasure makes WPF re-measure
		/// the element when it changes, and QuickSinListPropertyChanged rebuilds the text; WPF
		/// calls the handler only when the new value differs from the old one.
		/// </summary>
		public static readonly DependencyProperty QuickSinListProperty =
			DependencyProperty.RegisterAttached("QuickSinList", typeof(IEnumerable<SentenceData>), typeof(QuickSinScoreStyleManager),
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure, QuickSinListPropertyChanged));

		/* DependencyProperty getter and setter */
		public static void SetQuickSinList(DependencyObject textBlock, IEnumerable<SentenceData> value)
		{
			textBlock.SetValue(QuickSinListProperty, value);
		}

		public static IEnumerable<SentenceData> GetQuickSinList(DependencyObject textBlock)
		{
			return (IEnumerable<SentenceData>)textBlock.GetValue(QuickSinListProperty);
		}

		/* DependencyProperty change handler */
		private static void QuickSinListPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Any element other than a TextBlock is ignored.
			var tb = d as TextBlock;
			if (tb == null)
			{
				return;
			}
			// Old inlines are removed first so a new list replaces the text rather than appending
			// to it; a null list leaves the TextBlock empty.
			tb.Inlines.Clear();
			var sentenceDataList = (IEnumerable<SentenceData>)e.NewValue;
			if (sentenceDataList != null)
			{
				foreach (var sentence in sentenceDataList)
				{
					// Word positions come from splitting on single spaces, and index i is compared
					// with the positions in ScoredWords and ScoreableWords; repeated spaces yield
					// empty entries that still take an index.
					var words = sentence.Sentence.Split(' ');
					for (int i = 0; i < words.Length; i++)
					{
						string word = words[i];
						// Scored takes precedence over scorable, and both highlights apply only
						// when IsDefined is true. Example: "the cat sat" with ScoredWords {1} and
						// ScoreableWords {1, 2} shows "the" plain, "cat" bold on green and "sat"
						// on grey.
						if (sentence.ScoredWords.Contains((byte)i) && sentence.IsDefined)
						{
							AddScoredWord(tb, word);
						}
						else if (sentence.ScoreableWords.Contains((byte)i) && sentence.IsDefined)
						{
							AddScorableWord(tb, word);
						}
						else
						{
							AddNormalWord(tb, word);
						}
					}
					// One line per sentence; every word, the last included, is followed by a
					// space.
					AddLineBreak(tb);
				}
			}
		}

		/* Helpers that add Run elements based on the scoring style */
		private static void AddNormalWord(TextBlock tb, string word)
		{
			tb.Inlines.Add(word);
			AddWhitespace(tb);
		}

		private static void AddScorableWord(TextBlock tb, string word)
		{
			var background = new SolidColorBrush(Color.FromRgb(211, 211, 211));
			// light grey
			tb.Inlines.Add(new Run(word) { Background = background });
			AddWhitespace(tb);
		}

		private static void AddScoredWord(TextBlock tb, string word)
		{
			var background = new SolidColorBrush(Color.FromRgb(197, 253, 197));
			// light green
			tb.Inlines.Add(new Run(word) { Background = background, FontWeight = FontWeights.Bold });
			AddWhitespace(tb);
		}

		private static void AddLineBreak(TextBlock tb)
		{
			tb.Inlines.Add(new LineBreak());
		}

		private static void AddWhitespace(TextBlock tb)
		{
			tb.Inlines.Add(" ");
		}
	}
}
